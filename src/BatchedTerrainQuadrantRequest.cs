/*
 * Loads a 3x3 block of terrain quadrants around a center point from the on-disk terrain cache, as
 * a coroutine-driven request that declares success after all nine lookups finish. Each neighbour's
 * center is offset by one whole diameter, so the nine quadrants tile edge to edge. Every quadrant
 * found is converted and stored under its quadrant coordinates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BatchedTerrainQuadrantRequest : ServerRequest
{
	int _centerX;
	int _centerY;
	int _radius;

	IntVector2 _centerQuadrantCoords;
	int _diameter;

	public Dictionary<IntVector2, CompleteQuadrant> _completeQuadrants;
	public Dictionary<IntVector2, LightQuadrant> _lightQuadrants;

	public BatchedTerrainQuadrantRequest(int centerX, int centerY, int radius, IntVector2 centerQuadrantCoords) {
		_centerX = centerX;
		_centerY = centerY;
		_radius = radius;

		_centerQuadrantCoords = centerQuadrantCoords;

		// Width of one quadrant including its center tile; radius 3 gives 3*2+1 = 7.
		_diameter = _radius * 2 + 1;
	}

	protected override IEnumerator ExecuteUsingServer(MonoBehaviour owner) {
		yield return owner.StartCoroutine(RetrieveEverythingFromCache(owner));

		DeclareSuccess();
	}

	private IEnumerator RetrieveEverythingFromCache(MonoBehaviour owner) {
		_completeQuadrants = new Dictionary<IntVector2, CompleteQuadrant>();
		_lightQuadrants = new Dictionary<IntVector2, LightQuadrant>();

		for (int y = -1; y <= 1; y++) {
			for (int x = -1; x <= 1; x++) {
				// Shifts by whole diameters so neighbours touch. With center 10 and diameter 7, x
				// = -1 gives 3 and x = 1 gives 17.
				int subQuadrantCenterX = _centerX + x * _diameter;
				int subQuadrantCenterY = _centerY + y * _diameter;

				// Bounds reach one tile past the radius, matching the radius + 1 passed to the
				// cache lookup below.
				int minX = subQuadrantCenterX - _radius - 1;
				int minY = subQuadrantCenterY - _radius - 1;

				int maxX = subQuadrantCenterX + _radius + 1;
				int maxY = subQuadrantCenterY + _radius + 1;

				Container<S3Quadrant> container = new Container<S3Quadrant>();
				yield return owner.StartCoroutine(TerrainDiskCache.Get(owner, subQuadrantCenterX, subQuadrantCenterY, _radius + 1, container));

				// A cache miss leaves this quadrant out of both dictionaries, so callers may get
				// fewer than nine entries.
				if (container.value != null) {
					IntVector2 quadrantCoords = new IntVector2(_centerQuadrantCoords.x + x, _centerQuadrantCoords.y + y);
					_completeQuadrants[quadrantCoords] = TerrainQuadrantRequest.ConvertS3QuadrantToCompleteQuadrant(container.value, minX, maxX, minY, maxY);
					// A null light quadrant is stored next to each complete one, so both
					// dictionaries hold the same keys.
					_lightQuadrants[quadrantCoords] = null;
				}
			}
		}
	}
	
	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.BatchedTerrainQuadrantRequest, 0);
	}
}
