/*
 * Renders one row of the battle log from a SchemaAttackers record. CreateCell instantiates the
 * prefab and calls Init, which fills the honor, stone and silver labels, the stars, guild crest,
 * elapsed time and the attacker's team sprites. The outcome is shown from the defender's side: a
 * record whose attacker won is drawn as a defeat, with negative amounts and a star rating from
 * GetDefeatType. Any other record is drawn as a victory with zeroed losses. The revenge button is
 * routed to OnRevengeClick, which focuses the attacker's castle on the world map and closes the
 * shared BattleLogPopup.
 */
using UnityEngine;

public class BattleLogCell : MonoBehaviour
{
	public SpriteText _victoryLabel;
	public SpriteText _defeatLabel;
	public SpriteText _honorGained;
	public SpriteText _stoneLost;
	public SpriteText _silverLost;
	public SpriteText _attackerName;
	public GameObject _teamContainner;
	public UIButton _revengeButton;
	public SpriteText _timeLabel;
	public GuildCrest _guildCrest;
	public GameObject[] _stars;

	/// <summary>
	/// True when the attacker won, which means this player lost. OnEnable reads it to pick which
	/// outcome label is visible.
	/// </summary>
	private bool lost;
	private SchemaAttackers _info;

	/// <summary>
	/// Scale and horizontal spacing used by CreateTeamSprites, in the team container's local units.
	/// The hero values also apply to the mercenary; the pet values apply to the pet sprite.
	/// </summary>
	public float _heroSpriteScale = 0.7f;
	public float _petSpriteScale = 0.3f;
	public float _heroOffset = 0.225f;
	public float _petOffset = 0.3f;

	public static BattleLogCell CreateCell(SchemaAttackers attacker)
	{
		BattleLogCell cell = Instantiate(MapPrefabBank.Instance.battleLogCell) as BattleLogCell;
		cell.Init(attacker);
		return cell;
	}

	/// <summary>
	/// Instantiate runs this before Init has set lost, while it still holds false. Init therefore
	/// calls it again at its end so the correct label is shown.
	/// </summary>
	private void OnEnable()
	{
		_victoryLabel.gameObject.SetActiveRecursively(!lost);
		_defeatLabel.gameObject.SetActiveRecursively(lost);
	}

	public void Init(SchemaAttackers attacker)
	{
		lost = attacker.attackerWon;
		_info = attacker;

		// The button is rewired on every Init so that its click reaches OnRevengeClick on this
		// cell, looked up by method name.
		_revengeButton.transform.localScale = Vector3.one;
		_revengeButton.scriptWithMethodToInvoke = this;
		_revengeButton.methodToInvoke = "OnRevengeClick";

		if (lost)
		{
			// Honor is taken as an absolute value and the sign comes from the branch: 12 shows as
			// "-12", while 0 shows as plain "0" with no minus.
			int honor = Mathf.Abs(_info.gainedHonor.TotalHonor);
			_honorGained.Text = honor > 0 ? "-" + honor.ToString() : honor.ToString();
			_honorGained.SetColor(_defeatLabel.Color);

			// A missing collectedResources shows as 0. Otherwise the absolute amount is formatted
			// approximately, with a minus prefix only when it is above zero.
			int stone = _info.collectedResources != null ? Mathf.Abs(_info.collectedResources.stone) : 0;
			_stoneLost.Text = (stone > 0 ? "-" : string.Empty) + NumberUtil.NumberToApproximateString(stone);
			_stoneLost.SetColor(_defeatLabel.Color);

			int silver = _info.collectedResources != null ? Mathf.Abs(_info.collectedResources.silver) : 0;
			_silverLost.Text = (silver > 0 ? "-" : string.Empty) + NumberUtil.NumberToApproximateString(silver);
			_silverLost.SetColor(_defeatLabel.Color);

			// The defender count passed in is fixed at 3, so killed heroes are always measured
			// against three.
			int totalDefenders = 3;
			int starCount = GetDefeatType(totalDefenders, _info.defendingHeroesKilled, _info.castleRemainingLife);
			// Stars below starCount play their animation on start and default to animation 1. The
			// rest default to animation 0.
			for (int i = 0; i < _stars.Length; i++)
			{
				_stars[i].GetComponent<PackedSprite>().playAnimOnStart = i < starCount;
				_stars[i].GetComponent<PackedSprite>().defaultAnim = i < starCount ? 1 : 0;
			}

			// When revenge is not allowed, the button still opens the castle but is labelled
			// Check. OnRevengeClick then passes no attack id.
			if (!attacker.PlayerCanRevenge)
			{
				_revengeButton.Text = "Check";
			}
		}
		else
		{
			int honor = Mathf.Abs(_info.gainedHonor.TotalHonor);
			_honorGained.Text = honor > 0 ? "+" + honor.ToString() : honor.ToString();
			_honorGained.SetColor(_victoryLabel.Color);

			_stoneLost.Text = "0";
			_stoneLost.SetColor(_victoryLabel.Color);

			_silverLost.Text = "0";
			_silverLost.SetColor(_victoryLabel.Color);

			// A victory row shows no stars, because each star's renderer is disabled.
			for (int i = 0; i < _stars.Length; i++)
			{
				_stars[i].renderer.enabled = false;
			}

			_revengeButton.Text = "Check";
		}

		// Team sprites are only built when an attacker name is present.
		if (_info.attackerName != null && _info.attackerName != string.Empty)
		{
			_attackerName.Text = _info.attackerName;
			CreateTeamSprites();
		}

		if (_info.guild != null && _info.guild.crest != null)
		{
			_guildCrest.Setup(_info.guild.crest);
		}
		else
		{
			_guildCrest.Hide();
		}

		// Elapsed time is measured from the attack's dateTime to the corrected UTC now, and
		// truncated to whole seconds before it is formatted.
		System.TimeSpan elapsed = TimeUtil.GetCorrectedUTCNow() - attacker.dateTime;
		_timeLabel.Text = TimeUtil.SecondsToRoundString((int)elapsed.TotalSeconds);

		OnEnable();
	}

	private int GetVictoryType(int totalEnemies, int enemiesKilled, float gateLifeRatio)
	{
		if (enemiesKilled == totalEnemies)
		{
			if (gateLifeRatio > 0.5f)
			{
				return 3;
			}
			if (gateLifeRatio <= 0.5f && gateLifeRatio > 0f)
			{
				return 2;
			}
		}

		if (gateLifeRatio > 0f)
		{
			float killedRatio = (float)enemiesKilled / (float)totalEnemies;
			if (killedRatio < 0.5f)
			{
				return 1;
			}
			if (killedRatio >= 0.5f && killedRatio < 1f)
			{
				return 2;
			}
		}

		return 1;
	}

	/// <summary>
	/// Rates the defeat from 1 to 3 stars. Killing every defender gives 1, plus 1 if the castle
	/// life ratio is at or below 0.5, plus 1 more if it is at or below 0; for example, 3 of 3
	/// killed with 0.4 left gives 2. Otherwise a destroyed castle gives 1, plus 1 if any defender
	/// died; for example, 1 of 3 killed with 0 left gives 2. Any other case yields 0, which the
	/// clamp raises to 1.
	/// </summary>
	private int GetDefeatType(int totalEnemies, int enemiesKilled, float gateLifeRatio)
	{
		int result = 0;

		if (enemiesKilled == totalEnemies)
		{
			result++;
			if (gateLifeRatio <= 0.5f)
			{
				result++;
			}
			if (gateLifeRatio <= 0f)
			{
				result++;
			}
		}
		else if (gateLifeRatio <= 0f)
		{
			float killedRatio = (float)enemiesKilled / (float)totalEnemies;
			result++;
			if (killedRatio > 0f)
			{
				result++;
			}
		}

		return Mathf.Clamp(result, 1, 3);
	}

	/// <summary>
	/// Lays sprites out from the container origin in this order: heroes from the last array entry
	/// to the first, then the mercenary, then the pet. Each step moves by the offset in x and by
	/// -0.05 in z. With three heroes and the default offsets, the heroes sit at x 0, 0.225 and
	/// 0.45, the mercenary at 0.675 and the pet at 0.975.
	/// </summary>
	private void CreateTeamSprites()
	{
		Vector3 heroStep = new Vector3(_heroOffset, 0f, -0.05f);
		Vector3 petStep = new Vector3(_petOffset, 0f, -0.05f);
		Vector3 position = Vector3.zero;

		for (int i = _info.attackerTeam.Length - 1; i >= 0; i--)
		{
			SchemaAttackers.CharactersInfo character = _info.attackerTeam[i];
			GameObject heroSprite = MapPrefabBank.Instance.CreateBattleLogChar(character);
			heroSprite.transform.parent = _teamContainner.transform;
			heroSprite.transform.localScale = Vector3.one * _heroSpriteScale;
			heroSprite.transform.localPosition = position;
			// Every sprite is turned 180 degrees about Y and placed on this cell's layer.
			heroSprite.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			Hierarchy.SetLayerRecursively(heroSprite.gameObject, gameObject.layer);

			// No step follows the hero at index 0. The mercenary and pet each add their own step
			// before they are placed.
			if (i >= 1)
			{
				position += heroStep;
			}
		}

		if (_info.attackerMercenary != null && _info.attackerMercenary.charType != CharType.NotPlayerType)
		{
			position += heroStep;
			GameObject mercenarySprite = MapPrefabBank.Instance.CreateBattleLogMercenaryChar(_info.attackerMercenary);
			mercenarySprite.transform.parent = _teamContainner.transform;
			mercenarySprite.transform.localScale = Vector3.one * _heroSpriteScale;
			mercenarySprite.transform.localPosition = position;
			mercenarySprite.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			Hierarchy.SetLayerRecursively(mercenarySprite.gameObject, gameObject.layer);
		}

		if (_info.attackerPet != PetType.Invalid)
		{
			position += petStep;
			GameObject petSprite = MapPrefabBank.Instance.GetPetSprite(_info.attackerPet);
			petSprite.transform.parent = _teamContainner.transform;
			petSprite.transform.localScale = Vector3.one * _petSpriteScale;
			petSprite.transform.localPosition = position;
			petSprite.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			petSprite.gameObject.layer = gameObject.layer;
		}
	}

	/// <summary>
	/// Logs the battle as started by revenge, then focuses the attacker's castle. This record's _id
	/// is passed only when revenge is allowed. Finally the popup is closed through
	/// BattleLogPopup.Instance.
	/// </summary>
	private void OnRevengeClick()
	{
		AnalyticsManager.Instance.Logger.SetBattleStartParameters(AnalyticsLogger.BattleStartedBy.Revenge);

		IntVector2 castlePosition = new IntVector2(_info.attackerCastleCoords[0], _info.attackerCastleCoords[1]);
		if (_info.PlayerCanRevenge)
		{
			WorldMapHUD.Instance.OnFocusEnemyCastle(_info.attackerId, castlePosition, _info._id);
		}
		else
		{
			WorldMapHUD.Instance.OnFocusEnemyCastle(_info.attackerId, castlePosition, null);
		}

		BattleLogPopup.Instance.ClosePopup();
	}
}
