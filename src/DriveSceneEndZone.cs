/*
 * Ends the driving level when the player enters this trigger. Over timeToFadeOut seconds a black
 * texture fades in. Then saved single-player progress is raised to at least 2, a stat at 1 is
 * raised to 2, and Drive_Cutscene loads. It also keeps a ragdoll count that callers can lower
 * after a delay.
 */
using UnityEngine;

public class DriveSceneEndZone : MonoBehaviour {

	public const int MaxNumRagdolls = 3;
	public Texture Black; 
	/// <summary>
	/// Static, so it outlives scene loads. Start resets it for each new level.
	/// </summary>
	public static bool isActivated = false;
	
	private float activatedTime;
	[HideInInspector]
	public int NumRagdolls;
	private float timeToFadeOut = 2;
	
	private void _DecrementRagdollCount() {
		NumRagdolls --;
	}
	public void DecrementRagdollCount(float delay) {
		// Invoke calls the private method by name after delay seconds.
		Invoke("_DecrementRagdollCount", delay);
	}

	// Use this for initialization
	void Start () {
		isActivated = false;
		NumRagdolls = 0;
	}
	
	void OnTriggerEnter(Collider obj) {
		if(obj.tag == "Player" ) {
			isActivated = true;
			activatedTime = Time.time;
		}
	}
	
	void OnGUI() {
		if(isActivated) {
			Color c = GUI.color;
			// Alpha grows linearly: 1 s after entry with timeToFadeOut 2 it is 0.5, and it clamps
			// at 1.
			GUI.color = new Color(1, 1, 1, Mathf.Clamp((Time.time - activatedTime)/timeToFadeOut, 0, 1));
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Black);
			GUI.color = c;
			if(Time.time - activatedTime > timeToFadeOut) {
				// Max keeps a higher saved value. A stored 3 stays 3, and a stored 0 or 1 becomes
				// 2.
				PlayerPrefs.SetInt ("SINGLEPLAYER_PROGRESS", Mathf.Max(2, PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS")));
				if(SteamContext.Instance.GetStat("SinglePlayerProgress") == 1) {
					SteamContext.Instance.SetStat("SinglePlayerProgress", 2);
				}
				Application.LoadLevel("Drive_Cutscene");
			}
		}
	}
}
