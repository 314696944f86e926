using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bazaar offer, a chest type, and the chests of it the player owns. It sets up its
/// BazaarContent view and is what the buy and use strategies act on.
/// </summary>
public class BazaarContentWrapper
{
	protected MenuBazaarController _controller;
	protected BazaarContent _content;

	private BazaarAsset _type;
	private int _expirationInSeconds;
	private Stack<CacheBazaarChest> _cacheChests;
	private bool _isOwned;
	private bool _isInventoryFull;

	/// <summary>
	/// An expiration above 0 is an offer counted from the account's creation, like the starter chest.
	/// </summary>
	public BazaarContentWrapper(MenuBazaarController controller, BazaarContent content, BazaarAsset type, int expirationInSeconds, List<CacheBazaarChest> chests)
	{
		_controller = controller;
		_content = content;
		_type = type;
		_expirationInSeconds = expirationInSeconds;
		_cacheChests = chests != null ? new Stack<CacheBazaarChest>(chests) : new Stack<CacheBazaarChest>();
	}

	public BazaarContent BazaarContent { get { return _content; } }
	public BazaarAsset Type { get { return _type; } }
	public int Cost { get { return TBTable.Info.Bazaar.GetPriceInGold(_type); } }
	public Stack<CacheBazaarChest> CacheChests { get { return _cacheChests; } }
	public bool IsOwned { get { return _isOwned; } }
	public bool IsInventoryFull { get { return _isInventoryFull; } }
	public UIButton BuyButton { get { return _content._buyButton; } }
	public UIButton UseButton { get { return _content._useButton; } }

	protected virtual string Title
	{
		get
		{
			switch (_type)
			{
			case BazaarAsset.StarterChest: return "Starter Chest";
			case BazaarAsset.ScrollChest: return "Scroll Chest";
			case BazaarAsset.BigScrollChest: return "Big Scroll Chest";
			case BazaarAsset.GearChest: return "Gear Chest";
			case BazaarAsset.GuildVaultGiftChest: return "Guild Vault Chest";
			default: return _type.ToString();
			}
		}
	}

	protected virtual int OwnedCount
	{
		get { return _cacheChests.Count; }
	}

	/// <summary>
	/// Runs once the wrapper is built, since the scroll wrapper's overrides need its own fields.
	/// </summary>
	public void Setup()
	{
		_content.Init(_controller, this);
		_content.SetDescription(new Description(DescriptionArea.Mode.Bazaar, Title, string.Empty));
		_content._titleLabel.Text = Title;
		_content._expirationLabel.Text = string.Empty;
		_content._priceField.SetupForCurrency(Currency.Gold, Cost);
		Hierarchy.ParentToAndResetLocals(CreateIcon().transform, _content._iconAnchor);
		SetChestOwned(OwnedCount > 0);
		SetInventoryFull(false);
	}

	protected virtual GameObject CreateIcon()
	{
		// A guild vault's gift chests (one row per vault level and purchase) show the purchase's chest.
		if (_type == BazaarAsset.GuildVaultGiftChest)
		{
			return _content._bazaarIconBank.GetGuildVaultIcon(((CacheGuildVaultChest)_cacheChests.Peek()).InAppType);
		}
		return _content._bazaarIconBank.GetIcon(_type);
	}

	public Description GetDescription()
	{
		return _content.GetDescription();
	}

	public bool IsBuyButton()
	{
		return !_isOwned;
	}

	/// <summary>
	/// The buy button shows while nothing is owned, the use button and the count otherwise.
	/// </summary>
	public void SetChestOwned(bool owned)
	{
		_isOwned = owned;
		Hierarchy.EnsureGameObjectActivity(_content._buyButton.gameObject, !owned);
		Hierarchy.EnsureGameObjectActivity(_content._useButton.gameObject, owned);
		_content._countLabel.Text = owned ? "x" + OwnedCount : string.Empty;
	}

	public void SetInventoryFull(bool inventoryFull)
	{
		_isInventoryFull = inventoryFull;
		Hierarchy.EnsureGameObjectActivity(_content._inventoryFullAlert, inventoryFull);
	}

	/// <summary>
	/// Called once a chest of this offer is bought: the offer shows as owned until it is used.
	/// </summary>
	public void OnSelect()
	{
		SetChestOwned(true);
	}

	public void OnAcquireButton()
	{
		_controller.ButtonClicked(_content);
	}

	public void ExpireOffer()
	{
		_expirationInSeconds = 0;
		_content._expirationLabel.Text = "Expired";
		BuyButton.controlIsEnabled = false;
	}

	public virtual void RefreshScrollContent()
	{
	}

	/// <summary>
	/// Counts an offer down until it expires; owned chests no longer count down.
	/// </summary>
	public void UpdateExpiration()
	{
		if (_expirationInSeconds <= 0 || _isOwned)
			return;

		int secondsLeft = _expirationInSeconds - CentralCache.info.SecondsSinceAccountCreation;
		if (secondsLeft > 0)
			_content._expirationLabel.Text = TimeUtil.SecondsToString(secondsLeft);
		else
			ExpireOffer();
	}
}
