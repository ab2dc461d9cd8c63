/*
 * Passes every collision of its object to the controller's fireFailed.
 */
using UnityEngine;
using System;
[Serializable]
public class hitSomething : MonoBehaviour
{
	 public controlScript guiController;

	 void OnCollisionEnter(Collision collision)
	 {
		guiController.fireFailed();
	 }
}
