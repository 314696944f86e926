// The missions' parts of the scenes (see GameHost): the mission icon bank of the result screen's mission row, with
// a blank icon (a texture of the asset bundle) for each quest mode, region and hero a mission can ask for.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	private static void MissionIcons(MissionIconBank bank)
	{
		Func<object, SingleIconBank> icon = what => new SingleIconBank { iconPath = "MissionIcon" + what };
		bank._quests = Enum.GetValues(typeof(IngameMode)).Cast<IngameMode>().Select(m => new QuestIconMapping { quest = m, bank = icon(m) }).ToArray();
		bank._regions = Enum.GetValues(typeof(Stage)).Cast<Stage>().Select(s => new RegionIconMapping { region = s, bank = icon(s) }).ToArray();
		bank._heroes = Enum.GetValues(typeof(CharType)).Cast<CharType>().Select(c => new HeroIconMapping { hero = c, bank = icon(c) }).ToArray();
		bank._enemies = new EnemyIconBankMapping[0];
		bank._raids = new RaidIconMapping[0];
		bank._skills = new SkillIconMapping[0];
	}
}
