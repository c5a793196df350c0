/*
 * When a collider enters this object's trigger, runs ControlSound(true, fadeTime) on the
 * SoundController found at start. On exit it runs ControlSound(false, fadeTime). Both coroutines
 * run on this component.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundToggler : MonoBehaviour
{
    public float fadeTime;
    SoundController soundScript;

    public SoundToggler()
    {
        fadeTime = 1f;
    }

    public virtual void Start()
    {
        soundScript = (SoundController)UnityEngine.Object.FindObjectOfType(typeof(SoundController));
    }

    public virtual void OnTriggerEnter()
    {
        StartCoroutine(soundScript.ControlSound(true, fadeTime));
    }

    public virtual void OnTriggerExit()
    {
        StartCoroutine(soundScript.ControlSound(false, fadeTime));
    }

    public virtual void Main()
    {
    }
}
