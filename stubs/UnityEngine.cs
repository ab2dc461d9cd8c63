// Stand-in for the UnityEngine API (with its UI and EventSystems parts): Unity, the host, is not
// rebuilt. Only the members that the game's scripts and example/ call, kept plain; example/ does
// the host's part (builds the scene, runs frames, moves the clock, resumes coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public static void Destroy(Object obj)
		{
			// Removes at once, and a destroyed GameObject's children stay in all; Unity destroys
			// at the end of the frame and takes the children with it.
			if (obj is Component component) component.gameObject.components.Remove(component);
			if (obj is GameObject gameObject) GameObject.all.Remove(gameObject);
		}
	}

	public class GameObject : Object
	{
		public static List<GameObject> all = new List<GameObject>();
		public List<Component> components = new List<Component>();
		public string name;
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		public static GameObject Find(string name)
		{
			return all.Find(g => g.activeSelf && g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// Inactive objects are found too here; Unity returns only active ones.
			return all.FindAll(g => g.tag == tag).ToArray();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)components.Find(c => c is T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (var component in components.ToArray())
			{
				// A message no component handles is silently dropped here; Unity's default logs an
				// error for it.
				if (component is MonoBehaviour behaviour) behaviour.Call(methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// The coroutines that wait, each on the WaitForSeconds it yielded; the host resumes them.
		public static List<IEnumerator> routines = new List<IEnumerator>();

		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) routines.Add(routine);
		}

		// How the host and SendMessage reach a script's method by name, private ones too.
		public void Call(string methodName, object value = null)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			var result = method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			if (result is IEnumerator routine) StartCoroutine(routine);
		}
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		Transform parentTransform;

		public Vector3 position
		{
			// Parent rotation and scale are ignored: world position is parent position plus local,
			// where Unity rotates and scales the offset.
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 eulerAngles
		{
			get { return parentTransform == null ? localEulerAngles : parentTransform.eulerAngles + localEulerAngles; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				var world = position;
				parentTransform = value;
				position = world;
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Vector2
	{
		public float x;
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
	}

	public class Rigidbody : Component
	{
		public Vector3 centerOfMass;
		public float drag;
		public Vector3 velocity;
		public float mass = 1;
	}

	public class Collider : Component
	{
	}

	public class Collision
	{
	}

	public struct WheelFrictionCurve
	{
		public float stiffness;
	}

	public class WheelCollider : Collider
	{
		public float steerAngle, motorTorque, brakeTorque, rpm;
		public WheelFrictionCurve sidewaysFriction;
	}

	public class CharacterJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 connectedAnchor;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Camera : Behaviour
	{
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	// Clips are art: Play records which one plays.
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public string playing;

		public void Play(string animation)
		{
			playing = animation;
		}
	}

	public class WaitForSeconds
	{
		public float due;

		public WaitForSeconds(float seconds)
		{
			due = Time.timeSinceLevelLoad + seconds;
		}
	}

	public static class Time
	{
		public static float timeScale = 1, timeSinceLevelLoad, deltaTime;
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			var files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { text = File.ReadAllText(files[0]) };
		}
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName;
		// The level that LoadLevel asked for, by index or name, for the host to load.
		public static object levelAsked;

		public static void LoadLevel(int index)
		{
			// Only records the request for the host; Unity loads the level.
			levelAsked = index;
		}

		public static void LoadLevel(string name)
		{
			levelAsked = name;
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			return ints.TryGetValue(key, out var value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			// Kept in memory only; Unity's PlayerPrefs persist between runs.
			ints[key] = value;
		}

		public static void DeleteAll()
		{
			ints.Clear();
		}
	}

	// Keeps what was reported, as "board=score" and "achievement=progress".
	public static class Social
	{
		public static List<string> scores = new List<string>(), achievements = new List<string>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			// Calls back true at once without reaching any service, where Unity passes the report
			// to the active social platform.
			scores.Add(board + "=" + score);
			callback(true);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			achievements.Add(achievementID + "=" + progress);
			callback(true);
		}
	}

	public class Sprite : Object
	{
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Text : Behaviour
	{
		public string text;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Image image { get { return GetComponent<Image>(); } }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
