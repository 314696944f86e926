// The start, as the README runs it (its own process, as the host would be): the game comes up on the engine
// stand-in against the server stand-in, and its own flow takes a new user from the login screen on.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void NewUserGoesFromTheLoginScreenThroughTheTutorialBattleToTheHomeCastle()
	{
		string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Start.exe");
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" --until HomeCastle --frames 9000 --speed 10")
		{
			WorkingDirectory = Path.GetDirectoryName(BattleRig.DataDir),
			RedirectStandardOutput = true,
			RedirectStandardInput = true,
			UseShellExecute = false
		};
		using (Process run = Process.Start(start))
		{
			// The new user's input, as the README's example types it.
			run.StandardInput.Write(File.ReadAllText(Path.Combine(start.WorkingDirectory, "start", "newuser.txt")));
			run.StandardInput.Close();
			string output = run.StandardOutput.ReadToEnd();
			run.WaitForExit();
			Assert.True(run.ExitCode == 0, output);
			Assert.Matches(@"state LoginScreen[\s\S]*constants-A\.sig[\s\S]*state TutorialBattle[\s\S]*state HomeCastle", output);
		}
	}
}
