/*
 * Plays a scripted ending scene from a single clock: Update advances ShowTextTimer, and OnGUI
 * picks the beat whose time range holds that value. Each beat draws a subtitle, starts its voice
 * clip once and eases the main camera toward a character. Some beats set flags (lookAtMechanic,
 * mechanicWalkIn, everyoneWalkOut, startEndFadeOut) that Update reads every frame to turn and walk
 * the characters and to drive the black overlay. The overlay alpha fAlpha starts at 1 and fades
 * out. At the end it fades back in, and once it reaches 1 the scene stores a PlayerPrefs string
 * and loads LoadingScreen.
 */
using UnityEngine;

public class DriveEndCutscene : MonoBehaviour {

	public AudioSource Audio;
	public AudioClip CarIdleSFX;
	public AudioClip EventSFX;
	/// <summary>
	/// Clips are taken in order through the per-speaker counters. The beats play five
	/// main-character clips, two sidekick clips and five mechanic clips, so the arrays need at
	/// least 5, 2 and 5 entries or the indexing throws.
	/// </summary>
	public AudioClip[] MainCharDialogSFX;
	public AudioClip[] SidekickDialogSFX;
	public AudioClip[] MechanicDialogSFX;
	public AudioSource DroneAudio;
	/// <summary>
	/// Full-screen overlay drawn last in OnGUI, with its alpha taken from fAlpha.
	/// </summary>
	public Texture BlackTexture; 
	public GameObject Mechanic;
	public GameObject MainChar; 
	public GameObject Sidekick; 
	/// <summary>
	/// The torsos are rotated apart from their bodies during the walk-out, so the upper body can
	/// face somewhere other than the walking direction.
	/// </summary>
	public GameObject MainCharTorso; 
	public GameObject SidekickTorso; 
	public Transform WoodsCameraFocus; 
	/// <summary>
	/// The mechanic walks toward this point in the walk-out. The other two follow the character
	/// ahead of them, not this point.
	/// </summary>
	public Transform PointInWoods;
	public Transform MechanicDest;
	/// <summary>
	/// The camera drifts toward this point only during the 11–16 s beat.
	/// </summary>
	public Transform CamDestA;
	public Transform CamDestB;
	public Font DisplayFont;

	/// <summary>
	/// Seconds since the scene began, added up in Update. OnGUI reads it to choose the current
	/// beat.
	/// </summary>
	private float ShowTextTimer; 
	/// <summary>
	/// One flag per beat so each voice clip starts once, although a beat lasts many frames. Only
	/// indices 0 to 11 are used.
	/// </summary>
	private bool[] PlayOnceArray; 
	private int mainCharDlgCtr;
	private int sideKickDlgCtr;
	private int mechanicDlgCtr;
	/// <summary>
	/// Starts at 1 so the scene opens on black. At 0.5 per second it clears in 2 seconds.
	/// </summary>
	private float fAlpha = 1f; 
	private bool fadeAfterCutsceneOnce = true; 
	/// <summary>
	/// The four flags below are set by beats in OnGUI and acted on in Update.
	/// </summary>
	private bool mechanicWalkIn = false; 
	private bool everyoneWalkOut = false;
	private bool startEndFadeOut = false;
	private bool lookAtMechanic = false;
	
	/// <summary>
	/// Staggers the departures: the mechanic moves after 1 s, the main character after 1.5 s and
	/// the sidekick after 2.2 s.
	/// </summary>
	private float everyoneWalkOutTimer;
	/// <summary>
	/// World units per second.
	/// </summary>
	private float walkSpeed  = 1.2f  ;


	// Use this for initialization
	void Start () {
		Screen.lockCursor = false; 
		Screen.showCursor = false; 
		Cursor.SetCursor(null, new Vector2(16, 16), CursorMode.Auto);
		// timeScale persists across scene loads. If an earlier screen left it at 0, Time.deltaTime
		// would be 0 and the clock, fades and walking would all freeze.
		Time.timeScale  = 1; 
		// true means "not played yet". Each beat clears its own flag after starting its clip.
		PlayOnceArray = new bool[16];
		for(int i = 0; i < PlayOnceArray.Length; i++) {
			PlayOnceArray[i] = true; 
		}

		Mechanic.animation["walk"].speed = 0.8f;
		MainChar.animation["walk"].speed = 0.8f;
		Sidekick.animation["walk"].speed = 0.8f;
	}
	
	// Update is called once per frame
	void Update () {

		// Once the end fade starts it takes priority over the fade-out. From alpha 0 it takes 2
		// seconds to reach 1 and trigger the load.
		if(startEndFadeOut) {
			fAlpha += 0.5f * Time.deltaTime; 
			if(fAlpha >= 1f) {
				PlayerPrefs.SetString("COMMENT","Cabin");
				Application.LoadLevel("LoadingScreen");
			}
		}
		else if(fAlpha > 0.0f) {
			fAlpha -= 0.5f * Time.deltaTime; 
			if(fAlpha < 0.0f) {
				fAlpha = 0.0f; 
			}
		}
		
		// Mechanic walking in 
		if(mechanicWalkIn) {
			// Arrival counts as within 1 unit, because each step of walkSpeed × deltaTime would
			// rarely land exactly on the point. The 19–21 s beat sets mechanicWalkIn again on
			// every repaint, so after arrival this branch keeps resetting to idle until that beat
			// ends.
			if(Vector3.Distance(Mechanic.transform.position, MechanicDest.position) < 1f) {
				Mechanic.animation.CrossFade("idle");
				mechanicWalkIn = false; 
			}
			else {
				Mechanic.animation.CrossFade("walk");
				Vector3 dir = MechanicDest.position - Mechanic.transform.position;
				// Dropping the vertical part keeps the walk on the horizontal plane. The
				// mechanic's height does not change on the way in.
				dir.y = 0; 
				Mechanic.transform.position = Mechanic.transform.position + dir.normalized * walkSpeed * Time.deltaTime;  
				// While walking in, the mechanic turns toward the sidekick rather than toward the
				// destination.
				Mechanic.transform.rotation = Quaternion.Slerp(Mechanic.transform.rotation, 
			                                               Quaternion.LookRotation(Sidekick.transform.position - Mechanic.transform.position), 
			                                               2 * Time.deltaTime); 
			}
		}
		
		// Also makes the mechanic object active. This flag is set from 16 s, before the walk-in
		// starts at 19 s.
		if(lookAtMechanic) {
			Mechanic.SetActive(true); 
			MainChar.transform.rotation = Quaternion.Slerp(MainChar.transform.rotation,
			                                               Quaternion.LookRotation(Mechanic.transform.position - MainChar.transform.position), 
			                                               3 * Time.deltaTime); 
			Sidekick.transform.rotation = Quaternion.Slerp(Sidekick.transform.rotation, 
			                                               Quaternion.LookRotation(Mechanic.transform.position - Sidekick.transform.position), 
			                                               3 * Time.deltaTime); 
		}
		
		if(everyoneWalkOut) {
			// Turning toward the mechanic is switched off here so it does not fight the walking
			// rotations below.
			lookAtMechanic = false; 
			everyoneWalkOutTimer += Time.deltaTime; 
			if(everyoneWalkOutTimer >= 1f) {
				Mechanic.animation.CrossFade("walk");
				Vector3 dir = PointInWoods.position - Mechanic.transform.position;
				// The mechanic moves at 0.95 × walkSpeed while the followers move at full
				// walkSpeed, so they gain on the one ahead of them.
				Mechanic.transform.position = Mechanic.transform.position + dir.normalized * walkSpeed * 0.95f  * Time.deltaTime; 
				Mechanic.transform.rotation = Quaternion.Slerp(Mechanic.transform.rotation, 
			                                               Quaternion.LookRotation(PointInWoods.position - Mechanic.transform.position), 
			                                               2 * Time.deltaTime); 

			}
			if(everyoneWalkOutTimer >= 1.5f) {
				MainCharTorso.animation.CrossFade("Take 001"); 
				MainChar.animation.CrossFade("walk");
				Vector3 walkTo = Mechanic.transform.position - MainChar.transform.position; 
				// Look target on the mechanic's left side (minus right), offset 5 + 2·cos(timer)
				// units, so it sways between 3 and 7. At 1.5 s cos ≈ 0.07, giving about 5.14
				// units.
				Vector3 lookTo = Mechanic.transform.position - Mechanic.transform.right * (5 + Mathf.Cos(everyoneWalkOutTimer) * 2) - MainChar.transform.position; 
				MainChar.transform.position = MainChar.transform.position + walkTo.normalized * walkSpeed  * Time.deltaTime; 
				MainChar.transform.rotation = Quaternion.Slerp(MainChar.transform.rotation, 
			                                               Quaternion.LookRotation(walkTo), 
			                                               2 * Time.deltaTime); 
				
				// Blends from the body's current rotation, not the torso's previous one, so the
				// torso pose is worked out again from the body each frame.
				MainCharTorso.transform.rotation = Quaternion.Slerp(MainChar.transform.rotation, 
						Quaternion.LookRotation(lookTo), 
						2 * Time.deltaTime); 
						
			}
			if(everyoneWalkOutTimer >= 2.2f) {
				Sidekick.animation.CrossFade("walk");
				Vector3 walkTo = MainChar.transform.position - Sidekick.transform.position; 
				// Same as the main character, but the sidekick follows the main character and
				// looks to a point on the main character's right side (plus right).
				Vector3 lookTo = MainChar.transform.position + MainChar.transform.right * (5 + Mathf.Cos(everyoneWalkOutTimer) * 2) - Sidekick.transform.position; 
				Sidekick.transform.position = Sidekick.transform.position + walkTo.normalized * walkSpeed  * Time.deltaTime; 
				Sidekick.transform.rotation = Quaternion.Slerp(Sidekick.transform.rotation, 
			                                               Quaternion.LookRotation(walkTo), 
			                                               2 * Time.deltaTime); 
				SidekickTorso.transform.rotation = Quaternion.Slerp(Sidekick.transform.rotation, 
						Quaternion.LookRotation(lookTo), 
						2 * Time.deltaTime); 

				}
		}

		// Real seconds at timeScale 1. Every beat boundary in OnGUI is measured against this
		// value.
		ShowTextTimer += Time.deltaTime * 1.0f; 

	}

	void FixedUpdate() {
	}
	
	void OnGUI() {
		// OnGUI also runs for layout and input events; the camera steps and the drawing happen once a
		// frame, on repaint.
		if(Event.current.type != EventType.Repaint) return;
		// The style is rebuilt on every repaint from the current skin label, with size 20, centred
		// and using DisplayFont.
		GUIStyle subtitleGuiStyle = new GUIStyle(GUI.skin.label);


		subtitleGuiStyle.fontSize = 20;
		subtitleGuiStyle.alignment = TextAnchor.MiddleCenter;
		subtitleGuiStyle.font = DisplayFont; 


		Matrix4x4 previousGUIMatrix = GUI.matrix; 
		float scale = 1f; 
		float refWidth = Screen.width; 
		// Below 1280 px wide, the GUI is laid out on a 1280-wide canvas and scaled down. Example:
		// at 960×540 the matrix scale is 0.75 and scale is 1.333. guiWidth is 320, which is 240
		// real px, centring the 480 px box. guiHeight is 486 × 1.333 = 648, which is 486 real px.
		if(Screen.width < 1280) {
			refWidth = 1280; 
			GUI.matrix = Matrix4x4.TRS(new Vector3(0f, 0f, 0f), Quaternion.identity, new Vector3(Screen.width/refWidth, Screen.width/refWidth, 1f));
			scale = refWidth/Screen.width; 
		}
		
		// Centres the 640-wide subtitle box. At 1920 wide with no scaling it gives 960 − 320 =
		// 640.
		float guiWidth = (refWidth)/2 - 320; 
		float guiHeight = Screen.height * 0.90f ; 
		guiHeight *= scale; 

		// Each else-if covers the range from the previous bound up to its own, so exactly one beat
		// runs per repaint until 73 s. The camera aims along the direction from this object's
		// position, not the camera's, to the character.
		if(ShowTextTimer <= 3) {
			Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( MainChar.transform.position - transform.position), 
			                                                  0.15f * Time.deltaTime);
			
		}
			else if(ShowTextTimer <= 9) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Shane: Great... they are probably following us and now a dead end.", subtitleGuiStyle, 1);
				// The beat lasts many repaints, so the flag stops the clip from restarting. The
				// counter advances only here.
				if(PlayOnceArray[0]) {
					AudioSource.PlayClipAtPoint(MainCharDialogSFX[mainCharDlgCtr ++], Vector3.zero); 
					PlayOnceArray[0] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( MainChar.transform.position - transform.position), 
			                                                  0.2f * Time.deltaTime);
				
		
			}
			else if(ShowTextTimer <= 11) {
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Sidekick.transform.position - transform.position), 
			                                                  0.15f * Time.deltaTime);
				
		
			}
			else if(ShowTextTimer <= 16) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Cooper: Oh no.. I think I see something coming out of the woods!", subtitleGuiStyle, 1);
				if(PlayOnceArray[1]) {
					AudioSource.PlayClipAtPoint(SidekickDialogSFX[sideKickDlgCtr ++], Vector3.zero); 
					// The event sound plays at half volume alongside the sidekick's line.
					AudioSource.PlayClipAtPoint(EventSFX, Vector3.zero, 0.5f); 
					PlayOnceArray[1] = false;
				}

				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Sidekick.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
				
				
				// The camera moves at 0.5 units per second and stops within 1 unit of the target.
				// The beat lasts 5 s, so it travels at most 2.5 units.
				if(Vector3.Distance(Camera.main.transform.position, CamDestA.position) > 1f) {
					Camera.main.transform.position = Camera.main.transform.position + (CamDestA.position - Camera.main.transform.position).normalized * 0.5f * Time.deltaTime; 
				}
			}
			else if(ShowTextTimer <= 19) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Shane: Damnit...not again...", subtitleGuiStyle, 1);
				if(PlayOnceArray[2]) {
					AudioSource.PlayClipAtPoint(MainCharDialogSFX[mainCharDlgCtr ++], Vector3.zero); 
					PlayOnceArray[2] = false;
				}
				// Stays true until the walk-out clears it in Update.
				lookAtMechanic = true; 
			}
			else if(ShowTextTimer <= 21) {
				// Set on every repaint of this beat. Update clears it again once the mechanic has
				// arrived.
				mechanicWalkIn = true; 
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  3 * Time.deltaTime);
			
			}
			else if(ShowTextTimer <= 26) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Wyatt: Thought I heard somethin' out here...what brings ya'll out this way?", subtitleGuiStyle, 1);
				if(PlayOnceArray[3]) {
					AudioSource.PlayClipAtPoint(MechanicDialogSFX[mechanicDlgCtr ++], Vector3.zero); 
					PlayOnceArray[3] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  3 * Time.deltaTime);
			
			}
			else if(ShowTextTimer <= 32) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Cooper: Oh thank god - it's just a normal guy. Well...kind of.", subtitleGuiStyle, 1);
				if(PlayOnceArray[4]) {
					AudioSource.PlayClipAtPoint(SidekickDialogSFX[sideKickDlgCtr ++], Vector3.zero); 
					PlayOnceArray[4] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Sidekick.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 36) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Shane: We were trying to get out of the city and ended up here.", subtitleGuiStyle, 1);
				if(PlayOnceArray[5]) {
					AudioSource.PlayClipAtPoint(MainCharDialogSFX[mainCharDlgCtr ++], Vector3.zero); 
					PlayOnceArray[5] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( MainChar.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 44) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Wyatt: What?! The road ain't even finished and the bridge is down! Well shit... y'all must have jumped the bridge to get here.", subtitleGuiStyle, 1);
				if(PlayOnceArray[6]) {
					AudioSource.PlayClipAtPoint(MechanicDialogSFX[mechanicDlgCtr ++], Vector3.zero); 
					PlayOnceArray[6] = false;
				}
				// Repeated on every repaint of the beat. CrossFade toward a clip that is already
				// playing keeps that clip.
				MainCharTorso.animation.CrossFade("gundown"); 
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 45.5) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Shane: Yeah.", subtitleGuiStyle, 1);
				if(PlayOnceArray[7]) {
					AudioSource.PlayClipAtPoint(MainCharDialogSFX[mainCharDlgCtr ++], Vector3.zero); 
					PlayOnceArray[7] = false;
				}
			}
			else if(ShowTextTimer <= 51.5) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Wyatt: Hehee! I reckon that was badass.", subtitleGuiStyle, 1);
				if(PlayOnceArray[8]) {
					AudioSource.PlayClipAtPoint(MechanicDialogSFX[mechanicDlgCtr ++], Vector3.zero); 
					PlayOnceArray[8] = false;
				}
				
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 62) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Wyatt: I got a buddy of mine that's coming ta pick me up in a chopper. Seein' as y'all ain't goin' back the way ya came, y'all can stay at my place 'til he comes, if you'd like.", subtitleGuiStyle, 1);
				if(PlayOnceArray[9]) {
					AudioSource.PlayClipAtPoint(MechanicDialogSFX[mechanicDlgCtr ++], Vector3.zero); 
					PlayOnceArray[9] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 65) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Shane: We're since we're out of options, we'll take you up on that.", subtitleGuiStyle, 1);
				if(PlayOnceArray[10]) {
					AudioSource.PlayClipAtPoint(MainCharDialogSFX[mainCharDlgCtr ++], Vector3.zero); 
					PlayOnceArray[10] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( MainChar.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 70) {
				// dialog 
				PlayerMovement.DrawOutlinedText (new Rect(guiWidth, guiHeight, 640, 80), "Wyatt: Well alright then. It's just through these here trees - follow me.", subtitleGuiStyle, 1);
				if(PlayOnceArray[11]) {
					AudioSource.PlayClipAtPoint(MechanicDialogSFX[mechanicDlgCtr ++], Vector3.zero); 
					PlayOnceArray[11] = false;
				}
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 71) {
				// Starts the staggered walk-out. Update measures the delays from here with its own
				// timer.
				everyoneWalkOut = true; 
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
			else if(ShowTextTimer <= 73) {
				// Starts the end fade at about 71 s. At 0.5 per second from 0, the alpha reaches 1
				// and the scene loads at about 73 s. After 73 s no beat branch runs.
				startEndFadeOut = true; 
				Camera.main.transform.rotation = Quaternion.Slerp(Camera.main.transform.rotation, 
			                                                  Quaternion.LookRotation( Mechanic.transform.position - transform.position), 
			                                                  1 * Time.deltaTime);
			}
		// The matrix is restored first so the overlay covers the real screen and not the scaled
		// canvas.
		GUI.matrix = previousGUIMatrix; 
		Color previousGUIColor = GUI.color; 
		// Keeps the current GUI tint and replaces only the alpha. The previous colour is put back
		// right after drawing.
		GUI.color = new Color(previousGUIColor.r, previousGUIColor.g, previousGUIColor.b, fAlpha); 
		// Drawn after the subtitles so the fade also hides the text.
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BlackTexture);
		GUI.color = previousGUIColor; 
	}
}
