/*
 * Holds serializable enemy spawn data. BarbarianGroup owns a list of BarbarianSpecification
 * entries. Each entry extends the base enemy specification with a passive skill name, a proc value
 * and a minimum active level.
 */
using System.Collections.Generic;

[System.Serializable]
public class BarbarianGroup
{
	public List<BarbarianSpecification> enemySpecifications;
	
	public BarbarianGroup ()
	{
		enemySpecifications = new List<BarbarianSpecification> ();
	}

	public List<Enemy> Spawn (float x)
	{
		return null;
	}
}

public class BarbarianSpecification : EnemySpecification
{
	public string passiveSkillName;
	public float passiveSkillProc;
	public int minLevelActive;
	
	public BarbarianSpecification() : base()
	{
		
	}
		
	/// <summary>
	/// Forwards type, level, x, direction and level weight to EnemySpecification and stores only
	/// the three passive-skill fields here.
	/// </summary>
	public BarbarianSpecification(EnemyCharType enemyType, int level, float x, int direction, float levelWeight, string passiveSkillName, float passiveSkillProc, int minLevelActive) : 
			base(enemyType, level, x, direction, levelWeight)
	{
		this.passiveSkillName = passiveSkillName;
		this.passiveSkillProc = passiveSkillProc;
		this.minLevelActive = minLevelActive;
		
	}
}
