/*
 * Three restoration values read from the table: a time, a gold amount and a level.
 */
using System;

[Serializable]
public class SchemaTBTableHeroRestoration
{
    public float restorationTime;
    public int gold;
    public int level;    
}
