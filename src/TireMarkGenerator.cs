/*
 * Draws tire-mark strips as dynamic meshes. DynamicMesh holds editable vertex, index and color
 * lists with dirty flags, and in LateUpdate it pushes only the flagged lists into its Mesh.
 * TireMarkGenerator follows one tire, and each LateUpdate starts, extends, reshapes or ends a
 * strip. The choice depends on suspension compression, drifting and a landing timer. Each step
 * writes vertex pairs that straddle the contact point. Strips come in turn from a pool of
 * instantiated prefab meshes, so a new strip recycles the oldest one.
 */
using System.Collections.Generic;
using UnityEngine;

public class DynamicMesh : MonoBehaviour {

    private MeshFilter mf;
    private Mesh mesh;

    public bool verticesDirty;
    public bool trianglesDirty;
    public bool colorsDirty;

    public List<Vector3> vertices = new List<Vector3>();
    public List<int> indices = new List<int>();
    public List<Vector2> uvs = new List<Vector2>();
    public List<Color> colors = new List<Color>();

    void Awake() {
        mf = GetComponent<MeshFilter>();
        mesh = new Mesh();
        mesh.MarkDynamic();

        // Pre-sizes for about 75 vertex pairs: 150 vertices, 150 colors and 450 indices, which is
        // six indices per quad.
        vertices.Capacity = 150;
        indices.Capacity = 450;
        colors.Capacity = 150;
    }

    public void LateUpdate() {
        if (verticesDirty) {
            mesh.SetVertices(vertices);
        }

        if (trianglesDirty) {
            mesh.SetTriangles(indices,0);
        }

        if (colorsDirty) {
            mesh.SetColors(colors);
        }

        // Flags are cleared only after the upload, and the mesh is reassigned to the filter
        // whenever any list changed.
        if (verticesDirty || trianglesDirty || colorsDirty) {
            colorsDirty = false;
            trianglesDirty = false;
            verticesDirty = false;

            mf.mesh = mesh;
        }
    }

    public void Clear() {
        vertices.Clear();
        indices.Clear();
        colors.Clear();

        mesh.Clear();
    }
}

public class TireMarkGenerator : MonoBehaviour {
    public GameObject tiremarkPrefab;
    public ArcadeCarController car;
    public TireController tire;
    

    private DynamicMesh mesh;
    private float width = 0.28f;
    private float offset = 0.1f;
    private float airTimer;
    private bool tireMarksActive;
    private bool carLanded;
    private float distanceThreshold = 4.0f;
    private float velocityThreshold = 0.35f;
    private int currentPoolID;
    private Vector3 tireRight;
    private Vector3 prevPosition = Vector3.zero;
    private List<Vector3> vertexPositions = new List<Vector3>(128);
    private int poolSize = 3;
    private List<DynamicMesh> meshPool = new List<DynamicMesh>();

    private float alpha = 1;

    void Start() {
        car.TireMarkGenerators.Add(this);

        transform.parent = null;
        transform.position = Vector3.zero;

        car.OnLand += OnCarLanded;
        Race.OnResetGame += OnResetGame;
        InitPool();
    }

    public void InitPool() {
        for(int i = 0; i < poolSize; i++) {
            GameObject go = Instantiate(tiremarkPrefab);
            DynamicMesh dm = go.GetComponent<DynamicMesh>();
            meshPool.Add(dm);
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Hands out pool entries in turn. With three meshes the ids go 0, 1, 2, 0, so each new strip
    /// clears and reuses the oldest.
    /// </summary>
    public DynamicMesh GetNextMesh() {
        DynamicMesh dm = meshPool[currentPoolID];
        currentPoolID++;
        if(currentPoolID >= meshPool.Count) {
            currentPoolID = 0;
        }
        dm.Clear();
        dm.gameObject.SetActive(true);
        return dm;
    }

	void OnResetGame () {
        ClearTiremarks();
        tireMarksActive = false;
    }

    public void Update() {

    }

    public void OnDestroy() {
        car.OnLand -= OnCarLanded;
        ClearTiremarks();
		Race.OnResetGame -= OnResetGame;
    }

    public void SetAlpha(float a) {
        alpha = a;
    }

    /// <summary>
    /// Hides every pooled strip and drops the current mesh, so EndTireMarks does nothing until a
    /// new strip starts.
    /// </summary>
    void ClearTiremarks() {
		for(int i = 0; i < meshPool.Count; i++) {
            if (meshPool[i] != null) {
                meshPool[i].gameObject.SetActive(false);
            }
        }
        mesh = null;
    }
    
    public void StartTireMarks() {
        mesh = GetNextMesh();
        tireMarksActive = true;
        // The first pair is added without a quad, so it is transparent and only anchors the strip.
        // prevPosition is left unchanged here.
        AddLinePosition(tire.contact.point + tire.contact.normal * offset);
        carLanded = false;
    }

    public void AddTireMarks() {
        Vector3 currentPosition = tire.contact.point;
        // Comparing sqrMagnitude against 4.0 means a pair is added once the contact point is at
        // least 2 units from the last recorded one.
        if((prevPosition - currentPosition).sqrMagnitude >= distanceThreshold) {
            AddLinePosition(currentPosition + tire.contact.normal * offset, true);
            prevPosition = currentPosition;
        }
    }

    public void EndTireMarks() {
        
        // A live mesh always holds the pair StartTireMarks added. Setting the last pair's alpha to
        // 0 fades the strip out at its end.
        if (mesh != null && tireMarksActive) {
            int l = mesh.vertices.Count;
            Color c = mesh.colors[l - 2];
            c.a = 0;
            mesh.colors[l - 2] = c;
            mesh.colors[l - 1] = c;
            mesh.colorsDirty = true;
            vertexPositions.Clear();
        }
        tireMarksActive = false;
    }

    public void CreateStart() {
    }

    // this one add two points with the right of the car and splits a quad
    public void AddLinePosition(Vector3 pos, bool addQuad = false) {
        vertexPositions.Add(pos);
        mesh.vertices.Add(pos - tireRight);
        mesh.vertices.Add(pos + tireRight);
        mesh.verticesDirty = true;

        Color color = tire.GetTrackData().tireMarkColor;
        color.a *= alpha;

        // A pair added without a quad is fully transparent, which fades the strip in from its
        // first edge.
        if (!addQuad) {
            color.a = 0;
        }

        mesh.colors.Add(color);
        mesh.colors.Add(color);
        mesh.colorsDirty = true;
        if (addQuad) {
			// With l = 4 the triangles are (0,1,2) and (1,2,3), which join the previous pair to
			// the new one as a quad.
			int l = mesh.vertices.Count;

            mesh.indices.Add(l - 4);
            mesh.indices.Add(l - 3);
            mesh.indices.Add(l - 2);

            mesh.indices.Add(l - 3);
            mesh.indices.Add(l - 2);
            mesh.indices.Add(l - 1);
            mesh.trianglesDirty = true;

            // From the third pair on, the previous pair is re-placed width either side of its own
            // recorded point, across the horizontal direction from vertex l-5 to l-1.
            if (mesh.vertices.Count >= 6) {
                Vector3 dir = Vector3.Cross((mesh.vertices[l - 1] - mesh.vertices[l - 5]).normalized, Vector3.up) * width;
                mesh.vertices[l - 3] = vertexPositions[vertexPositions.Count - 2] - dir;
                mesh.vertices[l - 4] = vertexPositions[vertexPositions.Count - 2] + dir;
            }
        }
        
    }

    // this one just moves the points under the wheel
    public void UpdateLinePosition(Vector3 pos) {

        // Moves only the newest pair so it follows the wheel between added pairs. Colors and
        // triangles are left as they are.
        int l = mesh.vertices.Count;
        mesh.vertices[l - 2] = pos - tireRight;
        mesh.vertices[l - 1] = pos + tireRight;
        mesh.verticesDirty = true;
    }

    public void UpdateTireMarkMesh() {
        if (tire.GetCompression() < 1.2f) {
            // Uses the same 1.2 compression limit as LateUpdate. The point sits 0.35 below the
            // tire model along the car's up axis.
            UpdateLinePosition(tire.tireModel.transform.position - car.transformUp * 0.35f);
        }
    }
    public void OnCarLanded(float time) {
        // Example: 0.6 s in the air gives 0.24, above 0.2, so marks start on landing. 0.4 s gives
        // 0.16, which does not.
        airTimer = Mathf.Clamp(time * 0.4f, 0, 0.5f);
        if (airTimer > 0.200f) {
            carLanded = true;
        }
    }
	
	void LateUpdate () {
	    // With no tire, or with a ghost car that is hidden, any open strip is closed and nothing
	    // else runs.
	    if(tire == null || (car.IsGhost() && !car.IsVisible())) {
            EndTireMarks();
            return;
        }

        tireRight = tire.transform.right * width;
        // Counts down a fixed 0.0167 each frame, not by frame time, so the maximum of 0.5 lasts
        // about 30 frames.
        airTimer -= 0.0167f;
        if (tire.GetCompression() < 1.2f) {
            // On the ground, an open strip grows while drifting or during the landing window. A
            // closed strip starts on a drift or after a long enough landing. Lifting the tire ends
            // the strip.
            if (tireMarksActive) {
                if (car.IsDrifting() || airTimer > 0.0f) {
                    AddTireMarks();
                }
                
            } else {
                if (car.IsDrifting() || carLanded) {
                    StartTireMarks();
                }
            }
        } else {
            EndTireMarks();
        }
                
        if (tireMarksActive) {
            if (car.IsDrifting()) {
                UpdateTireMarkMesh();
            }
            // A strip closes once drifting stops and the landing window has run out.
            if (!car.IsDrifting() && airTimer <= 0) {
                EndTireMarks();
            }
        }
    }
}
