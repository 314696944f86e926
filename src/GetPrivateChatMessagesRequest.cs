/*
 * Polls a private chat room like the public poll, but adds the room's chat token. Unlike the
 * public poll, it keeps ChatRequest's failure handling. With the tab set, a maintenance, signature
 * or session error resets the tab's cached room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class GetPrivateChatMessagesRequest : ChatRequest {
  private class Parameters {
    public string chatToken;
    public string signature;
    public string playerId;
    public string roomId;
    public string lastMessageId;
  }

  private Parameters _parameters;
  private CacheChat.Messages _response;

  public GetPrivateChatMessagesRequest(ChatTab chatTab) {
    _chatTab = chatTab;
    _parameters = new Parameters();
    _parameters.chatToken = CacheChat.Cacheroom[_chatTab].ChatToken;
    _parameters.signature = CacheChat.Signature;
    _parameters.playerId = PlayerId.CoreUserId;
    _parameters.roomId = CacheChat.Cacheroom[_chatTab].RoomId;
    _parameters.lastMessageId = CacheChat.Cacheroom[_chatTab].LastMessageId;
  }

  public CacheChat.Messages Messages {
    get {
      return _response;
    }

    set {
       _response = value;
    }
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/private/get-messages", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<CacheChat.Messages> deserialization = new ThreadedJsonDeserialization<CacheChat.Messages>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();

    // Clamps the polling interval to at least 1; for example, 0 becomes 1.
    _response.pollingTime = Mathf.Max(1f, _response.pollingTime);

    // Every message is cached before filtering, so the room's cursor and history include own and
    // muted messages.
    UpdateCache(_response);

    _response.messages = FilterMessages(_response.messages);
  }
  
  /// <summary>
  /// A message is kept only if the room does not report its id as the player's own and its sender
  /// is not muted. The muted check is skipped once a message is already dropped.
  /// </summary>
  private CacheChat.Message[] FilterMessages(CacheChat.Message[] messages) {
    List<CacheChat.Message> filteredMessages = new List<CacheChat.Message>();

    foreach (CacheChat.Message message in messages) {
      bool filteredOut = false;

      if (CacheChat.Cacheroom[_chatTab].IsPlayerOwnMessage(message._id)) {
        filteredOut = true;
      }

      if (!filteredOut && CacheChat.Cacheroom[_chatTab].IsRemotePlayerMuted(message.sender)) {
        filteredOut = true;
      }
      if (!filteredOut) {
        filteredMessages.Add(message);
      }
    }

    return filteredMessages.ToArray();
  }

  private void UpdateCache(CacheChat.Messages messages) {
    string lastMessageId = messages.GetLastMessageId();
    // Left unchanged when the reply has no last id, so an empty poll does not lose the cursor.
    if (lastMessageId != string.Empty) {
      CacheChat.Cacheroom[_chatTab].LastMessageId = lastMessageId;
    }
    CacheChat.Cacheroom[_chatTab].MessagePollingTime = _response.pollingTime;
    CacheChat.Cacheroom[_chatTab].UpdateMessageCache(messages);
  }

  public bool HasMessages() {
    bool hasMessages = true;

    return _response != null && _response.messages != null && _response.HasMessages() == hasMessages;
  }
}
