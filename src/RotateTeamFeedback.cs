using UnityEngine;

public class RotateTeamFeedback : MonoBehaviour
{
	TeamController team;
	public void Init(TeamController team)
	{
		this.team = team;	
	}
	// Use this for initialization
	void Start () 
	{
		// Self-destructs after 5 seconds whatever happens; no other cleanup is needed.
		Destroy(gameObject, 5);
		
		// Init must run before Start, since team is read here; the marker sits 0.3 above the
		// team's middle point.
		GUICamera.Instance.PositionHUDBasedOnWorldPosition(gameObject, team.GetMiddleTeamPositionOnTerrain() + (Vector3.up * 0.3f), false);	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
