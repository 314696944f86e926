/*
 * Base for the per-tab chat handlers. It holds the tab, the MonoBehaviour that runs their
 * coroutines, the two event callbacks, the timings and two stopwatches. Its virtual methods are
 * empty defaults that subclasses override. It supplies the flood check and the visible-tab polling
 * step that both subclasses use.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChatRoomHandler
{
    public Action<CacheChat.Messages, ChatTab> EventNewMessages;
    public Action<ChatServerHandler.ErrorType, ChatTab> EventMessageNotSent;

    protected bool _tryingToGetNewMessages = false;
    protected bool _chatUIVisible = false;

    protected float _lastMessageTime;

    protected ChatTab _chatTab;
    protected MonoBehaviour _owner;

    /// <summary>
    /// Defaults used until a subclass Init copies the table values over them.
    /// </summary>
    protected float _tryAgainTime = 3.0f;
    protected float _pingTime = 60.0f;
    
    protected StopWatch _serverIteractionTimer = new StopWatch();
    protected StopWatch _chatUIStateTimer = new StopWatch();

    public ChatRoomHandler()
    {}

    public ChatRoomHandler(ChatTab chatTab, MonoBehaviour owner)
    {
        _chatTab = chatTab;
        _owner = owner;
    }

    public virtual IEnumerator Init()
    {
        yield return null;
    }

    public virtual IEnumerator Init(string roomId, string chatToken)
    {
        yield return null;
    }

    virtual public void OnChatTabShow()
    {}

    virtual public void OnChatTabHide()
    {}

    public virtual IEnumerator SendChatMessage(string text) 
    {
        yield return null;
    }

    virtual protected IEnumerator TryJoinRoom() 
    {
        yield return null;
    }

    virtual protected IEnumerator GetNewChatMessages()
    {
        yield return null;
    }

    virtual protected void UpdateChatSession() 
    {}

    virtual public void Update() 
    {}

    /// <summary>
    /// Flood means the gap since the last send is below the table minimum. Example: minimum 3, last
    /// send 10, now 11 gives 1 &lt; 3, a flood. _lastMessageTime is then set to 0, so a check at 12
    /// sees 12 and passes. The check itself changes state, so calling it twice gives different
    /// answers.
    /// </summary>
    public bool IsFloodMessage()
    {
        float timeSinceLastMessage = Time.realtimeSinceStartup - _lastMessageTime; 

        if(timeSinceLastMessage < TBTable.Info.Constants.chatMinTimeBetweenMessages)
        {
            _lastMessageTime = 0;
            Debug.LogWarning("Chat Flood detected! Please wait " + TBTable.Info.Constants.chatMinTimeBetweenMessages + " seconds before send a new message.");

            return true;
        }

        return false;
    }

    protected bool IsOnCombat()
    {
        return LevelManager.IsOnBattle();
    }

    protected void UpdateChatMessages()
    {
        // The visible-tab poll is skipped for new users and during battle.
        if(CentralCache.newUser == false && IsOnCombat() == false)
        {
            if(_serverIteractionTimer.Running == false)
            {
                _serverIteractionTimer.Start();
            }
            
            // Example: polling time 5 means a fetch is started once the stopwatch reaches 5 s, and
            // the stopwatch restarts.
            if(_serverIteractionTimer.Duration >= CacheChat.Cacheroom[_chatTab].MessagePollingTime)
            {
                _serverIteractionTimer.Reset();
                _owner.StartCoroutine(GetNewChatMessages());
            }
        }
    }
}
