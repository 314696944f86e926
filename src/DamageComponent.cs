/// <summary>
/// Holds one element-tagged share of a hit, and CalculateDamage returns base times multiplier: base
/// 10 with multiplier 1.5 gives 15, and the multiplier defaults to 1.
/// </summary>
public class DamageComponent
    {
        public DamageElement element;
        public float baseDamage;
        public float damageMultiplier;
        
        public DamageComponent(DamageElement element, float baseDamage, float damageMultiplier = 1)
        {
            this.element = element;
            this.baseDamage = baseDamage;
            this.damageMultiplier = damageMultiplier;
        }

        public float CalculateDamage()
        {
            return baseDamage * damageMultiplier;
        }
    }
