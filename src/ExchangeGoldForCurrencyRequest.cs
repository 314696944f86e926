/// <summary>
/// Converts gold into silver or stone on the server, then applies the same change to the local
/// cache once the server accepts it. The constructor builds the request body once, CreateWWWRequest
/// serializes it as JSON for a POST, and UpdateCacheOnSuccess logs the conversion before deducting
/// gold and adding the earned currency.
/// </summary>
public class ExchangeGoldForCurrencyRequest : SingleServerRequest {

    private ExchangeGoldForCurrencyRequest.Parameters _parameters;
    private Currency currency;
    private int goldCost;
    private int earningAmount;
    #region Public Methods
    public ExchangeGoldForCurrencyRequest(Currency currency, int goldCost, int earningAmount) {
        this.currency = currency;
        this.goldCost = goldCost;
        this.earningAmount = earningAmount;

        _parameters = new ExchangeGoldForCurrencyRequest.Parameters();
        _parameters.token = PlayerId.Token;
        // Any currency other than Silver is sent as "stone", including Gold.
        _parameters.resource = currency == Currency.Silver ? "silver" : "stone";
        // Only the gold cost goes to the server; earningAmount is never sent and only updates the
        // local cache.
        _parameters.value = goldCost;
    }
    #endregion

    #region Protected Methods

    protected override WWWRequest CreateWWWRequest() {
        string data = JsonFx.Json.JsonWriter.Serialize(_parameters);

        return new WWWPostRequest(GameInfo.ServerUrl + "/players/convert/resource/value", data);
    }

    protected override void UpdateCacheOnSuccess() {
        AnalyticsManager.Instance.Logger.LogPopupMoneyConvert(currency, AnalyticsLogger.FlowEvent.Convert, goldCost);
        CacheTeamInfo.Pay(new Price(Currency.Gold, goldCost), false);
        CacheTeamInfo.AddCurrency(currency, earningAmount);
    }

    protected override void ReactOnFailure(string details) {
        // Failures are reported with this request's type and 0 as the third argument.
        ReactOnFailure(details, GameRequests.ExchangeGoldForCurrencyRequest, 0);
    }
    #endregion

    #region Private classes

    private class Parameters {
        public string token;
        public string resource;
        public int value;
    }
    #endregion
}
