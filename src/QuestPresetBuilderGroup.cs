/*
 * Editor child for one enemy group in a groups set. Its index sets both its name and where its
 * gizmo sits, and swaps are handed to the parent.
 */
using UnityEngine;

public class QuestPresetBuilderGroup : MonoBehaviour
{
    public QuestPresetBuilderGroups parent;

    [HideInInspector]
    public EnemyGroup enemyGroup;
    [HideInInspector]
    public TerrainDescriptor terrainDescriptor;
    public int index;

    public void Setup(QuestPresetBuilderGroups parent, EnemyGroup enemyGroup, TerrainDescriptor terrainDescriptor, int index)
    {
        this.parent = parent;
        this.enemyGroup = enemyGroup;
        this.terrainDescriptor = terrainDescriptor;

        SetIndex(index);
    }

    void OnDrawGizmos()
    {
        QuestPresetBuilderUtil.DrawEnemyGroupGizmo(GetGizmoLocation(), enemyGroup, parent.gizmoColor);
    }

    public Vector3 GetGizmoLocation()
    {
        // Groups are laid out in a row at height 5, 0.8 units apart, so index 3 draws at (2.4, 5,
        // 0).
        return new Vector3(index * 0.8f, 5f, 0f);
    }

    public void SwapWithPrevious()
    {
        // At index 0 this asks for a swap with -1, which the parent's bounds check ignores.
        parent.Swap(index - 1, index);
    }

    public void SwapWithNext()
    {
        parent.Swap(index, index + 1);
    }

    public void SetIndex(int index)
    {
        this.index = index;
        gameObject.name = "Group " + index.ToString("000");
    }
}
