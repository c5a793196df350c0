/*
 * Destroys its game object Delay seconds after Start; Update and Main do nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class DeleteAfterOneShot : MonoBehaviour
{
	public float Delay;
	
	public virtual void Start()
	{
		Destroy(this.gameObject, Delay);
	}

	public virtual void Update()
	{
	}
	
	public virtual void Main()
	{
	}
}
