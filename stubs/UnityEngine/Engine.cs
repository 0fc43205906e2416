// Stand-in for the Unity engine's object model: game objects, components, the engine's messages, coroutines, scenes and the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	//
	public class Object
	{
		public string name;
		/// <summary>
		/// This is only a flag: a destroyed object still compares unequal to null here, unlike
		/// Unity, where == null is true for a destroyed object.
		/// </summary>
		internal bool destroyed;

		//
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = EngineHost.Clone((GameObject)original, null, map);
			// The rotation argument is ignored and the copy keeps the original's name. Unity
			// applies the rotation and appends "(Clone)" to the name.
			copy.transform.position = position;
			foreach (var pair in map)
			{
				if ((pair.Key is Component) && !(pair.Key is Transform)) { EngineHost.CopyFields(pair.Key, pair.Value, map); }
			}
			EngineHost.Refresh(copy);
			return copy;
		}

		//
		public static void Destroy(Object obj)
		{
			// Destroys at once and acts on game objects only. Unity waits until the end of the
			// frame and also removes a component passed to it.
			var go = obj as GameObject;
			if (go != null) { go.DestroyTree(); }
		}

		//
		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		//
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}

		//
		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();
		}
	}

	//
	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal bool active = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();

		//
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return active && !destroyed && ((transform.parent == null) || transform.parent.gameObject.activeInHierarchy); } }

		//
		public void SetActive(bool value)
		{
			active = value;
			EngineHost.Refresh(this);
		}

		//
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			EngineHost.Refresh(this);
			return component;
		}

		public T GetComponent<T>() { return GetComponents<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		//
		public static GameObject FindGameObjectWithTag(string tag)
		{
			return EngineHost.objects.FirstOrDefault(o => (o.tag == tag) && o.activeInHierarchy);
		}

		//
		internal void DestroyTree()
		{
			if (destroyed) { return; }
			foreach (var child in transform.children.ToArray()) { child.gameObject.DestroyTree(); }
			foreach (var behaviour in GetComponents<MonoBehaviour>())
			{
				if (behaviour.enabledState) { behaviour.enabledState = false; EngineHost.Send(behaviour, "OnDisable"); }
				if (behaviour.awoken) { EngineHost.Send(behaviour, "OnDestroy"); }
			}
			destroyed = true;
			transform.SetParent(null);
			EngineHost.objects.Remove(this);
		}
	}

	//
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	//
	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool enabledState;
		internal bool started;

		//
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			EngineHost.Run(routine, gameObject, false);
			return new Coroutine();
		}
	}

	//
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent { get; internal set; }

		//
		public Vector3 position
		{
			// Adds up local positions only, unlike Unity, which also applies each parent's
			// rotation and scale.
			get { return (parent == null) ? localPosition : parent.position + localPosition; }
			set { localPosition = (parent == null) ? value : value - parent.position; }
		}

		//
		public void SetParent(Transform newParent)
		{
			// Keeps the local position, so the world position moves. Unity's SetParent keeps the
			// world position by default.
			if (parent != null) { parent.children.Remove(this); }
			parent = newParent;
			if (parent != null) { parent.children.Add(this); }
			EngineHost.Refresh(gameObject);
		}

		//
		public void SetAsLastSibling()
		{
			if (parent == null) { return; }
			parent.children.Remove(this);
			parent.children.Add(this);
		}
	}

	//
	public class Coroutine
	{
	}

	//
	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	//
	public class HideInInspector : Attribute
	{
	}

	// The host's side: the start and the tests register the scenes, then move game time on in fixed frames.
	public static class EngineHost
	{
		public const float FrameTime = 0.05f;
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static readonly List<string> Log = new List<string>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static string pendingScene;
		static bool loading;
		static int frame;
		static double time;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		//
		class Routine
		{
			public IEnumerator body;
			public GameObject owner;
			public bool tween;
			public int frame;
			public double wake;
		}

		//
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) { go.DestroyTree(); }
			routines.Clear();
			Log.Clear();
			pendingScene = null;
			frame = 0;
			time = 0;
		}

		//
		public static void Advance(float seconds)
		{
			for (int I = (int)Math.Round(seconds / FrameTime); I > 0; I--) { Frame(); }
		}

		//
		static void Frame()
		{
			if (pendingScene != null) { LoadScene(); }
			frame++;
			time = frame * (double)FrameTime;
			var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
			foreach (var behaviour in live)
			{
				if (!behaviour.started && behaviour.enabledState) { behaviour.started = true; Send(behaviour, "Start"); }
			}
			foreach (var behaviour in live)
			{
				if (behaviour.started && behaviour.enabledState) { Send(behaviour, "Update"); }
			}
			foreach (var routine in routines.ToArray())
			{
				if (!Alive(routine)) { routines.Remove(routine); }
				else if ((routine.frame < frame) && (time + 1e-4 >= routine.wake) && !Step(routine)) { routines.Remove(routine); }
			}
		}

		//
		static void LoadScene()
		{
			var scene = pendingScene;
			pendingScene = null;
			foreach (var go in objects.Where(o => (o.transform.parent == null) && !o.kept).ToArray()) { go.DestroyTree(); }
			loading = true;
			Scenes[scene]();
			loading = false;
			foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) { Refresh(go); }
		}

		//
		internal static void Run(IEnumerator body, GameObject owner, bool tween)
		{
			var routine = new Routine { body = body, owner = owner, tween = tween };
			if (Step(routine)) { routines.Add(routine); }
		}

		//
		static bool Alive(Routine routine)
		{
			return (routine.owner == null) || (routine.tween ? !routine.owner.destroyed : routine.owner.activeInHierarchy);
		}

		//
		static bool Step(Routine routine)
		{
			if (!routine.body.MoveNext()) { return false; }
			var wait = routine.body.Current as WaitForSeconds;
			routine.frame = frame;
			routine.wake = time + ((wait == null) ? 0 : wait.seconds);
			return true;
		}

		// The engine's messages, found by name, private ones too.
		internal static void Send(MonoBehaviour behaviour, string message)
		{
			var key = (behaviour.GetType(), message);
			MethodInfo method;
			if (!messages.TryGetValue(key, out method))
			{
				method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				messages[key] = method;
			}
			// A Start that returns an IEnumerator is called here and its result dropped, so its
			// body never runs. Unity runs such a Start as a coroutine.
			if (method != null) { method.Invoke(behaviour, null); }
		}

		// Awake and OnEnable when a behaviour comes alive in the hierarchy, OnDisable when it leaves it.
		internal static void Refresh(GameObject go)
		{
			if (loading || go.destroyed) { return; }
			bool active = go.activeInHierarchy;
			foreach (var behaviour in go.GetComponents<MonoBehaviour>())
			{
				if (behaviour.enabledState == active) { continue; }
				behaviour.enabledState = active;
				if (active && !behaviour.awoken) { behaviour.awoken = true; Send(behaviour, "Awake"); }
				Send(behaviour, active ? "OnEnable" : "OnDisable");
			}
			foreach (var child in go.transform.children.ToArray()) { Refresh(child.gameObject); }
		}

		//
		internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			if (parent != null)
			{
				copy.transform.parent = parent;
				parent.children.Add(copy.transform);
			}
			foreach (var component in original.components.Skip(1))
			{
				var twin = (Component)Activator.CreateInstance(component.GetType(), true);
				twin.gameObject = copy;
				copy.components.Add(twin);
				map[component] = twin;
			}
			foreach (var child in original.transform.children) { Clone(child.gameObject, copy.transform, map); }
			return copy;
		}

		// Field values as the engine copies them: references into the cloned hierarchy point at the clone's own objects.
		internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); (type != typeof(Component)) && (type != typeof(MonoBehaviour)); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Copies every instance field, private ones too, unlike Unity, which copies
					// only serialized fields when instantiating.
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
		}

		//
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object mapped;
			if ((value is Object) && map.TryGetValue((Object)value, out mapped)) { return mapped; }
			var array = value as Array;
			if (array != null)
			{
				array = (Array)array.Clone();
				for (int I = 0; I < array.Length; I++) { array.SetValue(Remap(array.GetValue(I), map), I); }
				return array;
			}
			var list = value as IList;
			if ((list != null) && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) { copy.Add(Remap(item, map)); }
				return copy;
			}
			return value;
		}
	}
}
