/*
 * Drives one peace treaty button through three states: counting down a cooldown, offering the
 * treaty for gold, and waiting on the server. Init maps the type string to a treaty type, reads
 * the cooldown, remaining time, cost and duration from CachePeaceTreaties, and picks the starting
 * state. Update counts the cooldown down and switches to Get once it passes zero. A click checks
 * gold. If gold is short, the not-enough-resources popup is handed the purchase to retry;
 * otherwise BuyPeaceTreaty is sent at once. On success the icon fades, feedback is shown and the
 * reload callback runs.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PeaceTreatyPopupButton : MonoBehaviour 
{
	public SpriteText _timeLabel;
	public SpriteText _statusLabel;
	
	public Status _status = Status.Cooldown;
	
	public GameObject _getDisplay;
	public GameObject _cooldownDisplay;
	
	private string _peaceTreatyType; //1 2 or 3
	
	public float _maxCooldown; //total cooldown time
	public float _currentCooldown = 0; //current remaining time
	
	public UpgradeButton _cost;
	public GenericBar _cooldownBar;	
	
	private Action EventReload = null;
	private Action EventClose = null;
	private int _costAmmount = 0;
	private CachePeaceTreaties.PeaceTreatyType _treatyType;
	
	public GameObject _feedback;
	public Transform _feedbackAnchor;
	
	public enum Status 
	{ 
		Cooldown, 
		Retrieving, 
		Get, 
	}
	
	void Start()
	{
		// With no type set by Init, the button sits in Retrieving, where Update does nothing.
		if (_peaceTreatyType == null) _status = Status.Retrieving;
	}
	
	public void Init ( string peaceTreatyType, Action onReload, Action onClose  )
	{
		_peaceTreatyType = peaceTreatyType;
		EventReload = onReload;
		EventClose = onClose;
		
		switch(_peaceTreatyType)
		{
			case "1":
				_treatyType = CachePeaceTreaties.PeaceTreatyType.Short;
				break;
			
			case "2":
				_treatyType = CachePeaceTreaties.PeaceTreatyType.Average;
				break;
			
			case "3":
				_treatyType = CachePeaceTreaties.PeaceTreatyType.Long;
				break;
			
			default:
				// An unknown id only logs an error; the lookups below then use whatever
				// _treatyType already held.
				Debug.LogError("Invalid Peace Treatie ID");
				break;
		}
		
		_maxCooldown = CachePeaceTreaties.GetPeaceTreatyCooldownInSeconds(_treatyType);
		_currentCooldown = CachePeaceTreaties.GetPeaceTreatyCooldownRemainingSecondsToExpire(_treatyType);
		_costAmmount = CachePeaceTreaties.GetPeaceTreatyGoldCost(_treatyType);
		
		// This is the fraction of the cooldown still left: 1 at the start of a full cooldown and 0
		// when none remains.
		_cooldownBar.SetPercentage(_currentCooldown / _maxCooldown);
		_cooldownBar.SetText(TimeUtil.SecondsToString((int) _currentCooldown));
		
		_cost.Init(new Price(Currency.Gold, _costAmmount), "GET", "OnClick", null, this);
		// ChangeStatus(Get) calls _cost.Init again, while Cooldown and Retrieving hide the cost.
		_cost.Hide();
		
		_timeLabel.Text = TimeUtil.SecondsToString(CachePeaceTreaties.GetPeaceTreatyDurationInSeconds(_treatyType));
		
		if(_currentCooldown>0)
		{
			ChangeStatus(Status.Cooldown);
		}
		else
		{
			ChangeStatus(Status.Get);
		}
		
	}
	
	void ChangeStatus(Status s)
	{
		switch(s)
		{
			case Status.Cooldown:
				_getDisplay.SetActiveRecursively(false);
				_cooldownDisplay.SetActiveRecursively(true);
				_cost.Hide();
				break;
			
			case Status.Get:
				_getDisplay.SetActiveRecursively(true);
				_cost.Init(new Price(Currency.Gold, _costAmmount), "GET", "OnClick", null, this);
				_cooldownDisplay.SetActiveRecursively(false);
				break;
			
			case Status.Retrieving:
				_cost.Hide();
				_getDisplay.SetActiveRecursively(false);
				_cooldownDisplay.SetActiveRecursively(false);	
				break;
			
			default:
				break;
		}
		
		_status = s;
	}
	
	/// <summary>
	/// Sets the same panels as ChangeStatus but leaves _cost alone; UpdateGetState uses it to fall
	/// back to Cooldown.
	/// </summary>
	void ForceChangeStatus(Status s)
	{
		switch(s)
		{
			case Status.Cooldown:
				_getDisplay.SetActiveRecursively(false);
				_cooldownDisplay.SetActiveRecursively(true);
				break;
			case Status.Get:
				_getDisplay.SetActiveRecursively(true);
				_cooldownDisplay.SetActiveRecursively(false);
				break;
			case Status.Retrieving:
				_getDisplay.SetActiveRecursively(false);
				_cooldownDisplay.SetActiveRecursively(false);
				break;
			default:
				break;
		}
		
		_status = s;
	}
	
	public void Update()
	{
		switch(_status)
		{
			case Status.Cooldown:
				UpdateCooldownState();
				break;
			
			case Status.Get:
				UpdateGetState();
				break;
			
			case Status.Retrieving:
				break;
		}
	}
	
	private void UpdateCooldownState()
	{
		_currentCooldown -= Time.deltaTime;
		
		// The bar is still updated this frame, so a value like -0.02 shows as 0 seconds after the
		// int cast.
		if((_currentCooldown < 0)&&(_status != Status.Get))
		{
			ChangeStatus(Status.Get);
		}
		
		_cooldownBar.SetPercentage(_currentCooldown/_maxCooldown);
		_cooldownBar.SetText(TimeUtil.SecondsToString((int) _currentCooldown));
	}
	
	private void UpdateGetState()
	{
		// Covers _currentCooldown becoming positive again while in Get; nothing in this class
		// raises it after Init, but the field is public.
		if((_currentCooldown > 0)&&(_status != Status.Cooldown))
		{
			ForceChangeStatus(Status.Cooldown);
		}
	}
	
	void OnClick()
	{
		StartCoroutine(Buy());
	}
	
	IEnumerator Buy()
	{
		Price price = new Price(Currency.Gold, _costAmmount);
		// A non-null result means gold is short; the missing amount goes to the popup along with
		// BuyRequest for it to call.
		CurrencyAmount missing = CacheTeamInfo.AmountMissingToPay(price);
			
		if (missing != null) 
		{
			// EventClose is invoked before the resource popup is created.
			if (EventClose != null) EventClose();
			NotEnoughResourcesPopup popup = Instantiate(PrefabBankManagement.Instance.notEnoughResourcesPopup) as NotEnoughResourcesPopup;
			popup.Init(missing, BuyRequest, AnalyticsLogger.GoldSpentEvents.PeaceTreaty);
		} 
		else 
		{
			BuyRequest();
		}
		
		yield return null;
	}
	
	void BuyRequest()
	{
		ServerRequest request = new BuyPeaceTreaty(_peaceTreatyType);
		
		StartCoroutine(BuyAnything(request));
	}
	
	IEnumerator BuyAnything(ServerRequest request)
	{
		PrefabBank.Instance.ShowPurchaseFeedback(_cost.transform.position);
		// Retrieving hides both panels and the cost while the request runs; on failure the status
		// stays Retrieving and no callback runs.
		ChangeStatus(PeaceTreatyPopupButton.Status.Retrieving);
		
		RequestQueue.Instance.Add(request);
		yield return StartCoroutine(request.WaitForCompletion());
			
		if (request.WasSuccessful()) 
		{
			StartCoroutine(ShowFeedback());
			EventReload();
		}
	}
	
	IEnumerator ShowFeedback() 
	{
		if (_feedback == null) yield break;
		
		PackedSprite icon = _feedbackAnchor.GetComponentInChildren<PackedSprite>();
		
		// Fades the icon's alpha from 1 to 0 over 0.5 s (t 0.25 gives alpha 0.5), shows the
		// feedback object for 2 s, then restores full alpha.
		float t = 0.5f;
		Color color = icon.Color;
		while (t>0) 
		{
			t = Mathf.Max(0, t - Time.deltaTime);
			color.a = t / 0.5f;
			icon.Color = color;
			yield return null;
		}
		
		GameObject feedback = Instantiate(_feedback) as GameObject;
		Hierarchy.ParentToAndResetLocals(feedback.transform, transform);
		// After parenting, the feedback object's position comes from the anchor and its scale from
		// the prefab.
		feedback.transform.localPosition = _feedbackAnchor.localPosition;
		feedback.transform.localScale = _feedback.transform.localScale;
		
		yield return new WaitForSeconds(2.0f);
		Destroy(feedback);
		
		color.a = 1;
		icon.Color = color;
	}
}
