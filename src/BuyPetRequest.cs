/*
 * Buys a pet for the player. The constructor captures the pet type, pet id, price and session
 * token, and CreateWWWRequest posts the token and pet id as JSON. ProcessResponse deserializes the
 * reply off the main flow. UpdateCacheOnSuccess then charges the price and registers the pet under
 * the id the server assigned. Because UpdateCacheOnSuccess reads the response, ProcessResponse
 * must finish first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using JsonFx.Json;
using P31RestKit;

public class BuyPetRequest : SingleServerRequest {
  private class Parameters {
    public string token;
    public int pet;
  }
  private class Response {
    public string _id = null;
  };
  private Parameters _parameters;
  private PetType _petType;
  private Price _price;
  private Response _response;

  /// <summary>
  /// Price and pet type are kept only for UpdateCacheOnSuccess; the server receives just the token
  /// and pet id.
  /// </summary>
  public BuyPetRequest(PetType petType, int petId, Price price) {
    _petType = petType;
    _price = price;

    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
    _parameters.pet = petId;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/players/pet/buy", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    CacheTeamInfo.Pay(_price, false);
    CacheTeamInfo.InitializePet(_petType, _response._id);
  }

  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.BuyPetRequest);
  }
}
