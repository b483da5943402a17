/*
 * Places an uploaded image or typed text on the jersey or shorts texture as three copies on the
 * front mask and three on the back mask. Awake subscribes each instance to the static layer
 * events, so every Layer hears each press, load, delete and text edit, and each handler first
 * checks that LayersManager.currentLayer is its own id. Loading runs GetTexture or GetText, which
 * build the copies through CreateLayer. Update then moves a copy that strays too far from its
 * centre, and GetUVPosNormal turns the camera toward the copy nearest a centre. SetLayer must have
 * filled the model, masks, corners and prefabs first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Layer : MonoBehaviour
{
    public GameObject editIcon;
    public GameObject typeIcon;
    public GameObject plusIcon;
    public Sprite imageType;
    public Sprite textType;
    /// <summary>
    /// DeleteLayer compares objectId and layerIndex one by one, while the other handlers compare
    /// the whole value with Equals; GetUVPosNormal reads objectId 0 as the jersey and any other
    /// value as the shorts.
    /// </summary>
    public LayerID id;
    /// <summary>
    /// Holds three copies per side after CreateLayer, one per loop step; DeleteLayer destroys
    /// indices 0 to 2, so each list must hold exactly three.
    /// </summary>
    List<GameObject> frontLayer = new List<GameObject>();
    List<GameObject> backLayer = new List<GameObject>();
    /// <summary>
    /// True while copies exist; HasLayer shows it through the plus, edit and type icons.
    /// </summary>
    bool hasLayer = false;
    string layerText = string.Empty;
    private GameObject model;
    private SkinnedMeshRenderer mesh;
    private CameraControlScript ccs;
    /// <summary>
    /// A 1x1 placeholder until GetTexture swaps in the loaded texture; all six image copies point
    /// at this one texture object.
    /// </summary>
    private Texture2D image;
    List<Vector2> frontCorners;
    List<Vector2> backCorners;
    private Vector2 frontCenter;
    private Vector2 backCenter;
    private float offsetUVx;
    private float offsetUVy;
    /// <summary>
    /// Update only moves copies while this is true, and SetMovable hands the value to every
    /// IconMover.
    /// </summary>
    private bool movable = false;
    private GameObject maskFront;
    private GameObject maskBack;
    private Texture2D tex;
    List<IconMover> layerMovers;
    /// <summary>
    /// Index of the copy CreateLayer is adding, equal to each list's count before the add; it is
    /// reset to 0 whenever the copies are cleared.
    /// </summary>
    int j = 0;
    /// <summary>
    /// Empty scene object made by CreateRotator and used only as a scratch transform that turns a
    /// normal into a rotation; GetUVPosNormal needs it to exist.
    /// </summary>
    private GameObject dummy;
    private GameObject layerPrefab;
    private GameObject textLayerPrefab;
    /// <summary>
    /// 0 for an image layer, 1 for text; set by GetTexture or GetText and read by PressedButton to
    /// pick the editing tools.
    /// </summary>
    private int layerType;
    /// <summary>
    /// Width of an image copy in mask units; its height is texWidth * aspect.
    /// </summary>
    private float texWidth = 0.1f;
    private float aspect;

    void Awake()
    {
        id.objectId = GameManager.GetObjectId();
        // A -1 id destroys the GameObject, but Destroy only takes effect at the end of the frame,
        // so the rest of Awake still runs.
        if (id.objectId == -1 ) { Destroy(this.gameObject); }
        tex= new Texture2D(1, 1);
        layerMovers= new List<IconMover>();
        // The events are static members of EventsManager, so every Layer in the scene receives
        // each one and filters by id; OnDestroy removes these same five handlers.
        EventsManager.OnLayerPressed += PressedButton;
        EventsManager.OnLayerLoaded += GetTexture;
        EventsManager.OnLayerLoaded += GetText;
        EventsManager.OnLayerDelete += DeleteLayer;
        EventsManager.OnLayerTextEdit += UpdateText;
        SetLayer();
        StartCoroutine(CreateRotator());
    }

    private IEnumerator CreateRotator()
    {
        // The object is created after one frame end, and its name is set from this component's
        // name after a second one.
        yield return new WaitForEndOfFrame();
        dummy= new GameObject();
        yield return new WaitForEndOfFrame();
        dummy.name = name + "_Rotator";
       
    }

    public void SetLayer()
    {
        // Only the JERSEY and SHORTS phases fill these references; in any other phase they keep
        // their earlier values or stay null.
        if (GameManager.gamePhase.Equals(GameManager.PHASE.JERSEY))
        {
            model = LayersManager.instance.jerseyObject;
            ccs = LayersManager.instance.ccs;
            mesh = model.transform.GetComponent<SkinnedMeshRenderer>();
            frontCenter = LayersManager.instance.jerseyFrontCenter;
            backCenter = LayersManager.instance.jerseyBackCenter;
            offsetUVx = LayersManager.instance.jerseyOffsetUVx;
            offsetUVy = LayersManager.instance.jerseyOffsetUVy;
            maskFront = LayersManager.instance.maskJerseyFront;
            maskBack = LayersManager.instance.maskJerseyBack;
            frontCorners = LayersManager.instance.jerseyFrontCorners;
            backCorners = LayersManager.instance.jerseyBackCorners;
            layerPrefab = LayersManager.instance.layerPrefab;
            textLayerPrefab = LayersManager.instance.textLayerPrefab;
        }
        if (GameManager.gamePhase.Equals(GameManager.PHASE.SHORTS))
        {
            model = LayersManager.instance.shortsObject;
            ccs = LayersManager.instance.ccs;
            mesh = model.transform.GetComponent<SkinnedMeshRenderer>();
            frontCenter = LayersManager.instance.shortsFrontCenter;
            backCenter = LayersManager.instance.shortsBackCenter;
            offsetUVx = LayersManager.instance.shortsOffsetUVx;
            offsetUVy = LayersManager.instance.shortsOffsetUVy;
            maskFront = LayersManager.instance.maskShortsFront;
            maskBack = LayersManager.instance.maskShortsBack;
            frontCorners = LayersManager.instance.shortsFrontCorners;
            backCorners = LayersManager.instance.shortsBackCorners;
            layerPrefab = LayersManager.instance.layerPrefab;
            textLayerPrefab = LayersManager.instance.textLayerPrefab;
        }


    }

    /// <summary>
    /// Makes this layer current and broadcasts the press, so this instance and every other Layer
    /// re-evaluate themselves in PressedButton.
    /// </summary>
    public void AddEditLayer()
    {
        LayersManager.currentLayer = id;
        EventsManager.ExecOnLayerPressed();
        GameManager.instance.uiManager.ColorPressed(false, false);
    }

    public void PressedButton()
    {
        // For the current layer, an empty slot opens the add popup and hides the tools, while a
        // filled one turns the camera toward its copies and opens image or text tools.
        if (this.id.Equals(LayersManager.currentLayer))
        {
            if (hasLayer == false)
            {
                EventsManager.ExecOnLayerPopup();
                ToolsManager.instance.ToggleTools(false);
            }
            else
            {
                GetUVPosNormal();
                movable = true;
                SetMovable();
                if (layerType==0)
                {
                    ToolsManager.instance.ToggleEdit(false);
                }
                else
                {
                    ToolsManager.instance.ToggleEdit(true);
                    LayerEdit.instance.color1.color = layerMovers[0].def;
                    LayerEdit.instance.color2.color = layerMovers[0].gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");
                    LayerEdit.instance.curve.value = layerMovers[0].gameObject.GetComponentInChildren<TMPro.Examples.WarpTextExample>().CurveScale;
                    LayerEdit.instance.moverForColor = layerMovers[0];
                    // The font index comes from the material name: the text before the first 'S'
                    // is parsed as a one-based number, so a name beginning "3S" selects index 2.
                    LayerEdit.instance.ChooseType(int.Parse(layerMovers[0].gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().fontMaterial.name.Split('S')[0]) - 1);
                }
                ToolsManager.instance.ToggleTools(true);
            }

        }
        else
        {
            // Every other layer stops its copies moving; the tools are hidden only when the
            // current layer index is -1.
            movable= false;
            SetMovable();
            if (LayersManager.currentLayer.layerIndex == -1)
            {
                ToolsManager.instance.ToggleTools(false);
            }
        }
    }

    public void HasLayer(bool t)
    {
        hasLayer = t;
        plusIcon.SetActive(!hasLayer);
        editIcon.SetActive(hasLayer);
        typeIcon.SetActive(hasLayer);
    }

    public void GetTexture()
    {
        // GetTexture and GetText both listen to OnLayerLoaded, and LayersManager.layerType decides
        // which of them acts.
        if (LayersManager.currentLayer.Equals(id) && LayersManager.layerType==0)
        {
            layerType = 0;
            HasLayer(true);
            // Frees the previous texture before taking the loaded one.
            Destroy(tex);
            tex= LayersManager.instance.ReturnTexture();
            // Height over width: a 200-wide, 100-high image gives 0.5, so each copy becomes 0.1 by
            // 0.05.
            aspect = (tex.height*1.0f) / (tex.width *1.0f);
            CreateLayer();
            movable = true;
            SetMovable();
            ToolsManager.instance.ToggleEdit(false);
        }
    }

    public void GetText()
    {
        if (LayersManager.currentLayer.Equals(id) && LayersManager.layerType == 1)
        {
            layerType = 1;
            HasLayer(true);
            layerText= LayersManager.instance.ReturnText();
            CreateLayer();
            // layerMovers[0] is the first front copy, so the editor's swatches, curve and mover
            // are filled from it; a new text starts on font 0.
            LayerEdit.instance.color1.color = layerMovers[0].def;
            LayerEdit.instance.color2.color = layerMovers[0].gameObject.GetComponentInChildren<TMPro.TextMeshProUGUI>().fontMaterial.GetColor("_OutlineColor");
            LayerEdit.instance.curve.value = layerMovers[0].gameObject.GetComponentInChildren<TMPro.Examples.WarpTextExample>().CurveScale;
            LayerEdit.instance.moverForColor = layerMovers[0];
            LayerEdit.instance.ChooseType(0);
            movable = true;
            SetMovable();
            ToolsManager.instance.ToggleEdit(true);
        }
    }

    void Update()
    {
        if (movable)
        {
            // A copy at least 3.8 offsetUVx from its centre along x is moved six offsetUVx, the
            // direction chosen against the other side's centre. Copies sit two offsetUVx apart, so
            // six is the row's span: copies at x, x+2 and x+4 with the last moved back become x-2,
            // x and x+2.
            int maxDistancePos = FindMaxDistance(frontLayer, frontCenter);
            if(maxDistancePos != -1)
            {
                if (frontLayer[maxDistancePos].transform.localPosition.x < backCenter.x)
                {
                    frontLayer[maxDistancePos].transform.localPosition = new Vector3(frontLayer[maxDistancePos].transform.localPosition.x + offsetUVx*6, frontLayer[maxDistancePos].transform.localPosition.y, 0);
                }
                else
                {
                    frontLayer[maxDistancePos].transform.localPosition = new Vector3(frontLayer[maxDistancePos].transform.localPosition.x - offsetUVx*6, frontLayer[maxDistancePos].transform.localPosition.y, 0);
                }
            }
            maxDistancePos = FindMaxDistance(backLayer, backCenter);
            if(maxDistancePos != -1)
            {
                // The back row does the same, with its direction chosen against frontCenter.x.
                if (backLayer[maxDistancePos].transform.localPosition.x < frontCenter.x)
                {
                    backLayer[maxDistancePos].transform.localPosition = new Vector3(backLayer[maxDistancePos].transform.localPosition.x + offsetUVx*6, backLayer[maxDistancePos].transform.localPosition.y, 0);
                }
                else
                {
                    backLayer[maxDistancePos].transform.localPosition = new Vector3(backLayer[maxDistancePos].transform.localPosition.x - offsetUVx*6, backLayer[maxDistancePos].transform.localPosition.y, 0);
                }
            }
        }

    }

    public void SetMovable()
    {
        foreach (IconMover m in layerMovers)
        {
            m.SetMovable(movable);
        }
    }

    public void CreateLayer()
    {
        // i takes -2, 0 and 2, giving three copies per side spaced two offsetUVx apart; i = -2
        // puts a copy two offsets right of the base point and i = 2 two offsets left.
        for (int i = -2; i < 3; i += 2)
        {
            // Reads the static LayersManager.layerType rather than this instance's field, so the
            // manager must already hold the type being loaded.
            if (LayersManager.layerType == 0)
            {
                frontLayer.Add(Instantiate(layerPrefab));
                frontLayer[j].transform.GetComponentInChildren<UnityEngine.UI.RawImage>().texture = tex;
                typeIcon.GetComponent<UnityEngine.UI.Image>().sprite = imageType;
                frontLayer[j].GetComponent<RectTransform>().sizeDelta = new Vector2(texWidth, texWidth * aspect);
            }
            else
            {
                frontLayer.Add(Instantiate(textLayerPrefab));
                frontLayer[j].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText(layerText);
                frontLayer[j].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().fontMaterial.SetFloat("_OutlineWidth", 0.25f);
                // Centres the child named TEXT inside the copy's rect, so the prefab needs a child
                // with that name.
                frontLayer[j].transform.Find("TEXT").localPosition = frontLayer[j].GetComponent<RectTransform>().rect.center;
                typeIcon.GetComponent<UnityEngine.UI.Image>().sprite = textType;
            }
            // With worldPositionStays false the positions set below are mask-local, the same space
            // as the corners and centres.
            frontLayer[j].transform.SetParent(maskFront.transform, false);
            // The base point is the front mask's second corner, inset a quarter offset both ways
            // for object 1, and for other objects half an offset in x and three quarters in y.
            if (id.objectId == 1)
            {
                frontLayer[j].transform.localPosition = new Vector3(frontCorners[1].x + offsetUVx / 4 - (offsetUVx * i), frontCorners[1].y + offsetUVy / 4 - 0, frontLayer[j].transform.localPosition.z);
            }
            else
            {
                frontLayer[j].transform.localPosition = new Vector3(frontCorners[1].x + offsetUVx / 2 - (offsetUVx * i), frontCorners[1].y + offsetUVy / 4 * 3 - 0, frontLayer[j].transform.localPosition.z);
            }
            // Movers are added front then back at each step, so layerMovers[0] is the first front
            // copy.
            layerMovers.Add(frontLayer[j].GetComponent<IconMover>());

            if (LayersManager.layerType == 0)
            {
                backLayer.Add(Instantiate(layerPrefab));
                backLayer[j].transform.GetComponentInChildren<UnityEngine.UI.RawImage>().texture = tex;
                typeIcon.GetComponent<UnityEngine.UI.Image>().sprite = imageType;
                backLayer[j].GetComponent<RectTransform>().sizeDelta = new Vector2(texWidth, texWidth * aspect);
            }
            else
            {
                backLayer.Add(Instantiate(textLayerPrefab));
                backLayer[j].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText(layerText);
                backLayer[j].transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().fontMaterial.SetFloat("_OutlineWidth", 0.25f);
                backLayer[j].transform.Find("TEXT").localPosition = backLayer[j].GetComponent<RectTransform>().rect.center;
                typeIcon.GetComponent<UnityEngine.UI.Image>().sprite = textType;
            }
            backLayer[j].transform.SetParent(maskBack.transform, false);
            if (id.objectId == 1)
            {
                // Back copies start one further offsetUVx to the left of the back mask's first
                // corner.
                backLayer[j].transform.localPosition = new Vector3(backCorners[0].x + offsetUVx / 4 - (offsetUVx) - (offsetUVx * i), backCorners[0].y + offsetUVy / 4 - 0, backLayer[j].transform.localPosition.z);
            }
            else
            {
                backLayer[j].transform.localPosition = new Vector3(backCorners[0].x + offsetUVx / 2 - offsetUVx - (offsetUVx * i), backCorners[0].y + offsetUVy / 4 * 3 - 0, backLayer[j].transform.localPosition.z);

            }
            layerMovers.Add(backLayer[j].GetComponent<IconMover>());
            j++;

        }
        // movable is set here, but the callers push it to the movers through SetMovable.
        GetUVPosNormal();
        movable = true;
        ToolsManager.instance.ToggleTools(true);
    }

    public void DeleteLayer()
    {
        // Both id fields must match and copies must exist, so a delete event for another slot or
        // an empty one does nothing.
        if(LayersManager.currentLayer.objectId == id.objectId && LayersManager.currentLayer.layerIndex==id.layerIndex && hasLayer)
        {
            movable = false;
            SetMovable();
            HasLayer(false);
            // Destroys the three copies per side that CreateLayer makes; the lists and j are then
            // reset so the next CreateLayer indexes from 0.
            for (int i = 0; i < 3; i++)
            {
                Destroy(frontLayer[i]);
                Destroy(backLayer[i]);
            }
            layerMovers.Clear();
            frontLayer.Clear();
            backLayer.Clear();
            tex= new Texture2D(1, 1);
            layerText =string.Empty;
            j = 0;
            ToolsManager.instance.ToggleTools(false);
        }
    }

    /// <summary>
    /// Returns the copy farthest from center along x among those at least 3.8 offsetUVx away, or -1
    /// for an empty list or when none is that far; with offsetUVx 0.1, copies 0.2 and 0.45 away
    /// give the second index.
    /// </summary>
    int FindMaxDistance(List<GameObject> l, Vector2 center)
    {
        float maxDistance = float.NegativeInfinity;
        int maxDistancePos = -1;
        int i = 0;

        foreach (GameObject g in l)
        {
            float dist = Mathf.Abs((center.x - g.transform.localPosition.x));

            if (dist > maxDistance && dist >= offsetUVx*3.8) { maxDistance = dist; maxDistancePos = i; }
            i++;
        }
        return maxDistancePos;
    }

    /// <summary>
    /// Index of the copy nearest center along x, or -1 for an empty list; on a tie the first wins.
    /// </summary>
    int FindMinDistance(List<GameObject> l, Vector2 center)
    {
        float minDistance = float.PositiveInfinity;
        int minDistancePos = -1;
        int i = 0;

        foreach (GameObject g in l)
        {
            float dist = Mathf.Abs((center.x - g.transform.localPosition.x));

            if (dist < minDistance) { minDistance = dist; minDistancePos = i; }
            i++;
        }
        return minDistancePos;
    }
    /// <summary>
    /// Takes the copy nearest its centre on each side, keeps the closer of the two, finds the
    /// vertex whose UV lies nearest that copy's mask position and turns the camera to the yaw of
    /// that vertex's normal. Both lists must be non-empty, since a -1 index throws, and dummy must
    /// already exist.
    /// </summary>
    public void GetUVPosNormal()
    {
        if(id.objectId == 0)
        {
            mesh = DesignManager.instance.bbc.GetJerseyMesh();
        }
        else
        {
            mesh = DesignManager.instance.bbc.GetShortsMesh();
        }
        int minDistancePosFront = FindMinDistance(frontLayer, frontCenter);
        int minDistancePosBack = FindMinDistance(backLayer, backCenter);
        // x alone picks the candidate on each side; the full 2D distance then decides between
        // front and back.
        float distanceFront = Vector2.Distance(frontLayer[minDistancePosFront].transform.localPosition, frontCenter);
        float distanceBack = Vector2.Distance(backLayer[minDistancePosBack].transform.localPosition, backCenter);
        int[] normalIndex = new int[2];
        if (distanceFront < distanceBack)
        {
            // The copy's mask-local position is compared directly with the mesh UVs.
            normalIndex[0] = FindUVIndex(frontLayer[minDistancePosFront].transform.localPosition);
        }
        else
        {
            normalIndex[0] = FindUVIndex(backLayer[minDistancePosBack].transform.localPosition);
        }

        if(normalIndex.Length != 0)
        {
            Transform selectedTransformRotation = dummy.transform;
            Vector3 selectedPos = mesh.transform.position;
            Vector3 selectedNormal = mesh.sharedMesh.normals[normalIndex[0]];
            // TransformVector applies the mesh transform's rotation and scale to bring the normal
            // into world space; LookRotation on dummy gives a rotation whose y Euler angle is the
            // yaw passed to the camera.
            selectedNormal = mesh.transform.TransformVector(selectedNormal);
            selectedTransformRotation.position = selectedPos;
            selectedTransformRotation.rotation = Quaternion.LookRotation(selectedNormal);
            ccs.RotateToHorizontal(selectedTransformRotation.rotation.eulerAngles.y);
        }
    }

    /// <summary>
    /// Only the current layer reacts, and all six copies get the manager's latest text.
    /// </summary>
    public void UpdateText()
    {
        if (this.id.Equals(LayersManager.currentLayer))
        {
            layerText = LayersManager.instance.ReturnText();
            foreach(GameObject g in frontLayer)
            {
                g.transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = layerText;
            }
            foreach(GameObject g in backLayer)
            {
                g.transform.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = layerText;
            }
        }
        
    }


    private int FindUVIndex(Vector3 v3)
    {
        return NearestVertexTo(v3, mesh.sharedMesh);
    }
    /// <summary>
    /// Linear scan of every UV, each widened to a Vector3 with z 0, so the point's z does not
    /// change which vertex wins; the vertex at index is skipped, and the default -1 skips none. A
    /// mesh without UVs gives -1.
    /// </summary>
    public int NearestVertexTo(Vector3 point, Mesh m, int index = -1)
    {
        float minDistance = Mathf.Infinity;
        int nearestVertex = -1;
        for (int i = 0; i < m.uv.Length; i++)
        {
            float distance = Vector3.Distance(point, m.uv[i]);
            if (distance < minDistance && index != i)
            {
                minDistance = distance;
                nearestVertex = i;
            }
        }

        return nearestVertex;
    }

    /// <summary>
    /// Clears the copies like DeleteLayer, but without the current-layer check and without hiding
    /// the tools.
    /// </summary>
    private void DeleteForLoad()
    {
        if (hasLayer)
        {
            movable = false;
            SetMovable();
            HasLayer(false);
            for (int i = 0; i < 3; i++)
            {
                Destroy(frontLayer[i]);
                Destroy(backLayer[i]);
            }
            layerMovers.Clear();
            frontLayer.Clear();
            backLayer.Clear();
            tex = new Texture2D(1, 1);
            layerText = string.Empty;
            j = 0;
        }
    }

    /// <summary>
    /// Takes the handlers off the static events so they no longer call into this destroyed
    /// component.
    /// </summary>
    void OnDestroy()
    {
        EventsManager.OnLayerPressed -= PressedButton;
        EventsManager.OnLayerLoaded -= GetTexture;
        EventsManager.OnLayerLoaded -= GetText;
        EventsManager.OnLayerDelete -= DeleteLayer;
        EventsManager.OnLayerTextEdit -= UpdateText;
    }
}
