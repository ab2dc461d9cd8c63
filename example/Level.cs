/*
 * Builds one level's scene from plain GameObjects and runs it frame by frame as the engine would.
 * The constructor clears the static state a previous level left behind. It then wires the HUD
 * buttons, pickup, trailer, truck, hitch and parking space to one controlScript, and runs a first
 * Frame so the scripts start. Do turns a text command into a touch, a message or a button call,
 * then always runs a Frame; Status reads the outcome back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Prime31;

/// <summary>
/// A level as its scene would hold it (blank placeholders for the art), run as Unity runs it.
/// </summary>
public class Level
{
	public controlScript control;
	public DriveScript pickup, truck;
	public loadTruck loader;
	public TouchSteering steering;
	public GameObject trailer, ramp, hitch, attachPoint, parking, support, truckPlace, midPoint;
	public GameObject[] truckTriggers, corners;
	public Dictionary<string, Button> buttons = new Dictionary<string, Button>();
	/// <summary>
	/// Behaviours already given Awake and Start; behaviours added later are started at the next
	/// Frame.
	/// </summary>
	HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	public Level(string name)
	{
		// Substring(5) skips "level", so "level3" gives 3; a name without a number there throws.
		int n = int.Parse(name.Substring(5));
		// These are static, so without clearing them the previous level's objects and waiting
		// coroutines would keep running in this one.
		GameObject.all.Clear();
		MonoBehaviour.routines.Clear();
		Application.levelAsked = null;
		// Level n is build index n + 1, so level1 is index 2.
		Application.loadedLevel = n + 1;
		Application.loadedLevelName = name;
		Time.timeSinceLevelLoad = 0;

		var hud = new GameObject("hud");
		hud.AddComponent<Animation>().clip = new AnimationClip { length = 1 };
		control = hud.AddComponent<controlScript>();
		control.hudHolder = hud;
		Btn("btn_gas", true, "gasPedalDown", "gasPedalUp");
		Btn("btn_brake", true, "brakePedalDown", "brakePedalUp");
		Btn("btn_transmission", true, "transmissionControlClick");
		Btn("btn_pause", true, "pauseBtn");
		// Starts hidden; Do ignores a button whose image is disabled, so cameraBtn does nothing
		// until the image is shown.
		Btn("btn_camera", true, "cameraBtn").image.enabled = false;
		Btn("btn_resume", false, "pauseResumeBtn");
		Btn("btn_restart", false, "restartBtn");
		Btn("btn_main", false, "mainBtn");
		Btn("btn_next", false, "nextBtn");
		Btn("btn_skip", false, "skipBtn");
		Btn("btn_message", false, "closeMessage");
		control.reverseControl = new Sprite();
		control.timeText = new GameObject("timeText").AddComponent<Text>();
		steering = new GameObject("steeringWheel").AddComponent<TouchSteering>();
		// A 100 pixel drag from the press gives a turn of 100 / 200 = 0.5.
		steering.fullLockDrag = 200;

		pickup = Vehicle("pickup");
		pickup.gameObject.AddComponent<hitSomething>().guiController = control;
		// board sends all four to the loader; the tests show that three load nothing.
		truckTriggers = Colliders(pickup.gameObject, "truckTrigger");
		var pickupCamera = Cam("pickupCamera", pickup.transform, true);
		control.vehicle = pickup;
		control.FrontLeftWheel = pickup.FrontLeftWheel;
		control.FrontRightWheel = pickup.FrontRightWheel;
		control.mainCamera = pickupCamera.camera;

		trailer = new GameObject("trailer");
		loader = Child("loader", trailer).AddComponent<loadTruck>();
		loader.controlHandler = control;
		loader.cameraBtn = buttons["cameraBtn"];
		ramp = Child("ramp", trailer);
		ramp.AddComponent<Animation>();
		ramp.AddComponent<animHandler>().loadScript = loader;
		loader.trailerBack = ramp;
		loader.trailerWeelC = Child("wheelColliders", trailer, false);
		loader.trailerWheels = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Trailer wheel alignment stays off until loading; each wheel model is the wheel's own
			// transform.
			var alignment = (loader.trailerWheels[i] = Child("wheel", trailer)).AddComponent<trailerWheelAlignment>();
			alignment.enabled = false;
			alignment.wheelModel = alignment.transform;
			alignment.wheelCollider = Child("wheelCollider", loader.trailerWeelC).AddComponent<WheelCollider>();
		}
		loader.trailerCenterMass = Child("centerOfMass", trailer);
		loader.trailerCenterMass.transform.localPosition = new Vector3(0, -0.5f, 0);
		loader.trailerCamera = Cam("trailerCamera", trailer.transform, false);
		support = Child("support", trailer);
		truckPlace = Child("truckPlaceT", trailer);
		attachPoint = Colliders(trailer, "Trailer", 1)[0];
		corners = Colliders(trailer, "parkTrigger");
		control.mirrorsT = Child("mirrorsT", trailer, false).transform;

		truck = Vehicle("truck");
		// Running skips disabled behaviours, so the truck's DriveScript gets no Start or Update
		// while it stays disabled.
		truck.enabled = false;
		midPoint = Child("midPoint", truck.gameObject);
		var truckCamera = Cam("truckCamera", midPoint.transform, false);
		hitch = Child("hitch", truck.gameObject);
		hitch.AddComponent<AudioSource>().clip = new AudioClip();
		var attach = control.trailerScript = hitch.AddComponent<attachTrailer>();
		attach.trailerModel = trailer.transform;
		attach.support = support;
		attach.attachPointTrailer = attachPoint;
		attach.truckPlaceT = truckPlace;
		attach.midPoint = midPoint;
		attach.mainCam = truckCamera;
		control.headCamera = Cam("headCamera", midPoint.transform, false).camera;
		control.mirrors = Child("mirrors", truck.gameObject, false).transform;
		loader.truckMain = pickup.gameObject;
		loader.truckMainCamera = pickupCamera;
		loader.truck = truck.gameObject;
		loader.truckFl = truck.FrontLeftWheel;
		loader.truckFr = truck.FrontRightWheel;
		loader.truckCamera = truckCamera;
		loader.destroyObjects = truckTriggers;
		loader.destroyWheelsC = Wheels(pickup).Select(w => w.gameObject).ToArray();

		parking = new GameObject("parkingSpace");
		var space = control.parkingScript = parking.AddComponent<Parkingspace>();
		// Parking in level n asks for level n + 1 by name.
		space.nextLevelName = "level" + (n + 1);
		space.controlHandler = control;
		Frame();
	}

	static GameObject Child(string name, GameObject parent, bool active = true)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.SetActive(active);
		return child;
	}

	/// <summary>
	/// Tagged children with a Collider, since Enter sends that component and the scripts check its
	/// tag.
	/// </summary>
	static GameObject[] Colliders(GameObject parent, string tag, int count = 4)
	{
		var colliders = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			colliders[i] = Child(tag, parent);
			colliders[i].tag = tag;
			colliders[i].AddComponent<Collider>();
		}
		return colliders;
	}

	static GameObject Cam(string name, Transform target, bool active)
	{
		var camera = new GameObject(name);
		camera.AddComponent<Camera>();
		var rotation = camera.AddComponent<cameraRotation>();
		rotation.target = target;
		rotation.distance = rotation.min = 8;
		rotation.max = 10;
		camera.SetActive(active);
		return camera;
	}

	Button Btn(string name, bool controlButton, params string[] touches)
	{
		var button = new GameObject(name);
		if (controlButton) button.tag = "controlButton";
		button.AddComponent<Image>().sprite = new Sprite();
		var touched = button.AddComponent<Button>();
		foreach (var touch in touches) buttons[touch] = touched;
		return touched;
	}

	DriveScript Vehicle(string name)
	{
		var body = new GameObject(name);
		body.AddComponent<Rigidbody>();
		var drive = body.AddComponent<DriveScript>();
		// In gear 0, wheels at 500 rpm give an engine rpm of 500 × 4 = 2000 in the tests.
		drive.GearRatio = new float[] { 4, 3, 2 };
		drive.centerOfM = Child("centerOfMass", body).transform;
		drive.steeringInput = steering;
		drive.ingame = control;
		drive.FrontLeftWheel = Wheel(body);
		drive.FrontRightWheel = Wheel(body);
		drive.BackLeftWheel = Wheel(body);
		drive.BackRightWheel = Wheel(body);
		return drive;
	}

	static WheelCollider Wheel(GameObject body)
	{
		var alignment = Child("wheelCollider", body).AddComponent<WheelAlignmentScript>();
		alignment.wheelModel = Child("wheel", body).transform;
		return alignment.wheelCollider = alignment.gameObject.AddComponent<WheelCollider>();
	}

	static WheelCollider[] Wheels(DriveScript drive)
	{
		return new[] { drive.FrontLeftWheel, drive.FrontRightWheel, drive.BackLeftWheel, drive.BackRightWheel };
	}

	/// <summary>
	/// Copied to an array, so scripts added during a pass are first called in a later pass; only
	/// each object's own activeSelf is checked.
	/// </summary>
	IEnumerable<MonoBehaviour> Running()
	{
		return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToArray();
	}

	// One frame of 0.1 s at Time.timeScale.
	public void Frame()
	{
		// HashSet.Add is true only the first time, so each behaviour gets Awake then Start once,
		// both before the next behaviour's Awake.
		foreach (var behaviour in Running().Where(started.Add))
		{
			behaviour.Call("Awake");
			behaviour.Call("Start");
		}
		// At timeScale 0 the clock stops, so coroutines waiting on WaitForSeconds are not resumed.
		Time.deltaTime = 0.1f * Time.timeScale;
		Time.timeSinceLevelLoad += Time.deltaTime;
		foreach (var behaviour in Running()) behaviour.Call("Update");
		foreach (var routine in MonoBehaviour.routines.ToArray())
		{
			// Each waiting routine must have yielded a WaitForSeconds or the cast throws; one
			// yielded at clock 0.3 for 1 s waits until the clock reaches 1.3.
			if (((WaitForSeconds)routine.Current).due > Time.timeSinceLevelLoad) continue;
			if (!routine.MoveNext()) MonoBehaviour.routines.Remove(routine);
		}
		foreach (var behaviour in Running()) behaviour.Call("LateUpdate");
	}

	// One command, then a frame; false for a command that it does not know.
	public bool Do(string command)
	{
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Read with a dot whatever the machine's locale; a missing number is 0, and a malformed
		// one throws.
		float value = words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 0;
		var touch = new PointerEventData();
		switch (words.FirstOrDefault())
		{
			case "watch": Advertisement.result = ShowResult.Finished; break;
			// Alone it releases the wheel; "steer 100" presses at x = 0 and drags to 100.
			case "steer" when words.Length == 1: steering.OnPointerUp(touch); break;
			case "steer":
				steering.OnPointerDown(touch);
				touch.position.x = value;
				steering.OnDrag(touch);
				break;
			case "rpm": foreach (var wheel in Wheels(control.vehicle)) wheel.rpm = value; break;
			case "board": Enter(loader.gameObject, truckTriggers); break;
			case "ramp": ramp.SendMessage("animationState"); break;
			case "hitch": Enter(hitch, attachPoint); break;
			case "park": Enter(parking, corners); break;
			case "crash": control.vehicle.gameObject.SendMessage("OnCollisionEnter", new Collision()); break;
			// With the Frame after the switch this runs value × 10 frames: "wait 1" runs 9 here
			// plus 1, one second at timeScale 1.
			case "wait": for (int i = 1; i < value * 10; i++) Frame(); break;
			default:
				// A blank line or an unknown word returns false and runs no frame.
				if (words.Length == 0 || !buttons.TryGetValue(words[0], out var button)) return false;
				// A known button that is not interactable or has a hidden image is ignored, yet
				// the frame still runs.
				if (button.interactable && button.image.enabled) control.Call(words[0]);
				break;
		}
		Frame();
		return true;
	}

	static void Enter(GameObject trigger, params GameObject[] colliders)
	{
		foreach (var collider in colliders) trigger.SendMessage("OnTriggerEnter", collider.GetComponent<Collider>());
	}

	/// <summary>
	/// Reads the vehicle the controls currently hold, so after loading it shows the truck.
	/// </summary>
	public string Status()
	{
		var v = control.vehicle;
		return $"{Application.loadedLevelName} gear {v.CurrentGear} rpm {v.EngineRPM} torque {v.FrontLeftWheel.motorTorque} steer {v.FrontLeftWheel.steerAngle} "
			+ $"timeScale {Time.timeScale} hud {control.hudHolder.animation.playing} | {control.timeText.text} | ads {Advertisement.shown + AdMobAndroid.shown} "
			+ $"| scores {string.Join(",", Social.scores)} | achievements {string.Join(",", Social.achievements)}";
	}
}
