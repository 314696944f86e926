/*
 * Callbacks for a team display: a hero button press by index, and a team change.
 */
using UnityEngine;

public interface TeamDisplayListener
{
	void HeroButtonPressed(int index);

	void ChangeTeam();
}
