/*
 * Base component for builders under a QuestPresetBuilder. It exposes the builder's descriptor
 * asset and descriptor, both null until Setup gives it a parent. The static helpers draw gizmos: a
 * marker at the position, with one small sphere stacked above it per enemy specification.
 */
using UnityEngine;

public class QuestPresetBuilderSpecific : MonoBehaviour {
	public QuestPresetBuilder parent;

	public IngameModeDescriptor Descriptor {
		get { return parent != null ? parent.descriptorAsset.GetDescriptor() : null; }
	}

	public IngameModeDescriptorAsset DescriptorAsset {
		get { return parent != null ? parent.descriptorAsset : null; }
	}

	public virtual void Setup( QuestPresetBuilder parent )
	{
		this.parent = parent;
	}
}

public static class QuestPresetBuilderUtil {
	public static void DrawEnemyGroupGizmo( Vector3 position, EnemyGroup eg, Color color )
	{
		Gizmos.color = color;
		Gizmos.DrawSphere( position, 0.25f );
		for ( int i = 0 ; i < eg.enemySpecifications.Count ; i++ ) {
			// Sphere i sits 0.3 * (i + 1) + 0.15 units up, so at 0.45, 0.75, 1.05 and so on.
			Gizmos.DrawSphere( position + Vector3.up * ( (0.3f * ( i + 1 )) + 0.15f), 0.1f );
		}
	}

	public static void DrawAmbushGizmo( Vector3 position, AmbushDescriptor ad, Color color )
	{
		Gizmos.color = color;
		Gizmos.DrawCube( position, 0.4f * Vector3.one );
		for ( int i = 0 ; i < ad.enemyGroup.enemySpecifications.Count ; i++ ) {
			Gizmos.DrawSphere( position + Vector3.up * ( ( 0.3f * ( i + 1 ) ) + 0.15f ), 0.1f );
		}
	}
}
