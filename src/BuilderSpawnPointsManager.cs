/*
 * Singleton registry of builder spawn points, set in Awake and cleared in OnDestroy. It hands out
 * random points and tracks occupancy through each point's CurrentBuilder. Because the empty-point
 * query skips claimed points, two builders are not given the same point through it.
 */
using System;
using System.Linq;
using UnityEngine;

public class BuilderSpawnPointsManager : MonoBehaviour
{
	public BuilderSpawnPoint[] _spawnPoints;

	public static BuilderSpawnPointsManager Instance { get; private set; }

	public BuilderSpawnPoint GetRandomSpawnPoint()
	{
		int count = _spawnPoints.Length;
		int index = UnityEngine.Random.Range(0, count);
		return _spawnPoints[index];
	}

	public BuilderSpawnPoint GetEmptyRandomSpawnPoint(BuilderController builder)
	{
		// Releasing first lets the builder's own current point be picked again.
		RemoveBuilderFromSpawnPoint(builder);
		BuilderSpawnPoint[] emptySpawnPoints = _spawnPoints.Where((BuilderSpawnPoint arg) => arg.CurrentBuilder == null).ToArray();
		int count = emptySpawnPoints.Length;
		// At least one point must be free. With none, Range(0, 0) gives 0 and indexing the empty
		// array throws.
		int index = UnityEngine.Random.Range(0, count);
		BuilderSpawnPoint builderSpawnPoint = emptySpawnPoints[index];
		// Claims the point before returning it, so later queries treat it as taken.
		builderSpawnPoint.CurrentBuilder = builder;
		return builderSpawnPoint;
	}

	public void RemoveBuilderFromSpawnPoint(BuilderController builder)
	{
		// Only the first point held by this builder is released.
		BuilderSpawnPoint builderSpawnPoint = Array.Find(_spawnPoints, (BuilderSpawnPoint obj) => obj.CurrentBuilder == builder);
		if (builderSpawnPoint != null)
		{
			builderSpawnPoint.CurrentBuilder = null;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
