/*
 * Pairs one enemy type with its icon bank, serializable by Unity.
 */
using System;

[Serializable]
public class EnemyIconBankMapping
{
    public EnemyCharType enemy;
    public SingleIconBank bank;
}
