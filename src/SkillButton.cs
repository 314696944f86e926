/*
 * Runs one hero's skill button in the battle UI. Setup builds the icon and registers OnPress with
 * the UIButton. A press stores the touch id, and each later Update follows that touch through
 * ProcessInput. ProcessInput draws the aiming feedback, tints the predicted targets and, on
 * release, picks the target nearest in x and calls hero.UseSkill. Update also greys the icon while
 * the skill can't be used and sizes the black cooldown overlay. Tinted characters are kept in
 * _allTargets and _allOldTargets so they can be set back to white.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkillButton : MonoBehaviour
{
	/// <summary>
	/// Cooldown overlay anchored at the icon's bottom edge. Its height grows with the remaining
	/// cooldown, and it is zero-sized when the skill is ready or the button is disabled.
	/// </summary>
	public PackedSprite blackLayer;

	private Hero hero;

	private UIButton button;

	private PackedSprite symbol;

	public SkillButtonFeedback _skillButtonFeedback;

	private Vector2 size;

	/// <summary>
	/// Id of the touch that started on this button, or -1 when no touch is tracked. OnPress sets
	/// it; release, loss of the touch and RemoveFeedback clear it.
	/// </summary>
	private int touchId = -1;

	/// <summary>
	/// True while the grayscale shader replaces the icon's own shader, which savedShader holds
	/// until it is put back.
	/// </summary>
	private bool disabledMode;

	/// <summary>
	/// Last seen readiness. It starts true, so a skill that begins off cooldown spawns no ready
	/// effect; the effect only plays on a later change from not ready to ready.
	/// </summary>
	private bool skillReady;

	/// <summary>
	/// Targets predicted for the current touch position. _allOldTargets collects earlier
	/// predictions so their tint can be cleared once they drop out.
	/// </summary>
	private List<CharController> _allTargets;

	private List<CharController> _allOldTargets;

	private Shader savedShader;

	public Hero Hero
	{
		get
		{
			return hero;
		}
	}

	private void Awake()
	{
		button = GetComponent<UIButton>();
		disabledMode = false;
		skillReady = true;
		_allTargets = new List<CharController>();
		_allOldTargets = new List<CharController>();
	}

	/// <summary>
	/// Needs Awake to have run, because it uses button. The symbol's size becomes the button's
	/// size, and the direct Update call applies the cooldown or disabled look at once.
	/// </summary>
	public void Setup(Hero hero, CharType charType, SkillId skill)
	{
		this.hero = hero;
		symbol = UnityEngine.Object.Instantiate(GetSymbolPrefab(charType, skill)) as PackedSprite;
		symbol.gameObject.layer = 14;
		symbol.transform.parent = base.transform;
		symbol.transform.localPosition = Vector3.back * 0.1f;
		size = new Vector2(symbol.width, symbol.height);
		button.SetSize(symbol.width, symbol.height);
		button.scriptWithMethodToInvoke = this;
		button.methodToInvoke = "OnPress";
		button.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
		blackLayer.Anchor = SpriteRoot.ANCHOR_METHOD.BOTTOM_CENTER;
		blackLayer.SetSize(0f, 0f);
		// Puts the overlay's bottom-centre anchor on the icon's bottom edge. For example, a symbol
		// 1.2 high gives y -0.6. It sits at z -0.2, past the symbol's -0.1.
		blackLayer.transform.localPosition = new Vector3(0f, 0f - (symbol.height * 1f) / 2f, -0.2f);
		_skillButtonFeedback.Init(base.gameObject.transform.position, GUICamera.Instance.camera);
		Update();
	}

	/// <summary>
	/// Swaps the hero without rebuilding the icon. SkillButtonsFrame uses this to keep the
	/// mercenary button pointed at the team's current mercenary.
	/// </summary>
	public void SetHero(Hero hero)
	{
		this.hero = hero;
	}

	/// <summary>
	/// Checks less than CanUseSkill: only a live hero with a ready skill, and no buff or
	/// level-state checks.
	/// </summary>
	public bool CanUseSkillTarget()
	{
		return hero != null && !hero.IsDead() && hero.motionController.IsAnySkillReady();
	}

	public SkillController HeroSkillController
	{
		get
		{
			return (!(hero != null)) ? null : hero.motionController.HeroSkillController;
		}
	}

	/// <summary>
	/// Unlike HeroSkillController, this property and SkillNeedMainTarget expect hero to be set.
	/// </summary>
	public float SkillAreaRadius
	{
		get
		{
			return hero.motionController.HeroSkillController.GetAreaRadius;
		}
	}

	public bool SkillNeedMainTarget
	{
		get
		{
			return hero.motionController.HeroSkillController.GetNeedMainTarget;
		}
	}

	/// <summary>
	/// Claims a touch only when none is tracked, so a second finger can't take over. Aiming and
	/// release are handled later, in ProcessInput.
	/// </summary>
	private void OnPress()
	{
		if (!base.enabled || !CanUseSkillTarget())
		{
			return;
		}
		if (touchId < 0)
		{
			TouchInfo touchInfo = InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, base.gameObject);
			if (touchInfo != null)
			{
				touchId = touchInfo.id;
			}
		}
	}

	public bool CharUseSkill(Vector3 targetPos, CharController target)
	{
		return hero.UseSkill(targetPos, target);
	}

	private PackedSprite GetSymbolPrefab(CharType charType, SkillId skill)
	{
		PrefabBank instance = PrefabBank.Instance;
		return instance.GetSkillButtonPrefab(skill);
	}

	public Vector2 GetSize()
	{
		return size;
	}

	private void ProcessInput()
	{
		if (touchId >= 0)
		{
			TouchInfo touchInfo = InputInfo.Instance.TouchForId(touchId);
			// The tracked touch is gone: the feedback is dismissed and all tints reset without
			// using the skill.
			if (touchInfo == null)
			{
				_skillButtonFeedback.OnRelease();
				RestoreTint();
				touchId = -1;
				return;
			}
			// Release handling runs last, so on the final frame it whitens the targets this frame
			// just predicted.
			SkillLineFeedback(touchInfo);
			TintOnInputOver(touchInfo);
			OnInputRelease(touchInfo);
		}
	}

	/// <summary>
	/// Attack skills draw with the main-target colour and all others with the friendly colour.
	/// SkillButtonFeedback.OnPress scales and clamps the radius.
	/// </summary>
	private void SkillLineFeedback(TouchInfo touch)
	{
		if (HeroSkillController.IsAttackSkill())
		{
			_skillButtonFeedback.OnPress(touch, BattleColorPalette.mainTarget, SkillAreaRadius);
		}
		else
		{
			_skillButtonFeedback.OnPress(touch, BattleColorPalette.mainFriendlyTarget, SkillAreaRadius);
		}
	}

	/// <summary>
	/// Moves the previous prediction into _allOldTargets, where Update untints the ones no longer
	/// predicted. It then predicts targets at the touch's world position and tints each one with
	/// the colour PredictTargets returns.
	/// </summary>
	private void TintOnInputOver(TouchInfo touch)
	{
		if (_allTargets != null)
		{
			foreach (CharController target in _allTargets)
			{
				_allOldTargets.Add(target);
			}
		}
		Color c;
		_allTargets = HeroSkillController.MainSkill.PredictTargets(touch.TouchToWorldPosition, out c);
		if (_allTargets != null)
		{
			foreach (CharController target in _allTargets)
			{
				Tint(target, c);
			}
		}
	}

	private void OnInputRelease(TouchInfo touch)
	{
		// Either a release or a tap ends the aiming.
		if (touch.evt == POINTER_INFO.INPUT_EVENT.RELEASE || touch.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			_skillButtonFeedback.OnRelease();
			if (_allTargets != null)
			{
				foreach (CharController target in _allTargets)
				{
					Tint(target, Color.white);
				}
			}
			// If InputInfo reports this same touch over the button itself, no skill is used.
			if (InputInfo.Instance.TouchForObject(GUICamera.Instance.camera, base.gameObject) != touch)
			{
				CharController charController = TryToAssignTarget(touch.TouchToWorldPosition.x);
				// The skill fires only for the touch this button claimed and only while the hero
				// isn't mind-controlled. touchId is reset afterwards either way.
				if (touchId == touch.id && !hero.HasBuff(EffectType.MindControl))
				{
					hero.UseSkill(touch.TouchToWorldPosition, charController);
				}
			}
			touchId = -1;
		}
	}

	/// <summary>
	/// Returns null when there are no targets. Otherwise it returns the target whose X is closest
	/// to touchX by Distance.X. Only a strictly smaller distance replaces the current pick, so on a
	/// tie the earlier target in the list wins.
	/// </summary>
	private CharController TryToAssignTarget(float touchX)
	{
		CharController result = null;
		if (_allTargets != null && _allTargets.Count > 0)
		{
			if (_allTargets.Count == 1)
			{
				result = _allTargets[0];
			}
			else
			{
				result = _allTargets[0];
				float closestDistance = Distance.X(result.X, touchX);
				for (int i = 1; i < _allTargets.Count; i++)
				{
					float distance = Distance.X(_allTargets[i].X, touchX);
					if (closestDistance > distance)
					{
						closestDistance = distance;
						result = _allTargets[i];
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Whitens and empties both target lists.
	/// </summary>
	private void RestoreTint()
	{
		if (_allOldTargets != null)
		{
			foreach (CharController oldTarget in _allOldTargets)
			{
				Tint(oldTarget, Color.white);
			}
			_allOldTargets.Clear();
		}
		if (_allTargets != null)
		{
			foreach (CharController target in _allTargets)
			{
				Tint(target, Color.white);
			}
			_allTargets.Clear();
		}
	}

	/// <summary>
	/// Null entries are skipped.
	/// </summary>
	private void Tint(CharController controller, Color color)
	{
		if (controller == null)
		{
			return;
		}
		controller.modelContainer.ModelColor.TintOnSkill(color);
	}

	/// <summary>
	/// Gives mainTarget colour c1 and every other target c2. A null or empty array does nothing.
	/// </summary>
	private void TintOnTargets(CharController[] targets, CharController mainTarget, Color c1, Color c2)
	{
		if (targets == null || targets.Length == 0)
		{
			return;
		}
		foreach (CharController charController in targets)
		{
			if (charController == mainTarget)
			{
				charController.modelContainer.ModelColor.TintOnSkill(c1);
			}
			else
			{
				charController.modelContainer.ModelColor.TintOnSkill(c2);
			}
		}
	}

	/// <summary>
	/// Whitens and drops remembered targets that are not in the current prediction. Update calls
	/// this at the start of every frame.
	/// </summary>
	private void TryRemoveTintFromTargets()
	{
		for (int i = 0; i < _allOldTargets.Count; i++)
		{
			if (!_allTargets.Contains(_allOldTargets[i]))
			{
				Tint(_allOldTargets[i], Color.white);
				_allOldTargets.Remove(_allOldTargets[i]);
			}
		}
	}

	/// <summary>
	/// Stricter than CanUseSkillTarget: it also rules out Mind Control and Silence, and it needs
	/// the level to be RUNNING or in INTRO.
	/// </summary>
	private bool CanUseSkill()
	{
		return hero != null && !hero.IsDead() && !hero.HasBuff(EffectType.MindControl) && !hero.HasBuff(EffectType.Silence) && (LevelManager.GetInstance().state == IngameState.RUNNING || LevelManager.GetInstance().state == IngameState.INTRO);
	}

	private void Update()
	{
		TryRemoveTintFromTargets();
		if (CanUseSkill())
		{
			ProcessInput();
			if (disabledMode)
			{
				disabledMode = false;
				symbol.renderer.material.shader = savedShader;
			}
			float firstSkillCooldownPercentage = hero.motionController.HeroSkillController.GetFirstSkillCooldownPercentage();
			// Mathf.Lerp clamps t to 0..1, so the overlay height runs from 10% to 100% of 90% of
			// the icon height. For example, an icon 1.0 high at 0.5 gives 0.9 × 0.55 = 0.495.
			if (firstSkillCooldownPercentage != 0f)
			{
				float maxHeight = size.y * 0.9f;
				blackLayer.SetSize(size.x, maxHeight * Mathf.Lerp(0.1f, 1f, firstSkillCooldownPercentage));
			}
			bool ready = firstSkillCooldownPercentage == 0f;
			if (skillReady != ready)
			{
				// Only a change into the ready state clears the overlay and spawns the ready
				// effect on this button.
				if (ready)
				{
					blackLayer.SetSize(0f, 0f);
					SkillReadyFeedback skillReadyFeedback = UnityEngine.Object.Instantiate(PrefabBank.Instance.skillReadyFeedback) as SkillReadyFeedback;
					skillReadyFeedback.Init(this);
				}
				skillReady = ready;
			}
		}
		else if (!disabledMode)
		{
			// Runs once each time the skill becomes unusable. It saves the shader, swaps in the
			// grayscale shader from the loaded asset bundle, hides the overlay and dismisses any
			// aiming feedback. Setting skillReady to false lets the ready effect play again once
			// the skill is usable.
			disabledMode = true;
			savedShader = symbol.renderer.material.shader;
			symbol.renderer.material.shader = (AssetBundleManager.Instance.LoadedBundle.Load("Shader/GrayscaleShader") as Shader);
			symbol.renderer.material.SetFloat("_RampOffset", 0.2f);
			blackLayer.SetSize(0f, 0f);
			skillReady = false;
			_skillButtonFeedback.OnRelease();
		}
	}

	/// <summary>
	/// Disabling the component makes OnPress ignore presses and stops Unity calling Update. The
	/// direct Update call still runs one last refresh.
	/// </summary>
	public void RemoveFeedback()
	{
		RestoreTint();
		_skillButtonFeedback.OnRelease();
		base.enabled = false;
		touchId = -1;
		Update();
	}

	private void OnDrawGizmos()
	{
		// Editor-only aid: draws a line from the button to the tracked touch in world space.
		if (touchId >= 0 && (HeroSkillController.IsAttackSkill() || HeroSkillController.IsFriendlySkill()))
		{
			Gizmos.color = Color.blue;
			TouchInfo touchInfo = InputInfo.Instance.TouchForId(touchId);
			if (touchInfo != null)
			{
				Vector3 vector = GUICamera.Instance.camera.ScreenToWorldPoint(touchInfo.touchPosition);
				Gizmos.DrawLine(new Vector3(base.transform.position.x, base.transform.position.y, 0f), new Vector3(vector.x, vector.y, 0f));
			}
		}
	}
}
