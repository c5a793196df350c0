using UnityEngine;

// A map's spawn point: starts the session the menu chose and places the local player here.
public class PlayerSpawnScript : MonoBehaviour {

	public GameObject PlayerPrefab;

	// Set before a deliberate disconnect, so leaving is not reported as a lost connection.
	public static bool isLeavingGame;

	private int port = 25001;

	void Start() {
		isLeavingGame = false;
		
		if(PlayerPrefs.GetInt("SINGLEPLAYER") == 1) {
			// A local server that is not listed on the master server.
			Network.InitializeServer(0, port, false);
		} else if(PlayerPrefs.GetInt("IS_SERVER") == 1) {
			Network.incomingPassword = PlayerPrefs.GetString("PASSWORD");
			Network.InitializeServer(3, port, false);
			MasterServer.RegisterHost(PlayerPrefs.GetString("GAMETYPE"), PlayerPrefs.GetString("GAMENAME"), PlayerPrefs.GetString("COMMENT"));
		} else {
			// The player is placed once the connection is made.
			if(PlayerPrefs.GetString("GUID") != "")
				Network.Connect(PlayerPrefs.GetString("GUID"), PlayerPrefs.GetString("PASSWORD"));
			else
				Network.Connect(PlayerPrefs.GetString("IP"), PlayerPrefs.GetInt("PORT"), PlayerPrefs.GetString("PASSWORD"));
			return;
		}
		
		SpawnPlayer();
	}

	void OnConnectedToServer() {
		SpawnPlayer();
	}

	void SpawnPlayer() {
		Network.Instantiate(PlayerPrefab, transform.position, transform.rotation, 0);
	}

	void OnDisconnectedFromServer(NetworkDisconnection info) {
		if(!isLeavingGame) {
			PlayerPrefs.SetString("CONNERR", "Lost connection");
			Application.LoadLevel("Menu");
		}
	}
}
