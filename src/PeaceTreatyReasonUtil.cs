/// <summary>
/// Maps the reason strings "buy", "register" and "defeat" to enum values; any other string,
/// including null, gives Invalid.
/// </summary>
public class PeaceTreatyReasonUtil
{
    public static PeaceTreatyReason Parse(string s)
    {
        switch (s)
        {
            case "buy":
                return PeaceTreatyReason.Buy;
            case "register":
                return PeaceTreatyReason.Register;
            case "defeat":
                return PeaceTreatyReason.Defeat;
            default:
                return PeaceTreatyReason.Invalid;
        }
    }
}
