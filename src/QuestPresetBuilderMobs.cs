/*
 * Mirrors a shared Mobs descriptor list as child objects, one QuestPresetBuilderMob per
 * descriptor. Setup stores the references and rebuilds every child from the list. Adding appends a
 * descriptor and its builder together, and NotifyDestroyed removes both, so the list and the
 * builders stay in step.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestPresetBuilderMobs : MonoBehaviour {
	public QuestPresetBuilderSpecific parent;
	private Mobs mobs;
	private TerrainDescriptorContainer terrainDescriptorContainer;
	/// <summary>
	/// This counter only names the children. It restarts on rebuild and is not lowered on removal,
	/// so names can skip numbers.
	/// </summary>
	private int counter;

	public Color gizmoColor;
	private List<QuestPresetBuilderMob> mobBuilders = new List<QuestPresetBuilderMob>();

	public void Setup( QuestPresetBuilderSpecific parent, Mobs mobs, TerrainDescriptorContainer terrainDescriptorContainer, string setName, Color gizmoColor )
	{
		this.parent = parent;
		this.mobs = mobs;
		this.terrainDescriptorContainer = terrainDescriptorContainer;
		this.gizmoColor = gizmoColor;
		gameObject.name = setName;

		RebuildMobs();
	}


	public void CreateDescriptorAndAddMob()
	{
		var eg = new EnemyGroup();
		// A new mob starts at x 0 with a fresh enemy group.
		var md = new MobDescriptor( 0, eg );
		mobs.descriptors.Add( md );

		CreateAndAddMobBuilder( md );
	}


	private void RebuildMobs()
	{
		Hierarchy.Infanticide( transform );
		mobBuilders.Clear();
		counter = 0;

		for ( int i = 0 ; i < mobs.descriptors.Count ; i++ ) {
			CreateAndAddMobBuilder( mobs.descriptors[ i ] );
		}
	}

	private void CreateAndAddMobBuilder( MobDescriptor md )
	{
		var go = Hierarchy.CreateChild( gameObject, "Mob " + counter.ToString( "000" ) );
		var mob = go.AddComponent<QuestPresetBuilderMob>();

		mob.Setup( this, md, terrainDescriptorContainer.descriptor );
		mobBuilders.Add( mob );

		counter++;
	}

	public void NotifyDestroyed( QuestPresetBuilderMob mob )
	{
		mobs.descriptors.Remove( mob.mobDescriptor );
		mobBuilders.Remove( mob );
	}
}
