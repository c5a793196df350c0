// Stand-in for the game engine's (UnityEngine) legacy networking: an HTTP GET (HttpClient honours http_proxy).
using System;
using System.Net.Http;

namespace UnityEngine {
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		public string url;
		volatile bool done;
		string body = "", err;

		public WWW(string url) {
			this.url = url;
			_ = Get();
		}

		async System.Threading.Tasks.Task Get() {
			try {
				HttpResponseMessage r = await client.GetAsync(url);
				string s = await r.Content.ReadAsStringAsync();
				if(r.IsSuccessStatusCode)
					body = s;
				else
					err = (int)r.StatusCode + " " + r.ReasonPhrase;
			} catch(Exception e) {
				err = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string text { get { return done ? body : ""; } }
		public string error { get { return done ? err : null; } }
	}
}
