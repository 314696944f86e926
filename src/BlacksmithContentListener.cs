/// <summary>
/// Receives the craft request once a blacksmith craft has succeeded.
/// </summary>
public interface BlacksmithContentListener {
    void CraftSuccessful(CraftRequest request);
}
