/*
 * Shows one currency's bank balance, its bank limit and a fill bar, and passes presses on a "more"
 * button to a callback. Start waits for the cache to load, then builds the money counter and
 * points the button at OnMoreClick. Update then reads balance and limit every frame. Clicks do
 * nothing until Init has supplied the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class CurrencyHUD : MonoBehaviour
{
    public Currency currency;

	public SpriteText amountLabel;
	
	public SpriteText maxLabel;
	
	public UIButton moreButton;
	
	public GenericBar bar;
	
	private MoneyCounter _moneyCounter;
	
	private GUICamera _guiCamera;
	
	private Action<Currency> EventGotoGoldSeller;
	
	private bool _inputEnabled = true;
	
	private int _lastMax = -1;

    void Awake()
    {
        _guiCamera = GUICamera.Instance;
    }
	
	// Use this for initialization
	IEnumerator Start ()
	{
		// Waits one frame at a time until the cache has loaded, because every balance and limit
		// read depends on it.
		while(!CentralCache.HasLoaded())
		{
			yield return null;
		}
		
		_moneyCounter = new MoneyCounter(amountLabel, CacheTeamInfo.GetBankBalance(currency));
		
		// Runs one refresh now so the labels and bar are filled in at once.
		Update();

        if(moreButton != null)
        {
            moreButton.scriptWithMethodToInvoke = this;
            moreButton.methodToInvoke = "OnMoreClick";
        }
	}
	
	public void Init(Action<Currency> evt)
	{
		EventGotoGoldSeller = evt;
	}
	
	private void OnMoreClick()
	{
		// The click is ignored when Init was never called, when DisableInput is in effect or when
		// any popup is open.
		if(EventGotoGoldSeller != null && _inputEnabled && PopupManager.Instance.IsAnyPopupOpen() == false)
		{
			EventGotoGoldSeller( currency );
		}

	}
	
	public void EnableInput()
	{
		_inputEnabled = true;	
	}
	
	public void DisableInput()
	{
		_inputEnabled = false;
	}
	
	void Update ()
	{
        // This way it doesn't trigger if one presses things on the menu, like the menu button.
        if (_guiCamera != null && moreButton != null)
        {
            TouchInfo touch = InputInfo.Instance.TouchForObject(_guiCamera.camera, moreButton.gameObject);
            if (touch != null && touch.evt == POINTER_INFO.INPUT_EVENT.PRESS)
            {
                touch.buttonActing = true;
            }
        }
		
		
		if(CentralCache.HasLoaded() && _moneyCounter != null)
		{
			int amount = CacheTeamInfo.GetBankBalance(currency);
			
			_moneyCounter.Update( amount );
			
			int max = CacheTeamInfo.GetBankLimit( currency );
			
			// The label is rewritten only when the limit changes. Because _lastMax starts at -1,
			// the first pass always writes it.
			if(maxLabel != null && _lastMax != max)
			{
				_lastMax = max;
				maxLabel.Text = "Max " + max;
			}
			
			if(bar != null)
			{
				// This check avoids dividing by zero. For example, 250 of 1000 gives 0.25, while a
				// limit of 0 or less shows an empty bar.
				if(max > 0)
				{
					bar.SetPercentage( (float)amount/(float)max );
				}
				else
				{
					bar.SetPercentage( 0.0f );
				}
			}
		}
	}
}
