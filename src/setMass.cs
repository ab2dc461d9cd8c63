/*
 * At Start, copies a transform's local position into the Rigidbody's centre of mass.
 */
using UnityEngine;
using System;
[Serializable]
public class setMass : MonoBehaviour
{
	 public Transform centerOfMass;

	 void Start()
	 {
		GetComponent<Rigidbody>().centerOfMass = centerOfMass.localPosition;
	 }
}
