/*
 * Builds the defense-mode editor tree with one red set of enemy groups. The group builders lay
 * these out by index rather than by terrain position.
 */
using UnityEngine;

public class QuestPresetBuilderDefense : QuestPresetBuilderSpecific
{
    public override void Setup(QuestPresetBuilder parent)
    {
        base.Setup(parent);

        IngameModeDefenseDescriptor descriptor = (IngameModeDefenseDescriptor)Descriptor;

        GameObject child = Hierarchy.CreateChild(this.gameObject);
        QuestPresetBuilderGroups groupsScript = child.AddComponent<QuestPresetBuilderGroups>();
        groupsScript.Setup(this, descriptor.mobs, descriptor.terrainDescriptorContainer, "Groups", Color.red);
    }
}
