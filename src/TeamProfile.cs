/*
 * Turns pacing measurements from the AI planner into team-level decisions. UpdateProfile reads the
 * threat level, recomputes the team configuration from the alive heroes' character types, and
 * swaps the formation toward protective or damage-first orders. The aggressor and movement
 * criteria pass through unchanged. The stored configuration then drives CanKite and the two lookup
 * tables at the end, so those always reflect the last UpdateProfile call. GetUpdateTime caches a
 * threat-based interval refreshed at most once per second, and the protected trigger and measure
 * fields tune every pacing query.
 */
using UnityEngine;
using System.Collections.Generic;// Require for use generic containers
using Game.AI;

public class TeamProfile
{
	protected Planner _planner;//! Pointer to the planner for adquiring data
	
	private PacingHelper _pacingHelper;//! Measure team actions
	
	/// <summary>
	/// Undefined until the first UpdateProfile call, and every later call overwrites it.
	/// </summary>
	private TeamConfiguration _teamConfiguration;//! TeamConfiguration enum

	/// <summary>
	/// Game time after which GetUpdateTime may recompute its value. It starts at 0, so the first
	/// call after time zero recomputes.
	/// </summary>
	private float _getTimeCounter;//! Updated time counter
	/// <summary>
	/// Cached result of GetUpdateTime, held between refreshes.
	/// </summary>
	private float _currentTime;//! Updated time measure	
	
	protected int _timeToCriteriaChange = 2;//! Base time to change criterias
	//
	// Constructor
	//
	public TeamProfile(Planner planner)
	{
		// The planner must be non-null because its Pacing helper is read on the next line.
		this._planner = planner;
		// Cached once here, and every Measure method below goes through this helper.
		this._pacingHelper = planner.Pacing;		
		this._teamConfiguration = TeamConfiguration.Undefined;
		
		// GetUpdateTime returns this only if it is asked before any refresh, that is, while
		// Time.time is still 0.
		this._currentTime = 1.0f;
	}

	//
	// Getters and setters
	//
	public Planner AIPlanner
	{
		get { return this._planner; }
	}
	
	public TeamConfiguration CurrentTeamConfiguration
	{
		get { return this._teamConfiguration; }
	}

	//
	// Update related methods
	//
	virtual public void UpdateProfile(TeamMovementBehaviour.AgressorsCriteria agressorCriteria,
	                                  TeamMovementBehaviour.MovementAttackCriteria movementCriteria,
	                                  TeamAssignFormation.Formations formation,
	                                  out TeamMovementBehaviour.AgressorsCriteria newAgressorCriteria, 
	                                  out TeamMovementBehaviour.MovementAttackCriteria newMovementCriteria,
	                                  out TeamAssignFormation.Formations newFormation)
	{
		// Threat alone picks the branch below, and tension and tempo are not read here.
		int threatMeasure = this.MeasureThreat();
		
		// Read the team configuration from the alive members
		this._teamConfiguration = ReadCurrentTeamConfiguration();
		
		// Protect the stronger characters in highly threatening situations
		if(threatMeasure > highEmergencyThreatTrigger)
		{
			// A lone survivor or an empty team keeps the formation exactly as it was passed in.
			if(_planner.GetAITeamController().GetAliveMembers().Count > 1)
			{
				// Armor-first and life-first swap with each other, DPS-first falls back to
				// life-first, and any other formation passes through. For example, a threat of 8
				// with HighestDPSFirst gives HighestLifeFirst.
				switch(formation)
				{
				case TeamAssignFormation.Formations.HighestArmorFirst:
					formation = TeamAssignFormation.Formations.HighestLifeFirst;
					break;
				case TeamAssignFormation.Formations.HighestLifeFirst:
					formation = TeamAssignFormation.Formations.HighestArmorFirst;
					break;
				case TeamAssignFormation.Formations.HighestDPSFirst:
					formation = TeamAssignFormation.Formations.HighestLifeFirst;
					break;					
				}
			}
		}
		else if (threatMeasure > highThreatTrigger)
		{
			// Threats from 5 to 7 land here. The mapping matches the emergency branch, so both
			// levels produce the same formation.
			if(_planner.GetAITeamController().GetAliveMembers().Count > 1)
			{
				switch(formation)
				{
				case TeamAssignFormation.Formations.HighestArmorFirst:
					formation = TeamAssignFormation.Formations.HighestLifeFirst;
					break;
				case TeamAssignFormation.Formations.HighestLifeFirst:
					formation = TeamAssignFormation.Formations.HighestArmorFirst;
					break;
				case TeamAssignFormation.Formations.HighestDPSFirst:
					formation = TeamAssignFormation.Formations.HighestLifeFirst;
					break;					
				}
			}
		}
		// Send the stronger characters to the back in low threatening situations
		else if(threatMeasure < lowThreatEmergencyTrigger)
		{
			// Only a threat of -7 or lower reaches this branch, and readings from -6 to 4 leave
			// the formation untouched.
			if(_planner.GetAITeamController().GetAliveMembers().Count > 1)
			{
				switch(formation)
				{
				// Armor-first and life-first both become DPS-first, while HighestDPSFirst and
				// other formations stay as they are. For example, a threat of -8 with
				// HighestLifeFirst gives HighestDPSFirst.
				case TeamAssignFormation.Formations.HighestArmorFirst:
					formation = TeamAssignFormation.Formations.HighestDPSFirst;
					break;
				case TeamAssignFormation.Formations.HighestLifeFirst:
					formation = TeamAssignFormation.Formations.HighestDPSFirst;
					break;
				}
			}
		}
		
		// Only the formation can differ from the inputs, and the two criteria are copied back as
		// received.
		newAgressorCriteria = agressorCriteria;
		newFormation = formation;
		newMovementCriteria = movementCriteria;
	}
	
	//!_____________________________________________________________________________________________________
	//! Calculate whether or not the team has to kite their agressors
	private bool CanKite()
	{	
		// Reads the configuration stored by the last UpdateProfile. The five listed configurations
		// refuse kiting, and every other value, Undefined included, allows it.
		if(this._teamConfiguration == TeamConfiguration.HM ||
			this._teamConfiguration == TeamConfiguration.M ||
			this._teamConfiguration == TeamConfiguration.MM ||
			this._teamConfiguration == TeamConfiguration.MMM ||
			this._teamConfiguration == TeamConfiguration.HMM)
		{
			return false;
		}
		return true;
	}
	
	//!_____________________________________________________________________________________________________
	//! Get variable time in relation to team status (Charge or emergency situations)
	public float GetUpdateTime()
	{
		// Recomputes at most once per second of game time, and calls in between return the cached
		// value. For example, a call at 5.2 s pushes the next refresh to 6.2 s.
		if(this._getTimeCounter < Time.time)
		{
			this._getTimeCounter = Time.time + 1;
			float time = (float)1;
			
			// Passes 3, 0, 2 and 3 in the positions where MeasureThreat passes its seconds window
			// and its high, medium and low values. The interval is therefore 1 plus this threat
			// reading.
			time += this._pacingHelper.MeasureLastNSecondsOfThreat(3, 0, 2, 3);
			
			this._currentTime = time;
		}
		
		
		return this._currentTime;
	}
	
	//!_____________________________________________________________________________________________________
	//! Read the team members and calc the team configuration
	private TeamConfiguration ReadCurrentTeamConfiguration()
	{
		// Encodes the team as a decimal mask. Hundreds count Archers, Summoners, Cannoneers and
		// Wizards, tens count Melee, Pikeman and Mounted, and ones count Healers. For example, an
		// Archer, a Pikeman and a Healer give 100 + 10 + 1 = 111.
		int currentMask = 0;			
		
		foreach(Hero hero in this._planner.GetAITeamController().GetAliveMembers())
		{
			// Only alive members are counted.
			currentMask += NumberDueTeamConfigurationForChar(hero.charType);
		}
		
		// Cast without a check, so the switches below match only when this sum equals one of the
		// enum's numeric values. An empty team gives 0, and ten or more heroes of one kind would
		// carry into the next digit.
		return (TeamConfiguration)currentMask;
	}
	
	//!_____________________________________________________________________________________________________
	//! Calc the team configuration mask
	private int NumberDueTeamConfigurationForChar(CharType t)
	{
		switch(t)
		{
		case CharType.Archer:
		case CharType.Summoner:
		case CharType.Cannoneer:
		case CharType.Wizard: return 100;
			
		case CharType.Melee:
		case CharType.Pikeman:
		case CharType.Mounted:
			return 10;
			
		case CharType.Healer:
			return 1;
		}
		
		// Character types outside these cases add nothing to the mask.
		return 0;
	}
				
	//!_____________________________________________________________________________________________________
	//! Measure the % of game interaction
	public int MeasureAction()
	{
		// Forwards the tempo window and thresholds below to the pacing helper. They are protected
		// fields, so derived profiles can retune them.
		return this._pacingHelper.MeasureLastNSecondsOfTempo(secondsToAnalizeTempo, tempoHighValue, tempoMediumValue, tempoLowValue);
	}
	
	//!_____________________________________________________________________________________________________
	//! Measure the currently felt tension
	public int MeasureTension()
	{
		// Same pattern as MeasureAction, using the tension window and thresholds.
		return this._pacingHelper.MeasureLastNSecondsOfTension(secondsToAnalizeTension, tensionHighValue, tensionMediumValue, tensionLowValue);
	}
	
	/// <summary>
	/// UpdateProfile compares this against the threat triggers. It uses a 4-second window with
	/// values 4, 2 and -3.
	/// </summary>
	public int MeasureThreat()
	{
		return this._pacingHelper.MeasureLastNSecondsOfThreat(secondsToAnalizeThread, threadHighValue, threadMediumValue, threadLowValue);
	}
	
	//!_____________________________________________________________________________________________________
	//! All the lower the value, the more aggressive
	protected int lowActionTrigger = -4;
	protected int lowActionEmergencyTrigger = -7;
	
	//!_____________________________________________________________________________________________________
	//! All the higher the value, the less aggressive	
	protected int highActionTrigger = 3;
	protected int highEmergencyActionTrigger = 7;
	
	//!_____________________________________________________________________________________________________
	//! All the lower the value, the more calm
	protected int lowThreatTrigger = -3;
	/// <summary>
	/// UpdateProfile tests only this low-threat value, with a strict less-than, so -7 and below
	/// count.
	/// </summary>
	protected int lowThreatEmergencyTrigger = -6;
	
	//!_____________________________________________________________________________________________________
	//! All the higher the value, the less calm	
	protected int highThreatTrigger = 4;
	/// <summary>
	/// UpdateProfile checks this before highThreatTrigger, so readings of 8 or more take the
	/// emergency branch.
	/// </summary>
	protected int highEmergencyThreatTrigger = 7;
	
	//!_____________________________________________________________________________________________________
	//! All the lower the value, the more chilled
	protected int lowTensionTrigger = -3;
	protected int lowTensionEmergencyTrigger = -6;
	
	//!_____________________________________________________________________________________________________
	//! All the higher the value, the less chilled	
	protected int highTensionTrigger = 4;
	protected int highEmergencyTensionTrigger = 7;

	//!_____________________________________________________________________________________________________
	// Tempo
	protected int tempoHighValue = 3;
	protected int tempoMediumValue = 1;
	protected int tempoLowValue = -3;

	//!_____________________________________________________________________________________________________
	// Tension
	protected int tensionHighValue = 3;
	protected int tensionMediumValue = 1;
	protected int tensionLowValue = -3;
	
	//!_____________________________________________________________________________________________________
	// Thread
	protected int threadHighValue = 4;
	/// <summary>
	/// MeasureThreat passes these as its high, medium and low values, while GetUpdateTime passes
	/// its own values instead.
	/// </summary>
	protected int threadMediumValue = 2;
	protected int threadLowValue = -3;
	
	//!_____________________________________________________________________________________________________
	// Seconds to analize especific measure
	protected int secondsToAnalizeThread = 4;
	protected int secondsToAnalizeTension = 4;
	protected int secondsToAnalizeTempo = 4;
	
	//!_____________________________________________________________________________________________________
	//! based on team configuration we calc attack criteria
	public TeamMovementBehaviour.AgressorsCriteria[] PossibleAttackCriteriasDueTeamConfiguration()
	{
		// Builds a new array on every call from the configuration stored by the last
		// UpdateProfile. Configurations without a case, Undefined included, return null, so
		// callers must handle that.
		TeamMovementBehaviour.AgressorsCriteria[] possibleCriteria = null;
			
		switch(this._teamConfiguration)
		{		
			case TeamConfiguration.HMM: 
				// attack agressive
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee, TeamMovementBehaviour.AgressorsCriteria.HighestDPS
				};
				break;

			// The percentage comments in this switch equal the values that
			// ChanceToKiteDueTeamConfiguration returns for the same configurations.
			case TeamConfiguration.HRM: 
				// 30% of chance to change
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee, TeamMovementBehaviour.AgressorsCriteria.HighestDPS, 
					TeamMovementBehaviour.AgressorsCriteria.AllRanged
				};
				break;
				
			case TeamConfiguration.HRR: 
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{
					TeamMovementBehaviour.AgressorsCriteria.AllRanged,
					TeamMovementBehaviour.AgressorsCriteria.HighestDPS, TeamMovementBehaviour.AgressorsCriteria.HighestRange
				};
				break;
				
			case TeamConfiguration.MMM: 
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS, 
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee, TeamMovementBehaviour.AgressorsCriteria.HighestDPS
				};
				break;
				
			case TeamConfiguration.MMR: 
				//20% chance to change
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS, 
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee, TeamMovementBehaviour.AgressorsCriteria.HighestDPS,
					TeamMovementBehaviour.AgressorsCriteria.HighestRange
				};
				break;
				
			case TeamConfiguration.RRM: 
				//40% chance to change
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS, 
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee, TeamMovementBehaviour.AgressorsCriteria.HighestDPS,
					TeamMovementBehaviour.AgressorsCriteria.HighestRange
				};
				break;
				
			case TeamConfiguration.RRR: 
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS, TeamMovementBehaviour.AgressorsCriteria.HighestDPS,
					TeamMovementBehaviour.AgressorsCriteria.HighestRange
				};
				break;
				
				
			case TeamConfiguration.HM://20%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.HighestDPS, 
					TeamMovementBehaviour.AgressorsCriteria.FirstMelee
				};
				break;
				
			// A single-entry array like this one leaves the caller only one criterion to pick.
			case TeamConfiguration.HR://80%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.HighestDPS
				};
				break;
				
			case TeamConfiguration.MM://10%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS
				};
				break;
				
			case TeamConfiguration.RR://70%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS
				};
				break;
				
			case TeamConfiguration.MR://50%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS, TeamMovementBehaviour.AgressorsCriteria.HighestRange
				};
				break;
				
			case TeamConfiguration.M:
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS
				};
				break;
				
			case TeamConfiguration.R://70%
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS
				};
				break;
				
			case TeamConfiguration.H:
				possibleCriteria = new TeamMovementBehaviour.AgressorsCriteria[] 
				{TeamMovementBehaviour.AgressorsCriteria.AllDPS
				};				
				break;
		}
		
		return possibleCriteria;
	}
	
	//!_____________________________________________________________________________________________________
	//! based on current team painting
	public float ChanceToKiteDueTeamConfiguration()
	{
		// Maps the stored configuration to a value from 0 to 1. For example, RRR gives 1 and MR
		// gives 0.5.
		switch(this._teamConfiguration)
		{		
		case TeamConfiguration.HMM:
			return 0f;
			
		case TeamConfiguration.HRM:
			return 0.3f;
			
		case TeamConfiguration.HRR:
			return 0.8f;
			
		case TeamConfiguration.MMM:
			return 0f;
			
		case TeamConfiguration.MMR:
			return 0.2f;
			
		case TeamConfiguration.RRM:
			return 0.4f;

		case TeamConfiguration.RRR:
			return 1f;

		case TeamConfiguration.HM://20%
			return 0.2f;
			
		case TeamConfiguration.HR://80%
			return 0.8f;
			
		case TeamConfiguration.MM://10%
			return 0.1f;
			
		case TeamConfiguration.RR://70%
			return 0.7f;
			
		case TeamConfiguration.MR://50%
			return 0.5f;
			
		case TeamConfiguration.M:
			return 0f;
			
		case TeamConfiguration.R://70%
			return 0.7f;
			
		case TeamConfiguration.H:
			return 0f;
		}
		
		// Undefined, and any mask without a case above, ends here with 0.
		return 0f;
	}
}
