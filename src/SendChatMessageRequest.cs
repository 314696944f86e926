/*
 * Posts a message to the tab's public chat room, using the room id cached when the request is
 * built. On success, the server-assigned message id is recorded in the room cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class SendChatMessageRequest : ChatRequest {
  private class Parameters {
    public string signature;
    public string playerId;
    public string roomId;
    public string message;
  }

  private class Response {
    public string messageId;
  }

  private Parameters _parameters;
  private Response _response;

  public SendChatMessageRequest(string message, ChatTab chatTab) {
    _chatTab = chatTab;

    _parameters = new Parameters();
    _parameters.signature = CacheChat.Signature;
    _parameters.playerId = PlayerId.CoreUserId;
    _parameters.roomId = CacheChat.Cacheroom[_chatTab].RoomId;
    _parameters.message = message;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/send-message", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    // The id is stored through AddPlayerLastMessage; the polling requests ask this same room
    // cache, by message id, whether a message is the player's own.
    CacheChat.Cacheroom[_chatTab].AddPlayerLastMessage(_response.messageId);
  }
}
