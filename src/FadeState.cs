/// <summary>
/// Lists the two fade directions plus a Finished state.
/// </summary>
public enum FadeState { FadeIn, FadeOut, Finished };
