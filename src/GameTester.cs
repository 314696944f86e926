/*
 * A Unity component with no logic of its own, only public fields for game mode, quest level,
 * stage, weather and team assets, editable in the inspector.
 */
using UnityEngine;

public class GameTester : MonoBehaviour
{
	public IngameModeDescriptorAsset modeDescriptorAsset;
	public IngameMode mode;
	public int questLevel;
	public Stage currStage;
	public Weather weather;
	public AssetTeamInformation teamInfo;
	public AssetTeamInformation pvpTeamInfo;
	public AssetTeamInformation[] alliesBarbarianTeams;
	public AssetTeamInformation[] enemiesBarbarianTeams;
	public bool useServerTeam;
}
