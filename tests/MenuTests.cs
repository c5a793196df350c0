using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The menu: start, single player, host, join, leaderboards, options, version check, loading screen.
public class MenuTests {

	// Every WWW of the process goes to the proxy named in To (set before the first WWW): the web
	// server, a closed port (down) or a port that never answers. Asked is the last URL requested.
	internal class Proxy : IWebProxy {
		public static Uri To = new Uri("http://127.0.0.1:1"), Asked;
		public ICredentials Credentials { get; set; }
		public Uri GetProxy(Uri u) { Asked = u; return To; }
		public bool IsBypassed(Uri u) { return false; }
		[ModuleInitializer] internal static void Init() { HttpClient.DefaultProxy = new Proxy(); }
	}

	static readonly string Folder = Directory.CreateTempSubdirectory("webserver").FullName;
	static int webPort;

	// Runs stubs/WebServer once, on a background thread of this process.
	static void Serve() {
		if(webPort == 0) {
			MethodInfo main = Assembly.Load("WebServer").EntryPoint;
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			new Thread(() => main.Invoke(null, new object[] { new[] { port + "", Folder } })) { IsBackground = true }.Start();
			for(int i = 0; ; i++)
				try { new TcpClient("127.0.0.1", port).Dispose(); break; } catch(SocketException) when(i < 500) { Thread.Sleep(20); }
			webPort = port;
		}
		Proxy.To = new Uri("http://127.0.0.1:" + webPort);
	}

	// Frames in real time until the web server's answer shows.
	static void Until(Func<bool> shown) {
		for(int i = 0; i < 250 && !shown(); i++) {
			Thread.Sleep(20);
			Game.Frame();
		}
		Assert.True(shown());
	}

	// Loads the menu and starts it with a key.
	static void Start() {
		Game.Load("Menu");
		Game.Key(KeyCode.Space);
	}

	static void Pick(string text) {
		Game.Click(text);
		Game.Frame();
	}

	// Clicks the n-th text field and types into it.
	static void Field(int n, string text) {
		Rect r = GUI.frameControls.Where(c => c.kind == "TextField").ElementAt(n).rect;
		Game.Frame(() => { Input.Click(r.x + 1, r.y + 1); Input.Type(text); });
	}

	static string[] Rows() {
		return GUI.frameControls.Where(c => c.kind == "Label").Select(c => c.text.Trim()).Where(t => t == "Alpha" || t == "Bravo" || t == "Charlie").ToArray();
	}

	[Fact]
	public void MenuStartsOnAKeyAndQuits() {
		Game.Fresh();
		Game.Load("Menu");
		Game.Run(0.5f);
		Assert.False(Game.Logged("[audio] menu_music") || Game.Shows("Single Player"));
		Game.Key(KeyCode.Space);
		Assert.True(Game.Logged("[audio] menu_music"));
		Assert.True(Game.Shows("Single Player") && Game.Shows("Options"));
		Assert.Equal(Environment.UserName, PlayerPrefs.GetString("USERNAME"));
		Game.Click("Quit");
		Assert.True(Game.Logged("[quit]"));
	}

	[Fact]
	public void SinglePlayerShowsUnlockedScenesAndLoadsThePick() {
		Game.Fresh();
		PlayerPrefs.SetInt("SINGLEPLAYER_PROGRESS", 1);
		Start();
		Pick("Single Player");
		Assert.True(Game.Shows("The Drive") && Game.Shows("Dead End"));
		Assert.False(Game.Shows("The Cabin"));
		Pick("Dead End");
		Assert.Equal("Drive_Cutscene", PlayerPrefs.GetString("COMMENT"));
		Assert.Equal(new[] { "[level] Menu", "[level] LoadingScreen", "[level] Drive_Cutscene" }, Game.Log.Where(l => l.StartsWith("[level]")));
	}

	// With the lobby name rules: empty, taken by a listed game.
	[Fact]
	public void HostGameStartsAListedServer() {
		Game.Fresh();
		Start();
		Game.Click("Host Game");
		Game.Listed("Taken");
		Game.Frame();
		Assert.True(Game.Shows(Environment.UserName + "'s Lobby"));
		Field(0, new string('\b', 40));
		Pick("Arena");
		Assert.True(Game.Shows("You must enter a lobby name"));
		Pick("OK");
		Field(0, "Taken");
		Pick("Arena");
		Assert.True(Game.Shows("A game with that name already exists"));
		Pick("OK");
		Field(0, "\b\b\b\b\bFrosty");
		Field(1, "secret");
		Pick("Arena");
		Game.Frame();
		Assert.Equal("Arena", Application.loadedLevelName);
		Assert.True(Network.isServer);
		MasterServer.RequestHostList(PlayerPrefs.GetString("GAMETYPE"));
		HostData h = MasterServer.PollHostList().Single(d => d.gameName == "Frosty");
		Assert.StartsWith("Arena|", h.comment);
		Assert.True(h.passwordProtected);
	}

	// Two games on one address: the one picked from the list is the one the map connects to.
	[Fact]
	public void JoinGameAsksThePasswordAndConnects() {
		Game.Fresh();
		Start();
		Game.Click("Join Game");
		Game.Listed("Frost Den", "other");
		Game.Listed("Bob's Game", "pw");
		Game.Frame();
		Pick("  Bob's Game");
		Assert.True(Game.Shows("Enter Password:"));
		Field(0, "wrong");
		Pick("OK");
		Assert.True(Game.Shows("Incorrect password"));
		Pick("OK");
		Pick("  Bob's Game");
		Field(0, "pw\n");
		Game.Run(0.08f);
		Assert.Equal("Arena", Application.loadedLevelName);
		Assert.True(Network.isClient);
		Assert.NotNull(Game.Find<PlayerMovement>());
		MasterServer.Change(list => Assert.Equal(2, list.Single(h => h.gameName == "Bob's Game").connectedPlayers));
	}

	// Filter by name, sort by a column, the same column again reverses.
	[Fact]
	public void BrowseListFiltersAndSorts() {
		Game.Fresh();
		Start();
		Game.Click("Join Game");
		Game.Listed("Alpha", players: 1);
		Game.Listed("Bravo", players: 3);
		Game.Listed("Charlie", players: 2);
		Game.Frame();
		Game.Click("  Players");
		string[] first = Rows();
		Assert.Contains(string.Join(" ", first), new[] { "Alpha Charlie Bravo", "Bravo Charlie Alpha" });
		Game.Click("  Players");
		Assert.Equal(first.Reverse(), Rows());
		Field(1, "R");
		Assert.Equal(first.Reverse().Where(n => n != "Alpha"), Rows());
	}

	// The direct-connect "address@map" check; "Game full" reads "Game already started" under 4 players.
	[Fact]
	public void BrowseErrors() {
		Game.Fresh();
		Start();
		Game.Click("Join Game");
		Game.Listed("Bob's Game");
		Game.Frame();
		foreach(string typed in new[] { "127.0.0.1", "@Nowhere" }) {
			Field(0, typed);
			Pick("  Go");
			Assert.True(Game.Shows("Server Connect Address is invalid"));
			Pick("OK");
		}
		Field(0, "\b\b\b\b\b\b\bArena");
		Pick("  Go");
		Assert.True(Game.Shows("Enter Password:"));
		Game.Run(0.3f);
		Game.Key(KeyCode.Escape);
		Game.Frame();
		Game.Click("  Bob's Game");
		MasterServer.Change(list => list[0].clients.AddRange(new[] { Environment.ProcessId, Environment.ProcessId, Environment.ProcessId }));
		Game.Frame();
		Assert.True(Game.Shows("Game already started"));
		PlayerPrefs.SetInt("NUMPLAYERS", 4);
		PlayerPrefs.SetString("CONNERR", "Game full");
		Game.Frame();
		Assert.True(Game.Shows("Game full"));
	}

	// Times as m:ss or h:mm:ss, the own row highlighted, an error box when the server is down.
	[Fact]
	public void LeaderboardShowsRanksAndErrors() {
		Serve();
		string me = Environment.UserName;
		File.WriteAllLines(Path.Combine(Folder, "scores.txt"), new[] { "a|Ann|Arena|1|3725", me + "|" + me + "|Arena|1|125", "b|Bo|Arena|1|70" });
		Game.Fresh();
		Start();
		Pick("Leaderboards");
		Until(() => Game.Shows("Your rank: 2/3"));
		Assert.True(Game.Shows("1:02:05"));
		GUIRecord mark = GUI.frameControls.Single(c => c.kind == "Box" && c.alpha == 0.65f);
		Assert.Equal(GUI.frameControls.First(c => c.text == "2:05").rect.y, mark.rect.y);
		Proxy.To = new Uri("http://127.0.0.1:1");
		Pick("Refresh");
		Until(() => Game.Shows("Could not reach the leaderboard"));
	}

	[Fact]
	public void OptionsSaveVolumeAndGamepad() {
		Game.Fresh();
		Start();
		Pick("Options");
		Pick("Volume: 50%");
		Pick("Controls: Keyboard");
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("MASTERVOLUME"), 3);
		Assert.Equal(1, PlayerPrefs.GetInt("USINGGAMEPAD"));
		Start();
		Pick("Options");
		Assert.True(Game.Shows("Volume: 60%") && Game.Shows("Controls: Gamepad"));
	}

	[Fact]
	public void VersionCheckReportsNewerVersionOrTimeout() {
		// The menu's first request finds no version file; it is then put where the menu asked.
		Serve();
		Game.Fresh();
		Start();
		Until(() => Game.Logged("Connection error: 404"));
		string versionFile = Folder + Proxy.Asked.AbsolutePath;
		Directory.CreateDirectory(Path.GetDirectoryName(versionFile));
		File.WriteAllText(versionFile, "9.9.9|ms-new");
		Game.Fresh();
		Start();
		Until(() => Game.Shows("is available (v9.9.9)"));
		Assert.Equal("ms-new", MasterServer.ipAddress);
		File.Delete(versionFile);

		// The timeout counts when the first key comes 10 s after the request went unanswered.
		using TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		Proxy.To = new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port);
		Game.Fresh();
		Game.Load("Menu");
		Game.Run(10.1f);
		Game.Key(KeyCode.Space);
		Game.Frame();
		Assert.True(Game.Shows("request timed out"));
	}

	// The map named before '|'; a map that fails to load is reported.
	[Fact]
	public void LoadingScreenShowsAndReportsAFailedMap() {
		Game.Fresh();
		PlayerPrefs.SetString("COMMENT", "Nowhere|42");
		Game.Load("LoadingScreen");
		Game.Run(0.1f);
		Assert.True(Game.Shows("Loading..."));
		Assert.Contains(GUI.frameControls, c => c.kind == "DrawTexture" && c.text.StartsWith("loading_"));
		Assert.True(Game.Logged("Failed to load map \"Nowhere\""));
	}
}
