// The host's part: the designer scene (build index 1) and the prefabs its scripts load or instantiate, as the
// Unity editor would hold them. Only the objects and field values the scripts look up; the art is blank.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class DesignerScene
{
    static GameObject partPrefab, presetPrefab, typePrefab, layerPrefab, textLayerPrefab;
    static List<GameObject> roots;

    // Prefabs: the models BBCreator, BBCreatorForPlayerGenerator and the thumb creators load, and the list items
    // and layer objects the scene's scripts instantiate.
    public static void RegisterPrefabs()
    {
        Resources.RegisterPrefab("Skelet/skelet", Go("skelet"));
        Resources.RegisterPrefab("Parts/BODY/model", Model("body"));
        Resources.RegisterPrefab("Parts/SHORTS/model", Model("shorts"));
        for (int n = 1; n <= 2; n++)
        {
            Resources.RegisterPrefab("Parts/JERSEY/model" + n, Model("jersey" + n));
            Resources.RegisterPrefab("Thumb/model" + n, Model("thumbJersey" + n));
        }

        var type = Ui<Button>("Type", null).gameObject;
        var chooser = type.AddComponent<TypeChooser>();
        chooser.number = Ui<Text>("Number", type.transform);
        chooser.image = Ui<RawImage>("Icon", type.transform);
        typePrefab = EngineHost.MakePrefab(type);

        presetPrefab = EngineHost.MakePrefab(Preset());
        partPrefab = EngineHost.MakePrefab(Part());

        var layer = Ui("ImageLayer", null);
        Mover(layer);
        Ui<RawImage>("IMAGE", layer.transform);
        layerPrefab = EngineHost.MakePrefab(layer);

        var textLayer = Ui("TextLayer", null);
        Mover(textLayer);
        var text = Ui<TextMeshProUGUI>("TEXT", textLayer.transform);
        text.font = Font(1);
        text.gameObject.AddComponent<TMPro.Examples.WarpTextExample>();
        textLayerPrefab = EngineHost.MakePrefab(textLayer);
    }

    // A model: a SkinnedMeshRenderer on a quad whose corners are doubled, front UVs at u 0-0.4 and back UVs at
    // u 0.5-0.9, with the UL/UR/LL/LR markers LayersManager.FindCorners looks for on those corners.
    static GameObject Model(string name)
    {
        var model = Go(name);
        var corners = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
        var mesh = new Mesh { name = name };
        mesh.vertices = new[] { corners[0], corners[1], corners[2], corners[3], corners[0], corners[1], corners[2], corners[3] };
        mesh.uv = new[] { new Vector2(0.4f, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.4f, 1),
            new Vector2(0.5f, 0), new Vector2(0.9f, 0), new Vector2(0.9f, 1), new Vector2(0.5f, 1) };
        mesh.normals = new[] { Vector3.forward, Vector3.forward, Vector3.forward, Vector3.forward, Vector3.back, Vector3.back, Vector3.back, Vector3.back };
        mesh.triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7 };
        var skin = model.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        skin.sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
        string[] markers = { "LL", "LR", "UR", "UL" };
        for (int i = 0; i < 4; i++)
            Go(markers[i], model.transform).transform.localPosition = corners[i];
        return model;
    }

    static void Mover(GameObject layer)
    {
        var mover = layer.AddComponent<IconMover>();
        mover.speed = 1f;
        mover.minScale = 0.5f;
        mover.maxScale = 2f;
    }

    // A preset button: PresetChooser and PresetsLoader read Content/No/Text, Content/Name and Content/Thumb; the
    // home/away mark is shown and hidden through its text's parent's parent (Content/HA).
    static GameObject Preset()
    {
        var preset = Ui<Button>("Preset", null).gameObject;
        var chooser = preset.AddComponent<PresetChooser>();
        var content = Ui("Content", preset.transform).transform;
        Ui<Text>("Text", Ui("No", content).transform);
        Ui<Text>("Name", content);
        Ui<RawImage>("Thumb", content);
        var ha = Ui("HA", content);
        ha.SetActive(false);
        chooser.homeAway = Ui<Text>("Text", Ui("Bg", ha.transform).transform);
        return preset;
    }

    // A part list item (Bodypart): its settings panels are switched on by SetDetails; the layer buttons wake
    // there, so their Layer.Awake reads the phase UIManager.InitializeParts sets for the jersey's or shorts' list.
    static GameObject Part()
    {
        var part = Ui<Button>("Part", null).gameObject;
        var bp = part.AddComponent<Bodypart>();
        var t = part.transform;
        bp.positioner = Ui("Positioner", t).transform;
        bp.partName = Ui<Text>("PartName", t);
        bp.number = Ui<Text>("No", t);
        bp.settingsTypes = Types(t, "Types", out bp.typeName, out bp.horizontal, out bp.typesContainer);
        bp.settingsTypes_2 = Types(t, "Types2", out bp.typeName_2, out bp.horizontal_2, out bp.typesContainer_2);
        bp.settingsColors = Ui<Animator>("Colors", t);
        bp.color_1 = Ui<Image>("Color1", bp.settingsColors.transform);
        bp.color_2 = Ui<Image>("Color2", bp.settingsColors.transform);
        bp.color_3 = Ui<Image>("Color3", bp.settingsColors.transform);
        bp.settingsEdits = Ui<Animator>("Edits", t);
        var outline = Ui<Toggle>("Outline", bp.settingsEdits.transform);
        outline.isOn = true;
        var chooser = outline.gameObject.AddComponent<OutlineChooser>();
        chooser.bodypart = bp;
        outline.onValueChanged.AddListener(chooser.ToggleOutline);
        bp.settingsLayers = Ui<Animator>("Layers", t);
        bp.settingsLayers.gameObject.SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            var button = Ui<Button>("Layer" + (i + 1), bp.settingsLayers.transform).gameObject;
            var layer = button.AddComponent<Layer>();
            layer.id.layerIndex = i;
            layer.editIcon = Ui("Edit", button.transform);
            layer.typeIcon = Ui<Image>("Type", button.transform).gameObject;
            layer.plusIcon = Ui("Plus", button.transform);
            layer.editIcon.SetActive(false);
            layer.typeIcon.SetActive(false);
        }
        bp.numberPrefab = bp.imagePrefab = typePrefab;
        bp.selectedColor = Color.yellow;
        bp.deselectedColor = Color.white;
        return part;
    }

    static Animator Types(Transform part, string name, out Text typeName, out ScrollRect scroll, out GameObject container)
    {
        var panel = Ui<Animator>(name, part);
        panel.gameObject.SetActive(false);
        typeName = Ui<Text>("TypeName", panel.transform);
        scroll = Ui<ScrollRect>("Scroll", panel.transform);
        container = Ui("Content", scroll.transform);
        scroll.content = (RectTransform)container.transform;
        return panel;
    }

    static TMP_FontAsset Font(int n) => Resources.Load<TMP_FontAsset>("Fonts/" + n + "SDF");

    // Object makers: a root is made switched off (and, while a scene is built, switched on at its end); a child
    // is made under its parent.
    static GameObject Go(string name, Transform parent = null) => Place(new GameObject(name), parent);
    static GameObject Ui(string name, Transform parent) => Place(new GameObject(name, typeof(RectTransform)), parent);
    static T Go<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();
    static T Ui<T>(string name, Transform parent) where T : Component => Ui(name, parent).AddComponent<T>();

    static GameObject Place(GameObject go, Transform parent)
    {
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
            return go;
        }
        go.SetActive(false);
        if (roots != null)
            roots.Add(go);
        return go;
    }
}
