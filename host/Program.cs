// The start program: plays Unity's part. It registers the three scenes, starts at title_scene and runs the
// frame loop (1/60 s a frame) only when told, on typed commands from standard input or a file:
//   wait <seconds> | click <name> | type <name> <text> | tap <x> <y> | key <KeyCode> | labels |
//   objects <Component> | scene | quit
// Options: --data <folder> (saved prefs and profiles), --server <http://127.0.0.1:port> (a running web server
// stand-in), or --serve <port> (runs the web server stand-in in this process, its state in the data folder).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Sharks
{
	public static class Game
	{
		public const float Frame = 1f / 60f;

		/// <summary>Registers the scenes with the engine stand-in and loads title_scene.</summary>
		public static void Start()
		{
			Host.Scenes["title_scene"] = TitleScene.Build;
			Host.Scenes["gamePlay_scene"] = GamePlayScene.Build;
			Host.Scenes["restart_scene"] = GamePlayScene.BuildRestart;
			Host.LoadScene("title_scene");
		}

		public static void Wait(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / Frame); i < n && !Host.QuitRequested; i++) Host.Step(Frame);
		}

		static GameObject Named(string name) => Host.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>Runs one typed command; what it shows goes to Host.Output.</summary>
		public static void Run(string line)
		{
			var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0 || parts[0].StartsWith("#")) return;
			string arg = parts.Length > 1 ? parts[1] : string.Empty;
			switch (parts[0])
			{
				case "wait":
					Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "click":
					var target = Named(arg);
					var button = target?.GetComponent<UIButton>();
					if (target == null) Host.Output("! no active object named " + arg);
					else if (button != null && !button.isEnabled) Host.Output("! " + arg + " is disabled");
					else { target.GetComponent<UIEventListener>()?.Click(); Host.Step(Frame); }
					break;
				case "type":
					var field = Named(arg);
					string text = parts.Length > 2 ? parts[2] : string.Empty;
					if (field?.GetComponent<UIInput>() != null) field.GetComponent<UIInput>().value = text;
					else if (field?.GetComponent<UILabel>() != null) field.GetComponent<UILabel>().text = text;
					else Host.Output("! no active text field named " + arg);
					break;
				case "tap":
					var xy = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
					Input.Tap(new Vector3(float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[2], System.Globalization.CultureInfo.InvariantCulture), 0f));
					Host.Step(Frame);
					break;
				case "key":
					Input.PressKey(Enum.Parse<KeyCode>(arg, true));
					Host.Step(Frame);
					break;
				case "labels":
					foreach (var g in Host.SceneObjects().Where(g => g.activeInHierarchy && g.transform.lossyScale != Vector3.zero))
					{
						string shown = g.GetComponent<UILabel>()?.text ?? g.GetComponent<EasyFontTextMesh>()?.Text;
						if (!string.IsNullOrWhiteSpace(shown)) Host.Output("  " + g.name + ": " + shown.Replace("\n", "\\n"));
					}
					break;
				case "objects":
					foreach (var g in Host.SceneObjects().Where(g => g.activeInHierarchy && g.GetComponents<Component>().Any(c => c.GetType().Name == arg)))
						Host.Output("  " + g.name + " " + g.transform.position);
					break;
				case "scene":
					Host.Output("  " + Host.SceneName);
					break;
				case "quit":
					Host.QuitRequested = true;
					break;
				default:
					Host.Output("! unknown command: " + parts[0]);
					break;
			}
		}

		static void Main(string[] args)
		{
			TextReader input = Console.In;
			int serve = -1;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--data") Application.persistentDataPath = args[++i];
				else if (args[i] == "--server") WWW.Proxy = args[++i];
				else if (args[i] == "--serve") serve = int.Parse(args[++i]);
				else input = new StreamReader(args[i]);
			}
			using var server = serve < 0 ? null
				: new GameServer(serve, Path.Combine(Application.persistentDataPath, "server.json"), Path.Combine(AppContext.BaseDirectory, "achievements.txt"));
			if (server != null) WWW.Proxy = "http://127.0.0.1:" + server.Port;
			string last = null; int repeats = 0;
			void Flush() { if (repeats > 0) Console.WriteLine("  (repeated " + repeats + " more times)"); last = null; repeats = 0; }
			Host.Output = text =>
			{
				if (text == last) { repeats++; return; }
				Flush();
				Console.WriteLine(text);
				last = text;
			};
			Start();
			string line;
			while (!Host.QuitRequested && (line = input.ReadLine()) != null)
			{
				Flush();
				Console.WriteLine("> " + line);
				Run(line);
			}
			Flush();
			PlayerPrefs.Save();
		}
	}
}
