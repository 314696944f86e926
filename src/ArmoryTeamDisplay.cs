/*
 * Extends the team display for the armory with one remove button per team slot, each routed to the
 * listener by slot index, plus red arrows and a feedback animation that draw attention to those
 * buttons. BlockInput stops removals and team switching until Init runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArmoryTeamDisplay : TeamDisplay {
    public UIButton[] xButtons;
    public GameObject[] _redArrows;
	public AnimationClip _feedbackAnimation;

	private bool _inputBlocked;

	protected override void Awake() {
		base.Awake();
		foreach (GameObject redArrow in _redArrows) {
			Hierarchy.EnsureGameObjectActivity (redArrow, false);
		}
		foreach (UIButton xButton in xButtons) {
			Hierarchy.EnsureGameObjectActivity (xButton, false);
		}
	}

	public void Init(CharControllerMenuContainer charControllerMenuContainer, CharType[] mainTeam, CharType[] defenseTeam, ArmoryTeamDisplayListener listener) 
	{
		base.Init(charControllerMenuContainer, mainTeam, defenseTeam, listener);

		_inputBlocked = false;

		// Handler names are built starting from 1, so the second button calls XButtonClicked2;
		// only three buttons map to existing handlers.
		int i = 1;
		foreach (UIButton xButton in xButtons) {
			xButton.scriptWithMethodToInvoke = this;
			xButton.methodToInvoke = "XButtonClicked" + i;
			++i;

			// AddClip needs an Animation component, so one is added when it is missing.
			if(xButton.animation == null) xButton.gameObject.AddComponent<Animation>();
			xButton.animation.AddClip(_feedbackAnimation, _feedbackAnimation.name);
		}

		Refresh ();
	}

	protected override void Refresh () {
		base.Refresh();
		
		// With one hero or fewer, every remove button hides, so the last hero cannot be removed;
		// slots holding NotPlayerType also hide theirs. The loop assumes at least three buttons
		// and three team slots.
		bool teamCountEquals1 = TeamCount <= 1;
		for (int i = 0; i < 3; ++i) {
			xButtons[i].gameObject.SetActiveRecursively (!teamCountEquals1 && (CurrentTeam[i] != CharType.NotPlayerType));
			xButtons[i].transform.localScale = Vector3.one;
		}
	}

	private void XButtonClicked1() 
	{
		if (!_inputBlocked && TeamCount > 1) (listener as ArmoryTeamDisplayListener).XButtonPressed(0);
	}
	private void XButtonClicked2() 
	{
		if (!_inputBlocked && TeamCount > 1) (listener as ArmoryTeamDisplayListener).XButtonPressed(1);
	}
	private void XButtonClicked3() 
	{
		if (!_inputBlocked && TeamCount > 1) (listener as ArmoryTeamDisplayListener).XButtonPressed(2);
	}

	public void BlockInput() 
	{
		_inputBlocked = true;
	}

	public void AnimateXButtons()  
	{
		int count = 0;
		foreach (UIButton xButton in xButtons) {
			if (xButton.gameObject.active) {
				// Arrows are taken in the order of active buttons, so an arrow lines up with its
				// button's slot only when every earlier button is active too.
				StartCoroutine(ShowHideArrow(_redArrows[count++]));
				xButton.animation.Play(_feedbackAnimation.name);
			}
		}
	}

	IEnumerator ShowHideArrow(GameObject arrow) 
	{
		arrow.SetActiveRecursively(true);
		yield return new WaitForSeconds(1.5f);
		arrow.SetActiveRecursively(false);
	}


	protected override void OnSelectMainTeam() 
	{
        if (!_inputBlocked) base.OnSelectMainTeam(); 
	}

	protected override void OnSelectDefenseTeam() 
	{
        if (!_inputBlocked) base.OnSelectDefenseTeam();
	}
}
