/*
 * Runs the public room, which must be joined before use. TryJoinRoom repeats a JoinChatRequest
 * until the shared cache reports connected, waiting between tries. Init, send, fetch and ping all
 * await it first. Three flags allow only one join, fetch and ping coroutine at a time; a duplicate
 * call ends at once. Update polls messages while the tab is visible. While it is hidden, it
 * fetches at each ping interval, or only pings during battle. When the server is marked
 * unavailable, it starts joining again.
 */
using System.Collections;
using UnityEngine;

public class ChatPublicRoomHandler : ChatRoomHandler
{
    /// <summary>
    /// Guard flags: true while the matching coroutine runs, so repeated starts, e.g. from Update
    /// every frame, return at once.
    /// </summary>
    private bool _tryingToJoinRoom = false;
    private bool _tryingToPing = false;

    public ChatPublicRoomHandler(ChatTab chatTab, MonoBehaviour owner) : base(chatTab, owner)
    {}

    override public IEnumerator Init()
    {
        CacheChat.Cacheroom[_chatTab].Reset();

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == false)
        {
            // This join runs before the timings below are assigned, so its retry waits use
            // _tryAgainTime as it stood before, 3 s from the base on a fresh handler.
            yield return _owner.StartCoroutine(TryJoinRoom());

            // The flags are forced back to false after the join; TryJoinRoom also clears its own
            // flag when it finishes.
            _tryingToPing = false;
            _tryingToGetNewMessages = false;
            _tryingToJoinRoom = false;
            _chatUIVisible = false;

            _lastMessageTime = Time.realtimeSinceStartup - TBTable.Info.Constants.chatMinTimeBetweenMessages;

            _tryAgainTime = TBTable.Info.Constants.chatTryJoinAgainTime;
            _pingTime = TBTable.Info.Constants.chatPingTime;
        }

        _chatUIStateTimer.Reset();
        _chatUIStateTimer.Start();
    }

    override protected IEnumerator TryJoinRoom()
    {
        // A caller that yields on this while another join is in progress continues at once,
        // possibly still disconnected, and then takes its own not-connected path.
        if(_tryingToJoinRoom == true  || CacheChat.Cacheroom[_chatTab].IsConnected() == true)
        {
            yield break;
        }

        _tryingToJoinRoom = true;

        // There is no retry limit: the loop ends only when the cache reports connected.
        while(CacheChat.Cacheroom[_chatTab].IsConnected() == false)
        {
            JoinChatRequest request = new JoinChatRequest(_chatTab);
            ChatRequestQueue.Instance.Add(request);
            yield return ChatRequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

            if(CacheChat.Cacheroom[_chatTab].IsConnected() == false)
            {
                // The delay applies only after a failed attempt, so a success continues with no
                // wait.
                yield return new WaitForSeconds(_tryAgainTime);
            }
        }

        // The first fetch after joining is started but not awaited, and the join flag is cleared
        // right after.
        _owner.StartCoroutine(GetNewChatMessages());

        _tryingToJoinRoom = false;
    }

    override public IEnumerator SendChatMessage(string text)
    {
        // Sending first makes sure the room is joined; an unjoined room ends in the Unknown error
        // below.
        yield return _owner.StartCoroutine(TryJoinRoom());

        bool isFloodMessage = IsFloodMessage();

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true && isFloodMessage == false)
        {
            SendChatMessageRequest request = new SendChatMessageRequest(text, _chatTab);
            ChatRequestQueue.Instance.Add(request);
            yield return ChatRequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

            if(request.WasSuccessful() == false)
            {
                if(EventMessageNotSent != null)
                {
                    EventMessageNotSent(ChatServerHandler.ErrorType.Unknown, _chatTab);
                }
            }
            else
            {
                _lastMessageTime = UnityEngine.Time.realtimeSinceStartup;

                _owner.StartCoroutine(GetNewChatMessages());

                _serverIteractionTimer.Reset();
            }
        }
        else if(EventMessageNotSent != null)
        { 
            if(isFloodMessage == true)
            {
                EventMessageNotSent(ChatServerHandler.ErrorType.Flood, _chatTab);
            }
            else
            {
                EventMessageNotSent(ChatServerHandler.ErrorType.Unknown, _chatTab);
            }
        }
    }

    override protected IEnumerator GetNewChatMessages()
    {
        if(_tryingToGetNewMessages == true)
        {
            yield break;
        }

        _tryingToGetNewMessages = true;

        // Awaiting the join inside the fetch lets timer-driven polls reconnect on their own.
        yield return _owner.StartCoroutine(TryJoinRoom());

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true)
        {
            GetChatMessagesRequest request = new GetChatMessagesRequest(_chatTab);
            ChatRequestQueue.Instance.Add(request);
            yield return ChatRequestQueue.Instance.StartCoroutine(request.WaitForCompletion());

            if(request.WasSuccessful() == true && request.HasMessages() == true && EventNewMessages != null)
            {
                EventNewMessages(request.Messages, _chatTab);
            }
        }

        _tryingToGetNewMessages = false;
    }

    override protected void UpdateChatSession() 
    {
        if(CentralCache.newUser == false)
        {
            if(_serverIteractionTimer.Running == false)
            {
                _serverIteractionTimer.Start();
            }
            
            if(_serverIteractionTimer.Duration >= _pingTime)
            {
                _serverIteractionTimer.Reset();
                
                // During battle only a ping is sent, so no messages are fetched while the tab is
                // hidden.
                if(IsOnCombat() == true)
                {
                    _owner.StartCoroutine(PingChatServer());
                }
                else
                {
                    _owner.StartCoroutine(GetNewChatMessages());
                }
            }
        }
    }

    private IEnumerator PingChatServer()
    {
        if(_tryingToPing == true)
        {
            yield break;
        }

        _tryingToPing = true;

        yield return _owner.StartCoroutine(TryJoinRoom());

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true)
        {
            // The ping is addressed by the RoomId stored in the cache by the join.
            ChatPingRequest request = new ChatPingRequest(CacheChat.Cacheroom[_chatTab].RoomId);
            ChatRequestQueue.Instance.Add(request);
            yield return ChatRequestQueue.Instance.StartCoroutine(request.WaitForCompletion());
        }
        
        _tryingToPing = false;
    }

    override public void OnChatTabShow()
    {
        _chatUIVisible = true;
        _serverIteractionTimer.Reset();

        // Coming back after more than the polling interval fetches at once.
        if(_chatUIStateTimer.Duration > CacheChat.Cacheroom[_chatTab].MessagePollingTime)
        {
            _owner.StartCoroutine(GetNewChatMessages());
        }

        _chatUIStateTimer.Reset();
        _chatUIStateTimer.Start();
    }

    override public void OnChatTabHide() 
    {
        _chatUIVisible = false;
        _serverIteractionTimer.Reset();

        // Hiding the tab after it was shown longer than the ping interval sends a ping right away.
        if(_chatUIStateTimer.Duration > _pingTime)
        {
            _owner.StartCoroutine(PingChatServer());
        }

        _chatUIStateTimer.Reset();
        _chatUIStateTimer.Start();
    }

    override public void Update()
    {
        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true)
        {
            if(_chatUIVisible == true)
            {
                UpdateChatMessages();
            }
            else
            {
                UpdateChatSession();
            }
        }
        else if(CentralCache.newUser == false  && CacheChat.Cacheroom[_chatTab].ServerUnavailable == true)
        {
            // Called every frame while the room is unavailable; the join flag keeps this to one
            // running join loop.
            _owner.StartCoroutine(TryJoinRoom());
        }
    }
}
