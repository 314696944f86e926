/// <summary>
/// Lists reasons a session can fall out of sync; Number equals the count (12).
/// </summary>
public enum DesyncErrorType
{
    RequestFailed,
    MapDimensionsChanged,
    LoginFailed,
    AppSuspended,
    InvalidPlayerId,
    PlayerUnderAttack,
    Timeout,
    InputIdle,
    InAppFailed,
    Maintenance,
    InvalidSignature,
    None,
    
    Number
}
