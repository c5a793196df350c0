using System;
using UnityEngine;

// The player's car: Vertical is throttle, Horizontal steers; moves its Rigidbody along its forward.
[Serializable]
public class Car : MonoBehaviour
{
	public float topSpeed = 10f;

	public float acceleration = 10f;

	// Degrees per second at full steer.
	public float turnRate = 90f;

	public virtual void FixedUpdate()
	{
		float throttle = Input.GetAxis("Vertical");
		float steer = Input.GetAxis("Horizontal");
		float speed = Vector3.Dot(rigidbody.velocity, transform.forward);
		if (throttle != 0f) {
			speed += throttle * acceleration * Time.deltaTime;
		} else {
			// Rolls to a stop without throttle.
			speed -= Mathf.Clamp(speed, -acceleration * Time.deltaTime, acceleration * Time.deltaTime);
		}
		speed = Mathf.Clamp(speed, -topSpeed, topSpeed);
		if (speed != 0f) {
			// Reversing turns the other way, as a car does.
			transform.Rotate(0f, steer * turnRate * Time.deltaTime * Mathf.Sign(speed), 0f);
		}
		rigidbody.velocity = transform.forward * speed;
	}
}
