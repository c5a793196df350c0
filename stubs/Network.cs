// Stand-in for the game engine's (UnityEngine) legacy networking: the session of this process.

namespace UnityEngine {
	public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, TooManyConnectedPlayers = 18, AlreadyConnectedToAnotherServer = -1, InvalidPassword = 23 }
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }

	public struct NetworkPlayer {
		/// <summary>
		/// This is always loopback here, whatever the peer's real address.
		/// </summary>
		public string ipAddress { get { return "127.0.0.1"; } }
		public string externalIP { get { return "127.0.0.1"; } }
	}

	public static class Network {
		public static int minimumAllocatableViewIDs;
		public static string natFacilitatorIP = "";
		public static int natFacilitatorPort;
		public static string incomingPassword = "";
		public static bool isServer { get; private set; }
		public static bool isClient { get; private set; }
		public static NetworkPlayer player { get { return new NetworkPlayer(); } }
		internal static int serverPort, serverLimit;
		internal static string sessionGuid; // the server's guid (own entry) or the host's (client)
		static string[] pending; // ip, port, guid, password of an attempt settled next frame
		static long nextHostCheck; // when a client next looks for its host's entry (ms)

		/// <summary>
		/// No socket is opened and useNat is ignored; the server exists only as these fields until
		/// RegisterHost lists it.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			if(isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			pending = null;
			isServer = true;
			serverPort = listenPort;
			serverLimit = connections + 1;
			sessionGuid = System.Guid.NewGuid().ToString("N");
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData host, string password = "") {
			string ip = host.ip != null && host.ip.Length > 0 ? host.ip[0] : "";
			return Attempt(ip, host.port, host.guid, password);
		}
		public static NetworkConnectionError Connect(string IP, int remotePort, string password = "") {
			return Attempt(IP, remotePort, null, password);
		}
		// A GUID, or anything else (a URL) that names no host.
		public static NetworkConnectionError Connect(string GUID, string password = "") {
			return Attempt(null, 0, GUID, password);
		}

		static NetworkConnectionError Attempt(string ip, int port, string guid, string password) {
			if(isServer || isClient) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			pending = new string[] { (ip ?? "").Trim(), port.ToString(), guid, password ?? "" };
			return NetworkConnectionError.NoError;
		}

		internal static void OnFrame() {
			// A client counts as disconnected once its host's entry leaves the shared list,
			// checked at most once a second, instead of Unity detecting a lost socket.
			if(isClient && System.Environment.TickCount64 >= nextHostCheck) {
				nextHostCheck = System.Environment.TickCount64 + 1000;
				bool hostListed = false;
				MasterServer.Change(list => hostListed = list.Exists(h => h.guid == sessionGuid));
				if(!hostListed && End()) EngineHost.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
			}
			if(pending == null) return;
			string[] p = pending;
			pending = null;
			NetworkConnectionError err = NetworkConnectionError.ConnectionFailed;
			string guid = null;
			MasterServer.Change(list => {
				foreach(HostData h in list) {
					if(string.IsNullOrEmpty(p[2]) ? h.ip[0] != p[0] || h.port.ToString() != p[1] : h.guid != p[2])
						continue;
					if(h.password != "" && h.password != p[3])
						err = NetworkConnectionError.InvalidPassword;
					else if(h.connectedPlayers >= h.playerLimit)
						err = NetworkConnectionError.TooManyConnectedPlayers;
					else {
						err = NetworkConnectionError.NoError;
						guid = h.guid;
						h.clients.Add(System.Environment.ProcessId);
					}
					return;
				}
			});
			if(err != NetworkConnectionError.NoError) {
				EngineHost.Broadcast("OnFailedToConnect", err);
				return;
			}
			isClient = true;
			sessionGuid = guid;
			EngineHost.Broadcast("OnConnectedToServer");
		}

		public static void Disconnect() {
			pending = null;
			if(!End()) return;
			EngineHost.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		// Ends the session quietly: a server's entry goes, a client leaves its host's entry.
		static bool End() {
			if(!isServer && !isClient) return false;
			bool server = isServer;
			MasterServer.Change(list => {
				if(server)
					list.RemoveAll(h => h.guid == sessionGuid);
				else
					foreach(HostData h in list)
						if(h.guid == sessionGuid) h.clients.Remove(System.Environment.ProcessId);
			});
			isServer = isClient = false;
			sessionGuid = null;
			return true;
		}

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			// Only the local copy is made; group is ignored and nothing reaches other processes,
			// unlike Unity, which sends the instantiation to every connected peer.
			return Object.Instantiate(prefab, position, rotation);
		}

		internal static void Reset() {
			pending = null;
			End();
			minimumAllocatableViewIDs = natFacilitatorPort = 0;
			natFacilitatorIP = incomingPassword = "";
			MasterServer.Reset();
		}
	}
}
