using UnityEngine;
using System;
[Serializable]
public class Parkingspace : MonoBehaviour
{
	 public string nextLevelName;
	 public controlScript controlHandler;
	 /// <summary>
	 /// Counts parkTrigger colliders currently inside; 4 means the rig is parked.
	 /// </summary>
	 int parkTriggerCount;

	 void OnTriggerEnter(Collider coll)
	 {
		if(coll.tag=="parkTrigger")
		{
			parkTriggerCount++;
			if(parkTriggerCount == 4) controlHandler.fireDone();
		}
	 }
	 void OnTriggerExit(Collider coll)
	 {
		if(coll.tag=="parkTrigger") parkTriggerCount--;
	 }
}
