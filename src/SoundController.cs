using System;
using System.Collections;
using UnityEngine;

// The car's sounds: the crash clip, and the looping sound the sound zones fade in and out.
[Serializable]
public class SoundController : MonoBehaviour
{
	public AudioClip crashClip;

	public AudioSource zoneSound;

	// Counts fades started; an older fade stops when a newer one begins.
	private int fades;

	public IEnumerator Crash(float strength)
	{
		AudioSource.PlayClipAtPoint(crashClip, transform.position, strength);
		yield break;
	}

	// Fades zoneSound to 1 (on, started at 0 if silent) or to 0 and stopped (off) over fadeTime seconds.
	public IEnumerator ControlSound(bool on, float fadeTime)
	{
		int fade = ++fades;
		if (on && !zoneSound.isPlaying) {
			zoneSound.volume = 0f;
			zoneSound.Play();
		}
		float from = zoneSound.volume;
		float to = on ? 1f : 0f;
		for (float t = 0f; t < fadeTime; t += Time.deltaTime) {
			zoneSound.volume = Mathf.Lerp(from, to, t / fadeTime);
			yield return null;
			if (fade != fades) {
				yield break;
			}
		}
		zoneSound.volume = to;
		if (!on) {
			zoneSound.Stop();
		}
	}
}
