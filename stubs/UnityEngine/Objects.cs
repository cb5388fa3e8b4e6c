// Stand-in for the Unity engine: objects, components, transforms and the frame loop a host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
	public string name;
	internal bool destroyed;

	public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
	public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
	public static void DontDestroyOnLoad(GameObject target) => target.kept = true;
	public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();
	public static T[] FindObjectsOfType<T>() where T : Component => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		GameObject copy = Instantiate(original, null);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	public static GameObject Instantiate(GameObject original, Transform parent)
	{
		var map = new Dictionary<object, object>();
		Clone(original, map);
		foreach(object o in map.Values)
			for(Type t = o.GetType(); t != typeof(object); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(o);
					if(v is Object[] a)
						Array.Copy(a.Select(e => map.GetValueOrDefault(e, e)).ToArray(), (Array)(v = a.Clone()), a.Length);
					if(v != null)
						f.SetValue(o, map.GetValueOrDefault(v, v));
				}
		GameObject copy = (GameObject)map[original];
		copy.transform.p = parent;
		return copy;
	}

	static void Clone(GameObject original, Dictionary<object, object> map)
	{
		var copy = (GameObject)(map[original] = original.MemberwiseClone());
		copy.components = original.components.Select(c => (Component)(map[c] = c.MemberwiseClone())).ToList();
		GameObject.all.Add(copy);
		foreach(GameObject child in GameObject.all.Where(g => g.transform.p == original.transform).ToList())
			Clone(child, map);
	}
}

public class GameObject : Object
{
	internal static List<GameObject> all = new List<GameObject>();
	internal List<Component> components = new List<Component>();
	internal bool kept;
	public string tag = "Untagged";
	public bool activeSelf = true;
	public Transform transform;

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
		all.Add(this);
	}

	public bool activeInHierarchy => activeSelf && (!transform.p || transform.p.gameObject.activeInHierarchy);
	/// <summary>
	/// Only flips the flag; Unity also sends OnEnable or OnDisable.
	/// </summary>
	public void SetActive(bool value) => activeSelf = value;
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public T AddComponent<T>() where T : Component, new()
	{
		// Awake waits for the next Engine.Frame here, while Unity calls Awake during AddComponent
		// on an active object.
		T component = new T { gameObject = this };
		components.Add(component);
		return component;
	}
}

public class Component : Object
{
	public GameObject gameObject;
	public Transform transform => gameObject.transform;
	public string tag => gameObject.tag;
	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
	internal Transform p;
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 forward => rotation * new Vector3(0, 0, 1);
	public void Translate(Vector3 translation) => position += rotation * translation;
	public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);

	/// <summary>
	/// Write-only here, unlike Unity's readable parent; like Unity, it keeps the world position and
	/// rotation.
	/// </summary>
	public Transform parent { set => SetParent(value); }

	public Vector3 position
	{
		get => p ? p.position + p.rotation * localPosition : localPosition;
		set => localPosition = p ? p.rotation.inverse * (value - p.position) : value;
	}

	public Quaternion rotation
	{
		get => p ? p.rotation * localRotation : localRotation;
		set => localRotation = p ? p.rotation.inverse * value : value;
	}

	public void SetParent(Transform parent)
	{
		Vector3 pos = position;
		Quaternion rot = rotation;
		p = parent;
		position = pos;
		rotation = rot;
	}
}

public class MonoBehaviour : Component
{
	internal bool awoken;
	public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class WaitForSeconds
{
	internal float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Engine
{
	internal static List<GameObject> doomed = new List<GameObject>();
	static List<(MonoBehaviour owner, IEnumerator routine, float at)> waiting = new();
	static HashSet<(Collider, Collider)> touching = new();

	internal static void Resume(MonoBehaviour owner, IEnumerator routine)
	{
		if(routine.MoveNext())
			waiting.Add((owner, routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
	}

	static void Send(IEnumerable<MonoBehaviour> to, string message, params object[] args)
	{
		foreach(MonoBehaviour b in to.Where(b => b.gameObject.activeInHierarchy))
			b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
	}

	static IEnumerable<MonoBehaviour> Behaviours(Component c) => c.gameObject.components.OfType<MonoBehaviour>();

	static bool Under(GameObject g, GameObject root) => g == root || g.transform.p && Under(g.transform.p.gameObject, root);

	/// <summary>
	/// Each call is one 0.02 s step that runs FixedUpdate once and Update once; Unity decouples the
	/// two and may run FixedUpdate several times or not at all in a frame.
	/// </summary>
	public static void Frame()
	{
		Time.deltaTime = 0.02f * Time.timeScale;
		Time.time += Time.deltaTime;
		Time.realtimeSinceStartup += 0.02f;
		MonoBehaviour[] live = Object.FindObjectsOfType<MonoBehaviour>();
		List<MonoBehaviour> fresh = live.Where(b => !b.awoken).ToList();
		fresh.ForEach(b => b.awoken = true);
		Send(fresh, "Awake");
		Send(fresh, "Start");
		if(Time.timeScale > 0)
			Send(live, "FixedUpdate");
		Contacts();
		if(Input.buttonDown[0] && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity))
			Send(Behaviours(hit.transform), "OnMouseDown");
		Send(live, "Update");
		foreach(var w in waiting.Where(w => w.at <= Time.time).ToList())
		{
			waiting.Remove(w);
			if(w.owner)
				Resume(w.owner, w.routine);
		}
		Send(live, "LateUpdate");
		string scene = SceneManagement.SceneManager.next;
		SceneManagement.SceneManager.next = null;
		if(scene != null)
			doomed.AddRange(GameObject.all.Where(g => !g.kept && !g.transform.p));
		foreach(GameObject g in GameObject.all.Where(g => doomed.Any(root => Under(g, root))).ToList())
		{
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			GameObject.all.Remove(g);
		}
		doomed.Clear();
		if(scene != null)
			SceneManagement.SceneManager.build(scene);
		Input.keyUp = "";
		Input.scrollWheel = 0;
		Input.buttonDown = new bool[3];
		Input.buttonUp = new bool[3];
	}

	/// <summary>
	/// Reports only the start of an overlap between axis-aligned boxes; Unity also sends Stay and
	/// Exit messages and uses the real collider shapes.
	/// </summary>
	static void Contacts()
	{
		Collider[] colliders = Object.FindObjectsOfType<Collider>();
		HashSet<(Collider, Collider)> now = new();
		for(int i = 0; i < colliders.Length; i++)
			for(int j = i + 1; j < colliders.Length; j++)
			{
				Collider a = colliders[i], b = colliders[j];
				if(!a.Overlaps(b) || !a.GetComponent<Rigidbody>() && !b.GetComponent<Rigidbody>() || !now.Add((a, b)) || touching.Contains((a, b)))
					continue;
				bool trigger = a.isTrigger || b.isTrigger;
				Send(Behaviours(a), trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)b : new Collision { transform = b.transform });
				Send(Behaviours(b), trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? (object)a : new Collision { transform = a.transform });
			}
		touching = now;
	}
}
