/*
 * Works out, from a jersey model and a shorts model, where the printable front and back areas lie
 * in UV space, and stores image and text layers for each garment. Start runs FindCorners and then
 * JerseyLayerMap on the jersey, then the same pair on the shorts. FindCorners fills shared working
 * lists and offsets from the mesh and four corner marker children; each LayerMap method copies
 * them into garment fields and clears the lists for the next model. Layer methods act on the
 * static currentLayer, where objectId 0 is the jersey, 1 the shorts, and layerIndex picks one of
 * six slots; each change is announced through EventsManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class LayersManager : MonoBehaviour
{
    public static int layerType;

    public static int orderForLoad;

    /// <summary>
    /// Selection shared by every layer method; callers set objectId and layerIndex first. Any
    /// objectId other than 0 or 1 changes no data but still raises the events.
    /// </summary>
    public static LayerID currentLayer = new LayerID();

    public static LayersManager instance;

    /// <summary>
    /// Set by DeleteAll to the objectId it is clearing, and left at 1 afterwards.
    /// </summary>
    public static int jOrS;

    public GameObject jerseyObject;
    public GameObject shortsObject;

    public GameObject layerPrefab;
    public GameObject textLayerPrefab;


    public GameObject maskJerseyFront;
    public GameObject maskJerseyBack;

    public GameObject maskShortsFront;
    public GameObject maskShortsBack;

    public CameraControlScript ccs;

    [HideInInspector]
    private SkinnedMeshRenderer mesh;

    /// <summary>
    /// Working data for FindCorners: vertices starts as the mesh vertices and is then replaced by a
    /// remapped array, and foundIndex maps each entry of that array back to a mesh vertex index.
    /// </summary>
    private Vector3[] vertices;
    private List<int> foundIndex;

    private Vector3 upperLeft;
    private Vector3 upperRight;
    private Vector3 lowerLeft;
    private Vector3 lowerRight;



    /// <summary>
    /// Filled by FindCorners in call order: lower-left, lower-right, upper-right, upper-left. Of
    /// each corner's two UVs, the one with the smaller x goes to front and the other to back.
    /// </summary>
    [HideInInspector]
    public List<Vector2> frontCorners;
    [HideInInspector]
    public List<Vector2> backCorners;

    [HideInInspector]
    public Vector2 frontCenter;
    [HideInInspector]
    public Vector2 backCenter;

    [HideInInspector]
    public float offsetUVx;
    [HideInInspector]
    public float offsetUVy;

    //JERSEY
    private Texture2D[] jerseyLayers;
    private string[] textJerseyLayers;
    /// <summary>
    /// Slot indices in the order layers were added, one entry per add; DeleteLayer removes the
    /// first matching entry.
    /// </summary>
    private List<int> jerseyLayerIndexOrder;
    [HideInInspector]
    public List<Vector2> jerseyFrontCorners;
    [HideInInspector]
    public List<Vector2> jerseyBackCorners;
    [HideInInspector]
    public Vector2 jerseyFrontCenter;
    [HideInInspector]
    public Vector2 jerseyBackCenter;
    [HideInInspector]
    public float jerseyOffsetUVx;
    [HideInInspector]
    public float jerseyOffsetUVy;

    //SHORTS
    private Texture2D[] shortsLayers;
    private string[] textShortsLayers;
    private List<int> shortsLayerIndexOrder;
    [HideInInspector]
    public List<Vector2> shortsFrontCorners;
    [HideInInspector]
    public List<Vector2> shortsBackCorners;
    [HideInInspector]
    public Vector2 shortsFrontCenter;
    [HideInInspector]
    public Vector2 shortsBackCenter;
    [HideInInspector]
    public float shortsOffsetUVx;
    [HideInInspector]
    public float shortsOffsetUVy;

    private string layerText;

    void Awake()
    {
        instance = this;

    }
    /// <summary>
    /// FindCorners must run before each LayerMap call, because the LayerMap methods only copy and
    /// then clear what it left behind.
    /// </summary>
    void Start()
    {
        jerseyFrontCorners = new List<Vector2>();
        jerseyBackCorners = new List<Vector2>();

        frontCorners = new List<Vector2>();
        backCorners = new List<Vector2>();


        jerseyLayers = new Texture2D[6];
        shortsLayers = new Texture2D[6];

        // Every slot starts with a 1x1 texture so that LoadImage in GetLayerTexture has a texture
        // to load into.
        for (int i = 0; i < 6; i++)
        {
            jerseyLayers[i] = new Texture2D(1, 1);
            shortsLayers[i] = new Texture2D(1, 1);
        }


        textJerseyLayers = new string[6];
        textShortsLayers = new string[6];

        jerseyLayerIndexOrder = new List<int>();
        shortsLayerIndexOrder = new List<int>();

        FindCorners(jerseyObject);
        JerseyLayerMap();

        FindCorners(shortsObject);
        ShortsLayerMap();
    }

    /// <summary>
    /// Expects a SkinnedMeshRenderer on the model and corner markers among its children. The four
    /// FindUVForCorner calls must stay in this order, because the offsets and centres below read
    /// the lists by position.
    /// </summary>
    public void FindCorners(GameObject model)
    {

        Transform[] placements = model.transform.GetComponentsInChildren<Transform>();

        foundIndex = new List<int>();

        mesh = model.transform.GetComponent<SkinnedMeshRenderer>();

        // A name containing more than one code sets each matching corner, and later children
        // overwrite earlier ones.
        foreach (Transform placeChild in placements)
        {
            if (placeChild.name.Contains("UL"))
            {
                upperLeft = placeChild.localPosition;
            }
            if (placeChild.name.Contains("UR"))
            {
                upperRight = placeChild.localPosition;
            }
            if (placeChild.name.Contains("LL"))
            {
                lowerLeft = placeChild.localPosition;
            }
            if (placeChild.name.Contains("LR"))
            {
                lowerRight = placeChild.localPosition;
            }

        }

        if (mesh != null)
        {
            vertices = mesh.sharedMesh.vertices;
        }




        // For each vertex i, the nearest other vertex is recorded, so foundIndex holds one mesh
        // index per vertex; vertices sharing a position find each other at distance zero.
        int index = 0;
        for (int i = 0; i < vertices.Length; i++)
        {
            index = NearestVertexTo(vertices[i], i);
            if (index != -1)
            {
                foundIndex.Add(index);
            }
        }

        // From here on, positions in vertices line up with foundIndex, so an index returned by
        // NearestVertexTo becomes a mesh vertex through foundIndex.
        vertices = VertexFromIndex(foundIndex);

        FindUVForCorner(lowerLeft);
        FindUVForCorner(lowerRight);
        FindUVForCorner(upperRight);
        FindUVForCorner(upperLeft);


        // With frontCorners ordered LL, LR, UR, UL, the width is |UL.x - UR.x| and the height
        // |UR.y - LR.y|; for example, LR (0.4, 0.2), UR (0.4, 0.5) and UL (0.2, 0.5) give 0.2 and
        // 0.3.
        offsetUVx = Mathf.Abs(frontCorners[3].x - frontCorners[2].x);
        offsetUVy = Mathf.Abs(frontCorners[2].y - frontCorners[1].y);

        // Each centre is the lower front-right or lower back-left corner shifted by half the
        // offsets; with the numbers above, frontCenter is (0.5, 0.35).
        frontCenter = new Vector2(frontCorners[1].x + offsetUVx / 2, frontCorners[1].y + offsetUVy / 2);
        backCenter = new Vector2(backCorners[0].x + offsetUVx / 2, backCorners[0].y + offsetUVy / 2);

    }

    /// <summary>
    /// The corner values are copied into the jersey lists, so clearing the working lists afterwards
    /// leaves the jersey data intact.
    /// </summary>
    public void JerseyLayerMap()
    {
        jerseyOffsetUVx = offsetUVx;
        jerseyOffsetUVy = offsetUVy;

        jerseyFrontCenter = frontCenter;
        jerseyBackCenter = backCenter;

        foreach (Vector2 v in frontCorners)
        {
            jerseyFrontCorners.Add(v);
        }
        foreach (Vector2 v in backCorners)
        {
            jerseyBackCorners.Add(v);
        }

        frontCorners.Clear();
        backCorners.Clear();
    }

    public void ShortsLayerMap()
    {
        shortsOffsetUVx = offsetUVx;
        shortsOffsetUVy = offsetUVy;

        shortsFrontCenter = frontCenter;
        shortsBackCenter = backCenter;

        foreach (Vector2 v in frontCorners)
        {
            shortsFrontCorners.Add(v);
        }
        foreach (Vector2 v in backCorners)
        {
            shortsBackCorners.Add(v);
        }
        frontCorners.Clear();
        backCorners.Clear();
    }

    /// <summary>
    /// Takes the two entries nearest the marker, the second skipping the first, and maps both back
    /// to mesh indices so that their UVs can be split into a front corner and a back corner.
    /// </summary>
    void FindUVForCorner(Vector3 v3)
    {
        List<int> corners = new List<int>();

        int first = NearestVertexTo(v3);
        if (first != -1)
        {
            corners.Add(foundIndex[first]);
        }
        int second = NearestVertexTo(v3, first);
        if (second != -1)
        {
            corners.Add(foundIndex[second]);
        }

        SortTwoVectors(corners, mesh.sharedMesh);
        corners.Clear();
    }

    /// <summary>
    /// Reads the first two indices; for example, UVs (0.7, 0.2) and (0.2, 0.2) put (0.2, 0.2) in
    /// frontCorners. On equal x, muv1 counts as front.
    /// </summary>
    void SortTwoVectors(List<int> index, Mesh m)
    {
        Vector2 muv1 = m.uv[index[0]];
        Vector2 muv2 = m.uv[index[1]];

        if (muv1.x <= muv2.x)
        {
            frontCorners.Add(muv1);
            backCorners.Add(muv2);
        }
        else
        {
            frontCorners.Add(muv2);
            backCorners.Add(muv1);
        }
    }

    /// <summary>
    /// Linear search over the current vertices array; index names one position to skip, and -1
    /// skips none.
    /// </summary>
    public int NearestVertexTo(Vector3 point, int index = -1)
    {
        float minDistance = Mathf.Infinity;

        int nearestVertexIndex = -1;

        for (int i = 0; i < vertices.Length; i++)
        {
            float distance = Vector3.Distance(point, vertices[i]);

            if (distance < minDistance && index != i)
            {
                minDistance = distance;
                nearestVertexIndex = i;
            }
        }

        return nearestVertexIndex;
    }

    public Vector3[] VertexFromIndex(List<int> indexes)
    {
        Vector3[] all = new Vector3[indexes.Count];

        for (int i = 0; i < indexes.Count; i++)
        {
            all[i] = vertices[indexes[i]];
        }
        return all;
    }

    /// <summary>
    /// Decodes the image bytes into the selected slot's existing texture and appends the slot to
    /// the order list before raising the loaded event.
    /// </summary>
    public void GetLayerTexture(byte[] tex)
    {
        if (currentLayer.objectId == 0)
        {
            jerseyLayers[currentLayer.layerIndex].LoadImage(tex);
            jerseyLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        if (currentLayer.objectId == 1)
        {
            shortsLayers[currentLayer.layerIndex].LoadImage(tex);
            shortsLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        EventsManager.ExecOnLayerLoaded();
    }

    /// <summary>
    /// Takes over the given texture: the slot's previous texture is destroyed first.
    /// </summary>
    public void GetLayerTexture(Texture2D tex)
    {
        if (currentLayer.objectId == 0)
        {
            Destroy(jerseyLayers[currentLayer.layerIndex]);
            jerseyLayers[currentLayer.layerIndex] = tex;
            jerseyLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        if (currentLayer.objectId == 1)
        {
            Destroy(shortsLayers[currentLayer.layerIndex]);
            shortsLayers[currentLayer.layerIndex] = tex;
            shortsLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        EventsManager.ExecOnLayerLoaded();
    }

    public Texture2D ReturnTexture()
    {

        if (currentLayer.objectId == 0)
        {
            return jerseyLayers[currentLayer.layerIndex];
        }

        if (currentLayer.objectId == 1)
        {
            return shortsLayers[currentLayer.layerIndex];
        }

        return null;
    }


    /// <summary>
    /// Adding text counts as adding a layer, so the slot joins the order list; UpdateText changes
    /// only the string.
    /// </summary>
    public void GetText(string text)
    {
        if (currentLayer.objectId == 0)
        {
            textJerseyLayers[currentLayer.layerIndex] = text;
            jerseyLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        if (currentLayer.objectId == 1)
        {
            textShortsLayers[currentLayer.layerIndex] = text;
            shortsLayerIndexOrder.Add(currentLayer.layerIndex);
        }
        EventsManager.ExecOnTextInputPopup();
        EventsManager.ExecOnLayerLoaded();
    }

    public void UpdateText(string text)
    {
        if (currentLayer.objectId == 0)
        {
            textJerseyLayers[currentLayer.layerIndex] = text;
        }
        if (currentLayer.objectId == 1)
        {
            textShortsLayers[currentLayer.layerIndex] = text;

        }
        EventsManager.ExecOnTextInputPopup();
        EventsManager.ExecOnLayerTextEdit();
    }


    public string ReturnText()
    {

        if (currentLayer.objectId == 0)
        {
            return textJerseyLayers[currentLayer.layerIndex];
        }

        if (currentLayer.objectId == 1)
        {
            return textShortsLayers[currentLayer.layerIndex];
        }

        return null;
    }

    public GameObject ReturnLayerPrefab()
    {
        return layerPrefab;
    }

    /// <summary>
    /// Clears the slot's text but leaves its texture. The delete event fires while currentLayer
    /// still names the deleted slot, and only afterwards is the selection reset.
    /// </summary>
    public void DeleteLayer()
    {

        if (currentLayer.objectId == 0)
        {
            textJerseyLayers[currentLayer.layerIndex] = null;
            jerseyLayerIndexOrder.Remove(currentLayer.layerIndex);
        }
        if (currentLayer.objectId == 1)
        {
            textShortsLayers[currentLayer.layerIndex] = null;
            shortsLayerIndexOrder.Remove(currentLayer.layerIndex);
        }
        EventsManager.ExecOnLayerDelete();
        currentLayer = new LayerID();
    }
    /// <summary>
    /// Raises the delete event once for each of the twelve slots, jersey first, with currentLayer
    /// pointing at that slot. It then replaces all textures and text arrays with fresh ones, and
    /// leaves currentLayer at shorts slot 5.
    /// </summary>
    public void DeleteAll()
    {
        List<int> iterator = new List<int>();
        iterator.Add(0);
        iterator.Add(1);
        iterator.Add(2);
        iterator.Add(3);
        iterator.Add(4);
        iterator.Add(5);

        jerseyLayerIndexOrder.Clear();
        shortsLayerIndexOrder.Clear();

        jOrS = 0;

        foreach (int layerIndex in iterator)
        {
            currentLayer.objectId = jOrS;
            currentLayer.layerIndex = layerIndex;
            EventsManager.ExecOnLayerDelete();
        }
        jOrS = 1;
        foreach (int layerIndex in iterator)
        {
            currentLayer.objectId = jOrS;
            currentLayer.layerIndex = layerIndex;
            EventsManager.ExecOnLayerDelete();
        }

        for (int i = 0; i < 6; i++)
        {
            Destroy(jerseyLayers[i]);
            Destroy(shortsLayers[i]);
        }

        for (int i = 0; i < 6; i++)
        {
            jerseyLayers[i] = new Texture2D(1, 1);
            shortsLayers[i] = new Texture2D(1, 1);
        }

        textJerseyLayers = new string[6];
        textShortsLayers = new string[6];

    }

}
