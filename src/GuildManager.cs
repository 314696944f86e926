/*
 * Keeps the local guild cache in step with the server. Each public operation starts a coroutine
 * that queues a request on RequestQueue, waits for it, and on success updates CacheGuildInternal
 * and raises the matching event. Callers get a Coroutine<T> back. The bool operations yield false
 * on success and true on failure, and the others yield a FailureReason. While started, Update
 * polls invites when the player has no guild, and refreshes the player's guild details when one is
 * set. Detail fetches share one in-flight request, which membership-changing operations drop so
 * that a stale reply is not applied.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
    #region Event

    /// <summary>
    /// Raised when SetPlayerGuild sees the guild id change, which covers joining and leaving.
    /// Having any subscriber is also what enables the details polling in Update.
    /// </summary>
    public event Action OnPlayerGuildChanged;
    /// <summary>
    /// Raised when the same guild arrives with a new versionControl, or after a local edit (kick,
    /// promote or demote, description, status, honor requirement) succeeds.
    /// </summary>
    public event Action OnPlayerGuildPropertyChanged;
    public event Action OnGuildSearchFinished;
    public event Action OnPlayerSearchFinished;
    /// <summary>
    /// Raised when the cached invite count changes. Having any subscriber is also what enables the
    /// invite polling in Update.
    /// </summary>
    public event Action OnGuildInviteCountChanged;

    #endregion Event

    #region Instance

    private static GuildManager _instance = null;

    public static GuildManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads. A later duplicate is not
    /// registered as Instance. Polling stays off until StartManager is called.
    /// </summary>
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
            _isManagerEnabled = false;
        }
    }

    /// <summary>
    /// Only the registered instance clears the singleton, so destroying a duplicate leaves Instance
    /// intact.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    #endregion Instance

    #region Pooling

    /// <summary>
    /// Gates all polling in Update. StartManager sets it and StopManager clears it.
    /// </summary>
    private bool _isManagerEnabled;
    /// <summary>
    /// In-flight invites request that GetInvites lets later callers wait on instead of queuing
    /// another. It is null when none is pending.
    /// </summary>
    private GetGuildInvitesRequest _lastValidScheduledInvitesRequest;
    /// <summary>
    /// In-flight player-guild details request that GetDetailsPlayerGuild callers wait on. Its own
    /// coroutine clears it on completion, but only if it is still the same request.
    /// InvalidateGetDetailsRequest, Clear and forced fetches replace it, and a replaced request's
    /// result is then ignored.
    /// </summary>
    private GetDetailsPlayerGuildRequest _lastValidScheduledRequest;

    private void Update()
    {
        if (_isManagerEnabled)
        {
            GuildInviteCountPooling();
            PlayerGuildDetailsPooling();
        }
    }

    /// <summary>
    /// Polls only while someone listens for invite count changes and the player has no guild, at
    /// most once per 60 seconds. Example: the last fetch started at 100s, so the next one fires
    /// once realtimeSinceStartup passes 160s. Starting from float.MinValue makes the first enabled
    /// frame poll immediately.
    /// </summary>
    private void GuildInviteCountPooling()
    {
        if (OnGuildInviteCountChanged != null && !CacheGuild.IsInGuild())
        {
            if (_inviteCountPoolingLastCalled + _inviteCountPoolingSecondsBetweenCalls < Time.realtimeSinceStartup)
            {
                UpdateGuildInviteCount();
            }
        }
    }

    private void UpdateGuildInviteCount()
    {
        GetInvites();
    }

    /// <summary>
    /// Refreshes only with a subscriber, while in a guild and with no details request pending. Two
    /// timers must both have passed. The data must be over 60 seconds old since the last valid
    /// success, and the last poll attempt must be over 30 seconds ago, which spaces out retries
    /// after failures. Example: a success at 100s polls again after 160s; if that fails, the next
    /// poll waits until after 190s.
    /// </summary>
    private void PlayerGuildDetailsPooling()
    {
        if (OnPlayerGuildChanged != null && CacheGuild.IsInGuild() && _lastValidScheduledRequest == null)
        {
            if (_playerGuildDetailLastUpdated + _playerGuildDetailExpireInSeconds < Time.realtimeSinceStartup)
            {
                if (_playerGuildDetailLastPoolingCalled + _playerGuildDetailPoolingRecallInSeconds <
                    Time.realtimeSinceStartup)
                {
                    UpdatePlayerGuildDetails();
                }
            }
        }
    }

    private float _inviteCountPoolingLastCalled = float.MinValue;
    private float _inviteCountPoolingSecondsBetweenCalls = 60.0f;

    private float _playerGuildDetailLastUpdated = float.MinValue;
    private float _playerGuildDetailExpireInSeconds = 60.0f;
    private float _playerGuildDetailLastPoolingCalled = float.MinValue;
    private float _playerGuildDetailPoolingRecallInSeconds = 30.0f;

    /// <summary>
    /// Stamps the attempt time before fetching, so the 30-second retry spacing holds even when the
    /// fetch fails.
    /// </summary>
    private void UpdatePlayerGuildDetails()
    {
        _playerGuildDetailLastPoolingCalled = Time.realtimeSinceStartup;
        GetDetailsPlayerGuild(false);
    }

    #endregion Pooling

    #region Functions

    /// <summary>
    /// Replaces the cached guild, vault gifts and season report. The ids are compared with null
    /// mapped to empty, so a leave or a join counts as a change; both mark mercenaries dirty and a
    /// join also reports the JoinGuild objective. A same-id update with a new versionControl raises
    /// the property event instead. The bazaar cache is marked dirty in every case.
    /// </summary>
    private void SetPlayerGuild(PlayerGuildDetailedInfo playerGuild, GuildVaultGiftDescription[] vaultGifts,
        MemberSeasonReport[] seasonReport)
    {
        PlayerGuildDetailedInfo old = CacheGuildInternal.PlayerGuild;
        string oldGuildId = CacheGuildInternal.PlayerGuild == null ? string.Empty : CacheGuildInternal.PlayerGuild.id;
        string newGuildId = playerGuild == null ? string.Empty : playerGuild.id;

        CacheGuildInternal.PlayerGuild = playerGuild;
        // Null is replaced with an empty array before filtering, since the Where call below needs
        // a non-null sequence. Only unredeemed gifts are kept.
        CacheGuildInternal.VaultGifts = (vaultGifts != null) ? vaultGifts : new GuildVaultGiftDescription[0];
        CacheGuildInternal.VaultGifts = CacheGuildInternal.VaultGifts.Where(gift => !gift.giftRedeemed).ToArray();
        CacheGuildInternal.SeasonReport = seasonReport;

        if (oldGuildId != newGuildId)
        {
            CacheMercenaries.SetDirty();
            if (!string.IsNullOrEmpty(newGuildId))
            {
                CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.JoinGuild);
            }

            if (OnPlayerGuildChanged != null)
            {
                OnPlayerGuildChanged();
            }
        }
        else if (playerGuild != null && playerGuild.versionControl != old.versionControl)
        {
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
        }

        CacheBazaar.SetDirty();
    }

    /// <summary>
    /// Empties the cached invites and notifies only when there were some, so an already empty list
    /// raises no event.
    /// </summary>
    private void ClearInvitesList()
    {
        if (CacheGuildInternal.InviteCount != 0)
        {
            CacheGuildInternal.ClearInvitesList();

            if (OnGuildInviteCountChanged != null)
            {
                OnGuildInviteCountChanged();
            }
        }
    }

    /// <summary>
    /// Drops the in-flight details request so that ExecuteGetDetailsPlayerGuild discards its reply.
    /// It also expires the cached details, so the next GetDetailsPlayerGuild sends a new request
    /// instead of returning immediately.
    /// </summary>
    private void InvalidateGetDetailsRequest()
    {
        _lastValidScheduledRequest = null;
        _playerGuildDetailLastUpdated = float.MinValue;
    }

    /// <summary>
    /// Forgets both in-flight requests and expires the details. The poll timers are left as they
    /// are.
    /// </summary>
    private void Clear()
    {
        _lastValidScheduledRequest = null;
        _lastValidScheduledInvitesRequest = null;
        _playerGuildDetailLastUpdated = float.MinValue;
    }

    /// <summary>
    /// StopAllCoroutines halts every coroutine started on this behaviour, so pending operations
    /// stop before yielding a result. Request tracking is cleared after that.
    /// </summary>
    public void StopManager()
    {
        _isManagerEnabled = false;
        StopAllCoroutines();
        Clear();
    }

    public void StartManager()
    {
        _isManagerEnabled = true;
    }

    #endregion Functions

    #region CreateGuild

    /// <summary>
    /// Every public operation has this shape. It starts the matching Execute coroutine through
    /// StartCoroutine&lt;T&gt; and returns the Coroutine&lt;T&gt;, so callers can yield on it and
    /// read its result.
    /// </summary>
    public Coroutine<CreateGuildRequest.FailureReason> CreateGuild(string name, GuildStatus guildStatus, CrestDescription crest)
    {
        Coroutine<CreateGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<CreateGuildRequest.FailureReason>(ExecuteCreateGuild(name, guildStatus, crest));
        return coroutine;
    }

    /// <summary>
    /// Invalidates pending details before waiting, so a reply from an older fetch cannot overwrite
    /// the new guild. On success it clears the invites, deducts the silver cost locally, and waits
    /// for a forced detail refresh that desyncs on failure. NoFailure is yielded whatever that
    /// refresh returns.
    /// </summary>
    private IEnumerator ExecuteCreateGuild(string name, GuildStatus guildStatus, CrestDescription crest)
    {
        CreateGuildRequest request = new CreateGuildRequest(name, guildStatus, crest);
        RequestQueue.Instance.Add(request);
        InvalidateGetDetailsRequest();

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            ClearInvitesList();
            CacheTeamInfo.Pay(new Price(Currency.Silver, TBTable.Info.Guild.Constants.guildCostInSilver), false);

            var failedRefreshPlayerGuild = GetDetailsPlayerGuild(true);
            yield return failedRefreshPlayerGuild.coroutine;
            yield return CreateGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            if (request.GetFailureReason() == CreateGuildRequest.FailureReason.Unknown)
            {
                Debug.LogError("Warning: CacheGuild may be corrupted");
            }

            yield return request.GetFailureReason();
        }
    }

    #endregion CreateGuild

    #region WaiverGuild

    public Coroutine<bool> WaiverGuild()
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteWaiverGuild());
        return coroutine;
    }

    /// <summary>
    /// On success it clears the chat token and room id and caches no guild. If a guild was cached,
    /// that counts as a guild change in SetPlayerGuild. Yields false on success and true on
    /// failure.
    /// </summary>
    private IEnumerator ExecuteWaiverGuild()
    {
        WaiverGuildRequest request = new WaiverGuildRequest();
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            CacheGuildInternal.GuildChatToken = string.Empty;
            CacheGuildInternal.GuildChatRoomId = string.Empty;

            SetPlayerGuild(null, null, null);

            yield return false;
        }
        else
        {
            Debug.LogError("Warning: CacheGuild may be corrupted");
            yield return true;
        }
    }

    #endregion WaiverGuild

    #region InviteToGuild

    public Coroutine<InviteToGuildRequest.FailureReason> InviteToGuild(string inviteeId)
    {
        Coroutine<InviteToGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<InviteToGuildRequest.FailureReason>(ExecuteInviteToGuild(inviteeId));
        return coroutine;
    }

    /// <summary>
    /// Changes no cache. The outcome of the request is the only result.
    /// </summary>
    private IEnumerator ExecuteInviteToGuild(string inviteeId)
    {
        InviteToGuildRequest request = new InviteToGuildRequest(inviteeId);

        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            yield return InviteToGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            yield return request.GetFailureReason();
        }
    }

    #endregion InviteToGuild

    #region RespondToInvite

    public Coroutine<ResponseInviteGuildRequest.FailureReason> RespondToInvite(string guildId, bool accept  )
    {
        Coroutine<ResponseInviteGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<ResponseInviteGuildRequest.FailureReason>(ExecuteRespondToInvite(guildId, accept));
        return coroutine;
    }

    /// <summary>
    /// Invalidates pending details before waiting. On accept, the invites list is cleared only if
    /// the forced refresh reported success (Value false). On decline, only that guild's invites are
    /// removed and the count event fires without comparing counts.
    /// </summary>
    private IEnumerator ExecuteRespondToInvite(string guildId, bool accept)
    {
        ResponseInviteGuildRequest request = new ResponseInviteGuildRequest(guildId, accept);
        RequestQueue.Instance.Add(request);

        InvalidateGetDetailsRequest();

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            if (accept)
            {
                var failedRefreshPlayerGuild = GetDetailsPlayerGuild(true);
                yield return failedRefreshPlayerGuild.coroutine;
                if (!failedRefreshPlayerGuild.Value)
                {
                    ClearInvitesList();
                }
            }
            else
            {
                CacheGuildInternal.RemoveInvitesFrom(guildId);
                if (OnGuildInviteCountChanged != null)
                {
                    OnGuildInviteCountChanged();
                }
            }
            yield return ResponseInviteGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            yield return request.GetFailureReason();
        }
    }

    #endregion RespondToInvite

    #region KickMembers

    public Coroutine<KickPlayerGuildRequest.FailureReason> KickPlayerFromGuild(string playerToKickId)
    {
        Coroutine<KickPlayerGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<KickPlayerGuildRequest.FailureReason>(ExecuteKickPlayerFromGuild(playerToKickId));
        return coroutine;
    }

    /// <summary>
    /// Edits the cached member list directly instead of refetching the guild, then raises the
    /// property event.
    /// </summary>
    private IEnumerator ExecuteKickPlayerFromGuild(string playerToKickId)
    {
        KickPlayerGuildRequest request = new KickPlayerGuildRequest(playerToKickId);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            CacheGuildInternal.KickPlayerFromGuild(playerToKickId);
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
            yield return KickPlayerGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            yield return request.GetFailureReason();
        }
    }

    #endregion KickMembers

    #region PromoteMembers

    public Coroutine<PromoteMemberGuildRequest.FailureReason> PromoteOrDemotePlayer(string playerToPromoteId, bool promote)
    {
        Coroutine<PromoteMemberGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<PromoteMemberGuildRequest.FailureReason>(ExecutePromoteOrDemotePlayer(playerToPromoteId, promote));
        return coroutine;
    }

    /// <summary>
    /// The same request serves both directions. The promote flag picks which cache edit follows a
    /// success.
    /// </summary>
    private IEnumerator ExecutePromoteOrDemotePlayer(string playerToPromoteId, bool promote)
    {
        PromoteMemberGuildRequest request = new PromoteMemberGuildRequest(playerToPromoteId, promote);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            if (promote)
            {
                CacheGuildInternal.PromotePlayer(playerToPromoteId);
            }
            else
            {
                CacheGuildInternal.DemotePlayer(playerToPromoteId);
            }
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
            yield return PromoteMemberGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            yield return request.GetFailureReason();
        }
    }

    #endregion PromoteMembers

    #region EnterGuild

    /// <summary>
    /// Joins the guild currently held in GuildDetailsCache, which GetDetailsGuild fills, so that
    /// cache must hold a guild.
    /// </summary>
    public Coroutine<EnterGuildRequest.FailureReason> EnterGuildInDetailsCache()
    {
        return EnterGuild(CacheGuild.GuildDetailsCache.id);
    }

    public Coroutine<EnterGuildRequest.FailureReason> EnterGuild(string guildId)
    {
        Coroutine<EnterGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<EnterGuildRequest.FailureReason>(ExecuteEnterGuild(guildId));
        return coroutine;
    }

    /// <summary>
    /// A null or empty id yields Unknown before any request is queued. The yield break makes that
    /// the coroutine's final result.
    /// </summary>
    private IEnumerator ExecuteEnterGuild(string guildId)
    {
        if (string.IsNullOrEmpty(guildId))
        {
            yield return EnterGuildRequest.FailureReason.Unknown;
            yield break;
        }

        EnterGuildRequest request = new EnterGuildRequest(guildId);
        RequestQueue.Instance.Add(request);
        InvalidateGetDetailsRequest();

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            Coroutine<bool> failedRefreshPlayerGuild = GetDetailsPlayerGuild(true);
            yield return failedRefreshPlayerGuild.coroutine;
            yield return EnterGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            yield return request.GetFailureReason();
        }
    }

    #endregion EnterGuild

    #region ChangeDescriptionGuild

    public Coroutine<bool> ChangeGuildDescription(string description)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteChangeGuildDescription(description));
        return coroutine;
    }

    /// <summary>
    /// The description reaches the cache only after the server accepts it, so a failure leaves the
    /// cache untouched.
    /// </summary>
    private IEnumerator ExecuteChangeGuildDescription(string description)
    {
        ChangeDescriptionGuildRequest request = new ChangeDescriptionGuildRequest(description);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            CacheGuildInternal.ChangeDescription(description);
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    #endregion ChangeDescriptionGuild

    #region ChangeStatusGuild

    public Coroutine<bool> ChangeGuildStatus(GuildStatus guildStatus)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteChangeGuildStatus(guildStatus));
        return coroutine;
    }

    private IEnumerator ExecuteChangeGuildStatus(GuildStatus guildStatus)
    {
        ChangeStatusGuildRequest request = new ChangeStatusGuildRequest(guildStatus);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            CacheGuildInternal.ChangeGuildStatus(guildStatus);
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    #endregion ChangeStatusGuild

    #region GetDetailsPlayerGuild

    /// <summary>
    /// Takes one of three paths. If a request is pending, a failed one is replaced by a forced
    /// fetch; otherwise the caller waits on it. If the details were refreshed within 60 seconds, it
    /// yields success at once without any request. Otherwise it starts a new fetch. Example:
    /// refreshed at 100s, a call at 160s returns immediately and one at 161s queues a request.
    /// </summary>
    public Coroutine<bool> GetDetailsPlayerGuild(bool desyncOnFailure)
    {
        bool mustWaitOnRequest = _lastValidScheduledRequest != null;
        if (mustWaitOnRequest)
        {
            if (_lastValidScheduledRequest.WasFailed())
            {
                return GetDetailsPlayerGuildForced(desyncOnFailure);
            }

            // A later caller that wants desync on failure attaches that to the shared request
            // instead of sending another.
            if (desyncOnFailure)
            {
                _lastValidScheduledRequest.SetDesyncOnFailure();
            }

            return this.StartCoroutine<bool>(WaitOnGetDetails(_lastValidScheduledRequest));
        }

        if (_playerGuildDetailLastUpdated + _playerGuildDetailExpireInSeconds >= Time.realtimeSinceStartup)
        {
            return this.StartCoroutine<bool>(DontWaitOnGetDetails());
        }

        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteGetDetailsPlayerGuild(desyncOnFailure));
        return coroutine;
    }

    public Coroutine<bool> GetDetailsPlayerGuildForced(bool desyncOnFailure)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteGetDetailsPlayerGuild(desyncOnFailure));
        return coroutine;
    }

    /// <summary>
    /// Sends the cached versionControl, or -1 when no guild is cached. The request then becomes the
    /// one that later callers wait on.
    /// </summary>
    private IEnumerator ExecuteGetDetailsPlayerGuild(bool desyncOnFailure)
    {
        int version = CacheGuildInternal.PlayerGuild == null ? -1 : CacheGuildInternal.PlayerGuild.versionControl;
        GetDetailsPlayerGuildRequest request = new GetDetailsPlayerGuildRequest(version, false);

        if (desyncOnFailure)
        {
            request.SetDesyncOnFailure();
        }

        RequestQueue.Instance.Add(request);
        _lastValidScheduledRequest = request;

        yield return StartCoroutine(request.WaitForCompletion());

        // Cleared only if nothing replaced it meanwhile, such as InvalidateGetDetailsRequest or a
        // forced call. A replaced request does not apply its result.
        bool isStillValid = _lastValidScheduledRequest == request;
        if (isStillValid)
        {
            _lastValidScheduledRequest = null;
        }

        // A replaced request still yields success or failure to its own callers. It neither
        // refreshes the timestamp nor writes the cache, and the cache is written only when
        // HasChanges is set.
        if (request.WasSuccessful())
        {
            if (isStillValid)
            {
                _playerGuildDetailLastUpdated = Time.realtimeSinceStartup;
            }
            if (isStillValid && request.HasChanges)
            {
                SetPlayerGuild(request.GuildInfo, request.VaultGifts, request.SeasonReport);
            }
            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    /// <summary>
    /// Shared waiter for any pending request, also used for invites. It applies no result; the
    /// original Execute coroutine does that. It yields the inverted success flag, so false means
    /// success as in the other bool operations.
    /// </summary>
    private IEnumerator WaitOnGetDetails(ServerRequest request)
    {
        yield return StartCoroutine(request.WaitForCompletion());
        yield return !request.WasSuccessful();
    }

    /// <summary>
    /// Completes immediately with success, because the cached details are still fresh.
    /// </summary>
    private IEnumerator DontWaitOnGetDetails()
    {
        yield return false;
    }

    #endregion GetDetailsPlayerGuild

    #region GetDetailsGuild

    public Coroutine<GetDetailsGuildRequest.FailureReason> GetDetailsGuild(string guildId)
    {
        Coroutine<GetDetailsGuildRequest.FailureReason> coroutine =
            this.StartCoroutine<GetDetailsGuildRequest.FailureReason>(ExecuteGetDetailsGuild(guildId));
        return coroutine;
    }

    /// <summary>
    /// The dirty flag is raised while the request runs and cleared on both outcomes. On failure the
    /// previous GuildDetailsCache is kept.
    /// </summary>
    private IEnumerator ExecuteGetDetailsGuild(string guildId)
    {
        CacheGuildInternal.IsGuildDetailsDirty = true;

        GetDetailsGuildRequest request = new GetDetailsGuildRequest(guildId);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            CacheGuildInternal.GuildDetailsCache = request.GuildInfo;
            CacheGuildInternal.IsGuildDetailsDirty = false;

            yield return GetDetailsGuildRequest.FailureReason.NoFailure;
        }
        else
        {
            CacheGuildInternal.IsGuildDetailsDirty = false;
            yield return request.GetFailureReason();
        }
    }

    #endregion GetDetailsGuild

    #region SearchGuild

    public Coroutine<bool> SearchGuild(string guildToSearch)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteSearchGuild(guildToSearch));
        return coroutine;
    }

    /// <summary>
    /// Stores the query text before sending. On success a null result list clears the cache, and
    /// only a success raises OnGuildSearchFinished. A failure also clears the cache.
    /// </summary>
    private IEnumerator ExecuteSearchGuild(string guildToSearch)
    {
        CacheGuildInternal.IsGuildSearchDirty = true;
        CacheGuildInternal.GuildSearchName = guildToSearch;

        SearchRequest request = new SearchRequest(guildToSearch, SearchRequest.SearchType.Guild);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            string[] results = request.Results;
            if (results != null)
            {
                GuildSearchInfo[] parsedResults = ParseSearchGuildResults(results);
                CacheGuildInternal.GuildSearchResultCache = parsedResults;
            }
            else
            {
                CacheGuildInternal.GuildSearchResultCache = null;
            }

            CacheGuildInternal.IsGuildSearchDirty = false;

            if (OnGuildSearchFinished != null)
            {
                OnGuildSearchFinished();
            }

            yield return false;
        }
        else
        {
            CacheGuildInternal.GuildSearchResultCache = null;
            CacheGuildInternal.IsGuildSearchDirty = false;
            yield return true;
        }
    }

    /// <summary>
    /// Results come in pairs. The first item is "name:id:back:color:front" and the second is an
    /// honor value as invariant-culture float text, rounded to an int. Example: "Foo:g1:2:3:4"
    /// followed by "1520.6" gives crest 2/3/4 and honor 1521. A field that fails to parse stays 0.
    /// </summary>
    private GuildSearchInfo[] ParseSearchGuildResults(string[] results)
    {
        List<GuildSearchInfo> info = new List<GuildSearchInfo>();

        for(int i = 0; i < results.Length; i += 2)
        {
            string[] split = results[i].Split(':');

            GuildSearchInfo searchInfo = new GuildSearchInfo();
            searchInfo.guildName = split[0];
            searchInfo.id = split[1];
            CrestDescription crest = new CrestDescription();
            searchInfo.crest = crest;
            int.TryParse(split[2], out crest.backIndex);
            int.TryParse(split[3], out crest.colorIndex);
            int.TryParse(split[4], out crest.frontIndex);

            float honor;
            float.TryParse(results[i+1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out honor);
            searchInfo.honorPoints = Mathf.RoundToInt(honor);

            info.Add(searchInfo);
        }

        return info.ToArray();
    }

    #endregion SearchGuild

    #region Suggestions

    public Coroutine<bool> SuggestedGuilds()
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteSuggestedGuilds());
        return coroutine;
    }

    /// <summary>
    /// The request returns typed results, so no parsing is needed. The dirty flag is cleared on
    /// both outcomes.
    /// </summary>
    private IEnumerator ExecuteSuggestedGuilds()
    {
        CacheGuildInternal.IsSuggestedGuildDirty = true;

        GetSuggestionsGuildRequest request = new GetSuggestionsGuildRequest();
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            GuildSearchInfo[] results = request.Results;
            if (results != null)
            {
                CacheGuildInternal.SuggestedGuildsResultCache = results;
            }
            else
            {
                CacheGuildInternal.SuggestedGuildsResultCache = null;
            }

            CacheGuildInternal.IsSuggestedGuildDirty = false;

            yield return false;
        }
        else
        {
            CacheGuildInternal.SuggestedGuildsResultCache = null;
            CacheGuildInternal.IsSuggestedGuildDirty = false;
            yield return true;
        }
    }

    #endregion

    #region SearchPlayer

    public Coroutine<bool> SearchPlayer(string playerToSearch)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteSearchPlayer(playerToSearch));
        return coroutine;
    }

    private IEnumerator ExecuteSearchPlayer(string playerToSearch)
    {
        CacheGuildInternal.IsPlayerSearchDirty = true;
        CacheGuildInternal.PlayerSearchName = playerToSearch;

        SearchRequest request = new SearchRequest(playerToSearch, SearchRequest.SearchType.Name);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            string[] results = request.Results;
            if (results != null)
            {
                PlayerSearchInfo[] parsedResults = ParseSearchPlayerResults(results);
                CacheGuildInternal.PlayerSearchResultCache = parsedResults;
            }
            else
            {
                CacheGuildInternal.PlayerSearchResultCache = null;
            }

            CacheGuildInternal.IsPlayerSearchDirty = false;

            if (OnPlayerSearchFinished != null)
            {
                OnPlayerSearchFinished();
            }

            yield return false;
        }
        else
        {
            CacheGuildInternal.PlayerSearchResultCache = null;
            CacheGuildInternal.IsPlayerSearchDirty = false;
            yield return true;
        }
    }

    /// <summary>
    /// Each entry is a single "name:id:honor" string, and entries with fewer than three parts are
    /// skipped. Example: "Ann:p7:900" gives name Ann, id p7 and honor 900. An honor that fails to
    /// parse stays 0.
    /// </summary>
    private PlayerSearchInfo[] ParseSearchPlayerResults(string[] results)
    {
        List<PlayerSearchInfo> info = new List<PlayerSearchInfo>();

        for (int i = 0; i < results.Length; ++i)
        {
            string[] split = results[i].Split(':');

            if (split.Length >= 3)
            {
                PlayerSearchInfo searchInfo = new PlayerSearchInfo();
                searchInfo.name = split[0];
                searchInfo.id = split[1];
                int.TryParse(split[2], out searchInfo.honor);

                info.Add(searchInfo);
            }
        }

        return info.ToArray();
    }

    #endregion SearchPlayer

    #region GetHallOfFame

    public Coroutine<bool> GetHallOfFame()
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteGetHallOfFame());
        return coroutine;
    }

    /// <summary>
    /// The dirty flag is cleared before the outcome is checked. On failure the previous winners
    /// cache is kept.
    /// </summary>
    private IEnumerator ExecuteGetHallOfFame()
    {
        CacheGuildInternal.IsSeasonWinnersDirty = true;

        HallOfFameRequest request = new HallOfFameRequest();
        RequestQueue.Instance.Add(request);
        yield return StartCoroutine(request.WaitForCompletion());

        CacheGuildInternal.IsSeasonWinnersDirty = false;

        if (request.WasSuccessful())
        {
            CacheGuildInternal.SeasonWinnersCache = request.Result;
            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    #endregion GetHallOfFame

    #region GetInvites

    /// <summary>
    /// If an invites request is pending, the caller joins it and gets only its success flag.
    /// </summary>
    public Coroutine<bool> GetInvites()
    {
        if (_lastValidScheduledInvitesRequest != null)
        {
            return this.StartCoroutine<bool>(WaitOnGetDetails(_lastValidScheduledInvitesRequest));
        }

        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteGetInvites());
        return coroutine;
    }

    /// <summary>
    /// The timestamp is taken when the request is queued, not when it completes, so polling counts
    /// 60 seconds from the start of this fetch. The count event fires only when the length differs,
    /// so a new set of the same size raises nothing.
    /// </summary>
    private IEnumerator ExecuteGetInvites()
    {
        GetGuildInvitesRequest request = new GetGuildInvitesRequest();
        RequestQueue.Instance.Add(request);

        _lastValidScheduledInvitesRequest = request;
        _inviteCountPoolingLastCalled = Time.realtimeSinceStartup;

        yield return StartCoroutine(request.WaitForCompletion());

        if (_lastValidScheduledInvitesRequest == request)
        {
            _lastValidScheduledInvitesRequest = null;
        }

        if (request.WasSuccessful())
        {
            int lastCount = CacheGuildInternal.InviteCount;
            int currentCount = request.Results.Length;

            CacheGuildInternal.Invites = request.Results;

            if ((lastCount != currentCount) && (OnGuildInviteCountChanged != null))
            {
                OnGuildInviteCountChanged();
            }

            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    #endregion GetInvites

    #region ClaimGuildVaultReward

    public Coroutine<ClaimGuildVaultGiftRequest.FailureReason> ClaimGuildVaultReward(string rewardId)
    {
        Coroutine<ClaimGuildVaultGiftRequest.FailureReason> coroutine =
            this.StartCoroutine<ClaimGuildVaultGiftRequest.FailureReason>(ExecuteClaimGuildVaultReward(rewardId));
        return coroutine;
    }

    /// <summary>
    /// RewardAlreadyCollected is also marked as claimed in the cache, so the cache stops offering
    /// that reward. The failure reason is still returned to the caller.
    /// </summary>
    private IEnumerator ExecuteClaimGuildVaultReward(string rewardId)
    {
        ClaimGuildVaultGiftRequest request = new ClaimGuildVaultGiftRequest(rewardId);

        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());
        if (request.WasSuccessful())
        {
            CacheGuildInternal.ClaimGuildVaultReward(rewardId);
            yield return ClaimGuildVaultGiftRequest.FailureReason.NoFailure;
        }
        else
        {
            if (request.GetFailureReason() == ClaimGuildVaultGiftRequest.FailureReason.RewardAlreadyCollected)
            {
                CacheGuildInternal.ClaimGuildVaultReward(rewardId);
            }
            yield return request.GetFailureReason();
        }
    }

    #endregion ClaimGuildVaultReward

    #region ChangeHonorToJoin

    public Coroutine<bool> ChangeHonorToJoin(int honor)
    {
        Coroutine<bool> coroutine = this.StartCoroutine<bool>(ExecuteChangeHonorToJoin(honor));
        return coroutine;
    }

    /// <summary>
    /// The cached honor requirement changes only after the server accepts the new value.
    /// </summary>
    private IEnumerator ExecuteChangeHonorToJoin(int honor)
    {
        ChangeMinLevelGuildRequest request = new ChangeMinLevelGuildRequest(honor);
        RequestQueue.Instance.Add(request);

        yield return StartCoroutine(request.WaitForCompletion());

        if (request.WasSuccessful())
        {
            CacheGuildInternal.ChangeHonorRequeriment(honor);
            if (OnPlayerGuildPropertyChanged != null)
            {
                OnPlayerGuildPropertyChanged();
            }
            yield return false;
        }
        else
        {
            yield return true;
        }
    }

    #endregion ChangeHonorToJoin
}
