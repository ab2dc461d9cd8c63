using UnityEngine;
using System;
[Serializable]
public class cameraRotation : MonoBehaviour
{
	 public Transform target;
	 public float distance;
	 public float min;
	 public float max;

	 /// <summary>
	 /// Runs after the vehicles have moved: the camera stands distance behind the target, along its
	 /// heading.
	 /// </summary>
	 void LateUpdate()
	 {
		distance = Mathf.Clamp(distance, min, max);
		float heading = target.eulerAngles.y * Mathf.Deg2Rad;
		transform.position = target.position - new Vector3(Mathf.Sin(heading), 0, Mathf.Cos(heading)) * distance;
	 }
}
