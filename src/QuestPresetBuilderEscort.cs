/*
 * Builds the escort-mode editor tree from the escort descriptor. It adds one red set for its mobs
 * and one red set for its ambushes, both placed on the descriptor's terrain container.
 */
using UnityEngine;

public class QuestPresetBuilderEscort : QuestPresetBuilderSpecific
{
    public override void Setup(QuestPresetBuilder parent)
    {
        base.Setup(parent);

        IngameModeEscortDescriptor descriptor = (IngameModeEscortDescriptor)Descriptor;

        GameObject child = Hierarchy.CreateChild(this.gameObject);
        QuestPresetBuilderMobs mobsScript = child.AddComponent<QuestPresetBuilderMobs>();
        mobsScript.Setup(this, descriptor.mobs, descriptor.terrainDescriptorContainer, "Mobs", Color.red);

        child = Hierarchy.CreateChild(this.gameObject);
        QuestPresetBuilderAmbushes ambushesScript = child.AddComponent<QuestPresetBuilderAmbushes>();
        ambushesScript.Setup(this, descriptor.ambushes, descriptor.terrainDescriptorContainer, "Ambushes", Color.red);
    }
}
