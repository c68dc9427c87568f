// Stand-in for the Unity engine's player loop: runs frames with a fixed step (Start, Update, timers,
// coroutines, OnGUI), sends the messages to the scripts and keeps the objects of the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		private class Timer
		{
			public double at;
			public bool scaled;
			public Action action;
		}

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Timer> _timers = new List<Timer>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		private static double _time;
		private static double _realTime;

		// the root objects of the scene, in the order they were made
		public static List<GameObject> Roots()
		{
			return Objects.FindAll(o => o.transform.parent == null);
		}

		/// <summary>
		/// Frames advance by a fixed step from the target frame rate, or 60 when none is set,
		/// rather than by real elapsed time as in Unity.
		/// </summary>
		public static void Run(float seconds)
		{
			float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			for (int i = Math.Max(1, (int)Math.Round(seconds / step)); i > 0; i--)
			{
				Step(step);
			}
		}

		public static void Step(float step)
		{
			Time.unscaledDeltaTime = step;
			Time.deltaTime = step * Time.timeScale;
			_time += Time.deltaTime;
			_realTime += step;
			Time.time = (float)_time;
			Time.realtimeSinceStartup = (float)_realTime;
			Time.frameCount++;

			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live)
			{
				if (b._live && !b._started)
				{
					b._started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live)
			{
				if (b._live)
				{
					Send(b, "Update");
				}
			}
			foreach (Timer timer in _timers.ToArray())
			{
				if (timer.at <= (timer.scaled ? _time : _realTime) + 1e-6)
				{
					_timers.Remove(timer);
					Guard(timer.action);
				}
			}
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (!c.done && c.ready())
				{
					Advance(c);
				}
			}
			_coroutines.RemoveAll(c => c.done);
			GUI.labels.Clear();
			// OnGUI is sent once per frame here, where Unity calls it several times a frame, once
			// for layout, once for repaint and for each input event.
			foreach (MonoBehaviour b in live)
			{
				if (b._live)
				{
					Send(b, "OnGUI");
				}
			}
		}

		// destroys the scene and forgets the time, timers, coroutines and saved preferences
		public static void Reset()
		{
			foreach (GameObject root in Roots())
			{
				Object.Destroy(root);
			}
			Objects.Clear();
			_coroutines.Clear();
			_timers.Clear();
			_time = 0;
			_realTime = 0;
			Time.timeScale = 1;
			Time.time = 0;
			Time.realtimeSinceStartup = 0;
			PlayerPrefs.DeleteAll();
		}

		// runs an action once the given time has passed (scaled or real time)
		public static void After(float delay, bool scaled, Action action)
		{
			_timers.Add(new Timer { at = (scaled ? _time : _realTime) + delay, scaled = scaled, action = action });
		}

		// runs an action at the next frame
		public static void Later(Action action)
		{
			After(0, false, action);
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			var live = new List<MonoBehaviour>();
			foreach (GameObject go in Objects.ToArray())
			{
				foreach (Component c in go._components)
				{
					if (c is MonoBehaviour b && b._live)
					{
						live.Add(b);
					}
				}
			}
			return live;
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				Wake(c);
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (child.gameObject.activeInHierarchy)
				{
					Activate(child.gameObject);
				}
			}
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour b) || b._destroyed)
			{
				return;
			}
			if (!b._awoken)
			{
				b._awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b._live && b.gameObject.activeInHierarchy)
			{
				b._live = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (c is MonoBehaviour b)
				{
					StopCoroutines(b);
					Disable(b);
				}
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					Deactivate(child.gameObject);
				}
			}
		}

		internal static void Disable(MonoBehaviour b)
		{
			if (b._live)
			{
				b._live = false;
				Send(b, "OnDisable");
			}
		}

		internal static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform._children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			foreach (Component c in go._components)
			{
				if (c is MonoBehaviour b && b._awoken)
				{
					StopCoroutines(b);
					Send(b, "OnDestroy");
				}
				c._destroyed = true;
			}
			go._destroyed = true;
			Objects.Remove(go);
		}

		// calls a message on a script, looking on the most derived type first, as Unity does
		public static object Send(Component target, string method, params object[] args)
		{
			var key = (target.GetType(), method, args.Length);
			if (!_methods.TryGetValue(key, out MethodInfo found))
			{
				for (Type t = target.GetType(); found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == method && m.GetParameters().Length == args.Length)
						{
							found = m;
							break;
						}
					}
				}
				_methods[key] = found;
			}
			object result = null;
			if (found != null)
			{
				Guard(() => result = found.Invoke(target, args));
			}
			return result;
		}

		// Unity logs an exception thrown by a script and goes on with the frame
		private static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			Advance(c);
			if (!c.done)
			{
				_coroutines.Add(c);
			}
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in _coroutines)
			{
				if (c.owner == (object)owner)
				{
					c.done = true;
				}
			}
		}

		private static void Advance(Coroutine c)
		{
			bool more = false;
			Guard(() => more = c.routine.MoveNext());
			if (!more)
			{
				c.done = true;
				return;
			}
			object current = c.routine.Current;
			if (current is WaitForSeconds wait)
			{
				double until = _time + wait.seconds;
				c.ready = () => _time + 1e-6 >= until;
			}
			else if (current is Coroutine inner)
			{
				c.ready = () => inner.done;
			}
			else if (current is IEnumerator nested)
			{
				Coroutine started = StartCoroutine(c.owner, nested);
				c.ready = () => started.done;
			}
			else
			{
				// A WaitForEndOfFrame lands here and resumes in the next frame's coroutine pass,
				// unlike Unity, which resumes it at the end of the same frame.
				c.ready = () => true;
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal Func<bool> ready;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
