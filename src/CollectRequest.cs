/*
 * Collects a produced resource from a floor by posting the token, currency name and floor. The
 * amount collected and the new balance are stored in public fields for the caller. On success, the
 * cached collect time for that currency is updated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using JsonFx.Json;

public class CollectRequest : SingleServerRequest {
  private class Parameters {
    public string token;
    public string resource;
    public int floor;
  }
  private class Response {
    public int collectedNow;
    public int newBalance;
  }

  private Parameters _parameters = null;
  private Currency _currencyType;
  public int currencyValue = 0;
  public int newBalance = 0;

  public CollectRequest(Currency currencyType, int floor) {
    _currencyType = currencyType;
    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
    // The enum member name is sent as the resource string, so renaming a Currency member changes
    // what the server receives.
    _parameters.resource = currencyType.ToString();
    _parameters.floor = floor;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/players/resource/collect", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }
    Response response = deserialization.GetResult();
    currencyValue = response.collectedNow;
    newBalance = response.newBalance;
  }

  /// <summary>
  /// Only the collect time is updated here; currencyValue and newBalance are left for the caller to
  /// apply.
  /// </summary>
  protected override void UpdateCacheOnSuccess() {
    CacheTeamInfo.UpdateCollectTime (_currencyType, -1);
  }

  protected override void ReactOnFailure (string details) {
    ReactOnFailure (details, GameRequests.CollectRequest);
  }
}
