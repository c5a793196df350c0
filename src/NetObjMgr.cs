using UnityEngine;

// The scene's networked prefabs, copied by name (through the network in a session).
public class NetObjMgr : MonoBehaviour {

	public GameObject[] prefabs;

	public static GameObject Instantiate(string name, Vector3 pos, Quaternion rot) {
		NetObjMgr mgr = (NetObjMgr)FindObjectOfType(typeof(NetObjMgr));
		foreach(GameObject prefab in mgr.prefabs) {
			if(prefab.name != name) continue;
			if(Network.isServer || Network.isClient)
				return (GameObject)Network.Instantiate(prefab, pos, rot, 0);
			return (GameObject)Object.Instantiate(prefab, pos, rot);
		}
		Debug.LogError("NetObjMgr: no prefab named " + name);
		return null;
	}
}
