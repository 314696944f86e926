/*
 * One entry in a list of Warmaster researches. SetContent binds it to a listener and research
 * type, caches the level and calls Refresh. Refresh rebuilds the name, descriptions and icon, then
 * re-runs OnEnable to pick which node shows. OnEnable also sets _isVisible, which Update uses to
 * switch renderers between the research button and the disabled button. Update rebuilds when the
 * cached level falls behind the cache and hides both nodes while the cache is unloaded. Selection
 * and button clicks pass this entry to the listener.
 */
using UnityEngine;

public class WarMasterContent : BaseContent
{
	public SpriteText researchName;
	public SpriteText researchDescription;
	public ResearchAvailableInterface upgradeAvailableNode;
	public ResearchOngoing upgradeOngoingNode;
	public Transform iconContainer;
	public UIButton _researchButton;
	public SpriteBase[] _researchButtonPieces;
	public SpriteBase[] _disabledButton;
	private WarmasterResearch _type;
	private int _level;
	private ContentListListener _listener;
	private GameObject _icon;
	private bool _isVisible = true;

	public WarmasterResearch Type
	{
		get
		{
			return this._type;
		}
	}

	public int Level
	{
		get
		{
			return this._level;
		}
	}

	/// <summary>
	/// True whenever the research is not currently upgrading.
	/// </summary>
	public bool CanResearch
	{
		get
		{
			ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(this._type);
			return !researchBasicInfo.IsUpgrading;
		}
	}

	public void SetContent(ContentListListener listener, WarmasterResearch type)
	{
		this.researchName.Text = string.Empty;
		this.researchDescription.Text = string.Empty;
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(type);
		this._listener = listener;
		this._type = type;
		this._level = researchBasicInfo.schemaResearch.current.level;
		this.Refresh();
		this.upgradeAvailableNode.Init(type);
		this.upgradeOngoingNode.Init(type);
		this._researchButton.scriptWithMethodToInvoke = this;
		this._researchButton.methodToInvoke = "ResearchClicked";
		// Called directly because Unity runs OnEnable only on activation, which may have happened
		// before a listener existed.
		this.OnEnable();
		Hierarchy.SetLayerRecursively(base.gameObject, CollisionLayers.GUI);
	}

	private void OnEnable()
	{
		// Until SetContent assigns a listener, nothing is decided and the nodes keep their state.
		if (this._listener == null)
		{
			return;
		}
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(this._type);
		// Three cases. If the research is unavailable, or another upgrade is running while this
		// one sits at 0%, the available node shows with the button disabled. Above 0%, the ongoing
		// node shows and _isVisible keeps its value. Otherwise the available node shows with the
		// button enabled.
		if (!researchBasicInfo.CanResearch(this._type) || (CacheHomeCastle.GetResearchUpgradeOngoing() != null && researchBasicInfo.GetUpgradePercentage() == 0f))
		{
			Hierarchy.EnsureGameObjectActivity(this.upgradeAvailableNode, true);
			Hierarchy.EnsureGameObjectActivity(this.upgradeOngoingNode, false);
			this._isVisible = false;
		}
		else if (researchBasicInfo.GetUpgradePercentage() > 0f)
		{
			Hierarchy.EnsureGameObjectActivity(this.upgradeAvailableNode, false);
			Hierarchy.EnsureGameObjectActivity(this.upgradeOngoingNode, true);
		}
		else
		{
			Hierarchy.EnsureGameObjectActivity(this.upgradeAvailableNode, true);
			Hierarchy.EnsureGameObjectActivity(this.upgradeOngoingNode, false);
			this._isVisible = true;
		}
		// Only a visible available node is refreshed.
		if (this.upgradeAvailableNode.gameObject.active)
		{
			this.upgradeAvailableNode.Refresh();
		}
	}

	protected override void ContentSelected(ref POINTER_INFO info)
	{
		this.Selected();
	}

	public void Selected()
	{
		this._listener.ContentSelected(this);
	}

	public void Refresh()
	{
		this.SetupContentDescription();
		this.SetupMainDescription();
		this.SetupIcon();
		this.OnEnable();
	}

	private void SetupContentDescription()
	{
		if (this.researchName != null)
		{
			// Level 0 shows the bare name; level 3 shows the name followed by " LVL 3".
			if (this._level > 0)
			{
				this.researchName.Text = WarmasterResearchUtil.GetName(this._type) + " LVL " + this._level;
			}
			else
			{
				this.researchName.Text = WarmasterResearchUtil.GetName(this._type);
			}
		}
		if (this.researchDescription != null)
		{
			string summaryDescription = WarmasterResearchUtil.GetSummaryDescription(this._type);
			Upgradeable current = CacheHomeCastle.GetResearchSpecificInfos().GetSchemaResearchForResearchType(this._type).current;
			SchemaTBTable.UpgradeableConsts research = TBTable.Info.WarmasterResearches.GetResearch(current);
			this.researchDescription.Text = research.ProcessDescription(summaryDescription);
		}
	}

	private void SetupMainDescription()
	{
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(this._type);
		UpgradeableWrapper<Upgradeable> schemaResearchForResearchType = CacheHomeCastle.GetResearchSpecificInfos().GetSchemaResearchForResearchType(this._type);
		DescriptionButtonType descriptionButtonType = DescriptionButtonType.None;
		string str;
		SchemaTBTable.UpgradeableConsts upgradeableConsts = TBTable.Info.WarmasterResearches.GetResearchNextLvl(schemaResearchForResearchType.current);
		// A non-null next level means the research can still grow, so the next level is described.
		// At max level, the current level's constants and description are used.
		if (upgradeableConsts != null)
		{
			if (researchBasicInfo.CanResearch(this._type))
			{
				str = WarmasterResearchUtil.GetLongNextLevelDescription(this._type);
			}
			else
			{
				// Shown when a next level exists but CanResearch refuses it.
				str = "Upgrade the Warmaster to unlock this research.";
			}
		}
		else
		{
			upgradeableConsts = TBTable.Info.WarmasterResearches.GetResearch(schemaResearchForResearchType.current);
			str = WarmasterResearchUtil.GetLongCurrentLevelDescription(this._type);
		}
		// The description button is always None here.
		string desc = upgradeableConsts.ProcessDescription(str);
		Description newDescription = new Description(DescriptionArea.Mode.WarMaster, WarmasterResearchUtil.GetName(this._type), desc, descriptionButtonType);
		this.SetDescription(newDescription);
	}

	private void SetupIcon()
	{
		// The old icon is destroyed first so refreshes don't stack icons in the container.
		if (this._icon != null)
		{
			UnityEngine.Object.Destroy(this._icon);
			this._icon = null;
		}
		// Mathf.Max makes level 0 use the level 1 icon.
		this._icon = IconBankManager.Instance.GetWarmasterResearchesIcon(this._type, Mathf.Max(1, this._level), false);
		this._icon.layer = base.gameObject.layer;
		this._icon.transform.parent = this.iconContainer;
		this._icon.transform.localPosition = Vector3.zero;
		this._icon.transform.localScale = Vector3.one;
	}

	public Price GetPrice()
	{
		return this.upgradeAvailableNode.GetPrice();
	}

	private void Update()
	{
		if (!CentralCache.HasLoaded())
		{
			Hierarchy.EnsureGameObjectActivity(this.upgradeAvailableNode, false);
			Hierarchy.EnsureGameObjectActivity(this.upgradeOngoingNode, false);
			return;
		}
		ResearchBasicInfo researchBasicInfo = CacheHomeCastle.GetResearchBasicInfo(this._type);
		// A level change in the cache, such as a finished upgrade, triggers a full Refresh.
		if (researchBasicInfo.schemaResearch.current.level != this._level)
		{
			this._level = researchBasicInfo.schemaResearch.current.level;
			this.Refresh();
		}
		// Renderers are toggled only while the object is active.
		if (base.gameObject.active)
		{
			this.SetRenderer(this._researchButtonPieces, this._isVisible);
			this.SetRenderer(this._disabledButton, !this._isVisible);
		}
	}

	private void ResearchClicked()
	{
		this._listener.ButtonClicked(this);
	}
}
