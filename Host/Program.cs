// The start: builds the scene, runs its frames and reads typed commands from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Host
{
	/// <summary>
	/// Picks the language, builds the scene, runs one frame, then runs each line of standard input
	/// as a command until input ends.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			SystemLanguage language = Application.systemLanguage;
			int i = Array.IndexOf(args, "--language");
			if (i >= 0 && i + 1 < args.Length)
			{
				// Matching ignores case, so "chinese" works; an unknown name throws here, before
				// any scene exists.
				language = Enum.Parse<SystemLanguage>(args[i + 1], true);
			}
			Scene.Build(language, args.Contains("--offline"));
			Commands.Frame();

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Commands.Execute(line, Console.Out);
			}
		}
	}

	/// <summary>
	/// Turns text commands into reflection calls on the built scene, printing results and errors to
	/// the given writer.
	/// </summary>
	public static class Commands
	{
		public static void Frame()
		{
			// A frame lasts 1/targetFrameRate seconds, or 1/60 when the rate is not positive; a
			// rate of 30 gives about 0.033 s.
			PlayerLoop.Step(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60));
		}

		// runs one command, then one frame
		public static void Execute(string line, TextWriter output)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				return;
			}
			try
			{
				switch (words[0])
				{
					case "click":
						Click(words[1], words.Length > 2 ? words[2] : null, words.Skip(3).ToArray());
						break;
					case "call":
						// The last dot splits type from method, so "call EventManager.UpdateCoin
						// 100 true shop" calls the static UpdateCoin(100, true,
						// UpdateCoinType.shop) on a type from GameMain's assembly.
						int dot = words[1].LastIndexOf('.');
						Type type = typeof(GameMain).Assembly.GetType(words[1].Substring(0, dot), true);
						Invoke(null, type.GetMethods(BindingFlags.Public | BindingFlags.Static), words[1].Substring(dot + 1), words.Skip(2).ToArray());
						break;
					case "wait":
						PlayerLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
						break;
					case "press":
						// Everything after "press " counts as one text with its spaces kept, so
						// "press Try again" passes "Try again".
						if (!NPBinding.UI.Press(line.Trim().Substring(6)))
						{
							output.WriteLine("no dialog button " + line.Trim().Substring(6));
						}
						break;
					case "show":
						Show(output);
						break;
					default:
						output.WriteLine("commands: click OBJECT [METHOD [ARG...]], call TYPE.METHOD [ARG...], wait SECONDS, press TEXT, show");
						break;
				}
			}
			catch (Exception e)
			{
				// Reflection wraps the called method's exception, so the inner message is the one
				// printed; no error ends the input loop.
				output.WriteLine("Exception: " + (e is TargetInvocationException ? e.InnerException : e).Message);
			}
			// Runs after failed commands too; only a blank line skips the frame.
			Frame();
		}

		// calls a public method of the object or one of its components, as a button wired in a scene
		// does; with no method, presses the object's button
		private static void Click(string path, string method, string[] args)
		{
			// Inactive objects are found only for SetActive, so "click popup_quit SetActive true"
			// can reach a hidden panel.
			GameObject go = Find(path, method == "SetActive");
			if (go == null)
			{
				throw new ArgumentException("no active object " + path);
			}
			if (method == null)
			{
				go.GetComponent<Button>().onClick.Invoke();
				return;
			}
			// The object itself comes first, then its components in order; the first one with a
			// matching method takes the call.
			foreach (object target in new object[] { go }.Concat(go.GetComponents()))
			{
				if (Invoke(target, target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance), method, args))
				{
					return;
				}
			}
			throw new ArgumentException("no method " + method + " on " + path);
		}

		/// <summary>
		/// Takes the first method of that name whose parameters cover the arguments and whose
		/// leftover parameters are all optional, e.g. Foo(int a, bool b = false) with ["3"] gets
		/// (3, false). With no match it returns false for an instance, so Click tries the next
		/// component, but throws for a static call.
		/// </summary>
		private static bool Invoke(object target, MethodInfo[] methods, string name, string[] args)
		{
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] parameters = m.GetParameters();
				if (m.Name != name || parameters.Length < args.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional))
				{
					continue;
				}
				object[] values = parameters.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
				m.Invoke(target, values);
				return true;
			}
			if (target == null)
			{
				throw new ArgumentException("no method " + name);
			}
			return false;
		}

		private static object Convert(string text, Type type)
		{
			if (type.IsEnum)
			{
				return Enum.Parse(type, text, true);
			}
			return System.Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		// a path of names from any object down its children; a number picks a child by its index
		public static GameObject Find(string path, bool includeInactive = false)
		{
			string[] names = path.Split('/');
			// Active candidates are tried first, since false sorts before true.
			foreach (GameObject go in All().Where(o => o.name == names[0]).OrderBy(o => !o.activeInHierarchy))
			{
				Transform t = go.transform;
				foreach (string name in names.Skip(1))
				{
					// A number in range picks a child by index; otherwise, an out-of-range number
					// included, the child with that name is used. Once a step gives null the path
					// stays null.
					t = t == null ? null : int.TryParse(name, out int index) && index < t.childCount ? t.GetChild(index) : t.Cast<Transform>().FirstOrDefault(c => c.name == name);
				}
				if (t != null && (includeInactive || t.gameObject.activeInHierarchy))
				{
					return t.gameObject;
				}
			}
			return null;
		}

		private static IEnumerable<GameObject> All()
		{
			return PlayerLoop.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);
		}

		// each text on screen with the path of its object, the GUI labels and the device's dialog
		private static void Show(TextWriter output)
		{
			foreach (GameObject go in All().Where(o => o.activeInHierarchy))
			{
				Text text = go.GetComponent<Text>();
				if (text != null && text.enabled && text.text != "")
				{
					output.WriteLine(PathOf(go.transform) + ": " + text.text);
				}
			}
			foreach (string label in GUI.labels.Where(l => !string.IsNullOrEmpty(l)))
			{
				output.WriteLine("GUI: " + label);
			}
			AlertDialog dialog = NPBinding.UI.Dialog;
			if (dialog != null)
			{
				output.WriteLine("dialog: " + dialog.Title + " - " + dialog.Message + " [" + string.Join(" | ", dialog.Buttons) + "]");
			}
		}

		private static string PathOf(Transform t)
		{
			// Gives paths such as "canvas_ui_menu/navigation/coins".
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}
	}
}
