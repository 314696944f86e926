/*
 * A pet's saved state plus static petshop values copied in by SetConsts.
 */
using UnityEngine;

public class SchemaPet
{
    
	public string _id;
	public PetType petType;

	public int level;
	public float xpRatio;

	public string petName;
	public float initialStat;
	public float statPerLvl;
	public int unlockAtLvl;
	public int gold;
	public int silver;
	public bool owned;
    public int petId;
    public ItemSet petSet;
	
	/// <summary>
	/// A null argument leaves every field unchanged; a null or empty pet name becomes an empty
	/// string, and the other values are copied as they are.
	/// </summary>
	public void SetConsts( SchemaTBTableBuilding.SchemaPetshop petConsts){
        if(petConsts != null) {
            petName = string.IsNullOrEmpty(petConsts.petName)? string.Empty : petConsts.petName;
            initialStat = petConsts.initialStat;
            statPerLvl = petConsts.statPerLvl;
            unlockAtLvl = petConsts.unlockAtLvl;
            gold = petConsts.gold;
            silver = petConsts.silver;
			petId = petConsts.petId;
			petSet = petConsts.set;
		}
	}
}
