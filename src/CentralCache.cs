/*
 * Holds the client's shared login and cache state and runs the startup sequence as Unity
 * coroutines. WaitForLogin loads the version cache and then runs InitialLoad. InitialLoad logs in
 * with the stored user id, or, when there is none, either logs in with an account linked to the
 * Game Center player or falls back to an anonymous login. After a login with a stored id, a Game
 * Center player linked elsewhere is recorded in AccConflict and AccRemote. NotifyInfoLoaded clears
 * the dirty flag that HasLoaded reads. NotifyDesync records the first error, clears the request
 * queues and schedules an app restart.
 */
using UnityEngine;
using System;
using System.Collections;

public static class CentralCache {
    /// <summary>
    /// UTC ticks of the last NotifyInfoLoaded. Wipe sets it to 0 and SetDirty sets it to -1, which
    /// GetRatioRegenerated treats as a sentinel.
    /// </summary>
    public static long infoTime;
    /// <summary>
    /// Set only by NotifyInfoLoaded and cleared by Wipe. FakeLogin dereferences it after a
    /// successful anonymous login, so it must already be loaded by then.
    /// </summary>
    public static CompleteTeamInfo info;
    /// <summary>
    /// Server details from the last CheckAccountConflict; null when the server returned none.
    /// </summary>
    static GameCenterDetailsRequest.ResponseGCDetails _accRemote;
    public static bool newUser = false;
    /// <summary>
    /// Set to true when the Game Center player has no server account, so WaitForRegister takes the
    /// Game Center registration path.
    /// </summary>
    public static bool gameCenterRegister = false;
    /// <summary>
    /// Host for login coroutines, set by InitialLoad and WaitForRegister. WaitForTableLoad uses it
    /// once and then clears it, so a table load needs one of those calls first.
    /// </summary>
    public static MonoBehaviour loginDelegate = null;
    public static string claimId = string.Empty;

    /// <summary>
    /// Starts true so HasLoaded stays false until the first NotifyInfoLoaded.
    /// </summary>
    static bool dirty = true;
    /// <summary>
    /// The first reported error. Any non-null value means the client is desynchronized.
    /// </summary>
    static DesyncError desyncError = null;
    static AccConflictType _accConflict = AccConflictType.None;

    public static AccConflictType AccConflict {
        get { return _accConflict; }
    }
    public static GameCenterDetailsRequest.ResponseGCDetails AccRemote {
        get { return _accRemote; }
    }

    /// <summary>
    /// Returns to a logged-out state and resets chat. Unlike SetDirty, it leaves the other caches'
    /// flags and any desync error as they are, and it sets infoTime to 0 rather than -1.
    /// </summary>
    public static void Wipe() {
        dirty = true;
        infoTime = 0;
        info = null;
        newUser = false;
        gameCenterRegister = false;
        claimId = string.Empty;
        CacheChat.Reset();
    }

    /// <summary>
    /// Marks this cache and each listed cache as stale. Setting infoTime to -1 makes
    /// GetRatioRegenerated return 0 until fresh info arrives.
    /// </summary>
    public static void SetDirty() {
        dirty = true;
        infoTime = -1;

        CacheAttackers.SetDirty();
        CacheTeamInfo.SetDirty();
        CacheHomeCastle.SetDirty();
        CacheBazaar.SetDirty();
        CacheCrafting.SetDirty();
        CacheMercenaries.SetDirty();
        CacheVersion.SetDirty();

        CachePeaceTreaties.SetDirty();
    }

    public static bool HasLoaded() {
        return !dirty;
    }

    /// <summary>
    /// The id "0" counts as no real id, the same as null or empty.
    /// </summary>
    public static bool HasRealId() {
        return !string.IsNullOrEmpty(PlayerId.CoreUserId) && PlayerId.CoreUserId != "0";
    }

    /// <summary>
    /// All three must hold, including a loaded data table, before the game counts as ready.
    /// </summary>
    public static bool GameIsReady() {
        return HasLoaded()
               && HasRealId()
               && TBTable.Info != null;
    }

    /// <summary>
    /// lastUpdateTime must be in UTC ticks, like infoTime. One tick is 100 ns, so a difference of
    /// 600,000,000 ticks gives 60 seconds.
    /// </summary>
    public static float GetTimeSinceLastServerUpdate(long lastUpdateTime) {
        return (float)TimeSpan.FromTicks(DateTime.UtcNow.Ticks - lastUpdateTime).TotalSeconds;
    }

    /// <summary>
    /// Adds the elapsed fraction of a full regeneration to baseRatio and clamps the result to 0..1.
    /// Example: baseRatio 0.5, full time 3600 s, 900 s elapsed gives 0.5 + 0.25 = 0.75; after 3600
    /// s the value 1.5 clamps to 1. The sentinel -1 returns 0 whatever baseRatio is.
    /// </summary>
    public static float GetRatioRegenerated(float baseRatio, int fullRegenerationTimeInSeconds, long lastUpdateTime) {
        if (lastUpdateTime == -1) {
            return 0;
        }

        // Calculate the amount that has regenerated since the last server update
        return Mathf.Clamp01(baseRatio + GetTimeSinceLastServerUpdate(lastUpdateTime) / fullRegenerationTimeInSeconds);
    }

    /// <summary>
    /// Does nothing once loaded. The desync state is checked again between the steps, so an error
    /// raised during the version load keeps InitialLoad from starting.
    /// </summary>
    public static IEnumerator WaitForLogin(MonoBehaviour mb) {
        if (!HasLoaded()) {
            if (!IsDesynchronized()) {
                yield return mb.StartCoroutine(CacheVersion.ForceInitialLoad());
            }
            if (!IsDesynchronized()) {
                yield return mb.StartCoroutine(InitialLoad(mb));
            }
        }
    }

    /// <summary>
    /// loginDelegate is cleared even when the load is skipped because of a desync or a missing
    /// host.
    /// </summary>
    public static IEnumerator WaitForTableLoad(string tableVersion) {
        if (!IsDesynchronized() && loginDelegate != null) {
            yield return loginDelegate.StartCoroutine(InitTable(loginDelegate, tableVersion));
        }
        loginDelegate = null;
    }

    /// <summary>
    /// Registration runs on RequestQueue's coroutine host rather than on mb; mb is only kept as
    /// loginDelegate for the later table load.
    /// </summary>
    public static IEnumerator WaitForRegister(MonoBehaviour mb) {
        loginDelegate = mb;
        if (gameCenterRegister && GCManager.Instance != null && !string.IsNullOrEmpty(GCManager.Instance.LocalPlayerId)) {
            yield return RequestQueue.Instance.StartCoroutine(GameCenterRegisterAndLogin());
        } else {
            yield return RequestQueue.Instance.StartCoroutine(RegisterAndLogin());
        }
    }

    /// <summary>
    /// Always loads the table from disk first. It downloads only when the version cache is loaded
    /// and either the spreadsheet version or the A/B testing version differs. If the download
    /// fails, the disk table stays in use.
    /// </summary>
    public static IEnumerator InitTable(MonoBehaviour mb, string tableVersion) {
        yield return mb.StartCoroutine(TBTable.Instance.InitFromDisk());

        //If we have backend connection, check if our datatable matches the one on the server
        if (!CacheVersion.IsDirty) {
            if (CacheVersion.Info.spreadsheetVersion != TBTable.Instance.GetVersion()
                || tableVersion != TBTable.Instance.GetABTestingVersion()) {
                S3TableDownload tableDownload = new S3TableDownload(mb);
                yield return mb.StartCoroutine(tableDownload.Execute(tableVersion));
                if (tableDownload.WasSuccessful()) {
                    string tableString;
                    string sigString;
                    tableDownload.GetResult(out tableString, out sigString);
                    yield return mb.StartCoroutine(TBTable.Instance.UpdateVersion(CacheVersion.Info.spreadsheetVersion, tableString, sigString));
                }
            }
        }
    }

    /// <summary>
    /// Anonymous login. On success the tutorial version is resolved in order: the server info, then
    /// local storage, then a server request. The request's result is saved locally so later
    /// launches skip the call.
    /// </summary>
    static IEnumerator FakeLogin() {
        AnonLoginRequest request = new AnonLoginRequest();
        yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

        // set the ab test tutorial version if successful
        if (request.WasSuccessful()) {
            if (info.tutorialVersion == TutorialVersion.Undefined) {
                // check if we can find the tutorial version in device local storage
                var tutorial = ABTestTutorial.GetLocallySavedTutorialVersion();

                // if the tutorial version is not recorded locally, send a call to find out which one to use
                if (tutorial == TutorialVersion.Undefined) {
                    var tutorialVersionRequest = new ABTestTutorialVersionRequest();
                    RequestQueue.Instance.Add(tutorialVersionRequest);
                    yield return RequestQueue.Instance.StartCoroutine(tutorialVersionRequest.WaitForCompletion());
                    //record the ab test version locally
                    ABTestTutorial.SetLocallySavedTutorialVersion(tutorialVersionRequest.TutorialVersion);
                    info.tutorialVersion = tutorialVersionRequest.TutorialVersion;
                } else {
                    info.tutorialVersion = tutorial;
                }
            }

            // go ahead and get the crafting table to have the data locally in case we need it soon
            CacheCrafting.ReloadCraftingExpectations();
        }
    }

    /// <summary>
    /// An empty id raises a LoginFailed desync instead of sending a request. A successful login
    /// clears newUser.
    /// </summary>
    static IEnumerator Login(string id) {
        if (!string.IsNullOrEmpty(id)) {
            LoginRequest request = new LoginRequest();
            RequestQueue.Instance.Add(request);
            yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

            if (request.WasSuccessful()) {
                newUser = false;
                CacheCrafting.ReloadCraftingExpectations(); //Make sure we load the tables into the battle
            }
        } else {
            NotifyDesync(new DesyncError(DesyncErrorType.LoginFailed));
        }
    }

    /// <summary>
    /// On success it logs the registration and logs in with the returned id. An Unknown failure
    /// leaves it unclear whether the account was created, so the result is verified. Other failure
    /// reasons end without a login and without a desync.
    /// </summary>
    static IEnumerator RegisterAndLogin() {

        RegisterRequest registerRequest = new RegisterRequest();
        RequestQueue.Instance.Add(registerRequest);
        yield return RequestQueue.Instance.StartCoroutine(registerRequest.WaitForCompletion());

        // try logging in now
        if (registerRequest.WasSuccessful()) {
            AnalyticsManager.Instance.Logger.LogRegister();

            if (gameCenterRegister) {
                AnalyticsManager.Instance.Logger.LogGameCenterRegister();
            }
            // try logging in now
            yield return RequestQueue.Instance.StartCoroutine(Login(registerRequest.Id));
            AnalyticsManager.Instance.Logger.LogABTestVersions();
        } else if (registerRequest.GetFailureReason() == RegisterRequest.FailureReason.Unknown) {
            yield return RequestQueue.Instance.StartCoroutine(VerifyRegisterResultAndLogin());
        }
    }

    /// <summary>
    /// Same flow as RegisterAndLogin but sends a Game Center registration, and still reads failure
    /// reasons from RegisterRequest.FailureReason.
    /// </summary>
    static IEnumerator GameCenterRegisterAndLogin() {

        RegisterGameCenterRequest registerRequest = new RegisterGameCenterRequest();
        RequestQueue.Instance.Add(registerRequest);
        yield return RequestQueue.Instance.StartCoroutine(registerRequest.WaitForCompletion());

        // try logging in now
        if (registerRequest.WasSuccessful()) {
            AnalyticsManager.Instance.Logger.LogRegister();

            if (gameCenterRegister) {
                AnalyticsManager.Instance.Logger.LogGameCenterRegister();
            }
            // try logging in now
            yield return RequestQueue.Instance.StartCoroutine(Login(registerRequest.Id));
            AnalyticsManager.Instance.Logger.LogABTestVersions();
        } else if (registerRequest.GetFailureReason() == RegisterRequest.FailureReason.Unknown) {
            yield return RequestQueue.Instance.StartCoroutine(VerifyRegisterResultAndLogin());
        }
    }

    /// <summary>
    /// Only timeouts are retried, 2.5 s apart. Trace: timeouts at attempts 0, 1 and 2 retry and
    /// raise the count to 3, and the fourth timeout desyncs, so at most four requests are sent. Any
    /// other failure desyncs at once.
    /// </summary>
    static IEnumerator VerifyRegisterResultAndLogin() {
        int verifyRegisterAttempts = 0;
        int maxVerifyRegisterAttempts = 3;

        while (true) {
            VerifyRegisterRequest verifyregisterRequest = new VerifyRegisterRequest();
            RequestQueue.Instance.Add(verifyregisterRequest);
            yield return RequestQueue.Instance.StartCoroutine(verifyregisterRequest.WaitForCompletion());

            if (verifyregisterRequest.WasSuccessful()) {
                yield return RequestQueue.Instance.StartCoroutine(Login(verifyregisterRequest.Id));
                break;
            } else if (verifyregisterRequest.Timeout) {
                if (verifyRegisterAttempts < maxVerifyRegisterAttempts) {
                    // try again
                    yield return new WaitForSeconds(2.5f);
                    verifyRegisterAttempts++;
                } else {
                    NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed));
                    break;
                }
            } else {
                NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed));
                break;
            }
        }

    }

    /// <summary>
    /// Clears the previous conflict result before choosing a flow. Only a null or empty id counts
    /// as no local id here.
    /// </summary>
    static IEnumerator InitialLoad(MonoBehaviour mb) {
        _accConflict = AccConflictType.None;
        loginDelegate = mb;

        if (string.IsNullOrEmpty(PlayerId.CoreUserId)) {
            // no local id
            yield return mb.StartCoroutine(AnnonAccNotFoundFlow(mb));
        } else {
            // there is a local stored id
            yield return mb.StartCoroutine(AnnonAccFoundFlow(mb));
        }
    }

    /// <summary>
    /// Without a Game Center player it logs in anonymously. With one, it asks the server for a
    /// linked account: none found marks the user for Game Center registration and logs in
    /// anonymously; a found account is logged in.
    /// </summary>
    static IEnumerator AnnonAccNotFoundFlow(MonoBehaviour mb) {
        if (GCManager.Instance == null || string.IsNullOrEmpty(GCManager.Instance.LocalPlayerId)) {
            gameCenterRegister = false;
            yield return mb.StartCoroutine(FakeLogin());
        } else {
            GameCenterRequest gameCenterRequest = new GameCenterRequest(GCManager.Instance.LocalPlayerId);
            RequestQueue.Instance.Add(gameCenterRequest);
            yield return RequestQueue.Instance.StartCoroutine(gameCenterRequest.WaitForCompletion());
            if (string.IsNullOrEmpty(gameCenterRequest.Id)) {
                gameCenterRegister = true;
                yield return mb.StartCoroutine(FakeLogin());
            } else {
                // game center registed account found, retrieve user id and login
                PlayerId.CoreUserId = gameCenterRequest.Id;
                yield return mb.StartCoroutine(Login(PlayerId.CoreUserId));
            }
        }

    }

    /// <summary>
    /// Runs only when info has loaded and a Game Center player exists. With no linked service id,
    /// it connects the player to this account if the player is unknown to the server, otherwise it
    /// checks for a conflict. A linked id that differs from the player also triggers the check. A
    /// matching id needs nothing.
    /// </summary>
    static IEnumerator AnnonAccFoundFlow(MonoBehaviour mb) {
        yield return mb.StartCoroutine(Login(PlayerId.CoreUserId));
        if (info != null && GCManager.Instance != null && !string.IsNullOrEmpty(GCManager.Instance.LocalPlayerId)) {
            string serviceID = null;
            serviceID = info.playServicesId;
            if (string.IsNullOrEmpty(serviceID)) {
                GameCenterRequest gameCenterRequest = new GameCenterRequest(GCManager.Instance.LocalPlayerId);
                RequestQueue.Instance.Add(gameCenterRequest);
                yield return RequestQueue.Instance.StartCoroutine(gameCenterRequest.WaitForCompletion());
                if (string.IsNullOrEmpty(gameCenterRequest.Id)) {
                    // go ahead and connect to game center
                    GameCenterConnectRequest gameCenterConnectRequest = new GameCenterConnectRequest(GCManager.Instance.LocalPlayerId);
                    RequestQueue.Instance.Add(gameCenterConnectRequest);
                    yield return RequestQueue.Instance.StartCoroutine(gameCenterConnectRequest.WaitForCompletion());
                    AnalyticsManager.Instance.Logger.LogGameCenterRegister();
                } else {
                    yield return mb.StartCoroutine(CheckAccountConflict(mb));
                }
            } else if (serviceID != GCManager.Instance.LocalPlayerId) {
                yield return mb.StartCoroutine(CheckAccountConflict(mb));
            }
        }
    }

    /// <summary>
    /// Stores the server's details for the Game Center player. A null response means Newgame and
    /// any response means Conflict. Callers read the result through AccConflict and AccRemote.
    /// </summary>
    static IEnumerator CheckAccountConflict(MonoBehaviour mb) {
        GameCenterDetailsRequest gameCenterDetailsRequest = new GameCenterDetailsRequest(GCManager.Instance.LocalPlayerId);
        RequestQueue.Instance.Add(gameCenterDetailsRequest);
        yield return mb.StartCoroutine(gameCenterDetailsRequest.WaitForCompletion());

        GameCenterDetailsRequest.ResponseGCDetails response = gameCenterDetailsRequest.Response;
        _accRemote = response;
        if (response == null) {
            _accConflict = AccConflictType.Newgame;
        } else {
            _accConflict = AccConflictType.Conflict;
        }
        // Waits one more frame before the caller resumes.
        yield return null;
    }

    /// <summary>
    /// A positive delay waits that many seconds before sending the request.
    /// </summary>
    public static IEnumerator ForceLoadResources(float delay = 0) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }
        LoadResourcesRequest request = new LoadResourcesRequest();
        RequestQueue.Instance.Add(request);
        yield return RequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
    }

    /// <summary>
    /// The only place that clears dirty. It clears the team info and peace treaty flags but not the
    /// other caches that SetDirty marked.
    /// </summary>
    public static void NotifyInfoLoaded(CompleteTeamInfo completeTeamInfo) {
        dirty = false;
        info = completeTeamInfo;
        infoTime = DateTime.UtcNow.Ticks;

        CacheTeamInfo.IsDirty = false;

        CachePeaceTreaties.IsDirty = false;
    }

    /// <summary>
    /// Acts only on the first error; later calls are ignored until ResetDesyncError. The error is
    /// stored before the popup and logging, so IsDesynchronized is already true while they run.
    /// </summary>
    public static void NotifyDesync(DesyncError error) {
        if (!IsDesynchronized()) {
            FileLogger.ConditionalDebugLog("Desync detected: " + error, "Desync detected!");
            desyncError = error;

            LoginScreenController.ShowReconnectAlertPopup(error);
            AnalyticsManager.Instance.Logger.LogSyncError(error.ToString());

            desyncError = error;
            RequestQueue.Instance.Clear();
            ChatRequestQueue.Instance.Clear();
            GameManager.Instance.ScheduleAppRestart();
            GuildManager.Instance.StopManager();
            CacheChat.Reset();

            // dirty the local cache so the base map gets reloaded with fresh data when we reconnect
            CacheTeamInfo.SetDirty();
            CachePeaceTreaties.SetDirty();
        }
    }

    public static DesyncError GetDesyncError() {
        return desyncError;
    }

    /// <summary>
    /// Returns None when no error is stored.
    /// </summary>
    public static DesyncErrorType GetDesyncErrorType() {
        if (IsDesynchronized()) {
            return desyncError.Type;
        }
        return DesyncErrorType.None;
    }

    public static bool IsDesynchronized() {
        return desyncError != null;
    }

    /// <summary>
    /// Only clears the stored error; the other steps NotifyDesync took are not undone.
    /// </summary>
    public static void ResetDesyncError()
    {
        desyncError = null;
    }
    /// <summary>
    /// Set to None at each InitialLoad, and to Newgame or Conflict only by CheckAccountConflict.
    /// </summary>
    public enum AccConflictType{
        None = 0,
        Newgame = 1,
        Conflict = 2,
    }
}
