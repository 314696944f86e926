/*
 * Runs the pet shop menu: once the central cache has loaded it builds one PetShopContent per pet
 * and lets the player buy pets. It also lets the player equip or clear a pet for whichever team
 * the team display has selected, and queues the changed pets when the menu closes. Start records
 * the pets equipped on entry, orders the list, and loads the additive scenes unloaded pets need
 * before creating the entries, since each entry instantiates its pet model. Entry clicks come back
 * through ContentSelected and ButtonClicked, which lead to the Buy coroutine or to PetSelected and
 * SetPet; these write the choice into CacheTeamInfo and refresh every entry.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class MenuPetShopController : MenuBaseController, ContentListListener, DescriptionAreaTarget, TeamDisplayListener
{
	public ContentList contentList;
	
	public DescriptionArea descriptionArea;
	
	public TeamDisplayPlus teamDisplay;
	
	public CharControllerMenuContainer charControllerMenuContainer;
	
	public GameObject petShopContent;
	/// <summary>
	/// Entry last picked in the list; GetDescription and the parameterless Buy read it.
	/// </summary>
	private PetShopContent contentSelected;
	/// <summary>
	/// True from the end of Start until the first ContentSelected, so GetDescription keeps the
	/// building description until the player picks an entry.
	/// </summary>
	private bool firstContentSelected;
	
	private bool started;
	private PetShopContent[] contents;
	
	/// <summary>
	/// PetSelected shows no new "Remove Pet!" feedback before this time; it is pushed one second
	/// ahead each time the feedback shows.
	/// </summary>
	private float _lastFeedbackTime;
	/// <summary>
	/// Set while a buy request is pending, so further clicks start no second purchase.
	/// </summary>
	private bool _unlocking;
	
	/// <summary>
	/// Building description shown before any entry description; GetDescription sets it to null once
	/// an entry description is returned, so it only appears at first.
	/// </summary>
	private Description tempDescription = GetMenuDescription(BuildingType.Petshop);
	
	/// <summary>
	/// Pets equipped when Start ran; OnCloseButton compares against them to decide which
	/// SetPetRequest to queue.
	/// </summary>
	private PetType _mainPetSaved = PetType.Invalid;
	private PetType _defensePetSaved = PetType.Invalid;
	
	private TutorialDrag _focusHand;
	
	/// <summary>
	/// Pet of the team currently selected in the team display, main or defense.
	/// </summary>
	public PetType PetEquiped
	{
		get
		{
			if(teamDisplay.IsMainTeamSelected)
			{
				return CacheTeamInfo.GetPetEquiped;
			}
			else
			{
				return CacheTeamInfo.GetDefensePetEquiped;
			}
		}
	}
	
	/// <summary>
	/// Only pets whose prefab is not loaded get a scene, chosen by the pet's form at its level; an
	/// all-loaded list yields an empty array.
	/// </summary>
	public static string[] GetAdditiveScenes(SchemaPet[] infos)
	{
		List<string> list = new List<string>();
		foreach (SchemaPet schemaHero in infos)
		{
			if (!PrefabBankChar.Instance.IsLoaded(schemaHero.petType))
				list.Add(AdditiveSceneLoader.GetAdditiveLevelForPet(schemaHero.petType, Pet.GetForm(schemaHero.petType, schemaHero.level)));
		}

		return list.ToArray();
	}	
	
	//Unity Methods
	private IEnumerator Start()
	{
		Init(BuildingTypeUtil.GetName(BuildingType.Petshop));
		
		// Polls each frame, since everything below reads the cached team data.
		while(!CentralCache.HasLoaded())
			yield return null;
	
		_mainPetSaved = CacheTeamInfo.GetPetEquiped;
		_defensePetSaved = CacheTeamInfo.GetDefensePetEquiped;

		SchemaPet[] infos = CacheTeamInfo.GetPetListInformation();
		PetType eventPetType = CacheThemedSeason.GetCurrentEventPet();
		// A themed-season pet missing from the player's list is added at the front as a new
		// SchemaPet holding only its type and constants, so it still appears in the shop.
		if (eventPetType != PetType.Invalid && !Array.Exists(infos, obj => obj.petType == eventPetType))
		{
			List<SchemaPet> l = new List<SchemaPet>(infos);
			SchemaPet eventPet = new SchemaPet();
			eventPet.petType = eventPetType;
			eventPet.SetConsts(TBTable.Info.Set.GetPetConsts(eventPetType));
			l.Insert(0, eventPet);
			infos = l.ToArray();
		}
		// Sort key is 0 or 20 by whether the pet is in the current event item set, plus 10 for
		// pet-set pets, plus the unlock level. An event pet-set pet unlocking at 3 scores
		// 0+10+3=13, a normal pet unlocking at 2 scores 20+0+2=22, so the event pet sorts first;
		// ties keep list order.
		const int eventModifier = 20;
		const int petModifier = 10;
		infos = infos.OrderBy(arg => (arg.petSet == CacheThemedSeason.GetCurrentEventItemSet() ? 0 : eventModifier) + 
			(TBTable.Info.Set.IsPetSet(arg.petType) ? petModifier : 0) + arg.unlockAtLvl).ToArray();
		
		yield return StartCoroutine(LoadAdditiveScenes(GetAdditiveScenes(infos)));
		
		contents = new PetShopContent[infos.Length];
		for(int i=0;i<infos.Length;i++)
		{
			contents[i] = CreateContent(infos[i]);
		}
		
		contentList.Init(contents);
		
		firstContentSelected = true;
		
		charControllerMenuContainer.Init(CacheTeamInfo.GetMainAndDefenseHeroes(), false);
		descriptionArea.Init(this);
		teamDisplay.Init(charControllerMenuContainer, CacheTeamInfo.GetPartyMembers(), CacheTeamInfo.GetDefensePartyMembers(), this);
		teamDisplay.SetButtonSelection(-1);
		teamDisplay.SetTitle("Pet");
		
		started = true;
		
		// With mission scroll focus on, scrolls to the first owned pet that is not the main pet
		// and anchors a tutorial hand on its buy button, moved -8 on Z. DestroyFocusHand removes
		// the hand after a purchase attempt, an equip or destruction.
		if (MissionPopup.UseScrollFocus)
		{
			int index = -1;
			for (int i = 0; i < contents.Length; ++i)
			{
				if (contents[i].IsOwned && contents[i].PetType != CacheTeamInfo.GetPetEquiped)
				{
					index = i;
					break;
				}
			}

			if (index >= 0)
			{
				contentList.FocusContentAtElement(contents[index]);
				_focusHand = PopupUtil.CreateTutorialDrag();
				_focusHand.transform.position = contents[index]._buyButton.transform.position.MoveZ(-8f);
				_focusHand.transform.localScale = Vector3.one;
				_focusHand.SetupAsSinglePosition(contents[index]._buyButton.transform, Vector2.zero, 0f, true, false);
			}
		}

		InitFinished();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		DestroyFocusHand();
	}

	private void DestroyFocusHand()
	{
		if (_focusHand)
		{
			Destroy(_focusHand.gameObject);
		}
	}
	
	/// <summary>
	/// The controller is passed as both owner and listener, so entry clicks return to
	/// ContentSelected and ButtonClicked.
	/// </summary>
	private PetShopContent CreateContent(SchemaPet info)
	{
		GameObject o = (GameObject)Instantiate(petShopContent);
		
		PetShopContent content = o.GetComponent<PetShopContent>();
		content.SetContent(this, info, this);
		
		return content;
	}
	
	private void RefreshList()
	{
		if(contents != null)
			Array.ForEach(contents, obj => obj.Refresh());
	}
	
	
	//Button Methods
	public override void OnCloseButton()
	{
		// Marks the team dirty when the cached equipped pet differs from the selected team's pet.
		if(CacheTeamInfo.GetEquippedPetInformation().petType != PetEquiped)
		{
			LevelManager.GetInstance().IsTeamDirty = true;
		}
		
		base.OnCloseButton();
		
		// Each team gets a request only if its pet changed since Start; no pet is sent as "0" for
		// the main team and as an empty string for defense, with the bool naming the team.
		if(CacheTeamInfo.GetPetEquiped != _mainPetSaved)
		{
			string petId = "0";
			if(CacheTeamInfo.GetPetEquiped != PetType.Invalid)
			{
				SchemaPet pet = CacheTeamInfo.GetPet(CacheTeamInfo.GetPetEquiped);
				petId = pet._id;
			}
			
			RequestQueue.Instance.Add(new SetPetRequest(petId, true));
		}
		
		if(CacheTeamInfo.GetDefensePetEquiped != _defensePetSaved)
		{
			string petId = string.Empty;
			if(CacheTeamInfo.GetDefensePetEquiped != PetType.Invalid)
			{
				SchemaPet pet = CacheTeamInfo.GetPet(CacheTeamInfo.GetDefensePetEquiped);
				petId = pet._id;
			}
			
			RequestQueue.Instance.Add(new SetPetRequest(petId, false));
		}
	}
	
	/// <summary>
	/// Null before Start ends. The building description fills in while no entry has been picked or
	/// the entry has none; after an entry description is returned it is dropped, so later misses
	/// give null.
	/// </summary>
	public Description GetDescription()
	{
		if(!started)
			return null;
		
		Description description;
		if(contentSelected != null && !firstContentSelected)
		{
			description = contentSelected.GetDescription();
		}
		else
		{
			description = null;
		}
		
		if(description == null && tempDescription != null)
		{
			description = tempDescription;
		}
		else
		{
			tempDescription = null;
		}
		
		return description;
	}
	
	public void DescriptionButtonClicked()
	{
	}
	
	public Item GetSelectedItem()
	{
		return null;
	}
	
	public CharInformation GetCharInformation()
	{
		return null;
	}
	
	/// <summary>
	/// Lacking currency opens a popup with the parameterless Buy as callback and a gold or silver
	/// analytics event, then stops. Otherwise the button is disabled and a BuyPetRequest is
	/// awaited; success marks the entry owned, refreshes the menu and, for the first owned pet,
	/// tries to equip it. The flag and button reset either way.
	/// </summary>
	IEnumerator Buy(PetShopContent content)
	{
		if(content.IsOwned)
			yield break;
		
		Price price = content.GetPrice();
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
		if(missing != null)
		{
			NotEnoughResourcesPopup popup = (NotEnoughResourcesPopup)Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup);
			if(content.GetPrice().currency == Currency.Gold)
			{
				popup.Init(missing, Buy, AnalyticsLogger.GoldSpentEvents.Pet);
			}
			else
			{
				popup.Init(missing, Buy, AnalyticsLogger.SilverSpentEvents.Pet);
			}
			yield break;
		}
		
		if(!_unlocking)
		{
			_unlocking = true;
			content._buyButton.controlIsEnabled = false;
			
			if(content.GetPrice().currency == Currency.Gold)
			{
				PrefabBank.Instance.ShowPurchaseFeedback(content._buyButton.transform.position);
			}
			
			BuyPetRequest buyRequest = new BuyPetRequest(content.info.petType, content.info.petId, content.GetPrice());
			RequestQueue.Instance.Add(buyRequest);
			
			yield return StartCoroutine(buyRequest.WaitForCompletion());
			
			if(buyRequest.WasSuccessful())
			{
				AnalyticsManager.Instance.Logger.LogPetBought(content.PetType, price.amount);
				content.OnBuy();
				MenuRefresh();
				
				if(CacheTeamInfo.GetPetOwnedCount == 1)//if first pet bought
				{
					PetSelected(content);
				}
			}
			_unlocking = false;
			content._buyButton.controlIsEnabled = true;
			DestroyFocusHand();
		}
	}
	
	/// <summary>
	/// Index 3 is the pet slot; pressing it clears the selected team's pet.
	/// </summary>
	public void HeroButtonPressed(int buttonIndex)
	{
		if(buttonIndex == 3)//pet-team button
			PetSelected(null);
	}
	
	/// <summary>
	/// If the newly selected team has a pet and the display shows none, its entry is shown;
	/// PetSelected returns early here since the pet is already equipped, so SetPet does the work.
	/// </summary>
	public void ChangeTeam()
	{
		RefreshList();
		
		if(PetEquiped != PetType.Invalid && !teamDisplay.HasObjectSelected)
		{
			PetShopContent content = System.Array.Find(contents, obj => obj.info.petType == PetEquiped);
			if(content != null)
			{
				contentSelected = content;
				
				PetSelected(content);
				SetPet(content);
			}
		}
	}
	
	//ContentListListener
	public void ContentSelected(BaseContent content)
	{
		// Any selection, even of the current entry, ends the initial state GetDescription relies
		// on.
		firstContentSelected = false;
		
		if(content == contentSelected)
			return;
		
		contentSelected = content as PetShopContent;
	}
	
	public void ButtonClicked(BaseContent content)
	{
		ContentSelected(content);
		
		PetShopContent selected = content as PetShopContent;
		
		if(!selected.IsOwned)
		{
			StartCoroutine(Buy(selected));
		}
		else
		{
			PetSelected(selected);
		}
	}
	
	/// <summary>
	/// Popup callback that retries the click on the last selected entry.
	/// </summary>
	void Buy()
	{
		ButtonClicked(contentSelected);
	}
	
	/// <summary>
	/// Null clears the selected team's pet and display slot; an equipped pet does nothing. An owned
	/// pet is equipped only when the team has none; otherwise the X button animates and "Remove
	/// Pet!" shows, so the current pet must be cleared first. Unowned entries are ignored.
	/// </summary>
	void PetSelected(PetShopContent content)
	{
		if(content == null)
		{
			if(teamDisplay.IsMainTeamSelected)
			{
				CacheTeamInfo.SetPet(PetType.Invalid, "0");
			}
			else
			{
				CacheTeamInfo.SetDefensePet(PetType.Invalid);
			}
			
			teamDisplay.SetObjectAtButton(null, Vector3.zero);
			RefreshList();
			return;
		}
		
		if (PetEquiped == content.PetType)
			return;
		
		if(content.IsOwned)
		{
			if(PetEquiped == PetType.Invalid)
			{
				SetPet(content);
			}
			else if(Time.time > _lastFeedbackTime)
			{
				teamDisplay.AnimateXButton();
				_lastFeedbackTime = Time.time + 1f;
				ShowFeedback("Remove Pet!", content._equipButton.transform.position + Vector3.back);
			}
		}
	}
	
	//Team
	void SetPet(PetShopContent content)
	{
		// A fresh model goes into the display slot with a per-type camera offset; only the main
		// team also stores the pet id.
		Pet pet = content.InstantiatePet();
		
		Vector3 offset = CharCameraOffset.GetOffset(content.info.petType);
		teamDisplay.SetObjectAtButton(pet.gameObject, offset);
		
		if(teamDisplay.IsMainTeamSelected)
		{
			CacheTeamInfo.SetPet(content.info.petType, content.info._id);
		}
		else
		{
			CacheTeamInfo.SetDefensePet(content.info.petType);
		}
		
		DestroyFocusHand();
		RefreshList();
	}
}
