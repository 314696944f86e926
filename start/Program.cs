// The start command: runs the game on the engine stand-in against the server stand-in (see GameHost), printing
// each state GameManager enters; reads the player's input as lines from the console:
//   press <path>   type <path> <text> (appends)   clear <path> [<text>] (empties the field first, as the keyboard's
//   delete would)   alert <button>   screen   frames <n>   wait <State>   wait <path> (until it shows)
//   wait <path> "<text>" (until the label there reads the text)   pause   resume   (the device suspends and
//   resumes the app)   scene <name> (a development scene, added)
//   gui <label> (a button or toggle of the immediate-mode GUI)   guitype <n> <text> (its n-th text field, from 0)
//   server <key>   (the server stand-in's record of the player under that key, e.g. bankBalances)
//   touch <x> <y> [frames]   drag <x> <y> <x2> <y2> [frames]   (screen pixels from the bottom left; the next line
//   waits until the finger is lifted)   touch <path> [frames]   drag <path> to <path> [frames]   (at the objects)
// A path names objects by their names from the root ("Root/Child/Leaf"); a step "Name[n]" takes the n-th (from 0) of
// the same-named objects there ("HomeCastle(Clone)/Stonecutter/Floor1[0]", a list's "Row[2]").
// Usage: Start.exe [--until <State>] [--frames <n>] [--speed <x>] [--data <folder>] [--save <folder>] [--skip-tutorial]
// (--skip-tutorial: the debug menu's SkipTutorial, the login reports both tutorials finished)
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		GameManager.State? until = null;
		int maxFrames = int.MaxValue;
		string data = "data", save = null;
		double speed = 1;
		bool skipTutorial = args.Contains("--skip-tutorial");
		args = args.Where(a => a != "--skip-tutorial").ToArray();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--until") until = (GameManager.State)Enum.Parse(typeof(GameManager.State), args[i + 1]);
			else if (args[i] == "--frames") maxFrames = int.Parse(args[i + 1]);
			else if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--save") save = args[i + 1];
			else if (args[i] == "--speed") speed = double.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
		}

		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();

		// The host sets the game's settings before anything reads them (GameInfo reads them all at its first use).
		GameHost host = GameHost.Start(data, save);
		GameInfo.forceTutorialState = skipTutorial;
		host.Speed = speed;
		int hold = 0;
		GameManager.State? wait = null;
		bool reached = false;
		while (!Engine.QuitRequested && Time.frameCount < maxFrames && !reached)
		{
			string line;
			// Piped input is taken in order, each line when the ones before it are done; typed input as it comes.
			if (_waitFor != null && Shows(_waitFor, _waitText)) _waitFor = null;
			if (hold == 0 && wait == null && _waitFor == null && (Console.IsInputRedirected ? lines.TryTake(out line, lines.IsCompleted ? 0 : -1) : lines.TryTake(out line)))
			{
				Execute(host, line.Trim(), ref hold, ref wait);
				continue;
			}
			int seen = host.States.Count;
			host.Step();
			if (hold > 0) hold--;
			for (int i = seen; i < host.States.Count; i++)
			{
				if (host.States[i] == wait) wait = null;
				if (host.States[i] == until) reached = true;
			}
		}
		Console.WriteLine("[frame " + Time.frameCount + "] stop: " + (reached ? "reached " + until : Engine.QuitRequested ? "the game quit" : "frame limit"));
		Console.Write(host.Screen());
		host.Stop();
		return until == null || reached ? 0 : 1;
	}

	private static string _waitFor, _waitText;

	/// <summary>Whether the object at the path shows (text: and its label reads the text; the path may go on
	/// through fields, as Screen names the parts).</summary>
	private static bool Shows(string path, string text)
	{
		if (text == null) return GameHost.Find(path) != null;
		object label = GameHost.Resolve(path);
		if (label is GameObject) label = ((GameObject)label).GetComponent<SpriteText>();
		return label is SpriteText && ((SpriteText)label).Text == text;
	}

	private static void Execute(GameHost host, string line, ref int hold, ref GameManager.State? wait)
	{
		string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		Console.WriteLine("> " + line);
		try
		{
			switch (words[0])
			{
			case "press": host.Press(line.Substring(6).Trim()); break;
			case "type":
			case "clear": host.Type(words[1], words.Length > 2 ? words[2].Replace("\\n", "\n") : "", words[0] == "clear"); break;
			case "alert": host.Alert(line.Substring(6).Trim()); break;
			case "screen": Console.Write(host.Screen()); break;
			case "server": Console.WriteLine("  server " + words[1] + ": " + host.Server.State.ById(PlayerId.CoreUserId).Data[words[1]].ToString(Newtonsoft.Json.Formatting.None)); break;
			case "pause": Engine.Pause(true); break;
			case "gui": GUI.PendingClick = line.Substring(4).Trim(); break;
			case "guitype": GUI.PendingField = int.Parse(words[1]); GUI.PendingText = words.Length > 2 ? words[2] : ""; break;
			case "scene": Application.LoadLevelAdditive(words[1]); break;
			case "resume": Engine.Pause(false); break;
			case "frames": hold = int.Parse(words[1]); break;
			case "touch":
			case "drag":
				string rest = line.Substring(words[0].Length).Trim();
				float[] n = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => { float f; return float.TryParse(w, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : float.NaN; }).ToArray();
				int to = words[0] == "touch" ? 0 : 2, frames = n.Length > to + 2 ? (int)n[to + 2] : 1;
				if (!n.Any(float.IsNaN)) host.Touch(new Vector2(n[0], n[1]), new Vector2(n[to], n[to + 1]), frames);
				else
				{
					// Objects by path: "touch <path> [frames]", "drag <path> to <path> [frames]".
					string[] ends = rest.Split(new[] { " to " }, 2, StringSplitOptions.None);
					string last = ends[ends.Length - 1];
					int space = last.LastIndexOf(' '), given;
					frames = words[0] == "touch" ? 1 : 20;
					if (GameHost.Find(last) == null && space > 0 && int.TryParse(last.Substring(space + 1), out given)) { frames = given; ends[ends.Length - 1] = last.Substring(0, space); }
					host.Touch(GameHost.ScreenPoint(ends[0]), GameHost.ScreenPoint(ends[ends.Length - 1]), frames, GameHost.Resolve(ends[0]) as IUIObject);
				}
				hold = frames + 1;
				break;
			case "wait":
				GameManager.State state;
				if (Enum.TryParse(words[1], out state)) wait = state;
				else
				{
					// "wait <path> "<text>"": until the label there reads the text.
					string what = line.Substring(5).Trim();
					int quote = what.EndsWith("\"") ? what.IndexOf(" \"") : -1;
					_waitFor = quote < 0 ? what : what.Substring(0, quote);
					_waitText = quote < 0 ? null : what.Substring(quote + 2, what.Length - quote - 3);
				}
				break;
			default: Console.WriteLine("commands: press <path> | type <path> <text> | clear <path> [<text>] | alert <button> | screen | server <key> | pause | resume | scene <name> | gui <label> | guitype <n> <text> | frames <n> | wait <State> | wait <path> [\"<text>\"] | touch <x> <y> [frames] | drag <x> <y> <x2> <y2> [frames] | touch <path> [frames] | drag <path> to <path> [frames]"); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}
}
