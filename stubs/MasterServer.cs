// Stand-in for the game engine's (UnityEngine) legacy networking: the master server's host list, kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public class HostData {
		public string gameType = "", gameName = "", comment = "", guid = "";
		public string[] ip = new string[0];
		public int port, connectedPlayers, playerLimit;
		public bool passwordProtected, useNat;
		internal string password = "";
		internal int pid; // the server's process
		internal List<int> clients = new List<int>(); // the connected clients' processes
	}

	public static class MasterServer {
		public static string ipAddress = "127.0.0.1";
		public static int port = 23466;
		static string requested;
		static HostData[] received = new HostData[0];

		public static void RegisterHost(string gameTypeName, string gameName, string comment = "") {
			if(!Network.isServer) return;
			HostData e = new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, port = Network.serverPort,
				guid = Network.sessionGuid, playerLimit = Network.serverLimit, password = Network.incomingPassword ?? "", pid = Environment.ProcessId };
			Change(list => { list.RemoveAll(h => h.guid == e.guid); list.Add(e); });
		}

		// The reply arrives at the next poll; ClearHostList keeps a request that has not arrived.
		public static void RequestHostList(string gameTypeName) { requested = gameTypeName; }

		public static HostData[] PollHostList() {
			if(requested != null) {
				received = ReadEntries(requested).ToArray();
				requested = null;
			}
			return received;
		}

		public static void ClearHostList() { received = new HostData[0]; }

		internal static void Reset() {
			ipAddress = "127.0.0.1";
			port = 23466;
			requested = null;
			received = new HostData[0];
		}

		internal static List<HostData> ReadEntries(string type) {
			List<HostData> found = null;
			Change(list => found = list.FindAll(h => h.gameType == type));
			return found;
		}

		/// <summary>
		/// The host list lives in a temp file named from ipAddress and port, so only processes on
		/// this machine that use the same pair share a list, unlike Unity's master server, which is
		/// reached over the network.
		/// </summary>
		static string FilePath() {
			string name = Regex.Replace((ipAddress ?? "").Trim() + "_" + port, "[^A-Za-z0-9._-]", "_");
			return Path.Combine(Path.GetTempPath(), "masterserver_" + name + ".txt");
		}

		static bool Alive(int pid) {
			try { return !System.Diagnostics.Process.GetProcessById(pid).HasExited; } catch { return false; }
		}

		// Read-modify-write of the list under an exclusive lock; entries of ended processes go.
		internal static void Change(Action<List<HostData>> change) {
			for(int tries = 0; ; tries++) {
				try {
					using(FileStream fs = new FileStream(FilePath(), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None)) {
						List<HostData> list = new List<HostData>();
						foreach(string line in new StreamReader(fs).ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries)) {
							string[] f = Array.ConvertAll(line.Split('|'), Uri.UnescapeDataString);
							HostData h = new HostData { gameType = f[0], gameName = f[1], comment = f[2], ip = new[] { "127.0.0.1" }, port = int.Parse(f[3]),
								guid = f[4], playerLimit = int.Parse(f[5]), password = f[6], useNat = f[7] == "1", pid = int.Parse(f[8]) };
							foreach(string c in f[9].Split(',', StringSplitOptions.RemoveEmptyEntries))
								if(Alive(int.Parse(c))) h.clients.Add(int.Parse(c));
							h.connectedPlayers = 1 + h.clients.Count;
							h.passwordProtected = h.password != "";
							if(Alive(h.pid)) list.Add(h);
						}
						change(list);
						fs.SetLength(0);
						fs.Position = 0;
						StreamWriter w = new StreamWriter(fs);
						foreach(HostData h in list) {
							string[] f = { h.gameType, h.gameName, h.comment, h.port + "", h.guid, h.playerLimit + "", h.password, h.useNat ? "1" : "0", h.pid + "", string.Join(",", h.clients) };
							w.Write(string.Join("|", Array.ConvertAll(f, s => Uri.EscapeDataString(s ?? ""))) + "\n");
						}
						w.Flush();
					}
					return;
				} catch(IOException) when(tries < 500) {
					System.Threading.Thread.Sleep(10);
				}
			}
		}
	}
}
