/*
 * Runs the loading of a truck onto a trailer and sits on a child of the trailer. Trigger events
 * count truckTrigger colliders inside; at four, truckLoaded is set and Update, once, switches
 * cameras, plays the trailer's backAnim, points controlHandler at the loaded truck, and strips the
 * old truck's driving and physics components before parenting it to the trailer. finish, reachable
 * through animHandler, then gives the trailer a Rigidbody, hitSomething and setMass, enables the
 * truck's DriveScript and removes this component.
 */
using UnityEngine;
using System;
[Serializable]
public class loadTruck : MonoBehaviour
{
	 int truckTriggerCount;

	 public controlScript controlHandler;
	
	 public UnityEngine.UI.Button cameraBtn;

	//trailer
	 GameObject trailerMain;
	 public GameObject trailerBack;
	 public GameObject[] trailerWheels;
	 public GameObject trailerWeelC;
	 public GameObject trailerCamera;
	 public GameObject trailerCenterMass;

	 Rigidbody trailerRigid;
	 hitSomething trailerHit;
	 setMass trailerMass;


	//truck

	 public GameObject truckMain;
	 public GameObject truckMainCamera;
	
	 public GameObject truck;

	 public WheelCollider truckFl;
	 public WheelCollider truckFr;

	 public GameObject truckCamera;

	 public bool truckLoaded;
	 /// <summary>
	 /// Keeps Update's loading block to a single run.
	 /// </summary>
	 bool isLoading;

	 public GameObject[] destroyObjects;
	 public GameObject[] destroyWheelsC;

	 public void Start()
	 {
		trailerMain = transform.parent.gameObject;
	 }
	
	 public  void OnTriggerEnter(Collider coll)

	 {
	  	 if(coll.tag=="truckTrigger")
		 {
			truckTriggerCount++;

			
			// Set only as the count reaches exactly 4 and never cleared, so leaving triggers
			// afterwards does not undo the load.
			if(truckTriggerCount == 4) truckLoaded = true;
		 }
	 }
	
	 public  void OnTriggerExit(Collider coll)

	 {
		 if(coll.tag=="truckTrigger")
		 {
		 	truckTriggerCount--;

		 }
	 }

	 public  void Update()
	 {
		 if(truckLoaded && !isLoading)
		 {
			 truckMainCamera.SetActive(false);
			 trailerCamera.SetActive(true);

			 trailerBack.animation.Play("backAnim");

			// Redirects the pedal, brake and camera controls to the loaded truck; its DriveScript
			// is enabled in finish.
			controlHandler.vehicle = truck.GetComponent<DriveScript>();
			controlHandler.FrontLeftWheel = truckFl;
			controlHandler.FrontRightWheel = truckFr;
			controlHandler.mainCamera = truckCamera.camera;

			for(int i =0; i < destroyWheelsC.Length; i++)
			{
				Destroy(destroyWheelsC[i].GetComponent<WheelAlignmentScript>());
			}

			for(int i = 0; i < destroyObjects.Length; i++)
			{
				Destroy(destroyObjects[i]);
			}

			Destroy(truckMain.GetComponent<DriveScript>());
			Destroy(truckMain.GetComponent<hitSomething>());
			Destroy(truckMain.GetComponent<Rigidbody>());

			// Without its Rigidbody, truckMain is carried by the trailer's transform instead of
			// simulating on its own.
			truckMain.transform.parent = transform.parent;
			
			isLoading = true;
		 }
	 }

	 public void finish()
	 {
		trailerCamera.SetActive(false);
		truckCamera.SetActive(true);

		cameraBtn.image.enabled = true;

		trailerRigid = trailerMain.AddComponent<Rigidbody>();
		trailerWeelC.SetActive(true);

		trailerRigid.mass = 1000;

		trailerHit = trailerMain.AddComponent<hitSomething>();
		trailerHit.guiController = controlHandler;

		trailerMass = trailerMain.AddComponent<setMass>();
		trailerMass.centerOfMass = trailerCenterMass.transform;

		for(int i =0; i < trailerWheels.Length; i++)
		{
			trailerWheels[i].GetComponent<trailerWheelAlignment>().enabled = true;
		}

		truck.GetComponent<DriveScript>().enabled = true;

		// Removing this component stops its Update and trigger counting.
		Destroy(gameObject.GetComponent<loadTruck>());
	 }
	
}
