/*
 * Shows the aiming visuals while a skill button is held: a radius sprite that follows the touch,
 * extra sprites and particles, and a glow on the button. OnPress turns them on only on the first
 * call after a release and moves the radius on every call. OnRelease turns them off. Outside PVP,
 * pressing also halves Time.timeScale and releasing sets it back to 1. Optimized graphics quality
 * uses _spriteRadiusOptimized in place of the full radius set.
 */
using UnityEngine;

public class SkillButtonFeedback : MonoBehaviour
{
	/// <summary>
	/// World-space clamp for the drawn radius, applied after the skill radius is multiplied by 10.
	/// </summary>
	private const float _minAreaRadius = 1.75f;

	private const float _maxAreaRadius = 4f;

	public PackedSprite _spriteRadiusOptimized;

	public PackedSprite _spriteRadius;

	public PackedSprite[] _spriteRadiusFx;

	public ParticleSystem _particle;

	public PackedSprite _spriteSkillButtonFx;

	private float _skillAreaRadius;

	private Vector3 _buttonPos;

	/// <summary>
	/// Makes the setup in OnPress run once per hold and makes repeated OnRelease calls harmless.
	/// </summary>
	private bool _buttonPressed;

	private Camera _uiCamera;

	private float _spriteRadiusWidth;

	/// <summary>
	/// Hides every visual so nothing shows until the first press.
	/// </summary>
	public void Awake()
	{
		_spriteRadiusOptimized.renderer.enabled = false;
		_spriteRadius.renderer.enabled = false;
		_spriteSkillButtonFx.renderer.enabled = false;
		PackedSprite[] spriteRadiusFx = _spriteRadiusFx;
		foreach (PackedSprite packedSprite in spriteRadiusFx)
		{
			packedSprite.renderer.enabled = false;
		}
		_particle.renderer.enabled = false;
	}

	/// <summary>
	/// _spriteRadiusWidth is the unscaled sprite width, used as the base when scaling to the skill
	/// radius.
	/// </summary>
	public void Init(Vector3 buttonPos, Camera uiCamera)
	{
		_uiCamera = uiCamera;
		_buttonPos = buttonPos;
		_spriteRadius.transform.position = _buttonPos;
		_spriteRadiusOptimized.transform.position = _buttonPos;
		_spriteRadiusWidth = _spriteRadius.width;
	}

	public void OnPress(TouchInfo touch, Color color, float skillAreaRadius)
	{
		if (!_buttonPressed)
		{
			_buttonPressed = true;
			// Example: a radius of 0.3 becomes 3; 0.1 becomes 1 and is raised to 1.75; 0.5 becomes
			// 5 and is capped at 4. With a sprite width of 2, a radius of 3 gives a scale of 1.5.
			_skillAreaRadius = Mathf.Max(skillAreaRadius * 10f, 1.75f);
			_skillAreaRadius = Mathf.Min(_skillAreaRadius, 4f);
			float scale = _skillAreaRadius / _spriteRadiusWidth;
			Vector3 localScale = new Vector3(scale, scale, scale);
			// OnRelease reads the same quality setting to decide which set to hide.
			if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Optimized)
			{
				_spriteRadiusOptimized.transform.localScale = localScale;
				_spriteRadiusOptimized.Color = color;
				_spriteRadiusOptimized.renderer.enabled = true;
			}
			else
			{
				_spriteRadius.transform.localScale = localScale;
				_spriteRadius.Color = color;
				_spriteRadius.renderer.enabled = true;
				PackedSprite[] spriteRadiusFx = _spriteRadiusFx;
				foreach (PackedSprite packedSprite in spriteRadiusFx)
				{
					packedSprite.Color = color;
					packedSprite.renderer.enabled = true;
				}
				_particle.startColor = color;
				_particle.renderer.enabled = true;
			}
			_spriteSkillButtonFx.Color = color;
			_spriteSkillButtonFx.renderer.enabled = true;
			if (LevelManager.GetInstance().modeDescriptor.mode != IngameMode.PVP)
			{
				Time.timeScale = 0.5f;
			}
		}
		if (_buttonPressed)
		{
			// Converts the touch from screen to world space with the UI camera and keeps the
			// button's z.
			Vector3 position = _uiCamera.ScreenToWorldPoint(touch.touchPosition);
			position.z = _buttonPos.z;
			if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Optimized)
			{
				_spriteRadiusOptimized.transform.position = position;
			}
			else
			{
				_spriteRadius.transform.position = position;
			}
		}
	}

	/// <summary>
	/// Only acts after a press, so it resets Time.timeScale only if the press changed it.
	/// </summary>
	public void OnRelease()
	{
		if (_buttonPressed)
		{
			_buttonPressed = false;
			if (GfxQualitySettings.Quality == GfxQualitySettings.GfxQuality.Optimized)
			{
				_spriteRadiusOptimized.renderer.enabled = false;
			}
			else
			{
				_spriteRadius.renderer.enabled = false;
				PackedSprite[] spriteRadiusFx = _spriteRadiusFx;
				foreach (PackedSprite packedSprite in spriteRadiusFx)
				{
					packedSprite.renderer.enabled = false;
				}
				_particle.renderer.enabled = false;
			}
			_spriteSkillButtonFx.renderer.enabled = false;
			if (LevelManager.GetInstance().modeDescriptor.mode != IngameMode.PVP)
			{
				Time.timeScale = 1f;
			}
		}
	}
}
