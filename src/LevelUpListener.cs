/*
 * Implementers receive a parameterless LevelUp callback; the interface passes no level data.
 */
using UnityEngine;

public interface LevelUpListener
{
	void LevelUp();
}
