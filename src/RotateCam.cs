using UnityEngine;

// The player's camera: Distance units behind and above the local player, looking at it.
public class RotateCam : MonoBehaviour {

	public float Distance = 12f;

	PlayerMovement target;

	// Placed in Update, so a player's camera shake in LateUpdate lands on top of it.
	void Update() {
		if(!target)
			target = (PlayerMovement)FindObjectOfType(typeof(PlayerMovement));
		if(!target) return;
		// Behind (-Z) and above at 45 degrees: Distance from the player.
		transform.position = target.transform.position + new Vector3(0, 1, -1) * (Distance * 0.7071f);
		transform.LookAt(target.transform.position);
	}
}
