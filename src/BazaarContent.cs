using UnityEngine;

/// <summary>
/// View of one bazaar offer in the content list: icon, title, count or price, and a buy or use
/// button. The offer itself is its BazaarContentWrapper.
/// </summary>
public class BazaarContent : BaseContent
{
	public SpriteText _titleLabel;
	public SpriteText _countLabel;
	public SpriteText _expirationLabel;
	public Transform _iconAnchor;
	public CurrencyField _priceField;
	public UIButton _buyButton;
	public UIButton _useButton;
	public GameObject _inventoryFullAlert;
	public BazaarIconBank _bazaarIconBank;

	private ContentListListener _listener;

	public BazaarContentWrapper ContentWrapper { get; private set; }

	public void Init(ContentListListener listener, BazaarContentWrapper contentWrapper)
	{
		_listener = listener;
		ContentWrapper = contentWrapper;

		_buyButton.scriptWithMethodToInvoke = this;
		_buyButton.methodToInvoke = "OnButton";
		_useButton.scriptWithMethodToInvoke = this;
		_useButton.methodToInvoke = "OnButton";

		Hierarchy.SetLayerRecursively(gameObject, CollisionLayers.GUI);
	}

	protected override void ContentSelected(ref POINTER_INFO info)
	{
		_listener.ContentSelected(this);
	}

	private void OnButton()
	{
		_listener.ButtonClicked(this);
	}

	private void Update()
	{
		if (ContentWrapper != null)
			ContentWrapper.UpdateExpiration();
	}
}
