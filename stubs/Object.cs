// Stand-in for the game engine (UnityEngine): Object (lifetime, Instantiate, Find) and attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		static int lastId;
		internal readonly int id = ++lastId;
		string objName = "";
		public virtual string name { get => objName; set => objName = value; }

		static bool Dead(Object o) => (object)o == null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => id;
		public override string ToString() => name;

		/// <summary>Destroys at the end of the frame once t scaled seconds have passed.</summary>
		public static void Destroy(Object obj, float t = 0) => EngineHost.DestroyLater(obj, t);

		public static Object Instantiate(Object original) => Copy(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Copy(original, true, position, rotation);

		static Object Copy(Object orig, bool place, Vector3 pos, Quaternion rot) {
			// An original that is neither a GameObject nor a Component fails this cast here,
			// unlike Unity, which also clones other objects such as materials.
			GameObject src = orig as GameObject ?? ((Component)orig).gameObject;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields((Component)kv.Key, (Component)kv.Value, map);
			if (place) { copy.transform.position = pos; copy.transform.rotation = rot; }
			EngineHost.AwakeNow(false);
			return map[orig];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			var g = new GameObject(src.name) { tag = src.tag, isActive = src.isActive };
			map[src] = g; map[src.transform] = g.transform;
			g.transform.parentT = parent;
			parent?.children.Add(g.transform);
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform ch in src.transform.children) CopyTree(ch.gameObject, g.transform, map);
			return g;
		}

		// Game classes: public fields, as the engine serializes them; engine classes: all fields.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
			bool engine = from.GetType().Assembly == typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (engine || (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute))))
						f.SetValue(to, Remap(f.GetValue(from), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map) {
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v is Array a) {
				var c = (Array)a.Clone();
				if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
					for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			if (v is IList l && v.GetType().IsGenericType) {
				var c = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) c.Add(Remap(e, map));
				return c;
			}
			// Any other reference value, such as an instance of a serializable class, stays shared
			// with the original here, whereas Unity's Instantiate gives the copy its own instance.
			return v;
		}

		static IEnumerable<Object> Live(Type t) => t == typeof(GameObject)
			? EngineHost.objects.Where(g => g.activeInHierarchy)
			: EngineHost.comps.Where(c => t.IsInstanceOfType(c) && c.Live);
		public static Object FindObjectOfType(Type t) => Live(t).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type t) {
			List<Object> l = Live(t).ToList();
			var a = (Object[])Array.CreateInstance(t, l.Count);
			l.CopyTo(a);
			return a;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
}
