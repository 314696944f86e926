using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds terrain from border heights: the visible upper mesh in pieces of at most
/// meshVerticesLimit vertices, an optional base mesh, one collider mesh, boundary colliders and
/// scattered scenario objects.
/// </summary>
public class Terrain : MonoBehaviour
{
	// Terrain visual space variables
	public const float visualWidth = 0.6f;		// the visual width of the terrain
	public const float blockLength = 20f;		// how long the terrain is in z direction
	public const float blockWidth = 0.3f;		// the width of a terrain block

	// Terrain mesh variables
	private int meshVerticesLimit = 22;		// Specified by SolveNix to limit the Terrain Mesh Vertices

	private const float upperMeshHeight = 0.6f;	// the height of the upper main terrain mesh
	private const float upperMeshOffset = -0.3f;// the height offset of the upper mesh
	private const float upperMeshZIndex = 11;	// the z index of the terrain mesh
    public float upperMeshOffsetForced = -200;  // The forced offset of the Upper Mesh, used by scenarios, defaults to -200.

	private const float baseMeshHeight = 5;		// the height of the base mesh used to represent deep lying terrain
	private const float baseMeshOffset = 0.1f;	// the offset of the base mesh from the terrain
	private const float baseMeshZIndex = 11.1f;	// the z index of the base mesh (has to be higher than the terrain mesh for correct rendering)

	private int blockCount;				// how many blocks the terrain is (in x direction), set by the TerrainDescriptor
	public int numSmoothPasses;			// how many smoothing passes the terrain gets

    public float yOffset;
	// Terrain meshes
	private Mesh upperTerrainMesh;		// upper visible part of the terrain
    private Mesh[] upperTerrainMeshes;
	private Mesh baseTerrainMesh;		// lower part of the terrain
    private Mesh[] baseTerrainMeshes;
	public Material upperMaterial;		// the material of the terrain UpperMesh
	public Material baseMaterial;		// the material of the terrain BaseMesh

	/// <summary>
	/// One height per block border, so blockCount + 1 entries. SmoothMesh rewrites the interior
	/// entries so later height queries follow the smoothed surface.
	/// </summary>
	private float[] ys;                 // stores the y value of each x border of the terrain (y left of z)
    private bool[] hidden;              // stores if a given block is visible or not
    private float[] hiddenYs;
    public float upperMeshHeightForced; // The forced height of the Upper Mesh, used by scenarios if they need a value other than the default.
    public float upperTextureScaleX = 1;// Used to scale the backTexture
    
	private float initTerrainX;			// the left border of the terrain
	private float finalTerrainX;		// the right border of the terrain
	private float initTerrainY;			// The y value of the left border of the terrain
	private float finalTerrainY;		// The y value of the right border of the terrain
	
	private GameObject[] limit;       // the terrain limit collider

    private Dictionary<int, float> slopes;

    public float UpperMeshHeight
    {
        get
        {
            // Zero means not forced and falls back to the 0.6 default.
            return upperMeshHeightForced == 0 ? upperMeshHeight : upperMeshHeightForced;
        }
    }
    public float UpperMeshOffset
    {
        get
        {
            // Any forced offset below -100, including the -200 default, counts as unset. The mesh
            // is then centred on the surface, e.g. height 0.6 gives offset -0.3.
            return upperMeshOffsetForced < -100 ? -UpperMeshHeight / 2 : upperMeshOffsetForced;
        }
    }

	/// <summary>
	/// Gets the init battle position.
	/// </summary>
	public float InitBattlePos 
    {
		get { return initTerrainX + 0.5f; }
	}

    public float objectsDistanceMin = 0.5f;
    public float objectsDistanceMax = 1.5f;
    
    [Serializable]
    public class TerrainObjectDescription 
    {
        public GameObject prefab;

        public float maxTerrainAngle = 90;
        public float chanceWeight = 1;
        public bool isBackObject;
        public float minDistance;

        [NonSerialized]
        public bool valid;

        [NonSerialized]
        public float lastOccurrence;

    }
    
    public TerrainObjectDescription[] scenarioObjects;

    /// <summary>
    /// ys is copied, but hidden and hiddenYs stay shared with the descriptor. Each call builds a
    /// new set of child objects.
    /// </summary>
    public void Init(TerrainDescriptor td, bool generateBaseMesh)
	{
        limit = new GameObject[2];
        
		ys = new float[td.ys.Length]; //must do this since td.ys will change immediately after this constructor returns
        hidden = td.hidden;
        hiddenYs = td.hiddenYs;
		Array.Copy(td.ys, ys, ys.Length);
		
		blockCount = td.BlockCount;
		initTerrainX = td.StartX;
		finalTerrainX = td.EndX;

        GenerateTerrain(generateBaseMesh);

        
    }
    
    /// <summary>
    /// Keys are x in tenths, truncated toward zero, covering (int)(initTerrainX*10) up to but
    /// excluding (int)(finalTerrainX*10).
    /// </summary>
    private void GenerateSlopes()
    {
        // Generate Slopes
        slopes = new Dictionary<int, float>();
        for (int x = (int)(initTerrainX * 10) ;  x < (int)(finalTerrainX * 10) ; x++)
        {
            slopes.Add(x, GetSlopeAtX(x));
        }
    }

    /// <summary>
    /// Builds the table on first use. Truncation maps -0.05 and 0.05 both to key 0. An x outside
    /// the table logs an error and yields 0.
    /// </summary>
    public float GetSlopeAtXOptimized(float x)
    {
        float slope = 0;
        if (slopes == null)
            GenerateSlopes();
        if (slopes.TryGetValue((int)(x * 10), out slope))
        {
            return slope;
        }
        else
        {
            Debug.LogError("Cant retrieve Slop at x: " + x);
            return 0;
        }
    }

	
	// method that generates everything the terrain needs (both visibly and invisibly)
	private void GenerateTerrain(bool generateBaseMesh)
	{
		// arrays that will stored the generated terrain data
		Vector3[] vertices = new Vector3[blockCount * 2 + 2];
		// Two triangles, six indices, per block. For example 10 blocks give 22 vertices and 60
		// indices.
		int[] triangles = new int[blockCount * 3 * 2];
		Vector2[] uvs = new Vector2[vertices.Length];

        float currentX = initTerrainX;
		
		// indices into the array storage
		int t = 0;
        bool type = true;

        int lenght = vertices.Length;
        int j = 0;

        // Each pass emits one border as a front (z -10) and back (z 10) vertex at the same height,
        // so the strip spans blockLength in z and j equals i/2.
        for (int i = 0; i < lenght; i += 2)
        {
            vertices[i] = new Vector3(currentX, ys[j], -10f);
			vertices[i + 1] = new Vector3(currentX, ys[j], 10f);
            currentX += blockWidth;

			// UVs are just xz coords
			uvs[i] = new Vector2(vertices[i].x, vertices[i].z);
			uvs[i + 1] = new Vector2(vertices[i + 1].x, vertices[i + 1].z);
			
			// every two iterations we're generated a new block
			// this block uses the previous 2 as well as the next 2 vertices, indexed below
			type = !type;

            // The first pair has no left neighbour, so quads start at the second pair. Each quad
            // joins this pair to the previous one.
            if (i > 0)
            {
                triangles[t] = i - 2;
                triangles[t + 1] = i - 1;
                triangles[t + 2] = i;

                triangles[t + 3] = i;
                triangles[t + 4] = i - 1;
                triangles[t + 5] = i + 1;
                t += 6;
            }

            j++;
        }

		// Store the Initial and Final values of the Terrain Mesh.
        initTerrainY = vertices[0].y;
        // SmoothMesh never moves the first or last pair, so these stay equal to the first and last
        // input heights.
        finalTerrainY = vertices[vertices.Length - 1].y;

        // Smoothing runs before any mesh is built, so the upper, base and collider meshes, object
        // placement and the limits all see the same heights.
        for (int i = 0; i < numSmoothPasses; i++)
            SmoothMesh(vertices, triangles);

        GenerateUpperMesh(vertices, triangles, uvs);
	    if (generateBaseMesh)
	        GenerateBaseMesh(vertices, triangles, uvs);

		GenerateColliderMesh(vertices, triangles, uvs);
	}

	/// <summary>
	/// Moves the end walls 5 units out from each border. DecreaseLimits restores the 0.5 used at
	/// creation. Both need CreateLimitColliders to have run.
	/// </summary>
	public void IncreaseLimits()
	{
		limit[0].transform.localPosition = new Vector3(initTerrainX - 5, initTerrainY + 1.5f, 0);
		limit[1].transform.localPosition = new Vector3(finalTerrainX + 5, finalTerrainY + 1.5f, 0);
	}

	public void DecreaseLimits()
	{
		limit[0].transform.localPosition = new Vector3(initTerrainX - 0.5f, initTerrainY + 1.5f, 0);
		limit[1].transform.localPosition = new Vector3(finalTerrainX + 0.5f, finalTerrainY + 1.5f, 0);
	}

    /// <summary>
    /// Walks from left to right in random steps within [min, max]. At each point it places one
    /// weighted random pick among the currently valid objects.
    /// </summary>
    public void SetObjectsPositionToTerrain()
    {
        if (scenarioObjects != null && scenarioObjects.Length > 0)
        {
            // fix min distance
            objectsDistanceMin = Mathf.Max(baseMeshOffset, objectsDistanceMin);
            // make sure max >= min
            objectsDistanceMax = Mathf.Max(objectsDistanceMax, objectsDistanceMin);

            // place background objects
            float x = initTerrainX;
            // make initial offset
            x += UnityEngine.Random.Range(objectsDistanceMin, objectsDistanceMax);

            for (int i = 0; i < scenarioObjects.Length; i++)
            {
                TerrainObjectDescription desc = scenarioObjects[i];
                
                // Starting at float.MinValue makes every object pass the spacing test at the first
                // point.
                desc.lastOccurrence = float.MinValue;
            }

            while (x < finalTerrainX)
            {
                float terrainAngle = Mathf.Atan(GetSlopeAtX(x)) * Mathf.Rad2Deg;

                float chanceWeightTotal = 0;
                
                // make the current list of viable objects
                for (int i = 0; i < scenarioObjects.Length; i++)
                {
                    TerrainObjectDescription desc = scenarioObjects[i];

                    // mark all objects whether or not they are currently valid to place
                    if (desc.lastOccurrence + desc.minDistance < x &&
                        Mathf.Abs(terrainAngle) < desc.maxTerrainAngle &&
                        desc.chanceWeight > 0)
                    {
                        desc.valid = true;
                        // add chance weights for choosing a random object
                        chanceWeightTotal += desc.chanceWeight;
                    }
                    else
                    {
                        desc.valid = false;
                    }
                }

                if (chanceWeightTotal > 0)
                {
                    TerrainObjectDescription chosenDesc = null;

                    // use chanceWeights to pick between valid objects
                    float rand = UnityEngine.Random.Range(0, chanceWeightTotal);
                    for (int i = 0; i < scenarioObjects.Length; i++)
                    {
                        TerrainObjectDescription desc = scenarioObjects[i];

                        if (!desc.valid)
                        {
                            continue;
                        }

                        if (rand < desc.chanceWeight)
                        {
                            chosenDesc = desc;
                            break;
                        }
                        else
                        {
                            rand -= desc.chanceWeight;
                        }
                    }

                    if (chosenDesc != null)
                    {
                        GameObject go = Instantiate(chosenDesc.prefab) as UnityEngine.GameObject;
                        // Back objects sit on the z 10 edge of the strip and front objects on the
                        // z -10 edge.
                        float z = chosenDesc.isBackObject ? 10 : -10;
                        go.transform.position = new Vector3(x, GetYAtX(x), z);
                        go.transform.eulerAngles = new Vector3(0, 0, terrainAngle);
                        chosenDesc.lastOccurrence = x;
                    }
                   
                }

                x += UnityEngine.Random.Range(objectsDistanceMin, objectsDistanceMax);
            }
        }
    }

    // smooths out the mesh - evens out the direction the surface faces
	private void SmoothMesh(Vector3[] vertices, int[] triangles)
	{
        int i = 0;
        // Each interior pair is set in place to the mean of the pairs on either side, so each step
        // uses the already smoothed left neighbour. Heights 0,3,0 become 0,0,0. The tail indexing
        // needs at least 6 vertices, i.e. two blocks.
        for (i = 0; i < vertices.Length - 6; i += 2)
        {
            float av = Mathf.Lerp(vertices[i].y, vertices[i + 4].y, 0.5f);

            Vector3 v2 = new Vector3(vertices[i + 2].x, av, vertices[i + 2].z);
            Vector3 v3 = new Vector3(vertices[i + 3].x, av, vertices[i + 3].z);
            vertices[i + 2] = v2;
            vertices[i + 3] = v3;

            ys[(i / 2) + 1] = av;
        }

        // The loop stops one pair short of the end, so the last interior pair is averaged here
        // from its neighbours.
        i = vertices.Length - 2;
        float av2 = Mathf.Lerp(vertices[i].y, vertices[i - 4].y, 0.5f);
        Vector3 v = new Vector3(vertices[i - 1].x, av2, vertices[i - 1].z);
        Vector3 v4 = new Vector3(vertices[i - 2].x, av2, vertices[i - 2].z);

        vertices[i - 1] = v;
        vertices[i - 2] = v4;
        ys[(i / 2) - 1] = av2;
	}

	/// <summary>
	/// Flattens the strip to z 0. Each even slot is the lower edge at height + offset, and each odd
	/// slot lies UpperMeshHeight above it. A hidden column uses hiddenYs instead of the terrain
	/// height.
	/// </summary>
	private void GenerateUpperMesh(Vector3[] vertices, int[] triangles, Vector2[] uvs)
	{
        // Array of Uv's to allow correct texture scaling
        Vector2[] newUvs;
        Vector3[] newVertices;
        int[] newTriangles;
        
        float xOffset = 0;
        float topOffset = 0;

        GameObject meshesParent = new GameObject();
        meshesParent.name = "UpperMeshes";
        meshesParent.transform.parent = transform;

        int verticesLimit = meshVerticesLimit;
        int newmeshCount = 1;

        newVertices = new Vector3[verticesLimit];
        newUvs = new Vector2[verticesLimit];
        newTriangles = new int[((verticesLimit - 2) / 2) * 6];

        int i = 0;          // the vertices index
        int n = 0;          // the newVertices index
        int t = 0;          // the newTriangles index
        
        while (i < vertices.Length)
        {
            if (hidden != null && hidden.Length > 0 && hidden[i / 2])
            {
                // top left vertices
                newVertices[n] = new Vector3(vertices[i].x, hiddenYs[i / 2] + UpperMeshOffset + yOffset, 0);
                // top right vertices
                newVertices[n + 1] = new Vector3(vertices[i + 1].x, hiddenYs[i / 2] + UpperMeshHeight + UpperMeshOffset + yOffset, 0);
            }
            else
            {
                // top left vertices
                newVertices[n] = new Vector3(vertices[i].x, vertices[i].y + UpperMeshOffset + yOffset, 0);
                // top right vertices
                newVertices[n + 1] = new Vector3(vertices[i + 1].x, vertices[i + 1].y + UpperMeshHeight + UpperMeshOffset + yOffset, 0);
            }
        

            if (n > 0)
            {
                // We need a variable to accumulate the Distance from the Bottom Vertices, and another to accumulate
                // the distance from the Top Vertices
                xOffset += (vertices[i] - vertices[i - 2]).magnitude;
                topOffset += (vertices[i + 1] - vertices[i - 1]).magnitude;

                newTriangles[t] = n - 2;
                newTriangles[t + 1] = n - 1;
                newTriangles[t + 2] = n;
                newTriangles[t + 3] = n;
                newTriangles[t + 4] = n - 1;
                newTriangles[t + 5] = n + 1;
                t += 6;
            }
            
            // Each tile has to be 1x1. That's why we need the accumulation variables.
            newUvs[n] = new Vector2(xOffset * upperTextureScaleX, 0);
			newUvs[n + 1] = new Vector2(topOffset * upperTextureScaleX, 1);
            
            // When a piece fills, i is not advanced, so its last column becomes the first column
            // of the next piece. The accumulated offsets carry on, so the seams line up.
            if ((n + 2) == verticesLimit)
            {

                // When we reach the Vertices Limit (2 if first one), we Spawn the Part of the Mesh, and continue with
                // another (if neam enought vertices), or start for 0 if we finished.
                #region Spawn Current Upper Mesh Part
                Mesh mesh = new Mesh();
                mesh.vertices = newVertices;
                mesh.triangles = newTriangles;
                mesh.uv = newUvs;

                GameObject go = new GameObject("UpperMesh_" + newmeshCount.ToString("00"));
                go.AddComponent<MeshRenderer>().material = upperMaterial;
                go.AddComponent<MeshFilter>().mesh = mesh;

                go.transform.parent = meshesParent.transform;
                go.transform.position = new Vector3(0, 0, upperMeshZIndex);

                #endregion

                // Set new value for each array, and resume operation, according to values set on previous step below.
                int newi = i + 2;
                verticesLimit = meshVerticesLimit;

                if (newi + meshVerticesLimit > vertices.Length)
                {
                    // The size of the next piece equals the vertices left from i. For example 52
                    // vertices split into pieces of 22, 22 and 12, starting at i 0, 20 and 40.
                    verticesLimit = vertices.Length - newi + 2;
                    if (newi >= vertices.Length) // If we are at the end of the Terrain Mesh Vertices, get out.
                        break;
                }

                newmeshCount++;

                n = t = 0;
                
                newVertices = new Vector3[verticesLimit];
                newUvs = new Vector2[verticesLimit];
                newTriangles = new int[((verticesLimit - 2) / 2) * 6];
            }
            else
            {
                n += 2;    
                i += 2;
            }
        }
    }

	/// <summary>
	/// Uses the same chunking and shared boundary column as the upper mesh. The lower edge lies
	/// baseMeshHeight deep, and the upper edge sits baseMeshOffset above the surface.
	/// </summary>
	private void GenerateBaseMesh(Vector3[] vertices, int[] triangles, Vector2[] uvs)
	{
        Vector2[] newUVs, newUV1s;
        int[] newTriangles;
        Vector3[] newVertices;

        GameObject meshesParent = new GameObject();
        meshesParent.name = "BaseMeshes";
        meshesParent.transform.parent = transform;

        int verticesLimit = meshVerticesLimit;
        int newmeshCount = 1;

        newVertices = new Vector3[verticesLimit];
        newUVs = new Vector2[verticesLimit];
        newUV1s = new Vector2[verticesLimit];

        newTriangles = new int[((verticesLimit-2)/2)*6];

		Color32[] colors = new Color32[meshVerticesLimit];

        int i = 0;  // the vertices index
        int n = 0;  // the newVertices index
        int t = 0;  // the newTriangles index

        while (i < vertices.Length)
        {
            // for the lower mesh we just take the verticies of the upper mesh, add some height and depth and make it slightly shorter
            // bottom left vertice
            newVertices[n] = new Vector3(vertices[i].x, vertices[i].y - baseMeshHeight + baseMeshOffset, 0);
            // bottom right vertice
            newVertices[n + 1] = new Vector3(vertices[i + 1].x, vertices[i + 1].y + baseMeshOffset, 0);
            
			// UVs are just xy coords
			newUVs[n] = new Vector2(newVertices[n].x, newVertices[n].y);
			newUVs[n + 1] = new Vector2(newVertices[n + 1].x, newVertices[n + 1].y);

            newUV1s[n] = new Vector2(0, 0);
            // The second UV set runs from 0 at the bottom to 1 at the top whatever the world
            // position, giving a vertical gradient coordinate.
            newUV1s[n + 1] = new Vector2(0, 1);

			// last vertices get an alpha color for a gradient 
			colors[n] = new Color32(1, 1, 1, 1);
			colors[n + 1] = new Color32(0, 0, 0, 0);
			
			if (n > 0)
            {
				newTriangles[t] = n - 2;
				newTriangles[t + 1] = n - 1;
				newTriangles[t + 2] = n;
				newTriangles[t + 3] = n;
				newTriangles[t + 4] = n - 1;
				newTriangles[t + 5] = n + 1;
                t += 6;
            }

            if ((n + 2) == verticesLimit)
            {
                Mesh mesh = new Mesh();
                mesh.vertices = newVertices;
                mesh.triangles = newTriangles;
                mesh.uv = newUVs;
                mesh.uv1 = newUV1s;

                GameObject go = new GameObject("BaseMesh_" + newmeshCount.ToString("00"));
                go.AddComponent<MeshRenderer>().material = baseMaterial;
                go.AddComponent<MeshFilter>().mesh = mesh;
                go.transform.parent = meshesParent.transform;
                go.transform.position = new Vector3(0, 0, baseMeshZIndex);

                // Check new limit of vertices
                int newi = i + 2;
                verticesLimit = meshVerticesLimit;
                if (newi + meshVerticesLimit > vertices.Length)
                {
                    verticesLimit = vertices.Length - newi + 2;
                    if (newi >= vertices.Length) // If we are at the end of the Terrain Mesh Vertices, get out.
                        break;
                }

                newmeshCount++;

                n = t = 0;

                newVertices = new Vector3[verticesLimit];
                newUVs = new Vector2[verticesLimit];
                newUV1s = new Vector2[verticesLimit];

                newTriangles = new int[((verticesLimit - 2) / 2) * 6];
            }
            else
            {
                n += 2;
                i += 2;
            }
        }
    }

	/// <summary>
	/// Object placement and limits come after the collider so they use the smoothed ys.
	/// </summary>
	private void GenerateColliderMesh(Vector3[] vertices, int[] triangles, Vector2[] uvs)
	{
		GameObject go = new GameObject();
		go.name = "TerrainColliders";
		Hierarchy.Hang(this, go);

		GenerateColliderPieces(vertices, triangles, go.transform);
		
		SetObjectsPositionToTerrain();

		CreateLimitColliders(go.transform);
	}
	
	/// <summary>
	/// A single unsplit MeshCollider built from the full 3D strip, spanning z -10 to 10.
	/// </summary>
	private void GenerateColliderPieces(Vector3[] vertices, int[] triangles, Transform parent)
	{
		GameObject go = new GameObject("SingleMesh");
		Hierarchy.Hang(parent, go);
		
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		
		MeshCollider collider = go.AddComponent<MeshCollider>();
		collider.sharedMesh = mesh;
	}

	/// <summary>
	/// The walls are 1 wide and 3 tall, centred 0.5 outside each border, with their bottom at the
	/// end height. The floors are 5 wide and extend outward, with their top at the end height.
	/// </summary>
	private void CreateLimitColliders(Transform parent)
	{
		limit[0] = new GameObject("InitLimit");
		limit[0].transform.parent = parent;
		limit[0].transform.localPosition = new Vector3(initTerrainX - 0.5f, initTerrainY + 1.5f, 0);
		BoxCollider col = limit[0].AddComponent<BoxCollider>();
		col.size = new Vector3(1, 3, blockLength);
		
		limit[1] = new GameObject("FinalLimit");
		limit[1].transform.parent = parent;
		limit[1].transform.localPosition = new Vector3(finalTerrainX + 0.5f, finalTerrainY + 1.5f, 0);
		col = limit[1].AddComponent<BoxCollider>();
		col.size = new Vector3(1, 3, blockLength);
		
		GameObject go = new GameObject("InitFloor");
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(initTerrainX - 2.5f, initTerrainY - 1.5f, 0);
		col = go.AddComponent<BoxCollider>();
		col.size = new Vector3(5, 3, blockLength);
		
		go = new GameObject("FinalFloor");
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(finalTerrainX + 2.5f, finalTerrainY - 1.5f, 0);
		col = go.AddComponent<BoxCollider>();
		col.size = new Vector3(5, 3, blockLength);
	}
	
	public void SetBaseTexture(Texture tex)
	{
		// Expects the BaseMeshes child, which exists only when Init ran with generateBaseMesh.
		// Accessing renderer.material gives each piece its own material instance.
		foreach (Transform child in transform.FindChild("BaseMeshes"))
			child.gameObject.renderer.material.mainTexture = tex;
	}
    
    public void SetUpperTexture(Texture tex)
    {
        foreach (Transform child in transform.FindChild("UpperMeshes"))
            child.gameObject.renderer.material.mainTexture = tex;
    }

    public float GetYAtX(float x)
    {
        return GetYAtX(ys, x, initTerrainX);
    }

    public static float GetYAtX(float[] ys, float x, float startX)
    {
        // Linear interpolation between border heights. With startX -3, x -2.85 gives index 0.5,
        // halfway between ys[0] and ys[1]. The index is clamped and Mathf.Lerp clamps t, so
        // positions beyond either end return that end's height. Needs at least two entries.
        float index = ((x - startX) / blockWidth);
        int leftIndex = Mathf.Clamp(Mathf.FloorToInt(index), 0, ys.Length - 2);
        int rightIndex = leftIndex + 1;

        float interpolation = index - leftIndex;

        return Mathf.Lerp(ys[leftIndex], ys[rightIndex], interpolation);
    }

    public Vector3 GetSpawnPointAtX(float x, float yOffset = 0.3f)
    {
        return new Vector3(x, GetYAtX(x) + yOffset, 0);
    }

    public static Vector3 GetSpawnPointAtX(float[] ys, float x, float startX, float yOffset = 0.3f)
    {
        return new Vector3(x, GetYAtX(ys, x, startX) + yOffset, 0);
    }

	/// <summary>
	/// Gets the terrain slope at X.
	/// </summary>
	/// <returns>The terrain slope at x.</returns>
	/// <param name="x">The X coordinate.</param>
	public float GetSlopeAtX(float x)
	{
        // Central difference over ±0.1. Heights rising 0.3 per 0.3 of x give slope 1, i.e. 45°.
        return (GetYAtX(x + baseMeshOffset) - GetYAtX(x - baseMeshOffset)) / (baseMeshOffset * 2);
	}
}
