/*
 * Registers this PVP castle prefab holder with PrefabBank on wake.
 */
using UnityEngine;

public class PrefabBankModePVPCastle : MonoBehaviour
{

    public PVPCastleRoot pvpCastleRootPrefab;

    void Awake()
    {
        PrefabBank.Instance.SetModePVPCastleBank(this);
    }
}
