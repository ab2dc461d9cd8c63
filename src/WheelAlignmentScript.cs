using UnityEngine;
using System;
[Serializable]
public class WheelAlignmentScript : MonoBehaviour
{
	 public WheelCollider wheelCollider;
	 public Transform wheelModel;
	 float roll;

	 /// <summary>
	 /// Steers the model to the collider's angle and rolls it by the collider's rpm (6 degrees a
	 /// second for each rpm).
	 /// </summary>
	 public void Update()
	 {
		roll += wheelCollider.rpm * 6 * Time.deltaTime;
		wheelModel.localEulerAngles = new Vector3(roll, wheelCollider.steerAngle, 0);
	 }
}
