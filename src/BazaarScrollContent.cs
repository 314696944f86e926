using UnityEngine;

/// <summary>
/// Bazaar offer of a scroll the player owns; using it reads the scroll and its count from the
/// scroll cache.
/// </summary>
public class BazaarScrollContent : BazaarContentWrapper
{
	private SchemaScroll _scroll;

	public BazaarScrollContent(MenuBazaarController controller, BazaarContent content, SchemaScroll scroll)
		: base(controller, content, BazaarAsset.Scroll, 0, null)
	{
		_scroll = scroll;
	}

	public SchemaScroll Scroll
	{
		get { return _scroll; }
	}

	public bool IsScrollActive
	{
		get { return CacheScrolls.IsActive(_scroll.name, _scroll.type); }
	}

	protected override string Title
	{
		get { return CacheScrolls.GetName(_scroll.name); }
	}

	protected override int OwnedCount
	{
		get { return _scroll.count; }
	}

	protected override GameObject CreateIcon()
	{
		return IconBankManager.Instance.GetScrollIcon(_scroll.name, _scroll.type);
	}

	public override void RefreshScrollContent()
	{
		SetChestOwned(_scroll.count > 0);
	}
}
