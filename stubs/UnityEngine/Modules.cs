// Stand-in for the Unity engine: scene loading by the host, event system, UI.
using System;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal static string next;
		public static Action<string> build;
		public static void LoadScene(string sceneName) => next = sceneName;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();
		/// <summary>
		/// Always false here; Unity reports whether the pointer is over a UI element.
		/// </summary>
		public bool IsPointerOverGameObject() => false;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class Toggle : Component
	{
		bool on;
		public Action<bool> onValueChanged;

		public bool isOn
		{
			get => on;
			set
			{
				if(on != value)
					onValueChanged?.Invoke(on = value);
			}
		}
	}
}
