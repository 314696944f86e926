/*
 * Posts a message to the tab's private chat room with the chat token, signature, player id and
 * room id, all read from the caches when the request is built. On success, the server's message id
 * is stored in the room cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class SendPrivateChatMessageRequest : ChatRequest {
  private class Parameters {
    public string chatToken;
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

  public SendPrivateChatMessageRequest(string message, ChatTab chatTab) {
    _chatTab = chatTab;

    _parameters = new Parameters();
    // Token and room id are captured now, so later changes to the cached room do not alter what
    // this request sends.
    _parameters.chatToken = CacheChat.Cacheroom[_chatTab].ChatToken;
    _parameters.signature = CacheChat.Signature;
    _parameters.playerId = PlayerId.CoreUserId;
    _parameters.roomId = CacheChat.Cacheroom[_chatTab].RoomId;
    _parameters.message = message;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/private/send-message", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    CacheChat.Cacheroom[_chatTab].AddPlayerLastMessage(_response.messageId);
  }

}
