// A stand-in for the Unity engine, written from what the game's scripts call: objects, components,
// transforms and the frame loop that sends the scripts' messages. The host makes each level's objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

	public class Object {
		public string name;

		public static void Destroy(Object obj) { Engine.doomed.Add((GameObject)obj); }

		public static void DontDestroyOnLoad(Object target) { ((GameObject)target).keep = true; }

		/// <summary>Components of that type on objects active in the hierarchy, in an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			var found = Engine.Live().SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			var array = Array.CreateInstance(type, found.Length);
			found.CopyTo(array, 0);
			return (Object[])array;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal bool keep;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get; private set; } = true;
		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(o => o.name == name); }

		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	/// <summary>Position relative to the parent, turned by the parent's rotation. Enumerates its children.</summary>
	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		internal N.Quaternion rotation = N.Quaternion.Identity;
		Transform _parent;
		readonly List<Transform> children = new List<Transform>();

		N.Quaternion worldRotation => _parent == null ? rotation : _parent.worldRotation * rotation;

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + new Vector3(N.Vector3.Transform(localPosition.N, _parent.worldRotation)); }
			set { localPosition = _parent == null ? value : new Vector3(N.Vector3.Transform((value + _parent.position * -1).N, N.Quaternion.Inverse(_parent.worldRotation))); }
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get { return _parent; }
			set { var at = position; _parent?.children.Remove(this); _parent = value; value?.children.Add(this); position = at; }
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	/// <summary>What the host drives: it hands in the maker of each level's objects, then runs frames.</summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static int? nextLevel;
		static Action<int> makeLevel;

		internal static IEnumerable<GameObject> Live() { return objects.Where(o => o.activeInHierarchy).ToList(); }

		/// <summary>Forgets every object and makes level 0.</summary>
		public static void Start(Action<int> levels) {
			objects.Clear(); doomed.Clear(); nextLevel = null;
			Time.time = 0; Application.loadedLevel = 0; Application.quitRequested = false; AudioListener.pause = false;
			makeLevel = levels;
			levels(0);
		}

		/// <summary>Sends a message by name, public or private, to the object's scripts.</summary>
		public static void Send(GameObject target, string message, params object[] args) {
			foreach (var script in target.components.OfType<MonoBehaviour>().ToList()) Call(script, message, args);
		}

		static void Call(MonoBehaviour script, string message, params object[] args) {
			script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
		}

		/// <summary>Runs one frame: Start, Update, a physics step, then destroys and a level load. True when a level loaded.</summary>
		public static bool Frame(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			var live = Live();
			foreach (var script in live.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => !s.started).ToList()) {
				script.started = true;
				Call(script, "Start");
			}
			foreach (var o in live.Where(o => o.activeInHierarchy)) Send(o, "Update");
			foreach (var body in Live().Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null)) body.Step(deltaTime);
			Input.Clear();
			doomed.ForEach(Remove);
			doomed.Clear();
			if (nextLevel == null) return false;
			Load(nextLevel.Value);
			return true;
		}

		static void Remove(GameObject o) {
			objects.Remove(o);
			foreach (Transform child in o.transform) Remove(child.gameObject);
		}

		static void Load(int level) {
			nextLevel = null;
			foreach (var o in objects.Where(o => o.keep)) o.transform.parent = null;
			objects.Where(o => o.transform.parent == null && !o.keep).ToList().ForEach(Remove);
			Application.loadedLevel = level;
			makeLevel(level);
			foreach (var o in objects.ToList()) Send(o, "OnLevelWasLoaded", level);
		}
	}
}
