/*
 * Loads occupation data for a 3x3 block of light quadrants with one GET and splits it into nine
 * per-quadrant responses. The query radius is widened to cover the whole block around the center.
 * After validation, each quest and castle is sorted into the quadrant whose span contains its
 * coordinates. Existing entries in the caller's dictionary are updated; missing ones are created
 * with bounds computed from the center. Execution is overridden here instead of inheriting from
 * SingleServerRequest, but follows the same pattern: GET, then process, then declare.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiscUtils;

public class BatchedLightQuadrantRequest : ServerRequest
{
	private int _centerX;
	private int _centerY;
	private int _radius;
	private IntVector2 _centerQuadrantCoords;
	private int _diameter;
	private int _bigRadius;

	public Dictionary<IntVector2, LightQuadrant> _lightQuadrants;

	public BatchedLightQuadrantRequest (Dictionary<IntVector2, LightQuadrant> lightQuadrants, int centerX, int centerY, int radius, IntVector2 centerQuadrantCoords) {
		_lightQuadrants = lightQuadrants;
		_centerX = centerX;
		_centerY = centerY;
		_radius = radius;
		_centerQuadrantCoords = centerQuadrantCoords;

		// With radius 10, each quadrant spans 21 cells and the block spans 63. The requested
		// radius is 21 + 10 + 1 = 32, one cell beyond the block's half-width of 31.
		_diameter = _radius * 2 + 1;
		_bigRadius = _diameter + _radius + 1;
	}

	protected override IEnumerator ExecuteUsingServer(MonoBehaviour owner) {
		WWWRequest request = CreateWWWRequest();
		yield return owner.StartCoroutine(request.Execute());
		String result = request.GetResult();
		// A null or empty body is a failure carrying the request's error. Success is declared only
		// after ProcessResponse has finished.
		if (result != null && result != string.Empty) {
			yield return owner.StartCoroutine(ProcessResponse(result));
			DeclareSuccess();
		} else {
			DeclareFailure(request.GetError());
		}
	}

    protected WWWRequest CreateWWWRequest ()
	{
		return new WWWGetRequest (GameInfo.ServerUrl + "/players/token/" + PlayerId.Token +
			"/terrainOccupation/x/" + _centerX + "/y/" + _centerY + "/radius/" + _bigRadius);
	}

    protected IEnumerator ProcessResponse(string jsonResponse) {
        var deserialization = new ThreadedJsonDeserialization<LightQuadrantRequest.Response>(jsonResponse);
        while (!deserialization.IsDone()) {
            yield return null;
        }
        var response = deserialization.GetResult();
		
		// A response that fails validation raises a RequestFailed desync and leaves the dictionary
		// untouched.
		if (LightQuadrantRequest.ValidateResponse(ref response)) {
			var subResponses = BreakResponseIntoSubresponses(response);
			int subQuadrantRadius = _radius + 1;
			foreach (var kv in subResponses) {
				if (_lightQuadrants.ContainsKey(kv.Key)) {
					_lightQuadrants[kv.Key].Update(kv.Value);
				} else {
					// Worked example with radius 10, center x 100, and a key one to the right of
					// the center quadrant. centerX is 121, minX is 121 - 11 = 110 and maxX is 132,
					// giving a width of 23. New quadrants therefore extend one cell past their own
					// 21-cell span on each side.
					int centerX = _centerX + (kv.Key.x - _centerQuadrantCoords.x) * _diameter;
					int centerY = _centerY + (kv.Key.y - _centerQuadrantCoords.y) * _diameter;
					int minX = centerX - subQuadrantRadius;
					int minY = centerY - subQuadrantRadius;
					int maxX = centerX + subQuadrantRadius;
					int maxY = centerY + subQuadrantRadius;
					_lightQuadrants[kv.Key] = new LightQuadrant(kv.Value, minX, minY, maxX - minX + 1, maxY - minY + 1);
				}
			}
		} else {
			CentralCache.NotifyDesync(new DesyncError(DesyncErrorType.RequestFailed));
		}
    }

	/// <summary>
	/// Empty lists are prepared for all nine keys before any object is placed. GetDelta only
	/// returns -1, 0 or 1, so every lookup in the copy helpers hits a prepared key. All nine
	/// subresponses receive the full guild list from the big response.
	/// </summary>
	private Dictionary<IntVector2, LightQuadrantRequest.Response> BreakResponseIntoSubresponses(LightQuadrantRequest.Response big) {
		var questAccMap = new Dictionary<IntVector2, List<LightQuadrantRequest.Response.Quest>>();
		var castleAccMap = new Dictionary<IntVector2, List<LightQuadrantRequest.Response.Castle>>();
		for (int qyD = -1; qyD <= 1; ++qyD) {
			for (int qxD = -1; qxD <= 1; ++qxD) {
				var quadCoord = new IntVector2(_centerQuadrantCoords.x + qxD,
				                               _centerQuadrantCoords.y + qyD);
				questAccMap[quadCoord] = new List<LightQuadrantRequest.Response.Quest>();
				castleAccMap[quadCoord] = new List<LightQuadrantRequest.Response.Castle>();
			}
		}

		foreach (var quest in big.quests) {
			CopyQuestToRelevantQuadrant(quest, questAccMap);
		}
		foreach (var castle in big.castles) {
			CopyCastleToRelevantQuadrant(castle, castleAccMap);
		}

		var subResponses = new Dictionary<IntVector2, LightQuadrantRequest.Response>();
		for (int qyD = -1; qyD <= 1; ++qyD) {
			for (int qxD = -1; qxD <= 1; ++qxD) {
				var quadCoord = new IntVector2(_centerQuadrantCoords.x + qxD,
				                               _centerQuadrantCoords.y + qyD);
				subResponses[quadCoord] = new LightQuadrantRequest.Response();
				subResponses[quadCoord].quests = questAccMap[quadCoord].ToArray();
				subResponses[quadCoord].castles = castleAccMap[quadCoord].ToArray();
				subResponses[quadCoord].guilds = big.guilds;
			}
		}

		return subResponses;
	}

	private void CopyQuestToRelevantQuadrant(LightQuadrantRequest.Response.Quest quest,
	                                         Dictionary<IntVector2, List<LightQuadrantRequest.Response.Quest>> questAcc) {
		var deltaCoords = new IntVector2(GetDelta(quest.x, _centerX), GetDelta(quest.y, _centerY));
		var quadCoords = new IntVector2(_centerQuadrantCoords.x + deltaCoords.x,
		                                _centerQuadrantCoords.y + deltaCoords.y);
		questAcc[quadCoords].Add(quest);
	}

	private void CopyCastleToRelevantQuadrant(LightQuadrantRequest.Response.Castle castle,
	                                          Dictionary<IntVector2, List<LightQuadrantRequest.Response.Castle>> castleAcc) {
		var deltaCoords = new IntVector2(GetDelta(castle.x, _centerX), GetDelta(castle.y, _centerY));
		var quadCoords = new IntVector2(_centerQuadrantCoords.x + deltaCoords.x,
		                                _centerQuadrantCoords.y + deltaCoords.y);
		castleAcc[quadCoords].Add(castle);
	}

	/// <summary>
	/// Classifies a coordinate against the center span [centerT - radius, centerT + radius].
	/// Example with center 100 and radius 10: 89 gives -1, 90 and 110 give 0, 111 gives 1. Values
	/// farther out are clamped into the outer quadrant.
	/// </summary>
	private int GetDelta(int t, int centerT) {
		if (t < centerT - _radius) {
			return -1;
		} else if (t <= centerT + _radius) {
			return 0;
		} else {
			return 1;
		}
	}

	protected override void ReactOnFailure(string details) {
		ReactOnFailure(details, GameRequests.BatchedLightQuadrantRequest);
	}

}
