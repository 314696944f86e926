/*
 * Registers this pet type's prefab asset with PrefabBankChar.Instance on Awake and keeps the
 * object across scene loads.
 */
using UnityEngine;

public class PrefabBankPet : MonoBehaviour
{
    public PetType petType;
    public ResourcesAsset prefabAsset;

    private void Awake()
    {
        PrefabBankChar.Instance.SetPrefabBankPet(this);
        DontDestroyOnLoad(gameObject);
    }
}
