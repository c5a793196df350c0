// Stand-in for the game engine's (UnityEngine) legacy networking: network views and RPCs on this peer.
using System;
using System.Reflection;

namespace UnityEngine {
	public enum RPCMode { Server = 0, Others = 1, All = 2 }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPCAttribute : Attribute { }

	// Who dealt a hit; the game only hands it on.
	public struct NetworkViewID { }

	public class NetworkView : Behaviour {
		// Calls the [RPC] method `name` on this object's behaviours where the mode reaches this peer.
		public void RPC(string name, RPCMode mode, params object[] args) {
			if(mode == RPCMode.Others || mode == RPCMode.Server && !Network.isServer)
				return;
			foreach(MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
				for(Type t = b.GetType(); t != null; t = t.BaseType) {
					MethodInfo m = t.GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
					if(m != null && m.IsDefined(typeof(RPCAttribute), true)) {
						m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
						break;
					}
				}
		}
	}
}
