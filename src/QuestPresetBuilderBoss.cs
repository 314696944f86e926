/*
 * Builds the boss-mode editor tree. After the base setup, it casts the descriptor to the boss type
 * and adds one red mob set for its mobs.
 */
using UnityEngine;

public class QuestPresetBuilderBoss : QuestPresetBuilderSpecific
{
    public override void Setup(QuestPresetBuilder parent)
    {
        base.Setup(parent);

        IngameModeBossDescriptor descriptor = (IngameModeBossDescriptor)Descriptor;

        GameObject mobsss = Hierarchy.CreateChild(gameObject);
        QuestPresetBuilderMobs mobsss_build = mobsss.AddComponent<QuestPresetBuilderMobs>();
        mobsss_build.Setup(this, descriptor.mobs, descriptor.terrainDescriptorContainer, "Mobs", Color.red);
    }
}
