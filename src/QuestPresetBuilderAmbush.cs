/*
 * Editor child that holds one ambush descriptor. It draws the ambush gizmo at the terrain spawn
 * point for the ambush's x, in the parent set's colour, so Setup must run before gizmos draw.
 */
using UnityEngine;

public class QuestPresetBuilderAmbush : MonoBehaviour
{
    public QuestPresetBuilderAmbushes parent;

    [HideInInspector]
    public AmbushDescriptor ambushDescriptor;
    [HideInInspector]
    public TerrainDescriptor terrainDescriptor;

    public void Setup(QuestPresetBuilderAmbushes parent, AmbushDescriptor ambushDescriptor, TerrainDescriptor terrainDescriptor)
    {
        this.parent = parent;
        this.ambushDescriptor = ambushDescriptor;
        this.terrainDescriptor = terrainDescriptor;
    }

    void OnDrawGizmos()
    {
        QuestPresetBuilderUtil.DrawAmbushGizmo(terrainDescriptor.GetSpawnPointAtX(ambushDescriptor.x), ambushDescriptor, parent.gizmoColor);
    }
}
