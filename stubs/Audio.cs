// Stand-in for the game engine (UnityEngine): audio clips and sources; each sound started is logged.
using System.Globalization;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float playStarted;

		// Plays until Stop, or (not looping) until the clip's length has passed in scaled time.
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - playStarted < clip.length); } }

		public void Play() {
			if(clip == null) return;
			playing = true;
			playStarted = Time.time;
			Log(clip, volume);
		}

		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) {
			if(clip != null) Log(clip, volume);
		}

		static void Log(AudioClip clip, float volume) {
			EngineHost.Log(string.Format(CultureInfo.InvariantCulture, "[audio] {0} ({1:0.00})", clip.name, volume));
		}
	}
}
