/*
 * On start, picks one clip at random from AudioClips, assigns it to Audio and plays it. Nothing
 * happens if Audio is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class RandomizedAudioSource : MonoBehaviour
{
    public AudioSource Audio;
    public AudioClip[] AudioClips;

    public RandomizedAudioSource()
    {
    }

    public virtual void Start()
    {
        if (Audio)
        {
            Audio.clip = AudioClips[UnityEngine.Random.Range(0, AudioClips.Length)];
            Audio.Play();
        }
    }

    public virtual void Update()
    {
    }

    public virtual void Main()
    {
    }
}
