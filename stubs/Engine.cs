// Stand-in for the Unity engine (UnityEngine), not the engine itself: scene objects, their
// scripts' messages, coroutines and the frame loop, with only the members that the app's scripts
// call. EngineHost, at the end, is the host's side: scenes, frames, input, screen and platform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = "";

		/// <summary>False when null or destroyed.</summary>
		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		public static void Destroy(Object obj) => EngineHost.Destroy(obj);

		public static void DontDestroyOnLoad(Object obj) => (obj as GameObject ?? ((Component)obj).gameObject).kept = true;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name)
		{
			this.name = name;
			EngineHost.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

		public void SetActive(bool value)
		{
			activeSelf = value;
			components.ForEach(EngineHost.Awake);
		}

		/// <summary>Awake runs at once, or when the scene being built is complete.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			// Unity's defaults for serialized fields: an empty string, list or array.
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.GetValue(component) != null)
					continue;
				if (f.FieldType == typeof(string))
					f.SetValue(component, "");
				else if (f.FieldType.IsArray)
					f.SetValue(component, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(component, Activator.CreateInstance(f.FieldType));
			}
			components.Add(component);
			if (EngineHost.building != null)
				EngineHost.building.Add(component);
			else
				EngineHost.Awake(component);
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>Calls the method, private too, on each script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList())
				EngineHost.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		/// <summary>Runs to its first yield at once.</summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = this, body = routine };
			if (coroutine.Resume())
				EngineHost.coroutines.Add(coroutine);
		}

		public void StopCoroutine(IEnumerator routine) => EngineHost.coroutines.RemoveAll(c => c.body == routine);

		public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, EngineHost.time + time));
	}

	public class Transform : Component
	{
		public Vector3 position;

		public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		object waitingFor;
		int frame;
		double since;

		/// <summary>null and WWW (done at once) wait for the next frame; WaitForSeconds for game time.</summary>
		internal bool Due => EngineHost.frame > frame && (!(waitingFor is WaitForSeconds w) || EngineHost.time >= since + w.seconds);

		internal bool Resume()
		{
			try
			{
				if (owner && body.MoveNext())
				{
					waitingFor = body.Current;
					frame = EngineHost.frame;
					since = EngineHost.time;
					return true;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			return false;
		}
	}

	/// <summary>
	/// The host's side, not Unity's API: scenes in build order, frames, the input of the next frame,
	/// the screen, the platform, and what Application.Quit and OpenURL leave behind.
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
		internal static List<Component> building;
		internal static object levelToLoad;
		internal static int frame;
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

		/// <summary>Game time in seconds.</summary>
		public static double time;
		public static int screenWidth, screenHeight;
		public static RuntimePlatform platform;
		public static string deviceModel, streamingAssetsPath, openedURL;
		public static bool quit;

		/// <summary>Input of the next frame only; the mouse position stays where it is put.</summary>
		public static Touch[] touches;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static bool mouseButton;
		public static Vector3 mousePosition;

		static EngineHost() => Reset();

		public static IEnumerable<GameObject> liveObjects => objects;

		/// <summary>Registers the next scene in build order, with the method that makes its objects.</summary>
		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		/// <summary>Destroys every object and forgets scenes, time, input and host settings.</summary>
		public static void Reset()
		{
			objects.ToList().ForEach(Object.Destroy);
			coroutines.Clear();
			invokes.Clear();
			scenes.Clear();
			levelToLoad = null;
			Application.loadedLevel = 0;
			time = 0;
			screenWidth = 1600;
			screenHeight = 1000;
			platform = RuntimePlatform.LinuxPlayer;
			deviceModel = "PC";
			streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			openedURL = null;
			quit = false;
			touches = new Touch[0];
			keys.Clear();
			mouseButton = false;
			mousePosition = Vector3.zero;
			Input.Take();
		}

		/// <summary>One frame: input, Starts, Update, coroutines, Invokes, audio, then a level load.</summary>
		public static void Step(float deltaTime)
		{
			frame++;
			time += deltaTime;
			Input.Take();
			EachScript(b => { b.started = true; Call(b, "Start"); }, false);
			EachScript(b => Call(b, "Update"), true);
			foreach (Coroutine c in coroutines.ToList())
				if (c.Due && !c.Resume())
					coroutines.Remove(c);
			foreach (var invoke in invokes.Where(i => i.due <= time).ToList())
			{
				invokes.Remove(invoke);
				Call(invoke.target, invoke.method);
			}
			foreach (AudioSource a in objects.Select(o => o.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying))
			{
				a.time += deltaTime;
				if (a.time >= a.clip.length)
					a.Stop();
			}
			if (levelToLoad != null)
				LoadLevel();
		}

		static void EachScript(Action<MonoBehaviour> message, bool started)
		{
			foreach (MonoBehaviour b in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList())
				if (b.awoken && b.started == started && b && b.gameObject.activeSelf)
					message(b);
		}

		static void LoadLevel()
		{
			int index = levelToLoad as int? ?? scenes.FindIndex(s => s.name == (string)levelToLoad);
			levelToLoad = null;
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("No scene to load");
				return;
			}
			objects.Where(o => !o.kept).ToList().ForEach(Object.Destroy);
			Application.loadedLevel = index;
			building = new List<Component>();
			scenes[index].build();
			List<Component> made = building;
			building = null;
			made.ForEach(Awake);
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken && b && b.gameObject.activeSelf)
			{
				b.awoken = true;
				Call(b, "Awake");
			}
		}

		internal static void Destroy(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.destroyed = true;
				objects.Remove(go);
			}
			foreach (Component c in go?.components.ToList() ?? new List<Component> { (Component)obj })
			{
				if (c is MonoBehaviour b && b.awoken)
					Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
		}

		/// <summary>Calls a script's method by name, private too; what it throws is logged, as Unity does.</summary>
		internal static void Call(Component target, string method, object arg = null)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (!(target is MonoBehaviour) || !target || m == null)
				return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (Exception e)
			{
				Debug.LogError(e.InnerException ?? e);
			}
		}
	}
}
