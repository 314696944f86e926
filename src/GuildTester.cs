/*
 * Immediate-mode debug panel for driving guild requests by hand. OnGUI redraws on every GUI event
 * from whatever CacheGuild holds at that moment (player guild, vault gifts, invites, search
 * results, looked-up guild details). Each button starts one of the private coroutines, which calls
 * a GuildManager.Instance method, waits on the returned coroutine and logs its Value. Text fields
 * keep what was typed in the instance fields between frames. OnGUIGuild and OnGUIGuildMember draw
 * both the player's guild and a looked-up guild, and only the player's guild gets promote, demote
 * and kick buttons per member.
 */
using System.Collections;
using UnityEngine;

public class GuildTester : MonoBehaviour
{
    /// <summary>
    /// BeginScrollView returns the new offset, so it must be stored here or the panel snaps back to
    /// the top on every frame.
    /// </summary>
    private Vector2 scrollPosition;
    private string guildName = string.Empty;
    private string inviteeId = string.Empty;
    private bool showGuildInfo = true;
    private string description = string.Empty;
    /// <summary>
    /// Only a local toggle. It starts Open and flips on each Change Status click, with no link to
    /// the cached guild's guildStatus.
    /// </summary>
    private GuildStatus status = GuildStatus.Open;
    private string searchGuildString = string.Empty;
    private string searchPlayerString = string.Empty;
    private string detailsGuildId = string.Empty;

    private void OnGUI()
    {
        // Right half of the screen, starting 10% down and 90% tall. On a 1920x1080 screen that is
        // x=960, y=108, 960 wide and 972 high.
        GUILayout.BeginArea(new Rect(Screen.width * 0.5f, Screen.height * 0.1f, Screen.width * 0.5f, Screen.height * 0.9f), GUI.skin.window);

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        // Drawn even when the player has no guild, so role and chat token can be checked in every
        // state.
        GUILayout.Label(CacheGuild.PlayerRoleInGuild.ToString());
        GUILayout.Label(CacheGuild.GuildChatToken);

        // The details toggle, vault gifts and the forced details refresh only make sense for a
        // guild that is already cached.
        if (CacheGuild.PlayerGuild != null)
        {
            showGuildInfo = GUILayout.Toggle(showGuildInfo, "Show Details");
            if (showGuildInfo)
            {
                var guild = CacheGuild.PlayerGuild;
                // Passing true adds the per-member action buttons, because this is the player's
                // own guild.
                OnGUIGuild(guild, true);
                GUILayout.Label("ChatToken: " + CacheGuild.GuildChatToken);
                GUILayout.Label("ChatRoomId: " + CacheGuild.GuildChatRoomId);
            }

            if (CacheGuild.VaultGifts != null)
            {
                GUILayout.Label("Vault Prizes");
                foreach (var gift in CacheGuild.VaultGifts)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(gift._id);
                    GUILayout.Label(gift.signedBy);
                    if (GUILayout.Button("Claim"))
                    {
                        // The Claim button sends the gift's _id straight to the vault claim
                        // request, with no busy check.
                        StartCoroutine(ClaimGuildRewardTest(gift._id));
                    }

                    GUILayout.EndHorizontal();

                    GUILayout.BeginHorizontal();
                    GUILayout.Label(gift.expireAt.ToString());
                    GUILayout.Label(gift.giftFromPurchase.ToString());
                    GUILayout.EndHorizontal();
                }
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Get Player Guild Details"))
            {
                StartCoroutine(GetDetailsPlayerGuildTest());
            }
            GUILayout.EndHorizontal();
        }

        // Invites
        if (CacheGuild.InviteCount > 0)
        {
            // This list is shown only when InviteCount is positive. Accept and Refuse send the
            // same guild id to RespondToInvite, with true or false.
            var invites = CacheGuild.Invites;
            GUILayout.Label("Invites");
            foreach (var guild in invites)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(guild.id);
                if (GUILayout.Button("Accept"))
                {
                    StartCoroutine(AcceptInviteTest(guild.id));
                }
                if (GUILayout.Button("Refuse"))
                {
                    StartCoroutine(RefuseInviteTest(guild.id));
                }
                GUILayout.EndHorizontal();
            }
        }

        // Create
        GUILayout.BeginHorizontal();
        // TextField returns the edited text each frame, and writing it back is what keeps typed
        // characters.
        guildName = GUILayout.TextField(guildName);
        if (GUILayout.Button("CreateGuild"))
        {
            StartCoroutine(CreateGuildTest(guildName));
        }
        GUILayout.EndHorizontal();

        if (GUILayout.Button("LeaveGuild"))
        {
            StartCoroutine(LeaveGuildTest());
        }

        // Invite
        GUILayout.BeginHorizontal();
        inviteeId = GUILayout.TextField(inviteeId);
        if (GUILayout.Button("Invite To Guild"))
        {
            StartCoroutine(InviteTest(inviteeId));
        }
        GUILayout.EndHorizontal();


        // Change Description
        GUILayout.BeginHorizontal();
        description = GUILayout.TextField(description);
        if (GUILayout.Button("Change Description"))
        {
            StartCoroutine(ChangeDescriptionTest(description));
        }
        GUILayout.EndHorizontal();

        // Change Status
        if (GUILayout.Button("Change Status"))
        {
            // The value is flipped before it is sent. The first click sends Closed, the second
            // Open, and so on.
            if (status == GuildStatus.Open)
            {
                status = GuildStatus.Closed;
            }
            else
            {
                status = GuildStatus.Open;
            }
            StartCoroutine(ChangeStatusTest(status));
        }

        // Search
        GUILayout.BeginHorizontal();
        searchGuildString = GUILayout.TextField(searchGuildString);
        if (GUILayout.Button("Search Guild"))
        {
            StartCoroutine(SearchGuildTest(searchGuildString));
        }
        GUILayout.EndHorizontal();

        // Each search result gets its own details button using the result's id. It runs the same
        // coroutine as the typed-id button below.
        if (CacheGuild.GuildSearchResultCache != null)
        {
            foreach (var info in CacheGuild.GuildSearchResultCache)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(info.id + " " + info.guildName);
                if (GUILayout.Button("Get Guild Details"))
                {
                    StartCoroutine(GetDetailsGuildTest(info.id));
                }
                GUILayout.EndHorizontal();
            }
        }

        // Search Player
        GUILayout.BeginHorizontal();
        searchPlayerString = GUILayout.TextField(searchPlayerString);
        if (GUILayout.Button("Search Player"))
        {
            StartCoroutine(SearchPlayerTest(searchPlayerString));
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        detailsGuildId = GUILayout.TextField(detailsGuildId);
        if (GUILayout.Button("Get Guild Details"))
        {
            StartCoroutine(GetDetailsGuildTest(detailsGuildId));
        }
        GUILayout.EndHorizontal();

        if (CacheGuild.GuildDetailsCache != null)
        {
            // Passing false hides the member actions, since this guild may not be the player's.
            OnGUIGuild(CacheGuild.GuildDetailsCache, false);
            if (GUILayout.Button("Enter Guild"))
            {
                // EnterGuildInDetailsCache takes no id. Here it can only be reached while
                // GuildDetailsCache is non-null.
                StartCoroutine(EnterGuildTest());
            }
        }

        if (GUILayout.Button("Get Invites"))
        {
            StartCoroutine(GetInvitesTest());
        }

        // GUILayout needs each Begin to be closed in reverse order. The scroll view opened inside
        // the area must end before the area does.
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }


    /// <summary>
    /// Shared view for one guild. Crest, leader and each member group are null-checked, and a
    /// group's heading is skipped when its array is null or empty.
    /// </summary>
    private void OnGUIGuild(GuildDetailedInfo guild, bool showActions)
    {
        GUILayout.Label("GuildId: " + guild.id);
        GUILayout.Label("Name: " + guild.guildName);
        GUILayout.Label("Description: " + guild.description);
        GUILayout.Label("Guild Status: " + guild.guildStatus.ToString());
        if (guild.crest != null)
        {
            GUILayout.Label("Crest: " + guild.crest.backIndex + "," + guild.crest.frontIndex + "," + guild.crest.colorIndex);
        }

        if (guild.leader != null)
        {
            GUILayout.Label("Leader");
            OnGUIGuildMember(guild.leader, showActions);
        }

        if (guild.guardians != null && guild.guardians.Length > 0)
        {
            GUILayout.Label("Guardians");
            foreach (var member in guild.guardians)
            {
                OnGUIGuildMember(member, showActions);
            }

        }
        if (guild.ordinaries != null && guild.ordinaries.Length > 0)
        {
            GUILayout.Label("Ordinaries");
            foreach (var member in guild.ordinaries)
            {
                OnGUIGuildMember(member, showActions);
            }

        }

    }
    private void OnGUIGuildMember(GuildMember member, bool showActions)
    {
        GUILayout.BeginHorizontal();

        GUILayout.Label(member.username);

        // "^" and "V" both go through PromoteOrDemotePlayer, with true for promote and false for
        // demote. Kick uses the same playerId.
        if (showActions)
        {
            if (GUILayout.Button("^"))
            {
                StartCoroutine(PromotePlayerTest(member.playerId));
            }
            if (GUILayout.Button("V"))
            {
                StartCoroutine(DemotePlayerTest(member.playerId));
            }
            if (GUILayout.Button("Kick"))
            {
                StartCoroutine(KickPlayerTest(member.playerId));
            }
        }
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Every request coroutine follows this pattern: start the manager call, yield its inner
    /// coroutine until it finishes, then log Value. Value holds a failure reason or a bool,
    /// depending on the call.
    /// </summary>
    private IEnumerator CreateGuildTest(string name)
    {
        // New guilds from this panel are created Open with a default CrestDescription.
        Coroutine<CreateGuildRequest.FailureReason> failure = GuildManager.Instance.CreateGuild(name, GuildStatus.Open, new CrestDescription());
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator LeaveGuildTest()
    {
        // The Leave button calls WaiverGuild, which reports a bool.
        Coroutine<bool> failure = GuildManager.Instance.WaiverGuild();
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator InviteTest(string inviteeId)
    {
        Coroutine<InviteToGuildRequest.FailureReason> failure = GuildManager.Instance.InviteToGuild(inviteeId);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator AcceptInviteTest(string guildId)
    {
        Coroutine<ResponseInviteGuildRequest.FailureReason> failure = GuildManager.Instance.RespondToInvite(guildId, true);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator RefuseInviteTest(string guildId)
    {
        Coroutine<ResponseInviteGuildRequest.FailureReason> failure = GuildManager.Instance.RespondToInvite(guildId, false);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator KickPlayerTest(string memberId)
    {
        Coroutine<KickPlayerGuildRequest.FailureReason> failure = GuildManager.Instance.KickPlayerFromGuild(memberId);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator PromotePlayerTest(string memberId)
    {
        Coroutine<PromoteMemberGuildRequest.FailureReason> failure = GuildManager.Instance.PromoteOrDemotePlayer(memberId, true);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator DemotePlayerTest(string memberId)
    {
        Coroutine<PromoteMemberGuildRequest.FailureReason> failure = GuildManager.Instance.PromoteOrDemotePlayer(memberId, false);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator ChangeDescriptionTest(string description)
    {
        Coroutine<bool> failure = GuildManager.Instance.ChangeGuildDescription(description);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator ChangeStatusTest(GuildStatus status)
    {
        Coroutine<bool> failure = GuildManager.Instance.ChangeGuildStatus(status);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator SearchGuildTest(string searchString)
    {
        Coroutine<bool> failure = GuildManager.Instance.SearchGuild(searchString);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator SearchPlayerTest(string searchString)
    {
        Coroutine<bool> failure = GuildManager.Instance.SearchPlayer(searchString);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator GetDetailsGuildTest(string guildId)
    {
        Coroutine<GetDetailsGuildRequest.FailureReason> failure = GuildManager.Instance.GetDetailsGuild(guildId);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator GetDetailsPlayerGuildTest()
    {
        // Passes true to force a fresh fetch of the player's guild details.
        Coroutine<bool> failure = GuildManager.Instance.GetDetailsPlayerGuildForced(true);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator EnterGuildTest()
    {
        // Enters whatever guild the details cache holds, rather than an id given here.
        Coroutine<EnterGuildRequest.FailureReason> failure = GuildManager.Instance.EnterGuildInDetailsCache();
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator GetInvitesTest()
    {
        Coroutine<bool> failure = GuildManager.Instance.GetInvites();
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }

    private IEnumerator ClaimGuildRewardTest(string rewardId)
    {
        Coroutine<ClaimGuildVaultGiftRequest.FailureReason> failure = GuildManager.Instance.ClaimGuildVaultReward(rewardId);
        yield return failure.coroutine;
        Debug.Log(failure.Value);
    }
}
