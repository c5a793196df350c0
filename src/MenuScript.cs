/*
 * Runs the game's main menu: a Unity IMGUI screen with main, single-player, leaderboard, host,
 * options and server-browser pages, plus modal error and password dialogs. Start loads saved
 * preferences and, on the first load only, starts a coroutine that fetches the current version and
 * master-server address. Update handles keyboard and gamepad navigation through curSelectedItem.
 * OnGUI draws the active page, sets curMaxItem for it and publishes hovered item indices through
 * GUI.tooltip, which Update reads back. PlayerPrefs carries connection settings and the CONNERR
 * status text between the browse page, VerifyConnectToHost, the network callbacks and the loading
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class MenuScript : MonoBehaviour {

	/// <summary>
	/// Menu art and font; selBg is drawn behind whichever entry is selected, and whiteTexture is
	/// used for row tints and popup hover backgrounds.
	/// </summary>
	public Texture				logoTexture;
	public Font					menuFont;
	public Texture				selBg;
	public Texture				whiteTexture;
	
	/// <summary>
	/// Map data as parallel arrays: the same index selects a scene name, thumbnail, description and
	/// recommended player count, so all four need the same length as mapThumbs.
	/// </summary>
	public string				[]mapSceneNames;
	public Texture				[]mapThumbs;
	public string				[]mapDesc;
	public int					[]mapRecommendedPlayers;
	
	/// <summary>
	/// Campaign scenes as parallel arrays, indexed from 0 up to the saved SINGLEPLAYER_PROGRESS
	/// value, so each needs at least progress + 1 entries.
	/// </summary>
	public Texture				[]campaignThumbs;
	public string				[]campaignSceneNames;
	public string				[]campaignSceneDisplayTitles;
	
	private AudioSource			Menu_Music;

	/// <summary>
	/// This build's version, compared in Update with the CURRENTVERSION value fetched from the
	/// server.
	/// </summary>
	private int					thisClientVersion_major = 1;
	private int					thisClientVersion_minor = 0;
	private int					thisClientVersion_patch = 0;

	/// <summary>
	/// Hosts from the master server and their pings, kept index-aligned: pingList[i] always
	/// measures hostData[i], including after sorting.
	/// </summary>
	private HostData			[]hostData;
	private Ping				[]pingList;
		
	/// <summary>
	/// Keyboard/gamepad cursor: curSelectedItem runs from 0 to curMaxItem and wraps at both ends;
	/// each page sets curMaxItem every frame it draws.
	/// </summary>
	private int					curSelectedItem;
	private int					curMaxItem;
	/// <summary>
	/// Tooltip from the last OnGUI pass; when it parses as an integer, Update uses it to move the
	/// selection to the hovered item.
	/// </summary>
	private string				curTooltip;
	private string				lastTooltip;
	/// <summary>
	/// Time of the last stick-driven selection move, used to repeat moves at most every 0.25
	/// seconds while the stick is held.
	/// </summary>
	private float				lastIndexChange;
	private enum MENU_ID		{MAIN, SINGLEPLAYER, LEADERBOARDS, HOST, OPTIONS, BROWSE};
	private MENU_ID				curMenu = MENU_ID.MAIN;
	/// <summary>
	/// Time of the last accepted action; keyboard and gamepad actions are ignored until
	/// actionDelayTime seconds have passed since it.
	/// </summary>
	private float				lastAction;
	private float				actionDelayTime = 0.25f;
	
	/// <summary>
	/// Open state of the three leaderboard popups.
	/// </summary>
	private bool				showListMapSel;
	private bool				showListNumSel;
	private bool				showListDisplaySel;
	/// <summary>
	/// Which leaderboard parameter (0 map, 1 player count, 2 display mode) the gamepad changes; it
	/// wraps within 0–2.
	/// </summary>
	private int					curLbParamIndex;
	/// <summary>
	/// Pending leaderboard choices edited in the popups; they are copied to the committed fields
	/// below when a query is made.
	/// </summary>
	private int					tmpMapSelListEntry;
	private int					tmpNumSelListEntry;
	private int					tmpDisplaySelListEntry;
	/// <summary>
	/// Committed leaderboard choices used by GetLeaderboardData: map index, player count minus one,
	/// and display mode (0 my rank, 1 top 10).
	/// </summary>
	private int					mapSelListEntry;
	private int					numSelListEntry;
	private int					displaySelListEntry;
	
	private Vector2				campaignScrollPosition = Vector2.zero;
	private Vector2				hostScrollPosition = Vector2.zero;
	private Vector2				browseScrollPosition = Vector2.zero;
	/// <summary>
	/// Set by Update when the selection moves through input, so the active page scrolls its list to
	/// bring the selected entry into view.
	/// </summary>
	private bool				reevaluateScrollPos;
	
	private string				tempSearchString = string.Empty;
	private string				connectToIpString = string.Empty;
	private string				tempLobbyName = string.Empty;
	private string				tempLobbyPass = string.Empty;
	/// <summary>
	/// Lets the lobby name be filled in with a default only once, so a name the user clears stays
	/// empty.
	/// </summary>
	private bool				changeLobbyNameOnce = true;
	
	/// <summary>
	/// Password modal states: entering a password, then waiting for the connection result after it
	/// was submitted.
	/// </summary>
	private bool				showEnterPassword;
	private bool				showVerifyingPassword;
	private string				tempJoinPass = string.Empty;
	
	private string				tempUsername = "Username";
	
	private float				lastRefreshBrowseList;
	private int					browseSortSelectedItem;
	private int					lastBrowseSortHoverItem;
	/// <summary>
	/// Sort state of the browse list: which column sorts, the last column clicked (a second click
	/// flips direction), and the direction flag read by Comparison.
	/// </summary>
	private int					browseSortByColumn;
	private int					lastBrowseSortByColumn;
	private bool				sortByAscending = true;
	/// <summary>
	/// Keep the selection on Refresh or Cancel while the host count, and with it curMaxItem,
	/// changes.
	/// </summary>
	private bool				browseIsOnRefresh;
	private bool				browseIsOnCancel;
	
	/// <summary>
	/// Static, so it survives scene reloads: the master-server lookup and title-screen music wait
	/// happen only on the first menu load in a session.
	/// </summary>
	private static bool			firstMenuLoad = true;
	
	/// <summary>
	/// Set when the info request finishes or times out; Update then applies the server address and
	/// runs the version check once.
	/// </summary>
	private bool				retrievedMasterServerInfo;
	private float				timeRequestedMasterServerInfo;
	private bool				checkVersionOnce = true;
	
	private bool				steamInviteJoinLobby;
	private ulong				lobbyIDToJoin;
	
	private bool				usingGamepad;
	
	// Steam methods
	void Awake() {
		// Steam is initialised in Awake so it is ready before Start reads the persona name.
		SteamContext.Instance.Initialize();
	}
	
	void Start () {
		Network.minimumAllocatableViewIDs = 10000;

		Screen.lockCursor = false;
		Screen.showCursor = false;
		// A null texture restores the default cursor.
		Cursor.SetCursor(null, new Vector2(16, 16), CursorMode.Auto);
		Time.timeScale = 1.0f;
		
		GameObject m = GameObject.FindGameObjectWithTag("Music");
		Menu_Music = (AudioSource)m.GetComponent(typeof(AudioSource));

		// A Steam persona name overwrites the stored USERNAME; without one, a non-empty stored
		// name is kept in tempUsername.
		string steamPersonaName = SteamContext.Instance.GetPersonaName();
		if(steamPersonaName != string.Empty) {
			PlayerPrefs.SetString("USERNAME", steamPersonaName);
		} else if(PlayerPrefs.HasKey("USERNAME")) {
			if(PlayerPrefs.GetString("USERNAME").Length > 0) {
				tempUsername = PlayerPrefs.GetString("USERNAME");
			}
		}

		if(!PlayerPrefs.HasKey("SINGLEPLAYER_PROGRESS"))
			PlayerPrefs.SetInt("SINGLEPLAYER_PROGRESS", 0);
		
		// The saved volume defaults to 0.5 and is clamped to 0–1.
		AudioListener.volume = Mathf.Clamp(PlayerPrefs.GetFloat("MASTERVOLUME", 0.5f), 0, 1);

		usingGamepad = (PlayerPrefs.GetInt("USINGGAMEPAD") == 1);
		
		PlayerMovement.SetupCInputControls();
		
		// Master-server settings are applied only on the first load; later loads mark the info as
		// retrieved and skip the version check.
		if(firstMenuLoad) {
			PlayerPrefs.SetString("CONNERR", "None");
			if(!PlayerPrefs.HasKey("MSIP"))
				PlayerPrefs.SetString("MSIP", "203.0.113.39");
			
			// The coroutine may replace MSIP; the address set here is the stored or default one,
			// and Update reapplies MSIP once the request finishes.
			StartCoroutine(GetVersionAndMasterServerIP());
			
			MasterServer.port = 23466;
			MasterServer.ipAddress = PlayerPrefs.GetString("MSIP");
			Network.natFacilitatorPort = 50005;
			Network.natFacilitatorIP = MasterServer.ipAddress;
		} else {
			retrievedMasterServerInfo = true;
			checkVersionOnce = false;
		}
		
		// Clears any pause-menu state left over from a game scene.
		EscapeMenu.ResetMenu();
		EscapeMenu.isShowing = false;
		
		Input.eatKeyPressOnTextFieldFocus = true;
	}
	
	/// <summary>
	/// Returns true when version a is at least version b. Components are weighted 1,000,000, 1,000
	/// and 1, so 1.0.0 against 1.0.1 gives cmp = -1 and false. The ordering matches component order
	/// only while minor and patch differences stay below 1000.
	/// </summary>
	public bool CmpVersion(int major_a, int minor_a, int patch_a, int major_b, int minor_b, int patch_b) {
		int dMajor = major_a - major_b;
		int dMinor = minor_a - minor_b;
		int dPatch = patch_a - patch_b;
		
		// returns true if a >= b
		int cmp = (dMajor)*(1000*1000) + (dMinor)*(1000) + (dPatch)*(1);

		return (cmp >= 0);
	}

	// Update is called once per frame
	void Update () {
		// Until the music plays, nothing else updates and OnGUI draws nothing. On the first load
		// it starts on any key press, or at once when returning from a game or when an error
		// message is waiting.
		if(!Menu_Music.isPlaying) {
			if(Input.anyKey || !firstMenuLoad || PlayerPrefs.GetString("CONNERR") != "None") {
				Menu_Music.Play();
			}
		} else {
			// If the info request has not finished within 10 seconds, a warning is shown and the
			// defaults stay in use.
			if(firstMenuLoad && !retrievedMasterServerInfo && Time.time - timeRequestedMasterServerInfo >= 10.0f) {
				PlayerPrefs.SetString("CONNERR", "Connection error: request timed out. Could not retrieve master server info, using defaults. Game browsing may not work properly.");
				retrievedMasterServerInfo = true; // just display error message
			} else if(retrievedMasterServerInfo && checkVersionOnce) {
				MasterServer.ipAddress = PlayerPrefs.GetString("MSIP");
				Network.natFacilitatorIP = MasterServer.ipAddress;
				
				// The stored version string must hold three dot-separated integers; "."[0] is the
				// character '.', used as the split separator.
				string curClientVersion = PlayerPrefs.GetString("CURRENTVERSION", "1.0.0");
				int major = int.Parse(curClientVersion.Split("."[0])[0]);
				int minor = int.Parse(curClientVersion.Split("."[0])[1]);
				int patch = int.Parse(curClientVersion.Split("."[0])[2]);
				
				// When this build is older than the published version, the upgrade notice goes
				// into CONNERR and appears as the error dialog.
				if(!CmpVersion(thisClientVersion_major, thisClientVersion_minor, thisClientVersion_patch,
							   major, minor, patch))
					PlayerPrefs.SetString("CONNERR", string.Format("A newer version of Dead Sky is available (v{0}.{1}.{2}). Please upgrade to ensure online play works properly.", major, minor, patch));
				
				checkVersionOnce = false;
			}
			
			// The first playing frame ends the first-load phase and shows the cursor.
			firstMenuLoad = false;
			
			Screen.showCursor = true;
			
			// A leaderboard error is moved into CONNERR once so the dialog shows it, and the flag
			// is cleared.
			if(LeaderboardInterface.main && LeaderboardInterface.main.hasError) {
				PlayerPrefs.SetString("CONNERR", LeaderboardInterface.main.statusStr);
				LeaderboardInterface.main.hasError = false;
			} else {
				// int.TryParse writes its out argument even when it fails (to 0), so the selection
				// is saved first and restored in the else branch.
				int incSelectedItem = curSelectedItem;
				// Mouse hover over an item whose tooltip is its index selects that item, but only
				// when the tooltip has changed, so keyboard moves are not overridden by a pointer
				// that stays still.
				if(int.TryParse(curTooltip, out curSelectedItem) && curTooltip != lastTooltip) {
					browseIsOnRefresh = false;
					browseIsOnCancel = false;
					curSelectedItem = int.Parse(curTooltip);
					lastTooltip = curTooltip;
				} else {
					curSelectedItem = incSelectedItem;
					
					// Holding the stick repeats a move every 0.25 seconds, while the Forward and
					// Back buttons move on each press.
					bool indexTimedOut = Time.time - lastIndexChange > 0.25f;
					
					reevaluateScrollPos = false;
					// Up on the vertical axis and a negative Menu Scroll both move the selection
					// up. Because && binds tighter than ||, a Forward press moves it even before
					// the repeat delay has passed.
					if((cInput.GetAxisRaw("Vertical") > 0.35f ||
						cInput.GetAxisRaw("Menu Scroll") < -0.35f) && indexTimedOut || cInput.GetButtonDown("Forward")) { 
						reevaluateScrollPos = true;
						
						curSelectedItem--;
						browseIsOnRefresh = false;
						browseIsOnCancel = false;
						lastIndexChange = Time.time;
					} else if((cInput.GetAxisRaw("Vertical") < -0.35f ||
							   cInput.GetAxisRaw("Menu Scroll") > 0.35f) && indexTimedOut || cInput.GetButtonDown("Back")) {
						reevaluateScrollPos = true;
						
						curSelectedItem++;
						browseIsOnRefresh = false;
						browseIsOnCancel = false;
						lastIndexChange = Time.time;
					}
					
					// Wraps around, so moving up from item 0 selects the last item, curMaxItem.
					if(curSelectedItem < 0)
						curSelectedItem = curMaxItem;
					else if(curSelectedItem > curMaxItem)
						curSelectedItem = 0;
				}
			}
		} 
	}
	
	/// <summary>
	/// Queries the leaderboard for the committed map and player count (numSelListEntry + 1, so
	/// 1–4): mode 0 asks for the ranks around the local Steam user, mode 1 for the top 10. The
	/// results arrive in LeaderboardInterface.main and are drawn by OnGUI.
	/// </summary>
	public void GetLeaderboardData() {
		if(displaySelListEntry == 0) {
			LeaderboardInterface.main.GetRankList(SteamContext.Instance.GetSteamIDString(), numSelListEntry + 1, mapSceneNames[mapSelListEntry]);
		} else if(displaySelListEntry == 1) {
			LeaderboardInterface.main.GetTop10List(numSelListEntry + 1, mapSceneNames[mapSelListEntry]);
		}
	}
	
	void OnGUI () {
		if(!Menu_Music.isPlaying)
			return;
		
		// The styles are rebuilt every frame from the skin, so changing their sizes below lasts
		// for one frame only.
		GUIStyle textboxStyle = new GUIStyle(GUI.skin.textField);
		GUIStyle lblStyle = new GUIStyle(GUI.skin.label);
		GUIStyle lblBigStyle = new GUIStyle(GUI.skin.label);
		GUIStyle boxStyle = new GUIStyle(GUI.skin.box);
		
		textboxStyle.alignment = TextAnchor.MiddleCenter;
		
		lblStyle.alignment = TextAnchor.MiddleCenter;
		lblStyle.font = menuFont;
		lblStyle.fontSize = 28;
		
		lblBigStyle.alignment = TextAnchor.MiddleCenter;
		lblBigStyle.font = menuFont;
		lblBigStyle.fontSize = 28;
		
		boxStyle.font = menuFont;
		boxStyle.fontSize = 28;
		
		GUIStyle lbHeaderStyle = new GUIStyle(lblBigStyle);
		lbHeaderStyle.fontSize = 24;
		lbHeaderStyle.alignment = TextAnchor.UpperLeft;
		
		GUIStyle lbSubHeaderStyle = new GUIStyle(lblBigStyle);
		lbSubHeaderStyle.fontSize = 20;
		lbSubHeaderStyle.alignment = TextAnchor.UpperLeft;
		
		GUIStyle textAreaStyle = new GUIStyle(GUI.skin.textArea);
		textAreaStyle.font = menuFont;
		textAreaStyle.fontSize = 28;
		textAreaStyle.alignment = TextAnchor.MiddleCenter;
		textAreaStyle.wordWrap = false;
		
		GUIStyle errMsgStyle = new GUIStyle(lbHeaderStyle);
		errMsgStyle.alignment = TextAnchor.UpperCenter;
		
		// All layout below uses a 1080-pixel-high design space: the matrix scales by Screen.height
		// / 1080 (0.667 at 720p) and moves the origin to one third of the screen width, so x = 0
		// is that line.
		Matrix4x4 storedMatrix = GUI.matrix;
		
		Vector3 operatingPos = new Vector3(Screen.width/3, 0, 0);
		
		GUI.matrix = Matrix4x4.TRS(operatingPos, Quaternion.identity, new Vector3(Screen.height / 1080f, Screen.height / 1080f, 1f)); 
		
		// Modal states take priority in this order: error dialog, password entry, password
		// verification, then the menu pages. CONNERR set to "None" means there is no error.
		if(PlayerPrefs.GetString("CONNERR") != "None") {
			curMaxItem = 0;
			curSelectedItem = 0;
			showVerifyingPassword = false;
			
			// A refused connection reported as full while fewer than 4 players are connected is
			// shown as an already-started game.
			if (PlayerPrefs.GetString("CONNERR") == "Game full" && PlayerPrefs.GetInt("NUMPLAYERS") < 4) PlayerPrefs.SetString("CONNERR", "Game already started");
			
			GUI.Box(new Rect(-(Screen.width/3) + (Screen.width/2) - 300, -50 + (Screen.height/2) - 100, 600, 200), string.Empty, boxStyle);
			GUI.Label(new Rect(-(Screen.width/3) + (Screen.width/2) - 280, -50 + (Screen.height/2) - 100 + 30, 560, 110), PlayerPrefs.GetString("CONNERR"), errMsgStyle);
			
			GUI.DrawTexture(new Rect(-(Screen.width/3) + (Screen.width/2) - 60, -50 + (Screen.height/2) + 100 - 60, 120, 50), selBg);
			// Because && binds tighter than ||, a mouse click on OK acts at once, while Action and
			// Cancel are subject to actionDelayTime. Closing the dialog on the browse page also
			// starts a fresh host-list request.
			if(GUI.Button(new Rect(-(Screen.width/3) + (Screen.width/2) - 50, -50 + (Screen.height/2) + 100 - 60, 100, 50), new GUIContent("OK", "0"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 0) || cInput.GetButtonDown("Cancel")) && Time.time - lastAction > actionDelayTime) {
				lastAction = Time.time;
                PlayerPrefs.SetString("CONNERR", "None");
				if(curMenu == MENU_ID.BROWSE) {
					hostData = new HostData[0];
					MasterServer.ClearHostList();
					MasterServer.RequestHostList("Jalbero_Dead_Sky_v1");
				}
			}
		} else if(showEnterPassword) {
			curMaxItem = 0;
			curSelectedItem = 0;
			
			GUI.Box(new Rect(-(Screen.width/3) + (Screen.width/2) - 300, -50 + (Screen.height/2) - 100, 600, 200), "Enter Password:", boxStyle);
			
			// Newlines are stripped before the field is drawn, so a newline present after drawing
			// means one was typed in this frame and counts as submitting.
			tempJoinPass = tempJoinPass.Replace("\n", string.Empty);
			tempJoinPass = GUI.TextField(new Rect(-(Screen.width/3) + (Screen.width/2) - 150, -50 + (Screen.height/2) - 100 + 40, 300, 48), tempJoinPass, 24, textAreaStyle);
			
			bool didReturn = false;
			if(tempJoinPass.Contains("\n"))
				didReturn = true;
			
			GUI.DrawTexture(new Rect(-(Screen.width/3) + (Screen.width/2) - 60, -50 + (Screen.height/2) + 100 - 60, 120, 50), selBg);
			// Submitting stores the password in PlayerPrefs for VerifyConnectToHost, then shows
			// the verifying state until a connection error sets CONNERR, which closes it through
			// the error dialog.
			if(GUI.Button(new Rect(-(Screen.width/3) + (Screen.width/2) - 50, -50 + (Screen.height/2) + 100 - 60, 100, 50), new GUIContent("OK", "0"), lblStyle) || didReturn || (cInput.GetButtonDown("Action") && curSelectedItem == 0) && Time.time - lastAction > actionDelayTime) {
				lastAction = Time.time;
				
				PlayerPrefs.SetString("PASSWORD", tempJoinPass.Replace("\n", string.Empty));
				VerifyConnectToHost();
				
				showEnterPassword = false;
				showVerifyingPassword = true;
			} else if(cInput.GetButtonDown("Cancel") && Time.time - lastAction > actionDelayTime) {
				lastAction = Time.time;
				
				showEnterPassword = false;
			}
		} else if(showVerifyingPassword) {
			curMaxItem = 0;
			curSelectedItem = 0;
			
			GUI.Box(new Rect(-(Screen.width/3) + (Screen.width/2) - 300, -50 + (Screen.height/2) - 100, 600, 200), string.Empty, boxStyle);
			GUI.Label(new Rect(-(Screen.width/3) + (Screen.width/2) - 280, -50 + (Screen.height/2) - 100 + 30, 560, 110), "Verifying password...", errMsgStyle);
		} else {
			int logoWidth = 960;
			int operatingHeight = 480;
			
			// The logo is hidden while the input menu is open.
			if(!cInput.MenuIsShowing())
				GUI.DrawTexture(new Rect(-logoWidth / 2 + 10, 0, logoWidth, operatingHeight), logoTexture, ScaleMode.ScaleToFit, true, 2f);
			
			operatingHeight += 55;
			// Menu
			if(curMenu == MENU_ID.MAIN) {
				// Main page items: 0 Single Player, 1 Join Game, 2 Host Game, 3 Leaderboards, 4
				// Options, 5 Quit; the selection bar sits 55 units per item below the first one.
				curMaxItem = 5;
				
				Color storedCol = GUI.color;
				
				// Without Steam a warning takes the space above the list and the three online
				// entries are drawn as gray labels, which cannot be activated.
				if(!SteamContext.Instance.IsInitialized()) {
					operatingHeight -= 25;
					GUI.color = Color.yellow;
					GUI.Label(new Rect(-240, operatingHeight, 480, 50), "Failed to connect to Steam", lblBigStyle);
					GUI.color = storedCol;
					operatingHeight += 75;
				} else
					operatingHeight -= 25;
				
				GUI.DrawTexture(new Rect(-220, operatingHeight + curSelectedItem * 55, 440, 50), selBg);
				Color storedCol2 = Color.gray;
				if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Single Player", "0"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 0)) && Time.time - lastAction > actionDelayTime) {
					curMenu = MENU_ID.SINGLEPLAYER;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
				GUI.color = storedCol;

				operatingHeight += 55;
				if(!SteamContext.Instance.IsInitialized()) {
					GUI.color = storedCol2;
					GUI.Label(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Join Game", "1"), lblStyle);
				}
				else if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Join Game", "1"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 1)) && Time.time - lastAction > actionDelayTime) {
					// Entering the browse page clears the old list and requests a new one; the
					// browse page then polls for results.
					MasterServer.RequestHostList("Jalbero_Dead_Sky_v1");
					hostData = new HostData[0];
					MasterServer.ClearHostList();
					curMenu = MENU_ID.BROWSE;
					curSelectedItem = 1;
					lastAction = Time.time;
				}
				GUI.color = storedCol;
				
				operatingHeight += 55;
				if(!SteamContext.Instance.IsInitialized()) {
					GUI.color = storedCol2;
					GUI.Label(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Host Game", "2"), lblStyle);
				}
				else if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Host Game", "2"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 2)) && Time.time - lastAction > actionDelayTime) {
					// Host page also fetches the host list, which it uses to reject a lobby name
					// that is already in use.
					MasterServer.RequestHostList("Jalbero_Dead_Sky_v1");
					hostData = new HostData[0];
					MasterServer.ClearHostList();
					curMenu = MENU_ID.HOST;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
				GUI.color = storedCol;

				operatingHeight += 55;
				if(!SteamContext.Instance.IsInitialized()) {
					GUI.color = storedCol2;
					GUI.Label(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Leaderboards", "3"), lblStyle);
				}
				else if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Leaderboards", "3"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 3)) && Time.time - lastAction > actionDelayTime) {
					// The pending popup choices start from the committed ones, and a query is
					// started at once so results are loading when the page appears.
					tmpMapSelListEntry = mapSelListEntry;
					tmpNumSelListEntry = numSelListEntry;
					tmpDisplaySelListEntry = displaySelListEntry;
					curMenu = MENU_ID.LEADERBOARDS;
					curSelectedItem = 0;
					lastAction = Time.time;
					GetLeaderboardData();
				}
				GUI.color = storedCol;
	
				operatingHeight += 55;
				if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Options", "4"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 4)) && Time.time - lastAction > actionDelayTime) {
					curMenu = MENU_ID.OPTIONS;
					curSelectedItem = 0;
					lastAction = Time.time;
				}

				operatingHeight += 55;
				if(GUI.Button(new Rect(-240, operatingHeight, 480, 50), new GUIContent("Quit", "5"), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == 5)) && Time.time - lastAction > actionDelayTime) {
					Application.Quit();
				}
			} else if(curMenu == MENU_ID.LEADERBOARDS) {
				// Leaderboard items: 0 is the parameter row (changed with left/right and Item
				// Scroll), 1 Refresh, 2 Cancel.
				curMaxItem = 2;
				
				operatingHeight -= 55;
				
				int sizeWidth = 1030;
				
				GUI.Box(new Rect(-sizeWidth / 2f, operatingHeight, sizeWidth, 114), string.Empty, boxStyle);
				
				GUI.Box(new Rect(-sizeWidth / 2f, operatingHeight, sizeWidth, 114), string.Empty, boxStyle);
				
				GUI.Box(new Rect(-sizeWidth / 2f, operatingHeight + 115, sizeWidth, 330), string.Empty, boxStyle);
				
				GUI.Box(new Rect(-sizeWidth / 2f, operatingHeight + 115 + 331, sizeWidth, 30), string.Empty, boxStyle);
				
				GUI.Box(new Rect(-sizeWidth / 2f, operatingHeight + 115 + 331, sizeWidth, 30), string.Empty, boxStyle);
				
				GUI.Label(new Rect(-300, operatingHeight, 600, 40), string.Format("{0} Leaderboard : {1} Player", mapSceneNames[mapSelListEntry], (numSelListEntry+1)), lblBigStyle);
				
				operatingHeight += 65;

				// Popup style: white text, with whiteTexture behind hovered entries.
				GUIStyle customStyle = new GUIStyle();
				customStyle.alignment = lblStyle.alignment;
				customStyle.font = menuFont;
				customStyle.fontSize = lblStyle.fontSize;
				
				customStyle.normal.textColor = Color.white;
				 
				customStyle.hover.background = whiteTexture as Texture2D; // needs cast to work
				customStyle.onHover.background = whiteTexture as Texture2D; // needs cast to work
				customStyle.padding.left = customStyle.padding.right = customStyle.padding.top = customStyle.padding.bottom = 4;
				 
				// modifyOpHeight1 is the parameter row and modifyOpHeight2 the first results row;
				// both are returned to after drawing.
				int modifyOpHeight1 = operatingHeight;
				operatingHeight += 60;
				int modifyOpHeight2 = operatingHeight;
				
				GUIStyle tmpLblStyle = new GUIStyle(lblBigStyle);
				tmpLblStyle.fontSize -= 5;
				
				int playersHighlighted = -1;
				
				Color storeCol = GUI.color;
				
				// Shows a loading text while the query runs, a mode-dependent message when there
				// are no rows, otherwise one 30-unit row per entry.
				if(!LeaderboardInterface.main.isDone) {
					GUI.Label(new Rect(-250, operatingHeight, 500, 32), "Retrieving leaderboard...", tmpLblStyle);
				} else if(LeaderboardInterface.main.rankListNumsStrArray.Length == 0) {
					if(displaySelListEntry == 0) {
						GUI.Label(new Rect(-250, operatingHeight, 500, 32), "(Unranked)", tmpLblStyle);
					} else {
						GUI.Label(new Rect(-250, operatingHeight, 500, 32), "No results to display", tmpLblStyle);
					}
				} else {
					// rankStr starts with the player's rank before a '/'; it stays -1 when that
					// does not parse, so no row is highlighted.
					int.TryParse(LeaderboardInterface.main.rankStr.Split("/"[0])[0], out playersHighlighted);
					
					for(int i = 0; i < LeaderboardInterface.main.rankListNumsStrArray.Length; ++i) {
						
						// In "My Rank" mode, row i is highlighted when i equals rank - 1.
						if((i == playersHighlighted - 1) && displaySelListEntry == 0) {
							/* Highlight it */
							GUI.color = new Color(1, 1, 1, 0.65f);
							GUI.Box(new Rect(-(sizeWidth - 20) / 2, operatingHeight, sizeWidth - 20, 30), string.Empty, boxStyle);
							GUI.color = Color.yellow;
						}
						
						tmpLblStyle.alignment = TextAnchor.MiddleLeft;
						GUI.Label(new Rect(-(sizeWidth - 40) / 2, operatingHeight, sizeWidth - 40, 30), LeaderboardInterface.main.rankListNumsStrArray[i], tmpLblStyle);
						
						tmpLblStyle.alignment = TextAnchor.MiddleCenter;
						
						int storeFontSize = tmpLblStyle.fontSize;
						// Long names shrink one font size at a time until they fit 80% of the
						// panel (824 of 1030 units); the size is restored after the label.
						while(tmpLblStyle.CalcSize(new GUIContent(LeaderboardInterface.main.rankListNamesStrArray[i])).x > sizeWidth * 0.8f) {
							tmpLblStyle.fontSize -= 1;
						}
						
						GUI.Label(new Rect(-(sizeWidth - 40) / 2, operatingHeight, sizeWidth - 40, 30), LeaderboardInterface.main.rankListNamesStrArray[i], tmpLblStyle);
						
						tmpLblStyle.fontSize = storeFontSize;
						
						tmpLblStyle.alignment = TextAnchor.MiddleRight;
						
						int rankListTimesInt = 0;
						string rankListTimesStr = LeaderboardInterface.main.rankListTimesStrArray[i];
						
						
						// Times that parse as whole seconds are shown as m:ss, or h:mm:ss from one
						// hour up; 3725 gives 5 s, 62 min, then 2 and 1 hour, so "1:02:05". Text
						// that does not parse is shown unchanged.
						if(int.TryParse(LeaderboardInterface.main.rankListTimesStrArray[i], out rankListTimesInt)) {
							int remainderSeconds = rankListTimesInt % 60;
							int nonRemainderSeconds = (rankListTimesInt - remainderSeconds) / 60;
							
							int remainder2MinSeconds = nonRemainderSeconds % 60;
							int hours = (nonRemainderSeconds - remainder2MinSeconds) / 60;
							
							rankListTimesStr = string.Format("{0}:{1}{2}", remainder2MinSeconds, remainderSeconds >= 10 ? string.Empty : "0", remainderSeconds);
							if(hours > 0) {
								rankListTimesStr = string.Format("{0}:{1}{2}", hours, remainder2MinSeconds >= 10 ? string.Empty : "0", rankListTimesStr);
							}
						}
						
						GUI.Label(new Rect(-(sizeWidth - 40) / 2, operatingHeight, sizeWidth - 40, 30), rankListTimesStr, tmpLblStyle);
						operatingHeight += 30;
						
						GUI.color = storeCol;
					}
					
					// The footer is placed at a fixed position under the results box, however many
					// rows were drawn.
					operatingHeight = modifyOpHeight2 + 322;
					
					tmpLblStyle.fontSize -= 2;
					
					tmpLblStyle.alignment = TextAnchor.MiddleCenter;
					
					GUI.color = new Color(1, 1, 1, 0.7f);
					 
					// The footer shows the player's rank in mode 0 (first line of rankStr) and the
					// total entry count in mode 1.
					if(displaySelListEntry == 0) {
						GUI.Label(new Rect(-(sizeWidth - 40) / 2, operatingHeight, sizeWidth - 40, 29), "Your rank: " + LeaderboardInterface.main.rankStr.Split("\n"[0])[0], tmpLblStyle);
					}
					if(displaySelListEntry == 1) {
						GUI.Label(new Rect(-(sizeWidth - 40) / 2, operatingHeight, sizeWidth - 40, 29), LeaderboardInterface.main.rankStr + " total entries", tmpLblStyle);
					}
					
					GUI.color = storeCol;
				}
				
				operatingHeight = modifyOpHeight1;
				
				int listNavSelect = 0;
				// With a gamepad, Item Scroll gives +1 or -1 to step the value of the selected
				// parameter, gated by actionDelayTime.
				if(PlayerPrefs.GetInt("USINGGAMEPAD") == 1 && Mathf.Abs(cInput.GetAxis("Item Scroll")) > 0.35f && Time.time - lastAction > actionDelayTime) {
					if(cInput.GetAxis("Item Scroll") > 0)
						listNavSelect = 1;
					else
						listNavSelect = -1;
					
					lastAction = Time.time;
				}
				
				// On the parameter row, left/right chooses which of the three parameters is
				// selected, wrapping within 0–2.
				if(curSelectedItem == 0) {
					float hrAxis = cInput.GetAxisRaw("Horizontal");
					if(Mathf.Abs(hrAxis) > 0.35f && Time.time - lastAction > actionDelayTime) {
						if(hrAxis > 0)
							curLbParamIndex = (curLbParamIndex + 1) % 3;
						else
							curLbParamIndex = (curLbParamIndex - 1 + 3) % 3;
						lastAction = Time.time;
					}
				}
				
				// Smaller text for the parameter row, restored after the popups are drawn.
				lblStyle.fontSize -= 5;
				
				GUIContent []mapChoices = new GUIContent[mapThumbs.Length];
				for(int i = 0; i < mapThumbs.Length; ++i) {
					mapChoices[i] = new GUIContent(mapSceneNames[i]);
				}
				
				// Stepping a value wraps over the choice count and runs a new query right away.
				if(curSelectedItem == 0 && curLbParamIndex == 0) {
					GUI.DrawTexture(new Rect(-sizeWidth / 2f + 5, modifyOpHeight1 - 6, 75, 50), selBg);
					if(listNavSelect == 1)
						tmpMapSelListEntry = (tmpMapSelListEntry + 1) % mapChoices.Length;
					else if(listNavSelect == -1)
						tmpMapSelListEntry = (mapChoices.Length + tmpMapSelListEntry - 1) % mapChoices.Length;
					if(listNavSelect != 0)
						RefreshLeaderboards();
				}
				
				GUI.Button(new Rect(-sizeWidth / 2f + 5, modifyOpHeight1, 75, 35), new GUIContent(" Map: ", "LB0"), lblStyle);
				// Choosing an entry in a popup also runs a new query through the callback.
				Popup.List(new Rect(-sizeWidth / 2f + 5 + 75, modifyOpHeight1, 150, 35), ref showListMapSel, ref tmpMapSelListEntry, mapChoices[tmpMapSelListEntry], mapChoices, customStyle, delegate() {
					RefreshLeaderboards();
				});
				
				GUIContent []playerChoices = new GUIContent[4];
				playerChoices[0] = new GUIContent("1");
				playerChoices[1] = new GUIContent("2");
				playerChoices[2] = new GUIContent("3");
				playerChoices[3] = new GUIContent("4");
				
				if(curSelectedItem == 0 && curLbParamIndex == 1) {
					GUI.DrawTexture(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90, modifyOpHeight1 - 6, 250, 50), selBg);
					if(listNavSelect == 1)
						tmpNumSelListEntry = (tmpNumSelListEntry + 1) % playerChoices.Length;
					else if(listNavSelect == -1)
						tmpNumSelListEntry = (playerChoices.Length + tmpNumSelListEntry - 1) % playerChoices.Length;
					if(listNavSelect != 0)
						RefreshLeaderboards();
				}
				GUI.Button(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90, modifyOpHeight1, 250, 35), new GUIContent("Number of Players: ", "LB1"), lblStyle);
				Popup.List(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90 + 250, modifyOpHeight1, 75, 35), ref showListNumSel, ref tmpNumSelListEntry, playerChoices[tmpNumSelListEntry], playerChoices, customStyle, delegate() {
					RefreshLeaderboards();
				});
				
				// Display choices match GetLeaderboardData's modes: 0 My Rank, 1 Top 10.
				GUIContent []displayChoices = new GUIContent[2];
				displayChoices[0] = new GUIContent("My Rank");
				displayChoices[1] = new GUIContent("Top 10");
				
				if(curSelectedItem == 0 && curLbParamIndex == 2) {
					GUI.DrawTexture(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90 + 250 + 75 + 90, modifyOpHeight1 - 6, 125, 50), selBg);
					if(listNavSelect == 1)
						tmpDisplaySelListEntry = (tmpDisplaySelListEntry + 1) % displayChoices.Length;
					else if(listNavSelect == -1)
						tmpDisplaySelListEntry = (displayChoices.Length + tmpDisplaySelListEntry - 1) % displayChoices.Length;
					if(listNavSelect != 0)
						RefreshLeaderboards();
				}
				GUI.Button(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90 + 250 + 75 + 90, modifyOpHeight1, 125, 35), new GUIContent("Display: ", "LB2"), lblStyle);
				Popup.List(new Rect(-sizeWidth / 2f + 5 + 75 + 150 + 90 + 250 + 75 + 90 + 125, modifyOpHeight1, 150, 35), ref showListDisplaySel, ref tmpDisplaySelListEntry, displayChoices[tmpDisplaySelListEntry], displayChoices, customStyle, delegate() {
					RefreshLeaderboards();
				});
				
				// Hovering a parameter label selects that parameter and rewrites the tooltip to
				// "0", so Update moves the selection to the parameter row.
				if(GUI.tooltip == "LB0") {
					curLbParamIndex = 0;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "LB1") {
					curLbParamIndex = 1;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "LB2") {
					curLbParamIndex = 2;
					GUI.tooltip = "0";
				}
				
				lblStyle.fontSize += 5;
				
				operatingHeight = modifyOpHeight2;

				operatingHeight -= 10;
				
				// Refresh is item curMaxItem - 1 and Cancel is curMaxItem.
				if(curSelectedItem == curMaxItem - 1) {
					
					GUI.DrawTexture(new Rect(-125, operatingHeight + (330 + 45), 250, 45), selBg);
				}
				
				if(GUI.Button(new Rect(-125, operatingHeight + (330 + 45), 250, 45), new GUIContent("Refresh", (curMaxItem - 1) + ""), lblStyle) || (cInput.GetButtonDown("Action") && curSelectedItem == curMaxItem - 1) && Time.time - lastAction > actionDelayTime) {
					mapSelListEntry = tmpMapSelListEntry;
					numSelListEntry = tmpNumSelListEntry;
					displaySelListEntry = tmpDisplaySelListEntry;
					
					GetLeaderboardData();
					lastAction = Time.time;
				}
				
				if(curSelectedItem == curMaxItem) {
					GUI.DrawTexture(new Rect(-125, operatingHeight + (330 + 45 + 45), 250, 45), selBg);
				}
				
				// Cancel also commits the pending choices, so they are kept the next time the page
				// opens.
				if(GUI.Button(new Rect(-125, operatingHeight + (330 + 45 + 45), 250, 45), new GUIContent("Cancel", (curMaxItem) + ""), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == curMaxItem) || cInput.GetButtonDown("Cancel")) && Time.time - lastAction > actionDelayTime) {
					mapSelListEntry = tmpMapSelListEntry;
					numSelListEntry = tmpNumSelListEntry;
					displaySelListEntry = tmpDisplaySelListEntry;
					
					curMenu = MENU_ID.MAIN;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
			} else if(curMenu == MENU_ID.SINGLEPLAYER) {
				lblBigStyle.fontSize += 5;
				
				operatingHeight -= 55;
				
				GUI.Label(new Rect(-350, operatingHeight - 5, 700, 50), "Select Scene:", lblBigStyle);
				
				operatingHeight += 110;
				
				// Unlocked scenes are 0 through SINGLEPLAYER_PROGRESS; Cancel is the item after
				// the last scene.
				curMaxItem = PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS", 0) + 1;
				
				GUI.Box(new Rect(-350, operatingHeight - 40, 700, 350), string.Empty, boxStyle);
				
				// Entries are 170 units apart; the content is at least 330 high, so progress 2 (3
				// scenes) gives 3 * 170 + 50 = 560.
				int campScrollViewSize = Mathf.Max(330, (PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS", 0) + 1) * 170 + 50);
				
				// After a keyboard or gamepad move, scrolls so the selected scene is at the top,
				// clamped to the content height; Cancel is outside the list and is skipped.
				if(reevaluateScrollPos) {
					if(curSelectedItem <= PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS", 0))
						campaignScrollPosition.y = Mathf.Min(campScrollViewSize, curSelectedItem * 170);
					reevaluateScrollPos = false;
				}
				
				campaignScrollPosition = GUI.BeginScrollView(new Rect(-350, operatingHeight - 40, 700, 330), campaignScrollPosition, new Rect(0, 0, 650, campScrollViewSize), false, true);
				
				int operatingScrollPos = 0;
				for(int i = 0; i <= PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS", 0); i++) {
					// Each scene entry is an invisible button whose tooltip is its index; choosing
					// one saves single-player mode and the scene name, then loads the loading
					// scene.
					if(GUI.Button(new Rect(20, operatingScrollPos + 10, 640, 150), new GUIContent(string.Empty, i + ""), lblStyle) || (cInput.GetButtonDown("Action") && curSelectedItem == i) && Time.time - lastAction > actionDelayTime) {
						PlayerPrefs.SetInt("SINGLEPLAYER", 1);
						PlayerPrefs.SetString("COMMENT", campaignSceneNames[i]);
						Application.LoadLevel("LoadingScreen");
					}
					
					if(curSelectedItem == i) {
						Color storeCol = GUI.color;
						GUI.color = new Color(1, 1, 1, 0.035f);
						GUI.DrawTexture(new Rect(0, operatingScrollPos + 10, 700, 150), whiteTexture);
						GUI.color = storeCol;
					
						GUI.DrawTexture(new Rect(340, operatingScrollPos + 60, 300, 40), selBg);
					}
					
					lblBigStyle.fontSize -= 2;
					GUI.DrawTexture(new Rect(20, operatingScrollPos + 10, 267, 150), campaignThumbs[i]);
					GUI.Label(new Rect(340, operatingScrollPos + 60, 300, 40), campaignSceneDisplayTitles[i], lblBigStyle);
					lblBigStyle.fontSize += 2;
					
					operatingScrollPos += 170;
				}
				
				GUI.EndScrollView();
				
				lblBigStyle.fontSize -= 5;
				
				if(curSelectedItem == curMaxItem) {
					GUI.DrawTexture(new Rect(-125, operatingHeight + 355, 250, 50), selBg);
				}
				
				if(GUI.Button(new Rect(-125, operatingHeight + 355, 250, 50), new GUIContent("Cancel", curMaxItem + ""), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == curMaxItem) || cInput.GetButtonDown("Cancel")) && Time.time - lastAction > actionDelayTime) {
					curMenu = MENU_ID.MAIN;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
			} else if(curMenu == MENU_ID.HOST) {
				// The host list is polled until it is non-empty, for the duplicate-name check
				// below.
				if(hostData == null || hostData.Length == 0)
					hostData = MasterServer.PollHostList();
				
				if(tempLobbyName == string.Empty && changeLobbyNameOnce) {
					tempLobbyName = PlayerPrefs.GetString("USERNAME") + "'s Lobby";
					changeLobbyNameOnce = false;
				}
				
				operatingHeight -= 55;
				
				GUI.Label(new Rect(-285, operatingHeight - 5, 180, 50), "Lobby Name:", lblBigStyle);
				
				tempLobbyName = tempLobbyName.Replace("\n", string.Empty);
				tempLobbyName = GUI.TextField(new Rect(-25, operatingHeight, 335, 40), tempLobbyName, 24, textAreaStyle);
				
				operatingHeight += 45;

				GUI.Label(new Rect(-285, operatingHeight - 5, 180, 50), "Password:", lblBigStyle);
				
				tempLobbyPass = GUI.TextField(new Rect(-25, operatingHeight, 335, 40), tempLobbyPass, 24, textAreaStyle);
				
				operatingHeight += 100;

				// Items 0 to mapThumbs.Length - 1 are the maps, and Cancel is item
				// mapThumbs.Length.
				curMaxItem = mapThumbs.Length;
				GUI.Box(new Rect(-350, operatingHeight - 40, 700, 350), string.Empty, boxStyle);
				
				int hostScrollViewSize = (mapThumbs.Length) * 170 + 50;
				
				if(reevaluateScrollPos) {
					if(curSelectedItem < mapThumbs.Length)
						hostScrollPosition.y = Mathf.Min(hostScrollViewSize, curSelectedItem * 170);
					reevaluateScrollPos = false;
				}
				
				hostScrollPosition = GUI.BeginScrollView(new Rect(-350, operatingHeight - 40, 700, 330), hostScrollPosition, new Rect(0, 0, 650, hostScrollViewSize), false, true);
				
				int operatingScrollPos = 0;
				for(int i = 0; i < mapThumbs.Length; ++i) {
					if(GUI.Button(new Rect(20, operatingScrollPos + 10, 640, 150), new GUIContent(string.Empty, i + ""), lblStyle) || (cInput.GetButtonDown("Action") && curSelectedItem == i) && Time.time - lastAction > actionDelayTime) {
						// A lobby needs a name, and the name must not match a listed game that
						// still has free slots.
						if(tempLobbyName == string.Empty) {
							PlayerPrefs.SetString("CONNERR", "You must enter a lobby name");
						} else {
							bool lobbyNameExists = false;
							foreach(HostData d in hostData) {
								if(d.gameName == tempLobbyName && d.connectedPlayers < d.playerLimit) {
									lobbyNameExists = true;
									break;
								}
							}
							
							if(lobbyNameExists) {
								PlayerPrefs.SetString("CONNERR", "A game with that name already exists");
							} else {
								// The external IP is read from Network.player between a connect
								// and a disconnect, then joined with the local IP into one
								// dot-separated string.
								Network.Connect("http://www.google.com");
								string extIp = Network.player.externalIP;
								Network.Disconnect();
								
								string finalAddr = extIp + "." + Network.player.ipAddress;
								// Each dot-separated number is shifted left by 8 bits per
								// position, wrapping at 64, and summed; "1.2" gives 1 + (2 << 8) =
								// 513. A field that does not parse adds 0.
								ulong addr = 0;
								string []bytes = finalAddr.Split("."[0]);
								for(int k = 0; k < bytes.Length; ++k) {
									ulong val = 0;
									ulong.TryParse(bytes[k], out val);
									addr += ((val) << ((k * 8) % 64));
								}

								PlayerPrefs.SetInt("SINGLEPLAYER", 0);
								PlayerPrefs.SetInt("IS_SERVER", 1);
								PlayerPrefs.SetString("GAMETYPE", "Jalbero_Dead_Sky_v1");
								// The host settings are stored for the loading scene; COMMENT
								// holds "scene|address", and the browse page shows the part before
								// '|' as the map.
								PlayerPrefs.SetString("COMMENT", mapSceneNames[i] + "|" + addr);
								PlayerPrefs.SetString("GAMENAME", tempLobbyName);
								PlayerPrefs.SetString("PASSWORD", tempLobbyPass);
								Application.LoadLevel("LoadingScreen");
							}
						}
					}
					
					if(curSelectedItem == i) {
						Color storeCol = GUI.color;
						GUI.color = new Color(1, 1, 1, 0.035f);
						GUI.DrawTexture(new Rect(0, operatingScrollPos + 10, 700, 150), whiteTexture);
						GUI.color = storeCol;
					
						GUI.DrawTexture(new Rect(340, operatingScrollPos + 12, 300, 40), selBg);
					}
					
					GUI.DrawTexture(new Rect(20, operatingScrollPos + 10, 267, 150), mapThumbs[i]);
					GUI.Label(new Rect(340, operatingScrollPos + 12, 300, 40), mapSceneNames[i], lbHeaderStyle);
					
					float textAreaHeight = lbSubHeaderStyle.CalcHeight(new GUIContent(mapDesc[i]), 300);
					GUI.Label(new Rect(340, operatingScrollPos + 52, 300, textAreaHeight), mapDesc[i], lbSubHeaderStyle);
					
					lbSubHeaderStyle.fontSize -= 3;
					// A "+" is added when the recommended count is below 4.
					GUI.Label(new Rect(340, operatingScrollPos + 150 - 17, 300, 30), string.Format("Recommended Players: {0}", mapRecommendedPlayers[i]) + (mapRecommendedPlayers[i] >= 4 ? string.Empty : "+"), lbSubHeaderStyle);
					lbSubHeaderStyle.fontSize += 3;
					
					operatingScrollPos += 170;
				}
				
				GUI.EndScrollView();
				
								
				if(curSelectedItem == mapThumbs.Length) {
					GUI.DrawTexture(new Rect(-125, operatingHeight + 320, 250, 50), selBg);
				}
				
				if(GUI.Button(new Rect(-125, operatingHeight + 320, 250, 50), new GUIContent("Cancel", mapThumbs.Length + ""), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == mapThumbs.Length) || cInput.GetButtonDown("Cancel")) && Time.time - lastAction > actionDelayTime) {
					curMenu = MENU_ID.MAIN;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
			} else if(curMenu == MENU_ID.OPTIONS) {
				// The options page is drawn by EscapeMenu, which uses this menu's selection and
				// timing state; a false result returns to the main page.
				if(!EscapeMenu.ShowOptionsMenu(selBg, operatingHeight - 50, lblBigStyle, lblStyle, menuFont, ref usingGamepad, ref curMaxItem, ref lastAction, curSelectedItem, ref lastTooltip, false)) {
					curMenu = MENU_ID.MAIN;
				}
			} else if(curMenu == MENU_ID.BROWSE) {
				GUIStyle lbModHeaderStyle = new GUIStyle(lblStyle);
				lbModHeaderStyle.alignment = TextAnchor.MiddleLeft;
				
				lbModHeaderStyle.fontSize -= 5;
				
				GUIStyle lbColumnHeaderStyle = new GUIStyle(boxStyle);
				lbColumnHeaderStyle.alignment = TextAnchor.MiddleLeft;
				lbColumnHeaderStyle.fontSize -= 5;
				lbColumnHeaderStyle.active = GUI.skin.button.active;
				
				GUIStyle lbColumnHeaderStyleActive = new GUIStyle(lbColumnHeaderStyle);
				lbColumnHeaderStyleActive.normal = GUI.skin.button.normal;
				lbColumnHeaderStyleActive.hover = lbColumnHeaderStyleActive.normal;
				
				TextAnchor lastAnchor = textAreaStyle.alignment;
				textAreaStyle.alignment = TextAnchor.MiddleLeft;
				
				operatingHeight -= 45;
				GUI.Label(new Rect(-360, operatingHeight - 5, 300, 50), "Server Connect Address:", lblBigStyle);
				// A direct address has the form "address@SceneName"; Go accepts it only when the
				// part after '@' is a name in mapSceneNames.
				connectToIpString = GUI.TextField(new Rect(-45, operatingHeight, 320, 40), connectToIpString, 30, textAreaStyle);
				
				if(GUI.Button(new Rect(285, operatingHeight, 75, 40), "  Go", lbColumnHeaderStyleActive)) {
					bool stageIdIsValid = false;
					
					if(connectToIpString.Split("@"[0]).Length > 1) {
						for(int i = 0; i < mapSceneNames.Length; ++i) {
							if(mapSceneNames[i] == connectToIpString.Split("@"[0])[1]) {
								stageIdIsValid = true;
								break;
							}
						}
					}
					
					if(!stageIdIsValid) {
						PlayerPrefs.SetString("CONNERR", "Server Connect Address is invalid, please make sure you typed it correctly");
					} else {
						// A direct connection always asks for a password (HASPASSWORD 1) and uses
						// a fixed port; the password dialog then calls VerifyConnectToHost.
						PlayerPrefs.SetInt("SINGLEPLAYER", 0);
						PlayerPrefs.SetInt("IS_SERVER", 0);
						PlayerPrefs.SetInt("NAT", 0);
						PlayerPrefs.SetString("GAMETYPE", "Jalbero_Dead_Sky_v1");
						PlayerPrefs.SetString("GAMENAME", string.Empty);
						PlayerPrefs.SetInt("NUMPLAYERS", 0);
						PlayerPrefs.SetInt("PLAYERLIMIT", 4);
						PlayerPrefs.SetString("IP", connectToIpString.Split("@"[0])[0]);
						PlayerPrefs.SetInt("PORT", 25001);
						PlayerPrefs.SetInt("HASPASSWORD", 1);
						PlayerPrefs.SetString("COMMENT", connectToIpString.Split("@"[0])[1]);
						PlayerPrefs.SetString("GUID", string.Empty);
						
						showEnterPassword = true;
						tempJoinPass = string.Empty;
					}
				}
				
				operatingHeight += 50;
				GUI.Label(new Rect(-290, operatingHeight - 5, 300, 50), "Search Filter:", lblBigStyle);
				tempSearchString = tempSearchString.Replace("\n", string.Empty);
				tempSearchString = GUI.TextField(new Rect(-45, operatingHeight, 405, 40), tempSearchString, 24, textAreaStyle);

				operatingHeight += 95;
				
				textAreaStyle.alignment = lastAnchor;
				
				GUI.Box(new Rect(-425, operatingHeight + 5, 850, 300), string.Empty, boxStyle);
				
				// Refresh and Cancel are found relative to curMaxItem, which moves as the host
				// count changes, so these flags keep the selection on them.
				if(browseIsOnRefresh)
					curSelectedItem = curMaxItem - 1;
				else if(browseIsOnCancel)
					curSelectedItem = curMaxItem;
				
				// On the header row (item 0), left/right or Item Scroll steps the highlighted sort
				// column by the sign of the input, wrapping within 0–4.
				if(Mathf.Abs(cInput.GetAxisRaw("Horizontal")) > 0.35f || Mathf.Abs(cInput.GetAxis("Item Scroll")) > 0.35f) {
					if(curSelectedItem == 0 && Time.time - lastAction > actionDelayTime) {
						float hrAxis = cInput.GetAxisRaw("Horizontal") + cInput.GetAxis("Item Scroll");
						
						browseSortSelectedItem += (int)(hrAxis / Mathf.Abs(hrAxis));
						if(browseSortSelectedItem > 4)
							browseSortSelectedItem = 0;
						else if(browseSortSelectedItem < 0)
							browseSortSelectedItem = 4;
						
						lastAction = Time.time;
					}
				}
				
				GUI.Box(new Rect(-425, operatingHeight - 38, 850, 43), string.Empty, boxStyle);
				
				// Activating the column that is already the sort column flips the direction; any
				// other column becomes the sort column. Mouse clicks act at once, Action presses
				// only after the delay.
				if(GUI.Button(new Rect(-425, operatingHeight - 38, 369, 43), new GUIContent("  Game Name", "gameName"), (curSelectedItem == 0 && browseSortSelectedItem == 0) ? lbColumnHeaderStyleActive : lbColumnHeaderStyle) || (cInput.GetButtonDown("Action") && (curSelectedItem == 0 && browseSortSelectedItem == 0) && Time.time - lastAction > actionDelayTime)) {
					if(lastBrowseSortByColumn == 0)
						sortByAscending = !sortByAscending;
					browseSortByColumn = 0;
					lastBrowseSortByColumn = 0;
					lastAction = Time.time;
				} else if(GUI.Button(new Rect(-56, operatingHeight - 38, 150, 43), new GUIContent("  Map", "map"), (curSelectedItem == 0 && browseSortSelectedItem == 1) ? lbColumnHeaderStyleActive : lbColumnHeaderStyle) || (cInput.GetButtonDown("Action") && (curSelectedItem == 0 && browseSortSelectedItem == 1) && Time.time - lastAction > actionDelayTime)) {
					if(lastBrowseSortByColumn == 1)
						sortByAscending = !sortByAscending;
					browseSortByColumn = 1;
					lastBrowseSortByColumn = 1;
					lastAction = Time.time;
				} else if(GUI.Button(new Rect(94, operatingHeight - 38, 97, 43), new GUIContent("  Players", "players"), (curSelectedItem == 0 && browseSortSelectedItem == 2) ? lbColumnHeaderStyleActive : lbColumnHeaderStyle) || (cInput.GetButtonDown("Action") && (curSelectedItem == 0 && browseSortSelectedItem == 2) && Time.time - lastAction > actionDelayTime)) {
					if(lastBrowseSortByColumn == 2)
						sortByAscending = !sortByAscending;
					browseSortByColumn = 2;
					lastBrowseSortByColumn = 2;
					lastAction = Time.time;
				} else if(GUI.Button(new Rect(191, operatingHeight - 38, 124, 43), new GUIContent("  Password", "pass"), (curSelectedItem == 0 && browseSortSelectedItem == 3) ? lbColumnHeaderStyleActive : lbColumnHeaderStyle) || (cInput.GetButtonDown("Action") && (curSelectedItem == 0 && browseSortSelectedItem == 3) && Time.time - lastAction > actionDelayTime)) {
					if(lastBrowseSortByColumn == 3)
						sortByAscending = !sortByAscending;
					browseSortByColumn = 3;
					lastBrowseSortByColumn = 3;
					lastAction = Time.time;
				} else if(GUI.Button(new Rect(315, operatingHeight - 38, 110, 43), new GUIContent("  Ping", "ping"), (curSelectedItem == 0 && browseSortSelectedItem == 4) ? lbColumnHeaderStyleActive : lbColumnHeaderStyle) || (cInput.GetButtonDown("Action") && (curSelectedItem == 0 && browseSortSelectedItem == 4) && Time.time - lastAction > actionDelayTime)) {
					if(lastBrowseSortByColumn == 4)
						sortByAscending = !sortByAscending;
					browseSortByColumn = 4;
					lastBrowseSortByColumn = 4;
					lastAction = Time.time;
				}

				// Hovering a column header highlights it for the gamepad and rewrites the tooltip
				// to "0", so Update selects the header row.
				if(GUI.tooltip == "gameName") {
					if(lastBrowseSortHoverItem != 0)
						browseSortSelectedItem = 0;
					lastBrowseSortHoverItem = 0;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "map") {
					if(lastBrowseSortHoverItem != 1)
						browseSortSelectedItem = 1;
					lastBrowseSortHoverItem = 1;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "players") {
					if(lastBrowseSortHoverItem != 2)
						browseSortSelectedItem = 2;
					lastBrowseSortHoverItem = 2;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "pass") {
					if(lastBrowseSortHoverItem != 3)
						browseSortSelectedItem = 3;
					lastBrowseSortHoverItem = 3;
					GUI.tooltip = "0";
				} else if(GUI.tooltip == "ping") {
					if(lastBrowseSortHoverItem != 4)
						browseSortSelectedItem = 4;
					lastBrowseSortHoverItem = 4;
					GUI.tooltip = "0";
				}
				
				// Emptying hostData also empties pingList, so pings are recreated for the next
				// list.
				if(hostData == null || hostData.Length == 0) {
					pingList = new Ping[0];
					hostData = MasterServer.PollHostList();
				}
				
				int firstBoxHeight = operatingHeight;
				
				bool hostDataIsValid = false;
				
				if(hostData != null && hostData.Length > 0) {
					int noPlayersList = 0;
					// Null entries are skipped, and hosts with free slots are copied into a new
					// array that replaces hostData.
					for(int i = 0; i < hostData.Length; ++i) {
						if(hostData[i] == null)
							continue;
						
						if(hostData[i].connectedPlayers < 4)
							noPlayersList++;
					}
					
					HostData []tmpListConnHostData = new HostData[noPlayersList];
					int iterIndex = 0;
					
					for(int i = 0; i < hostData.Length; ++i) {
						if(hostData[i] == null)
							continue;
						
						if(hostData[i].connectedPlayers < hostData[i].playerLimit)
							tmpListConnHostData[iterIndex++] = hostData[i];
					}
					
					hostData = tmpListConnHostData;
					
					if(hostData.Length > 0) {
						hostDataIsValid = true;
					
						// One Ping per host is created from its IP addresses joined with spaces,
						// and only once per slot, so later frames read the same pings rather than
						// starting new ones.
						if(pingList.Length == 0)
							pingList = new Ping[hostData.Length];
						
						for(int j = 0; j < hostData.Length; ++j) {
							if(hostData[j] == null)
								continue;
							
							string ipStr = string.Empty;
							for(int f = 0; f < hostData[j].ip.Length; ++f)
								ipStr += hostData[j].ip[f] + " ";
							if(pingList[j] == null)
								pingList[j] = new Ping(ipStr.Trim());
						}
						
						// Hosts and pings are paired before sorting so that sorting by Comparison
						// keeps pingList aligned with hostData; the sort runs every frame, so
						// header changes apply at once.
						KeyValuePair<HostData, Ping>[]hostPings = new KeyValuePair<HostData, Ping>[hostData.Length];
						for(int x = 0; x < hostData.Length; ++x)
							hostPings[x] = new KeyValuePair<HostData, Ping>(hostData[x], pingList[x]);
						
						System.Array.Sort(hostPings, Comparison);
						
						for(int x = 0; x < hostData.Length; ++x) {
							hostData[x] = hostPings[x].Key;
							pingList[x] = hostPings[x].Value;
						}

						List<HostData> searchFilterResultsHostData = new List<HostData>();
						List<Ping> searchFilterResultsPingList = new List<Ping>();
						
						// Case-insensitive substring match on the game name; an empty search
						// matches every host.
						for(int i = 0; i < hostData.Length; ++i) {
							if(hostData[i] == null)
								continue;
							
							if(hostData[i].gameName.ToLower().Contains(tempSearchString.ToLower())) {
								searchFilterResultsHostData.Add(hostData[i]);
								searchFilterResultsPingList.Add(pingList[i]);
							}
						}
						
						// Browse items: 0 the header row, 1 to n the n matching hosts, n + 1
						// Refresh, n + 2 Cancel, so curMaxItem = n + 2.
						curMaxItem = searchFilterResultsHostData.Count - 1 + 3;
						
						if(curSelectedItem > curMaxItem)
							curSelectedItem = curMaxItem;
						
						int hostScrollViewSize = Mathf.Max(300, (hostData.Length) * 55);
						
						// Scrolls to put the selected row, 50 units per row, at the top of the
						// view, clamped to the content height.
						if(reevaluateScrollPos) {
							if(curSelectedItem < searchFilterResultsHostData.Count)
								browseScrollPosition.y = Mathf.Min(hostScrollViewSize, curSelectedItem * 50);
							reevaluateScrollPos = false;
						}
						
						browseScrollPosition = GUI.BeginScrollView(new Rect(-425, operatingHeight + 5, 850, 300), browseScrollPosition, new Rect(0, 0, 800, hostScrollViewSize), false, true);

						// Inside the scroll view, coordinates start at the top of the content.
						operatingHeight = 0;
						for(int i = 0; i < searchFilterResultsHostData.Count; ++i) {
							if(searchFilterResultsHostData[i] == null)
								continue;
							
							Rect masterRect = new Rect(0, operatingHeight, 800, 45);
							Rect littleRect1 = new Rect(10, operatingHeight + 2, 359, 43);
							Rect littleRect2 = new Rect(374, operatingHeight + 2, 145, 43);
							Rect littleRect3 = new Rect(524, operatingHeight + 2, 92, 43);
							Rect littleRect4 = new Rect(621, operatingHeight + 2, 119, 43);
							Rect littleRect5 = new Rect(745, operatingHeight + 2, 85, 43);
							
							Color storeCol = GUI.color;
							GUI.color = new Color(1, 1, 1, 0.55f);
							GUI.Box(littleRect1, string.Empty, boxStyle);
							GUI.Box(littleRect2, string.Empty, boxStyle);
							GUI.Box(littleRect3, string.Empty, boxStyle);
							GUI.Box(littleRect4, string.Empty, boxStyle);
							GUI.Box(littleRect5, string.Empty, boxStyle);
							GUI.color = storeCol;
						
							// Row i is selection item i + 1, since item 0 is the header row.
							if(curSelectedItem == i + 1)
								GUI.DrawTexture(masterRect, selBg);
							
							GUI.Label(littleRect1, "  " + searchFilterResultsHostData[i].gameName, lbModHeaderStyle);
							GUI.Label(littleRect2, "  " + searchFilterResultsHostData[i].comment.Split("|"[0])[0], lbModHeaderStyle);
							GUI.Label(littleRect3, "  " + string.Format("{0}/{1}", searchFilterResultsHostData[i].connectedPlayers, searchFilterResultsHostData[i].playerLimit), lbModHeaderStyle);
							GUI.Label(littleRect4, "  " + ((!searchFilterResultsHostData[i].passwordProtected) ? "No" : "Yes"), lbModHeaderStyle);
							// The ping column shows "-" until the ping has finished.
							GUI.Label(littleRect5, "  " + ((!searchFilterResultsPingList[i].isDone) ? "-" : string.Format("{0}", searchFilterResultsPingList[i].time)), lbModHeaderStyle);
							
							// Joining copies the host's settings into PlayerPrefs, with IPs joined
							// by spaces and only the map part of the comment, then prompts for a
							// password or connects at once.
							if(GUI.Button(masterRect, new GUIContent(string.Empty, (i + 1) + ""), lblStyle) || (cInput.GetButtonDown("Action") && curSelectedItem == i + 1) && Time.time - lastAction > actionDelayTime) {
								PlayerPrefs.SetInt("SINGLEPLAYER", 0);
								PlayerPrefs.SetInt("IS_SERVER", 0);
								PlayerPrefs.SetInt("NAT", searchFilterResultsHostData[i].useNat ? 1 : 0);
								PlayerPrefs.SetString("GAMETYPE", searchFilterResultsHostData[i].gameType);
								PlayerPrefs.SetString("GAMENAME", searchFilterResultsHostData[i].gameName);
								PlayerPrefs.SetInt("NUMPLAYERS", searchFilterResultsHostData[i].connectedPlayers);
								PlayerPrefs.SetInt("PLAYERLIMIT", searchFilterResultsHostData[i].playerLimit);
								string ipString = string.Empty;
								for(int j = 0; j < searchFilterResultsHostData[i].ip.Length; ++j) {
									ipString += searchFilterResultsHostData[i].ip[j] + " ";
								}
								PlayerPrefs.SetString("IP", ipString.Trim());
								PlayerPrefs.SetInt("PORT", searchFilterResultsHostData[i].port);
								PlayerPrefs.SetInt("HASPASSWORD", searchFilterResultsHostData[i].passwordProtected ? 1 : 0);
								PlayerPrefs.SetString("COMMENT", searchFilterResultsHostData[i].comment.Split("|"[0])[0]);
								PlayerPrefs.SetString("GUID", searchFilterResultsHostData[i].guid);
								
								if(searchFilterResultsHostData[i].passwordProtected) {
									showEnterPassword = true;
									tempJoinPass = string.Empty;
								} else {
									VerifyConnectToHost();
								}
							}
							
							operatingHeight += 50;
						}
						
						GUI.EndScrollView();
					}
				}

				// With no usable hosts, only Refresh (1) and Cancel (2) follow the header, and a
				// new request is sent every 3 seconds until hosts appear.
				if(!hostDataIsValid) {
					curMaxItem = 2;
					GUI.Label(new Rect(-190, operatingHeight + 50, 380, 50), "Finding lobbies...", lblBigStyle);
					if(Time.time - lastRefreshBrowseList > 3.0f) {
						hostData = new HostData[0];
						MasterServer.ClearHostList();
						MasterServer.RequestHostList("Jalbero_Dead_Sky_v1");
						lastRefreshBrowseList = Time.time;
					}
				}
				
				operatingHeight = firstBoxHeight + 325;
				
				// One bar covers whichever of Refresh or Cancel is selected, moving 50 units down
				// for Cancel.
				if(curSelectedItem >= curMaxItem - 1) {
					GUI.DrawTexture(new Rect(-150, operatingHeight + 50 * (curSelectedItem - (curMaxItem - 1)), 300, 50), selBg);
				}
				
				if(GUI.Button(new Rect(-125, operatingHeight, 250, 50), new GUIContent("Refresh", (curMaxItem - 1) + ""), lblStyle) || (cInput.GetButtonDown("Action") && curSelectedItem == curMaxItem - 1) && Time.time - lastAction > actionDelayTime) {
					browseIsOnRefresh = true;
					hostData = new HostData[0];
					MasterServer.ClearHostList();
					MasterServer.RequestHostList("Jalbero_Dead_Sky_v1");
					lastAction = Time.time;
				}
				
				operatingHeight += 50;
				
				if(GUI.Button(new Rect(-125, operatingHeight, 250, 50), new GUIContent("Cancel", curMaxItem + ""), lblStyle) || ((cInput.GetButtonDown("Action") && curSelectedItem == curMaxItem) || cInput.GetButtonDown("Cancel")) && Time.time - lastAction > actionDelayTime) {
					browseIsOnCancel = true;
					curMenu = MENU_ID.MAIN;
					curSelectedItem = 0;
					lastAction = Time.time;
				}
			}
			
			// Saves this frame's tooltip for Update's hover selection.
			curTooltip = GUI.tooltip;
			
			GUI.matrix = storedMatrix;
		}
	}
	
	/// <summary>
	/// Rebuilds a HostData from the PlayerPrefs values written by the browse page or the
	/// direct-address form, splitting the IP string on spaces to undo the join, and connects with
	/// the stored password when one is needed. An immediate error is turned into a CONNERR message;
	/// success clears CONNERR, and OnConnectedToServer or OnFailedToConnect follows later.
	/// </summary>
	void VerifyConnectToHost() {
		HostData hd = new HostData();
		
		string ipString = string.Empty;
		
		hd.useNat = PlayerPrefs.GetInt("NAT") == 1;
		hd.gameType = PlayerPrefs.GetString("GAMETYPE");
		hd.gameName = PlayerPrefs.GetString("GAMENAME");
		hd.connectedPlayers = PlayerPrefs.GetInt("NUMPLAYERS");
		hd.playerLimit = PlayerPrefs.GetInt("PLAYERLIMIT");
		ipString = PlayerPrefs.GetString("IP");
		hd.ip = ipString.Split(" "[0]);
		hd.port = PlayerPrefs.GetInt("PORT");
		hd.passwordProtected = PlayerPrefs.GetInt("HASPASSWORD") == 1;
		hd.comment = PlayerPrefs.GetString("COMMENT");
		hd.guid = PlayerPrefs.GetString("GUID");

		NetworkConnectionError nce = new NetworkConnectionError();
		if(hd.passwordProtected)
			nce = Network.Connect(hd, PlayerPrefs.GetString("PASSWORD"));
		else
			nce = Network.Connect(hd);
		
		if(nce != NetworkConnectionError.NoError) {
			if(nce == NetworkConnectionError.AlreadyConnectedToAnotherServer) {
				PlayerPrefs.SetString("CONNERR", "Already connected to another server");
			} else if(nce == NetworkConnectionError.InvalidPassword) {
				PlayerPrefs.SetString("CONNERR", "Incorrect password");
			} else if(nce == NetworkConnectionError.TooManyConnectedPlayers) {
				PlayerPrefs.SetString("CONNERR", "Game full");
			} else {
				PlayerPrefs.SetString("CONNERR", "Failed to connect");
			}
		} else {
			PlayerPrefs.SetString("CONNERR", "None");
		}
	}
	
	/// <summary>
	/// The connection is dropped as soon as it succeeds, and the loading scene is loaded with the
	/// connection settings still in PlayerPrefs.
	/// </summary>
	void OnConnectedToServer() {
		Network.Disconnect();	
		Application.LoadLevel("LoadingScreen");
	}
	
	/// <summary>
	/// Only a lost connection is reported; other disconnects leave CONNERR as it is.
	/// </summary>
	void OnDisconnectedFromServer(NetworkDisconnection nd) {
		if(nd == NetworkDisconnection.LostConnection) {
			PlayerPrefs.SetString("CONNERR", "Lost connection");
		}
	}
	
	/// <summary>
	/// Uses the same error-to-message mapping as VerifyConnectToHost; "Game full" may become "Game
	/// already started" when the error dialog draws.
	/// </summary>
	void OnFailedToConnect(NetworkConnectionError nce) {
		if(nce != NetworkConnectionError.NoError) {
			if(nce == NetworkConnectionError.AlreadyConnectedToAnotherServer) {
				PlayerPrefs.SetString("CONNERR", "Already connected to another server");
			} else if(nce == NetworkConnectionError.InvalidPassword) {
				PlayerPrefs.SetString("CONNERR", "Incorrect password");
			} else if(nce == NetworkConnectionError.TooManyConnectedPlayers) {
				PlayerPrefs.SetString("CONNERR", "Game full");
			} else {
				PlayerPrefs.SetString("CONNERR", "Failed to connect");
			}
		} else {
			PlayerPrefs.SetString("CONNERR", "None");
		}
	}
	
	/// <summary>
	/// Sort comparer for host/ping pairs. Pairs with a null host, ping or game name compare equal.
	/// When sortByAscending is true the arguments are swapped, which reverses CompareTo's order for
	/// the chosen column: 0 name, 1 comment, 2 players, 3 password flag, any other value ping time.
	/// An unfinished ping counts as 99999.
	/// </summary>
	public int Comparison(KeyValuePair<HostData, Ping> x, KeyValuePair<HostData, Ping> y) {
		if(x.Key == null || y.Key == null || x.Value == null || y.Value == null)
			return 0;
		
		if(x.Key.gameName == null || y.Key.gameName == null)
			return 0;
		
		if(sortByAscending) {
			KeyValuePair<HostData, Ping> tmp = x;
			x = y;
			y = tmp;
		}
		
		if(browseSortByColumn == 0) {
			return x.Key.gameName.CompareTo(y.Key.gameName);
		} else if(browseSortByColumn == 1) {
			return x.Key.comment.CompareTo(y.Key.comment);
		} else if(browseSortByColumn == 2) {
			return x.Key.connectedPlayers.CompareTo(y.Key.connectedPlayers);
		} else if(browseSortByColumn == 3) {
			return x.Key.passwordProtected.CompareTo(y.Key.passwordProtected);
		} else {
			var xPing = (!x.Value.isDone) ? 99999 : x.Value.time;
			var yPing = (!y.Value.isDone) ? 99999 : y.Value.time;
			return xPing.CompareTo(yPing);
		}
	}
	
	/// <summary>
	/// Fetches "version|masterServerAddress" text and stores both parts in PlayerPrefs. On a
	/// request error it only logs a warning, so the stored values stay in use. Either way it sets
	/// retrievedMasterServerInfo, which lets Update apply the address and run the version check.
	/// </summary>
	IEnumerator GetVersionAndMasterServerIP() {
		timeRequestedMasterServerInfo = Time.time;
		WWW request = new WWW("http://masterserver.example/deadsky-masterserver/version-and-masterserver-ip.html");
		yield return request;
		if(!string.IsNullOrEmpty(request.error)) {
			Debug.LogWarning("Connection error: " + request.error + ". Could not retrieve master server info, using defaults. Game browsing may not work properly.");
		} else {
			string version = request.text.Split("|"[0])[0];
			string msip = request.text.Split("|"[0])[1];
			
			PlayerPrefs.SetString("CURRENTVERSION", version);
			PlayerPrefs.SetString("MSIP", msip);
		}
		retrievedMasterServerInfo = true;
	}
	
	/// <summary>
	/// Commits the pending popup choices and queries again; called when a popup value changes.
	/// </summary>
	void RefreshLeaderboards() {
		mapSelListEntry = tmpMapSelListEntry;
		numSelListEntry = tmpNumSelListEntry;
		displaySelListEntry = tmpDisplaySelListEntry;
				
		GetLeaderboardData();
	}
}
