/*
 * Editor builder for one set of ambushes. It edits the Ambushes list passed to Setup and keeps one
 * named child builder per descriptor. Setup names the object and rebuilds all children. New
 * ambushes are added to the list and get a builder, and NotifyDestroyed removes an ambush from
 * both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestPresetBuilderAmbushes : MonoBehaviour
{
    public QuestPresetBuilderSpecific parent;

    private Ambushes ambushes;
    private TerrainDescriptorContainer terrainDescriptorContainer;

    private List<QuestPresetBuilderAmbush> ambushBuilders = new List<QuestPresetBuilderAmbush>();

    private int counter;

    public Color gizmoColor;

    public void Setup(QuestPresetBuilderSpecific parent, Ambushes ambushes, TerrainDescriptorContainer terrainDescriptorContainer, string setName, Color gizmoColor)
    {
        this.parent = parent;
        this.ambushes = ambushes;
        this.terrainDescriptorContainer = terrainDescriptorContainer;
        this.gizmoColor = gizmoColor;

        gameObject.name = setName;
        RebuildAmbushes();
    }

    public void CreateDescriptorAndAddAmbush()
    {
        EnemyGroup enemyGroup = new EnemyGroup();
        // New ambushes start at x 0 with an empty enemy group.
        AmbushDescriptor ambushDescriptor = new AmbushDescriptor(0f, enemyGroup, 1);
        ambushes.descriptors.Add(ambushDescriptor);
        CreateAndAddAmbushBuilder(ambushDescriptor);
    }

    void RebuildAmbushes()
    {
        Hierarchy.Infanticide(transform);
        ambushBuilders.Clear();

        counter = 0;
        for (int i = 0; i < ambushes.descriptors.Count; i++)
        {
            CreateAndAddAmbushBuilder(ambushes.descriptors[i]);
        }
    }

    void CreateAndAddAmbushBuilder(AmbushDescriptor ad)
    {
        // Children are named from the running counter: Ambush 000, Ambush 001 and so on. The
        // counter resets only on rebuild.
        GameObject newChild = Hierarchy.CreateChild(gameObject, "Ambush " + counter.ToString("000"));
            QuestPresetBuilderAmbush qpba = newChild.AddComponent<QuestPresetBuilderAmbush>();
            qpba.Setup(this, ad, terrainDescriptorContainer.descriptor);

        ambushBuilders.Add(qpba);
        counter++;
    }

    public void NotifyDestroyed(QuestPresetBuilderAmbush ambush)
    {
        ambushes.descriptors.Remove(ambush.ambushDescriptor);
        ambushBuilders.Remove(ambush);
    }
}
