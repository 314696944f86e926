// The start, as the README runs it (its own process, as the host would be): the game comes up on the engine
// stand-in against the server stand-in, and its own flow takes a new user from the login screen on.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewUserGoesFromTheLoginScreenIntoTheGame()
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe");
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" --until TutorialBattle --frames 3000 --speed 4")
		{
			WorkingDirectory = Path.GetDirectoryName(BattleRig.DataDir),
			RedirectStandardOutput = true,
			RedirectStandardInput = true,
			UseShellExecute = false
		};
		using (Process run = Process.Start(start))
		{
			run.StandardInput.Close();
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.True(run.ExitCode == 0, output);
			Assert.Matches(@"state LoginScreen[\s\S]*constants-A\.sig[\s\S]*state TutorialBattle", output);
		}
	}
}
