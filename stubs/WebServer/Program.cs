// Stand-in for the game's web server: files (the version file) and /leaderboard from scores.txt.
// Usage: dotnet run --project stubs/WebServer -- PORT FOLDER. Also reached as an HTTP proxy, so a
// request line may hold an absolute URL; it is answered by its path whatever host it names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class Program {
	static string folder;

	static void Main(string[] args) {
		folder = args[1];
		TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
		listener.Start();
		Console.WriteLine("Serving " + Path.GetFullPath(folder) + " on 127.0.0.1:" + args[0]);
		while(true) {
			TcpClient c = listener.AcceptTcpClient();
			Task.Run(() => Handle(c));
		}
	}

	static void Handle(TcpClient c) {
		using(c) {
			try {
				NetworkStream s = c.GetStream();
				StreamReader r = new StreamReader(s);
				string[] request = (r.ReadLine() ?? "").Split(' ');
				while(!string.IsNullOrEmpty(r.ReadLine())) { }
				string target = request.Length > 1 ? request[1] : "/";
				if(target.StartsWith("http://") || target.StartsWith("https://")) {
					int slash = target.IndexOf('/', target.IndexOf("//") + 2);
					target = slash < 0 ? "/" : target.Substring(slash);
				}
				string path = target.Split('?')[0], query = target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : "";
				string file = Path.Combine(folder, Uri.UnescapeDataString(path).TrimStart('/'));
				string body = null;
				if(request[0] == "GET" && path == "/leaderboard")
					body = Leaderboard(query);
				else if(request[0] == "GET" && File.Exists(file))
					body = File.ReadAllText(file);
				byte[] data = Encoding.UTF8.GetBytes(body ?? "Not Found");
				byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
					"\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
				s.Write(head);
				s.Write(data);
			} catch(IOException) { }
		}
	}

	// mode=rank: "rank/total" of id (0/total where id has none); mode=top10: the total.
	// Then up to 10 rows "rank|name|seconds" from rank 1, longest time first.
	static string Leaderboard(string query) {
		Dictionary<string, string> q = new Dictionary<string, string>();
		foreach(string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = pair.Split('=', 2);
			q[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
		}
		string Arg(string key) { return q.TryGetValue(key, out string v) ? v : ""; }
		string scores = Path.Combine(folder, "scores.txt");
		List<string[]> rows = (File.Exists(scores) ? File.ReadAllLines(scores) : new string[0])
			.Select(l => l.Split('|')).Where(f => f.Length == 5 && f[2] == Arg("map") && f[3].Trim() == Arg("players"))
			.OrderByDescending(f => double.Parse(f[4], System.Globalization.CultureInfo.InvariantCulture)).ToList();
		StringBuilder sb = new StringBuilder();
		int own = rows.FindIndex(f => f[0] == Arg("id")) + 1;
		sb.Append(Arg("mode") == "rank" ? own + "/" + rows.Count : rows.Count + "").Append('\n');
		if(Arg("mode") != "rank" || own > 0)
			for(int i = 0; i < rows.Count && i < 10; i++)
				sb.Append(i + 1).Append('|').Append(rows[i][1]).Append('|').Append(rows[i][4].Trim()).Append('\n');
		return sb.ToString();
	}
}
