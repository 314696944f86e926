/*
 * Editor child holding one mob descriptor. Its gizmo draws the mob's enemy group at the terrain
 * spawn point for the mob's x, in the parent set's colour, so Setup must run before gizmos draw.
 */
using UnityEngine;

public class QuestPresetBuilderMob : MonoBehaviour
{
    public QuestPresetBuilderMobs parent;

    [HideInInspector]
    public MobDescriptor mobDescriptor;
    [HideInInspector]
    public TerrainDescriptor terrainDescriptor;

    public void Setup(QuestPresetBuilderMobs parent, MobDescriptor mobDescriptor, TerrainDescriptor terrainDescriptor)
    {
        this.parent = parent;
        this.mobDescriptor = mobDescriptor;
        this.terrainDescriptor = terrainDescriptor;
    }

    void OnDrawGizmos()
    {
        QuestPresetBuilderUtil.DrawEnemyGroupGizmo(terrainDescriptor.GetSpawnPointAtX(mobDescriptor.x), mobDescriptor.enemyGroup, parent.gizmoColor);
    }
}
