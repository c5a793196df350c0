/*
 * Keeps the camera behind and above the target each LateUpdate, easing its yaw and height toward
 * the target's. Once a DriveSceneEndZone exists and isActivated is set, the camera stops following
 * and only turns to face the target.
 */
using System;
using UnityEngine;

[AddComponentMenu("Camera-Control/Smooth Follow")]
[Serializable]
public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public float distance;
    public float height;
    public float heightDamping;
    public float rotationDamping;
    DriveSceneEndZone driveEndZone;

    public SmoothFollow()
    {
        distance = 10f;
        height = 5f;
        heightDamping = 2f;
        rotationDamping = 3f;
    }

    public virtual void Start()
    {
        driveEndZone = (DriveSceneEndZone)UnityEngine.Object.FindObjectOfType(typeof(DriveSceneEndZone));
    }

    public virtual void LateUpdate()
    {
        if (!target)
        {
            return;
        }

        if (driveEndZone != null && DriveSceneEndZone.isActivated)
        {
            transform.LookAt(target);
            return;
        }

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;
        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;
        // Damping times deltaTime is the share of the gap closed per frame. With rotationDamping 3
        // at 60 fps, that is 0.05 of the angle difference each frame.
        currentRotationAngle = UnityEngine.Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
        currentHeight = UnityEngine.Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
        transform.position = target.position;
        // The offset uses only the eased yaw, so the target's pitch and roll never tilt it. The
        // height is then replaced by the eased value.
        transform.position = transform.position - currentRotation * Vector3.forward * distance;
        Vector3 position = transform.position;
        position.y = currentHeight;
        transform.position = position;
        transform.LookAt(target);
    }

    public virtual void Main()
    {
    }
}
