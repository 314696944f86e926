/*
 * Stores a rectangle of terrain regions placed at a world origin. The rectangle can be parsed from
 * and written to a text matrix of one character per cell, and overlapping areas can be copied in
 * from another quadrant.
 */
using System.Text;
using UnityEngine;

public class S3Quadrant
{
	private MapRegion[][] _terrain;
	private int _width;
	private int _height;
	private int _baseX;
	private int _baseY;
	
	public S3Quadrant() {
	
	}
	
	public void InitializeTerrain(int baseX, int baseY, int width, int height) {
		_baseX = baseX;
		_baseY = baseY;
		_width = width;
		_height = height;
		
		// Jagged array indexed [row][column], i.e. [y][x] in local coordinates.
		_terrain = new MapRegion[_height][];
		for (int i = 0; i < _height; ++i) {
			_terrain[i] = new MapRegion[_width];
		}
	}
	
	public void UpdateTerrainConfig(int baseX, int baseY) {
		_baseX = baseX;
		_baseY = baseY;
	}
	
	private static MapRegion ConvertCharToRegion(char region) {
		switch (region) {
		// 'C', 'R' and '_' all read as grass and grass writes back as '_', so a round trip does
		// not keep those letters. Unknown characters read as Invalid, which writes as 'X'.
		case 'C':
		case 'R':
		case '_':
			return MapRegion.Grass;
		case 'M':
			return MapRegion.Mountain;
		case 'F':
			return MapRegion.Forest;
		case 'I':
			return MapRegion.Ice;
		case 'D':
			return MapRegion.Darkness;
		default:
			return MapRegion.Invalid;
		}
	}
	
	private static char ConvertRegionToChar(MapRegion region) {
		switch (region) {		
		case MapRegion.Grass:
			return '_';
		case MapRegion.Mountain:
			return 'M';
		case MapRegion.Forest:
			return 'F';
		case MapRegion.Ice:
			return 'I';
		case MapRegion.Darkness:
			return 'D';
		default:
			return 'X';
		}
	}
	
	/// <summary>
	/// Takes local coordinates, not world ones; values outside width or height throw
	/// IndexOutOfRangeException.
	/// </summary>
	public MapRegion GetTerrainAtXY(int x, int y) {
		return _terrain[y][x];
	}
	
	public string ToMatrix() {
		StringBuilder sb = new StringBuilder();
		for (int j = 0; j < _height; ++j)
		{
			for (int i = 0; i < _width; ++i) {
				sb.Append(ConvertRegionToChar(_terrain[j][i]));
			}
			sb.Append('\n');
		}
		return sb.ToString();
	}
	
	public static S3Quadrant FromMatrix(string s, int baseX, int baseY, int width, int height) {
		if (string.IsNullOrEmpty(s)) {
			return null;
		}
		
		S3Quadrant quad = new S3Quadrant();
		quad.InitializeTerrain(baseX, baseY, width, height);

		// After each cell, idx advances past any newlines, so ToMatrix output parses back. Example
		// with width 2, height 2 and "MF\n_I\n": the cells are Mountain, Forest, Grass, Ice. The
		// string needs at least width*height non-newline characters.
		int idx = 0;
		for (int j = 0; j < quad._height; ++j) {
			for (int i = 0; i < quad._width; ++i) {
				quad._terrain[j][i] = ConvertCharToRegion(s[idx]);
				do {
					++idx;
				} while (idx < s.Length && s[idx] == '\n');
			}
		}
		return quad;
	}
	
	/// <summary>
	/// Copies only the overlap of the two rectangles in world coordinates. Example: this quadrant
	/// at base (0,0) and the source at (32,0), both 64 wide; columns 32..63 here take the source's
	/// columns 0..31. With no overlap, start exceeds end and nothing is copied.
	/// </summary>
	public void Blit(S3Quadrant source) {
		int startX = Mathf.Max(_baseX, source._baseX);
		int startY = Mathf.Max(_baseY, source._baseY);
		int endX = Mathf.Min(_baseX + _width - 1, source._baseX + source._width - 1);
		int endY = Mathf.Min(_baseY + _height - 1, source._baseY + source._height - 1);
		for (int j = startY; j <= endY; ++j) {
			for (int i = startX; i <= endX; ++i) {
				_terrain[j -_baseY][i -_baseX] = source._terrain[j-source._baseY][i-source._baseX];
			}
		}
	}
}
