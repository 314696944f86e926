/*
 * A strategy is an action step that holds its own priority-ordered sub-steps and delegates to the
 * one it picks, so strategies can nest. EnumStrategyStep is a string-backed enumeration that
 * subclasses can extend. Wait is the always-applicable fallback step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class EnumStrategyStep
{
	protected EnumStrategyStep(String value)
	{
		Value = value;
	}
	public static readonly EnumStrategyStep None = new EnumStrategyStep("None"); 

	public override string ToString()
	{
		return Value;
	}

	public string Value
	{
		get; 
		private set;
	}
}

public class StrategyStep : ActionStep
{
	protected List<ActionStep> _strategyBehaviours;
	public GameObject _behavioursHolder;
	protected ActionStep currentStep;
	protected Dictionary<EnumStrategyStep, ActionStep> _steps;

	void Awake()
	{
		_steps = new Dictionary<EnumStrategyStep, ActionStep>();
	}

	public override void Act()
	{
		currentStep.Act();
	}

	public override bool Think()
	{
		// Same order as BehaviourList: highest priority first, with the winner remembered for Act
		// and Log.
		for (int i = _strategyBehaviours.Count - 1; i >= 0; i--)
		{
			if (_strategyBehaviours[i].Think())
			{
				currentStep = _strategyBehaviours[i];
				return true;
			}
		}
		return false;
	}

	public virtual void Init()
	{
		_strategyBehaviours = new List<ActionStep>();

		ActionStep[] acts = _behavioursHolder.GetComponents<ActionStep>();

		foreach (ActionStep act in acts)
		{
			// Sub-steps live on a separate holder object but act for this object's CharController.
			// Nested strategies are initialised recursively.
			act.controller = gameObject.GetComponent<CharController>();
			_strategyBehaviours.Add(act);

			if (act is StrategyStep)
			{
				(act as StrategyStep).Init();
			}
		}

		_strategyBehaviours.Sort(delegate(ActionStep b1, ActionStep b2)
			{ 
				return (b1.Priority).CompareTo(b2.Priority); 
			});
	}

	public override string Log()
	{
		if (currentStep != null)
			return base.Log() + ":" + currentStep.Log();
		return base.Log();
	}
}

public class Wait : ActionStep
{
	public override bool Think()
	{
		return true;
	}

	public override void Act()
	{
		if (controller.JustHit)
		{
			// Retreats away from the last hit direction unless the character is a Healer with a
			// MeleeAttackSkill. Otherwise it only faces its target.
			if (gameObject.GetComponent<MeleeAttackSkill>() == null || controller.CharType != CharType.Healer)
			{
				controller.Walk(-controller.lastHitDirection, false, false);
				return;
			}
		}
		if (controller.mind.Target != null)
		{
			controller.LookToMyTarget();
		}
	}
}
