/*
 * Collects what is needed to resolve one hit: evasion and critical flags, element-tagged damage
 * components, and additive and multiplicative modifiers at a base stage and a final stage. Setup
 * sets both flags as decided and replaces the components with one neutral component.
 * CalculateFinalDamage sums the components and applies the modifiers. GetRandomElementFromDamage
 * picks among the elemental components.
 */
using System;
using System.Collections.Generic;

public class DamageInfos
    {

        public const float minimumDamage = 1;

        public bool critical;
        public bool criticalCalculated;

        public bool evasion;
        public bool evasionCalculated;

        public DamageComponent[] baseDamageComponents;
        public float baseDamageMultipliers;
        public float baseDamageBonus;

        public float finalDamageMultiplier;
        public float finalDamageBonus;

        public float criticalMultiplier;

        public DamageType damageType;

        public DamageInfos()
        {
            critical = false;
            criticalCalculated = false;
            evasion = false;
            evasionCalculated = false;

            baseDamageMultipliers = 1;
            baseDamageBonus = 0;

            finalDamageMultiplier = 1;
            finalDamageBonus = 0;

            criticalMultiplier = 1;
        }

        public void Setup(float damageDone, bool critical, bool evasion)
        {
            SetEvasion(evasion);
            SetCritical(critical);

            baseDamageComponents = new DamageComponent[]
            {
                new DamageComponent(DamageElement.Neutral, damageDone)
            };
        }

        public void SetEvasion(bool evasion)
        {
            this.evasion = evasion;
            evasionCalculated = true;
        }

        public void SetCritical(bool crit)
        {
            critical = crit;
            criticalCalculated = true;
        }

        public float CalculateFinalDamage()
        {
            if (evasion == true)
                return 0;

            float appliedFinalMultiplier = finalDamageMultiplier;

            if (critical == true)
            {
                // Adds to a local copy of the stored multiplier, so repeated calls give the same result.
                // With defaults, 1 + 1 = 2 doubles the damage.
                appliedFinalMultiplier += criticalMultiplier;
            }

            float baseDamage = 0;

            if (baseDamageComponents != null)
            {
                for (int i = 0; i < baseDamageComponents.Length; i++)
                {
                    baseDamage += baseDamageComponents[i].CalculateDamage();
                }
            }

            // Base modifiers apply first, then the final ones. For example, 10 damage with crit
            // and the defaults gives (10 × 1 + 0) × 2 + 0 = 20. Any hit that is not evaded deals
            // at least minimumDamage, even with no components. Only an evaded hit returns 0.
            return UnityEngine.Mathf.Max((baseDamage * baseDamageMultipliers + baseDamageBonus) * appliedFinalMultiplier + finalDamageBonus, minimumDamage);
        }

        public DamageElement GetRandomElementFromDamage()
        {
            List<DamageElement> availableElements = new List<DamageElement>();

            // Requires baseDamageComponents to be assigned, for example by Setup.
            foreach (DamageComponent damageComp in baseDamageComponents)
            {
                if (DamageElementExtension.IsElemental(damageComp.element))
                {
                    availableElements.Add(damageComp.element);
                }
            }

            if (availableElements.Count == 0)
            {
                return DamageElement.Neutral;
            }

            // The integer Range excludes its upper bound, so every collected entry can be picked.
            // An element that appears in several components is picked proportionally more often.
            return availableElements[UnityEngine.Random.Range(0, availableElements.Count)];
        }
    }
