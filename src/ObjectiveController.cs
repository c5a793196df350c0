using UnityEngine;

// The round's state: how long the players have lasted, and game over once all are down.
public class ObjectiveController : MonoBehaviour {

	public bool UseTimer = true;
	[HideInInspector]
	public float AliveTimer;
	[HideInInspector]
	public bool GameOver;

	void Update() {
		if(GameOver) return;
		if(UseTimer)
			AliveTimer += Time.deltaTime;

		PlayerMovement[] players = (PlayerMovement[])FindObjectsOfType(typeof(PlayerMovement));
		if(players.Length == 0) return;
		foreach(PlayerMovement player in players)
			if(player.Health > 0) return;
		GameOver = true;
	}
}
