/*
 * Builds a square terrain window around a tile position out of 64-by-64 quadrants. Each quadrant
 * is read from a text file in the temporary cache folder, or downloaded through a coroutine
 * request and written to that folder when no file exists. Quadrant coordinates are wrapped into a
 * 16-by-16 grid before lookup, so one cached file serves every repeated copy of the world. The
 * loaded quadrant is then moved to its real position before it is blitted into the result. Get is
 * a coroutine, so the caller runs it with StartCoroutine and reads the container once it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class TerrainDiskCache
{
	static string BASE_PATH = Application.temporaryCachePath;

	public static IEnumerator Get(MonoBehaviour owner, int x, int y, int radius, Container<S3Quadrant> resultContainer)
	{
		List<IntVector2> allCoords = GetS3QuadrantCoords(x, y, radius);

		S3Quadrant result = new S3Quadrant();
		result.InitializeTerrain(x - radius, y - radius, 2 * radius + 1, 2 * radius + 1);

		foreach(IntVector2 coords in allCoords) {
			// The double modulo keeps the result in 0..15 for negative input: -1 % 16 is -1 in C#,
			// adding 16 gives 15, and the last % 16 leaves 15; 17 becomes 1.
			IntVector2 loopedCoods = new IntVector2(((coords.x % 16) + 16) % 16, ((coords.y % 16) + 16) % 16);
			S3Quadrant quadrant = GetS3Quadrant(loopedCoods);
			if(quadrant == null) { // Need to download it
				S3QuadrantRequest req = new S3QuadrantRequest(owner, loopedCoods.x, loopedCoods.y);
				yield return owner.StartCoroutine(req.Execute());
				// After a failed download the quadrant stays null and nothing is stored, so its
				// area keeps the result's initial terrain and a later call tries again.
				if(req.WasSuccessful()) {
					quadrant = req.GetResult();
					StoreS3Quadrant(loopedCoods, quadrant);
				}
			}
			if(quadrant != null) {
				// The quadrant was loaded at its wrapped origin and is moved to its real one here;
				// for coords (-1, 0) it loads as quadrant 15 at x 960 and is blitted at x -64.
				quadrant.UpdateTerrainConfig(coords.x * 64, coords.y * 64);
				result.Blit(quadrant);
			}
		}
		// The container is filled only after every quadrant is processed, so it keeps its old
		// value while the coroutine is still running.
		resultContainer.value = result;
	}

	private static List<IntVector2> GetS3QuadrantCoords(int x, int y, int radius)
	{
		// Division rounds down, so coordinates from 0 to 63 map to quadrant 0 and -64 to -1
		// map to quadrant -1.
		int xMin = Mathf.FloorToInt((x - radius) / 64f);
		int yMin = Mathf.FloorToInt((y - radius) / 64f);
		int xMax = Mathf.FloorToInt((x + radius) / 64f);
		int yMax = Mathf.FloorToInt((y + radius) / 64f);

		// Example: x = 10 and radius = 60 give xMin = floor(-50/64) = -1 and xMax = floor(70/64) =
		// 1, so three columns. Rows form the outer loop, so the list is row by row.
		List<IntVector2> allCoods = new List<IntVector2>();
		for(int iy = yMin; iy <= yMax; ++iy) {
			for(int ix = xMin; ix <= xMax; ++ix) {
				allCoods.Add(new IntVector2(ix, iy));
			}
		}
		return allCoods;
	}

	private static void StoreS3Quadrant(IntVector2 coords, S3Quadrant quadrant)
	{
		string path = GetPossibleFilePath(coords);
		using(StreamWriter sw = new StreamWriter(path)) {
			sw.Write(quadrant.ToMatrix());
		}
	}

	private static S3Quadrant GetS3Quadrant(IntVector2 coords)
	{
		string path = GetExistingFilePath(coords);
		if(path != null) {
			string line = string.Empty;
			using(StreamReader sr = new StreamReader(path)) {
				line = sr.ReadToEnd();
			}
			if(!string.IsNullOrEmpty(line)) {
				return S3Quadrant.FromMatrix(line, coords.x * 64, coords.y * 64, 64, 64);
			}
		}
		return null;
	}

	private static bool IsS3QuadrantStored(IntVector2 coords)
	{
		string path = GetExistingFilePath(coords);
		return path != null;
	}

	private static string GetExistingFilePath(IntVector2 coords)
	{
		string path = GetPossibleFilePath(coords);
		if(File.Exists(path)) {
			return path;
		}
		return null;
	}

	private static string GetPossibleFilePath(IntVector2 coords)
	{
		return BASE_PATH + "/" + GetKey(coords) + ".txt";
	}

	private static string GetKey(IntVector2 coords)
	{
		return "q" + coords.x + "-" + coords.y;
	}
}
