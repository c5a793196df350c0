using UnityEngine;

// The player's character: moves on X/Z by the Horizontal and Vertical inputs, takes damage and
// shows the blood splat and camera shake; also holds the shared outlined text and input setup.
public class PlayerMovement : MonoBehaviour {

	public int Health = 100;
	public float speed = 8f;
	public Texture BloodSplatTexture;

	// Velocity of the last frame in units per second (the worm leads its leaps by it).
	[HideInInspector]
	public Vector3 MoveVec;
	// The nearest drop zone the player stands in (set by DropBase).
	[HideInInspector]
	public DropBase OnDrop;

	float bloodAlpha;
	float shakeIntensity;
	float shakeDecay;
	ZombieManager zombieMgr;

	void Awake() {
		// Lets a map started on its own be played without the menu's setup.
		SetupCInputControls();
		zombieMgr = (ZombieManager)FindObjectOfType(typeof(ZombieManager));
		if(zombieMgr)
			zombieMgr.AddPlayer(this);
	}

	void OnDestroy() {
		if(zombieMgr)
			zombieMgr.RemovePlayer(this);
	}

	void Update() {
		// The splat fades out in one second.
		if(bloodAlpha > 0)
			bloodAlpha -= Time.deltaTime;

		MoveVec = Vector3.zero;
		if(Health <= 0) return;
		Vector3 dir = new Vector3(cInput.GetAxis("Horizontal"), 0, cInput.GetAxis("Vertical"));
		if(dir.sqrMagnitude > 1)
			dir = dir.normalized;
		MoveVec = dir * speed;
		transform.position += MoveVec * Time.deltaTime;
	}

	// After RotateCam has placed the camera in its Update, so the offset is not overwritten.
	void LateUpdate() {
		if(shakeIntensity <= 0 || !Camera.main) return;
		Camera.main.transform.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeIntensity;
		shakeIntensity = Mathf.Max(shakeIntensity - shakeDecay, 0);
	}

	void OnGUI() {
		if(bloodAlpha <= 0 || !BloodSplatTexture) return;
		Color previousGUIColor = GUI.color;
		GUI.color = new Color(previousGUIColor.r, previousGUIColor.g, previousGUIColor.b, bloodAlpha);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), BloodSplatTexture);
		GUI.color = previousGUIColor;
	}

	public void DealDamage(int dmg, bool showBlood, GameObject source) {
		Health = Mathf.Max(Health - dmg, 0);
		if(showBlood)
			ShowBloodSplat();
	}

	public void ShowBloodSplat() {
		bloodAlpha = 1f;
	}

	// Shakes Camera.main by intensity, lowered by decay each frame down to 0.
	public void ShakeCamera(float intensity, float decay) {
		shakeIntensity = intensity;
		shakeDecay = decay;
	}

	// The text in black offset by width on four sides, then in the style's own colour on top.
	public static void DrawOutlinedText(Rect rect, string text, GUIStyle style, int width) {
		GUIStyle outline = new GUIStyle(style);
		outline.normal.textColor = Color.black;
		GUI.Label(new Rect(rect.x - width, rect.y, rect.width, rect.height), text, outline);
		GUI.Label(new Rect(rect.x + width, rect.y, rect.width, rect.height), text, outline);
		GUI.Label(new Rect(rect.x, rect.y - width, rect.width, rect.height), text, outline);
		GUI.Label(new Rect(rect.x, rect.y + width, rect.width, rect.height), text, outline);
		GUI.Label(rect, text, style);
	}

	// Every button and axis the scripts read, on keyboard keys. Forward is up (it moves a menu's
	// selection up), so Vertical runs from Back to Forward.
	public static void SetupCInputControls() {
		cInput.SetKey("Action", KeyCode.Return);
		cInput.SetKey("Cancel", KeyCode.Escape);
		cInput.SetKey("Forward", KeyCode.UpArrow, KeyCode.W);
		cInput.SetKey("Back", KeyCode.DownArrow, KeyCode.S);
		cInput.SetKey("Left", KeyCode.LeftArrow, KeyCode.A);
		cInput.SetKey("Right", KeyCode.RightArrow, KeyCode.D);
		cInput.SetKey("Scroll Up", KeyCode.PageUp);
		cInput.SetKey("Scroll Down", KeyCode.PageDown);
		cInput.SetKey("Item Left", KeyCode.Q);
		cInput.SetKey("Item Right", KeyCode.E);
		cInput.SetAxis("Vertical", "Back", "Forward");
		cInput.SetAxis("Horizontal", "Left", "Right");
		cInput.SetAxis("Menu Scroll", "Scroll Up", "Scroll Down");
		cInput.SetAxis("Item Scroll", "Item Left", "Item Right");
	}
}
