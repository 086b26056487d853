// Stand-in for the Unity engine: the frame loop that a start program or a test drives, scenes,
// messages, invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
		static readonly List<GameObject> pendingAwake = new List<GameObject>();
		static int loading;

		/// <summary>Where log lines go; the console by default.</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>Registers a scene under the name the scripts load it by.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed).ToArray(); } }

		internal static IEnumerable<Component> AllComponents()
		{
			return objects.ToArray().Where(o => !o.destroyed).SelectMany(o => o.components.ToArray()).Where(c => !c.destroyed);
		}

		/// <summary>Destroys every object and forgets every call that was scheduled.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Finish(go);
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			toDestroy.Clear();
			pendingLoads.Clear();
			pendingAwake.Clear();
			loading = 0;
			Time.time = 0f;
		}

		/// <summary>Loads a scene at once: objects built while it loads wake when it is whole.</summary>
		public static void LoadScene(string name, bool additive)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.transform.parent == null && !go.keep) Finish(go);
			loading++;
			try { build(); }
			finally { loading--; }
			if (loading == 0)
			{
				GameObject[] woken = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (GameObject go in woken) Refresh(go);
			}
		}

		internal static AsyncOperation QueueLoad(string name)
		{
			var load = new AsyncOperation { scene = name };
			pendingLoads.Add(load);
			return load;
		}

		internal static void Created(GameObject go)
		{
			if (loading > 0) { if (!pendingAwake.Contains(go)) pendingAwake.Add(go); }
			else Refresh(go);
		}

		/// <summary>Wakes and enables, or disables, the scripts of an object and its children as it now stands.</summary>
		internal static void Refresh(GameObject go)
		{
			if (go == null || go.destroyed) return;
			if (loading > 0 && pendingAwake.Contains(go)) return;
			bool active = go.activeInHierarchy;
			foreach (Component c in go.components.ToArray())
			{
				var b = c as Behaviour;
				if (b == null || b.destroyed) continue;
				if (active && !b.awoken)
				{
					b.awoken = true;
					Messages.Call(b, "Awake");
				}
				bool run = active && b.enabled && !b.destroyed;
				if (run && !b.running)
				{
					b.running = true;
					Messages.Call(b, "OnEnable");
				}
				else if (!run && b.running)
				{
					b.running = false;
					Messages.Call(b, "OnDisable");
					if (!active) coroutines.RemoveAll(r => r.Owner == b);
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
		}

		internal static void DestroyLater(Object obj) { if (!toDestroy.Contains(obj)) toDestroy.Add(obj); }

		/// <summary>
		/// Unlike Unity, destroying an object or a component here sends OnDisable but never
		/// OnDestroy.
		/// </summary>
		static void Finish(Object obj)
		{
			if (obj.destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) Finish(child.gameObject);
				go.activeSelf = false;
				Refresh(go);
				foreach (Component c in go.components) c.destroyed = true;
				go.destroyed = true;
				go.transform.SetParentSilently(null);
				objects.Remove(go);
			}
			else
			{
				var b = obj as Behaviour;
				if (b != null && b.running) { b.running = false; Messages.Call(b, "OnDisable"); }
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			invokes.RemoveAll(i => i.Owner.destroyed);
			coroutines.RemoveAll(c => c.Owner.destroyed);
		}

		/// <summary>Runs one frame that lasts the given seconds: Start, Update, invokes, coroutines, OnGUI.</summary>
		public static void Step(float deltaTime)
		{
			foreach (AsyncOperation load in pendingLoads.ToArray())
			{
				pendingLoads.Remove(load);
				LoadScene(load.scene, true);
				load.isDone = true;
			}
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Behaviour[] running = Running();
			foreach (Behaviour b in running)
				if (!b.started && b.running) { b.started = true; Messages.Call(b, "Start"); }
			foreach (Behaviour b in running)
				if (b.running && b.started) Messages.Call(b, "Update");
			// Due calls run in time order; a repeating one catches up, several times a frame if it must.
			for (int n = 0; n < 10000; n++)
			{
				Invocation i = invokes.Where(x => x.Time <= Time.time && !x.Owner.destroyed).OrderBy(x => x.Time).FirstOrDefault();
				if (i == null) break;
				if (i.Repeat > 0f) i.Time += i.Repeat;
				else invokes.Remove(i);
				object result;
				Messages.Call(i.Owner, i.Method, null, false, out result);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (coroutines.Contains(c) && c.Ready()) c.MoveNext();
			foreach (Behaviour b in Running())
				if (b.running && b.started) Messages.Call(b, "LateUpdate");
			GUI.BeginFrame();
			foreach (Behaviour b in Running())
				if (b.running) Messages.Call(b, "OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			foreach (Object o in toDestroy.ToArray()) Finish(o);
			toDestroy.Clear();
		}

		static Behaviour[] Running()
		{
			return AllComponents().OfType<Behaviour>().Where(b => b.running).ToArray();
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { Owner = owner, Routine = routine };
			coroutines.Add(c);
			c.MoveNext();
			return c;
		}
	}

	internal class Invocation
	{
		public MonoBehaviour Owner;
		public string Method;
		public float Time, Repeat;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		object waiting;
		float until;

		internal bool Ready()
		{
			if (waiting is WaitForSeconds) return Time.time >= until;
			if (waiting is AsyncOperation) return ((AsyncOperation)waiting).isDone;
			if (waiting is WWW) return ((WWW)waiting).isDone;
			// Any other yielded value, including another Coroutine, resumes the routine in the
			// next frame; Unity instead waits until a yielded Coroutine has finished.
			return true;
		}

		internal void MoveNext()
		{
			bool more;
			try { more = Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				Engine.coroutines.Remove(this);
				return;
			}
			waiting = Routine.Current;
			if (waiting is WaitForSeconds) until = Time.time + ((WaitForSeconds)waiting).seconds;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}
}
