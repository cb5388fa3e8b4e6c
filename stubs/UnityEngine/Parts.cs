// Stand-in for the Unity engine: colliders, camera (800 x 600 screen), input, sound, resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

public class Collider : Component
{
	public Vector3 size = new Vector3(1, 1, 1);
	public bool isTrigger;
	internal N.Vector3 min => (transform.position - size * 0.5f).n;
	internal N.Vector3 max => (transform.position + size * 0.5f).n;
	/// <summary>
	/// Every collider is an axis-aligned box that ignores rotation and scale; Unity's BoxCollider
	/// turns with its transform.
	/// </summary>
	internal bool Overlaps(Collider o) => N.Vector3.Max(min, o.min) is var a && N.Vector3.Min(max, o.max) is var b && a.X < b.X && a.Y < b.Y && a.Z < b.Z;
}

public class Rigidbody : Component
{
	/// <summary>
	/// No gravity or forces act here, whereas Unity's physics moves a non-kinematic Rigidbody.
	/// </summary>
	public bool isKinematic;
}

public class Collision
{
	public Transform transform;
}

public struct Ray
{
	public Vector3 origin, direction;
}

public struct RaycastHit
{
	public Transform transform;
	public Vector3 point;
}

public static class Physics
{
	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
	{
		hitInfo = new RaycastHit();
		foreach(Collider c in Object.FindObjectsOfType<Collider>())
		{
			N.Vector3 a = (c.min - ray.origin.n) / ray.direction.n, b = (c.max - ray.origin.n) / ray.direction.n, near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
			float enter = MathF.Max(MathF.Max(near.X, near.Y), near.Z);
			if(enter >= 0 && enter < maxDistance && enter <= MathF.Min(MathF.Min(far.X, far.Y), far.Z))
			{
				maxDistance = enter;
				hitInfo.transform = c.transform;
				hitInfo.point = ray.origin + ray.direction * enter;
			}
		}
		return hitInfo.transform;
	}

	public static Collider[] OverlapSphere(Vector3 position, float radius) => Object.FindObjectsOfType<Collider>().Where(c => N.Vector3.Distance(N.Vector3.Clamp(position.n, c.min, c.max), position.n) <= radius).ToArray();
}

public class Camera : Component
{
	public float orthographicSize = 5;
	public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
	public Ray ScreenPointToRay(Vector3 pos) => new Ray { origin = transform.position + transform.rotation * new Vector3(pos.x - 400, pos.y - 300, 0) * (orthographicSize / 300), direction = transform.forward };
	public Vector3 WorldToScreenPoint(Vector3 pos) => transform.rotation.inverse * (pos - transform.position) * (300 / orthographicSize) + new Vector3(400, 300, 0);
}

public enum KeyCode { Space }

public static class Input
{
	public static Vector3 mousePosition;
	public static string keyUp = "";
	public static float scrollWheel;
	public static bool[] button = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
	public static bool GetKeyUp(string name) => keyUp == name;
	public static bool GetKeyUp(KeyCode key) => keyUp == key.ToString().ToLower();
	/// <summary>
	/// Every axis name reads the scroll value here; Unity reads the named input axis.
	/// </summary>
	public static float GetAxis(string axisName) => scrollWheel;
	public static bool GetMouseButton(int b) => button[b];
	public static bool GetMouseButtonUp(int b) => buttonUp[b];
}

public class AudioClip : Object
{
	public float length;
}

public class AudioSource : Component
{
	public static List<string> played = new List<string>();
	public AudioClip clip;
	/// <summary>
	/// Records the object's name instead of playing a sound; Game.Look lists these names.
	/// </summary>
	public void Play() => played.Add(gameObject.name);
}

public class Material : Object { }

public class Sprite : Object { }

public struct Bounds
{
	public Vector3 min, max;
}

public class Renderer : Component
{
	public bool enabled = true;
	public Material material;
	public Bounds bounds;
}

public class SpriteRenderer : Renderer { }

public class MeshRenderer : Renderer { }

public static class Resources
{
	public static Object Load(string path) => File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".mat")) ? new Material { name = path } : null;
}

public static class Debug
{
	public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
	public static event Action quitting;
	public static void Quit() => quitting?.Invoke();
}
