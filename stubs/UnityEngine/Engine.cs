// Stand-in for the Unity engine (UnityEngine): time, application and device settings, logging,
// preferences (in memory), resources (files under Resources/ beside the program), assets, audio,
// animators (triggers run the animation events the scene registered), GUI labels and math types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum SystemLanguage
	{
		Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, Unknown
	}

	public enum RuntimePlatform
	{
		LinuxPlayer, Android, IPhonePlayer
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	// the host sets the language and the reachability that the device would give
	public static class Application
	{
		public static int targetFrameRate = -1;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor = false;

		/// <summary>
		/// This stub only logs the URL; Unity opens it in the device's browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "host-device";
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogWarning(object message)
		{
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Console.WriteLine("Exception: " + exception);
		}
	}

	/// <summary>
	/// Values live only in memory for the life of the process, where Unity writes them to the
	/// device's storage and keeps them across runs.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return _values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			_values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			_values[key] = value;
		}

		public static void DeleteAll()
		{
			_values.Clear();
		}
	}

	public static class Resources
	{
		private static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		/// <summary>
		/// This stub reads files from a Resources folder beside the program and builds only a
		/// TextAsset (from .json or .txt) or a Sprite (from .png); any other type gives null, where
		/// Unity loads the built asset of that type.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = Path.Combine(Root, path);
			string name = Path.GetFileName(path);
			if (type == typeof(TextAsset))
			{
				foreach (string ext in new[] { ".json", ".txt" })
				{
					if (File.Exists(file + ext))
					{
						return new TextAsset(File.ReadAllText(file + ext)) { name = name };
					}
				}
			}
			else if (type == typeof(Sprite) && File.Exists(file + ".png"))
			{
				return new Sprite { name = name, texture = new Texture2D { name = name } };
			}
			return null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			var found = new List<T>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
			{
				foreach (string file in Directory.GetFiles(dir))
				{
					string relative = Path.Combine(path, Path.GetFileNameWithoutExtension(file));
					if (Load(relative, typeof(T)) is T asset)
					{
						found.Add(asset);
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// The body is empty and nothing is freed, where Unity unloads unused assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text)
		{
			this.text = text;
		}
	}

	public class Texture2D : Object
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1f;
		public bool isPlaying;

		public void Play()
		{
			isPlaying = clip != null;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// The body is empty: no sound plays and isPlaying is not touched, unlike Unity, which
		/// plays the clip once.
		/// </summary>
		public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
		{
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	// a trigger starts its animation; the events registered for it reach the object's scripts
	public class Animator : Behaviour
	{
		private readonly List<(string trigger, string method, float delay)> _events = new List<(string, string, float)>();
		public readonly List<string> triggers = new List<string>();

		public void AddEvent(string trigger, string method, float delay)
		{
			_events.Add((trigger, method, delay));
		}

		/// <summary>
		/// No animation plays here: each event registered for the trigger is sent after its delay
		/// in scaled time to the object's MonoBehaviours, and only if the object is still active.
		/// </summary>
		public void SetTrigger(string name)
		{
			triggers.Add(name);
			foreach (var e in _events)
			{
				if (e.trigger == name)
				{
					PlayerLoop.After(e.delay, true, () =>
					{
						if (gameObject.activeInHierarchy)
						{
							foreach (Component c in gameObject._components.ToArray())
							{
								if (c is MonoBehaviour)
								{
									PlayerLoop.Send(c, e.method);
								}
							}
						}
					});
				}
			}
		}
	}

	public class GUIStyle
	{
	}

	// the labels drawn by OnGUI in the last frame
	public static class GUI
	{
		public static readonly List<string> labels = new List<string>();

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add(text);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 one = new Vector2(1, 1);

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector2(Vector3 v)
		{
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 one = new Vector3(1, 1, 1);

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static readonly Color white = new Color(1, 1, 1, 1);

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf
	{
		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f, MidpointRounding.ToEven);
		}
	}

	// the device's leaderboards and achievements (Game Center / Play Games): a sign-in that succeeds,
	// scores and progress kept in memory, boards shown in the log
	public class LocalUser
	{
		public bool authenticated;
		public string userName = "Player";

		/// <summary>
		/// Sign-in always succeeds at once here, where Unity's social platform may fail or ask the
		/// player.
		/// </summary>
		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback?.Invoke(true);
		}
	}

	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();
		public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public static readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				scores[board] = score;
			}
			callback?.Invoke(localUser.authenticated);
		}

		public static void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			if (localUser.authenticated)
			{
				progress[achievementID] = value;
			}
			callback?.Invoke(localUser.authenticated);
		}

		public static void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, long> s in scores)
			{
				Debug.Log("Leaderboard " + s.Key + ": " + localUser.userName + " " + s.Value);
			}
		}

		public static void ShowAchievementsUI()
		{
			foreach (KeyValuePair<string, double> p in progress)
			{
				Debug.Log("Achievement " + p.Key + ": " + p.Value + "%");
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize = 14;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			private readonly List<Action> _listeners = new List<Action>();

			public void AddListener(Action call)
			{
				_listeners.Add(call);
			}

			public void RemoveAllListeners()
			{
				_listeners.Clear();
			}

			public void Invoke()
			{
				foreach (Action call in _listeners.ToArray())
				{
					call();
				}
			}
		}

		public bool interactable = true;

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}
}
