// Stand-in for the game engine (UnityEngine): GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool isActive = true, prefab;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			EngineHost.objects.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		internal Component Attach(Component c) {
			c.go = this;
			components.Add(c);
			if (!prefab) EngineHost.AddComponent(c);
			return c;
		}

		public bool activeInHierarchy => isActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) {
			isActive = value;
			if (value) EngineHost.AwakeNow(true);
		}

		public Component AddComponent(Type t) {
			Component c = Attach((Component)Activator.CreateInstance(t, true));
			EngineHost.AwakeNow(true);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public NetworkView networkView => GetComponent<NetworkView>();

		/// <summary>
		/// A tag that no object carries gives null here even when it was never defined, unlike
		/// Unity, which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => EngineHost.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}
}
