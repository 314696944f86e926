/*
 * Sends the player's Facebook friend ids, with a signature computed over them, and receives those
 * friends' player data together with the prizes already collected. On success the friends become
 * ranking entries in the invitation rewards cache, and the collected prizes update the reward
 * state. Any invitable friend who appears in the reply is dropped from the invitable list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

public class FacebookFriendsRequest : SingleServerRequest {
  public class FriendInfo {
    public string _id;
    public string username;
    public int x;
    public int y;
    public int honor;
    public PlayerLevel playerLevel;
    public string facebookId;

    /// <summary>
    /// Reads the nested playerLevel, so the reply must include that object for every friend.
    /// </summary>
    public int Level {
      get {
        return playerLevel.level;
      }
    }

    public class PlayerLevel
    {
      public int level;
    }
  }

  private class Parameters {
    public string signature;
    public string token;
    public string[] facebookIds;
  }

  private class Response {
    public FriendInfo[] friends = null;
    public string[] collectedPrizes = null;
  }

  private Parameters _parameters = null;
  private Response _response = null;

  public FacebookFriendsRequest(string[] facebookIds) {
    _parameters = new Parameters();
    _parameters.signature = Identifiers.GetSignature(facebookIds);
    _parameters.token = PlayerId.Token;
    _parameters.facebookIds = facebookIds;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/facebook/saveFriends", json);
  }

  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<Response> deserialization = new ThreadedJsonDeserialization<Response>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    _response = deserialization.GetResult();
  }

  protected override void UpdateCacheOnSuccess() {
    // The array is sized to the number of friends and filled in server order; for example, three
    // friends give entries at indexes 0 to 2.
    RankingInfo[] allRankingInfo = new RankingInfo[_response.friends.Length];
    int index = 0;
    foreach (FriendInfo friend in _response.friends) {
      RankingInfo info = new RankingInfo();
      info.Name = friend.username;
      info.Id = friend._id;
      info.CastlePosition = new IntVector2(friend.x, friend.y);
      info.Level = friend.Level;
      info.Honor = friend.honor;
      allRankingInfo[index++] = info;
    }
    RemoveDuplicateFriends();
    // The cache receives a shallow copy of the array, so later reassignments in this local array
    // do not reach it.
    CacheInvitationRewards.SetFriendsInfo((RankingInfo[])allRankingInfo.Clone());
    CacheInvitationRewards.UpdateReward(_response.collectedPrizes);
  }

  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.FacebookFriendsRequest);
  }

  /// <summary>
  /// Matches invitable friends to returned players by comparing facebookId with the invitable id,
  /// stopping the inner loop at the first match. Matches are collected first and removed
  /// afterwards, so the list is not modified while it is being enumerated.
  /// </summary>
  protected void RemoveDuplicateFriends() {
    FBManager fbManager = FBManager.Instance;
    List<FacebookFriendInfo> duplicateFriends = new List<FacebookFriendInfo>();
    foreach (FacebookFriendInfo invitable in fbManager.InvitableFriends)  {
      foreach (FriendInfo ranking in _response.friends) {
        if (ranking.facebookId.Equals(invitable.id)) {
          duplicateFriends.Add(invitable);
          break;
        }
      }
    }
    foreach (FacebookFriendInfo duplicate in duplicateFriends) {
      fbManager.InvitableFriends.Remove(duplicate);
    }
  }
}
