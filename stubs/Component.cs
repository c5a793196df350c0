// Stand-in for the game engine (UnityEngine): Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }
		/// <summary>Takes part in the scene: not destroyed, object active, behaviour enabled.</summary>
		internal bool Live => !destroyed && go.activeInHierarchy && (!(this is Behaviour b) || b.enabled);

		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponent<T>() => go.GetComponent<T>();

		public Renderer renderer => go.renderer;
		public Light light => go.light;
		public ParticleEmitter particleEmitter => go.particleEmitter;
		public Rigidbody rigidbody => go.rigidbody;
		public NetworkView networkView => go.networkView;
	}

	public class Behaviour : Component {
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
		/// <summary>Calls the named method on this behaviour after time scaled seconds.</summary>
		public void Invoke(string method, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = method, due = Time.timeD + time });
		public static void print(object message) => Debug.Log(message);
	}
}
