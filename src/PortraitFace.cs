/// <summary>
/// Portrait face choices, implicitly numbered from Melee (0) to DeadCannoneer (7).
/// </summary>
public enum PortraitFace
{
    Melee,
    Healer,
    Cannoneer,
    CastleEnemy,
    DeadMelee,
    Herald,
    GameAssistant, //in tower
    DeadCannoneer,
}
