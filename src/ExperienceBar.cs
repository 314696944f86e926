/*
 * Shows a blacksmith's experience as a horizontally scaled sprite plus a rank title. Init stores
 * the level-up listener and starts on the weaponsmith from the cached home castle skills, and
 * ChangeCurrentSmith switches smith by equipment slot. Successful craft requests are queued, and
 * Update hands them one per frame to a coroutine whose XP award fills this bar.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ExperienceBar : MonoBehaviour, BarInterface
{
	public PackedSprite currentValueBar;
	public SpriteText rankTitle;
	public BlacksmithSkill currentBlacksmith;
	private LevelUpListener _listener;
	/// <summary>
	/// Level 1 maps to index 0, and the array length is also the level at which the bar stops
	/// showing partial progress.
	/// </summary>
	static readonly string[] rankNames = new [] 
	{ 
		"Apprentice", "Artisan",
		"Expert", "Remarkable",
		"Honored", "Master",
		"Grandmaster", "Notorious",
		"Majestic", "Divine",
	};

	static public int RankLimitCount
	{
		get
		{
			return ExperienceBar.rankNames.Length;
		}
	}

	/// <summary>
	/// Created in Awake and filled by NotifyRequestSuccessful.
	/// </summary>
	Queue<CraftRequest> requestsToProcess;

	void Awake()
	{
		this.requestsToProcess = new Queue<CraftRequest>();
	}

	public void Init(LevelUpListener listener)
	{
		this._listener = listener;
		var completSmiths = CacheHomeCastle.GetCompleteBlacksmithSkills();
		this.currentBlacksmith = completSmiths != null ? completSmiths.weaponsmith : null;
		if (this.currentBlacksmith != null)
		{
			this.UpdateCurrentBar(this.currentBlacksmith.xpRatio, this.currentBlacksmith.level);
		}
	}

	void Update()
	{
		if (this.requestsToProcess.Count > 0)
		{
			// Each coroutine is started without waiting for the previous one, so requests on
			// successive frames can animate at once.
			this.StartCoroutine(this.ProcessCraftRequest(this.requestsToProcess.Dequeue()));
		}
	}

	void OnEnable()
	{
		if (this.currentBlacksmith != null)
		{
			this.ChangeCurrentSmith(this.currentBlacksmith.slot);
		}
	}

	public void ChangeCurrentSmith(EquipSlot slot)
	{
		var completSmiths = CacheHomeCastle.GetCompleteBlacksmithSkills();
		// Only logs, then continues. The null guards below leave currentBlacksmith null and skip
		// the bar update.
		if (completSmiths == null || completSmiths.armorsmith == null)
		{
			Debug.LogError("Blacksmith Skills");
		}

		switch (slot)
		{
			case EquipSlot.Accessory: // Jewelcrafter
				this.currentBlacksmith = completSmiths != null ? completSmiths.jewelcrafter : null;
				break;
			case EquipSlot.Armor: // Armorsmith
				this.currentBlacksmith = completSmiths != null ? completSmiths.armorsmith : null;
				break;
			case EquipSlot.Helm: // Helmsmith
				this.currentBlacksmith = completSmiths != null ? completSmiths.helmsmith : null;
				break;
			case EquipSlot.Weapon: // Weaponsmith
				this.currentBlacksmith = completSmiths != null ? completSmiths.weaponsmith : null;
				break;
			case EquipSlot.Sidearm: // Sidearm crafter
				this.currentBlacksmith = completSmiths != null ? completSmiths.sidearmcrafter : null;
				break;
			// currentBlacksmith keeps its previous smith here, so the bar is redrawn for that
			// smith.
			default:
				Debug.LogError("Invalid Slot for Item");
				break;
		}
		if (this.currentBlacksmith != null)
		{
			this.UpdateCurrentBar(this.currentBlacksmith.xpRatio, this.currentBlacksmith.level);
		}

	}

	IEnumerator ProcessCraftRequest(CraftRequest request)
	{
		var xpAward = request.result.xpAward;

		// Places the award one unit along -z from the bar.
		var pos = this.gameObject.transform.position + Vector3.back;
		xpAward.Setup(pos, true);

		yield return StartCoroutine(xpAward.FillBar(this));
	}

	public void NotifyRequestSuccessful(CraftRequest request)
	{
		this.requestsToProcess.Enqueue(request);
	}

	public void UpdateTargetBar(float newValue)
	{
	}

	public void UpdateCurrentBar(float newValue, int level)
	{
		// For level 3 with newValue 0.4 the bar is 40% wide. At level 10 or above it is drawn
		// full.
		if (level < ExperienceBar.rankNames.Length)
		{
			this.currentValueBar.transform.localScale = new Vector3(newValue, 1, 1);
		}
		else
		{
			this.currentValueBar.transform.localScale = new Vector3(1, 1, 1);
		}
		this.UpdateBlacksmithRankName(level);
	}

	private void UpdateBlacksmithRankName(int level)
	{
        // Level 0 clamps to Apprentice and level 12 clamps to Divine.
        var rankIndex = Mathf.Clamp(level - 1, 0, ExperienceBar.rankNames.Length-1);
        this.rankTitle.Text = ExperienceBar.rankNames[rankIndex] + " " + this.currentBlacksmith.GetName();
	}

	public void LevelUp()
	{
		// Requires Init to have run first, since that is where the listener is set.
		this._listener.LevelUp();
	}
}
