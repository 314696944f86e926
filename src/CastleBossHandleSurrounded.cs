/*
 * Gets the boss out of two kinds of trap. EvadeSurrounded (priority 5) fires when remembered
 * enemies stand on both sides; its Act uses the speed skill if ready and walks with input 1.
 * StageEnd (priority 7) starts a frenzy run when the boss comes within 2 units of the level's
 * StartX or EndX. That run lasts until FrenzyRunParams.Update has added more than 3 seconds of
 * frame time, and then the speed skill is interrupted.
 */
using UnityEngine;

public class CastleBossHandleSurrounded : StrategyStep
{
	private const float maxTimeSurrounded = 0.01f;
	private class FrenzyRunParams
	{
		public float timeUsingDirection = 0;

		public bool frenzyRun = false;
		public float maxTimeRunning = 3;

		/// <summary>
		/// Each call while frenzyRun is set adds the frame's deltaTime. Once the total passes
		/// maxTimeRunning, it clears the flag, resets the timer and interrupts the speed skill if
		/// the boss has one.
		/// </summary>
		public void Update(CharController controller)
		{
			if(frenzyRun)
			{
				timeUsingDirection += Time.deltaTime;
				if(timeUsingDirection > maxTimeRunning)
				{
					frenzyRun = false;
					timeUsingDirection = 0;
					CastleBossSpeedSkill speedSkill = controller.GetComponent<CastleBossSpeedSkill>();
					if(speedSkill != null)
					{
						speedSkill.Interrupt();
					}
				}
			}
		}
	}

	private FrenzyRunParams _surroundedParams;
	private FrenzyRunParams _stageEndParams;

	float _timeSurrounded = 0;
	private float distanceToReflect = 2;

	public CastleBossHandleSurrounded() : base()
	{
	}
	
	override public void Init()
	{
		if(_behavioursHolder == null)
		{
			var go = new GameObject("EvadeSurrounded");
			go.transform.parent = controller.transform;
			_behavioursHolder = go;
		}
		CreateEvadeSurroundedBehaviour(5);
		CreateStageEndBehaviour(7);
		base.Init();
	}

	bool DetectSurrounded()
	{
		//Surrounded
		if(controller.radar.EnemiesCount > 0)
		{
			var front = 0;
			var back = 0;
			
			foreach(CharController c in controller.radar.EnemiesMemory)
			{
				// An enemy at exactly the boss's X counts as behind.
				if(c.X > controller.X)
				{
					front++;
				}
				else
				{
					back++;
				}
			}
			
			// Example: two enemies in front and none behind gives false, while one on each side
			// gives true.
			if(front > 0 && back > 0)
			{
				return true;
			}
		}
		
		return false;
	}

	void CreateEvadeSurroundedBehaviour(int prior)
	{
		_surroundedParams = new FrenzyRunParams(); 
		_surroundedParams.frenzyRun = false;

		//First Step
		var newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "EvadeSurrounded", EvadeSurroundedThink, EvadeSurroundedAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossHandleSurrounded.EvadeSurrounded, newBehaviour );

	}

	bool EvadeSurroundedThink()
	{
		return DetectSurrounded();
	}
	
	void EvadeSurroundedAct()
	{
		if (controller.GetComponent<CastleBossSpeedSkill>().IsReady)
		{
			controller.GetComponent<CastleBossSpeedSkill>().Use();

		}

		controller.Walk(1, false, false);
	}

	//---------------------------------------
	void CreateStageEndBehaviour(int prior)
	{
		_stageEndParams = new FrenzyRunParams(); 
		_stageEndParams.frenzyRun = false;

		//First Step
		var newBehaviour = _behavioursHolder.AddComponent<GenericStep>().Setup(prior, controller, "StageEndRun", StageEndThink, StageEndAct);
		
		//Adding Step
		_steps.Add(EnumCaslteBossHandleSurrounded.StageEnd, newBehaviour );
	}

	bool StageEndThink()
	{

		// The timer update comes first, so a finished run clears before the edge check. The check
		// can set it again right away if the boss is still near an edge.
		_stageEndParams.Update(controller);

		LevelManager manager = LevelManager.GetInstance();

		if(manager != null && manager.modeDescriptor != null)
		{
			// Example: EndX 20 and boss at 18.5 gives 1.5 < 2, so the frenzy starts.
			if((Distance.X(controller.X,manager.modeDescriptor.EndX) < distanceToReflect) || 
			   (Distance.X(controller.X,manager.modeDescriptor.StartX) < distanceToReflect))
			{
				_stageEndParams.frenzyRun = true;
			}
		}

		return _stageEndParams.frenzyRun;
	}

	void StageEndAct()
	{
		LevelManager manager = LevelManager.GetInstance();

		if (controller.GetComponent<CastleBossSpeedSkill>().IsReady)
		{
			controller.GetComponent<CastleBossSpeedSkill>().Use();		
		}

		float dir = -1;
		// Chooses 1 when EndX is farther away than StartX, otherwise -1. Example: StartX 0, EndX
		// 20, boss at 1 gives 19 > 1, so dir is 1.
		if(Distance.X(controller.X, manager.modeDescriptor.EndX) > Distance.X(controller.X, manager.modeDescriptor.StartX))
		{
			dir = 1;
		}

		controller.Walk(dir, false, false);
	}
}
