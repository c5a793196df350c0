using UnityEngine;

// A dead worm segment (disabled until Activate): sinks below the ground and is removed.
public class DeadTunnelerSegment : MonoBehaviour {

	public float fallSpeed = 4f;
	public float lifeTime = 3f;

	float floorY;
	bool customScene;

	public void Activate(float zeroY, bool isHead, bool isCustomScene) {
		// Three units below the ground line counts as underground.
		floorY = zeroY - 3;
		customScene = isCustomScene;
		Destroy(gameObject, lifeTime);
	}

	void Update() {
		Vector3 pos = transform.position;
		if(pos.y > floorY) {
			pos.y = Mathf.Max(pos.y - fallSpeed * Time.deltaTime, floorY);
			transform.position = pos;
		}
	}

	// Gives the camera back the distance it had before the worm came (no camera in a custom scene).
	public void RevertToCamDist(float dist) {
		RotateCam cam = (RotateCam)FindObjectOfType(typeof(RotateCam));
		if(cam && !customScene)
			cam.Distance = dist;
	}
}
