/*
 * Joins a chat room for a tab. It posts the signature and the player's id, name, castle
 * coordinates and a room language derived from the device language. On success the returned room
 * id is stored in the tab's cached room. Ping, message and send requests for that tab read RoomId
 * when built, so they depend on this join having succeeded first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

public class JoinChatRequest : ChatRequest {
  private class Parameters {
    public class Player {
      public string id;
      public int x;
      public int y;
      public string username;
      public string language;
    }
    
    public Player player = new Player();
    public string signature;
  }

  private Parameters _parameters;
  private Response _response;

  public JoinChatRequest(ChatTab chatTab) {
    _chatTab = chatTab;

    SystemLanguage language = Application.systemLanguage;

    _parameters = new Parameters();
    _parameters.signature = CacheChat.Signature;
    _parameters.player.id = PlayerId.CoreUserId;
    _parameters.player.username = CentralCache.info.username;
    // castleCoords is read with x at index 0 and y at index 1.
    _parameters.player.x = CentralCache.info.castleCoords[0];
    _parameters.player.y = CentralCache.info.castleCoords[1];
    _parameters.player.language = SchemaTBTableChatLanguage.GetRoomLanguage(language);
  }

  private class Response {
    public string roomId;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ChatServerUrl + "/rooms/join", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    CacheChat.Cacheroom[_chatTab].RoomId = _response.roomId;
  }

}
