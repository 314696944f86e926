/*
 * Picks the castle boss's top-level strategy. Init registers the fight, retreat and
 * build-up-defense sub-strategies plus an ultimate bombard step. Think yields while a hero skill
 * is in use, then advances the phase timer. It prefers the ultimate whenever the bombard skill is
 * ready and otherwise defers to the sub-strategy for the current _strategy. Act repeats the same
 * choice and records the chosen step's log name for Log. Attack and BuildUpDefense swap every
 * maxTime seconds.
 */
using UnityEngine;
using System;



public class CastleBossStrategySelector : StrategyStep
{
	public enum Strategies
	{
		BuildUpDefense,
		Attack,
		Retreat,
		Ultimate
	}
	
	
    public Strategies _strategy; 
	public float timer = 0;
    public float maxTime = 8.0f;
	
	string _currentName;

	public override void Init()
    {

        if (_behavioursHolder == null)
        {
            GameObject newBehavioursHolder = new GameObject("Strategy");

            // controller is filled from this object when it is unset, before the holder is
            // parented to it.
            if(controller == null)
            {
                controller = gameObject.GetComponent<CharController>();
            }

            newBehavioursHolder.transform.parent =
                controller.transform;

            _behavioursHolder = newBehavioursHolder;
        }
		
		
	
        _steps.Add(EnumCaslteBossStrategy.Attack, _behavioursHolder.AddComponent<CastleBossFight>().Create(3, controller));
        _steps.Add(EnumCaslteBossStrategy.RunAway, _behavioursHolder.AddComponent<CastleBossRetreat>().Create(4, controller));
        _steps.Add(EnumCaslteBossStrategy.BuildUpDefense, _behavioursHolder.AddComponent<CastleBossBuildUpDefenses>().Create(5, controller));
        CreateUltimateAttackBehaviour(10);
		
		base.Init();
    }
	
	public override string Log()
	{
		return base.Log() + ":" + _currentName;
	}

	public override bool Think()
    {
       
        
        // While the hero skill controller reports a skill in use, Think returns false and the
        // phase timer does not advance.
        if(controller.motionController.HeroSkillController.IsUsingSkill())
            return false;
        
        ChangePhaseByState(_strategy);
	
		if(UltimateThink())
		{
			return true;
		}		
		
		ActionStep prioritaryStep;
		
		if(_steps.TryGetValue(GetStrategieByEnum(_strategy), out prioritaryStep))
		{
			return prioritaryStep.Think();
		}
		return false;
    }

	public override void Act()
    {
		
		if(UltimateThink())
		{
			_currentName = "Ultimate";
			UltimateAct();
		}		
		else
		{
			ActionStep step;
			if(_steps.TryGetValue(GetStrategieByEnum(_strategy), out step))
			{
				_currentName = step.Log();
				step.Act();
				return;
			}
		}
    }

    EnumCaslteBossStrategy GetStrategieByEnum(Strategies s)
    {
        switch (s)
        {
            case Strategies.Attack: { return EnumCaslteBossStrategy.Attack; }
            case Strategies.BuildUpDefense: { return EnumCaslteBossStrategy.BuildUpDefense; }
            case Strategies.Retreat: { return EnumCaslteBossStrategy.RunAway; }
        }

        // Ultimate maps to null here; it is handled through UltimateThink instead of the _steps
        // lookup.
        return null;
    }

    void ChangePhaseByState(Strategies s)
    {
        switch (s)
        {
            case Strategies.Attack: { AggressiveChangePhase(); } break;
            case Strategies.BuildUpDefense: { BuildDefensesChangePhase(); } break;
            case Strategies.Retreat: { RetreatChangePhase(); } break;
            case Strategies.Ultimate: { UltimateChangePhase(); } break;
        }
    }

    void AggressiveChangePhase()
    {
        // The timer only counts while Think runs; with maxTime 8, the boss switches to
        // BuildUpDefense once more than 8 seconds have built up, and the timer resets to 0.
        timer += Time.deltaTime;
		
		if (timer > maxTime)
		{
			_strategy = Strategies.BuildUpDefense;
			timer = 0;
		}
    }

    void RetreatChangePhase()
    {
       
    }

    void BuildDefensesChangePhase() 
    {
        timer += Time.deltaTime;

        if (timer>maxTime)
        {
            _strategy = Strategies.Attack;
            timer = 0.0f;
        }
    }

    void UltimateChangePhase() 
    {

    }
	
	void CreateUltimateAttackBehaviour(int prior)
	{
		_steps.Add(
			EnumCaslteBossStrategy.Ultimate, 
			_behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "Ultimate", UltimateThink, UltimateAct)
			);
	}
	
	void UltimateAct()
	{
		SortRainMode();
		controller.gameObject.GetComponent<CastleBossBombardSkill>().Use();
	}
	
	void SortRainMode()
	{
		RainMode[] rainModes = (RainMode[])System.Enum.GetValues(typeof(RainMode));
		// Random.Range with int bounds excludes the max, so every RainMode value has an equal
		// chance.
		int count = UnityEngine.Random.Range(0, rainModes.Length);
		controller.gameObject.GetComponent<CastleBossBombardSkill>().rainMode = rainModes[count];
	}
	
	bool UltimateThink()
	{
		Targetable target = controller.mind.GetValidTarget();
	
		// The ultimate takes over whenever a valid target exists and the bombard skill is ready,
		// whatever the current strategy is.
		if(target != null && controller.gameObject.GetComponent<CastleBossBombardSkill>().IsReady)
		{
			return true;
		}
		return false;
	}
}
