using UnityEngine;
using System;

[Serializable]
public class DeleteAfterOneShot : MonoBehaviour
{
	public float Delay;
	
	public override void Start()
	{
		// Delay is in seconds, counted from Start.
		Destroy(this.gameObject, Delay);
	}

	public override void Update()
	{
	}
	
	public override void Main()
	{
	}
}
