// Stand-in for the game engine's (UnityEngine) legacy networking: an echo to an address.
using System.Net.NetworkInformation;

namespace UnityEngine {
	public class Ping {
		public string ip;
		volatile bool done;
		volatile int ms = -1;

		public Ping(string address) {
			ip = (address ?? "").Trim();
			_ = Send();
		}

		async System.Threading.Tasks.Task Send() {
			try {
				PingReply r = await new System.Net.NetworkInformation.Ping().SendPingAsync(ip, 2000);
				if(r.Status == IPStatus.Success) {
					ms = (int)r.RoundtripTime;
					done = true;
				}
			} catch { }
		}

		public bool isDone { get { return done; } }
		public int time { get { return ms; } }
	}
}
