/*
 * Builds a flat mesh of half-tile quads for one quadrant once in Init. Each DrawQuadrant call then
 * autotiles the terrain and writes new UVs for every quad. Init must run first, and the renderer
 * stays disabled until the first draw.
 */
using UnityEngine;

public class MapQuadrantLowerLayer : MonoBehaviour
{
	private float totalWidth;
    private float totalHeight;
	
	public float TotalWidth { get { return totalWidth; } }
	public float TotalHeight { get { return totalHeight; } }
	
	private Vector3[] vs;
	private int[] triangles;
	private Vector2[] uvs;
	
	private Mesh mesh;

    private int widthInHalfTiles;
    private int heightInHalfTiles;
    
    private AutoTiledQuadrant autoTiledQuadrant;
    
	public void Init(int quadrantWidth, int quadrantHeight)
	{		
		MeshUtil.CreateMeshRenderer(gameObject, MapPrefabBank.Instance.lowerTilesetMaterial);
		CreateVerticesAndTriangles(quadrantWidth, quadrantHeight);
		mesh = MeshUtil.CreateMeshFilterWithoutUVs(gameObject, vs, triangles, false);
        autoTiledQuadrant = new AutoTiledQuadrant(quadrantWidth, quadrantHeight);

		renderer.enabled = false;		
        gameObject.layer = 9;
		gameObject.AddComponent<BoxCollider>();
	}
	
	private void CreateVerticesAndTriangles(int quadrantWidth, int quadrantHeight)
	{		
        const float halfTileSize = 0.5f;
        
		int coreWidth = quadrantWidth;
        int coreHeight = quadrantHeight;

        widthInHalfTiles = coreWidth * 2;
        heightInHalfTiles = coreHeight * 2;

        totalWidth = halfTileSize * widthInHalfTiles;
        totalHeight = halfTileSize * heightInHalfTiles;
        
        // Quads share no vertices, so each has four. Example: a 2×3 quadrant is 4×6 half tiles,
        // giving 96 vertices and 144 triangle indices.
        vs = new Vector3[4 * widthInHalfTiles * heightInHalfTiles];

        int index = 0;
        
        for(int y = 0; y < heightInHalfTiles; ++y)
        {
        	// Rows go down in negative y so row 0 is at the top, matching the tile grid and the
        	// flipped atlas V.
        	float y1 = -y * halfTileSize;
        	float y2 = y1 - halfTileSize;
        	
            for(int x = 0; x < widthInHalfTiles; ++x)
            {
            	float x1 = x * halfTileSize;
            	float x2 = x1 + halfTileSize;
            	
				vs[index] 		= new Vector3(x1, y1, 0);
				vs[index + 1] 	= new Vector3(x2, y1, 0);
				vs[index + 2] 	= new Vector3(x1, y2, 0);
				vs[index + 3] 	= new Vector3(x2, y2, 0);
				
				index += 4;
			}        	
        }	
		
        triangles = new int[6 * (widthInHalfTiles * heightInHalfTiles)];
        
        int trIndex = 0;
        index = 0;
        
        for(int y = 0; y < heightInHalfTiles; ++y)
        {
            for(int x = 0; x < widthInHalfTiles; ++x)
            {
                // Two triangles per quad, (TL, TR, BL) and (BL, TR, BR), in the same vertex order
                // the UVs use.
                triangles[trIndex + 0] = index;
                triangles[trIndex + 1] = index + 1;
                triangles[trIndex + 2] = index + 2;
                triangles[trIndex + 3] = index + 2;
                triangles[trIndex + 4] = index + 1;
                triangles[trIndex + 5] = index + 3;

				index += 4;
				trIndex += 6;
            }
        }        
		
		uvs = new Vector2[vs.Length];
	}
	
	public void DrawQuadrant(CompleteQuadrant quadrant)
	{
        autoTiledQuadrant.ProcessQuadrant(quadrant);
		
		int index = 0;
		
        // Seeding from the quadrant's base makes variant picks repeat on every redraw of it. This
        // also resets UnityEngine.Random for all other users.
        Random.seed = quadrant.baseX + quadrant.baseY;

        for (int y = 0; y < heightInHalfTiles; ++y)
        {
            for (int x = 0; x < widthInHalfTiles; ++x)
            {
                Vector2[] tileUVs 
                    = LowerTileSet.GetUVsForTile(
                        autoTiledQuadrant.GetTile(x,y), 
                        (uint)Random.Range(0, 3));
                
                // Quads are walked in the same row-major order they were built in, so index lines
                // up with their vertex slots.
                uvs[index + 0] = tileUVs[0];
				uvs[index + 1] = tileUVs[1];
				uvs[index + 2] = tileUVs[2];
				uvs[index + 3] = tileUVs[3];
				index += 4;
            }
        }

        mesh.uv = uvs;
        renderer.enabled = true;
	}
}
