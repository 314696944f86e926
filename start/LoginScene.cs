// The login screen's parts of its scene (see GameHost): the account-conflict popup, hidden until the login finds the
// signed-in Play Services player on another account, with a panel for each of the two accounts (its texts, the
// linked and unlinked icons, its choose button) and the warning it asks before leaving an unlinked account.
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The text of the account-conflict popup's warning, as its prefab holds it: the player's name ({0}) and the game service's ({1}).</summary>
	private const string ConflictWarning = "Your account {0} is not linked to a game service. If you switch to {1}, you will leave {0} behind. Switch account?";

	private static void LoginParts(LoginScreenController controller)
	{
		AccountConflictPopup prefab = Assembled<AccountConflictPopup>("accountConflictPopup");
		prefab._warningPopup._popupDescription = ConflictWarning;
		foreach (AccountContent account in new[] { prefab._localAccount, prefab._remoteAccount })
			account._gameCenterIcon = Enumerable.Range(0, 4).Select(i => Part<PackedSprite>(account, "GameCenterIcon" + i, typeof(MeshRenderer))).ToArray();
		AccountConflictPopup popup = (AccountConflictPopup)UnityEngine.Object.Instantiate(prefab);
		popup.name = prefab.name;
		popup.transform.parent = controller.transform;
		popup.gameObject.SetActiveRecursively(false);
		controller._accountConflictPopup = popup;
	}
}
