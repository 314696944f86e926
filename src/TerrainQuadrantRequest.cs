/*
 * Fetches a square block of terrain around a center tile through the terrain disk cache and
 * converts it into a complete quadrant. The constructor derives inclusive bounds from center and
 * radius, ExecuteUsingServer waits for the cache coroutine, and ProcessCached fills
 * completeQuadrant and clears lightQuadrant. The nested Response and ResponseTile types describe a
 * JSON shape of tiles, quests and castles.
 */
using HeavyDutyInspector;
using SchemaUtils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerrainQuadrantRequest : ServerRequest
{
	private int centerX;

	private int centerY;

	private int radius;

	private int minX;

	private int minY;

	private int maxX;

	private int maxY;

	public CompleteQuadrant completeQuadrant;

	public LightQuadrant lightQuadrant;

	public TerrainQuadrantRequest(int centerX, int centerY, int radius)
	{
		this.centerX = centerX;
		this.centerY = centerY;
		this.radius = radius;
		// Bounds are inclusive on both ends: center 10 with radius 2 gives 8 through 12, a span of
		// five tiles.
		minX = centerX - radius;
		minY = centerY - radius;
		maxX = centerX + radius;
		maxY = centerY + radius;
	}

	protected override IEnumerator ExecuteUsingServer(MonoBehaviour owner)
	{
		// The container carries the cached quadrant out of the coroutine, because an iterator
		// cannot return a value directly.
		Container<S3Quadrant> s3Quadrant = new Container<S3Quadrant>();
		yield return owner.StartCoroutine(TerrainDiskCache.Get(owner, centerX, centerY, radius, s3Quadrant));
		ProcessCached(s3Quadrant.value);
		DeclareSuccess();
	}

	protected void ProcessCached(S3Quadrant s3q)
	{
		completeQuadrant = ConvertS3QuadrantToCompleteQuadrant(s3q, minX, maxX, minY, maxY);
		lightQuadrant = null;
	}

	public static CompleteQuadrant ConvertS3QuadrantToCompleteQuadrant(S3Quadrant s3q, int minX, int maxX, int minY, int maxY)
	{
		// Width and height add one because both bounds are inclusive, so radius 2 gives a 5 by 5
		// quadrant.
		CompleteQuadrant completeQuadrant = new CompleteQuadrant(minX, minY, maxX - minX + 1, maxY - minY + 1);
		for (int i = minY; i <= maxY; i++)
		{
			for (int j = minX; j <= maxX; j++)
			{
				// Tiles are read from the S3 quadrant by offset from the quadrant's base and
				// stored row first, as terrain[y][x].
				int x = j - completeQuadrant.baseX;
				int y = i - completeQuadrant.baseY;
				completeQuadrant.terrain[y][x] = new CompleteTile(s3q.GetTerrainAtXY(x, y));
			}
		}
		return completeQuadrant;
	}

	protected override void ReactOnFailure(string details)
	{
		ReactOnFailure(details, GameRequests.TerrainQuadrantRequest);
	}

	public class Response
	{
		public ResponseTile[] tiles;

		public LightQuadrantRequest.Response.Quest[] quests;

		public LightQuadrantRequest.Response.Castle[] castles;

		public LightQuadrantRequest.Response LightData => new LightQuadrantRequest.Response
		{
			quests = quests,
			castles = castles
		};
	}

	public class ResponseTile
	{
		public int region;

		public int x;

		public int y;
	}
}
