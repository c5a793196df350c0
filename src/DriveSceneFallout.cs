/*
 * Shows a game-over screen when the player enters this trigger. Entry sets both a static flag and
 * a per-instance flag, plays a sound, and in single player adds one to a death stat. While the
 * instance flag is set, OnGUI dims the view to grayscale, draws a blood splatter, the game-over
 * title and the reason, and pauses time. It then offers Retry or Leave, by gamepad input or by
 * mouse buttons. Either choice clears the flag, restores timeScale, disconnects from the network
 * and loads either the current scene again or Menu.
 */
using UnityEngine;

public class DriveSceneFallout : MonoBehaviour {

	/// <summary>
	/// Shared across all instances and reset in Awake. Only the instance whose trigger was hit sets
	/// isMyGameover and draws the screen.
	/// </summary>
	public static bool isGameOver = false;

	public bool isMyGameover = false;
	
	public AudioClip GameoverSFX;
	public Font DisplayFont;
	public Texture BloodSplatterTexture; 
	public Texture AButton;
	public Texture BButton;
	/// <summary>
	/// The second line under "Game Over". It can be set per trigger.
	/// </summary>
	public string FalloutReason = "You died"; 


	void Awake() {
		isGameOver = false;
	}

	void OnTriggerEnter(Collider obj) {
		if(obj.tag == "Player" ) {
			Screen.lockCursor = false; 
			Screen.showCursor = true; 
			isGameOver = true;
			isMyGameover = true;
			AudioSource.PlayClipAtPoint(GameoverSFX, Camera.main.transform.position);
			// The death stat changes only when the SINGLEPLAYER pref is 1.
			if(PlayerPrefs.GetInt("SINGLEPLAYER") == 1) {
				SteamContext.Instance.SetStatDelta("SinglePlayerDeaths", 1);
			}
		}
	}
	
	
	void OnGUI() {
		
		if(isMyGameover) {
			GUIStyle restartGuiStyle = new GUIStyle(GUI.skin.button);
			GUIStyle gameoverGuiStyle = new GUIStyle(GUI.skin.label);
			GUIStyle gameoverGuiStyleText = new GUIStyle(GUI.skin.label);
			GUIStyle statusDisplayGuiStyle = new GUIStyle(GUI.skin.label);
			GUIStyle inputButtonText = new GUIStyle(GUI.skin.label);
			GUIStyle inputButtonBox = new GUIStyle(GUI.skin.box);

			gameoverGuiStyleText.normal.textColor = Color.white; 
			gameoverGuiStyleText.fontSize = 35;
			gameoverGuiStyleText.alignment = TextAnchor.MiddleCenter;

			restartGuiStyle.normal.textColor = Color.white; 
			restartGuiStyle.font = DisplayFont; 
			restartGuiStyle.fontSize = 30;
			restartGuiStyle.alignment = TextAnchor.MiddleCenter;

			gameoverGuiStyle.normal.textColor = Color.red; 
			gameoverGuiStyle.font = DisplayFont; 
			gameoverGuiStyle.fontSize = 37;
			gameoverGuiStyle.alignment = TextAnchor.MiddleCenter;

			GUIStyle gameoverGuiStyle2 = new GUIStyle(gameoverGuiStyle);
			gameoverGuiStyle2.fontSize = 60; 

			statusDisplayGuiStyle.font = DisplayFont; 
			statusDisplayGuiStyle.fontSize = 17;
			statusDisplayGuiStyle.alignment = TextAnchor.MiddleLeft;
			
			inputButtonText.fontSize = 9;
			inputButtonText.alignment = TextAnchor.LowerCenter;
			
			Color previousGUIColor = GUI.color; 
			GUI.color = new Color(previousGUIColor.r, previousGUIColor.g, previousGUIColor.b, 0.8f); 
			// Scales the 1024 px splatter to the screen height. At 720 px high the multiplier is
			// about 0.70, so it is drawn about 720 px square, starting about 596 px left of
			// centre.
			float bloodMult = Screen.height/1024f;
			GUI.DrawTexture(new Rect((Screen.width/2) - (847 * bloodMult), 0f + (0f * bloodMult), 1024f * bloodMult, 1024f * bloodMult), BloodSplatterTexture, ScaleMode.StretchToFill, true, 2.0F); 
			GUI.color = previousGUIColor; 
			
			Matrix4x4 previousGUIMatrix = GUI.matrix; 
			// Screens under 720 px high shrink the UI proportionally, so 540 px gives 0.75. The
			// matrix origin sits at 65% of the width and 55% of the height, so the rects below use
			// coordinates around that point, including negative ones.
			float scale = Screen.height < 720 ? Screen.height/720f : 1; 
			GUI.matrix = Matrix4x4.TRS(new Vector3(13f * Screen.width/20, 11f * Screen.height/20, 0f), Quaternion.identity, new Vector3(scale, scale, 1f));
			// Enabled on every pass while the screen shows. Both exits load a new scene without
			// switching it off.
			Camera.main.GetComponent<GrayscaleEffect>().enabled = true; 
			PlayerMovement.DrawOutlinedText (new Rect(-300, -300, 600, 100), "Game Over", gameoverGuiStyle2, 1 );
			PlayerMovement.DrawOutlinedText (new Rect(-250, -240, 500, 100), FalloutReason, gameoverGuiStyle, 1);
			
			GUIStyle gizmo = new GUIStyle(restartGuiStyle);
			gizmo.normal = GUI.skin.box.normal; 
			gizmo.hover = restartGuiStyle.normal; 
			
			GUIStyle gizmo2 = new GUIStyle(gizmo);
			gizmo2.alignment = TextAnchor.MiddleLeft;
			
			bool usingGamepad = PlayerPrefs.GetInt("USINGGAMEPAD") == 1;
			
			
			// Pauses the game while the screen shows; both exits close the screen and set it back to 1
			// before loading, because timeScale outlives the scene.
			Time.timeScale = 0;
			
			bool restart = false;
			bool quit = false;
			
			float currentPosition = 115f;
			if (usingGamepad)
			{		
				GUI.DrawTexture (new Rect(160,currentPosition + 10, 30, 30), AButton);
				// A click on the button or a gamepad "Action" press both count as restart.
				restart = GUI.Button(new Rect(-100*2,currentPosition,400,50)," Press \"Action\" to Retry", gizmo2) || cInput.GetButtonDown("Action");
				
				
				currentPosition+=(55);
				GUI.DrawTexture (new Rect(160,currentPosition + 10, 30, 30), BButton);
				quit = GUI.Button(new Rect(-100*2,currentPosition,400,50)," Press \"Cancel\" to Leave", gizmo2) || cInput.GetButtonDown("Cancel");
			}
			else
			{
				// The mouse layout draws two buttons without the button icons.
				restart = GUI.Button(new Rect(-75,currentPosition,150,50), "Restart", gizmo);
				
				
				currentPosition+=(55);
				quit = GUI.Button(new Rect(-75,currentPosition,150,50), "Leave", gizmo);
			}
			
			
			// Retry reloads whichever scene is loaded now.
			if(restart)
			{
				
				isMyGameover = false;
				Time.timeScale = 1;
				PlayerSpawnScript.isLeavingGame = true;
				Network.Disconnect();
				Application.LoadLevel(Application.loadedLevelName);
				
			}
			else if (quit)
			{
				
				isMyGameover = false;
				Time.timeScale = 1;
				PlayerSpawnScript.isLeavingGame = true;
				Network.Disconnect();
				Application.LoadLevel("Menu");
				
			}
			
			// Restores the matrix so other OnGUI drawing is not offset or scaled.
			GUI.matrix = previousGUIMatrix; 
		}

	}
}
