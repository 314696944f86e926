/*
 * Buys a full heal for one hero. The constructor snapshots the hero's type, level, dead flag and
 * life fraction for analytics and sends the hero id with the price amount. On success the hero's
 * cached life is set to 1.0.
 */
using UnityEngine;
using JsonFx.Json;

public class RestoreLifeRequest : SingleServerRequest
{
	private Parameters _parameters;

	private CharType _hero;
	private bool     _isDead;
	private int      _level;
	private float    _lifePercentage;
	private GameManager.State _state;
	private Price _price;

	private class Parameters
	{
		public string token;
		public string charId;
		public int    value;
	}
	
	
	public RestoreLifeRequest(CharInformation charInfo, Price price, float lifePercentage, GameManager.State state)
	{
		_parameters = new Parameters ();

		_hero = charInfo.charType;
		_lifePercentage = lifePercentage;
		_state = state;

		_price = price;
		
		_level = charInfo.level;
		_isDead = charInfo.dead;

		_parameters.token = PlayerId.Token;
		_parameters.charId = CacheTeamInfo.GetHeroId(charInfo.charType);
		// The server receives only the amount, not the currency.
		_parameters.value = price.amount;
	}
	
	protected override WWWRequest CreateWWWRequest()
	{
		string jsonString = JsonWriter.Serialize(_parameters);
		
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/chars/restoration", jsonString);
	}

	protected override void UpdateCacheOnSuccess ()
	{
		if (_state != GameManager.State.TutorialHomeCastle) {
			string log = _state == GameManager.State.Battle ? "EndBattle" : "Barracks";		
			// Logging is skipped during the home-castle tutorial. The last value is the life
			// fraction scaled and offset, so 0.35 gives (int)3.5 + 10 = 13.
			AnalyticsManager.Instance.Logger.LogHeal(log, _price.amount, _hero, _level, _isDead, ((int)(_lifePercentage * 10.0f) + 10));
		}

		CacheTeamInfo.SetCharLife(_hero, 1.0f);
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.RestoreLifeRequest);
	}
}
