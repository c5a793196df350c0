using UnityEngine;

// The options page, drawn by the menu (and in game) inside the caller's GUI.matrix.
public class EscapeMenu {

	public static bool isShowing;

	// The selected row when the caller keeps none (in game); MenuScript passes its own.
	static int curRow;
	static float actionDelayTime = 0.25f;

	public static void ResetMenu() {
		curRow = 0;
	}

	// Rows: 0 Volume, 1 Controls, 2 Back. Returns false once Back or Cancel is chosen.
	public static bool ShowOptionsMenu(Texture selBg, int top, GUIStyle bigStyle, GUIStyle style, Font font, ref bool usingGamepad, ref int curMaxItem, ref float lastAction, int curSelectedItem, ref string lastTooltip, bool inGame) {
		curMaxItem = 2;
		if(!inGame)
			curRow = curSelectedItem;
		
		GUI.Label(new Rect(-240, top, 480, 50), "Options", bigStyle);
		top += 55;
		
		GUI.DrawTexture(new Rect(-220, top + curRow * 55, 440, 50), selBg);
		
		bool canAct = Time.time - lastAction > actionDelayTime;
		float hrAxis = cInput.GetAxisRaw("Horizontal");
		bool hrPressed = Mathf.Abs(hrAxis) > 0.35f && canAct;
		
		// Volume in tenths; a click or Action steps up and wraps to 0 past full.
		int vol = Mathf.RoundToInt(AudioListener.volume * 10);
		int newVol = vol;
		if(GUI.Button(new Rect(-240, top, 480, 50), new GUIContent(string.Format("Volume: {0}%", vol * 10), "0"), style) || (cInput.GetButtonDown("Action") && curRow == 0) && canAct)
			newVol = (vol + 1) % 11;
		else if(hrPressed && curRow == 0)
			newVol = Mathf.Clamp(vol + (hrAxis > 0 ? 1 : -1), 0, 10);
		if(newVol != vol) {
			AudioListener.volume = newVol / 10f;
			PlayerPrefs.SetFloat("MASTERVOLUME", AudioListener.volume);
			lastAction = Time.time;
		}
		
		top += 55;
		if(GUI.Button(new Rect(-240, top, 480, 50), new GUIContent("Controls: " + (usingGamepad ? "Gamepad" : "Keyboard"), "1"), style) || (cInput.GetButtonDown("Action") || hrPressed) && curRow == 1 && canAct) {
			usingGamepad = !usingGamepad;
			PlayerPrefs.SetInt("USINGGAMEPAD", usingGamepad ? 1 : 0);
			lastAction = Time.time;
		}
		
		top += 55;
		if(GUI.Button(new Rect(-240, top, 480, 50), new GUIContent("Back", "2"), style) || ((cInput.GetButtonDown("Action") && curRow == 2) || cInput.GetButtonDown("Cancel")) && canAct) {
			lastAction = Time.time;
			return false;
		}
		
		// In game the row follows the mouse.
		int row;
		if(inGame && int.TryParse(GUI.tooltip, out row))
			curRow = row;
		return true;
	}
}
