// A stand-in for the Unity engine, written from what the game's scripts call: vectors, a plain rigid
// body, sound and particles that print a line, input, time, random numbers and UI text.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }

		internal N.Vector3 N => new N.Vector3(x, y, z);
		public float magnitude => N.Length();
		public static Vector3 zero => new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.N + b.N); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.N * d); }
	}

	public record struct Color(float r, float g, float b, float a = 1) {
		public static Color green => new Color(0, 1, 0);
	}

	public class Material : Object {
		public Color color;
	}

	public class MeshRenderer : Component {
		public Material material;
	}

	/// <summary>A static surface: bodies land on the plane at its y.</summary>
	public class Collider : Component { }

	public class Collision {
		public Transform transform;
	}

	/// <summary>
	/// One plain physics step a frame. A body is a ball of the given radius that lands on the top of
	/// colliders, bounces, slides to rest and then has velocity exactly zero. OnCollisionEnter follows the bounce.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool freezeRotation, useGravity = true;
		public float mass = 1, radius = 0.5f;
		Vector3 spin, force, torque;
		bool touching;

		public void AddForce(Vector3 f) { force += f; }

		public void AddTorque(Vector3 t) { torque += t; }

		internal void Step(float dt) {
			velocity += force * (dt / mass) + new Vector3(0, useGravity ? -9.81f * dt : 0, 0);
			spin += torque * (dt / mass);
			force = torque = Vector3.zero;
			if (!freezeRotation && spin.magnitude > 0)
				transform.rotation = N.Quaternion.Normalize(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(spin.N), spin.magnitude * dt) * transform.rotation);
			var at = transform.position + velocity * dt;
			var hit = GameObject.FindObjectsOfType(typeof(Collider));
			var wasTouching = touching;
			touching = false;
			foreach (Collider c in hit) {
				var top = c.transform.position.y + radius;
				if (c.gameObject == gameObject || at.y > top) continue;
				at.y = top;
				touching = true;
				velocity.y = velocity.y < -1 ? velocity.y * -0.4f : System.Math.Max(velocity.y, 0);
				velocity.x *= 0.9f; velocity.z *= 0.9f; spin *= 0.9f;
				if (new Vector3(velocity.x, 0, velocity.z).magnitude < 0.05f) { velocity.x = velocity.z = 0; spin = Vector3.zero; }
				if (!wasTouching) Engine.Send(gameObject, "OnCollisionEnter", new Collision { transform = c.transform });
			}
			transform.position = at;
		}
	}

	/// <summary>Stands in for the speakers: Play prints a line, and the clip plays for half a second.</summary>
	public class AudioSource : Component {
		public float volume = 1, pitch = 1;
		float end = -1;

		public bool isPlaying => Time.time < end;

		public void Play() {
			end = Time.time + 0.5f;
			if (!AudioListener.pause) System.Console.WriteLine($"sound {gameObject.name} volume {volume:0.00} pitch {pitch:0.00}");
		}
	}

	public static class AudioListener {
		public static bool pause;
	}

	/// <summary>Stands in for the particle renderer: Play prints a line.</summary>
	public class ParticleSystem : Component {
		public bool loop = true;

		public void Play() { System.Console.WriteLine($"particles {gameObject.name}" + (loop ? " loop" : "")); }
	}

	public enum KeyCode { Space, Escape }

	/// <summary>The host sets this frame's input; it is cleared after the frame.</summary>
	public static class Input {
		public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		public static Vector3 acceleration = rest;
		static Vector3 rest => new Vector3(0, -1, 0);

		public static bool GetKey(KeyCode key) { return held.Contains(key); }

		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		internal static void Clear() { held.Clear(); released.Clear(); acceleration = rest; }
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Application {
		public static int loadedLevel;
		public static bool quitRequested;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.nextLevel = index; }

		public static void Quit() { quitRequested = true; }
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static int Range(int min, int max) { return random.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
		public Color color;
	}
}
