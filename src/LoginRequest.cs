/*
 * Logs the player in by POSTing a signature, an advertising id and a pending-battle flag for
 * PlayerId.CoreUserId. ProcessResponse deserializes the reply off the main thread and stores the
 * session token in PlayerId.Token. It then waits for the A/B spreadsheet tables when a login
 * delegate exists, and builds the team info. UpdateCacheOnSuccess then seeds the many caches that
 * depend on it. AnonLoginRequest also uses the LoginResponse type.
 */
using System.Collections;
using System;

public class LoginRequest : SingleServerRequest
{

    private Parameters parameters;

    public LoginRequest() : base()
    {
        parameters = new Parameters();

        // The signature is derived from CoreUserId, the same id that appears in the login URL.
        parameters.signature  = Identifiers.GetSignature(PlayerId.CoreUserId);
        // Both device fields are always sent as empty strings.
        parameters.macAddr    = String.Empty;
        parameters.openUDID   = String.Empty;
        parameters.advertisingId = Identifiers.GetAdsID();

        BattlePendingData battleData = new BattlePendingData ();
        // Read from BattlePendingData here and cleared in UpdateCacheOnSuccess after a successful
        // login, so the same flag is not sent again on later logins.
        parameters.failedToFinish = battleData.GetPVPNotPenalizePlayer ();
    }

    protected override WWWRequest CreateWWWRequest()
    {
        string json = JsonFx.Json.JsonWriter.Serialize(parameters);

        string url = GameInfo.ServerUrl + "/players/" + PlayerId.CoreUserId + "/login/";

        return new WWWPostRequest(url, json);
    }
        
    private bool _userIsRegistered;
    private LoginResponse _loginResponse;
    
    private CompleteTeamInfo _completeTeamInfo;

    protected override IEnumerator ProcessResponse(string jsonResponse)
    {
        ThreadedJsonDeserialization<LoginResponse> deserialization = new ThreadedJsonDeserialization<LoginResponse>(jsonResponse);
        while (!deserialization.IsDone())
        {
            yield return null;
        }
        _loginResponse = deserialization.GetResult();
        // Stored immediately; every other request shown builds its URL or body from
        // PlayerId.Token.
        PlayerId.Token = _loginResponse.login.token;
        
        string spreadSheetTestVersion = _loginResponse.player.spreadsheetABTestingVersion;
        if (CentralCache.loginDelegate != null)
        {
            // Team info is built only after the table load coroutine finishes; without a
            // loginDelegate the wait is skipped.
            yield return CentralCache.loginDelegate.StartCoroutine(CentralCache.WaitForTableLoad(spreadSheetTestVersion));
        }
        
        _completeTeamInfo = CompleteTeamInfo.FromLoginResponse (_loginResponse);
    }

    protected override void UpdateCacheOnSuccess()
    {
        CentralCache.NotifyInfoLoaded (this._completeTeamInfo);
        CachePVP.SetAddArcherTimestampToNow ();
        CachePVP.SetCatapultReloadTimestampToNow ();
        CacheMap.SetInitialWorldRect (this._loginResponse.worldRect);
        CacheTeamInfo.RecalculateFullCollectorTime();
        CacheMission.Init(this._loginResponse.player.mission, this._loginResponse.player.missions);
        CacheBookmarks.Init(_loginResponse.player);
        CacheGuildInternal.Init(_loginResponse.player);
        CacheTrainHeroInfo.ReloadTrainHeroInfo();
        CacheBuilders.RefreshBuildersCount();
        CacheMercenaries.SetDirty();
        CacheThemedSeason.Init(_loginResponse);
        AnalyticsManager.Instance.Logger.InitAnalyticsData(_loginResponse.player.analytics);
        // Clears the flag that the constructor sent as failedToFinish.
        BattlePendingData battleDatat = new BattlePendingData ();
        battleDatat.ClearPVPNotPenalizePlayer ();
        RankingPopup.ResetInfo();
        CacheInvitationRewards.SetDirty();
        VideoAdsPluginManager.Instance.Init();
    }

   protected override void ReactOnFailure(string details)
   {
        // Error codes are matched as substrings of details, with 602 checked first. A message
        // containing both 602 and 639 counts as InvalidPlayerId, and anything else becomes
        // LoginFailed with code 0.
        if (details.Contains ("602")){
            CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.InvalidPlayerId, details, GameRequests.LoginRequest, 602));
        }
        else if (details.Contains ("639")){
            CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.PlayerUnderAttack, details, GameRequests.LoginRequest, 639));
        }       
        else{
            CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.LoginFailed, details, GameRequests.LoginRequest, 0));
        }
   }

    public class RegisterResponse
    {
        public string _id;
    }

    public class Parameters
    {
        public string signature;
        public string macAddr;
        public string openUDID;
        public string advertisingId;
        public bool   failedToFinish;
    }

    public class LoginResponse
    {
        public SchemaLogin login;
        public SchemaPlayer player;
        public SchemaAttackers[] attacksReceived;
        public WorldRect worldRect;
        public SchemaRankingRates[] rankingRates;
        public Banners banners;

        public class Banners
        {
            public string ranking;
            public string season;
        }
    }
}
