using UnityEngine;

/// <summary>
/// Holds the states the player's character moves through; each state gets enter, exit and a
/// per-frame update.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public abstract class State
	{
		public abstract void OnEnterState();

		public abstract void OnExitState();

		public abstract void Update();
	}
}
