/*
 * Keeps the player's presence alive in a chat room by posting the chat signature, the player's
 * core user id and the room id to the chat server.
 */
using UnityEngine;
using JsonFx.Json;

public class ChatPingRequest : ChatRequest {
  public class Parameters {
    public string signature;
    public string playerId;
    public string roomId;
  }

  private Parameters _parameters;

  public ChatPingRequest(string roomId) {
    _parameters = new Parameters();
    _parameters.signature = CacheChat.Signature;
    _parameters.playerId = PlayerId.CoreUserId;
    _parameters.roomId = roomId;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/keepmealive", json);
  }

  /// <summary>
  /// Overriding ChatRequest's handling means a failed ping neither resets any room nor changes the
  /// failure reason.
  /// </summary>
  protected override void ReactOnFailure(string details) {
    // Do nothing
  }
}
