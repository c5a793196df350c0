using UnityEngine;

// The worm's parent (with a NetworkView): numbers its segments, carries their sync, health and
// death between the peers, routes damage to the head and drops the scrap when the worm dies.
public class TunnelerScript : MonoBehaviour {

	public tunneler_segment[] Segments;
	public GameObject ScrapPrefab;
	// Moved along by the head; where the scrap appears.
	[HideInInspector]
	public Vector3 scrapSpawnPos;

	bool scrapSpawned;

	void Awake() {
		for(int i = 0; i < Segments.Length; i++) {
			Segments[i].TunnelerParent = this;
			Segments[i].TunnelerSegmentIndex = i;
		}
	}

	// The head of the worm (a segment's HeadObject, the head's being itself).
	tunneler_segment Head() {
		return Segments[0].HeadObject;
	}

	public void TunnelerSegmentNetSync(Vector3 pos, Quaternion rot, int index) {
		networkView.RPC("NetSync", RPCMode.Others, pos, rot, index);
	}

	[RPC]
	void NetSync(Vector3 pos, Quaternion rot, int index) {
		tunneler_segment seg = Segments[index];
		if(!seg) return;
		seg.nextNetPos = pos;
		seg.nextNetRot = rot;
		// The first pose is taken at once; later ones are blended toward by the segment.
		if(seg.hardSetOnce) {
			seg.transform.position = pos;
			seg.transform.rotation = rot;
			seg.hardSetOnce = false;
		}
	}

	public void TunnelerSetNetHP(int hp, int maxHp) {
		networkView.RPC("SetNetHP", RPCMode.Others, hp, maxHp);
	}

	[RPC]
	void SetNetHP(int hp, int maxHp) {
		Head().Health = hp;
		Head().MaxHealth = maxHp;
	}

	public void TunnelerSegmentNetDeath(int index) {
		networkView.RPC("NetDeath", RPCMode.All, index);
	}

	[RPC]
	void NetDeath(int index) {
		Segments[index].ActivateTunnelerSegmentDeath();
		if(!scrapSpawned && (Network.isServer || !Network.isClient)) {
			scrapSpawned = true;
			NetObjMgr.Instantiate(ScrapPrefab.name, scrapSpawnPos, Quaternion.identity);
		}
	}

	// Damage to any segment counts on the head; only the server (or an offline game) applies it.
	public void DealDamage(int dmg, NetworkViewID player) {
		if(Network.isServer || !Network.isClient)
			Head().Health -= dmg;
		else
			networkView.RPC("ServerDealDamage", RPCMode.Server, dmg, player);
	}

	[RPC]
	void ServerDealDamage(int dmg, NetworkViewID player) {
		DealDamage(dmg, player);
	}
}
