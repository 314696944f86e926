/// <summary>
/// Reads hero training cost and time from the global TBTable.Info table, where entry 0 is level 1.
/// Levels above heroLevelCap give null. GetTimeInSeconds turns hours into seconds, so 1.5 hours
/// gives 5400, and returns -1 when no entry exists.
/// </summary>
public class SchemaTBTableTrainHero
{
    public float timeInHours;
    public int costInSilver;
    public int costInGold;

    public static SchemaTBTableTrainHero GetHeroTrainingValues(int level)
    {
        SchemaTBTableTrainHero trainingHero = null;
        if (level <= TBTable.Info.Constants.heroLevelCap)
        {
            trainingHero = TBTable.Info.TrainingHero[level -1];
        }
        return trainingHero;
    }
    public static int GetTimeInSeconds(int level){
        int seconds = - 1;
        SchemaTBTableTrainHero trainingHero = GetHeroTrainingValues(level);
        if(trainingHero != null){
            // The int cast drops any fraction of a second.
            seconds = (int) (trainingHero.timeInHours * 3600);
        }
        return seconds;
    }
}
