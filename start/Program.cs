// The start command: runs the game on the engine stand-in against the server stand-in (see GameHost), printing
// each state GameManager enters; reads the player's input as lines from the console:
//   press <path>   type <path> <text>   alert <button>   screen   frames <n>   wait <State>
//   touch <x> <y> [frames]   drag <x> <y> <x2> <y2> [frames]   (screen pixels from the bottom left; the next line
//   waits until the finger is lifted)
// Usage: Start.exe [--until <State>] [--frames <n>] [--speed <x>] [--data <folder>] [--save <folder>]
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

		GameHost host = GameHost.Start(data, save);
		host.Speed = speed;
		int hold = 0;
		GameManager.State? wait = null;
		bool reached = false;
		while (!Engine.QuitRequested && Time.frameCount < maxFrames && !reached)
		{
			string line;
			// Piped input is taken in order, each line when the ones before it are done; typed input as it comes.
			if (hold == 0 && wait == null && (Console.IsInputRedirected ? lines.TryTake(out line, lines.IsCompleted ? 0 : -1) : lines.TryTake(out line)))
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
			case "type": host.Type(words[1], words.Length > 2 ? words[2].Replace("\\n", "\n") : ""); break;
			case "alert": host.Alert(line.Substring(6).Trim()); break;
			case "screen": Console.Write(host.Screen()); break;
			case "frames": hold = int.Parse(words[1]); break;
			case "touch":
			case "drag":
				float[] n = line.Substring(words[0].Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(w => float.Parse(w, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
				int to = words[0] == "touch" ? 0 : 2, frames = n.Length > to + 2 ? (int)n[to + 2] : 1;
				host.Touch(new Vector2(n[0], n[1]), new Vector2(n[to], n[to + 1]), frames);
				hold = frames + 1;
				break;
			case "wait": wait = (GameManager.State)Enum.Parse(typeof(GameManager.State), words[1]); break;
			default: Console.WriteLine("commands: press <path> | type <path> <text> | alert <button> | screen | frames <n> | wait <State> | touch <x> <y> [frames] | drag <x> <y> <x2> <y2> [frames]"); break;
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(e.Message);
		}
	}
}
