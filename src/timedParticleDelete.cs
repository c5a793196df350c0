/*
 * Each frame, destroys its object once Timer passes Delay, and after Timer2 passes EmitStop turns
 * off emission on every direct child that has a particle emitter.
 */
using System;
using UnityEngine;

[Serializable]
public class timedParticleDelete : MonoBehaviour {
	public virtual void Start() {
	}

	public virtual void Update() {
		if(Timer > Delay)
			Destroy(gameObject);
		else
			Timer += Time.deltaTime;
		if(Timer2 > EmitStop) {
			for(var a = 0; a < transform.childCount; a++) {
				if(transform.GetChild(a).particleEmitter)
					transform.GetChild(a).particleEmitter.emit = false;
			}
		}
		else
			Timer2 += Time.deltaTime;
	}

	public virtual void Reset() {
		// Both timers are set past their limits, so the next Update destroys the object and stops
		// emission.
		Timer = Delay + 1;
		Timer2 = EmitStop + 1;
	}

	public virtual void Main() {
	}

	public timedParticleDelete() {
	}

	public float EmitStop;

	public float Delay;

	private float Timer;

	private float Timer2;
}
