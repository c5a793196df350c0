/*
 * Builds each scene in code and registers the builders with EngineHost by name, so loading a level
 * runs the matching method. The builders share small helpers to create objects, colliders, audio
 * and prefabs, and they set the game components' public fields directly. EngineHost.LoadLevelNow
 * holds awakening off while a builder runs and awakes the new components only after it returns, so
 * every field set here is in place before Awake. Watch adds a View that logs a derived string
 * whenever it changes; rounding keeps small moves quiet.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

// The scenes the scripts load, built as the editor's scene files would: objects, components and
// the public fields set there. Textures, fonts and clips are named blanks.
static class Scenes {
	/// <summary>
	/// Must run before any level loads, and again after EngineHost.Reset, which clears the table;
	/// registering a name twice keeps only the last builder.
	/// </summary>
	public static void Register() {
		EngineHost.RegisterScene("Menu", Menu);
		EngineHost.RegisterScene("LoadingScreen", LoadingScreen);
		EngineHost.RegisterScene("Drive", Drive);
		EngineHost.RegisterScene("Drive_Cutscene", DriveCutscene);
		EngineHost.RegisterScene("Arena", Arena);
	}

	static Texture2D Tex(string n) { return new Texture2D(n); }
	static Font DisplayFont() { return new Font("display_font"); }
	static AudioClip Clip(string n, float seconds = 2f) { return new AudioClip(n, seconds); }
	/// <summary>
	/// Names are numbered from 1, so Clips("crash", 2) gives crash1 and crash2; a count of 0 gives
	/// an empty array.
	/// </summary>
	static AudioClip[] Clips(string n, int count) {
		AudioClip[] a = new AudioClip[count];
		for(int i = 0; i < count; i++) a[i] = Clip(n + (i + 1));
		return a;
	}

	/// <summary>
	/// The world position is set before the parent. With no parent the object is a root, and
	/// LoadLevelNow destroys every root, along with its children, when the next level loads.
	/// </summary>
	static GameObject Go(string n, float x = 0, float y = 0, float z = 0, Transform parent = null) {
		GameObject g = new GameObject(n);
		g.transform.position = new Vector3(x, y, z);
		g.transform.parent = parent;
		return g;
	}

	/// <summary>
	/// The size is the box's full extent, centred on the object, so a size of 10 reaches 5 each
	/// way; trigger makes it a zone rather than a solid block.
	/// </summary>
	static GameObject Box(GameObject g, float x, float y, float z, bool trigger) {
		BoxCollider b = g.AddComponent<BoxCollider>();
		b.size = new Vector3(x, y, z);
		b.isTrigger = trigger;
		return g;
	}

	static AudioSource Audio(GameObject g, AudioClip clip, bool loop = false) {
		AudioSource a = g.AddComponent<AudioSource>();
		a.clip = clip;
		a.loop = loop;
		return a;
	}

	/// <summary>
	/// Takes the object and all its children out of the scene, so nothing on them awakes or updates
	/// and they only serve Instantiate. It returns the same object so it can wrap an expression.
	/// </summary>
	static GameObject Prefab(GameObject g) { EngineHost.MakePrefab(g); return g; }

	/// <summary>
	/// Camera.main finds the camera by this tag, and Arena relies on that.
	/// </summary>
	static GameObject MainCamera(float x, float y, float z) {
		GameObject g = Go("Main Camera", x, y, z);
		g.tag = "MainCamera";
		g.AddComponent<Camera>();
		return g;
	}

	// What a screen would show of the 3D view: logs "[view] object: value" when the value changes.
	class View : MonoBehaviour {
		public Func<GameObject, string> value;
		string last;
		/// <summary>
		/// Runs after Update, coroutines and invokes in EngineHost.RunFrame, so it logs the frame's
		/// final state. last starts null, so the first pass always logs. A car creeping from z 14
		/// to 16 logs once more, when it passes 15 and its text turns to (0 0 20).
		/// </summary>
		void LateUpdate() {
			string v = value(gameObject);
			if(v != last) Debug.Log("[view] " + name + ": " + v);
			last = v;
		}
	}

	static void Watch(GameObject g, Func<GameObject, string> f) { g.AddComponent<View>().value = f; }
	/// <summary>
	/// Rounds to the nearest multiple of step, with halves going up: Round(17, 10) = floor(1.7 +
	/// 0.5) × 10 = 20, and Round(-15, 10) = floor(-1) × 10 = -10. Adding 0f turns a negative zero
	/// into zero, so -0 never prints.
	/// </summary>
	static float Round(float f, float step) { return (float)Math.Floor(f / step + 0.5f) * step + 0f; }
	static string Rounded(Vector3 v, float step) { return "(" + Round(v.x, step) + " " + Round(v.y, step) + " " + Round(v.z, step) + ")"; }

	static void Menu() {
		MainCamera(0, 1, -10);
		GameObject music = Go("Music");
		music.tag = "Music";
		Audio(music, Clip("menu_music", 120), true);
		MenuScript m = Go("Menu").AddComponent<MenuScript>();
		m.logoTexture = Tex("logo");
		m.menuFont = new Font("menu_font");
		m.selBg = Tex("selection_bg");
		m.whiteTexture = Tex("white");
		// Within each group the arrays have equal length and the same order: one map, and three
		// campaign entries whose names, thumbnails and titles line up.
		m.mapSceneNames = new[] { "Arena" };
		m.mapThumbs = new Texture[] { Tex("arena_thumb") };
		m.mapDesc = new[] { "Hold out against the worm on the frozen lake." };
		m.mapRecommendedPlayers = new[] { 2 };
		m.campaignSceneNames = new[] { "Drive", "Drive_Cutscene", "Cabin" };
		m.campaignThumbs = new Texture[] { Tex("drive_thumb"), Tex("cutscene_thumb"), Tex("cabin_thumb") };
		m.campaignSceneDisplayTitles = new[] { "The Drive", "Dead End", "The Cabin" };
		Go("Leaderboard").AddComponent<LeaderboardInterface>().URL = "http://masterserver.example/leaderboard";
	}

	static void LoadingScreen() {
		MainCamera(0, 0, 0);
		LoadingScreenScript l = Go("LoadingScreen").AddComponent<LoadingScreenScript>();
		l.LoadingScreenImages = new Texture[] { Tex("loading_1"), Tex("loading_2") };
		l.DisplayFont = DisplayFont();
	}

	// The car drives along +Z (topSpeed 15): the sound zone at z 15..25, the wall at z 45, the end
	// zone from z 75; reversing reaches the fall zone from z -55. The helicopter is off the road.
	static void Drive() {
		GameObject car = Box(Go("Car"), 2, 1, 4, false);
		car.tag = "Player";
		car.AddComponent<Rigidbody>();
		car.AddComponent<Car>().topSpeed = 15;
		car.AddComponent<CrashController>();
		SoundController s = car.AddComponent<SoundController>();
		s.crashClip = Clip("crash");
		s.zoneSound = Audio(car, Clip("forest_wind", 10), true);
		// The position is logged in 10-unit steps. Only while the zone sound plays is its volume
		// added, in quarters, so a volume of 0.6 shows as 0.5.
		Watch(car, g => "at " + Rounded(g.transform.position, 10) + (s.zoneSound.isPlaying ? ", zone sound " + Round(s.zoneSound.volume, 0.25f) : ""));

		GameObject cam = MainCamera(0, 5, -10);
		cam.AddComponent<SmoothFollow>().target = car.transform;
		cam.AddComponent<GrayscaleEffect>().enabled = false;
		// Angles round to 5 degrees, so a yaw of 12.4 logs as 10 and 12.6 as 15.
		Watch(cam, g => "at " + Rounded(g.transform.position, 10) + " yaw " + Round(g.transform.eulerAngles.y, 5) + " pitch " + Round(g.transform.eulerAngles.x, 5) + (g.GetComponent<GrayscaleEffect>().enabled ? ", grayscale" : ""));

		// Each box spans half its size either way from its object, which gives the ranges noted
		// above: depth 10 at z 20 covers 15..25, and depth 10 at z 80 covers 75..85. The 1-deep
		// wall at z 45 has its near face at 44.5.
		Box(Go("SoundZone", 0, 0, 20), 20, 10, 10, true).AddComponent<SoundToggler>();
		Box(Go("Wall", 0, 0, 45), 20, 10, 1, false);
		Box(Go("EndZone", 0, 0, 80), 40, 10, 10, true).AddComponent<DriveSceneEndZone>().Black = Tex("black");
		DriveSceneFallout fall = Box(Go("FallZone", 0, 0, -60), 40, 10, 10, true).AddComponent<DriveSceneFallout>();
		fall.GameoverSFX = Clip("gameover");
		fall.DisplayFont = DisplayFont();
		fall.BloodSplatterTexture = Tex("blood_splatter");
		fall.AButton = Tex("a_button");
		fall.BButton = Tex("b_button");
		fall.FalloutReason = "You drove off the cliff";

		GameObject snow = Go("Snow", 0, 20, 0);
		snow.AddComponent<ParticleEmitter>();
		SnowScript ss = snow.AddComponent<SnowScript>();
		ss.SnowStorm = Go("SnowStorm", 0, 20, 0, snow.transform);
		ss.SnowStorm.AddComponent<ParticleEmitter>();
		ss.SnowFog = Go("SnowFog", 0, 0, 0, snow.transform);
		ss.SnowFog.AddComponent<ParticleEmitter>();
		ss.BlizzardAudio = Audio(snow, Clip("blizzard_wind", 10), true);
		ss.TimeForBlizzard = 10;
		ss.BlizzardDuration = 5;
		Watch(snow, g => ss.SnowStorm.particleEmitter.emit ? "blizzard" : "light snow");

		GameObject sky = Go("Lightning", 0, 40, 40);
		lightningStrike ls = sky.AddComponent<lightningStrike>();
		ls.lightningstrikewithsparks = Bolt("BoltWithSparks");
		ls.lightningstrikewithoutsparks1 = Bolt("Bolt1");
		ls.lightningstrikewithoutsparks2 = Bolt("Bolt2");
		ls.lightningstrikewithoutsparks3 = Bolt("Bolt3");
		ls.lightningStrike1 = Clip("thunder1");
		ls.lightningStrike2 = Clip("thunder2");
		ls.lightningStrike3 = Clip("thunder3");
		ls.lightningHIT = Clip("lightning_hit");
		ls.strikeFrequency = 0.005f;
		// Lists each Light found in the scene with its range in 10-unit steps. The bolts built by
		// Bolt are prefabs and are not among them, so with no light the text is just "bolts".
		Watch(sky, g => "bolts" + string.Join(",", Array.ConvertAll((Light[])Object.FindObjectsOfType(typeof(Light)), l => " " + l.name + " range " + Round(l.range, 10))));

		// Flies by the mouse and the arrows; Down lowers it onto the pad 10 below.
		GameObject heli = Go("Helicopter", 200, 10, 0);
		heli.AddComponent<Rigidbody>().isKinematic = true;
		GameObject model = Box(Go("HeliModel", 200, 10, 0, heli.transform), 4, 1, 6, false);
		heli_land land = model.AddComponent<heli_land>();
		heli.AddComponent<HelicopterController>().heliModel = model;
		// The pad is 2 high and centred at y -1, so its top is at y 0, 10 below the helicopter's
		// start.
		Box(Go("Helipad", 200, -1, 0), 20, 2, 20, false);
		Watch(heli, g => "at " + Rounded(g.transform.position, 10) + (land.hit ? " landed" : " flying") + (g.rigidbody.isKinematic ? "" : ", physics"));
	}

	/// <summary>
	/// MakePrefab recurses into children, so the Sparks child leaves the scene together with its
	/// bolt.
	/// </summary>
	static GameObject Bolt(string n) {
		GameObject b = Go(n);
		b.AddComponent<Light>().range = 40;
		b.AddComponent<fadeOutLight>();
		timedParticleDelete t = b.AddComponent<timedParticleDelete>();
		t.Delay = 2;
		t.EmitStop = 0.5f;
		Go("Sparks", 0, 0, 0, b.transform).AddComponent<ParticleEmitter>();
		return Prefab(b);
	}

	/// <summary>
	/// Only characters without a parent are watched, in 2-unit steps. A torso, parented to its
	/// body, moves with it and logs nothing of its own.
	/// </summary>
	static GameObject Person(string n, float x, float y, float z, Transform parent, params string[] states) {
		GameObject g = Go(n, x, y, z, parent);
		Animation a = g.AddComponent<Animation>();
		foreach(string s in states) a.AddState(s);
		if(parent == null) Watch(g, o => "at " + Rounded(o.transform.position, 2));
		return g;
	}

	static void DriveCutscene() {
		Watch(MainCamera(0, 2, -8), g => "at " + Rounded(g.transform.position, 1) + " yaw " + Round(g.transform.eulerAngles.y, 5) + " pitch " + Round(g.transform.eulerAngles.x, 5));
		GameObject d = Go("Cutscene", 0, 2, -8);
		DriveEndCutscene c = d.AddComponent<DriveEndCutscene>();
		c.Audio = d.AddComponent<AudioSource>();
		c.DroneAudio = d.AddComponent<AudioSource>();
		c.CarIdleSFX = Clip("car_idle");
		c.EventSFX = Clip("woods_rustle");
		c.MainCharDialogSFX = Clips("shane_line", 5);
		c.SidekickDialogSFX = Clips("cooper_line", 2);
		c.MechanicDialogSFX = Clips("wyatt_line", 5);
		c.BlackTexture = Tex("black");
		c.DisplayFont = DisplayFont();
		c.MainChar = Person("Shane", -1, 0, 0, null, "walk", "idle");
		c.Sidekick = Person("Cooper", 1, 0, 0, null, "walk", "idle");
		c.Mechanic = Person("Wyatt", 10, 0, 20, null, "walk", "idle");
		// EngineHost keeps the components of an inactive object pending, so this character's
		// components do not awake until it is activated.
		c.Mechanic.SetActive(false);
		c.MainCharTorso = Person("ShaneTorso", -1, 1, 0, c.MainChar.transform, "Take 001", "gundown");
		c.SidekickTorso = Person("CooperTorso", 1, 1, 0, c.Sidekick.transform, "Take 001");
		c.WoodsCameraFocus = Go("WoodsCameraFocus", 0, 1, 25).transform;
		c.PointInWoods = Go("PointInWoods", 0, 0, 40).transform;
		c.MechanicDest = Go("MechanicDest", 3, 0, 4).transform;
		c.CamDestA = Go("CamDestA", 2, 2, -6).transform;
		c.CamDestB = Go("CamDestB", -2, 2, -6).transform;
	}

	static GameObject Effect(string n, string clip) {
		GameObject g = Go(n);
		g.AddComponent<DeleteAfterOneShot>().Delay = 3;
		RandomizedAudioSource r = g.AddComponent<RandomizedAudioSource>();
		r.Audio = g.AddComponent<AudioSource>();
		r.AudioClips = new[] { Clip(clip + "1"), Clip(clip + "2") };
		return g;
	}

	/// <summary>
	/// With a step of 1, a red channel in 0..1 logs only as 0 or 1: 0.4 logs as 0 and 0.6 as 1.
	/// </summary>
	static GameObject Pulsing(GameObject g) {
		g.AddComponent<Renderer>();
		g.AddComponent<PulsateAlpha>().fadeLerpConstant = 1;
		Watch(g, o => "colour " + Round(o.renderer.material.color.r, 1));
		return g;
	}

	// The player spawns at the origin; the worm comes up under the player along its arch (in the
	// worm parent's frame); the drop zones overlap at x 6..9; a muzzle flash burns for 1 second.
	static void Arena() {
		// The watch below reaches this camera through Camera.main. The drop boxes further down are
		// 6 wide and centred on x 6 and 9, so they cover 3..9 and 6..12 and overlap on 6..9.
		MainCamera(0, 9, -9).AddComponent<RotateCam>();
		Watch(Camera.main.gameObject, g => "distance " + Round(g.GetComponent<RotateCam>().Distance, 1));
		Go("ZombieManager").AddComponent<ZombieManager>();
		Go("Objective").AddComponent<ObjectiveController>();

		GameObject player = Box(Go("Player"), 1, 2, 1, false);
		player.tag = "Player";
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<PlayerMovement>().BloodSplatTexture = Tex("blood_splat");
		Watch(player, g => {
			PlayerMovement p = g.GetComponent<PlayerMovement>();
			// UnityEngine.Object tests false when null or destroyed, and then the drop shows as
			// "none".
			return "at " + Rounded(g.transform.position, 2) + " health " + p.Health + " drop " + (p.OnDrop ? p.OnDrop.name : "none");
		});
		// Prefab takes the player just built out of the scene, with its components and watch. The
		// level therefore starts with no live player, and this object only serves
		// PlayerSpawnScript as PlayerPrefab.
		Go("PlayerSpawn").AddComponent<PlayerSpawnScript>().PlayerPrefab = Prefab(player);

		GameObject spit = Box(Go("WormSpit"), 1, 1, 1, true);
		spit.AddComponent<wormProjectile>().ExplodeFX = Prefab(Effect("SpitSplash", "acid_splash"));
		GameObject dust = Prefab(Effect("Dust", "rumble"));
		GameObject boom = Prefab(Effect("Explosion", "boulder_burst"));
		GameObject hole = Pulsing(Go("Wormhole"));
		hole.AddComponent<DeleteAfterOneShot>().Delay = 3;
		GameObject scrap = Prefab(Pulsing(Go("Scrap")));
		GameObject mgr = Go("NetObjMgr");
		// The spit and the wormhole stay scene objects until Prefab runs here inside the array.
		// The builder holds awakening off, so none of their components has awoken by then.
		mgr.AddComponent<NetObjMgr>().prefabs = new[] { Prefab(spit), dust, boom, Prefab(hole), scrap };
		Watch(mgr, g => "effects " + string.Join(" ", Array.ConvertAll((DeleteAfterOneShot[])Object.FindObjectsOfType(typeof(DeleteAfterOneShot)), e => e.name)));

		GameObject worm = Go("Worm", 0, 0, 30);
		worm.AddComponent<NetworkView>();
		TunnelerScript ts = worm.AddComponent<TunnelerScript>();
		ts.ScrapPrefab = scrap;
		// Point i sits at y ay[i] and z 30 + az[i]: Arch2, the highest, is at (0, 7, 40), and
		// Arch4 is at (0, -6, 52).
		Transform[] arch = new Transform[5];
		float[] ay = { -5, 5, 7, 0, -6 }, az = { 0, 3, 10, 18, 22 };
		for(int i = 0; i < 5; i++) arch[i] = Go("Arch" + i, 0, ay[i], 30 + az[i], worm.transform).transform;
		ts.Segments = new tunneler_segment[4];
		for(int i = 0; i < 4; i++) {
			// Segment i sits at y -5 and z 30 - 2.5i (30, 27.5, 25, 22.5), so the head leads
			// toward +z. Each box is 3 deep against a spacing of 2.5, so neighbours overlap by
			// 0.5.
			GameObject g = Box(Go(i == 0 ? "WormHead" : "WormSegment" + i, 0, -5, 30 - 2.5f * i, worm.transform), 3, 3, 3, true);
			g.AddComponent<DeadTunnelerSegment>().enabled = false;
			// The slot is filled by this statement before the next line reads Segments[0], so the
			// head's HeadObject is itself. SegmentToFollow reads the previous slot, which is
			// already filled because the loop counts up.
			tunneler_segment t = ts.Segments[i] = g.AddComponent<tunneler_segment>();
			t.isHead = i == 0;
			t.HeadObject = ts.Segments[0];
			if(i > 0) t.SegmentToFollow = ts.Segments[i - 1].transform;
			t.archArray = arch;
			t.Health = 300;
			t.healthToAddPerMinute = 60;
			t.damageToAddPerMinute = 2;
			t.healthToAddPerPlayer = 0.5f;
		}
		tunneler_segment head = ts.Segments[0];
		head.Audio = Audio(head.gameObject, null);
		head.MusicClip = Clip("worm_theme", 30);
		head.SpittleProjectile = spit;
		head.DustEffect = dust;
		head.ExplosionEffect = boom;
		head.Wormhole = hole;
		head.BoulderExplosionSFX = Clips("boulder_explosion", 2);
		head.ScreamSFX = Clips("worm_scream", 2);
		head.SpawningEventSFX = Clips("worm_spawn", 1);
		Watch(head.gameObject, g => "at " + Rounded(g.transform.position, 5) + " health " + head.Health);

		foreach(float x in new[] { 6f, 9f })
			Box(Go("DropZone" + x, x, 0, 0), 6, 4, 6, true).AddComponent<DropBase>();

		GameObject flash = Go("MuzzleFlash", 0, 1, 1);
		// The starting UVs span v 0..0.25, a quarter of the texture's height, beside a
		// randomizeTiles of 1 × 4. The watch logs the first corner's v, which is 0 at the start.
		flash.AddComponent<MeshFilter>().mesh.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 0.25f), new Vector2(1, 0.25f) };
		flash.AddComponent<volumeMuzzleFlash>().randomizeTiles = new Vector2(1, 4);
		Watch(flash, g => "uv v " + g.GetComponent<MeshFilter>().mesh.uv[0].y);
	}
}
