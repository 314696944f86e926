/*
 * Shows one pet in the pet shop list: its model, name, price, level, bonus percentage, lock state
 * and buy or equip button, and forwards clicks to its listener. SetContent stores the info and
 * controller the other methods read, so Start and the pet calls depend on it having run. OnEnable
 * recomputes which parts are visible; Refresh and OnBuy call it again after ownership or the
 * equipped pet changes. A pet is locked while unowned and its unlock level is above the pet shop's
 * current level.
 */
using UnityEngine;
using System;
using static TBTable;

public class PetShopContent : BaseContent
{
	/// <summary>
	/// From this level on, Start fills the experience bar instead of using the xp ratio.
	/// </summary>
	private const int _petMaxLevel = 25;
	public SpriteText classTitle;
	public GenericBar experienceBar;
	
	public GameObject levelContainer;
	
	public SchemaPet info;
	
	public UIButton _buyButton;
	public UIButton _equipButton;
	
	public SpriteBase[] _equipButtonPieces;
	public SpriteBase[] _disabledButton;
	
	public SpriteText _lockedLabel;
	
	public GameObject _statusContainer;
	public SpriteText _levelLabel;
	public SpriteText _bonusLabel;
	public Transform _bonusIconContainer;
	public CurrencyField _currencyField;
	
	public Transform _scrollAnchor;

	private Pet pet;
	private ContentListListener listener;
	private MenuPetShopController _controller;
	/// <summary>
	/// Copied from info in SetContent and set by OnBuy; every visibility check reads this flag.
	/// </summary>
	private bool owned;
	private float _lastFeedbackTime;
	/// <summary>
	/// Keeps SetPetLayer from running again once the model has its layer.
	/// </summary>
	private bool _petLayerSetted;

	public PetType PetType
	{
		get{ return info.petType; }
	}
	
	public bool IsOwned
	{
		get{ return owned; }	
	}

	/// <summary>
	/// Uses the first pet shop floor's level; owned pets and entries without info are never locked.
	/// </summary>
	bool IsLocked()
	{
		UpgradeableWrapper<SchemaPetshopFloor> petshop = CacheHomeCastle.GetBuildingSpecificInfos().Petshop[0];
		
		if(owned)
			return false;
		
		if(info == null)
			return false;
		
		return info.unlockAtLvl > petshop.current.level;
	}

	/// <summary>
	/// Set pets get a smaller model and an element frame on the bonus icon.
	/// </summary>
	bool IsNormalPet()
	{
		if(info == null)
			return false;
		
		return !TBTable.Info.Set.IsPetSet(info.petType);
	}
	
	//Unity Methods
	private void OnEnable()
	{
		// Equipped pet shows its level, other owned pets the equip button, unowned unlocked pets
		// the buy button, and locked pets the label instead of the status.
		if(info != null)
		{
			levelContainer.SetActiveRecursively(owned && info.petType == _controller.PetEquiped);
			_statusContainer.SetActiveRecursively(!IsLocked());
			
			_buyButton.gameObject.SetActiveRecursively(!owned && !IsLocked());
			
			_equipButton.gameObject.SetActiveRecursively(owned && info.petType != _controller.PetEquiped);
			_equipButton.gameObject.transform.localScale = Vector3.one;
			
			_lockedLabel.gameObject.SetActiveRecursively(IsLocked());
		}
	}
	
	private void OnDisable()
	{
	}
	
	private void Update()
	{
		// Equip button pieces render only when the selected team has no pet; disabled sprites
		// render whenever the equip button's renderer is off.
		if(info != null && gameObject.active)
		{
			SetRenderer(_equipButtonPieces, _controller.PetEquiped == PetType.Invalid);
			SetRenderer(_disabledButton, !_equipButton.renderer.enabled);
		}
		// Removes the scroll icon once the pet XP scroll is inactive; it is detached first so the
		// child count drops in this frame, as Destroy only takes effect later.
		if (_scrollAnchor.GetChildCount() > 0 && !CacheScrolls.IsActive(ScrollAsset.scrollPetXp))
		{
			GameObject child = _scrollAnchor.GetChild(0).gameObject;
			child.transform.parent = null;
			child.SetActiveRecursively(false);
			Destroy(child);
		}

		SetPetLayer();
	}
	
	/// <summary>
	/// Fields are set before InstantiatePet, which reads info. The buttons find "ButtonClick" by
	/// name, so renaming that method breaks both. OnEnable at the end sets visibility at once.
	/// </summary>
	public void SetContent(MenuPetShopController controller, SchemaPet info, ContentListListener listener)
	{
		_controller = controller;
		
		this.listener = listener;
		this.owned = info.owned;
		this.info = info;
		
		pet = InstantiatePet();
		Hierarchy.ParentToAndResetLocals(pet.transform, transform.Find("Container/3 - PetContainer"));
		pet.transform.localPosition = GetPetContainerOffset(pet);
		// Ratio is the container's X scale, times 0.6 for set pets: a scale of 2 gives 2 for a
		// normal pet and 1.2 for a set pet.
		pet.gameObject.AddComponent<Enlarge>().ratio = pet.transform.parent.localScale.x * (IsNormalPet() ? 1f : 0.6f);
		
		SetDescription(PetDescription());
		
		classTitle.Text = IsLocked() ? "???" : info.petName;
		
		if(CurrentCurrency == Currency.Silver)
		{
			_currencyField.SetupForCurrency(CurrentCurrency, info.silver);
		}
		else
		{
			_currencyField.SetupForCurrency(CurrentCurrency, info.gold);
		}
		
		// Unowned pets show level 1.
		experienceBar.SetText("LEVEL " + (info.owned ? info.level : 1));
		
		
		_lockedLabel.Text = "PetShop Level " + info.unlockAtLvl;
		
		_buyButton.scriptWithMethodToInvoke = this;
		_buyButton.methodToInvoke = "ButtonClick";
		
		_equipButton.scriptWithMethodToInvoke = this;
		_equipButton.methodToInvoke = "ButtonClick";		
		
		this._levelLabel.Text = Math.Max(1, info.level).ToString();
		this._bonusLabel.Text = BonusValue + "%";
		
		SetScroll();
		
		GameObject bonusIcon = (GameObject)Instantiate(MenuPrefabBank.Instance.GetBonusIcon(info.petType));
		bonusIcon.layer = gameObject.layer;
		bonusIcon.transform.parent = _bonusIconContainer;
		bonusIcon.transform.localPosition = Vector3.zero;
		bonusIcon.transform.localScale = Vector3.one;
		if (!IsNormalPet())
		{
			TBTable.Info.Events.GetEventInfo(1);

			PackedSprite packedSprite = bonusIcon.GetComponent<PackedSprite>();
			packedSprite.SetFrame(TBTable.Info.Set.GetPetElement(info.petType).ToString(), 0);
		}

		OnEnable();
	}

	private void SetScroll()
	{
		GameObject item = null;
		
		if (CacheScrolls.IsActive(ScrollAsset.scrollPetXp, ScrollType.Inferior))
		{
			item = IconBankManager.Instance.GetScrollIcon(ScrollAsset.scrollPetXp, ScrollType.Inferior);
		}
		else if (CacheScrolls.IsActive(ScrollAsset.scrollPetXp, ScrollType.Superior))
		{
			item = IconBankManager.Instance.GetScrollIcon(ScrollAsset.scrollPetXp, ScrollType.Superior);
		}
		
		if (item != null)
		{
			Hierarchy.ParentToAndResetLocals(item.transform, _scrollAnchor);
			Hierarchy.SetLayerRecursively(item.gameObject, gameObject.layer);
		}
	}
	
	/// <summary>
	/// Silver only when the silver price is higher, so a tie shows gold.
	/// </summary>
	private Currency CurrentCurrency
	{
		get
		{
			return info.silver > info.gold ? Currency.Silver : Currency.Gold;
		}
	}
	
	/// <summary>
	/// Rounded up: initialStat 0.125 and statPerLvl 0.25 at level 2 give 12.5 + 25 = 37.5, shown as
	/// 38; levels 0 and 1 add nothing per level.
	/// </summary>
	private int BonusValue
	{
		get { return Mathf.CeilToInt(info.initialStat * 100f + info.statPerLvl * 100f * Math.Max(0, info.level-1)); }
	}
	
	public void Refresh()
	{
		OnEnable();
	}
	
	/// <summary>
	/// Runs after SetContent; locked pets get a dark red tint shader, stop animating and take an
	/// extra per-type offset.
	/// </summary>
	private void Start()
	{
		experienceBar.SetPercentage(info.level < _petMaxLevel ? info.xpRatio : 1f);
		
		if(IsLocked())
		{
			pet.ModelContainer.ModelColor.SetShader("ColorTextureAlphaLerp");
			pet.ModelContainer.ModelColor.ChangeMaterialColor(new Color(91/255f, 23/255f, 0/255f, 1));
			pet.Animate(false);
			
			pet.transform.localPosition += GetLockedPetContainerOffset(info.petType);
		}
	}
	
	Vector3 GetLockedPetContainerOffset(PetType type)
	{
		switch(type)
		{
		case PetType.Armor:
			return new Vector3(0f, 0.07f, 0f);
			
		case PetType.Damage:
		case PetType.Hp:
			return new Vector3(0f, 0.05f, 0f);

		case PetType.Experience:
			return new Vector3(0f, 0.12f, 0f);
			
		case PetType.Critical:
			return new Vector3(0f, -0.02f, 0f);
			
		default:
			return Vector3.zero;
		}
	}
	
	/// <summary>
	/// Base Y is -0.14, or -0.19 for flying pets; the Experience pet uses -0.26 either way, while
	/// Armor and Fiery shift on X.
	/// </summary>
	Vector3 GetPetContainerOffset(Pet pet)
	{
		float y = -0.14f - (pet.flying ? 0.05f : 0f);
		float x = 0f;
		
		switch(info.petType)
		{
			case PetType.Armor:
				x = -0.02f;
				break;
			
			case PetType.Experience:
				y = -0.26f;
				break;

			case PetType.Fiery:
				x = 0.05f;
				break;
		}
		
		return new Vector3(x, y);
	}
	
	/// <summary>
	/// Locked pets get placeholder text; otherwise the bonus, wrapped in the [#] and [##] markers,
	/// replaces [PERCENTAGE] in the per-type text.
	/// </summary>
	Description PetDescription()
	{
		if(IsLocked())
		{
			return new Description(DescriptionArea.Mode.Pets, "???", "Upgrade Petshop to unlock this pet.");
		}
		
		int whatever = BonusValue;
		string percentage = "[#]"+whatever+"%[##]";
		
		string title = info.petName;
		string text = null;
		
		switch(info.petType)
		{
			case PetType.Armor:
				text = "The only survivor of the invasion of Trakish, the Butcher. It is said the beast cannot be killed and those near it have their armor increased by [PERCENTAGE].";
				break;
			
			case PetType.Critical:
				text = "The luckiest gambler of the Kingdom owned this pet until his wife saw it and threw it out. I bet he is still looking for it. Increases your critical chance in [PERCENTAGE].";
				break;
			
			case PetType.Damage:
				text = "This sheep is accused of sparking wars in our kingdom. All men near it begin to grunt and draw swords. Grrr! This beast increases your damage in [PERCENTAGE].";
				break;
			
			case PetType.Experience:
				text = "A very wise dragon indeed. It has served fifty generations of Archmages and was responsible for tutoring the King himself. This pet grants [PERCENTAGE] more XP.";
				break;
			
			case PetType.Food:
				text = "It once belonged to the Royal Baker but it came the time he could no longer feed it. This pet is all about munchies. Bring it to battle and find [PERCENTAGE] more food.";
				break;
			
			case PetType.Hp:
				text = "A lovely flying companion capable of defying death itself. Those under its influence are magically cured and tend to live longer. Boosts your HP in [PERCENTAGE].";
				break;
			
			case PetType.Silver:
				text = "Always give it some change or it will start digging the ground in search of shiny metal. Bring this fella to battle and you'll get [PERCENTAGE] more silver.";
				break;
			
			case PetType.Barbarian:
				text = "Barbarian pet description";
				break;

			case PetType.Poisony:
				text = "Legends has it that this strange woodspawn the only opportunity an Ent has to see the world. It is capable of producing [PERCENTAGE] of Acid to increase Damage.";
				break;

			case PetType.Fiery:
				text = "This rare dragon and salamander hybrid can be found in Blight regions. It is always breathing fire and emanating Heat, increasing [PERCENTAGE] of Fire Damage.";
				break;

			case PetType.Icy:
				text = "Often found in packs in the Icelands, they are known to demolish entire villages by eating everything on their wake. Their burp can add [PERCENTAGE] of Ice Damage.";
				break;

			case PetType.Shocky:
				text = "It is not known if this being is a metal golem or a very complex robot. Either way, its high charged wing can increase [PERCENTAGE] of Lightning Damage.";
				break;

			case PetType.Stony:
				text = "A very dangerous predator found in the Mountains. It can sting its prey and eat it mid air. Its wings flap so fast that creates vacuum, increasing [PERCENTAGE] of Air Damage.";
				break;
		}
		
		text = text.Replace("[PERCENTAGE]", percentage);
		
		return new Description(DescriptionArea.Mode.Pets, title, text, DescriptionButtonType.None, true);
	}
	
	/// <summary>
	/// Creates a new model on each call; SetContent keeps one and the controller's SetPet places
	/// another in the team display.
	/// </summary>
	public Pet InstantiatePet()
	{
		Pet pet = (Pet) Instantiate(PrefabBankChar.Instance.GetPetPrefab(info.petType));
		pet.Setup(null, false, info.level, 0f, true);
		return pet;
	} 
	
	/// <summary>
	/// Plays the throttled pet sound and tells the listener this entry was selected.
	/// </summary>
	protected override void ContentSelected(ref POINTER_INFO info)
	{
		PlaySound();
		listener.ContentSelected(this);
	}
	
	private void ButtonClick()
	{
		PlaySound();
		listener.ButtonClicked(this);
	}
	
	public void OnBuy()
	{
		owned = true;
		
		SetDescription(PetDescription());
		
		OnEnable();
	}
	
	/// <summary>
	/// Gold whenever a gold price is set, else silver.
	/// </summary>
	public Price GetPrice()
	{
		if(info.gold > 0)
		{
			return new Price(Currency.Gold, info.gold);
		}
		else
		{
			return new Price(Currency.Silver, info.silver);
		}
	}

	/// <summary>
	/// At most once every two seconds per entry.
	/// </summary>
	void PlaySound()
	{
		if (_lastFeedbackTime < Time.time)
		{
			_lastFeedbackTime = Time.time + 2f;
			pet.PlaySound();
		}
	}
	
	/// <summary>
	/// Tried each Update until the pet and its model container exist.
	/// </summary>
	private void SetPetLayer()
	{
		if (!_petLayerSetted && pet && pet.GetComponent<Pet>().ModelContainer)
		{
			Hierarchy.SetLayerRecursively(pet.GetComponent<Pet>().ModelContainer.gameObject, gameObject.layer);
			_petLayerSetted = true;
		}
	}
}
