/*
 * On the first trigger contact with a Trailer-tagged collider, joins this object to trailerModel's
 * rigidbody with a new CharacterJoint, hides support and truckPlaceT, plays the attach sound,
 * moves midPoint 5.5 units back and widens the camera range. As a coroutine, it then waits one
 * second and removes the AudioSource.
 */
using UnityEngine;
using System.Collections;
using System;
[Serializable]
public class attachTrailer : MonoBehaviour
{
	 CharacterJoint trailerJoint;
	 public Transform trailerModel;
	 public bool isAttached;
	 public GameObject support;
	 public GameObject attachPointTrailer;
	 public GameObject truckPlaceT;
	 public GameObject midPoint;
	 public GameObject mainCam;
	
	 public  IEnumerator OnTriggerEnter(Collider other)
	 {
		if(other.tag=="Trailer" && !isAttached)
		{
			// Set first so later trigger entries add no second joint.
			isAttached = true;
			support.SetActive(false);
			truckPlaceT.SetActive(false);
	
			trailerJoint=(CharacterJoint)gameObject.AddComponent(typeof(CharacterJoint));
			trailerJoint.connectedBody = trailerModel.GetComponent<Rigidbody>();
			trailerJoint.connectedAnchor = attachPointTrailer.transform.position;

			GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip, 1.0f);

			midPoint.transform.localPosition = new Vector3(midPoint.transform.localPosition.x, midPoint.transform.localPosition.y, midPoint.transform.localPosition.z - 5.5f);
			
			mainCam.GetComponent<cameraRotation>().distance = 15;
			mainCam.GetComponent<cameraRotation>().min = 15;
			mainCam.GetComponent<cameraRotation>().max = 17;

			yield return new WaitForSeconds(1);

			Destroy(GetComponent<AudioSource>());
		}
	 }
}
