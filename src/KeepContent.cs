/*
 * Shows one keep asset, archers or a catapult, as a selectable shop entry with a price, a timer
 * and a buy button. Init stores the listener and type, fills the name, the main description and
 * the research-level icon, initialises the two child nodes and routes the buy button to BuyButton.
 * Every frame, Update reads the cached PVP state to choose which child node is active, whether
 * buying is allowed and what the amount label says. Selection and buy clicks are both reported to
 * the ContentListListener with this entry.
 */
using UnityEngine;

public class KeepContent : BaseContent {
	
	public SpriteText researchName;
	public SpriteText researchDescription;
	public SpriteText amountLabel;
	public Transform iconContainer;
	public KeepContentAvailable availableNode;
	public KeepContentOngoing ongoingNode;
	
	public UIButton _buyButton;
		
	/// <summary>
	/// Archer and Catapult are the only types the switches below handle.
	/// </summary>
	private KeepAsset _type;
	private ContentListListener _listener;
	
	// Pseudo properties 
	private int _quantityToBuy;
	private int _costInSilver;
	/// <summary>
	/// Starts true, so the first Update that allows buying leaves the button state alone. Update
	/// compares against it to detect a change from blocked to allowed.
	/// </summary>
	private bool _buyIsEnabled = true;
	public KeepAsset Type { get { return _type; } }
	public int QuantityToBuy { get { return _quantityToBuy; } }
	public int Cost { get { return _costInSilver; } }
	public bool IsEnabled { get { return _buyIsEnabled; } }
	
	public void Init(ContentListListener listener, KeepAsset type, int priceInSilver, int timeInSeconds, int amountToBuy) {
		_listener = listener;
		_type = type;
		
		_quantityToBuy = amountToBuy;
		_costInSilver = priceInSilver;
		
		SetupContentDescription();
		SetupMainDescription();
		SetupIcon();
		
		// The price is always shown in silver. The ongoing node receives only the type.
		availableNode.Init(new Price(Currency.Silver, priceInSilver), timeInSeconds);
		ongoingNode.Init(type);
		
		_buyButton.scriptWithMethodToInvoke = this;
		_buyButton.methodToInvoke = "BuyButton";
		
		// Sets the layer on the whole entry, including the icon parented in SetupIcon, so it has
		// to run after SetupIcon.
		Hierarchy.SetLayerRecursively(gameObject, CollisionLayers.GUI);
	}
	
	private void SetupContentDescription()
	{
		string name = string.Empty;
		string description = string.Empty;
		
		switch (_type) {
		case KeepAsset.Archer:
			name = "Archers";
			description = string.Empty;
			break;
		case KeepAsset.Catapult:
			name = "Catapult";
			description = string.Empty;
			break;
		}
		
		if (researchName != null)
		{
			researchName.Text = name;
		}
		
		if (researchDescription != null)
		{
			researchDescription.Text = description;
		}
	}
	
	private void SetupMainDescription()
	{
		string title = null;
		string description = null;
		
		switch (_type) {
		case KeepAsset.Archer:
			title = "Archers";
			description = "Archers are a great part of our castle defense. They will hold the keep from the top of the towers dealing damage and slowing invaders.";
			break;
		case KeepAsset.Catapult:
			title = "Catapult";
			description = "Reload your catapult to bombard a castle before an invasion. Bombarding will damage both towers and gate and still kill archers.";
			break;
		}
		
		SetDescription(new Description(DescriptionArea.Mode.Keep, title, description, DescriptionButtonType.None));
	}
	
	/// <summary>
	/// Picks the icon for the current research level in the cached home castle. For example,
	/// catapult research at level 3 gets the level-3 catapult icon.
	/// </summary>
	private void SetupIcon()
	{
		GameObject icon = null;
		int level = 0;
		
		switch (_type) {
		case KeepAsset.Archer:
			level = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Archer).schemaResearch.current.level;
			icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Archer, level, false);
			break;
		case KeepAsset.Catapult:
			level = CacheHomeCastle.GetResearchBasicInfo(WarmasterResearch.Catapult).schemaResearch.current.level;
			icon = IconBankManager.Instance.GetWarmasterResearchesIcon(WarmasterResearch.Catapult, level, false);
			break;
		}
		
		icon.transform.parent = iconContainer;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = Vector3.one;
	}
	
	protected override void ContentSelected(ref POINTER_INFO info) {
		Selected();
	}
	
	public void Selected() {
		// inform controller
		_listener.ContentSelected(this);
	}
	/// <summary>
	/// Runs Update immediately, so node visibility, button state and amount text are right on the
	/// first enabled frame.
	/// </summary>
	void OnEnable(){
		Update();
	}
	void Update() 
	{
		// check availability
		if (!CentralCache.HasLoaded() || _listener == null) {
			// Until the cache has loaded and Init has set a listener, both child nodes are hidden
			// and nothing else is touched.
			Hierarchy.EnsureGameObjectActivity(availableNode, false);
			Hierarchy.EnsureGameObjectActivity(ongoingNode, false);
			return;
		}
		
		bool availableNodeEnabled = false;
		bool ongoingNodeEnabled = false;
		bool buyIsEnabled = true;
		// Archers: with no vacant slot, buying is blocked. With vacant slots and archers already
		// in conscription, buying is also blocked. With vacant slots and none in conscription,
		// buying is allowed.
		if (_type == KeepAsset.Archer) {
			// check how many archers are in the keep
			int vacantArcherSlots = CachePVP.GetNumberOfEmptyArcherSlots();
			
			if (vacantArcherSlots == 0) {
				availableNodeEnabled = false;
				ongoingNodeEnabled = true;
				buyIsEnabled = false;
			}
			else {
				// How many archers are ready?
				int archersInConscription = CachePVP.GetArcherConscriptionState().ArcherCount;
				if (archersInConscription > 0) {
					availableNodeEnabled = true;
					ongoingNodeEnabled = false;
					buyIsEnabled = false; // Don't let people spam myrmidons
				}
				else {
					availableNodeEnabled = false;
					ongoingNodeEnabled = true;
				}
			}
		}
		else if (_type == KeepAsset.Catapult) {
			CatapultReloadState reloadState = CachePVP.GetCatapultReloadState();
			// FreeToLoad is the only catapult state that still allows buying.
			if (reloadState.CurrentState == CatapultReloadState.State.FreeToLoad) {
				availableNodeEnabled = false;
				ongoingNodeEnabled = true;
			}
			else if (reloadState.CurrentState == CatapultReloadState.State.Loaded) {
				availableNodeEnabled = false;
				ongoingNodeEnabled = true;
				buyIsEnabled = false;
			}
			else if (reloadState.CurrentState == CatapultReloadState.State.Loading) {
				availableNodeEnabled = true;
				ongoingNodeEnabled = false;
				buyIsEnabled = false;
			}
			else {
				// An unrecognised state leaves both node flags false and buying allowed.
				Debug.LogError("Unknown state " + reloadState.CurrentState);
			}
		}
		
		// Each node follows the other flag: availableNode is active when ongoingNodeEnabled is
		// set, and ongoingNode when availableNodeEnabled is set. For example, a FreeToLoad
		// catapult shows availableNode with its price and time.
		Hierarchy.EnsureGameObjectActivity(availableNode, ongoingNodeEnabled);
		Hierarchy.EnsureGameObjectActivity(ongoingNode, availableNodeEnabled);
		
		bool wasBuyEnabled = _buyIsEnabled;
		_buyIsEnabled = buyIsEnabled;
		// The button is disabled while buying is blocked and set back to normal once it is allowed again.
		if (!buyIsEnabled) {
			// While buying is blocked, DISABLED is applied every frame to the button and to each
			// of its layers.
			_buyButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			
			foreach (SpriteRoot layer in _buyButton.layers) {
				layer.SetState((int)UIButton.CONTROL_STATE.DISABLED);
			}
		}
		else if (!wasBuyEnabled) {
			_buyButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
			
			foreach (SpriteRoot layer in _buyButton.layers) {
				layer.SetState((int)UIButton.CONTROL_STATE.NORMAL);
			}
		}
        	
		amountLabel.Text = GetCurrentAmountText();
	}
	
	/// <summary>
	/// Archers show the garrison count over its maximum, such as "3/5". A catapult shows "1/1" when
	/// loaded and "0/1" otherwise. Other types return null.
	/// </summary>
	private string GetCurrentAmountText()
	{
		switch (_type) {
		case KeepAsset.Archer :			return CachePVP.GetNumberOfArchersInGarrison().ToString() + "/" + CachePVP.GetMaxNumberOfArchersInGarrison().ToString();
		case KeepAsset.Catapult :		return (CachePVP.GetCatapultReloadState().IsLoaded() ? 1 : 0).ToString() + "/1";
		default: return null;
		}
	}
	
	/// <summary>
	/// Rebuilds the main description panel after a purchase.
	/// </summary>
	public void OnBuy()
	{
		SetupMainDescription();
	}
	
	/// <summary>
	/// The listener receives this entry and can read Type, QuantityToBuy, Cost and IsEnabled from
	/// it.
	/// </summary>
	void BuyButton()
	{
		_listener.ButtonClicked(this);
	}
}
