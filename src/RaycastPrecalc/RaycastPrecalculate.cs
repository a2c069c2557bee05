/*
 * Builds a grid-accelerated, one-sided segment-versus-triangle raycaster for the mesh on this
 * object's MeshCollider. Precalculate runs ahead of time: it moves the mesh into world space and
 * stores, for each triangle, its normal, its plane distance, its bounding box, two rescaled edge
 * planes and the triangles sharing at least two corners with it. It then sorts triangles into a
 * gridWidth by gridHeight grid over X and Z, padding each cell by maxRayLength, and flags cells
 * that touch TrackProperty colliders. RaycastFast reads only this stored data: it tries a cached
 * triangle and its neighbours first, then scans the cell under the ray start. HasProperty uses the
 * same cell lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace RaycastPrecalc{
public class RaycastPrecalculate : MonoBehaviour {
	private MeshCollider meshCollider;
    [SerializeField]
    public TriangleList[] gridData;
    private List<Triangle> allTriangles;
    /// <summary>
    /// Triangles in mesh order, so element i has index i; connectedTriangles, grid cells and the
    /// RaycastFast cache argument all index into this array.
    /// </summary>
    public Triangle[] triangleData;
    public int visualizeX,visualizeY;
    [SerializeField][HideInInspector]
    private float startX,startZ,rectWidth,rectHeight;
    //allocate
    [SerializeField]
    private HitInfo tempInfo;
    private Vector3 tempNormal;
    private float tempX,tempY,tempZ;
    private MyRect rayRect = new MyRect();
	//cache
	private short[] triangleCache = new short[64];
	
	//analytics
	public static int firstCacheCount,secondaryCacheCount,gridCheckCount;
	
	
    //raycast basic stats
    public int gridWidth = 6;
    public int gridHeight = 6;
    public float maxRayLength = 2f;

	/// <summary>
	/// Set in Awake, so when several instances exist the last one to awake is the one exposed here.
	/// </summary>
	public static RaycastPrecalculate Instance = null;

    public void Awake()
    {
		Instance = this;

        // The ground layer is only assigned when Precalculate has stored triangles for this
        // object.
        if (triangleData.Length > 0) //terrain mesh found
            gameObject.layer = LayerHelper.groundMeshLayer;

		//triangle cache
		ClearTriangleCache();
		TireController.tireIDCounter = 0;
    }
	
	/// <summary>
	/// Must run before RaycastFast or HasProperty and needs a MeshCollider with a mesh on this
	/// object. Cost grows with triangles squared for the neighbour search, plus cells times
	/// triangles for binning.
	/// </summary>
	public void Precalculate(){
		if(allTriangles!=null)
			allTriangles.Clear ();
		
		// Emptying the arrays first means a throw later in the method, such as from a missing
		// MeshCollider, leaves empty data rather than stale data.
		gridData = new TriangleList[0];
		triangleData = new Triangle[0];
		
		meshCollider = GetComponent<MeshCollider> ();

		Mesh mesh =  meshCollider.sharedMesh;
        // Unity returns a copy here, so the world-space transform below does not change the mesh
        // itself.
        Vector3[] meshVertices = mesh.vertices;
        int[] meshTriangles = mesh.triangles;

        //transform mesh to world space
        Matrix4x4 localToWorld = transform.localToWorldMatrix;
        // Triangles are stored in world space so RaycastFast can test world-space ray points with
        // no per-call transform.
        for (int i = 0; i < meshVertices.Length; ++i)
        {
            meshVertices[i] = localToWorld.MultiplyPoint(meshVertices[i]);
        }

        //calculate mesh rect
        MyRect rect = new MyRect();
        // The bounds start from vertex 0, so an empty mesh throws here.
        rect.Init(new Vector3(meshVertices[0].x,meshVertices[0].y,meshVertices[0].z));
        for (int i = 1; i < meshVertices.Length; ++i)
        {
            rect.Encapsulate(new Vector3(meshVertices[i].x,meshVertices[i].y,meshVertices[i].z));
        }

        //gather all triangles
        allTriangles = new List<Triangle>();
        for (int i = 0; i < meshTriangles.Length; i += 3)
        {
            Triangle t = new Triangle();
            // Three index entries per triangle, so entries 6, 7 and 8 give index 2.
            t.index = i / 3;
            Vector3 a = meshVertices[meshTriangles[i]];
            Vector3 b = meshVertices[meshTriangles[i+1]];
            Vector3 c = meshVertices[meshTriangles[i+2]];
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            //normal
            t.normal = Vector3.Cross(ab, ac).normalized;
            //rect
            t.rect = new MyRect();
            t.rect.Init(new Vector3(a.x,a.y,a.z));
            t.rect.Encapsulate(new Vector3(b.x,b.y,b.z));
            t.rect.Encapsulate(new Vector3(c.x,c.y,c.z));
            //plane
            MyPlane plane = new MyPlane(t.normal,a);
            t.pDistance = plane.distance;
            //edge planes
            t.edgePlaneBC = new MyPlane(Vector3.Cross(t.normal, c - b),b);
            // There are only two edge planes, one through BC and one through CA. Each normal lies
            // in the triangle's plane and is perpendicular to its edge.
            t.edgePlaneCA = new MyPlane(Vector3.Cross(t.normal, a - c),c);
            //optimize edge planes
            float dotOfCornerB = 1f / (Vector3.Dot(a, t.edgePlaneBC.normal) - t.edgePlaneBC.distance);
            float dotOfCornerC = 1f / (Vector3.Dot(b, t.edgePlaneCA.normal) - t.edgePlaneCA.distance);
            t.edgePlaneBC.distance *= dotOfCornerB;
            t.edgePlaneCA.distance *= dotOfCornerC;
            // RaycastFast reads these copies, not edgePlaneBC.distance.
            t.edgePlaneBCDistance = t.edgePlaneBC.distance;
            t.edgePlaneCADistance = t.edgePlaneCA.distance;
            t.edgePlaneBC.normal *= dotOfCornerB;
            t.edgePlaneCA.normal *= dotOfCornerC;
            //surrounding
            for (int t2i = 0; t2i < meshTriangles.Length; t2i += 3)
            {
                int count = 0;
                float epsilon = 0.01f;
                for (int c2 = 0; c2 < 3; ++c2)
                {
                    if (Vector3.Distance(meshVertices[meshTriangles[t2i + c2]],a) < epsilon ||
                        Vector3.Distance(meshVertices[meshTriangles[t2i + c2]], b) < epsilon ||
                        Vector3.Distance(meshVertices[meshTriangles[t2i + c2]], c) < epsilon
                        )
                    {
                        ++count;
                    }
                }
                // Two or more shared corners means the triangles share an edge.
                if (count >= 2) //this is a surrounding triangle
                {
                    t.connectedTriangles.Add(t2i / 3);
                }
            }

            allTriangles.Add(t);
        }
        
        //gather track properties
        TrackProperty[] trackProperties = GameObject.FindObjectsOfType<TrackProperty>();
        List<MyRect> propertyRects = new List<MyRect>();
        for (int i = 0; i < trackProperties.Length; ++i)
        {
            Bounds cBounds = trackProperties[i].GetComponent<Collider>().bounds;
            MyRect r = new MyRect();
            r.Init(new Vector3(cBounds.min.x, cBounds.min.y, cBounds.min.z));
            r.Encapsulate(new Vector3(cBounds.max.x, cBounds.max.y, cBounds.max.z));
            
            //if this property has 0 size, then sort has failed -> no track property will be detected
            if (Mathf.Abs(r.GetSize().x) < .001f || Mathf.Abs(r.GetSize().y) < .001f)
                Debug.LogError("property bounds null");
                
            propertyRects.Add(r);
        }

        Debug.Log("processes triangles: " + allTriangles.Count);

        //add grid cells
        triangleData = allTriangles.ToArray();
        gridData = new TriangleList[gridWidth * gridHeight];
        // Example: a mesh spanning x from 0 to 60 with gridWidth 6 gives startX 0 and rectWidth
        // 10.
        startX = rect.GetPosition().x;
        startZ = rect.GetPosition().z;
        rectWidth = rect.GetSize().x / gridWidth;
        rectHeight = rect.GetSize().z / gridHeight;

        //debug
        int minC = int.MaxValue; int maxC = int.MinValue; int sumC = 0; 
        int sumProperty = 0, maxCIndex = 0, propertyCells = 0;
        //debug
        
        for (int i = 0; i < gridWidth; ++i)
        {
            for (int c = 0; c < gridHeight; ++c)
            {
                // Cells are stored row by row along Z: column i of row c sits at c * gridWidth +
                // i.
                gridData[c * gridWidth + i] = new TriangleList();
                List<int> t = new List<int>();

                //real grid rect
                float gx = i * rectWidth; float gz = c * rectHeight;
                MyRect gridRect = new MyRect();
                // The cell box is widened by maxRayLength on every X and Z side and covers the
                // mesh's full height. A segment that starts in the cell and is no longer than
                // maxRayLength therefore finds triangles binned from neighbouring areas. Example:
                // rectWidth 10 and maxRayLength 2 give a 14-unit-wide test box.
                gridRect.Init(new Vector3(startX + gx - maxRayLength, rect.position.y, startZ + gz - maxRayLength));
                gridRect.Encapsulate(new Vector3(startX + gx,0,startZ + gz)+new Vector3(rectWidth+maxRayLength,rect.positionMax.y,rectHeight + maxRayLength));

                //debug
                sumC = 0;
                //debug
                
                for (int tri = 0; tri < allTriangles.Count; ++tri)
                {
                    // Rebuilds the same bounding box already stored in st.rect from the vertices.
                    MyRect triRect = new MyRect();
                    Triangle st = allTriangles[tri];
                    int tDataIndex = st.index * 3;
                    Vector3 a = meshVertices[meshTriangles[tDataIndex]];
                    Vector3 b = meshVertices[meshTriangles[tDataIndex + 1]];
                    Vector3 c2 = meshVertices[meshTriangles[tDataIndex + 2]];
                    triRect.Init(new Vector3(a.x, a.y, a.z));
                    triRect.Encapsulate(new Vector3(b.x, b.y, b.z));
                    triRect.Encapsulate(new Vector3(c2.x, c2.y, c2.z));
                    
                    if (gridRect.Intersect(triRect))
                    {
                        t.Add(tri);
                        ++sumC;
                        // sumProperty totals triangle entries over all cells and only feeds the
                        // log lines below.
                        ++sumProperty;
                    }
                }
                
                //add propertyRects
                for (int p = 0; p < propertyRects.Count; ++p)
                {
                    // One overlapping property is enough, so the loop stops at the first one.
                    if (gridRect.Intersect(propertyRects[p]))
                    {
                        gridData[c * gridWidth + i].hasTrackProperty = true;
                        ++propertyCells;
                        break;
                    }
                } 
                
                // The min and max per-cell counts are only used for logging.
                if (sumC < minC)
                    minC = sumC;
                if (sumC > maxC)
                {
                    maxC = sumC;
                    maxCIndex = c*gridWidth+i;
                }
                
                gridData[c * gridWidth + i].triangles = t.ToArray();
            }
        }
        Debug.Log("total triangles added to cells: " + sumProperty);
        Debug.Log("min: " + minC);
        Debug.Log("max: " + maxC);
        // Integer division, so the average is truncated.
        Debug.Log("avg: " + (sumProperty/(gridWidth*gridHeight)));
        Debug.Log("cells with property: " + propertyCells);
	}
	
	//cache
	public void ClearTriangleCache(){
		// -1 marks every slot empty.
		for(int i=0;i<triangleCache.Length;++i){
			triangleCache[i]=-1;
		}
	}

    /// <summary>
    /// Reads the collider's bounds extents while the object is briefly unrotated, then restores its
    /// rotation. The eight corner offsets of plus or minus the extents are mapped through the
    /// matrix captured before the reset. Indices 0 to 3 are the +y corners and 4 to 7 the -y
    /// corners.
    /// </summary>
    private Vector3[] GetColliderVertexPositions(GameObject obj)
    {
        Vector3[] vertices = new Vector3[8];

        Matrix4x4 localToWorld = obj.transform.localToWorldMatrix;
        Quaternion currentRotation = obj.transform.rotation;
        obj.transform.rotation = Quaternion.identity;

        Vector3 extents = obj.GetComponent<Collider>().bounds.extents;
        vertices[0] = localToWorld.MultiplyPoint3x4(extents);
        vertices[1] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, extents.z));
        vertices[2] = localToWorld.MultiplyPoint3x4(new Vector3(extents.x, extents.y, -extents.z));
        vertices[3] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, extents.y, -extents.z));

        vertices[4] = localToWorld.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, extents.z));
        vertices[5] = localToWorld.MultiplyPoint3x4(new Vector3(-extents.x, -extents.y, extents.z));
        vertices[6] = localToWorld.MultiplyPoint3x4(new Vector3(extents.x, -extents.y, -extents.z));
        vertices[7] = localToWorld.MultiplyPoint3x4(-extents);

        obj.transform.rotation = currentRotation;

        return vertices;
    }

    public bool HasProperty(Vector3 position)
    {
        // The cast truncates toward zero, so a position up to one cell before startX or startZ
        // still maps to cell 0. Example: startX 0, rectWidth 10, x = 25 gives column 2.
        int x = (int)((position.x - startX) / rectWidth);
        int z = (int)((position.z - startZ) / rectHeight);
        if (x < 0 || z < 0 || x >= gridWidth || z >= gridHeight)
            return false;
        return gridData[z * gridWidth + x].hasTrackProperty;
    }

    //allocations
    private MyRect triRect = new MyRect();

    /// <summary>
    /// Scratch values live in fields rather than locals and are overwritten on every call.
    /// </summary>
    private float rayPosX,rayPosY,rayPosZ,rayMaxX,rayMaxY,rayMaxZ;
    private float rayX, rayY, rayZ, rayEndX, rayEndY, rayEndZ, rayDiffX, rayDiffY, rayDiffZ;
    private float distp, distq, denom, u, v;
    private Vector3 normal;
    
    /// <summary>
    /// Tests the segment from start to end. cache is a triangleData index, or negative to skip
    /// straight to the grid. The hit distance is the fraction 0 to 1 along the segment, not world
    /// units. A hit needs start on or in front of the triangle plane and end strictly behind it.
    /// </summary>
    public bool RaycastFast(int cache, Vector3 start,Vector3 end,out HitInfo hitInfo)
    {
        hitInfo = tempInfo;
        Triangle t;
        float distance = 0;
        // Starting at MaxValue lets the first grid hit always count as the nearest so far.
        hitInfo.distance = float.MaxValue;

		//raycast cache
		rayX = start.x; rayY = start.y; rayZ = start.z;
		rayEndX = end.x; rayEndY = end.y; rayEndZ = end.z;
		rayDiffX = rayEndX - rayX; rayDiffY = rayEndY - rayY; rayDiffZ = rayEndZ - rayZ;
		if(cache >= 0) //cache present
		{
			t = triangleData[cache];
			//first triangle direct
			for(int i=0;i<1;++i){
				tempNormal = t.normal;
				// Signed distance of the start point from the triangle's plane.
				distp = rayX * tempNormal.x + rayY * tempNormal.y + rayZ * tempNormal.z - t.pDistance;
			    if (distp < 0) //point on plane's positive side
			        continue;
			    distq = rayEndX * tempNormal.x + rayEndY * tempNormal.y + rayEndZ * tempNormal.z - t.pDistance;
			    if (distq >= 0) { //end point not on plane's negative side
			        continue;
			    }
			    denom = distp - distq; //precalculate division
			    // Example: distp 3 and distq -1 give denom 4 and distance 0.75, so the hit point
			    // lies three quarters of the way along the segment.
			    distance = distp / denom; //distance from start [0-1]
			    tempX = rayX + distance * rayDiffX;
			    tempY = rayY + distance * rayDiffY;
			    tempZ = rayZ + distance * rayDiffZ;
			    tempNormal = t.edgePlaneBC.normal;
			    // Thanks to the edge-plane scaling, u is a's barycentric weight and v is b's,
			    // leaving 1 - u - v for c. All three must be non-negative for the point to lie
			    // inside.
			    u = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneBCDistance;
			    if (u < 0 || u > 1) //bc edge
			        continue;
			    tempNormal = t.edgePlaneCA.normal;
			    v = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneCADistance;
			    if (v < 0 || 1 - u - v < 0) //ca edge
			        continue;
			    hitInfo.triangleID = t.index;
			    hitInfo.normal = t.normal;
			    hitInfo.point.x = tempX;
			    hitInfo.point.y = tempY;
			    hitInfo.point.z = tempZ;
			    hitInfo.distance = distance;
			    // A cached-triangle hit returns at once without checking whether another triangle
			    // is closer.
			    return true;
			}
			
	        //init secondary rect
	        rayRect.Init(start);
	        rayRect.Encapsulate(end);
	        rayPosX = rayRect.position.x;
	        rayPosY = rayRect.position.y;
	        rayPosZ = rayRect.position.z;
	        rayMaxX = rayRect.positionMax.x;
	        rayMaxY = rayRect.positionMax.y;
	        rayMaxZ = rayRect.positionMax.z;
	        
			// The neighbour list includes the cached triangle itself, so it is tested again here.
			List<int> connections = t.connectedTriangles;
			for (int i=0;i<connections.Count;++i) {
				t = triangleData[connections[i]];
				triRect = t.rect;
				if (!(triRect.position.x > rayMaxX || triRect.positionMax.x < rayPosX || triRect.positionMax.z < rayPosZ || triRect.position.z > rayMaxZ
		            || triRect.positionMax.y < rayPosY || triRect.position.y > rayMaxY))
			    {
			        tempNormal = t.normal;
			        distp = rayX * tempNormal.x + rayY * tempNormal.y + rayZ * tempNormal.z - t.pDistance;
			        if(distp < 0) //point on plane's positive side
			            continue;
			        distq = rayEndX * tempNormal.x + rayEndY * tempNormal.y + rayEndZ * tempNormal.z - t.pDistance;
			        if(distq >= 0)  //end point not on plane's negative side
			        {
			            continue;
			        }
			        denom = distp - distq; //precalculate division
			        distance = distp / denom; //distance from start [0-1]
			        tempX = rayX + distance * rayDiffX;
			        tempY = rayY + distance * rayDiffY;
			        tempZ = rayZ + distance * rayDiffZ;
			        tempNormal = t.edgePlaneBC.normal;
			        
			        u = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneBCDistance;
			        if (u < 0 || u > 1) //bc edge
			            continue;
			        tempNormal = t.edgePlaneCA.normal;
			        v = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneCADistance;
			        if (v < 0 || 1- u - v < 0) //ca edge
			            continue;
			        hitInfo.triangleID = t.index;
			        hitInfo.normal = t.normal;
			        hitInfo.point.x = tempX;
			        hitInfo.point.y = tempY;
			        hitInfo.point.z = tempZ;
			        hitInfo.distance = distance;
			        // The first neighbour hit is returned, not necessarily the nearest.
			        return true;
			    }
			}
		}
		else
		{
	        //init secondary rect
	        rayRect.Init(start);
	        rayRect.Encapsulate(end);
	        rayPosX = rayRect.position.x;
	        rayPosY = rayRect.position.y;
	        rayPosZ = rayRect.position.z;
	        rayMaxX = rayRect.positionMax.x;
	        rayMaxY = rayRect.positionMax.y;
	        rayMaxZ = rayRect.positionMax.z;
		}

        //get cellID
        int cellX = (int)((rayX - startX) / rectWidth);
        int cellZ = (int)((rayZ - startZ) / rectHeight);
        // A start outside the grid returns false, even when the cache path had no hit.
        if (cellX < 0 || cellZ < 0 || cellX >= gridWidth || cellZ >= gridHeight)
            return false;
        int[] tList = gridData[cellZ * gridWidth + cellX].triangles;

        bool found = false;
        for (int i = 0; i < tList.Length; ++i)
        {
            t = triangleData[tList[i]];
            triRect = t.rect;
            if (!(triRect.position.x > rayMaxX || triRect.positionMax.x < rayPosX || triRect.positionMax.z < rayPosZ || triRect.position.z > rayMaxZ
                || triRect.positionMax.y < rayPosY || triRect.position.y > rayMaxY))
            {
                tempNormal = t.normal;
                distp = rayX * tempNormal.x + rayY * tempNormal.y + rayZ * tempNormal.z - t.pDistance;
                if (distp < 0) //point on plane's positive side
                    continue;
                distq = rayEndX * tempNormal.x + rayEndY * tempNormal.y + rayEndZ * tempNormal.z - t.pDistance;
                if (distq >= 0)
                {
                    continue;
                }
                denom = distp - distq; //precalculate division
                distance = distp / denom; //distance from start [0-1]
                tempX = rayX + distance * rayDiffX;
                tempY = rayY + distance * rayDiffY;
                tempZ = rayZ + distance * rayDiffZ;
                tempNormal = t.edgePlaneBC.normal;
                u = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneBCDistance;
                if (u < 0 || u > 1) //bc edge
                    continue;
                tempNormal = t.edgePlaneCA.normal;
                v = tempX * tempNormal.x + tempY * tempNormal.y + tempZ * tempNormal.z - t.edgePlaneCADistance;
                if (v < 0 || 1 - u - v < 0) //ca edge
                    continue;
                // Keeps the nearest candidate. Example: hits at 0.6 and then 0.3 leave 0.3 in
                // hitInfo.
                if (distance < hitInfo.distance)
                {
                    hitInfo.triangleID = t.index;
                    hitInfo.normal = t.normal;
                    hitInfo.point.x = tempX;
                    hitInfo.point.y = tempY;
                    hitInfo.point.z = tempZ;
                    hitInfo.distance = distance;
                    found = true;
                }
            }

        }
        
        //return tri
        return found;
    }

	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
}
