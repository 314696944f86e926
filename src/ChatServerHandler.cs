/*
 * Owns one handler per chat tab: a public one for General and a private one for Guild. It forwards
 * each call to the handler for the given tab and runs the handlers' Update every frame. Init
 * copies the event callbacks into the handlers, initializes General, then initializes Guild only
 * when guild data is valid. A guild change runs the Guild Init again, with the new id and token or
 * with empty strings. Update skips Guild while the player is in no guild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatServerHandler : MonoBehaviour
{
    public enum ErrorType
    {
        Flood,
        InvalidPrivateRoomSecret,
        Unknown,
        None,
    }

    private Dictionary<ChatTab, ChatRoomHandler> _chatRoomHandlers;
    
    public Action<CacheChat.Messages, ChatTab> EventNewMessages;
    public Action<ChatServerHandler.ErrorType, ChatTab> EventMessageNotSent;

    public static string GetSystemBroadcastHeader { get { return "SYSTEM_BROADCAST"; } }
    public static string GetFloodMessageHeader { get { return "FLOOD"; } }

    public void Awake()
    {
        _chatRoomHandlers = new Dictionary<ChatTab, ChatRoomHandler>();
        // Handlers are built in Awake, when the callbacks may still be unset. Delegates are copied
        // by value, so Init copies them again and any later change here needs another Init.
        _chatRoomHandlers.Add(ChatTab.General, CreateChatPublicRoomHandler(ChatTab.General));
        _chatRoomHandlers.Add(ChatTab.Guild, CreateChatPrivateRoomHandler(ChatTab.Guild));

        GuildManager.Instance.OnPlayerGuildChanged += OnPlayerGuildChanged;
    }

    public void OnDestroy()
    {
        // The guard skips unsubscribing when the guild manager no longer exists at destroy time.
        if(GuildManager.Instance != null)
        {
            GuildManager.Instance.OnPlayerGuildChanged -= OnPlayerGuildChanged;
        }
    }

    public IEnumerator Init()
    {
        foreach(KeyValuePair<ChatTab, ChatRoomHandler> kv in _chatRoomHandlers)
        {
            kv.Value.EventNewMessages = EventNewMessages;
            kv.Value.EventMessageNotSent = EventMessageNotSent;
        }

        // General is fully initialized, including its join loop, before Guild starts.
        yield return StartCoroutine(_chatRoomHandlers[ChatTab.General].Init());

        if(HasValidGuildData() == true)
        {
            yield return StartCoroutine(_chatRoomHandlers[ChatTab.Guild].Init(CacheGuild.GuildChatRoomId, CacheGuild.GuildChatToken));
        }
    }

    private void OnPlayerGuildChanged()
    {
        if(HasValidGuildData() == true)
        {
            StartCoroutine(_chatRoomHandlers[ChatTab.Guild].Init(CacheGuild.GuildChatRoomId, CacheGuild.GuildChatToken));
        }
        else
        {
            // Empty strings make the private handler reset its cache entry and store empty
            // credentials.
            StartCoroutine(_chatRoomHandlers[ChatTab.Guild].Init(string.Empty, string.Empty));
        }
    }

    private ChatPublicRoomHandler CreateChatPublicRoomHandler(ChatTab chatTab)
    {
        return new ChatPublicRoomHandler(chatTab, this){EventNewMessages = EventNewMessages, EventMessageNotSent = EventMessageNotSent}; 
    }

    private ChatPrivateRoomHandler CreateChatPrivateRoomHandler(ChatTab chatTab)
    {
        return new ChatPrivateRoomHandler(chatTab, this){EventNewMessages = EventNewMessages, EventMessageNotSent = EventMessageNotSent};
    }

    public IEnumerator SendChatMessage(string text, ChatTab chatTab)
    {
        yield return StartCoroutine(_chatRoomHandlers[chatTab].SendChatMessage(text));
    }

    /// <summary>
    /// This goes through the handler check, which zeroes the last send time when it reports a
    /// flood.
    /// </summary>
    public bool IsFloodMessage(ChatTab chatTab)
    {
        return _chatRoomHandlers[chatTab].IsFloodMessage();
    }

    public void Update()
    {
        foreach(KeyValuePair<ChatTab, ChatRoomHandler> kv in _chatRoomHandlers)
        {
            if(kv.Key == ChatTab.Guild && CacheGuild.IsInGuild() == false)
            {
                continue;
            }

            kv.Value.Update();
        }
    }

    public void OnChatTabShow(ChatTab chatTab)
    {
        _chatRoomHandlers[chatTab].OnChatTabShow();
    }

    public void OnChatTabHide(ChatTab chatTab)
    {
        _chatRoomHandlers[chatTab].OnChatTabHide();
    }

    /// <summary>
    /// Reads straight from the shared cache, without going through a handler.
    /// </summary>
    public CacheChat.Messages GetTabMessages(ChatTab chatTab)
    {
        return CacheChat.Cacheroom[chatTab].Messages;
    }

    public bool HasValidGuildData()
    {
        // All three are required: guild membership, a room id and a token.
        return CacheGuild.IsInGuild() == true && string.IsNullOrEmpty(CacheGuild.GuildChatRoomId) == false && string.IsNullOrEmpty(CacheGuild.GuildChatToken) == false;
    }
}
