// Stand-in for the sign-in and stats service wrapper (outside code): user name from this machine, stats per process.
using System;
using System.Collections.Generic;

public class SteamContext {
	public static readonly SteamContext Instance = new SteamContext();
	bool initialized;
	Dictionary<string, int> stats = new Dictionary<string, int>();

	public bool Initialize() { initialized = true; return true; }
	public bool IsInitialized() { return initialized; }
	public string GetPersonaName() { return Environment.UserName; }
	public string GetSteamIDString() { return Environment.UserName; }
	public int GetStat(string name) { int v; stats.TryGetValue(name, out v); return v; }
	public void SetStat(string name, int value) { stats[name] = value; }
	public void SetStatDelta(string name, int delta) { stats[name] = GetStat(name) + delta; }
}
