/*
 * Asset holding per-character progression entries; SetCharCount discards old entries, creating
 * fresh ones.
 */
using UnityEngine;

public class LevelProgression : ScriptableObject
{
	public CharLevelProgression[] chars;

	public void SetCharCount(int count)
	{
		chars = new CharLevelProgression[count];

		for (int i = 0; i < count; i++)
			chars[i] = new CharLevelProgression();
	}
}
