/*
 * Draws a sprite line between a target point and the player's group, turned toward the group, and
 * reports when the group arrives. Setup places, tints and shows it, then switches per-frame
 * updates on. Update keeps the line centred halfway between the two points, sizes it to their
 * distance and extends its UVs to match. Once the gap is 0.1 or less, updates stop and
 * EventTravelFinished fires. Hide stops the updates and hides the linked quest button.
 */
using System;
using UnityEngine;

public class WorldMapLineFeedback : MonoBehaviour
{
	public Transform _quadrantPosition;
	public Transform _anchor;
	public Transform _localTransform;
	public SimpleSprite _feedback;
	
	private float _originalSize;
	private bool _updateFeedback;
	private Vector3 _targetPosition;
	private PlayerGroupInMap _playerGroup;
	private WorldMapQuestButton _questUIRef;
	
	public Action EventTravelFinished;
	
	/// <summary>
	/// Hides first, then records the sprite's starting width as the unit length. The texture's V
	/// scale of 1/_originalSize lets the UV height in Update grow with the line's length.
	/// </summary>
	public void Awake()
	{
		this.Hide();
		this._originalSize = this._feedback.width;
		this._feedback.renderer.material.SetTextureScale("_MainTex", new Vector2(0.5f, 1f / this._originalSize));
	}
	
	public void Hide()
	{
		if (this._feedback != null)
		{
			this._feedback.renderer.enabled = false;
		}
		this._updateFeedback = false;
		if (this._questUIRef != null)
		{
			this._questUIRef.SetVisible(false);
			this._questUIRef = null;
		}
	}
	
	public void Setup(Vector3 position, PlayerGroupInMap playerGroup, float yOffset, float scaleFactor, Color color, WorldMapQuestButton questUI)
	{
		this._targetPosition = position;
		this._questUIRef = questUI;
		this._playerGroup = playerGroup;
		this._anchor.rotation = Camera.main.transform.rotation;
		Vector3 localPosition = this._localTransform.localPosition;
		localPosition.y = yOffset;
		this._localTransform.localPosition = localPosition;
		this._localTransform.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
		this.SetPosition(this._targetPosition);
		this._feedback.Color = new Color(color.r, color.g, color.b, 1f);
		this._feedback.renderer.enabled = true;
		Vector3 groupPosition = this._playerGroup.transform.position;
		// Atan2 of the x and z differences, converted from radians to degrees, gives the heading
		// from the target toward the group.
		float heading = Mathf.Atan2(groupPosition.x - this._targetPosition.x, groupPosition.z - this._targetPosition.z) * 57.29578f;
		this._feedback.transform.rotation = Quaternion.Euler(90f, heading, 0f);
		this._updateFeedback = true;
	}
	
	public void SetPosition(Vector3 position)
	{
		// Moves the anchor 50 units back toward the camera along its view direction.
		this._anchor.position = position + Camera.main.transform.rotation * Vector3.back * 50f;
	}
	
	public void Update()
	{
		if (this._updateFeedback)
		{
			float distance = Vector3.Distance(this._targetPosition, this._playerGroup.transform.position);
			this.SetPosition(Vector3.MoveTowards(this._targetPosition, this._playerGroup.transform.position, distance / 2f));
			this._feedback.SetSize(this._feedback.width, distance);
			// The UV height grows with the length. For example, width 2, original size 4 and
			// distance 8 give a ratio of 2 and a UV height of 4.
			float lengthRatio = distance / this._originalSize;
			Rect uvRect = this._feedback.GetUVs();
			float uvHeight = this._feedback.width * lengthRatio;
			uvRect.yMax = uvRect.yMin + uvHeight;
			this._feedback.SetUVs(uvRect);
			if (this._questUIRef != null)
			{
				this._questUIRef.SetTravelDuration(this._playerGroup.GetTravelDuration());
			}
			if (distance <= 0.1f)
			{
				this._updateFeedback = false;
				if (this.EventTravelFinished != null)
				{
					this.EventTravelFinished();
				}
			}
		}
	}
}
