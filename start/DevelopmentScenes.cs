// The development scenes (see GameHost): each holds one of the game's developer tools, which a developer adds to
// the running game by its scene's name ("scene ServerTester" typed at the start); the configuration scene's tool
// starts the game's first scene.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static readonly Type[] DevelopmentTools = { typeof(ServerTester), typeof(DebugMemoryUse), typeof(ConfigController), typeof(GuildTester),
		typeof(PopulateServer), typeof(BattleSimulator), typeof(SecurityTest), typeof(TestS3) };

	/// <summary>The development scene of that name, if it is one: its tool on the scene's root.</summary>
	private static bool DevelopmentScene(GameObject root, string scene)
	{
		Type tool = DevelopmentTools.FirstOrDefault(t => t.Name == scene);
		if (tool == null) return false;
		Component script = root.AddComponent(tool);
		if (script is ConfigController) ((ConfigController)script)._gameStartScene = "Bootstrap";
		// The simulator's scene stands two fighters of the battle it is added to: a hero and an enemy.
		BattleSimulator simulator = script as BattleSimulator;
		if (simulator != null)
		{
			CharController[] fighters = UnityEngine.Object.FindObjectsOfType(typeof(CharController)).Cast<CharController>().ToArray();
			simulator.copy1 = fighters.FirstOrDefault(c => !c.isEnemy);
			simulator.copy2 = fighters.FirstOrDefault(c => c.isEnemy);
		}
		return true;
	}
}
