// Stand-in of the Unity engine: scene objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// False when null or destroyed, as in Unity.
		public static implicit operator bool(Object obj)
		{
			return (object)obj != null && !obj.destroyed;
		}

		// Clones a GameObject with copies of its components.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject(source.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// Components become shallow copies and child objects are not copied, while Unity's
			// Instantiate copies the whole hierarchy. An original that is not a GameObject fails
			// the cast, though Unity accepts any Object, components included.
			foreach (Component component in source.components)
			{
				if (!(component is Transform))
				{
					Component clone = (Component)component.MemberwiseClone();
					MonoBehaviour behaviour = clone as MonoBehaviour;
					if (behaviour != null) behaviour.started = false;
					copy.Attach(clone);
				}
			}
			return copy;
		}

		public static void Destroy(Object obj)
		{
			// Marks the object destroyed at once, so it tests false straight away; Unity waits
			// until after the current Update loop.
			if (obj) obj.OnDestroyed();
		}

		internal virtual void OnDestroyed()
		{
			destroyed = true;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			gameObject.components.Remove(this);
			PlayerLoop.behaviours.Remove(this as MonoBehaviour);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;

		// A new GameObject belongs to the loaded scene.
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			components.Add(transform);
			transform.gameObject = this;
			PlayerLoop.objects.Add(this);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (type.IsInstanceOfType(component)) return component;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			// A prefab's behaviours wait for its copies in the scene.
			if (behaviour != null && PlayerLoop.objects.Contains(this))
			{
				PlayerLoop.behaviours.Add(behaviour);
				PlayerLoop.Call(behaviour, "Awake", null);
			}
		}

		// Calls the method on every component that has it, as Android plugins reach the game.
		public void SendMessage(string methodName, object value)
		{
			foreach (Component component in components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour != null) PlayerLoop.Call(behaviour, methodName, value);
			}
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			foreach (Component component in components.ToArray()) component.OnDestroyed();
			PlayerLoop.objects.Remove(this);
			// Only unhooks this object from its parent; its children stay in the scene, whereas
			// Unity destroys them with it.
			transform.parent = null;
		}
	}

	public sealed class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Transform Find(string name)
		{
			// Looks only at direct children by exact name; Unity's Find also takes a path such as
			// a/b.
			foreach (Transform child in children)
			{
				if (child.gameObject.name == name) return child;
			}
			return null;
		}
	}

	public class MonoBehaviour : Component
	{
		public bool enabled = true;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine(this, routine);
			PlayerLoop.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public sealed class Coroutine
	{
		private MonoBehaviour owner;
		private IEnumerator routine;
		private object waitFor;
		private int frame;
		private float until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		// Ends with its behaviour; otherwise resumes when what it yielded is done.
		internal bool Ready()
		{
			if (!owner)
			{
				PlayerLoop.coroutines.Remove(this);
				return false;
			}
			WWW www = waitFor as WWW;
			if (www != null) return www.isDone;
			if (waitFor is Coroutine) return !PlayerLoop.coroutines.Contains((Coroutine)waitFor);
			if (waitFor is WaitForSeconds) return Time.time >= until;
			return Time.frameCount > frame;
		}

		internal void Step()
		{
			bool more = false;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				PlayerLoop.Report(e);
			}
			if (!more)
			{
				PlayerLoop.coroutines.Remove(this);
				return;
			}
			waitFor = routine.Current;
			frame = Time.frameCount;
			WaitForSeconds wait = waitFor as WaitForSeconds;
			if (wait != null) until = Time.time + wait.seconds;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
