/*
 * Base for building menus that open as registered popups and close back to the home castle. Awake
 * plays the intro animation and registers with PopupManager, Start records how many heroes are
 * alive, and OnCloseButton compares that count, fires whichever return events are assigned and
 * destroys the menu. Subclasses call Init for the top bar title, may load character scenes through
 * LoadAdditiveScenes, and call InitFinished when ready, which hides the activity indicator and
 * fires EventInitFinished.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class MenuBaseController : PopupInfo, TopBarMenuListener {

    public BuildingType buildingToGetOutFrom;
    public TopBarMenu topBar;
    public GameObject _activityIndicator;
	
	/// <summary>
	/// Informs if the castle must be re-drawn.
	/// Change this property to determine changes on the menu, e.g., when the state is changed the castle image is updated.
	/// </summary>
	public bool RefreshHomeCastle { get; protected set; }

	/// <summary>
	/// Set by whoever opens the menu; each is null-checked before use, so any may stay unassigned.
	/// </summary>
	public Action EventInitFinished;
    public Action<HomeCastleStartPoint> EventGotoHomeCastle;
    public Action<BuildingType, bool/*refreshHomeCastle*/> EventBackToHomeCastle;

    /// <summary>
    /// Captured in Start; a different count at close time marks the team dirty on LevelManager.
    /// </summary>
    private int _initialALiveHeroes;

    void Start() {
        _initialALiveHeroes = LevelManager.GetInstance().team.AliveHeroesNumber();
    }

    protected void Init(string title) {
        // The title is uppercased, and this menu becomes the top bar's listener.
        topBar.Init(title.ToUpper(), this);
    }

    protected virtual void Awake() {
        if (animation != null) {
            AnimationUtil.SampleInAnimationStart(animation);
            animation.Play();
        }

		// The second argument is true only for the gold seller menu.
		PopupManager.Instance.RegisterPopup(this, this.buildingToGetOutFrom == BuildingType.GoldSeller, true);
    }

    protected virtual void OnDestroy() {
        PopupManager.UnregisterPopup(this);
    }

    public virtual void OnCloseButton() {
        if (_initialALiveHeroes != LevelManager.GetInstance().team.AliveHeroesNumber()) {
            LevelManager.GetInstance().IsTeamDirty = true;
        }

        // If both events are set, both fire; the menu is destroyed either way.
        if (EventGotoHomeCastle != null) {
            EventGotoHomeCastle(new HomeCastleStartPoint(buildingToGetOutFrom));
        }
        if (EventBackToHomeCastle != null) {
            // Unregistered before the callback runs; OnDestroy calls UnregisterPopup again once
            // the object is destroyed.
            PopupManager.UnregisterPopup(this);
			EventBackToHomeCastle(buildingToGetOutFrom, RefreshHomeCastle);
        }

        Destroy(gameObject);
    }

    public virtual void OnBuyCurrencyButton(Currency currency) {
        // Opens the gold seller popup focused on the requested currency and hands it this menu's
        // return handler, so closing it reports to the same listener; this menu is not closed
        // here.
        MenuGoldSellerController controller = Instantiate(PrefabBankManagement.Instance.goldSellerPopup) as MenuGoldSellerController;
        controller.FocusOption(currency);

        controller.EventBackToHomeCastle = this.EventBackToHomeCastle;
    }

    /// <summary>
    /// Override this method to perform initialization after this menu becomes visible.
    /// </summary>
    public virtual void Show() {
    }

    /// <summary>
    /// Override this method to perform anything before this menu becomes hided.
    /// </summary>
    public virtual void Hide() {
    }

    /// <summary>
    /// Normally updates the CurrentGold property.
    /// </summary>
    public virtual void MenuRefresh() {
    }

    /// <summary>
    /// Subclasses call this when setup completes; the indicator check allows menus without one.
    /// </summary>
    protected void InitFinished() {
        if (_activityIndicator != null) {
            _activityIndicator.SetActiveRecursively(false);
        }
		if (this.EventInitFinished != null) {
			this.EventInitFinished();
		}
    }

    /// <summary>
    /// Builds a loader from the extra scene names plus the main and defense heroes' character
    /// types, then yields until LoadCharsAndWait finishes, so callers can yield on this coroutine.
    /// </summary>
    protected System.Collections.IEnumerator LoadAdditiveScenes(string[] additionalScenes) {
        AdditiveSceneLoader loader = new AdditiveSceneLoader();
        loader.AddNames(additionalScenes);
        loader.AddCharType(CacheTeamInfo.GetMainAndDefenseHeroes());

        yield return StartCoroutine(loader.LoadCharsAndWait());
    }

    /// <summary>
    /// Same as the overload above, without extra scene names.
    /// </summary>
    protected System.Collections.IEnumerator LoadAdditiveScenes() {
        AdditiveSceneLoader loader = new AdditiveSceneLoader();
        loader.AddCharType(CacheTeamInfo.GetMainAndDefenseHeroes());

        yield return StartCoroutine(loader.LoadCharsAndWait());
    }

    /// <summary>
    /// Maps each building type to a keeper title and greeting with mode None. Unlisted types get
    /// the enum name as title and a placeholder text that begins with a space.
    /// </summary>
    public static Description GetMenuDescription(BuildingType type) {
        string title;
        string text;

        switch (type) {
            case BuildingType.Blacksmith:
                title = "The Blacksmith";
                text = "Looking for top gear, my Lord? You've come to the right place. Tap an icon on the left side and start ordering. I'll craft for a hero at a time. Tap a hero to craft for him. Bring gold and I'll craft goods worthy of a king.";
                break;

            case BuildingType.Armory:
                title = "Head of the Barracks";
                text = "My Lord, all heroes have sworn to protect this Kingdom and have offered their lives in your service. You can request a hero to join your party by tapping the 'ADD' button. Remove a hero from your party by tapping the 'X' button. Strength and honor.";
                break;

            case BuildingType.Petshop:
                title = "Pet Breeder";
                text = "The wild beasts are kept here, my Lord. Take no chances, they might look friendly but are dangerous! I suppose. Anyway, pick one that suits you best and tap on 'ADD'.";
                break;

            case BuildingType.Tavern:
                title = "Tavern Owner";
                text = "My Liege, there's only one thing these men like more than beer, it's gold. They will serve you well, for a price. Sellswords are skilled in battle and I'm certain not to disappoint you. Pick one and choose 'Hire'.";
                break;

            case BuildingType.Warehouse:
                title = "Warehouse Keeper";
                text = "My Liege, I have kept all your heroes belongings safe and clean. Each hero has its own inventory therefore swipe or click on your hero slot to change the inventory displayed. I can increase your heroes inventory, for a small fee.";
                break;

            case BuildingType.Warmaster:
                title = "The Warmaster";
                text = "We need to invest more in our military, my Liege. Tell me what we need to research and I'll do whatever is necessary to improve our current warfare. Tap and click on 'Research' to upgrade an item.";
                break;

            case BuildingType.Keep:
                title = "The Gatekeeper";
                text = "My Lord, We must hire archers to safeguard our castle! Arrows shall come pouring from the sky against the invaders. Give me a sign and I'll prepare the catapult to retrieve the rocky gift!";
                break;

            case BuildingType.Bazaar:
                title = "The Merchant";
                text = "My Lord, I've travelled the world and collected the finest goods of the Realm! Need a better gear or a powerful scroll? It is certainly waiting to be found inside of one of these chests.";
                break;

            default:
                title = type.ToString();
                text = " has no description so far.";
                break;
        }

        return new Description(DescriptionArea.Mode.None, title, text);
    }

    /// <summary>
    /// The label gets an upward offset of 0.3, double scale and this menu's layer; the caller
    /// receives it for further changes.
    /// </summary>
    protected FeedbackLabel ShowFeedback(string text, Vector3 position) {
        FeedbackLabel feedback = FeedbackLabelUtil.CreateNewLabel(1f);

        feedback.Setup(Color.red, text, null, position, Vector3.up * 0.3f);
        feedback.ShowAllText = true;
        feedback.transform.localScale *= 2f;
        feedback.gameObject.layer = gameObject.layer;

        return feedback;
    }
}
