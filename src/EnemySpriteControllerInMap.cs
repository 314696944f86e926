using UnityEngine;

// This class controls an enemy sprite by updating the current frame as needed.
// This class uses an EnemySpriteInMap object  to provide it with the current UVs and looking direction

public class EnemySpriteControllerInMap : MonoBehaviour {
	private Rect[] _frameUVs;
	private int _drawnFrame;
	private bool _drawnLookingRight;

	public EnemySpriteInMap _sprite;

	public void Init(Transform parent, Stage stage, EnemyInMapSpecification specs, Vector3 offset) {
		Hierarchy.Hang (parent, this);
		transform.localPosition = Vector3.zero;

		_frameUVs = MapPrefabBank.Instance.enemySpritesheetMapping.GetUVs(stage, specs.Enemy, specs.Tier, specs.Barbarian);

		// Exactly eight frames are expected. A mismatch is only logged, so UpdateFrame can later
		// index past the array and throw.
		if (_frameUVs.Length != 8) {
			Debug.LogError (stage.ToString () + specs.Enemy + " tier " + specs.Tier + " frameUVs = " + _frameUVs.Length +
				", constant = " + 8);
		}
		// The cached state matches the unflipped frame 0 drawn below, so UpdateFrame does no work
		// until the frame or direction changes.
		_drawnFrame = 0;
		_drawnLookingRight = false;
		Rect rect = _frameUVs[_drawnFrame];
		Vector2[] corners = RectUtil.GetCorners (rect, false);

		// An assigned sprite is reused; one is instantiated only when none is set.
		if (_sprite == null) {
			GameObject spriteGo = Object.Instantiate(MapPrefabBank.Instance.enemySpriteObj) as GameObject;
			_sprite = spriteGo.GetComponent<EnemySpriteInMap>();
		}
		_sprite.Init (this, stage, specs, offset, Vector3.back * 10f, corners);
		gameObject.transform.position = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Updates the frame of the sprite as well as the direction the sprite is looking.
	/// </summary>
	/// <param name="frameIndex">Determines the current frame.</param>
	/// <param name="lookingRight">If set to <c>true</c> then the enemy is looking to the right.</param>
	public void UpdateFrame(int frameIndex, bool lookingRight) {
		// frameIndex must lie within _frameUVs, normally 0-7.
		if (this._drawnFrame != frameIndex || this._drawnLookingRight != lookingRight) {
			this._drawnFrame = frameIndex;
			this._drawnLookingRight = lookingRight;
			Rect rect = _frameUVs[_drawnFrame];
			Vector2[] corners = RectUtil.GetCorners (rect, lookingRight);
			_sprite.SetUVs(corners);
			_sprite.UpdateLookingRight(lookingRight);
		}
	}
}
