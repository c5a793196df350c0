/*
 * Requests a rank or a top-10 list from a web leaderboard in a coroutine and leaves the parsed
 * result in public fields. A caller starts GetRankList or GetTop10List, waits for isDone, then
 * reads hasError, statusStr, rankStr and the three row arrays, which always come out the same
 * length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The menu scene's client of the web server's leaderboard.
public class LeaderboardInterface : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it refers to the last instance to awake.
	/// </summary>
	public static LeaderboardInterface main;

	public string URL = string.Empty;

	[HideInInspector]
	public bool hasError;
	[HideInInspector]
	public string statusStr = string.Empty;
	[HideInInspector]
	public bool isDone = true;
	[HideInInspector]
	public string rankStr = string.Empty;
	[HideInInspector]
	public string []rankListNumsStrArray = new string[0];
	[HideInInspector]
	public string []rankListNamesStrArray = new string[0];
	[HideInInspector]
	public string []rankListTimesStrArray = new string[0];

	private WWW request;

	void Awake() {
		main = this;
	}

	public void GetRankList(string id, int players, string map) {
		StartCoroutine(Fetch("rank", id, players, map));
	}

	public void GetTop10List(int players, string map) {
		StartCoroutine(Fetch("top10", string.Empty, players, map));
	}

	IEnumerator Fetch(string mode, string id, int players, string map) {
		isDone = false;
		// URL "/lb", mode rank, id "a b", 2 players and map Arena give
		// "/lb?mode=rank&id=a%20b&players=2&map=Arena"; only id and map are escaped.
		WWW thisRequest = new WWW(string.Format("{0}?mode={1}&id={2}&players={3}&map={4}", URL, mode, System.Uri.EscapeDataString(id), players, System.Uri.EscapeDataString(map)));
		request = thisRequest;
		yield return thisRequest;
		if(thisRequest != request)
			yield break; // a newer request replaced this one
		
		List<string> nums = new List<string>();
		List<string> names = new List<string>();
		List<string> times = new List<string>();
		rankStr = string.Empty;
		
		if(!string.IsNullOrEmpty(thisRequest.error)) {
			hasError = true;
			statusStr = "Could not reach the leaderboard: " + thisRequest.error;
		} else {
			// First line: "rank/total" (rank) or the total (top10); then rows "rank|name|seconds".
			string []lines = thisRequest.text.Replace("\r", string.Empty).Split('\n');
			// Split always yields at least one element, so lines[0] exists even for an empty
			// reply, which leaves rankStr empty and no rows. Rows with fewer than three fields,
			// such as a trailing blank line, are skipped.
			rankStr = lines[0];
			for(int i = 1; i < lines.Length; ++i) {
				string []row = lines[i].Split('|');
				if(row.Length < 3)
					continue;
				nums.Add(row[0]);
				names.Add(row[1]);
				times.Add(row[2]);
			}
		}
		
		rankListNumsStrArray = nums.ToArray();
		rankListNamesStrArray = names.ToArray();
		rankListTimesStrArray = times.ToArray();
		isDone = true;
	}
}
