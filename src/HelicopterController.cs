/*
 * Steers a helicopter each physics step from the cursor's offset from screen centre and the
 * Horizontal and Vertical axes. Yaw, forward, side and altitude rates are each smoothed as a blend
 * of their previous value and new input, then applied as local rotation or translation. Climbing
 * clears the model's heli_land "hit" flag and makes the rigidbody kinematic. When not climbing and
 * that flag is set, physics resumes and the drift rates are zeroed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

//makeshift altitude control
[Serializable]
public class HelicopterController : MonoBehaviour
{
	private float mousex;

	private float mousey;

	public GameObject heliModel;

	public float bankMaxF;

	public float bankMaxS;

	public float topSpeed;

	private float rot;

	private float forw;

	private float alti;

	private float side;

	public HelicopterController()
	{
		this.bankMaxF = 20f;
		this.bankMaxS = 45f;
		this.topSpeed = 10f;
	}

	public virtual void Start()
	{
		this.heliModel.GetComponent("heli_land");
	}

	public virtual void FixedUpdate()
	{
		// Maps the cursor to -1..1 about screen centre; width 800 and cursor x 600 give
		// (600-400)/400 = 0.5.
		this.mousex = (Input.mousePosition.x - Screen.width / 2) / (Screen.width / 2);
		this.mousex = Mathf.Clamp(this.mousex, -1f, 1f);
		this.mousey = (Input.mousePosition.y - Screen.height / 2) / (Screen.height / 2);
		this.mousey = Mathf.Clamp(this.mousey, -1f, 1f);
		// Keeps 90% of the old yaw rate and adds 10% of input, so a held 0.5 gives 0.05 after one
		// step.
		this.rot = this.rot * 0.9f + this.mousex * 0.1f;
		this.transform.Rotate(0f, this.rot, 0f);
		this.forw = this.forw * 0.998f + this.mousey * 0.002f;
		this.transform.Translate(0f, 0f, this.forw * (this.topSpeed * 0.05f));
		float sideInput = Input.GetAxis("Horizontal") * 0.4f;
		this.side = this.side * 0.995f + sideInput * 0.005f;
		this.transform.Translate(this.side, 0f, 0f);
		float vertical = Input.GetAxis("Vertical");
		float climb = 0f;
		if (vertical > 0f)
		{
			climb = 0.5f * Input.GetAxis("Vertical");
			RuntimeServices.SetProperty(this.heliModel.GetComponent("heli_land"), "hit", false);
			this.rigidbody.isKinematic = true;
		}
		else
		{
			if (RuntimeServices.ToBool(UnityRuntimeServices.GetProperty(this.heliModel.GetComponent("heli_land"), "hit")))
			{
				this.rigidbody.isKinematic = false;
				this.forw = 0f;
				this.side = 0f;
				this.alti = 0f;
			}
			else
			{
				climb = vertical < 0f ? 0.5f * vertical : 0f;
			}
		}
		// Forward speed scales the climb: climb 0.5 at forw 0.2 feeds 0.6 into the blend.
		this.alti = this.alti * 0.995f + (climb + this.forw * climb) * 0.005f;
		this.transform.Translate(0f, this.alti, 0f);
	}

	public virtual float Interpolate(object from, object to, object factor)
	{
		return Mathf.LerpAngle(System.Convert.ToSingle(from), System.Convert.ToSingle(to), System.Convert.ToSingle(RuntimeServices.InvokeBinaryOperator("op_Multiply", factor, Time.deltaTime)));
	}
}
