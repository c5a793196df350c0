using System;
using UnityEngine;

/// <summary>
/// Slowly destroy the light.
/// </summary>
[Serializable]
public class fadeOutLight : MonoBehaviour
{
	public int afterlightstartRange;

	public float fadeRate;

	public fadeOutLight()
	{
		afterlightstartRange = 41;
		fadeRate = 0.03f;
	}

	/// <summary>
	/// Decrease the range of the light over time.
	/// </summary>
	public virtual System.Collections.IEnumerator Start()
	{
		// With defaults, 41 steps lower the range from 40 to 0, taking roughly 1.23 seconds at
		// 0.03 seconds each.
		while (this.afterlightstartRange >= 1)
		{
			this.afterlightstartRange--;
			this.light.range = this.afterlightstartRange;
			yield return new WaitForSeconds(this.fadeRate);
		}
		UnityEngine.Object.Destroy(this.gameObject, 0.1f);
	}
	public virtual void Main() { }
}
