using System.Linq;
using UnityEngine;

public class PrefabBankLevelProgression : MonoBehaviour {
    // This scripts provides an easy storage mechanism for enumerated data objects, for use
    // by all progression bars in all scenes without loading them from file over and over.

    #region Singleton management

    static PrefabBankLevelProgression instance;
    
    public static PrefabBankLevelProgression Instance
    {
        get { return instance; }
    }
    
    #endregion
    
    #region Lifecycle management
    
    void Awake()
    {
        // Keeps the first bank alive across scenes; later copies destroy themselves before
        // replacing it.
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        
        DontDestroyOnLoad(gameObject);
        instance = this;
    }
    
    void OnDestroy()
    {
        // Only the live instance clears the static, so destroying a duplicate leaves it in place.
        if (instance == this) {
            instance = null;
        }
    }
    #endregion
    
        /// <summary>
        /// Set on the persistent object, so every scene reads the same data.
        /// </summary>
        public LevelProgression levelProgressionPlayer;
        public LevelProgression levelProgressionEnemy;
}
