using System;
using UnityEngine;

// The helicopter model's landing sensor: hit is set when its collider touches something;
// HelicopterController clears it when climbing.
[Serializable]
public class heli_land : MonoBehaviour
{
	public bool hit;

	public virtual void OnCollisionEnter()
	{
		hit = true;
	}
}
