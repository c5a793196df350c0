using System.Collections.Generic;
using UnityEngine;

// Keeps the live players for the enemies; each PlayerMovement adds itself when it is made.
public class ZombieManager : MonoBehaviour {

	[HideInInspector]
	public PlayerMovement[] playersList = new PlayerMovement[0];

	public void AddPlayer(PlayerMovement player) {
		List<PlayerMovement> list = new List<PlayerMovement>(playersList);
		list.Add(player);
		playersList = list.ToArray();
	}

	public void RemovePlayer(PlayerMovement player) {
		List<PlayerMovement> list = new List<PlayerMovement>(playersList);
		list.Remove(player);
		playersList = list.ToArray();
	}
}
