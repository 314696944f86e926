/*
 * Shows and hides a camera-facing marker over a map position, optionally tied to a tile. The Setup
 * overloads position the marker, then tint and show its sprites, objects and quest button and
 * restart its animation. Update keeps it on the tile for a fixed time after setup. Hide turns
 * everything off and ends that follow-up.
 */
using UnityEngine;


public class WorldMapFeedback : MonoBehaviour
{
	public Transform 		_quadrantPosition;
	public Transform 		_anchor;
	public Transform 		_localTransform;
	public Animation 		_animation;
	public PackedSprite[] 	_feedback;
	public GameObject[] 	_feedbackGO;

	/// <summary>
	/// Tile the marker follows during the follow-up; set only by the tile overload of Setup.
	/// </summary>
	UpperTileInfo 			_parentTile;
	int 					_updatePositionTimer 	= 0;
	public WorldMapQuestButton _questUI;
	/// <summary>
	/// Id of the tile recorded at setup; SetPosition(UpperTileInfo) ignores any tile whose id
	/// differs.
	/// </summary>
	private string _tileId = string.Empty;

    public WorldMapQuestButton QuestUI
	{
		get { return _questUI; }
		set { _questUI = value; }
	}

	public void Awake()
	{
		Hide();
	}
	
	public void Hide()
	{
		if (_animation != null)
			_animation.Stop();

		foreach (PackedSprite p in _feedback) {
			if (p != null)
				p.renderer.enabled = false;
		}
		
		foreach (GameObject go in _feedbackGO) {
			if (go != null)
				go.renderer.enabled = false;
		}

		if (_questUI != null)
		{
			// Collapses the button to zero scale as well as hiding it; Setup only calls
			// SetVisible(true) and does not restore the scale.
			_questUI.transform.localScale = Vector3.zero;
			_questUI.SetVisible(false);
		}

		// Ends any running follow-up so Update stops moving a hidden marker.
		_updatePosTime = 0f;
		_feedbackInitialized = false;
	}
	
	public void Setup(UpperTileInfo parentTile, float yOffset, float scaleFactor, Color color)
	{
		// Without a render object there is no position to use, so the marker stays as it was.
		if (parentTile != null
			&& parentTile.renderObject != null)
		{
			_parentTile = parentTile;
			_tileId = parentTile.id;
			
			Setup(parentTile.renderObject.transform.position, yOffset, scaleFactor, color);
		}
	}
	
	public void Setup(Vector3 position, float yOffset, float scaleFactor, Color color)
	{
		// Turns the anchor to face the camera; SetPosition also relies on the camera rotation.
		_anchor.rotation = Camera.main.transform.rotation;

		Vector3 newPosition = _localTransform.localPosition;
		newPosition.y = yOffset;
		_localTransform.localPosition = newPosition;
		_localTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);

		SetPosition( position );
		
		foreach (PackedSprite p in _feedback) {
			p.Color = color;
			p.renderer.enabled = true;
		}
		
		foreach (GameObject go in _feedbackGO) {
			go.renderer.enabled = true;
		}

		if (_questUI != null)
		{
			_questUI.SetVisible(true);
		}
	
		if (_animation != null)
		{
			_animation.Stop();
			_animation.Play();
		}

		_feedbackInitialized = true;
	}

	public void SetPosition (UpperTileInfo parentTile)
	{
		if (parentTile != null 
			&& parentTile.renderObject != null
			&& parentTile.renderObject.enabled
			&& parentTile.id == _tileId)
		{
			SetPosition(parentTile.renderObject.transform.position);
		}
	}
	public void SetPosition( Vector3 position )
	{
		// Pushes the marker 50 units along the camera's back direction from the target point, so
		// it draws in front of the tile.
		_anchor.position = position + (Camera.main.transform.rotation * Vector3.back) * 50f;
	}
	
	float _updatePosTime = 0f;
	public float _updatePosDuration;
	bool _feedbackInitialized = false;

	public void Update()
	{
		if (_feedbackInitialized)
		{
			// For example, with _updatePosDuration at 2, the marker follows its tile for about two
			// seconds of frames and then stops until the next Setup.
			_updatePosTime += Time.deltaTime;
			if (_updatePosTime < _updatePosDuration)
			{
				SetPosition(_parentTile);
			}
			else
			{
				_updatePosTime = 0f;
				_feedbackInitialized = false;
			}
		}
	}
}
