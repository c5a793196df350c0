/*
 * Pulses the renderer's material colour between dark and light: each frame r, g and b all drop
 * together until red falls below zero, then all rise until red passes one, and the cycle repeats.
 */
using System;
using UnityEngine;

[Serializable]
public class PulsateAlpha : MonoBehaviour
{
    public float fadeLerpConstant;
    bool goDown;

    public PulsateAlpha()
    {
        fadeLerpConstant = 8f;
        goDown = true;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (goDown)
        {
            Color color = this.renderer.material.color;
            color.r -= fadeLerpConstant * Time.deltaTime;
            color.g -= fadeLerpConstant * Time.deltaTime;
            color.b -= fadeLerpConstant * Time.deltaTime;
            this.renderer.material.color = color;
            // Only red is tested. At 8 per second and 60 frames per second, each step is about
            // 0.133, so a sweep from 1 goes below 0 on the eighth frame.
            if (this.renderer.material.color.r < 0f)
            {
                goDown = false;
            }
        }
        else
        {
            Color color = this.renderer.material.color;
            color.r += fadeLerpConstant * Time.deltaTime;
            color.g += fadeLerpConstant * Time.deltaTime;
            color.b += fadeLerpConstant * Time.deltaTime;
            this.renderer.material.color = color;
            if (this.renderer.material.color.r > 1f)
            {
                goDown = true;
            }
        }
    }

    public virtual void Main()
    {
    }
}
