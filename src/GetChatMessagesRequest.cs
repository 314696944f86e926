/*
 * Polls a public chat room for new messages. The room id and last seen message id are read from
 * the tab's cached room when the request is built, so the server returns messages after that
 * point. The reply's polling interval is clamped and the full list goes into the room cache. Only
 * after that are the player's own messages and muted senders' messages removed from what Messages
 * exposes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class GetChatMessagesRequest : ChatRequest {
  private class Parameters {
    public string signature;
    public string playerId;
    public string roomId;
    public string lastMessageId;
  }

  private Parameters _parameters;
  private CacheChat.Messages _response;

  public GetChatMessagesRequest(ChatTab chatTab) {
    _chatTab = chatTab;
    _parameters = new Parameters();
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
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/get-messages", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<CacheChat.Messages> deserialization = new ThreadedJsonDeserialization<CacheChat.Messages>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();

    // The interval is kept at least 1: a value of 0 or 0.5 becomes 1, while 3 stays 3.
    _response.pollingTime = Mathf.Max(1f, _response.pollingTime);

    // The cache is updated before filtering, so it still receives own and muted messages.
    UpdateCache(_response);

    _response.messages = FilterMessages(_response.messages);
  }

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
    // An empty poll keeps the previous cursor, so the next request still asks from the last known
    // message.
    if (lastMessageId != string.Empty) {
      CacheChat.Cacheroom[_chatTab].LastMessageId = lastMessageId;
    }
    CacheChat.Cacheroom[_chatTab].MessagePollingTime = _response.pollingTime;
    CacheChat.Cacheroom[_chatTab].UpdateMessageCache(messages);
  }

  /// <summary>
  /// True only when a reply exists, it has a message array, and its HasMessages reports true.
  /// </summary>
  public bool HasMessages() {
    bool hasMessages = true;

    return _response != null && _response.messages != null && _response.HasMessages() == hasMessages;
  }

  /// <summary>
  /// Failures leave the room untouched and the reason at NoFailure, because ChatRequest's handling
  /// is not called.
  /// </summary>
  protected override void ReactOnFailure(string details) {
    // Do nothing
  }
}
