/*
 * Shows a price and a duration label. Init stores the price, and it is redrawn on each enable; a
 * null price means Init hasn't run.
 */
using UnityEngine;

public class KeepContentAvailable : MonoBehaviour {
	
	public CurrencyField _currencyField;
	public SpriteText _timeLabel;
	
	private Price _price;
	
	public void Init(Price price, int timeInSeconds) 
	{
		_price = price;
		
		_timeLabel.Text = TimeUtil.SecondsToString(timeInSeconds);
		OnEnable();
	}
	
	void OnEnable()
	{
		if (_price != null) {
			_currencyField.SetupForCurrency(_price.currency, _price.amount);
		}
	}
}
