/*
 * Destroys its object after timeToDie seconds and spins it to a random z angle at start. Every
 * timeBetweenFlashes seconds it shifts the mesh UVs to show another tile of a texture sheet with
 * randomizeTiles.x columns and randomizeTiles.y rows.
 */
using System;
using UnityEngine;

[Serializable]
public class volumeMuzzleFlash : MonoBehaviour {
	public volumeMuzzleFlash() {
		randomizeTiles = new Vector2(1f, 1f);
		timeToDie = 1f;
		timeBetweenFlashes = 0.1f;
		// Starting at 1 reaches the default 0.1 interval, so the first Update flashes at once.
		flashTimer = 1f;
	}

	public virtual void Start() {
		Destroy(gameObject, timeToDie);
		var angle = UnityEngine.Random.Range(0f, 360f);
		var rotation = transform.rotation;
		var euler = rotation.eulerAngles;
		euler.z = angle;
		rotation.eulerAngles = euler;
		transform.rotation = rotation;
	}

	public virtual void Update() {
		if(flashTimer >= timeBetweenFlashes) {
			var mesh = GetComponent<MeshFilter>().mesh;
			var uv = mesh.uv;
			// Moves u by a random number of the randomizeTiles.x columns.
			float r = UnityEngine.Random.Range(0, (int)randomizeTiles.x) / randomizeTiles.x;
			float rowStep = 1f / randomizeTiles.y;
			altDir = !altDir;
			for(var i = 0; i < uv.Length; i++) {
				// Shifts add to earlier ones because uv is read back from the mesh on each flash.
				uv[i].x = uv[i].x + r;
				uv[i].y = uv[i].y + rowStep;
			}
			mesh.uv = uv;
			flashTimer = 0f;
		}
		else
			flashTimer = flashTimer + Time.deltaTime;
	}

	public virtual void Main() {
	}

	public Vector2 randomizeTiles;

	public float timeToDie;

	public float timeBetweenFlashes;

	private bool altDir;

	private float deathTimer;

	private float flashTimer;
}
