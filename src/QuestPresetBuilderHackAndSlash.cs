/*
 * Builds the hack-and-slash editor tree from its descriptor. It adds one red set for the mobs and
 * one red set for the ambushes, both on the descriptor's terrain container.
 */
using UnityEngine;

public class QuestPresetBuilderHackAndSlash : QuestPresetBuilderSpecific
{
    public override void Setup(QuestPresetBuilder parent)
    {
        base.Setup(parent);

        IngameModeHackAndSlashDescriptor descriptor = (IngameModeHackAndSlashDescriptor)Descriptor;

        GameObject child = Hierarchy.CreateChild(gameObject);
        QuestPresetBuilderMobs mobsScript = child.AddComponent<QuestPresetBuilderMobs>();
        mobsScript.Setup(this, descriptor.mobs, descriptor.terrainDescriptorContainer, "Mobs", Color.red);


        child = Hierarchy.CreateChild(gameObject);
        QuestPresetBuilderAmbushes ambushesScript = child.AddComponent<QuestPresetBuilderAmbushes>();
        ambushesScript.Setup(this, descriptor.ambushes, descriptor.terrainDescriptorContainer, "Ambushes", Color.red);
    }
}
