/*
 * Reads and advances tutorial progress stored in the shared team record. tutorialState holds one
 * integer per track, written at index 0 for the main track and index 1 for the tavern track. A
 * track's state is the numeric value of the last completed step, so a step counts as done when the
 * state is at least its value, and the next step is the first value above it. Completing a step
 * updates the local state and queues a server request. The class also builds the fixed tutorial
 * battle team and records heroes recovered in the armory tutorial.
 */
using System;

public static class CacheTutorial
{
	private static CompleteTeamInfo Info 
	{
		get
		{
			return CentralCache.info;
		}
	}

	public static int[] GetStateValues()
	{
		// Returns a copy, so callers can't change the stored states through it.
		return Info.tutorialState.Clone() as int[];
	}
	public static int[] GetStateValues(int[] tutorialStates)
	{
		TutorialType[] tutTypes = Enum.GetValues(typeof(TutorialType)) as TutorialType[];
		// The result is sized to the number of TutorialType values, and entries past the input
		// stay 0. For example, input [4] with two tutorial types gives [4, 0].
		int[] retVal = new int[tutTypes.Length];
		for (int i = 0; i < tutorialStates.Length; i++)
		{
			retVal[i] = tutorialStates[i]; 
		}
		return retVal;
	}

	public static TutorialVersion GetTutorialVersion()
	{
		if (Info != null)
		{	
			return Info.tutorialVersion;
		}
		else
		{
			return TutorialVersion.Undefined;
		}
	}

    public static MainTutorialType GetNextMainTutorialToDo()
    {
        int currentState = GetTutorialState(TutorialType.Main);
        // Steps are taken in the order the AB test returns for this version, and the first one
        // above the stored state is picked. For example, state 3 with steps 1, 3, 5 gives 5. None
        // is returned once every step has been passed.
        foreach (MainTutorialType step in ABTestTutorial.GetTutorialSteps(Info.tutorialVersion))
        {
            if (currentState < (int)step)
            {
                return step;
            }
        }
        return MainTutorialType.None;
    }

	public static TavernTutorialType GetNextTavernTutorialToDo()
	{
		int currentState = GetTutorialState(TutorialType.Tavern);
		// Enum.GetValues returns the tavern steps sorted by numeric value, so the first one above
		// the state is the next step.
		foreach (TavernTutorialType step in System.Enum.GetValues(typeof(TavernTutorialType)))
		{
			if (currentState < (int)step)
			{
				return step;
			}
		}
		return TavernTutorialType.None;
	}


	// GENERIC METHODS

	public static int GetTutorialState( TutorialType type = TutorialType.Main )
	{
		return Info.tutorialState[(int)type];
	}

	public static MainTutorialType GetMainTutorialStateEnum()
	{
		return TutorialTypeFromMainTutorialState( GetTutorialState(TutorialType.Main) );
	}

	public static TavernTutorialType GetTavernTutorialStateEnum()
	{
		return TutorialTypeFromTavernTutorialState( GetTutorialState(TutorialType.Tavern) );
	}

    public static void SetTutorialCompleted( MainTutorialType tutorial )
    {
        // The state is overwritten rather than raised to the larger value, so completing an
        // earlier step moves progress back.
        Info.tutorialState[0] = TutorialStateFromTutorialType( tutorial );
        SendCompletedTutorialStep(TutorialType.Main);
    }
	
	public static void SetTutorialCompleted( TavernTutorialType tutorial )
	{
		Info.tutorialState[1] = TutorialStateFromTutorialType( tutorial );
		SendCompletedTutorialStep(TutorialType.Tavern);
	}

	public static bool IsTutorialCompleted( MainTutorialType tutorial )
	{
		return Info.tutorialState[0] >= TutorialStateFromTutorialType( tutorial );
	}

	public static bool IsTutorialCompleted(TavernTutorialType tutorial)
	{
		return Info.tutorialState[1] >= TutorialStateFromTutorialType(tutorial);
	}

	public static bool IsTutorialOver( TutorialType type = TutorialType.Main )
	{
        // A track is over once its End step counts as completed.
        return ( type == TutorialType.Main ? IsTutorialCompleted(MainTutorialType.End) : IsTutorialCompleted(TavernTutorialType.End) );
	}

	public static int TutorialStateFromTutorialType( MainTutorialType type )
	{
        return (int)type;
    }

	public static int TutorialStateFromTutorialType(TavernTutorialType type)
	{
		return (int)type;
	}

	public static MainTutorialType TutorialTypeFromMainTutorialState( int state )
	{
        return (MainTutorialType)state;
    }
	
	public static TavernTutorialType TutorialTypeFromTavernTutorialState(int state)
	{
		return (TavernTutorialType)state;
	}

	private static void SendCompletedTutorialStep(TutorialType type)
	{
        CompleteTutorialStepRequest request = new CompleteTutorialStepRequest(type);
		RequestQueue.Instance.Add(request);
	}

	
	// TEAM INFO FOR TUTORIAL BATTLE AND FIRST ARMORY

	public static TeamInformation GetTeamInformationForTutorial()
	{
        TeamInformation teamInfo = new TeamInformation();
          
        // One Melee hero, plus a Healer as mercenary, both set to full life on the returned
        // objects, with no pet. Both heroes must exist in the team record.
        teamInfo.chars = new CharInformation[1];
        teamInfo.chars[0] = CacheTeamInfo.GetCharInformationForHero(CharType.Melee);
        teamInfo.chars[0].lifePercentage = 1.0f;

        teamInfo.pet = null;

        teamInfo.mercenary = CacheTeamInfo.GetCharInformationForHero(CharType.Healer);
        teamInfo.mercenary.lifePercentage = 1.0f;
		
		return teamInfo;	
	}

	public static bool HasRecoveredHero(CharType hero)
	{
		return Info.herosRecovered.Contains(hero);
	}
	
	public static void NotifyRecoveredHero( CharType hero )
	{
		Info.herosRecovered.Add(hero);
	}
	
	public static bool NeedsToRecoverHeroInArmoryTutorial( CharType hero )
	{
		// Version A requires recovering Melee, Healer and Cannoneer; every other version requires
		// only Melee.
		if (Info.tutorialVersion == TutorialVersion.tutorialA)
			return (hero == CharType.Melee || hero == CharType.Healer || hero == CharType.Cannoneer);
        else if (Info.tutorialVersion == TutorialVersion.tutorialB)
			return (hero == CharType.Melee);
        else
            return (hero == CharType.Melee);
	}

    public static bool CanInitTutorialAtHomeCastle()
    {
        // Decided by the next pending main step. The first listed group allows starting, the two
        // quest-follow-up steps need a completed mission, and the battle and map steps or any
        // unlisted value refuse.
        MainTutorialType tutorialToDo = GetNextMainTutorialToDo();

        switch (tutorialToDo)
        {
            case MainTutorialType.PeaceTreaty:
            case MainTutorialType.HomeCastle1:
            case MainTutorialType.Armory:
            case MainTutorialType.HeraldBStart:
            case MainTutorialType.HomeCastle2:
            case MainTutorialType.Blacksmith:
            case MainTutorialType.Herald:
            case MainTutorialType.End:
                {
                    return true;
                }
            case MainTutorialType.FirstQuestDone:
            case MainTutorialType.HeraldBComplete:
                {
                    return CacheMission.HasMissionWithState(CacheMission.MissionState.Completed);
                }
            case MainTutorialType.None:
            case MainTutorialType.Battle:
            case MainTutorialType.Map1:
            case MainTutorialType.Map2:
            default:
                {
                    return false;
                }
        }
    }
}
