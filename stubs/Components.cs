// Stand-in for the game engine (UnityEngine): animation, particles, renderer, light, mesh and camera components.
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimationState {
		public string name;
		public float speed = 1f;
	}

	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string current;

		// Host side: adds a named state (stands in for an imported clip).
		public AnimationState AddState(string name) {
			AnimationState s = new AnimationState { name = name };
			states[name] = s;
			return s;
		}

		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
		public bool Play(string name) { if(!states.ContainsKey(name)) return false; current = name; return true; }
		public void CrossFade(string name) { Play(name); }
	}

	public class ParticleEmitter : Component {
		public bool emit = true;
	}

	public class Material : Object {
		public Color color = Color.white;
		internal Object user;
	}

	// material and mesh: the first use on each component makes its own copy, as the engine does
	// (so copies made by Instantiate do not share them).
	public class Renderer : Component {
		Material materialInUse = new Material();
		public Material material { get { if(materialInUse.user != this) materialInUse = new Material { color = materialInUse.color, user = this }; return materialInUse; } }
	}

	public class Light : Behaviour {
		public float range = 10f;
	}

	public class Mesh : Object {
		public Vector2[] uv = new Vector2[0];
		internal Object user;
	}

	public class MeshFilter : Component {
		Mesh meshInUse = new Mesh();
		public Mesh mesh { get { if(meshInUse.user != this) meshInUse = new Mesh { uv = (Vector2[])meshInUse.uv.Clone(), user = this }; return meshInUse; } }
	}

	public class Camera : Behaviour {
		// The camera of the active object tagged MainCamera.
		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}
}
