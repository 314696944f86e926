/*
 * Describes and draws one comparison bar in an upgrade popup. A BarSpecification carries the two
 * labels, two fill fractions and two colours. UpgradeBuildingPopupBar.Setup writes these onto its
 * labels and fill sprites, then takes a new icon from its icon bank and parents it under the icon
 * anchor. IconDescriptionPair only pairs an icon object with a description text.
 */
using UnityEngine;

public class IconDescriptionPair
{
	public GameObject icon;
	public string description;
	
	public IconDescriptionPair(GameObject icon, string description)
	{
		this.icon = icon;
		this.description = description;
	}
	
}

public class BarSpecification
{
	public UpgradeBuildingPopupBarIcon icon;
	public string titleText;
	public string valueText;
	public float currentPercentage;
	public float nextPercentage;
	public Color currentColor;
	public Color nextColor;
	
	public BarSpecification(UpgradeBuildingPopupBarIcon icon, string titleText, string valueText,
		float currentPercentage, float nextPercentage, Color currentColor, Color nextColor)
	{
		this.icon = icon;
		this.titleText = titleText;
		this.valueText = valueText;
		this.currentPercentage = currentPercentage;
		this.nextPercentage = nextPercentage;
		this.currentColor = currentColor;
		this.nextColor = nextColor;
	}
}
	
public class UpgradeBuildingPopupBar : MonoBehaviour 
{
	public SpriteText _titleLabel;
	public SpriteText _valueLabel;
	public PackedSprite _backSprite;
	public PackedSprite _currentSprite;
	public PackedSprite _nextSprite;
	public Transform _iconAnchor;
	public UpgradeBuildingPopupBarIconBank _iconBank;
	
	public void Setup(BarSpecification specs)
	{
		//Set labels (we don't set colour since that should be done in the prefab)
		_titleLabel.Text = specs.titleText;
		_valueLabel.Text = specs.valueText;
		
		// The next sprite's width and height are read before either fill sprite is resized, and
		// both fills are sized from them. For example, a width of 200 with currentPercentage 0.4
		// gives an 80-wide current bar.
		float barWidth = _nextSprite.width;
		float barHeight = _nextSprite.height;
		
		//Set current bar sprite
		_currentSprite.SetSize(barWidth * Mathf.Clamp01(specs.currentPercentage), barHeight);
		_currentSprite.SetColor(specs.currentColor);
		
		//Set new bar sprite
		_nextSprite.SetSize(barWidth * Mathf.Clamp01(specs.nextPercentage), barHeight);
		_nextSprite.SetColor(specs.nextColor);
		
		//Setup icon
		GameObject icon = _iconBank.GetIcon( specs.icon );
		Hierarchy.ParentToAndResetLocals( icon.transform, _iconAnchor );
		// The local position is zeroed after parenting so the icon sits exactly on the anchor.
		icon.transform.localPosition = Vector3.zero;
	}
	
	/// <summary>
	/// The full bar length is taken from the back sprite, not from the fill sprites that Setup
	/// resizes.
	/// </summary>
	public float Width
	{
		get
		{
			return _backSprite.width;
		}
	}
}
