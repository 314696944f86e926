/*
 * Holds the level-up effect prefabs and a rarity-to-effect table. GetEffect returns a new instance
 * of the first entry matching the rarity, or null if none matches. It leaves destruction of that
 * instance to the caller.
 */
using UnityEngine;
using System;

public class BlacksmithEffects : MonoBehaviour
{
    [Serializable]
    public class RarityVisualEffect
    {
        public ItemRarity _type;
        public VisualEffect _rarityEffect;
    }

    public GameObject _levelUpCard;
    public GameObject _levelUpButton;
    public RarityVisualEffect[] _rarityEffects;

    public GameObject LevelUpCard { get { return _levelUpCard; } }
    public GameObject LevelUpButton { get { return _levelUpButton; } }

    public VisualEffect GetEffect(ItemRarity type)
    {
        RarityVisualEffect rarityEffect = Array.Find<RarityVisualEffect>(_rarityEffects, obj => obj._type == type);
        if (rarityEffect != null)
            return Instantiate(rarityEffect._rarityEffect) as VisualEffect;
        return null;
    }
}
