/*
 * Finishes a mission on the server and exposes the loot and the next mission it returns. The
 * mission is looked up in the cache at construction so that analytics after success can report its
 * type, reward type and duration. The loot bag applies itself to the caches. Failures carrying
 * code 602 are reported as a desync instead of going through the shared handler.
 */
using UnityEngine;
using System;
using System.Collections;
using JsonFx.Json;

public class CompleteMissionRequest : SingleServerRequest
{
  private class Parameters {
    public string token;
    public string missionId;
  }

  private class MissionCompleteReturn {
    public Reward reward;
    public SchemaMissionLogin newMission;
    public class Reward {
      public LootBag loot;
    }
  }

  private Parameters _parameters = null;
  private Mission _mission;

  public CompleteMissionRequest(string missionId) {
    // Looked up now, before the request runs, so UpdateCacheOnSuccess uses the mission as it was
    // cached when the request was created.
    _mission = CacheMission.GetMission(missionId);

    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
    _parameters.missionId = missionId; 
  }

  public LootBag LootBag { get; protected set; }
  public SchemaMissionLogin NextMission { get; protected set; }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize(_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/players/missions/finish", json);    
  }

  protected override void ReactOnFailure(string details) {
    if (details.Contains ("602")) {
      CentralCache.NotifyDesync (new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.CompleteMissionRequest, 602));
    }else{
      ReactOnFailure (details, GameRequests.CompleteMissionRequest);
    }
  }
  
  protected override IEnumerator ProcessResponse ( string jsonResponse) {
    ThreadedJsonDeserialization <MissionCompleteReturn> deserialization = new ThreadedJsonDeserialization <MissionCompleteReturn>( jsonResponse );

    while (!deserialization.IsDone()) {
      yield return null;
    }

    MissionCompleteReturn ret = deserialization.GetResult();
    LootBag = ret.reward.loot;
    NextMission = ret.newMission;
  }

  protected override void UpdateCacheOnSuccess() {
    LootBag.UpdateCaches();
    // Duration is passed in hours by dividing the seconds by 3600.
    AnalyticsManager.Instance.Logger.LogMissionEnd(_mission.Type, _mission.Reward.rewardTypeEnum, _mission.DurationSeconds() / 3600);
  }
}
