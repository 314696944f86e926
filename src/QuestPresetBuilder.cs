/*
 * Edit-mode tool that shows and rebuilds quest presets. Each Update compares the asset's
 * descriptor with the one last loaded. When they differ, it calls Hierarchy.Infanticide on its own
 * transform and adds a child holding the builder component for the descriptor's mode. Gizmos draw
 * the descriptor's terrain profile.
 */
using UnityEngine;

[ExecuteInEditMode]
public class QuestPresetBuilder : MonoBehaviour
{
    public IngameModeDescriptorAsset descriptorAsset;
    public IngameModeDescriptor Descriptor
    {
        get
        {
            if (this.descriptorAsset != null)
                return this.descriptorAsset.GetDescriptor();

            return null;
        }
    }
    private IngameModeDescriptor loadedDescriptor;

    public int tool;
    public float size = 50f;

    void OnDrawGizmos()
    {
        if (descriptorAsset == null)
            return;
        TerrainDescriptor terDesc = descriptorAsset.GetDescriptor().TerrainDescriptor;

        float[] ys = terDesc.ys;
        for (int i = 0; i < terDesc.BlockCount; i++)
        {
            // Terrain points sit 0.3 units apart from StartX, so block 2 with StartX 10 is drawn
            // at x 10.6. Each segment reads ys[i + 1], so ys must hold BlockCount + 1 heights.
            Gizmos.DrawSphere(new Vector3(terDesc.StartX + i * 0.3f, ys[i], 0), 0.04f);
            Gizmos.DrawLine(new Vector3(terDesc.StartX + i * 0.3f, ys[i], 0), new Vector3(terDesc.StartX + (i + 1) * 0.3f, ys[i + 1], 0));
        }

        Gizmos.DrawSphere(new Vector3(terDesc.StartX + terDesc.BlockCount * 0.3f, ys[terDesc.BlockCount], 0), 0.04f);
    }

    void Update()
    {
        if (descriptorAsset != null && descriptorAsset.GetDescriptor() != loadedDescriptor)
        {
            LoadDescriptor(descriptorAsset.GetDescriptor());
        }
    }

    void LoadDescriptor(IngameModeDescriptor descriptor)
    {
        print("LoadDescriptor " + descriptor);
        Hierarchy.Infanticide(this.transform);

        if (descriptor != null)
        {
            GameObject modeRoot = Hierarchy.CreateChild(gameObject, "Mode Builder: " + descriptor.mode);
            QuestPresetBuilderSpecific qpbs = null;

            // Modes without a case get an empty mode root and no builder.
            switch (descriptor.mode)
            {
                case IngameMode.HackAndSlash:
                    qpbs = modeRoot.AddComponent<QuestPresetBuilderHackAndSlash>();
                    break;

                case IngameMode.Carry:
                    qpbs = modeRoot.AddComponent<QuestPresetBuilderCarry>();
                    break;

                case IngameMode.Defense:
                    qpbs = modeRoot.AddComponent<QuestPresetBuilderDefense>();
                    break;

                case IngameMode.Escort:
                    qpbs = modeRoot.AddComponent<QuestPresetBuilderEscort>();
                    break;

                case IngameMode.Boss:
                    qpbs = modeRoot.AddComponent<QuestPresetBuilderBoss>();
                    break;
            }

            if (qpbs != null)
            {
                qpbs.Setup(this);
            }
        }
        
        // Stored even when null, so Update does not reload the same descriptor every frame.
        loadedDescriptor = descriptor;
    }

    public void ReloadDescriptor()
    {
        // Forces a rebuild from the descriptor already loaded, without asking the asset again.
        LoadDescriptor(loadedDescriptor);
    }
}
