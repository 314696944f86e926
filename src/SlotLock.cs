/*
 * A lock overlay for one warehouse slot group. SetButton wires its button by method name to a
 * callback and shows a gold price. Unlock plays the effect, animation and sound, then removes the
 * overlay.
 */
using System;
using UnityEngine;

public class SlotLock : MonoBehaviour
{
	public VisualEffect _effect;
	public UIButton _unlockButton;
	public CurrencyField _currencyField;
	public AudioClip _unlockClip;
	private AnimationState _animState;

	private void Awake()
	{
		this._effect.StopEmitting();
		this._effect.Stop();
		// The loop keeps only the last state in the animation component, which Unlock later plays.
		foreach (AnimationState current in base.animation)
		{
			this._animState = current;
		}
	}

	public void SetButton(MonoBehaviour scriptWithMethod, string methodCallback, int value)
	{
		this._unlockButton.scriptWithMethodToInvoke = scriptWithMethod;
		this._unlockButton.methodToInvoke = methodCallback;
		this._currencyField.SetupForCurrency(Currency.Gold, value);
	}

	public void Unlock()
	{
		this._effect.Play();
		base.animation.Play(this._animState.name);
		SoundManager.Instance.PlaySoundEffect(this._unlockClip, false);
		// Destruction waits 1.2 times the clip length so the animation can finish; a 0.5 s clip
		// gives 0.6 s.
		UnityEngine.Object.Destroy(base.gameObject, this._animState.length * 1.2f);
	}
}
