/*
 * Holds references to a tutorial castle's gate parts and places its contents at world x 15 on
 * start.
 */
using UnityEngine;

public class TutorialCombatCastleRoot : MonoBehaviour
{
	public const float _xDisplacement = 15f;
	public HomeCastleGate _gate;
	public GateTargetable _gateTargetable;
	public Transform _contentsTransform;
	public ArcherPosition _cannoneerPosition;
	public bool _canOpenGate = false;

	void Start()
	{
		_contentsTransform.position = Vector3.right * _xDisplacement;
	}
}
