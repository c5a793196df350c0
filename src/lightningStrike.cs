/*
 * Spawns random lightning bolts around the scene and plays thunder for them. Each physics step,
 * FixedUpdate rolls against strikeFrequency and, on a hit, rolls against hitRatio to pick one of
 * two paths. The rarer path runs a coroutine that spawns the sparks prefab and plays two clips
 * after a delay. The other path spawns one of three sparkless prefabs and plays one clip at once.
 * Both paths place bolts at random points inside the per-axis ranges, write the shared dist and
 * soundseconddelaymr fields, and play every clip at this object's position, not the bolt's.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class lightningStrike : MonoBehaviour
{
	public GameObject lightningstrikewithsparks;

	public GameObject lightningstrikewithoutsparks1;

	public GameObject lightningstrikewithoutsparks2;

	public GameObject lightningstrikewithoutsparks3;

	/// <summary>
	/// Each axis is sampled with Random.Range(negative, positive), so each pair sets that axis's
	/// spawn range in world units.
	/// </summary>
	public float positivexvectorrandomizer = 100f;

	public float negativexvectorrandomizer = -100f;

	/// <summary>
	/// With both y values at 1 the range collapses, so every bolt spawns at height 1 unless these
	/// are changed.
	/// </summary>
	public float positiveyvectorrandomizer = 1f;

	public float negativeyvectorrandomizer = 1f;

	public float positivezvectorrandomizer = 100f;

	public float negativezvectorrandomizer = -100f;

	/// <summary>
	/// Chance per FixedUpdate call, so strike rate scales with the fixed timestep: 0.002 at 50
	/// steps per second gives about one strike every 10 seconds.
	/// </summary>
	public float strikeFrequency = 0.002f;

	/// <summary>
	/// Share of strikes that take the coroutine path with sparks and delayed sound; 0.1 means about
	/// one strike in ten.
	/// </summary>
	public float hitRatio = 0.1f;

	public AudioClip lightningStrike1;

	public AudioClip lightningStrike2;

	public AudioClip lightningStrike3;

	public AudioClip lightningHIT;

	public float sounddistancemultiplier = 0.001f;

	public float soundseconddelayminimum = 2f;

	/// <summary>
	/// Scales only the random part of the delay, so the total wait can exceed this by the minimum
	/// plus the distance term.
	/// </summary>
	public float soundseconddelaymaximum = 10f;

	private float soundseconddelaymr;

	private float dist;

	/// <summary>
	/// Must be run through StartCoroutine, since the waits between spawning and sound depend on
	/// yield.
	/// </summary>
	public virtual IEnumerator lightningStrikeCarriedExplosion()
	{
		Vector3 position = new Vector3(UnityEngine.Random.Range(negativexvectorrandomizer, positivexvectorrandomizer), UnityEngine.Random.Range(negativeyvectorrandomizer, positiveyvectorrandomizer), UnityEngine.Random.Range(negativezvectorrandomizer, positivezvectorrandomizer));
		GameObject bolt = (GameObject)UnityEngine.Object.Instantiate(lightningstrikewithsparks, position, Quaternion.identity);
		if (UnityEngine.Random.value < 0.5f)
		{
			soundseconddelaymr = 0f;
			dist = Vector3.Distance(base.transform.position, bolt.transform.position);
			// Worked example with the defaults: a random value of 0.5 and a bolt 200 units away
			// give 10 * 0.5 + 200 * 0.001 = 5.2.
			soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
			// Adds the fixed minimum, so the example waits 5.2 + 2 = 7.2 seconds before the hit
			// sound.
			yield return new WaitForSeconds(soundseconddelaymr + soundseconddelayminimum);
			AudioSource.PlayClipAtPoint(lightningHIT, base.transform.position);
			// Short gap so the second clip follows the hit clip instead of starting with it.
			yield return new WaitForSeconds(0.2f);
			AudioSource.PlayClipAtPoint(lightningStrike3, base.transform.position);
		}
		else
		{
			soundseconddelaymr = 0f;
			dist = Vector3.Distance(base.transform.position, bolt.transform.position);
			soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
			yield return new WaitForSeconds(soundseconddelaymr + soundseconddelayminimum);
			AudioSource.PlayClipAtPoint(lightningHIT, base.transform.position);
			yield return new WaitForSeconds(0.2f);
			AudioSource.PlayClipAtPoint(lightningStrike1, base.transform.position);
		}
	}

	public virtual void lightningStrikeWithout()
	{
		// Picks the first prefab with chance 0.5 and the second and third with 0.25 each, as the
		// later test only runs when this one fails.
		if (UnityEngine.Random.value < 0.5f)
		{
			Vector3 position = new Vector3(UnityEngine.Random.Range(negativexvectorrandomizer, positivexvectorrandomizer), UnityEngine.Random.Range(negativeyvectorrandomizer, positiveyvectorrandomizer), UnityEngine.Random.Range(negativezvectorrandomizer, positivezvectorrandomizer));
			GameObject bolt = (GameObject)UnityEngine.Object.Instantiate(lightningstrikewithoutsparks1, position, Quaternion.identity);
			// Each prefab then gets one of two clips, 50/50, played without any wait.
			if (UnityEngine.Random.value < 0.5f)
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike1, base.transform.position);
			}
			else
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike2, base.transform.position);
			}
		}
		else if (UnityEngine.Random.value < 0.5f)
		{
			Vector3 position = new Vector3(UnityEngine.Random.Range(negativexvectorrandomizer, positivexvectorrandomizer), UnityEngine.Random.Range(negativeyvectorrandomizer, positiveyvectorrandomizer), UnityEngine.Random.Range(negativezvectorrandomizer, positivezvectorrandomizer));
			GameObject bolt = (GameObject)UnityEngine.Object.Instantiate(lightningstrikewithoutsparks2, position, Quaternion.identity);
			if (UnityEngine.Random.value < 0.5f)
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike3, base.transform.position);
			}
			else
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike2, base.transform.position);
			}
		}
		else
		{
			Vector3 position = new Vector3(UnityEngine.Random.Range(negativexvectorrandomizer, positivexvectorrandomizer), UnityEngine.Random.Range(negativeyvectorrandomizer, positiveyvectorrandomizer), UnityEngine.Random.Range(negativezvectorrandomizer, positivezvectorrandomizer));
			GameObject bolt = (GameObject)UnityEngine.Object.Instantiate(lightningstrikewithoutsparks3, position, Quaternion.identity);
			if (UnityEngine.Random.value < 0.5f)
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike3, base.transform.position);
			}
			else
			{
				soundseconddelaymr = 0f;
				dist = Vector3.Distance(base.transform.position, bolt.transform.position);
				soundseconddelaymr = soundseconddelaymaximum * UnityEngine.Random.value + dist * sounddistancemultiplier;
				AudioSource.PlayClipAtPoint(lightningStrike2, base.transform.position);
			}
		}
	}

	public virtual void FixedUpdate()
	{
		if (UnityEngine.Random.value < strikeFrequency)
		{
			// Values at or above hitRatio take the sparkless path, so hitRatio 0 never starts the
			// coroutine and 1 always does.
			if (UnityEngine.Random.value >= hitRatio)
			{
				lightningStrikeWithout();
			}
			else
			{
				StartCoroutine(lightningStrikeCarriedExplosion());
			}
		}
	}
}
