using UnityEngine;

public class ElementalDamageFactorSet  {
	//the idea is to condense multiple DamageElementFactorPairs into a single set.
	//DamageElementFactorPairs are a combination of an element and a float scalar, which is used to apply bonuses in a final phase of damage calculation
	//a player with multiple such bonuses shouldn't apply each bonus separately, or those would compound
	//we want to add the bonuses together.
	//so, instead of having N bonuses boosting our elemental damage, we want one ElementalDamageFactorSet that contains all of their effects, so we can use them properly.
	
	public DamageElementFactorPair[] elementalFactors;
	
	public ElementalDamageFactorSet() {
		elementalFactors = new DamageElementFactorPair[0];
	}
	
	public ElementalDamageFactorSet Copy() {
		ElementalDamageFactorSet toRet = new ElementalDamageFactorSet();
		toRet.elementalFactors = new DamageElementFactorPair[elementalFactors.Length];
		for(int i=0;i<elementalFactors.Length;i++) {
			toRet.elementalFactors[i] = elementalFactors[i].Copy();
		}
		return toRet;
	}
	
	/// <summary>
	/// Compatible pairs sum their factors instead of adding a second entry. So two 0.2 bonuses
	/// become one 0.4 rather than compounding to 1.44. New pairs are stored as copies.
	/// </summary>
	public void AddElementalDamageFactor(DamageElementFactorPair newElementalDamageFactor) {
		int arrayLength = elementalFactors.Length;
		for(int i=0;i<arrayLength;i++) {
			if (elementalFactors[i].IsCompatibleWith(newElementalDamageFactor)) {
				elementalFactors[i].factor += newElementalDamageFactor.factor;
				return;
			}	
		}
		
		DamageElementFactorPair[] newElementalFactorArray = new DamageElementFactorPair[arrayLength+1];
		for(int i=0;i<arrayLength;i++) {
			newElementalFactorArray[i] = elementalFactors[i].Copy();
		}
		newElementalFactorArray[arrayLength] = newElementalDamageFactor.Copy();
		elementalFactors = newElementalFactorArray;
	}
	
	/// <summary>
	/// Adds range times factor on top of the existing range, so fire 10-20 with factor 0.2 adds
	/// 2-4. Elements with no range in the damage are skipped.
	/// </summary>
	public void ApplyBonusFactorsTo(DamageSet damage) {
		for(int i=0;i<elementalFactors.Length;i++) {
			DamageRange elementalDamageRange = damage.GetElementalRange(elementalFactors[i].element);
			if (elementalDamageRange !=null) {
				damage.AddDamageRange(elementalDamageRange * elementalFactors[i].factor	);
			}
			
		}
		
	} 
	
	/// <summary>
	/// s1 is copied first, so neither operand is modified.
	/// </summary>
	public static ElementalDamageFactorSet operator+(ElementalDamageFactorSet s1, ElementalDamageFactorSet s2) {
		ElementalDamageFactorSet toRet = s1.Copy();
		for(int i=0;i<s2.elementalFactors.Length;i++) {
			toRet.AddElementalDamageFactor(s2.elementalFactors[i]);
		}
		return toRet;
		
	}
	
}
