// The social parts of the scenes and prefabs the game loads (see GameHost): the chat window with its message row
// and the row's options question; the guild popups with their tabs, list rows, crest popup and leave
// confirmation; the Facebook panel, the friends' invitation rewards and counters. No art: blank parts.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The chat prefab: the window's parts, its message row (a list item, touched through its collider,
	/// with its labels, options button and question) and the preview row.</summary>
	public static GameObject ChatPrefab()
	{
		// The server handler wakes first: the manager's Awake hides the window through it.
		GameObject prefab = Prefab("Chat", typeof(ChatServerHandler), typeof(ChatManager));
		prefab.GetComponent<ChatManager>()._serverHandler = prefab.GetComponent<ChatServerHandler>();
		ChatManager chat = (ChatManager)Assemble(prefab.GetComponent<ChatManager>(), 3);
		chat._messagePrefab = Assembled<ChatContent>("chatContent");
		chat._messagePrefab.gameObject.AddComponent<UIListItem>();
		chat._messagePrefab.gameObject.AddComponent<BoxCollider>();
		foreach (ChatContent row in new[] { chat._messagePrefab, chat._preview })
		{
			row._muteButton.gameObject.AddComponent<BoxCollider>();
			row._messageContent._guildCrest._guildCrestData = Crests();
			foreach (UIButton answer in new[] { row._chatQuestion._yesButton, row._chatQuestion._noButton, row._chatQuestion._recruitButton })
				answer.spriteText = Part<SpriteText>(answer, "Label", typeof(MeshRenderer));
			row._chatQuestion._inOutAnimation._inAnimation = new AnimationClip { name = "questionIn" };
			row._chatQuestion._inOutAnimation._outAnimation = new AnimationClip { name = "questionOut" };
			foreach (GameObject part in new[] { row._messageContent._nameDotIcon, row._messageContent._guildCrest.gameObject })
				if (part.GetComponent<Renderer>() == null) part.AddComponent<MeshRenderer>();
		}
		return chat.gameObject;
	}

	/// <summary>The world map bank's guild popups and the ranking popup's friends tab (see MapBank), with what their
	/// prefabs hold beyond their parts: tab buttons, list rows, the crest popup, the leave confirmation, the vault's gift rows;
	/// the friends logged on (their rows, the invite popup with the invitation rewards) and off.</summary>
	private static void SocialMapParts(MapPrefabBank bank)
	{
		NoGuildPopupController ng = bank.noGuildPopupController;
		ng._tabButtonList = new[] { "CreateTab", "SearchTab" }.Select(n => LabelledPart<UIButton>(ng, n)).ToArray();
		ng._inviteList._itemPrefab = ListItem<InviteContent>("inviteContent");
		ng._searchTab._contentPrefab = ListItem<SearchGuildContent>("searchGuildContent");
		ng._createGuildTab._guildCrestPopupPrefab = CrestPopup();
		// The feedback the popups show (a name refused, a member invited): a text.
		bank.feedbackPrefab = FeedbackLabel();
		GuildPopupController gp = bank.guildPopupController;
		gp._tabButtonList = Enum.GetNames(typeof(GuildPopupController.Tabs)).Select(n => LabelledPart<UIButton>(gp, n + "Tab")).ToArray();
		gp._membersTab._scrollList._itemPrefab = ListItem<GuildMemberContent>("guildMemberContent");
		gp._searchTab._contentPrefab = ListItem<SearchPlayerContent>("searchPlayerContent");
		gp._seasonReportTab._scrollList._itemPrefab = ListItem<GuildMemberContent>("seasonReportContent");
		gp._guildStatus = new[] { GuildStatus.Open, GuildStatus.Closed, GuildStatus.AtWar };
		gp._guildStatusColors = new[] { Color.green, Color.red, Color.yellow };
		foreach (string answer in new[] { "OK", "Cancel" })
		{
			UIButton button = LabelledPart<UIButton>(gp._leaveGuildPopup, answer == "OK" ? "OkButton" : "CancelButton");
			button.scriptWithMethodToInvoke = gp._leaveGuildPopup;
			button.methodToInvoke = "On" + answer + "Clicked";
		}
		// The vault's rows of four gifts, each showing the icon of the purchase it came from.
		GiftContainerContent gifts = Assembled<GiftContainerContent>("giftContainerContent");
		gifts._giftContents = Enumerable.Range(0, GiftContainerContent._giftLimit).Select(i => (GiftContent)Assemble(Part<GiftContent>(gifts, "Gift" + i), 2)).ToArray();
		// A gift is grabbed while its button is inside the list's area.
		foreach (GiftContent gift in gifts._giftContents) gift._grabButton.gameObject.AddComponent<BoxCollider>();
		gp._guildVaultTab._scrollList.gameObject.AddComponent<BoxCollider>();
		gifts._giftIcons = Enum.GetNames(typeof(GuildVaultGiftReason)).Skip(1).Select(reason =>
		{
			Part<SimpleSprite>(((GameObject)Resources.Load("GiftIcon" + reason, typeof(GameObject))).transform, "Icon", typeof(MeshRenderer));
			return new ResourcesAsset { _path = "GiftIcon" + reason };
		}).ToArray();
		gp._guildVaultTab._scrollList._itemPrefab = gifts.gameObject;
		gifts.gameObject.AddComponent<UIListItem>();
		// The friends tab: logged off, a login; logged on, the friends who play, the invitation rewards and the invite popup.
		RankingPopup rp = bank.rankingPopup;
		FriendsContentLoggedOn on = Assembled<FriendsContentLoggedOn>("friendsLoggedOn");
		on._scrollList._itemPrefab = ListItem<RankingCell>("friendCell");
		// The friends' rows show the icon of their title; the ranking's rows are list items (the tabs share the list).
		bank.rankingCell = ListItem<RankingCell>("rankingCell").GetComponent<RankingCell>();
		bank.rankingIconsPrefabBank._titleIcons = Enum.GetNames(typeof(RankingTitles)).Select(title => Prefab("TitleIcon" + title, typeof(MeshRenderer))).ToArray();
		InviteFriendsPopup invite = Assembled<InviteFriendsPopup>("inviteFriendsPopup");
		invite.gameObject.AddComponent<InOutAnimation>();
		// The invitation rewards, with a bar whose five checkpoints each have a label locked and unlocked.
		InvitationsProgressBar bar = ((InviteFriendsRewards)Assemble(Part<InviteFriendsRewards>(invite, "inviteFriendsRewards"), 2))._progressBar;
		bar._lockedCheckPointLabels = Enumerable.Range(0, 5).Select(i => Part<SpriteText>(bar, "Locked" + i, typeof(MeshRenderer))).ToArray();
		bar._unlockedCheckPointLabels = Enumerable.Range(0, 5).Select(i => Part<SpriteText>(bar, "Unlocked" + i, typeof(MeshRenderer))).ToArray();
		invite._scrollList._itemPrefab = ListItem<FriendsColumnContainer>("friendsColumn");
		// A row of four friends to pick, each with its check button, name and picture.
		FriendsColumnContainer column = invite._scrollList._itemPrefab.GetComponent<FriendsColumnContainer>();
		column._friendContainerAnchor = Enumerable.Range(0, 4).Select(i => Part<Transform>(column, "Friend" + i)).ToArray();
		column._friendContainerPrefab = Assembled<FriendContainer>("friendContainer").gameObject;
		Dressed(column._friendContainerPrefab.transform);
		on._inviteFriendsPopupPrefab = invite.gameObject;
		rp._friendsTab._friendsContentLoggedOnPrefab = on.gameObject;
		FriendsContentLoggedOff off = Assembled<FriendsContentLoggedOff>("friendsLoggedOff");
		off._accountConflictPopupPrefab = Assembled<AccountConflictPopup>("accountConflictPopup");
		off._accountConflictPopupPrefab._warningPopup._popupDescription = ConflictWarning;
		rp._friendsTab._friendsContentLoggedOffPrefab = off.gameObject;
		Part<FriendsCounterNotification>(rp._friendsTabButton, "friendsCounter", typeof(MeshRenderer));
		foreach (Component popup in new Component[] { ng, gp, rp, on, invite, off, off._accountConflictPopupPrefab })
			Dressed(popup);
	}

	/// <summary>A row of a list: the script with its parts, a list item touched through its collider.</summary>
	private static GameObject ListItem<T>(string name) where T : Component
	{
		T item = Assembled<T>(name);
		item.gameObject.AddComponent<UIListItem>();
		item.gameObject.AddComponent<BoxCollider>();
		Dressed(item);
		return item.gameObject;
	}

	/// <summary>A part with its label drawn (a button's text).</summary>
	private static T LabelledPart<T>(Component parent, string name) where T : UIButton
	{
		T button = Part<T>(parent, name);
		button.spriteText = Part<SpriteText>(button, "Label", typeof(MeshRenderer));
		return button;
	}

	/// <summary>Everything under root drawn by a renderer (see Drawn), buttons' texts labelled, crests with the crests' atlas.</summary>
	private static void Dressed(Component root)
	{
		foreach (UIButton button in root.GetComponentsInChildren<UIButton>(true))
			if (button.spriteText == null) button.spriteText = Part<SpriteText>(button, "Label");
		Drawn(root);
		foreach (GuildCrest crest in root.GetComponentsInChildren<GuildCrest>(true)) crest._guildCrestData = Crests();
		foreach (GuildCrestColorPicker picker in root.GetComponentsInChildren<GuildCrestColorPicker>(true)) picker._guildCrestData = Crests();
	}

	/// <summary>The crest popup: three backgrounds, symbols and colours to pick, each a button, and its OK button.</summary>
	private static GuildCrestPopupController CrestPopup()
	{
		GuildCrestPopupController popup = Assembled<GuildCrestPopupController>("crestPopup");
		popup._crestPrefab = Assembled<GuildCrest>("crest");
		Dressed(popup._crestPrefab);
		popup._crestBackgroundAnchors = Enumerable.Range(0, 3).Select(i => Part<Transform>(popup, "Background" + i, typeof(UIButton))).ToArray();
		popup._crestSymbolAnchors = Enumerable.Range(0, 3).Select(i => Part<Transform>(popup, "Symbol" + i, typeof(UIButton))).ToArray();
		popup._crestColorPickers = Enumerable.Range(0, 3).Select(i => Part<GuildCrestColorPicker>(popup, "Color" + i, typeof(UIButton))).ToArray();
		foreach (Transform selector in new[] { popup._backgroundCrestSelector, popup._symbolCrestSelector, popup._colorCrestSelector }) selector.gameObject.AddComponent<Animation>();
		UIButton ok = LabelledPart<UIButton>(popup, "OkButton");
		ok.scriptWithMethodToInvoke = popup;
		ok.methodToInvoke = "OnOkButtonPressed";
		Dressed(popup);
		return popup;
	}

	/// <summary>The account popup's Facebook panel: the linked name, the login button and its description.</summary>
	private static void AccountFacebook(PlayerAccountPopup popup)
	{
		PlayerAccountFacebook facebook = (PlayerAccountFacebook)Assemble(Part<PlayerAccountFacebook>(popup, "facebookPanel"), 1);
		Dressed(facebook);
	}
}
