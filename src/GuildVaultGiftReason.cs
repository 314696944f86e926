/// <summary>
/// Gift reasons for the guild vault: Unknown at 0, then six numbered in-app reasons.
/// </summary>
public enum GuildVaultGiftReason {
	Unknown,
	Inapp1, 
	Inapp2, 
	Inapp3, 
	Inapp4, 
	Inapp5, 
	Inapp6, 
}
