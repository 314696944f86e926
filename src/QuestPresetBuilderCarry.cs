/*
 * Builds the carry-mode editor tree from the carry descriptor. It adds mob and ambush sets for the
 * first pass in blue and for the second pass in red, plus the mob guardians in blue. All five sets
 * share the descriptor's terrain container, and their numeric name prefixes order the first and
 * second passes.
 */
using UnityEngine;

public class QuestPresetBuilderCarry : QuestPresetBuilderSpecific
{
    public override void Setup(QuestPresetBuilder parent)
    {
        base.Setup(parent);

        // The cast throws if the loaded descriptor is not a carry descriptor. QuestPresetBuilder
        // adds this component only for the Carry mode.
        IngameModeCarryDescriptor descriptor = (IngameModeCarryDescriptor)Descriptor;


        GameObject child = Hierarchy.CreateChild(gameObject);
        QuestPresetBuilderMobs mobsScript = child.AddComponent<QuestPresetBuilderMobs>();
        mobsScript.Setup(this, descriptor.mobsFirstPass, descriptor.terrainDescriptorContainer, "Mobs 0: First Pass", Color.blue);

        child = Hierarchy.CreateChild(gameObject);
        mobsScript = child.AddComponent<QuestPresetBuilderMobs>();
        mobsScript.Setup(this, descriptor.mobsSecondPass, descriptor.terrainDescriptorContainer, "Mobs 1: Second Pass", Color.red);


        child = Hierarchy.CreateChild(gameObject);
        QuestPresetBuilderAmbushes ambushesScript = child.AddComponent<QuestPresetBuilderAmbushes>();
        ambushesScript.Setup(this, descriptor.ambushesFirstPass, descriptor.terrainDescriptorContainer, "Ambushes 0: First Pass", Color.blue);

        child = Hierarchy.CreateChild(gameObject);
        ambushesScript = child.AddComponent<QuestPresetBuilderAmbushes>();
        ambushesScript.Setup(this, descriptor.ambushesSecondPass, descriptor.terrainDescriptorContainer, "Ambushes 1: Second Pass", Color.red);


        child = Hierarchy.CreateChild(gameObject);
        mobsScript = child.AddComponent<QuestPresetBuilderMobs>();
        mobsScript.Setup(this, descriptor.mobGuardians, descriptor.terrainDescriptorContainer, "Mob Guardians", Color.blue);
    }
}
