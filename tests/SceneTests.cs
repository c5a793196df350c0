/*
 * Plays the example's Drive, Drive_Cutscene and Arena scenes frame by frame through the Game
 * harness and checks what the scripts do: the end and fall zones, the chase camera, sounds,
 * weather, lightning, the helicopter, the cutscene's subtitles, and the worm, its spit and the
 * arena effects. Every test starts with Game.Fresh and sets PlayerPrefs before Game.Load, because
 * the scene scripts read those values when the level loads. The private helpers locate scene
 * objects and drive input or time, so each Fact reads as a timed script of actions and assertions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The drive, its cutscene and the worm arena, played through the example's scenes.
public class SceneTests {
	/// <summary>
	/// Takes the last control drawn this frame with that text, so if a texture is drawn more than
	/// once, the latest draw is the one checked.
	/// </summary>
	static GUIRecord Tex(string name) { return GUI.frameControls.Last(c => c.text == name); }

	/// <summary>
	/// Matches names exactly, so spawned copies must be looked up under their "(Clone)" names.
	/// </summary>
	static Transform[] Named(string name) {
		return ((Transform[])Object.FindObjectsOfType(typeof(Transform))).Where(t => t.name == name).ToArray();
	}

	/// <summary>
	/// Holds the key on every frame of the run, not just the first.
	/// </summary>
	static void Hold(KeyCode k, float seconds) { Game.Run(seconds, () => Input.HoldKey(k)); }

	// Frames until the condition holds (true) or the time is up (false).
	static bool RunUntil(Func<bool> done, float seconds, Action input = null) {
		// Steps 0.02 s of game time per frame, so a limit of 2 s allows at most 100 frames; the
		// condition is checked again after the loop so the last frame counts.
		for(float t = 0; t < seconds && !done(); t += 0.02f) Game.Frame(input);
		return done();
	}

	/// <summary>
	/// Min keeps the dot product of parallel vectors from rounding above 1, where Acos would return
	/// NaN.
	/// </summary>
	static double Angle(Vector3 a, Vector3 b) { return Math.Acos(Math.Min(1, Vector3.Dot(a.normalized, b.normalized))) * 180 / Math.PI; }

	/// <summary>
	/// Moves only the transform and resets x and y to zero, so the car lands on the road's centre
	/// line at that z.
	/// </summary>
	static void PutCar(float z) { Game.Find<Car>().transform.position = new Vector3(0, 0, z); }

	[Fact]
	public void EndZoneFadesToBlackRaisesProgressAndLoadsCutscene() {
		// Start 1 shows progress being raised and the full fade; start 3 only checks that the
		// stored progress is not lowered.
		foreach(int start in new[] { 1, 3 }) {
			Game.Fresh();
			PlayerPrefs.SetInt("SINGLEPLAYER_PROGRESS", start);
			SteamContext.Instance.SetStat("SinglePlayerProgress", start);
			Game.Load("Drive");
			PutCar(80);
			Game.Frame();
			if(start == 1) {
				DriveSceneEndZone zone = Game.Find<DriveSceneEndZone>();
				zone.NumRagdolls = 3;
				// With a 0.5 s delay, the count is still 3 after 0.4 s and has dropped to 2 by 0.6
				// s.
				zone.DecrementRagdollCount(0.5f);
				Game.Run(0.4f);
				Assert.Equal(3, zone.NumRagdolls);
				Game.Run(0.2f);
				Assert.Equal(2, zone.NumRagdolls);
				// About 0.6 s into the fade the black overlay is near 0.3, while Drive is still
				// loaded; the cutscene follows within another 1.5 s.
				Assert.InRange(Tex("black").alpha, 0.25f, 0.35f);
				Assert.Equal("Drive", Application.loadedLevelName);
				Game.Run(1.5f);
				Assert.Equal("Drive_Cutscene", Application.loadedLevelName);
			} else Game.Run(2.1f);
			// 1 becomes 2; 3 is never lowered.
			Assert.Equal(Math.Max(start, 2), PlayerPrefs.GetInt("SINGLEPLAYER_PROGRESS"));
			// The Steam stat must match the PlayerPrefs value in both passes.
			Assert.Equal(Math.Max(start, 2), SteamContext.Instance.GetStat("SinglePlayerProgress"));
		}
	}

	[Fact]
	public void FallZoneShowsGameOverThenRestartsOrLeaves() {
		// SINGLEPLAYER 1 is what makes the fall count toward the deaths stat; the second half
		// turns it off and expects no further change.
		Game.Fresh();
		PlayerPrefs.SetInt("SINGLEPLAYER", 1);
		int deaths = SteamContext.Instance.GetStat("SinglePlayerDeaths");
		Game.Load("Drive");
		PutCar(-60);
		Game.Frame();
		Assert.True(Game.Shows("Game Over") && Game.Shows("You drove off the cliff") && Game.Shows("blood_splatter"));
		Assert.True(Camera.main.GetComponent<GrayscaleEffect>().enabled);
		Assert.True(Game.Logged("[audio] gameover"));
		Assert.Equal(deaths + 1, SteamContext.Instance.GetStat("SinglePlayerDeaths"));
		Transform heli = Game.Find<HelicopterController>().transform;
		Vector3 held = heli.position;
		// The helicopter's position must not change at all while Up is held.
		Hold(KeyCode.UpArrow, 0.2f); // Game Over holds the fixed step: the helicopter does not climb
		Assert.Equal(held, heli.position);
		Game.Click("Restart");
		Game.Frame();
		// Two "[level] Drive" entries mean the first load plus the one caused by Restart, and the
		// time scale is back to 1.
		Assert.Equal(2, Game.Log.Count(l => l == "[level] Drive"));
		Assert.False(Game.Shows("Game Over"));
		Assert.Equal(1, Time.timeScale);

		// Not single player: no death counted; gamepad prompts.
		PlayerPrefs.SetInt("SINGLEPLAYER", 0);
		// The gamepad prompt set is read when the fall happens, so these are set before the car is
		// moved again.
		PlayerPrefs.SetInt("USINGGAMEPAD", 1);
		PutCar(-60);
		Game.Frame();
		Assert.True(Game.Shows("Press \"Action\" to Retry") && Game.Shows("a_button") && Game.Shows("b_button"));
		Assert.Equal(deaths + 1, SteamContext.Instance.GetStat("SinglePlayerDeaths"));
		// The label text, including its leading space, must match exactly for the click to reach
		// the leave button.
		Game.Click(" Press \"Cancel\" to Leave");
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Fact]
	public void ChaseCameraFollowsThenOnlyTurnsAfterTheEndZone() {
		Game.Fresh();
		Game.Load("Drive");
		PutCar(50);
		Hold(KeyCode.UpArrow, 1);
		Transform car = Game.Find<Car>().transform, cam = Camera.main.transform;
		// While driving, the camera trails about 10 behind the car and about 5 above it.
		Assert.InRange(car.position.z - cam.position.z, 9.5f, 10.5f);
		Assert.InRange(cam.position.y, 4.5f, 5.5f);
		// Keeps accelerating until the static end-zone flag is set, for up to 2 s.
		Assert.True(RunUntil(() => DriveSceneEndZone.isActivated, 2, () => Input.HoldKey(KeyCode.UpArrow)));
		Vector3 at = cam.position, look = cam.forward;
		Hold(KeyCode.UpArrow, 0.5f);
		Assert.Equal(at, cam.position);
		Assert.True(Angle(look, cam.forward) > 1);
		// After activation the camera stays put but keeps turning to aim at the car, within 0.1
		// degrees.
		Assert.InRange(Angle(cam.forward, car.position - cam.position), 0, 0.1);
	}

	[Fact]
	public void DrivingIntoTheWallPlaysTheCrashSound() {
		Game.Fresh();
		Game.Load("Drive");
		// From z 38 the car reaches the wall within 1.5 s of throttle, and Single requires exactly
		// one crash sound.
		PutCar(38);
		Hold(KeyCode.UpArrow, 1.5f);
		string crash = Game.Log.Single(l => l.StartsWith("[audio] crash ("));
		// Substring(15) skips the 15 characters of "[audio] crash (" and the closing parenthesis
		// is trimmed; invariant culture keeps a comma-decimal locale from breaking the parse.
		Assert.InRange(float.Parse(crash.Substring(15).TrimEnd(')'), CultureInfo.InvariantCulture), 0.5f, 1f);
	}

	[Fact]
	public void SoundZoneFadesInOnEnterAndOutOnLeave() {
		Game.Fresh();
		Game.Load("Drive");
		AudioSource zone = Game.Find<SoundController>().zoneSound;
		PutCar(20);
		Game.Run(0.5f);
		Assert.True(zone.isPlaying && Game.Logged("[audio] forest_wind"));
		// The fade takes about a second: roughly half volume at 0.5 s, full by 1.1 s, and the same
		// on the way out, ending stopped at 0.
		Assert.InRange(zone.volume, 0.3f, 0.7f);
		Game.Run(0.6f);
		Assert.Equal(1, zone.volume);
		PutCar(0);
		Game.Run(0.5f);
		Assert.InRange(zone.volume, 0.3f, 0.7f);
		Game.Run(0.6f);
		Assert.False(zone.isPlaying);
		Assert.Equal(0, zone.volume);
	}

	[Fact]
	public void SnowTurnsToBlizzardAndBackWithTheWindFading() {
		Game.Fresh();
		Game.Load("Drive");
		SnowScript s = Game.Find<SnowScript>();
		// With both times at 1 s, the cycle is calm to 1 s, blizzard to about 2 s, calm again, and
		// a new blizzard by 3.4 s.
		s.TimeForBlizzard = 1;
		s.BlizzardDuration = 1;
		AudioSource wind = s.BlizzardAudio;
		// Blizzard and calm are exact opposites over the three emitters: the storm emits alone, or
		// the fog and the base snow do.
		Func<bool> blizzard = () => s.SnowStorm.particleEmitter.emit && !s.SnowFog.particleEmitter.emit && !s.particleEmitter.emit;
		Func<bool> calm = () => !s.SnowStorm.particleEmitter.emit && s.SnowFog.particleEmitter.emit && s.particleEmitter.emit;
		Game.Run(0.9f);
		Assert.True(calm() && !wind.isPlaying);
		Game.Run(0.4f);
		Assert.True(blizzard() && wind.isPlaying);
		Assert.InRange(wind.volume, 0.2f, 0.6f);
		Game.Run(0.6f);
		Assert.True(blizzard());
		Assert.Equal(1, wind.volume);
		Game.Run(0.4f);
		Assert.True(calm() && wind.isPlaying);
		// The wind keeps playing while it fades out after the storm ends, and stops only once its
		// volume reaches 0.
		Assert.InRange(wind.volume, 0.4f, 0.8f);
		Game.Run(0.7f);
		Assert.True(calm() && !wind.isPlaying);
		Assert.Equal(0, wind.volume);
		Game.Run(0.4f);
		Assert.True(blizzard());
	}

	[Fact]
	public void LightningBoltFadesOutAndItsParticlesStopAndGo() {
		Game.Fresh();
		Game.Load("Drive");
		lightningStrike sky = Game.Find<lightningStrike>();
		// A frequency of 1 for one frame and then 0 produces exactly one strike per pair of
		// assignments.
		sky.strikeFrequency = 1;
		Game.Frame();
		sky.strikeFrequency = 0;
		Light a = Game.Find<Light>();
		GameObject ag = a.gameObject;
		// A long delay keeps the first bolt alive while the second is timed; after 0.5 s its light
		// range has dropped to between 20 and 35.
		a.GetComponent<timedParticleDelete>().Delay = 100;
		Game.Run(0.5f);
		Assert.InRange(a.range, 20, 35);

		sky.strikeFrequency = 1;
		Game.Frame();
		sky.strikeFrequency = 0;
		// The second bolt is the only light that is not the first.
		GameObject b = ((Light[])Object.FindObjectsOfType(typeof(Light))).Single(l => l != a).gameObject;
		timedParticleDelete t = b.GetComponent<timedParticleDelete>();
		t.EmitStop = 0.05f;
		t.Delay = 0.15f;
		Game.Frame();
		Assert.True(b.transform.GetChild(0).particleEmitter.emit);
		Game.Run(0.06f);
		// Emission stops after EmitStop (0.05 s), and the whole bolt is destroyed after Delay
		// (0.15 s); Unity's == null reports destroyed objects.
		Assert.False(b.transform.GetChild(0).particleEmitter.emit);
		Game.Run(0.14f);
		Assert.True(b == null && ag != null);
		Game.Run(1.3f);
		Assert.True(ag == null);
	}

	[Fact]
	public void HelicopterLandsWhenLoweredAndClimbsAgain() {
		Game.Fresh();
		Game.Load("Drive");
		HelicopterController heli = Game.Find<HelicopterController>();
		heli_land land = Game.Find<heli_land>();
		// Starting 3 above ground so that holding Down reaches the pad within 3 s; landing is
		// detected by the rigidbody leaving kinematic mode.
		heli.transform.position = new Vector3(200, 3, 0);
		Assert.True(RunUntil(() => !heli.rigidbody.isKinematic, 3, () => Input.HoldKey(KeyCode.DownArrow)));
		Assert.True(land.hit);
		float y = heli.transform.position.y;
		Assert.InRange(y, 0.4f, 1);
		Hold(KeyCode.UpArrow, 1);
		// Climbing switches back to kinematic, clears the hit flag and gains more than 1 in height
		// within 1 s.
		Assert.True(heli.rigidbody.isKinematic && !land.hit);
		Assert.True(heli.transform.position.y > y + 1);
	}

	[Fact]
	public void EndingCutsceneShowsSubtitlesInOrderThenLoadsTheCabin() {
		Game.Fresh();
		Game.Load("Drive_Cutscene");
		var lines = new System.Collections.Generic.List<string>();
		float alpha = 0;
		// Records each label text once, in the order first shown, until the level changes or 80 s
		// pass.
		while(Application.loadedLevelName == "Drive_Cutscene" && Time.time < 80) {
			Game.Frame();
			foreach(GUIRecord r in GUI.frameControls)
				if(r.kind == "Label" && !lines.Contains(r.text)) lines.Add(r.text);
			alpha = Tex("black").alpha;
		}
		Assert.Equal("Shane Cooper Shane Wyatt Cooper Shane Wyatt Shane Wyatt Wyatt Shane Wyatt",
			string.Join(" ", lines.Select(l => l.Substring(0, l.IndexOf(':')))));
		Assert.StartsWith("Shane: Great...", lines[0]);
		Assert.Equal("LoadingScreen", Application.loadedLevelName);
		// The cutscene hands over to the loading screen between 72.5 s and 74 s, with the screen
		// almost fully black and COMMENT set.
		Assert.InRange(Time.time, 72.5f, 74);
		Assert.True(alpha > 0.95f);
		Assert.Equal("Cabin", PlayerPrefs.GetString("COMMENT"));
	}

	[Fact]
	public void WormSurfacesUnderThePlayerAttacksAndDies() {
		Game.Fresh();
		PlayerPrefs.SetInt("SINGLEPLAYER", 1);
		Game.Load("Arena");
		Assert.True(RunUntil(() => Game.Logged("[audio] worm_scream"), 3));
		PlayerMovement p = Game.Find<PlayerMovement>();
		tunneler_segment[] s = Game.Find<TunnelerScript>().Segments;
		Vector3 d = s[0].transform.position - p.transform.position;
		// The head surfaces within 2 units of the player measured on the ground plane only, so its
		// height does not count.
		Assert.True(new Vector2(d.x, d.z).magnitude < 2);
		Assert.True(RunUntil(() => p.Health < 100, 1));
		Assert.Equal(80, p.Health);
		Assert.True(Game.Shows("blood_splat"));
		Game.Run(1);
		for(int i = 1; i < 4; i++)
			Assert.InRange((s[i].transform.position - s[i - 1].transform.position).magnitude, 2.4f, 3);
		Assert.True(RunUntil(() => Game.Find<wormProjectile>() != null, 15));

		// Damage on a follower counts on the head; at 0 the worm dies.
		RotateCam cam = Game.Find<RotateCam>();
		Assert.InRange(cam.Distance, 18.8f, 19.2f);
		s[2].DealDamage(100, default(NetworkViewID));
		Assert.Equal(200, s[0].Health);
		Assert.Equal(300, s[2].Health);
		Assert.True(RunUntil(() => s[0].transform.position.y > 0, 10));
		GameObject head = s[0].gameObject;
		float y = head.transform.position.y;
		s[0].DealDamage(200, default(NetworkViewID));
		Game.Frame();
		// The head's death pulls the camera from about 19 in to 12 and spawns exactly one scrap.
		Assert.Equal(12, cam.Distance);
		Assert.Single(Named("Scrap(Clone)"));
		// On death the head swaps its live segment component for an enabled dead one, sinks more
		// than 1 within 0.5 s, and all segments are destroyed within another 2.6 s.
		Assert.True(head.GetComponent<tunneler_segment>() == null && head.GetComponent<DeadTunnelerSegment>().enabled);
		Game.Run(0.5f);
		Assert.True(head.transform.position.y < y - 1);
		Game.Run(2.6f);
		Assert.True(s.All(g => g.gameObject == null));

		// A custom scene whose ground is at 10: each surfacing starts 1 above that ground.
		Game.Fresh();
		PlayerPrefs.SetInt("SINGLEPLAYER", 1);
		Game.Load("Arena");
		Transform worm = Game.Find<TunnelerScript>().transform;
		worm.position = new Vector3(0, 10, 30);
		foreach(tunneler_segment g in Game.Find<TunnelerScript>().Segments) g.isCustomScene = true;
		Game.Frame();
		// The last argument compares to three decimal places.
		Assert.Equal(10.1f, worm.position.y, 3);
		Assert.True(RunUntil(() => Math.Abs(worm.position.y - 10.1f) > 0.01f, 5));
		Assert.Equal(11, worm.position.y, 3);
	}

	[Fact]
	public void WormHealthAndDamageScaleWithPlayersAndAliveTime() {
		foreach(bool timer in new[] { true, false }) {
			Game.Fresh();
			PlayerPrefs.SetInt("SINGLEPLAYER", 1);
			Game.Load("Arena");
			// The extra player instance is what adds the 0.5 multiplier.
			Object.Instantiate(Game.Find<PlayerSpawnScript>().PlayerPrefab);
			ObjectiveController o = Game.Find<ObjectiveController>();
			o.AliveTimer = 60;
			o.UseTimer = timer;
			Game.Frame();
			tunneler_segment head = Game.Find<TunnelerScript>().Segments[0];
			// (300 + 2 * 60 per minute) * (1 + 0.5 for the second player); damage 20 + 2 per minute.
			Assert.Equal(timer ? 630 : 450, head.Health);
			if(!timer) continue;
			PlayerMovement p = Game.Find<PlayerMovement>();
			Assert.True(RunUntil(() => p.Health < 100, 3));
			Assert.Equal(78, p.Health);
		}
	}

	static GameObject Spit(Vector3 at, Vector3 dir) { return NetObjMgr.Instantiate("WormSpit", at, Quaternion.LookRotation(dir)); }

	[Fact]
	public void SpitBurstsOnGroundOrPlayerAndOnlyTheServerDamages() {
		foreach(bool server in new[] { true, false }) {
			Game.Fresh();
			if(server) PlayerPrefs.SetInt("SINGLEPLAYER", 1);
			else {
				// This branch joins a listed host as a client, which is then confirmed through
				// Network.isClient.
				Game.Listed("Host");
				PlayerPrefs.SetString("IP", "127.0.0.1");
				PlayerPrefs.SetInt("PORT", 25001);
			}
			Game.Load("Arena");
			Assert.True(RunUntil(() => Game.Find<PlayerMovement>() != null, 0.1f));
			Assert.Equal(!server, Network.isClient);
			PlayerMovement p = Game.Find<PlayerMovement>();
			p.transform.position = new Vector3(50, 0, 50);
			// The spit starts 3 units in front of the player and flies straight at them.
			GameObject hit = Spit(new Vector3(50, 1, 47), Vector3.forward);
			Game.Run(0.3f);
			// Only the server applies the 15 damage, destroys the spit and spawns a splash; on the
			// client the spit stays and nothing splashes.
			Assert.Equal(server ? 85 : 100, p.Health);
			Assert.Equal(server, hit == null);
			Assert.Equal(server ? 1 : 0, Named("SpitSplash(Clone)").Length);
		}
		// Runs in the session left by the last, client, pass: a spit meeting the ground still
		// bursts; heading (0, -1, 1) from height 2, it lands about 2 along z.
		GameObject fall = Spit(new Vector3(20, 2, 0), new Vector3(0, -1, 1));
		Game.Run(0.1f);
		Assert.True(fall != null && fall.transform.position.y > 0);
		Game.Run(0.1f);
		Assert.True(fall == null);
		Transform splash = Named("SpitSplash(Clone)").Single();
		Assert.Equal(0, splash.position.y);
		Assert.InRange(splash.position.z, 1.5f, 2.5f);
	}

	[Fact]
	public void NearerDropZoneHoldsThePlayer() {
		Game.Fresh();
		PlayerPrefs.SetInt("SINGLEPLAYER", 1);
		Game.Load("Arena");
		Game.Frame();
		PlayerMovement p = Game.Find<PlayerMovement>();
		// Places the player, runs two 0.02 s frames so the zone triggers update, then reports the
		// held zone.
		Func<float, string> at = x => {
			p.transform.position = new Vector3(x, 0, 0);
			Game.Run(0.04f);
			return p.OnDrop ? p.OnDrop.name : "none";
		};
		Assert.Equal("DropZone6", at(4));
		Assert.Equal("DropZone6", at(7));    // in both: the farther zone does not take over
		Assert.Equal("DropZone9", at(8.5f)); // the nearer one does
		Assert.Equal("DropZone9", at(10.5f)); // leaving the other zone keeps it
		Assert.Equal("none", at(20));
	}

	[Fact]
	public void EffectsFlashDeletePulsateAndPlayARandomClip() {
		Game.Fresh();
		Game.Load("Arena");
		GameObject flash = Game.Find<volumeMuzzleFlash>().gameObject;
		Mesh mesh = flash.GetComponent<MeshFilter>().mesh;
		Game.Frame();
		// The flash's UV offset starts at 0.25 and has advanced to 0.75 or more by 0.3 s.
		Assert.Equal(0.25f, mesh.uv[0].y);
		Game.Run(0.3f);
		Assert.True(mesh.uv[0].y >= 0.75f);

		GameObject dust = NetObjMgr.Instantiate("Dust", Vector3.zero, Quaternion.identity);
		GameObject scrap = NetObjMgr.Instantiate("Scrap", Vector3.zero, Quaternion.identity);
		Game.Frame();
		AudioSource a = dust.GetComponent<AudioSource>();
		Assert.Contains(a.clip, dust.GetComponent<RandomizedAudioSource>().AudioClips);
		Assert.True(a.isPlaying && Game.Logged("[audio] " + a.clip.name));
		Func<float> red = () => scrap.renderer.material.color.r;
		Game.Run(0.5f);
		Assert.True(flash != null);
		// The scrap's red channel pulses: around half at 0.5 s, and rising again after 1.5 s,
		// while alpha stays 1.
		Assert.InRange(red(), 0.4f, 0.6f);
		Game.Run(1);
		Assert.True(flash == null);
		float r = red();
		Game.Frame();
		Assert.True(red() > r && r < 0.6f);
		Assert.Equal(1, scrap.renderer.material.color.a);
		Game.Run(1.3f);
		Assert.True(dust != null);
		Game.Run(0.3f);
		// The flash is removed between 0.5 and 1.5 s, and the dust between 2.8 and 3.1 s.
		Assert.True(dust == null);
	}
}
