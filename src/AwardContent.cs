/*
 * Fills one reward card on the result screen for a single surprise item. Init records the result
 * screen, its loot bag, the item type and up to two numbers, and points the card's button at the
 * screen's ItemButton method. It then runs SetupItem, SetupValue and OnEnable in that order.
 * SetupItem places an icon or loot container, SetupValue writes the title and value labels (and
 * starts a counting coroutine for honor), and OnEnable shows only the containers that belong to
 * the item type.
 */
using UnityEngine;
using System.Collections;

public class AwardContent : MonoBehaviour
{
	#region Variables

	public SpriteText titleLabel;
	public SpriteText conditionLabel;
	public InOutAnimation conditionLabelAnim;

	public GameObject itemButton;
	public GameObject stoneContainer;
	public GameObject silverContainer;
	public GameObject goldContainer;
	public GameObject honorContainer;
	public GameObject levelContainer;
	public SpriteText _honorFeedbackLabel;
	public GameObject descriptionContainer;

	public Transform iconContainer;
	public Transform lootContainer;
	public ElementDisplay elementDisplay;

	ResultScreen _resultScreen;
	LootBag _loot;

	/// <summary>
	/// The meaning of _value follows _type: a bag index (below zero for treasure), a currency or
	/// honor amount, a food healing fraction, or the number handed to the icon factory for
	/// mercenaries and food. _subValue is read only for honor, as the bonus.
	/// </summary>
	SurpriseItem _type;
	float _value;
	float _subValue;

	#endregion

	#region Initialization

	/// <summary>
	/// Must run before the card shows anything. OnEnable does nothing while _resultScreen is null,
	/// so Unity's own enable before Init is a no-op, and Init calls OnEnable itself once the fields
	/// are set.
	/// </summary>
	public void Init(ResultScreen resultScreen, SurpriseItem type, float value, float subValue = 0)
	{
		_resultScreen = resultScreen;
		_loot = _resultScreen.Loot;

		this._type = type;
		this._value = value;
		this._subValue = subValue;

		// Set button callback
		this.itemButton.GetComponent<UIButton>().scriptWithMethodToInvoke = _resultScreen;
		this.itemButton.GetComponent<UIButton>().methodToInvoke= "ItemButton";

		SetupItem();
		SetupValue();
		OnEnable();
	}
	
	/// <summary>
	/// Every branch assigns go, so the layer and transform steps after the chain always have an
	/// object. Reparenting keeps world position and scale, which is why local position and scale
	/// are reset afterwards.
	/// </summary>
	void SetupItem()
	{
		GameObject go;
		if(_type == SurpriseItem.Bag)
		{
			go = _resultScreen.CreateLootContainerInstance((int)_value).gameObject;
			go.transform.parent = this.lootContainer;
		}
		else if(_type == SurpriseItem.Mercenary || _type == SurpriseItem.Food)
		{
			go = _resultScreen.GetSurpriseItemIcon(_type, (int)_value);
			go.transform.parent = this.iconContainer;
		}
		else if(_type == SurpriseItem.Equipment)
		{
			go = _resultScreen.GetEquipmentIcon(_loot.ItemDescription);

			go.transform.parent = this.iconContainer;
		}
        else if (_type == SurpriseItem.Pet)
        {
            go = _resultScreen.GetSurpriseItemIcon(_type);

            go.transform.parent = this.iconContainer;
            elementDisplay.ShowElement(CacheThemedSeason.GetCurrentEventPet());
        }
        else
		{
			go = _resultScreen.GetSurpriseItemIcon(_type);
			go.transform.parent = this.iconContainer;
		}
		
		Hierarchy.SetLayerRecursively(go, CollisionLayers.GUI);
		go.transform.localPosition = Vector3.zero;

		if(_type == SurpriseItem.Equipment)
		{
			go.transform.localScale = Vector3.one;
		}
		else if(_type == SurpriseItem.Food)
		{
			go.transform.localScale = Vector3.one * 2f;
			// Food is drawn at twice the size and moved 0.35 below the container origin; the other
			// types stay at the origin.
			go.transform.localPosition = new Vector3(0, -0.35f, 0);
		}
        else if (_type == SurpriseItem.Pet)
        {
            go.transform.localScale = Vector3.one * 0.8f;
        }
        else if (_type == SurpriseItem.Mercenary)
        {
            go.transform.localScale = Vector3.one * 0.5f;
        }
        else if (_type == SurpriseItem.Scroll)
        {
            go.transform.localScale = Vector3.one * 0.75f;
        }
        else
		{
			go.transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Toggles the per-type containers. The loops cast 0 through 11 to SurpriseItem, and
	/// SetActiveRecursively ignores any value it has no case for.
	/// </summary>
	void OnEnable()
	{
		if(_resultScreen == null)
			return;
		
		// Equipment, Food and Scroll share descriptionContainer. The container is switched on
		// first, and the loop then turns off only the non-description types. The else branch's
		// one-match rule would hide the shared container again whenever another description type
		// came after the current one in the loop.
		if(UseDescription(_type))
		{
			SetActiveRecursively(_type, true);
			for (int i = 0; i < 12; i++)
			{
				if (!UseDescription((SurpriseItem)i))
				{
					SetActiveRecursively((SurpriseItem)i, false);
				}
			}
		}
		else
		{
			for (int i = 0; i < 12; i++)
			{
				SetActiveRecursively((SurpriseItem)i, i == (int)_type);
			}
		}
	}

	bool UseDescription(SurpriseItem type)
	{
		return type == SurpriseItem.Equipment ||
			type == SurpriseItem.Food ||
			type == SurpriseItem.Scroll;
	}
	
	void SetActiveRecursively(SurpriseItem type, bool active)
	{
		switch (type)
		{
			case SurpriseItem.Bag: this.itemButton.SetActiveRecursively(active);
				break;
			case SurpriseItem.Silver: this.silverContainer.SetActiveRecursively(active);
				break;
			case SurpriseItem.Honor: this.honorContainer.SetActiveRecursively(active);
				break;
			case SurpriseItem.Stone: this.stoneContainer.SetActiveRecursively(active);
				break;
			case SurpriseItem.Gold: this.goldContainer.SetActiveRecursively(active);
				break;
			case SurpriseItem.Pet: this.elementDisplay.gameObject.SetActiveRecursively(active);
				break;
            case SurpriseItem.Mercenary: this.levelContainer.SetActiveRecursively(active);
				break;
			case SurpriseItem.Food:
			case SurpriseItem.Scroll:
			case SurpriseItem.Equipment: this.descriptionContainer.SetActiveRecursively(active);
				break;
		}
	}

	#endregion

	#region Animation

	/// <summary>
	/// Started on the result screen, so the coroutine lives with that object. For _value 30 and
	/// _subValue 10: after 1 s the condition label reads Base Honor 30, and 1.5 s later +30 pops,
	/// with the total showing 30 a frame after that. After another 0.75 s it reads Bonus Honor +10,
	/// then 1.5 s later +10 pops and the total becomes 40. Finally, 0.5 s later the condition label
	/// animates out.
	/// </summary>
	IEnumerator PlayHonorAnimation()
	{
		SpriteText honorLabel = this.honorContainer.transform.Find("Value").GetComponent<SpriteText>();
		SpriteText honorAwardLabel = this._honorFeedbackLabel;

		yield return new WaitForSeconds(1f);

		conditionLabel.Text = "Base Honor " + (int)_value;
		conditionLabel.renderer.enabled = true;
		conditionLabelAnim.PlayInAnimation();

		yield return new WaitForSeconds(1.5f);

		// This format puts a plus sign on positive numbers and a minus on negative ones, and shows
		// zero as 0.
		honorAwardLabel.Text = ((int)_value).ToString("+#;-#;0");
		honorAwardLabel.renderer.enabled = true;
		honorAwardLabel.animation.Play();
		yield return null;

		honorLabel.Text = "" + (int)_value;

		if (this._subValue > 0)
		{
			yield return new WaitForSeconds(0.75f);

			conditionLabel.Text = "Bonus Honor +" + (int)this._subValue;
			conditionLabelAnim.PlayInAnimation();

			yield return new WaitForSeconds(1.5f);

			honorAwardLabel.Text = ((int)this._subValue).ToString("+#;-#;0");
			honorAwardLabel.animation.Play();
			yield return null;

			honorLabel.Text = "" + (int)(_value + this._subValue);
			
			yield return new WaitForSeconds(0.5f);
			conditionLabelAnim.PlayOutAnimation();
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			conditionLabelAnim.PlayOutAnimation();
		}
	}

	#endregion

	#region Values

	void SetupValue()
	{
		switch (_type)
		{
			case SurpriseItem.Silver:
				this.titleLabel.Text = _type.ToString().ToUpper();
				this.silverContainer.transform.Find("Value").GetComponent<SpriteText>().Text = "+" + (int)_value;
				break;
			case SurpriseItem.Stone:
				this.titleLabel.Text = _type.ToString().ToUpper();
				this.stoneContainer.transform.Find("Value").GetComponent<SpriteText>().Text = "+" + (int)_value;
				break;
			case SurpriseItem.Honor:
				this.titleLabel.Text = _type.ToString().ToUpper();
				this.honorContainer.transform.Find("Value").GetComponent<SpriteText>().Text = "0";
				_resultScreen.StartCoroutine(PlayHonorAnimation());
				break;
			case SurpriseItem.Gold:
				this.titleLabel.Text = _type.ToString().ToUpper();
				this.goldContainer.transform.Find("Value").GetComponent<SpriteText>().Text = "+" + (int)_value;
				break;
			case SurpriseItem.Bag:
				// Negative bag values mean treasure. Otherwise the enum name one step past the
				// value is used, so a value of 0 shows the name of BagTypes value 1.
				if (_value < 0)
				{
					this.titleLabel.Text = "TREASURE";
				}
				else
				{
					this.titleLabel.Text = ((BagTypes)((int)_value + 1)).ToString().ToUpper();
				}
				break;
			case SurpriseItem.Food:
				this.titleLabel.Text = _type.ToString().ToUpper();
				// _value is a fraction, so 0.25 gives Recovers 25% HP. The cast truncates, so
				// 0.259 still reads 25%.
				this.descriptionContainer.GetComponent<SpriteText>().Text = "Recovers " + (int)(this._value * 100) + "% HP of the team.";
				break;
			case SurpriseItem.Equipment:
				// Equipment, Mercenary and Scroll leave the title untouched when the loot has no
				// matching description.
				if(_resultScreen.Loot.ItemDescription != null)
				{
					this.titleLabel.Text = _loot.ItemDescription.name.ToUpper(); ;
					this.descriptionContainer.GetComponent<SpriteText>().Text = _loot.ItemDescription.GetDescriptionWithoutName();
				}
				break;
			case SurpriseItem.Mercenary:
				if(_resultScreen.Loot.MercenaryDescription != null)
				{
					int level = this._loot.MercenaryDescription.charInfo.level;
					this.titleLabel.Text = _type.ToString().ToUpper();
					this.levelContainer.transform.Find("Value").GetComponent<SpriteText>().Text = level + "";
				}
				break;
            case SurpriseItem.Pet:
                this.titleLabel.Text = "EVENT'S PET";
                this.elementDisplay.transform.Find("Value").GetComponent<SpriteText>().Text = "+" + TBTable.Info.Set.GetPetConsts(CacheThemedSeason.GetCurrentEventPet()).GetBonus(1) + "%";
                break;
			case SurpriseItem.Scroll:
				if(_resultScreen.Loot.ScrollDescription != null)
				{
					this.titleLabel.Text = _loot.ScrollDescription.rarity.ToString().ToUpper() + " SCROLL";
					this.descriptionContainer.GetComponent<SpriteText>().Text = "\n" + CacheScrolls.GetName(_loot.ScrollDescription.scrollName);
				}
				break;
            default:
                this.titleLabel.Text = _type.ToString().ToUpper();
                break;

		}
	}

	#endregion
}
