/*
 * Holds inspector-filled tables mapping pet and character types to icon prefabs and selection
 * sounds. Instance returns the last awakened bank, or on first use searches the scene for a
 * GameObject named MenuPrefabBank. Each lookup returns the first matching entry, or null when none
 * matches.
 */
using UnityEngine;
using System;

public class MenuPrefabBank : MonoBehaviour {

	[System.Serializable]
	public class PetBonusIcons {
		public PetType type;
		public GameObject icon;
	}

    [System.Serializable]
    public class SkillIcon {
        public CharType type;
        public GameObject icon;
    }
	
	[System.Serializable]
	public class CharSelectionSound {
		public CharType type;
		public SoundData sound;
	}

    private static MenuPrefabBank instance;
    /// <summary>
    /// A successful find is cached; while no such object exists this returns null and searches
    /// again on the next access.
    /// </summary>
    public static MenuPrefabBank Instance {
        get { 
            if (instance == null) {
                GameObject pb = GameObject.Find("MenuPrefabBank");
                if (pb != null) {
                    instance = pb.GetComponent<MenuPrefabBank>();
                }
            }

            return instance; 
        }
    }

    public FeedbackLabel feedbackPrefab;
	public MenuPrefabBank.PetBonusIcons[] petBonusIcons;
    public MenuPrefabBank.SkillIcon[] _skillIcons;
	
	public MenuPrefabBank.CharSelectionSound[] _charSelectionSound;
	public MenuPrefabBank.CharSelectionSound[] _mercenarySelectionSound;

    void OnDestroy() {
        instance = null;
    }

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Returns the stored prefab itself, not a copy.
    /// </summary>
    public GameObject GetBonusIcon(PetType type) {
        MenuPrefabBank.PetBonusIcons icon = System.Array.Find(petBonusIcons, obj => obj.type == type);
        return  icon != null ? icon.icon : null;
    }

    public GameObject GetSkillIcon(CharType type) {
        MenuPrefabBank.SkillIcon icon = System.Array.Find(_skillIcons, obj => obj.type == type);
        // Unlike GetBonusIcon, this returns a new instance that the caller must place and later
        // destroy.
        return icon != null ? Instantiate(icon.icon) as GameObject : null;
    }

	public SoundData GetCharSelectionSound(CharType type) {
		MenuPrefabBank.CharSelectionSound sound = System.Array.Find(_charSelectionSound, obj => obj.type == type);
        return sound != null ? sound.sound : null;
	}
	
	/// <summary>
	/// Same lookup as GetCharSelectionSound, but in the mercenary table.
	/// </summary>
	public SoundData GetMercenarySelectionSound(CharType type) {
		MenuPrefabBank.CharSelectionSound sound = System.Array.Find(_mercenarySelectionSound, obj => obj.type == type);
        return sound != null ? sound.sound : null;
	}
}
