// Stand-in of the Unity engine: the player loop, Time and Input, with the calls the host program
// makes in Unity's place (load a scene, run a frame, click, type, press keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		static public List<GameObject> objects = new List<GameObject>();
		// Builds the named scene; the host sets it.
		static public Action<string> sceneBuilder;
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingLevel;

		// An asset that is not part of the scene, such as a prefab.
		static public GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			objects.Remove(prefab);
			return prefab;
		}

		static public void LoadScene(string name)
		{
			pendingLevel = null;
			foreach (GameObject obj in objects.ToArray()) Object.Destroy(obj);
			Application.loadedLevelName = name;
			sceneBuilder(name);
		}

		// One frame: time, Start, Update, coroutines, OnGUI, then a pending level load.
		static public void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (!behaviour.started && behaviour.enabled && behaviour)
				{
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && behaviour.enabled && behaviour) Call(behaviour, "Update", null);
			}
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutines.Contains(coroutine) && coroutine.Ready()) coroutine.Step();
			}
			GUI.BeginFrame();
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
			{
				if (behaviour.started && behaviour.enabled && behaviour)
				{
					GUI.BeginBehaviour();
					Call(behaviour, "OnGUI", null);
				}
			}
			GUI.EndFrame();
			Input.held = new string[0];
			if (pendingLevel != null) LoadScene(pendingLevel);
		}

		static public void Click(float x, float y)
		{
			GUI.click = new Vector2(x, y);
		}

		static public void Type(string text)
		{
			GUI.typed = text;
		}

		static public void Press(params string[] keys)
		{
			Input.held = keys;
		}

		// The controls drawn in the last frame.
		static public List<GUI.Control> controls
		{
			get { return GUI.drawn; }
		}

		// A message to a behaviour; an exception is printed and the frame goes on.
		internal static void Call(MonoBehaviour behaviour, string method, object value)
		{
			System.Type[] types = value == null ? System.Type.EmptyTypes : new System.Type[] { value.GetType() };
			MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
			if (info == null) return;
			try
			{
				IEnumerator routine = info.Invoke(behaviour, value == null ? null : new object[] { value }) as IEnumerator;
				if (routine != null) behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		internal static void Report(Exception e)
		{
			Console.WriteLine(e);
		}
	}

	public static class Time
	{
		static public float deltaTime { get { return 0.02f; } }
		static public float time { get; internal set; }
		static public int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static string[] held = new string[0];

		// Keys the host holds for one frame.
		static public bool GetKey(string name)
		{
			return Array.IndexOf(held, name) >= 0;
		}

		static public bool GetKeyDown(string name)
		{
			return GetKey(name);
		}
	}
}
