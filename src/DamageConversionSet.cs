/*
 * Holds element conversions and moves part or all of a DamageSet's basic damage into those
 * elements. AddDamageConversion keeps one entry per compatible pair by summing factors, and
 * operator+ builds a combined set from a copy of the first operand.
 */
using UnityEngine;

public class DamageConversionSet  {
	//a set of DamageElementFactorPairs.
	//Used to represent any arbitrary set of things an attack converts into- such as normal fire damage converting to multihit.
	public DamageElementFactorPair[] conversions;
	
	public DamageConversionSet() {
		conversions = new DamageElementFactorPair[0];
	}
	
	public DamageConversionSet Copy() {
		DamageConversionSet toRet = new DamageConversionSet();
		toRet.conversions = new DamageElementFactorPair[conversions.Length];
		for(int i=0;i<conversions.Length;i++) {
			toRet.conversions[i] = conversions[i].Copy();
		}
		return toRet;
	}
	
	public void AddDamageConversion(DamageElementFactorPair newDamageConversion) {
		int arrayLength = conversions.Length;
		for(int i=0;i<arrayLength;i++) {
			// A compatible entry absorbs the new factor instead of being duplicated, so repeated
			// additions accumulate.
			if (conversions[i].IsCompatibleWith(newDamageConversion)) {
				conversions[i].factor += newDamageConversion.factor;
				return;
			}	
		}
		
		DamageElementFactorPair[] newConversionsArray = new DamageElementFactorPair[arrayLength+1];
		for(int i=0;i<arrayLength;i++) {
			newConversionsArray[i] = conversions[i].Copy();
		}
		newConversionsArray[arrayLength] = newDamageConversion.Copy();
		conversions = newConversionsArray;
	}
	
	public void ApplyConversionTo(DamageSet damage) {
		float totalConversionFactor = 0;
		for(int i=0;i<conversions.Length;i++) {
			totalConversionFactor += conversions[i].factor;
		}
		// A zero total factor leaves the damage untouched.
		if (totalConversionFactor==0) {
			return;	
		}
		// Example: factors 0.9 and 0.6 sum to 1.5, so all basic damage is removed and each gets
		// factor/1.5 (0.6 and 0.4); a single factor of 0.5 removes half and adds half back.
		float factorToConvert = Mathf.Min( 1, totalConversionFactor );
		float normalizationFactor = Mathf.Max( 1, totalConversionFactor );
		// The basic range is captured before removal so every converted share is scaled from the
		// original amount.
		DamageRange basicRangeCopy = damage.GetBasicRange();
		damage.RemoveDamageRange(basicRangeCopy*factorToConvert);
		for(int i=0;i<conversions.Length;i++) {
			DamageRange newDamageType = basicRangeCopy * (conversions[i].factor/normalizationFactor);
			newDamageType.element = conversions[i].element;
			damage.AddDamageRange(newDamageType);
		}
		
	}
	
	public static DamageConversionSet operator+(DamageConversionSet s1, DamageConversionSet s2) {
		DamageConversionSet toRet = s1.Copy();
		for(int i=0;i<s2.conversions.Length;i++) {
			toRet.AddDamageConversion(s2.conversions[i]);
		}
		return toRet;
	}
	
}
