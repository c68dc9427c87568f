using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// each test starts the Host's scene afresh and drives it with the Host's typed commands
	public abstract class HostTest
	{
		protected HostTest(SystemLanguage language = SystemLanguage.English, bool offline = false)
		{
			// xUnit makes a new instance for each test, so every test builds its own scene here.
			Scene.Build(language, offline);
			Commands.Frame();
		}

		/// <summary>
		/// All commands write to one shared writer, so the text returned holds their output in
		/// order.
		/// </summary>
		protected static string Run(params string[] commands)
		{
			var output = new StringWriter();
			foreach (string command in commands)
			{
				Commands.Execute(command, output);
			}
			return output.ToString();
		}

		/// <summary>
		/// Read again on every access, so it follows the GameMain of the scene built last.
		/// </summary>
		protected static GameConfig Config
		{
			get { return Singleton<GameMain>.Instance.config; }
		}
	}
}
