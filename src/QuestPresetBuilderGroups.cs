/*
 * Editor builder for one set of enemy groups. It edits the EnemyGroups list passed to Setup and
 * keeps a matching list of child builders whose indices equal their positions. Adding, removing
 * and swapping each update both lists together, so a builder's index keeps pointing at its own
 * descriptor.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestPresetBuilderGroups : MonoBehaviour
{
    public QuestPresetBuilderSpecific parent;

    private EnemyGroups groups;
    private TerrainDescriptorContainer terrainDescriptorContainer;

    private List<QuestPresetBuilderGroup> groupBuilders = new List<QuestPresetBuilderGroup>();

    private int counter;

    public Color gizmoColor;

    public void Setup(QuestPresetBuilderSpecific parent, EnemyGroups groups, TerrainDescriptorContainer terrainDescriptorContainer, string setName, Color gizmoColor)
    {
        this.parent = parent;
        this.groups = groups;
        this.terrainDescriptorContainer = terrainDescriptorContainer;
        this.gizmoColor = gizmoColor;

        gameObject.name = setName;
        RebuildGroups();
    }

    public void CreateDescriptorAndAddGroup()
    {
        EnemyGroup enemyGroup = new EnemyGroup();
        groups.descriptors.Add(enemyGroup);
        CreateAndAddGroupBuilder(enemyGroup);
    }

    public void RebuildGroups()
    {
        Hierarchy.Infanticide(this.transform);
        groupBuilders.Clear();

        counter = 0;
        for (int i = 0; i < groups.descriptors.Count; i++)
        {
            CreateAndAddGroupBuilder(groups.descriptors[i]);
        }
    }

    private void CreateAndAddGroupBuilder(EnemyGroup eg)
    {
        // The child's name comes from SetIndex inside Setup, so it matches the counter value
        // passed in.
        GameObject newChild = Hierarchy.CreateChild(gameObject);
            QuestPresetBuilderGroup qpbg = newChild.AddComponent<QuestPresetBuilderGroup>();
            qpbg.Setup(this, eg, terrainDescriptorContainer.descriptor, counter);
        
        groupBuilders.Add(qpbg);
        counter++;
    }

    public void NotifyDestroyed(QuestPresetBuilderGroup groupBuilder)
    {
        // Removes the group from both lists and renumbers the remaining builders.
        groups.descriptors.Remove(groupBuilder.enemyGroup);
        groupBuilders.Remove(groupBuilder);
        for (int i = 0; i < groupBuilders.Count; i++)
        {
            groupBuilders[i].SetIndex(i);
        }
        // Resetting the counter keeps the next added group's index equal to its list position.
        counter = groupBuilders.Count;
    }

    public void Swap(int a, int b)
    {
        // Only a's lower bound and b's upper bound are checked, since callers pass neighbouring
        // indices with a below b. For 5 groups, Swap(-1, 0) and Swap(4, 5) do nothing.
        if (a >= 0 && b < groupBuilders.Count)
        {
            // Descriptor order is swapped as well, so a reorder changes the data and not just the
            // view.
            EnemyGroup aGroup = groups.descriptors[a];
            EnemyGroup bGroup = groups.descriptors[b];
            groups.descriptors[a] = bGroup;
            groups.descriptors[b] = aGroup;

            QuestPresetBuilderGroup aBuilder = groupBuilders[a];
            QuestPresetBuilderGroup bBuilder = groupBuilders[b];
            groupBuilders[a] = bBuilder;
            bBuilder.SetIndex(a);
            groupBuilders[b] = aBuilder;
            aBuilder.SetIndex(b);
        }
    }
}
