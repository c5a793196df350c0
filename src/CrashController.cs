/*
 * Turns each collision into a crash sound whose loudness depends on impact speed and angle. Main
 * looks up the SoundController on the root object and the Car on this object.
 */
using System;
using UnityEngine;

[Serializable]
public class CrashController : MonoBehaviour
{
	public SoundController sound;

	private Car car;

	public virtual void OnCollisionEnter(Collision collInfo)
	{
		if (enabled && collInfo.contacts.Length > 0) {
			float strength = Mathf.Clamp01(collInfo.relativeVelocity.magnitude * 0.08f);
			strength *= Mathf.Clamp01(0.3f + Mathf.Abs(Vector3.Dot(collInfo.relativeVelocity.normalized, collInfo.contacts[0].normal)));
			// The result is remapped into 0.5–1. For example, at speed 10 head-on: 0.8 ×
			// Clamp01(1.3) = 0.8, then 0.9.
			strength = strength * 0.5f + 0.5f;

			StartCoroutine(sound.Crash(strength));
		}
	}

	public virtual void Main()
	{
		sound = (SoundController) transform.root.GetComponent(typeof(SoundController));
		car = (Car) transform.GetComponent(typeof(Car));
	}
}
