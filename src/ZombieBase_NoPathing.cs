using UnityEngine;

// Base of the enemies: health, its scaling over time and players, and the scene's managers.
public class ZombieBase_NoPathing : MonoBehaviour {

	[HideInInspector]
	public bool turretTargetable = true;
	public int Health = 100;
	public float healthToAddPerMinute;
	public float damageToAddPerMinute;
	public float healthToAddPerPlayer;
	// How the last hit was dealt.
	[HideInInspector]
	public bool isExplosion;
	[HideInInspector]
	public int damageSourceFlags;
	[HideInInspector]
	public ZombieManager zombieMgr;
	[HideInInspector]
	public ObjectiveController Objective;

	void Awake() {
		zombieMgr = (ZombieManager)FindObjectOfType(typeof(ZombieManager));
		Objective = (ObjectiveController)FindObjectOfType(typeof(ObjectiveController));
	}

	public virtual void DealDamage(int dmg, NetworkViewID player) {
		Health -= dmg;
	}
}
