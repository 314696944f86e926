/*
 * Runs a chat room whose id and token are supplied by the caller, without any join step: Init
 * writes them into the CacheChat entry for this tab, and connection state is read back from that
 * entry. Sends and fetches are queued on ChatRequestQueue and awaited. Results go out through the
 * inherited EventNewMessages and EventMessageNotSent callbacks. Update polls at the room's polling
 * interval while the tab is visible, and at the ping interval while it is hidden.
 */
using System.Collections;

public class ChatPrivateRoomHandler : ChatRoomHandler
{
    public string _chatRoomToken = string.Empty;

    public ChatPrivateRoomHandler(ChatTab chatTab, UnityEngine.MonoBehaviour owner) : base(chatTab, owner)
    {}

    override public IEnumerator Init(string roomId, string chatToken)
    {
        // Reset runs before the new token and id are stored, so values from the previous room do
        // not mix with the new ones.
        CacheChat.Cacheroom[_chatTab].Reset();

        CacheChat.Cacheroom[_chatTab].ChatToken = chatToken;
        CacheChat.Cacheroom[_chatTab].RoomId = roomId; 

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == false)
        {
            _tryingToGetNewMessages = false;
            _chatUIVisible = false;

            // Backdates the last send by the minimum gap so the first message passes the flood
            // check. Example: gap 5 s, clock at 100 gives 95, and a send at 100 has a difference
            // of 5, which is not below 5.
            _lastMessageTime = UnityEngine.Time.realtimeSinceStartup - TBTable.Info.Constants.chatMinTimeBetweenMessages;

            _tryAgainTime = TBTable.Info.Constants.chatTryJoinAgainTime;
            _pingTime = TBTable.Info.Constants.chatPingTime;
        }

        // This stopwatch measures time since the last Init, show or hide; OnChatTabShow compares
        // it with the polling time.
        _chatUIStateTimer.Reset();
        _chatUIStateTimer.Start();

        yield return null;
    }

    override public IEnumerator SendChatMessage(string text)
    {
        // The flood check runs before the connection check, and when it flags a flood it also
        // zeroes the last send time.
        bool isFloodMessage = IsFloodMessage();

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true && isFloodMessage == false)
        {
            SendPrivateChatMessageRequest request = new SendPrivateChatMessageRequest(text, _chatTab);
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

                // A successful send triggers an immediate fetch so the new message appears without
                // waiting for the next poll.
                _owner.StartCoroutine(GetNewChatMessages());

                // Restarts the poll interval from this send.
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
        // Only one fetch runs at a time; a second call while one is pending returns at once and
        // the flag is cleared at the end.
        if(_tryingToGetNewMessages == true)
        {
            yield break;
        }

        _tryingToGetNewMessages = true;

        if(CacheChat.Cacheroom[_chatTab].IsConnected() == true)
        {
            GetPrivateChatMessagesRequest request = new GetPrivateChatMessagesRequest(_chatTab);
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
        // New users never poll while the tab is hidden.
        if(CentralCache.newUser == false)
        {
            if(_serverIteractionTimer.Running == false)
            {
                _serverIteractionTimer.Start();
            }
            
            if(_serverIteractionTimer.Duration >= _pingTime)
            {
                _serverIteractionTimer.Reset();
                // During battle a hidden private tab sends nothing; the interval still restarts.
                if(IsOnCombat() == false)
                {
                    _owner.StartCoroutine(GetNewChatMessages());
                }
            }
        }
    }

    override public void OnChatTabShow()
    {
        _chatUIVisible = true;
        _serverIteractionTimer.Reset();

        // If the tab was away longer than the polling interval, messages are fetched at once
        // instead of waiting for the timer.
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
        else if(CentralCache.newUser == false && CacheChat.Cacheroom[_chatTab].ServerUnavailable == true)
        {
        }
    }
}
