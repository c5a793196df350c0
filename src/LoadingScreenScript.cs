/*
 * Shows a randomly chosen full-screen image with a "Loading..." label while loading the level
 * named by the first '|'-separated field of the COMMENT player pref. Start also hides the escape
 * menu and resets the cursor. Update logs a failure if no level is loading.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadingScreenScript : MonoBehaviour
{
	public Texture[] LoadingScreenImages;
	public Font DisplayFont;
	
	bool waitOneFrame;
	
	int indexToUse;
	
	public LoadingScreenScript() 
	{ 
		waitOneFrame = true; 
	}
	
	public virtual void Start()
	{
		EscapeMenu.ResetMenu();
		EscapeMenu.isShowing = false;
		Cursor.SetCursor(null, new Vector2(16, 16), CursorMode.Auto);
		Application.LoadLevel(PlayerPrefs.GetString("COMMENT").Split(new char[] {'|'})[0]);
		
		//Only call the random once :
		indexToUse = UnityEngine.Random.Range(0, LoadingScreenImages.Length);
	}
	
	public virtual void Update()
	{
		// The first Update is skipped, so the loading check only runs from the second frame on.
		if(waitOneFrame == true)
		{
			waitOneFrame = false;
		}
		else
		{//If its not loading, something went wrong
			if(Application.isLoadingLevel == false){
				print("Failed to load map \"" + PlayerPrefs.GetString("COMMENT").Split(new char[] {'|'})[0] + "\"");
			}
		}
	}
	
	public virtual void OnGUI()
	{
		Color tempColor = GUI.color;
		GUI.color = Color.white;
		
		//We want to size the texture keeping the aspect ratio so we aren't pulling textures down.
		GUI.DrawTexture(new Rect(0,0,Screen.width, Screen.height), LoadingScreenImages[indexToUse], ScaleMode.ScaleAndCrop, true, 2f);
		
		// Restoring the color keeps the white tint from leaking into later GUI drawing.
		GUI.color = tempColor;
		
		GUIStyle newStyle = new GUIStyle(GUI.skin.label);
		newStyle.fontSize = 40;
		newStyle.alignment = TextAnchor.MiddleRight;
		newStyle.font = DisplayFont;
		
		// The label's bottom-right corner sits at 14/15 of the screen size, using integer
		// division. For example, on 1500×900 the rect starts at (1200, 770).
		GUI.Label(new Rect(14 * Screen.width / 15 - 200, 14 * Screen.height / 15 - 70, 200, 70), "Loading...", newStyle);
	}

	public virtual void Main()
	{
	}
}
