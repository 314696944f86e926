/*
 * Drives a card for a dead hero: its model, a restore button and the restore cost. Init builds the
 * model and wires the button. A click runs RestoreCoroutine, which pays, resurrects the hero,
 * plays an effect and updates the model, then removes the card and calls the reload callback.
 * FixedUpdate keeps the cost label current.
 */
using System;
using UnityEngine;
using System.Collections;

public class DeadHeroContent : MonoBehaviour 
{
	public Transform _container;
	public UIButton _restoreButton;
	public CurrencyField _restoreCostLabel;
	public ViewportToPosition _positionToViewport;
	public VisualEffect _healFeedback;
	
	private CharType hero;
	
	private Action EventReloadButtons;
	public Action<CharType> EventHeroRessurected;
	
	private GameObject _model;
	private bool _isReviving;

	public bool InputEnabled { get; set; }

	public void Init(CharType type, Action reloadButtons)
	{
		EventReloadButtons = reloadButtons;
		
		hero = type;
		
		CharInformation info = CacheTeamInfo.GetCharInformationForHero(hero);
		_model = PrefabBankChar.Instance.CreateHeroModel(info, PrefabBankChar.TextureLevel);
		Hierarchy.ParentToAndResetLocals(_model.transform, _container);
		
		_model.transform.localRotation = Quaternion.Euler(0, 180, 0);
		Hierarchy.SetLayerRecursively(_model, CollisionLayers.HeroPersonalCamera);

		// Mounted heroes get a tighter camera and a shifted model and anchor so they fit the card.
		if (type == CharType.Mounted)
		{
			_positionToViewport.camera.orthographicSize = 0.36f;
			_model.transform.localPosition = new Vector3 (0.014f, -0.004f, 0f);
			_positionToViewport._viewportAnchor.localPosition +=  Vector3.up * 0.02f;
		}
			
		
		// The button invokes the method by name, so renaming OnRestoreButtonClick breaks the
		// binding.
		_restoreButton.scriptWithMethodToInvoke = this;
		_restoreButton.methodToInvoke = "OnRestoreButtonClick";
		
		// Clicks are ignored until the caller sets InputEnabled.
		InputEnabled = false;
	}

	/// <summary>
	/// OnEnable can run before Init creates the model. Start repeats it one frame later so the idle
	/// loop starts once the model exists.
	/// </summary>
	private IEnumerator Start()
	{
		yield return null;
		
		OnEnable();
	}
	
	private void OnEnable()
	{
		if (_model != null)
			_model.GetComponent<PlayerCharacterVisual>().PlayAnimationLooping("idle");
		
	}
	
	private void OnDisable()
	{
		// If the card is disabled mid-revive, it is removed right away instead of after the
		// coroutine's waits.
		if (_isReviving)
		{
			RemoveCardFromScrollList();
		}
	}
	
	private void OnRestoreButtonClick()
	{
		if (!InputEnabled)
			return;
		
		StartCoroutine(RestoreCoroutine());
	}
	
	IEnumerator RestoreCoroutine()
	{
		Price restorePrice = CacheLife.GetRestorePrice(hero);
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(restorePrice);
		
		// A null missing amount means the team can pay. Otherwise the click does nothing.
		if (missing == null)
		{
			_isReviving = true;
			if (EventHeroRessurected != null)
				EventHeroRessurected(hero);
			
			// Hiding the button blocks a second purchase while the coroutine runs.
			_restoreButton.gameObject.SetActiveRecursively(false);
			
			CacheLife.RestoreLife(CacheTeamInfo.GetCharInformationForHero(hero), restorePrice);
			LevelManager.GetInstance().team.Resurect(hero);
			PrefabBank.Instance.ShowPurchaseFeedback(_restoreButton.transform.position);
			
			VisualEffect healFeedback = Instantiate(_healFeedback) as VisualEffect;
			healFeedback.transform.position = _container.position;
			healFeedback.transform.parent = this.transform;
			healFeedback.Play();
			Destroy(healFeedback.gameObject, 3);
			
			yield return new WaitForSeconds(1.0f);
			// The model is swapped 1 second in, and the card is removed 2 seconds later, 3 seconds
			// in all, matching the heal effect's lifetime.
			_model = PrefabBankChar.Instance.UpdateModelTier(_model, CacheTeamInfo.GetCharInformationForHero(hero), PrefabBankChar.TextureLevel);
			
			yield return new WaitForSeconds(2.0f);
			
			RemoveCardFromScrollList();
		}
	}

	private void RemoveCardFromScrollList()
	{
		// Cleared first so that OnDisable, triggered as the card is removed or destroyed, does not
		// remove it again.
		_isReviving = false;
		
		var listItem = this.GetComponent<UIListItem>();
		var listScroll = listItem.GetScrollList();
		
		if (listScroll != null)
			listScroll.RemoveItem(listItem, true);
		else
			Destroy(this.gameObject);
		
		if (EventReloadButtons != null)
			EventReloadButtons();
	}

	private void FixedUpdate()
	{
		float percentage = CacheLife.GetCurrentLifePercentage(hero);
		
		if (percentage < 1)
		{
			_restoreButton.gameObject.SetActiveRecursively(true);
			Price restorePrice = CacheLife.GetRestorePrice(hero);
			
			// The last argument is true when the gold balance is below the price.
			if (restorePrice.amount <= CacheTeamInfo.GetBankBalance(Currency.Gold))
			{
				_restoreCostLabel.SetupForCurrency(Currency.Gold, restorePrice.amount.ToString(), false );
			}
			else
			{
				_restoreCostLabel.SetupForCurrency(Currency.Gold, restorePrice.amount.ToString(), true );
			}
		}
	}
}
