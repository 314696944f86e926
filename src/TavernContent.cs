/*
 * One tavern row for a single mercenary. SetContent stores the data, builds a 3D model, the
 * description and the level, life and price labels, and wires both buttons to ButtonClicked.
 * OnEnable and Refresh set which buttons show from ownership and the controller's current slot.
 * Refresh can also put a fresh model into the team display. Selection and clicks go to the
 * listener, which MenuTavernController sets to itself.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class TavernContent : BaseContent 
{
    const int _textureLevelLow = 1;
    const int _textureLevel = 0;

	public SpriteText		_classTitle;
	public UIButton			_hireButton;
	public UIButton			_equipButton;
	public SpriteBase[]		_equipButtonPieces;
    public SpriteBase[]     _disabledButton;
	public CurrencyField	_currencyField;
	public GuildCrest		_guildCrest;
    public GameObject       _facebookIcon;
	
	public SpriteText		_levelValue;
	public GenericBar 		_lifeBar;
	public SpriteText		_percentageLabel;

	private ContentListListener _listener;
	
	private SchemaMercenary _info;

	private GameObject model;

	private MenuTavernController _controller;
	/// <summary>
	/// False when no mercenary is set.
	/// </summary>
	public bool Owned
	{
		get { return _info != null && _info.owned; }
	}
	public SchemaMercenary Info
	{
		get { return _info; }
	}
	public MercenaryCharInformation CharInfo { get; protected set; }
	public Hero CharacterHero { get { return null; } }

    public void OnEnable()
    {
		if (_info == null)
		{
			return;
		}

        // Hire shows only for unowned mercenaries. Equip shows only for owned ones not already in
        // the selected slot.
        _hireButton.gameObject.SetActiveRecursively(!Owned);
        _equipButton.gameObject.SetActiveRecursively(Owned && _controller.MercenaryId != _info._id);

        _guildCrest.gameObject.SetActiveRecursively(_info.Source == SchemaMercenary.SourceType.Guild && _info.guild != null);
        _facebookIcon.gameObject.SetActiveRecursively(_info.Source == SchemaMercenary.SourceType.Friend);
		
		// Equip pieces render only when the slot is empty. Disabled pieces render when the equip
		// button's renderer is off.
		SetRenderer(_equipButtonPieces, _controller.MercenaryId == string.Empty);
        SetRenderer(_disabledButton, !_equipButton.renderer.enabled);

		if (model != null)
		{
			model.GetComponentInChildren<Animation>().Play("idle");
		}
    }

	public void SetContent(MenuTavernController controller, SchemaMercenary info, ContentListListener listener)
	{
		_controller = controller;
		_listener = listener;
		
		_info = info;
		CharInfo = new MercenaryCharInformation(info.charInfo);
        CharInfo.friendId = info.friendId;
        CharInfo.sourceType = info.Source;
		
		model = InstantiateModelContent();
		
		var characterName = info.name + "'s " + CharInformation.HeroNameAtArmory(info.charInfo.charType);
		SetDescription(new Description(DescriptionArea.Mode.Mercenaries,characterName, ItemDescription()));
		
		if (_levelValue != null)
		{
			_levelValue.Text = _info.charInfo.level.ToString();
		}
		_lifeBar.SetPercentage(info.charInfo.lifePercentage);
		// Full health reads "FULL"; otherwise a value such as 0.734 becomes "73%".
		if (info.charInfo.lifePercentage == 1)
		{
			_percentageLabel.Text = "FULL";
		}
		else
		{
			_percentageLabel.Text = (info.charInfo.lifePercentage *100).ToString("0") +"%";
		}

        if (_info.Source == SchemaMercenary.SourceType.Guild && _info.guild != null)
        {
            _classTitle.SetColor(Color.white);
            _guildCrest.Setup(_info.guild.crest);
        }

		_classTitle.Text = info.name;

        _currencyField.SetupForCurrency(Currency.Gold, info.GetPrice().amount);

		// Buttons invoke by method name, so renaming ButtonClicked breaks both.
		_hireButton.scriptWithMethodToInvoke = this;
		_hireButton.methodToInvoke = "ButtonClicked";

		_equipButton.scriptWithMethodToInvoke = this;
		_equipButton.methodToInvoke = "ButtonClicked";


        OnEnable();
	}

    /// <summary>
    /// Joins weapon and sidearm passive-skill text and keeps at most five lines. For example, three
    /// weapon lines and four sidearm lines give the weapon lines plus the first two sidearm lines.
    /// </summary>
    private string ItemDescription()
    {
        var description = string.Empty;
		if (_info.charInfo.inventory.Weapon != null)
		{
			description = _info.charInfo.inventory.Weapon.GetPassiveSkillsDescription();
		}

		if (_info.charInfo.inventory.Sidearm != null)
		{
			if(description.Length > 0)
				description += "\n";
			description += _info.charInfo.inventory.Sidearm.GetPassiveSkillsDescription();
		}

		var descs = description.Split('\n');
		description = string.Empty;
		for (int i = 0; i < Math.Min(descs.Length, 5); i++)
		{
			if (i > 0)
			{
				description += "\n";
			}
			description += descs[i];
		}
        return description;
    }

    private GameObject InstantiateModel()
    {
		GameObject model = null;
		// Mercenaries with a source get their full character model. Those with none are built
		// from the char type alone, with -3 passed for the three other model parameters.
		if (_info.Source != SchemaMercenary.SourceType.None)
		{
			model = PrefabBankChar.Instance.CreateHeroModel(_info.charInfo, PrefabBankChar.TextureLevel);
		}
		else
		{
			model = PrefabBankChar.Instance.CreateHeroModel(Info.charInfo.charType, -3, -3, -3, PrefabBankChar.TextureLevel);
		}
		model.transform.localScale = Vector3.one;
        model.transform.localRotation = Quaternion.Euler(0,180,0);
        Hierarchy.SetLayerRecursively(model, CollisionLayers.PlayerBody);

        model.GetComponentInChildren<Animation>().wrapMode = WrapMode.Loop;
        model.GetComponentInChildren<Animation>().playAutomatically = true;

		return model;
    }
	
	private GameObject InstantiateModelContent()
	{
		GameObject model = InstantiateModel();
        // The row prefab needs a Container/ModelContainer child, or the model is left unparented.
        model.transform.parent = transform.Find("Container/ModelContainer");
        model.transform.localPosition = new Vector3(-0.05f, -0.17f, -0.2f);

		return model;
	}

	/// <summary>
	/// Re-applies OnEnable only if the row is active. With a team display, it creates a separate
	/// model for the team slot and plays its idle animation one frame later, in a coroutine run on
	/// the team display.
	/// </summary>
	public void Refresh(TeamDisplayPlus teamDisplay)
	{
		if (gameObject.active)
		{
			OnEnable();
		}

		if (teamDisplay == null)
		{
			return;
		}

		GameObject heroModel = InstantiateModel();

        Vector3 offset = CharCameraOffset.GetOffset(_info.charInfo.charType);

		teamDisplay.SetObjectAtButton(heroModel, offset);
		teamDisplay.StartCoroutine(AnimateModel(heroModel));
	}

	private IEnumerator AnimateModel(GameObject model)
	{
		yield return null;
		model.GetComponentInChildren<Animation>().Play("idle");
	}

	// ContentMenuComponent methods
	
	protected override void ContentSelected(ref POINTER_INFO info)
	{
        // Tapping a row plays the mercenary's sound and reports selection without hiring or
        // equipping.
        SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetMercenarySelectionSound(_info.charInfo.charType));
		_listener.ContentSelected(this);
	}

	/// <summary>
	/// Target of both buttons. It plays the selection sound and forwards the click to the listener.
	/// </summary>
	private void ButtonClicked()
	{
        SoundManager.Instance.PlaySoundEffect(MenuPrefabBank.Instance.GetMercenarySelectionSound(_info.charInfo.charType));
		_listener.ButtonClicked(this);
	}
}
