/*
 * Collects the next invitation prize. It posts the session token and reads back the gold amount
 * the server granted. The cache is changed only when that amount matches the reward the client
 * expected.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class CollectPrizeRequest : SingleServerRequest {
  private class Parameters {
    public string token;
  }
  
  private class Response {
    public int gold;
  }
  
  private Parameters _parameters = null;
  private Response _response = null;
  
  public CollectPrizeRequest() : base() {
    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
  }
  
  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/facebook/prizes/collect", json);
  }
  
  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }
  
  protected override void UpdateCacheOnSuccess() {
    // On a match, for example NextReward 50 and server gold 50, the reward is marked collected and
    // 50 gold is added. On a mismatch only an error is logged, and neither cache changes.
    int reward =  CacheInvitationRewards.NextReward;
    if(reward == _response.gold) {
      CacheInvitationRewards.CollectReward();
      CacheTeamInfo.AddCurrency(Currency.Gold, reward);
    } else {
      Debug.LogError("Gold value in client is not equal to the server!");
    }
  }
  
  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.CollectPrizeRequest);
  }
}
