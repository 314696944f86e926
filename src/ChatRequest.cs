/// <summary>
/// Base for chat-server requests. It holds the tab whose cached room a request affects and
/// classifies failures from the error details, which callers read through GetFailureReason.
/// Subclasses set _chatTab and override CreateWWWRequest, since the default posts an empty body to
/// the bare chat server URL.
/// </summary>
public class ChatRequest : SingleServerRequest {
  public enum ChatRequestFailureReason { Maintenance, SessionExpired, Unknown, NoFailure };

  protected ChatTab _chatTab = ChatTab.Invalid;
  private ChatRequestFailureReason _failureReason = ChatRequestFailureReason.NoFailure;

  public ChatRequest() : base() {}

  protected override WWWRequest CreateWWWRequest() {
    return new WWWPostRequest(GameInfo.ChatServerUrl + string.Empty, string.Empty);
  }

  public ChatRequestFailureReason GetFailureReason() {
    return _failureReason;
  }

  /// <summary>
  /// Codes are matched by substring, in the order 503, 643, 642, so details containing 503 take
  /// precedence. A 643 resets the room and marks it unavailable but leaves the reason Unknown. A
  /// 642 resets the room without marking it and reports SessionExpired. Rooms change only when a
  /// tab was set.
  /// </summary>
  protected override void ReactOnFailure(string details) {
    _failureReason = ChatRequestFailureReason.Unknown;
    if (!string.IsNullOrEmpty(details)) {
      if (details.Contains("503")) {
        FileLogger.Write("Chat 503 (Maintenance)");
        _failureReason = ChatRequestFailureReason.Maintenance;

        if (_chatTab != ChatTab.Invalid) {
          CacheChat.Cacheroom[_chatTab].Reset();
          CacheChat.Cacheroom[_chatTab].ServerUnavailable = true;
        }
      }
      else if (details.Contains("643")) {
        FileLogger.Write("Chat 643 (Invalid Signature)");

        if (_chatTab != ChatTab.Invalid) {
          CacheChat.Cacheroom[_chatTab].Reset();
          CacheChat.Cacheroom[_chatTab].ServerUnavailable = true;
        }
      }
      else if (details.Contains("642")) {
        FileLogger.Write("Chat 642 (Session Expired)");
        _failureReason = ChatRequestFailureReason.SessionExpired;

        if (_chatTab != ChatTab.Invalid) {
          CacheChat.Cacheroom[_chatTab].Reset();
        }
      }
      else {
        FileLogger.Write("Chat " + details);
      }
    }
    else {
      FileLogger.Write("Chat empty error details from server.");
    }
  }
}
