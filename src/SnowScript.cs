/*
 * Alternates a clear phase and a blizzard phase on a timer, in a loop. While clear, this object's
 * emitter and the fog emit, and the blizzard audio fades out and stops. After TimeForBlizzard
 * seconds, the storm emitter takes over and the audio plays and fades in for BlizzardDuration
 * seconds.
 */
using UnityEngine;

public class SnowScript : MonoBehaviour {
    public AudioSource BlizzardAudio;
    public GameObject SnowStorm;
    public GameObject SnowFog;
    public float TimeForBlizzard = 60f;
    public float BlizzardDuration = 60f;
    private float BlizzardTimer;
    private float BlizzardDurationTimer;
    private ParticleEmitter thisEmitter;

    void Start() {
        if (BlizzardAudio) {
            BlizzardAudio.Stop();
            BlizzardAudio.volume = 0f;
        }
        thisEmitter = GetComponent<ParticleEmitter>();
        SnowStorm.particleEmitter.emit = false;
        SnowFog.particleEmitter.emit = true;
    }

    void Update() {
        // With the default values, each cycle is about 60 seconds clear and then 60 seconds of
        // storm.
        if (BlizzardTimer > TimeForBlizzard) {
            if (BlizzardDurationTimer > BlizzardDuration) {
                thisEmitter.emit = true;
                SnowFog.particleEmitter.emit = true;
                SnowStorm.particleEmitter.emit = false;
                // Zeroing BlizzardTimer sends the next frame to the clear branch, which also
                // resets BlizzardDurationTimer.
                BlizzardTimer = 0f;
            } else {
                thisEmitter.emit = false;
                SnowFog.particleEmitter.emit = false;
                SnowStorm.particleEmitter.emit = true;
                BlizzardDurationTimer += Time.deltaTime;
                if (!BlizzardAudio.isPlaying) {
                    BlizzardAudio.Play();
                }
                if (BlizzardAudio.volume < 1.0f) {
                    // At 1.5 per second, volume goes from 0 to full in about two thirds of a
                    // second.
                    BlizzardAudio.volume += 1.5f * Time.deltaTime;
                } else {
                    BlizzardAudio.volume = 1.0f;
                }
            }
        } else {
            BlizzardTimer += Time.deltaTime;
            BlizzardDurationTimer = 0f;
            if (BlizzardAudio.volume > 0.0f) {
                BlizzardAudio.volume -= 1.5f * Time.deltaTime;
            } else {
                BlizzardAudio.volume = 0f;
                BlizzardAudio.Stop();
            }
        }
    }
}
