/// <summary>
/// Holds the ordered main-tutorial step lists of two A/B variants and stores the player's assigned
/// variant as a string in local player prefs. GetLocallySavedTutorialVersion reads back what
/// SetLocallySavedTutorialVersion wrote by matching it against the enum names. GetTutorialSteps and
/// GetAnalyticsPrefix turn a variant into its step list or its tag.
/// </summary>
public static class ABTestTutorial
{
	private const string _tutorialVersionKeyName = "ABTestTutorialVersion";
	
	public static MainTutorialType[] TutorialASteps = 
	{
		MainTutorialType.Battle,
		MainTutorialType.PeaceTreaty,
		MainTutorialType.HomeCastle1,
		MainTutorialType.Armory,
		MainTutorialType.HomeCastle2,
		MainTutorialType.Map1,
		MainTutorialType.Map2,
		MainTutorialType.Blacksmith,
		MainTutorialType.Herald,
		MainTutorialType.End
	};
	
	public static MainTutorialType[] TutorialBSteps = 
	{
		MainTutorialType.Battle,
		MainTutorialType.HomeCastle1,
		MainTutorialType.Armory,
		MainTutorialType.HeraldBStart,
		MainTutorialType.HomeCastle2,
		MainTutorialType.Map2,
		MainTutorialType.FirstQuestDone,
		MainTutorialType.HeraldBComplete,
		MainTutorialType.End
	};

	public static MainTutorialType[] EmptyTutorialSteps = new MainTutorialType[0];
	
	public static MainTutorialType[] GetTutorialSteps(TutorialVersion tutorialVersion)
	{
		switch(tutorialVersion)
		{
			case TutorialVersion.tutorialA:
				return TutorialASteps;
			case TutorialVersion.tutorialB:
				return TutorialBSteps;
		}

		// Undefined or any other value gets an empty array, so a caller that loops over the steps
		// does nothing rather than meeting null.
		return EmptyTutorialSteps;
	}

	public static TutorialVersion GetLocallySavedTutorialVersion()
	{
		string version = ValteRixPlayerPrefs.GetString(_tutorialVersionKeyName);
		if(!string.IsNullOrEmpty(version))
		{
			if(version == TutorialVersion.tutorialA.ToString())
			{
				return TutorialVersion.tutorialA;
			}
			else if(version == TutorialVersion.tutorialB.ToString())
			{
				return TutorialVersion.tutorialB;										
			}
		}

		// A missing key, an empty string or any name other than the two variants, Undefined
		// included, all come back as Undefined.
		return TutorialVersion.Undefined;
	}
	
	public static void SetLocallySavedTutorialVersion(TutorialVersion tutorialVersion)
	{
		ValteRixPlayerPrefs.SetString(_tutorialVersionKeyName, tutorialVersion.ToString());
		
		ValteRixPlayerPrefs.Save();
	}

	public static string GetAnalyticsPrefix(TutorialVersion tutorialVersion)
	{
		switch(tutorialVersion)
		{
			case TutorialVersion.tutorialA:
				return "A_";
			case TutorialVersion.tutorialB:
				return "B_";
			default:
				return "TBF_";
		}
	}
}
