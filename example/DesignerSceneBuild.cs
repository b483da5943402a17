// The host's part: the designer scene's objects. Every root is built switched off and switched on at the end,
// managers first, so each Awake and Start finds the fields set, as after a scene load in Unity. LayersManager
// comes before UIManager: the layer buttons UIManager.Start makes read the corners LayersManager.Start finds.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class DesignerScene
{
    /// <summary>
    /// Place adds every parentless object to roots while the list exists, so each root made below
    /// is collected in creation order and switched on in that order at the end. The prefab fields
    /// read here (partPrefab, presetPrefab, typePrefab, layerPrefab, textLayerPrefab) are filled by
    /// RegisterPrefabs, which must have run first or they stay null.
    /// </summary>
    public static void Build()
    {
        // Must be set before the first Go call. The order in which roots are appended is the order
        // they wake, which is why LayersManager is made before UIManager.
        roots = new List<GameObject>();
        // A ZenvirixCMS is made only when FindObjectOfType finds none already loaded, so loading
        // this scene again does not add a second one. Only the one made here gets developmentBuild
        // set.
        if (Object.FindObjectOfType<ZenvirixCMS>() == null)
            Go<ZenvirixCMS>("ZenvirixCMS").developmentBuild = true;
        Go<EventSystem>("EventSystem");
        var lm = Go<LayersManager>("LayersManager");
        var gm = Go<GameManager>("GameManager");
        var ui = Go<UIManager>("UIManager");
        var am = Go<AnimationManager>("AnimationManager");
        var dm = Go<DataManagerJersey>("DataManagerJersey");
        var design = Go<DesignManager>("DesignManager");
        var colors = Go<ColorManager>("ColorManager");
        Go<FontManager>("FontManager");
        var tools = Go<ToolsManager>("ToolsManager");
        var rcc = Go<RenderCamerasController>("RenderCamerasController");
        var save = Go<SaveHelper>("SaveHelper");
        Go<GameDetails>("GameDetails");
        var tokens = Go<TokenManager>("TokenManager");

        gm.uiManager = ui;
        gm.dataManager = dm;
        // All three fields point at one array instance, so changing an element through any of them
        // changes it for the other two.
        gm.JerseyPatternColors = gm.ShortsPatternColors = gm.NeckPatternColors = new[] { 3, 2, 1 };
        ui.animationManager = am;
        ui.layersManager = lm;
        ui.partPrefab = partPrefab;
        // Details sets a type panel for each type name given and colours unless told otherwise. So
        // NECK gets two panels (NECK, PATTERN), NUMBER and NAME get FONT plus the edits panel, and
        // LAYERS gets neither types nor colours. The lines below address entries by index, so
        // reordering this list means updating them.
        ui.jerseyParts = new List<PartDetails> { Details("DESIGN", "01", "PATTERN"), Details("NECK", "02", "NECK", "PATTERN"),
            Details("SHOULDER", "03", "PATTERN"), Details("NUMBER", "04", "FONT", edits: true), Details("NAME", "05", "FONT", edits: true),
            Details("LAYERS", "06", colors: false) };
        // Index 1 is the NECK entry.
        ui.jerseyParts[1].imageType = true;
        // Here index 1 is the shorts' LAYERS entry.
        ui.shortsParts = new List<PartDetails> { Details("DESIGN", "01", "PATTERN"), Details("LAYERS", "02", colors: false) };
        // Both indices point at the LAYERS entries, the only parts whose items get the layer
        // buttons' panel.
        ui.jerseyParts[5].settingsLayers = ui.shortsParts[1].settingsLayers = true;
        dm.versionData = "JerseyDesigner1";
        dm.layerManager = lm;
        // The plain and text layer prefabs come from RegisterPrefabs.
        lm.layerPrefab = layerPrefab;
        lm.textLayerPrefab = textLayerPrefab;

        // The jersey, shorts, neck and shoulder "canvases": the pattern quads their render cameras draw into the
        // model's textures, with the number, the names, the layer masks and the loaded textures in front of them.
        var render = Go("RenderSetup").transform;
        // Each RenderTarget call returns the 8x8 texture SaveHelper keeps and hands
        // RenderCamerasController the switched-off camera object that draws into it.
        save.jersey = RenderTarget("Jersey", render, out rcc.jerseyDesign);
        save.shorts = RenderTarget("Shorts", render, out rcc.shortsDesign);
        save.neck = RenderTarget("Neck", render, out rcc.neck);
        save.shoulder = RenderTarget("Shoulder", render, out rcc.shoulder);
        // Each pattern quad is shared by DesignManager and ColorManager, so both act on the same
        // renderer and material.
        design.jerseyPattern = colors.jerseyCanvas = Quad("JerseyCanvas", render);
        design.shortsPattern = colors.shortsCanvas = Quad("ShortsCanvas", render);
        design.neckPattern = colors.neckCanvas = Quad("NeckCanvas", render);
        design.shoulderPattern = colors.shoulderCanvas = Quad("ShoulderCanvas", render);
        // The waist quad is known only to ColorManager and has no render target of its own.
        colors.waistCanvas = Quad("WaistCanvas", render);
        var jersey = Ui("JerseyTexts", render).transform;
        // Both objects are shared with SaveHelper and start with placeholder text.
        colors.backNumber = save.jerseyNumber = Tmp("BackNumber", jersey, "23").gameObject;
        // Only the back number is flagged as the jersey's; the shorts number at 243 keeps
        // NumberController's default.
        colors.backNumber.AddComponent<NumberController>().jersey = true;
        colors.playerName = save.jerseyName = Tmp("PlayerName", jersey, "PLAYER").gameObject;
        colors.playerName.AddComponent<NameController>();
        var teamName = Ui<TeamNameController>("TeamName", jersey);
        // This TMP child is the text TeamNameSetter writes to, through nameOnJersey at 306.
        var nameOnJersey = Tmp("Text", teamName.transform, "TEAM");
        lm.maskJerseyFront = Ui("MaskJerseyFront", jersey);
        lm.maskJerseyBack = Ui("MaskJerseyBack", jersey);
        save.jerseyLoadedTexture = Ui<RawImage>("JerseyLoaded", jersey).gameObject;
        save.neckLoadedTexture = Ui<RawImage>("NeckLoaded", jersey).gameObject;
        save.shoulderLoadedTexture = Ui<RawImage>("ShoulderLoaded", jersey).gameObject;
        var shorts = Ui("ShortsTexts", render).transform;
        Tmp("ShortsNumber", shorts, "23").gameObject.AddComponent<NumberController>();
        lm.maskShortsFront = Ui("MaskShortsFront", shorts);
        lm.maskShortsBack = Ui("MaskShortsBack", shorts);
        save.shortsLoadedTexture = Ui<RawImage>("ShortsLoaded", shorts).gameObject;
        // The jersey template copies the first jersey model (model1), and the shorts template
        // copies the single shorts model.
        lm.jerseyObject = Template("JerseyTemplate", "Parts/JERSEY/model1", render);
        lm.shortsObject = Template("ShortsTemplate", "Parts/SHORTS/model", render);

        // The player on the skeleton, the camera helpers of the phases and the cameras.
        var player = Go<BBCreator>("Player");
        design.bbc = player;
        // The TextController sits on a MeshRenderer child of the player, whose material is set on
        // the next line.
        ui.rotirajuciTekst = Go<MeshRenderer>("RotatingText", player.transform).gameObject.AddComponent<TextController>();
        ui.rotirajuciTekst.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        // These helpers must exist before Cameras runs, because the camera rig is placed at
        // defaultHelper's position.
        ui.jerseyHelper = Helper("JerseyHelper", new Vector3(0, 1.3f, 0), 40f);
        ui.shortsHelper = Helper("ShortsHelper", new Vector3(0, 0.6f, 0), 40f);
        ui.defaultHelper = Helper("DefaultHelper", new Vector3(0, 1f, 0), 60f);
        // The result holds the orbit camera at index 0 and the UI camera at index 1, as used at
        // 338 to 345. Cameras also sets gm.css, which 265 reads.
        var cameras = Cameras(gm, ui, lm, am, player);

        // The canvas: the menus AnimationManager opens in turn (load screen, main, jersey, shorts, preview),
        // the editing panels and the popups.
        var canvas = Ui<Canvas>("Canvas", null).transform;
        var enabler = canvas.gameObject.AddComponent<ScreenEnabler>();
        // The empty array rather than null matters: Popup copies screens into a new List, which
        // would throw on null.
        enabler.screens = new GameObject[0];
        // This must follow Cameras, since gm.css is null before it.
        Ui<TouchCameraRotator>("TouchArea", canvas).cameraScript = gm.css;
        var loadScreen = Menu("LoadScreen", canvas).gameObject.AddComponent<LoadScreen>();
        loadScreen.loadImage = Ui<Image>("LoadImage", loadScreen.transform);
        // The load bar starts empty.
        loadScreen.loadImage.fillAmount = 0;
        var main = Menu("MainMenu", canvas).transform;
        var jerseyMenu = Menu("JerseyMenu", canvas, ui.LoadJersey).transform;
        // The lambda reads ui.shortsPool only when the menu opens, so it sees the pool PartList
        // assigns at 321, even though that line runs later.
        var shortsMenu = Menu("ShortsMenu", canvas, ui.LoadShorts, () => ui.shortsPool.SetActive(true)).transform;
        var preview = Menu("PreviewMenu", canvas).transform;
        // The LoadScreen and the Transforms are turned back into the Animators Menu added.
        am.menus = new[] { loadScreen.GetComponent<Animator>(), main.GetComponent<Animator>(), jerseyMenu.GetComponent<Animator>(),
            shortsMenu.GetComponent<Animator>(), preview.GetComponent<Animator>() };

        gm.miroliaImage = Ui("MiroliaImage", main);
        gm.miroliaLogo = Ui("MiroliaLogo", main);
        // The same PresetsLoader is reachable as ui.presetsLoader and through the local presets.
        var presets = ui.presetsLoader = Ui<PresetsLoader>("PresetsLoader", main);
        presets.presets = Ui<ScrollRect>("Presets", main);
        presets.presetsHolder = Ui("PresetsHolder", presets.presets.transform);
        // Pointing the ScrollRect's content at the holder makes the holder's children the scrolled
        // items.
        presets.presets.content = (RectTransform)presets.presetsHolder.transform;
        // Normal and premium presets use one prefab.
        presets.presetPrefab = presets.presetPrefabPremium = presetPrefab;
        presets.selectedColor = Color.yellow;
        presets.deselectedColor = Color.white;
        // One scroll speed is shared by the presets loader and UIManager.
        presets.speedOfScrollForButtons = ui.speedOfScrollForButtons = 1f;
        // The store's list starts with its title: PresetsLoader takes store preset i from child i + 1 and reuses
        // the switched-off buttons the scene holds there (ActivatePresets switches one on per store jersey).
        presets.presetsHolderPremium = Ui("PresetsHolderPremium", main);
        Ui<Text>("StoreTitle", presets.presetsHolderPremium.transform).text = "STORE";
        // The six copies take children 1 to 6, after the title at child 0.
        for (int i = 0; i < 6; i++)
            Object.Instantiate(presetPrefab, presets.presetsHolderPremium.transform).SetActive(false);
        presets.loadButton = Ui<Button>("LoadButton", main);
        presets.homeButton = Ui<Button>("HomeButton", main);
        presets.homeButton.gameObject.AddComponent<HomeAwayButton>();
        presets.awayButton = Ui<Button>("AwayButton", main);
        presets.awayButton.gameObject.AddComponent<HomeAwayButton>();
        presets.buyButton = Ui<Button>("BuyButton", main);
        var buy = presets.buyButton.gameObject.AddComponent<BuyItem>();
        buy.price = Tmp("Price", buy.transform, "");
        buy.buyItem = buy.gameObject.AddComponent<CanvasGroup>();
        presets.teamName = Ui<Text>("StoreTeamName", main).gameObject;
        var setter = Ui<TeamNameSetter>("TeamNameSetter", main);
        setter.teamNameInput = Ui<InputField>("TeamNameInput", main);
        // The listener discards the typed string, so onChangeName is called with no text.
        setter.teamNameInput.onEndEdit.AddListener(_ => setter.onChangeName());
        setter.teamNameText = Tmp("TeamNameLabel", main, "");
        setter.nameOnJersey = nameOnJersey;
        teamName.outline = Ui<Toggle>("TeamNameOutline", main);
        teamName.outline.isOn = true;
        // The main menu's ad has overrideMode on. The preview's copy at 340 has it off.
        NativeAd("NativeAdBanner", main, true);
        var tokenButton = Ui<Button>("TokenButton", main).gameObject;
        // The same token button is later handed to GuestModeSave at 332.
        tokens.tokenButtons = new[] { tokenButton };
        tokens.tokenText = new[] { Tmp("TokenText", tokenButton.transform, "") };

        // The part lists: an item finds its list's Positioner two levels up (list/pool/item).
        ui.bodypartList = PartList("BodypartList", "JerseyPool", jerseyMenu, out ui.jerseyPool);
        // Only the jersey list gets an Animator and an open/close handler. The shorts list at 321
        // has neither.
        am.bodypartList = ui.bodypartList.gameObject.AddComponent<Animator>();
        var listHandler = ui.bodypartList.gameObject.AddComponent<BodypartListOpen>();
        listHandler.am = am;
        listHandler.gm = gm;
        // The list's Animator calls Opened when isOpen turns true and Closed when it turns false.
        Events(am.bodypartList, "Opened", "Closed");
        ui.bodypartList_shorts = PartList("BodypartListShorts", "ShortsPool", shortsMenu, out ui.shortsPool);
        ui.currentPart = Ui<Text>("CurrentPart", jerseyMenu);
        ui.saveB = Ui<Button>("SaveButton", jerseyMenu);
        ui.backB = Ui<Button>("BackButton", jerseyMenu);

        var guest = Ui<GuestModeSave>("GuestModeSave", preview);
        guest.buttonSave = Ui<Button>("ButtonSave", preview).gameObject;
        guest.buttonPhoto = Ui<Button>("ButtonPhoto", preview).gameObject;
        guest.buttonBack = Ui<Button>("ButtonBack", preview).gameObject;
        guest.logoHolder = Hidden("LogoHolder", preview);
        guest.flashObject = Hidden("Flash", preview);
        guest.tokenButton = tokenButton;
        guest.homeAway = Ui("HomeAway", preview);
        guest.logout = Ui<Text>("Logout", preview);
        guest.teamNameHolder = Ui<Text>("TeamNameHolder", preview);
        guest.viewScreenshot = Hidden("ViewScreenshot", preview);
        guest.scr = Ui<RawImage>("Screenshot", guest.viewScreenshot.transform);
        // Index 0 is the orbit camera and index 1 the UI camera, as Cameras returns them.
        guest.backCam = cameras[0];
        guest.uiCam = cameras[1];
        guest.nativeForScreenshot = NativeAd("NativeAd", guest.transform, false).gameObject;
        var photographer = Ui<TakePhotogr>("TakePhotogr", preview);
        // 64 by 36 has the same 16:9 ratio as the 1280x720 screen Game.Setup sets.
        photographer.photoWidth = 64;
        photographer.photoHeight = 36;
        photographer.activeCam = cameras[0];
        photographer.uiCamera = cameras[1];
        photographer.rawPhotograph = Ui<RawImage>("Photograph", photographer.transform);

        // The editing panels; the edit UI's, part name's and part list's Animators send their handlers
        // Opened / Closed as their clips end.
        am.editUI = Ui<Animator>("EditUI", canvas);
        var editHandler = am.editUI.gameObject.AddComponent<EditUIOpen>();
        editHandler.am = am;
        editHandler.uim = ui;
        Events(am.editUI, "Opened", "Closed");
        am.partName = Ui<Animator>("PartName", canvas);
        am.partName.gameObject.AddComponent<PartNameClose>().am = am;
        // With a null opened name, Events registers only the Closed call for the part name.
        Events(am.partName, null, "Closed");
        am.editTools = Ui<Animator>("EditTools", canvas);
        Ui<MoveTool>("MoveTool", am.editTools.transform);
        Ui<ScaleTool>("ScaleTool", am.editTools.transform);
        Ui<RotateTool>("RotateTool", am.editTools.transform);
        tools.animationManager = am;
        tools.editTools = am.editTools.gameObject;
        // The edit button starts hidden under the edit tools.
        tools.editButton = Hidden("EditButton", am.editTools.transform);
        var layerEdit = Ui<LayerEdit>("LayerEdit", canvas);
        // LayerEdit drives its own GameObject's Animator.
        layerEdit.layerEdit = layerEdit.gameObject.AddComponent<Animator>();
        layerEdit.horizontal = Ui<ScrollRect>("Fonts", layerEdit.transform);
        layerEdit.fontContainer = Ui("FontContainer", layerEdit.horizontal.transform);
        layerEdit.horizontal.content = (RectTransform)layerEdit.fontContainer.transform;
        layerEdit.numberPrefab = typePrefab;
        layerEdit.color1 = Ui<Image>("LayerColor1", layerEdit.transform);
        layerEdit.color2 = Ui<Image>("LayerColor2", layerEdit.transform);
        layerEdit.curve = Ui<Slider>("Curve", layerEdit.transform);
        // The slider's value is discarded; CurveChange is called with no argument on every change.
        layerEdit.curve.onValueChanged.AddListener(_ => layerEdit.CurveChange());
        layerEdit.toolsOpener = Ui<Button>("ToolsOpener", layerEdit.transform);
        // The tools opener starts hidden.
        layerEdit.toolsOpener.gameObject.SetActive(false);
        var layerOutline = Ui<Toggle>("LayerOutline", layerEdit.transform);
        layerOutline.isOn = true;
        layerOutline.onValueChanged.AddListener(layerEdit.SetOutline);
        layerEdit.selectedColor = Color.yellow;
        layerEdit.deselectedColor = Color.white;
        // The wheel's Animator goes to AnimationManager and its GameObject to UIManager.
        ui.colorWheel = (am.colorWheel = ColorWheel(canvas)).gameObject;
        am.curvedText = Ui<Animator>("CurvedText", canvas);

        // The popups: the layer, text input and token popups open through their holders' Animators. The editor
        // leaves them switched off; ScreenEnabler switches them on as the canvas wakes.
        am.layerPopup = Ui("LayerPopup", Popup("LayerPopupHolder", canvas, enabler));
        am.textInputPopup = Ui("TextInputPopup", Popup("TextInputHolder", canvas, enabler));
        // TextEntered receives the field's string when editing ends.
        Ui<InputField>("TextInput", am.textInputPopup.transform).onEndEdit.AddListener(ui.TextEntered);
        am.tokenPopup = Ui("TokenPopup", Popup("TokenPopupHolder", canvas, enabler));
        // UIManager and BuyItem share one price text.
        ui.priceScreen = buy.priceScreen = Tmp("PriceScreen", am.tokenPopup.transform, "");
        gm.saveName = Ui<InputField>("SaveName", am.tokenPopup.transform);
        ui.saveName = Ui<Text>("SaveNameText", am.tokenPopup.transform);
        // Here the UploadScreen is on the holder itself rather than on a child.
        var upload = Popup("UploadPopup", canvas, enabler).gameObject.AddComponent<UploadScreen>();
        am.uploadPopup = upload.gameObject;
        upload.indicator = Ui("Indicator", upload.transform);
        upload.info = Ui<Text>("Info", upload.transform);
        upload.fillUpload = Ui<Image>("FillUpload", upload.transform);
        upload.fillDownload = Ui<Image>("FillDownload", upload.transform);
        upload.uploadHolder = Ui("UploadHolder", upload.transform);
        am.exitPopup = Popup("ExitPopup", canvas, enabler).gameObject;
        // Both objects start hidden.
        dm.registerOffer = Hidden("RegisterOffer", canvas);
        dm.noInternetObject = Hidden("NoInternet", canvas);

        // Thumbs runs before activation so its roots are also in the list and wake with the rest.
        Thumbs(render, player);
        // Roots are switched on in creation order, so every root's Awake and Start run only after
        // all fields above are set.
        foreach (var root in roots)
            root.SetActive(true);
        // Clearing the list stops later parentless objects, such as prefabs made by
        // RegisterPrefabs, from being collected.
        roots = null;
    }

    /// <summary>
    /// A null type name leaves that panel off. For example, Details("LAYERS", "06", colors: false)
    /// gives no type panels, no colours and no edits.
    /// </summary>
    static PartDetails Details(string name, string number, string typeName = null, string typeName2 = null, bool colors = true,
        bool edits = false)
    {
        return new PartDetails
        {
            bodyPartName = name, number = number, settingsTypes = typeName != null, typeName = typeName,
            settingsTypes_2 = typeName2 != null, typeName_2 = typeName2, settingsColors = colors, settingsEdits = edits
        };
    }

    static RenderTexture RenderTarget(string name, Transform parent, out GameObject camera)
    {
        // The 8x8 texture has a 24-bit depth buffer.
        var target = new RenderTexture(8, 8, 24) { name = name };
        camera = Go<Camera>(name + "Camera", parent).gameObject;
        camera.GetComponent<Camera>().targetTexture = target;
        // The camera's own active flag stays off, so switching the roots on does not start it
        // rendering.
        camera.SetActive(false);
        return target;
    }

    static GameObject Quad(string name, Transform parent)
    {
        // The material starts with _R blue, _G red and _B white.
        var material = new Material(Shader.Find("Jersey/Pattern")) { name = name };
        material.SetColor("_R", Color.blue);
        material.SetColor("_B", Color.white);
        material.SetColor("_G", Color.red);
        var quad = Go<MeshRenderer>(name, parent);
        quad.sharedMaterial = material;
        return quad.gameObject;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text)
    {
        var tmp = Ui<TextMeshProUGUI>(name, parent);
        tmp.text = text;
        // Font(1) loads "Fonts/1SDF" from Resources.
        tmp.font = Font(1);
        return tmp;
    }

    // The models whose corner markers and UVs LayersManager maps the layers from.
    static GameObject Template(string name, string model, Transform parent)
    {
        // Instantiate copies the model registered under that Resources path and puts the copy
        // under the render setup.
        var template = Object.Instantiate(Resources.Load<GameObject>(model), parent);
        template.name = name;
        return template;
    }

    static hlpCameraHelper Helper(string name, Vector3 position, float fov)
    {
        // A helper is a root with a position and a desired field of view.
        var helper = Go<hlpCameraHelper>(name);
        helper.transform.position = position;
        helper.desiredFov = fov;
        return helper;
    }

    static ScrollRect PartList(string name, string poolName, Transform menu, out GameObject pool)
    {
        // The list's children are the Positioner first and then the pool, and the pool is the
        // scrolled content.
        var list = Ui<ScrollRect>(name, menu);
        Ui("Positioner", list.transform);
        pool = Ui(poolName, list.transform);
        list.content = (RectTransform)pool.transform;
        return list;
    }

    static NativeAdTest NativeAd(string name, Transform parent, bool overrideMode)
    {
        var native = Ui<NativeAdTest>(name, parent);
        // The cover_or_icon flag is set to true for every ad made here.
        native.overrideMode = overrideMode;
        native.cover_or_icon = true;
        native.coverImage = Ui<Image>("Cover", native.transform);
        native.coverImage.gameObject.AddComponent<Button>();
        native.title = Ui<Text>("Title", native.transform);
        native.callToActionButton = Ui<Button>("CallToAction", native.transform);
        native.callToAction = Ui<Text>("Text", native.callToActionButton.transform);
        return native;
    }

    // A menu: its Animator's isOpen is what AnimationManager sets, and its clips fade its canvas group. The jersey
    // and shorts menus call UIManager's LoadJersey / LoadShorts once open, as their opening clips' events do; the
    // shorts menu's clip also switches its part list back on, which LoadingJersey switches off when the user goes
    // back to the jersey.
    static Animator Menu(string name, Transform canvas, params UnityAction[] opened)
    {
        var menu = Ui<Animator>(name, canvas);
        // A menu starts fully transparent until MenuFade sees its isOpen flag.
        menu.gameObject.AddComponent<CanvasGroup>().alpha = 0;
        menu.gameObject.AddComponent<MenuFade>();
        if (opened.Length > 0)
        {
            var handler = menu.gameObject.AddComponent<MenuOpened>();
            foreach (var call in opened)
                handler.opened.AddListener(call);
            // The Opened event is added only when there are handlers to call.
            menu.AddBoolEvent("isOpen", true, "Opened");
        }
        return menu;
    }

    static Transform Popup(string name, Transform canvas, ScreenEnabler enabler)
    {
        var popup = Hidden(name, canvas);
        popup.AddComponent<Animator>();
        // The enabler's array is rebuilt with the new popup appended at the end.
        enabler.screens = new List<GameObject>(enabler.screens) { popup }.ToArray();
        return popup.transform;
    }

    static GameObject Hidden(string name, Transform parent)
    {
        var go = Ui(name, parent);
        // Hidden objects are switched off at once, even when made under a parent.
        go.SetActive(false);
        return go;
    }

    static void Events(Animator animator, string opened, string closed)
    {
        if (opened != null)
            animator.AddBoolEvent("isOpen", true, opened);
        // The closed event is always registered. The opened one is registered only when a name is
        // given.
        animator.AddBoolEvent("isOpen", false, closed);
    }
}

// Stands in for the animation event at the end of a menu's opening clip, which calls into the UI manager.
public class MenuOpened : MonoBehaviour
{
    /// <summary>
    /// The event is created here so Menu can add listeners right after AddComponent.
    /// </summary>
    public UnityEvent opened = new UnityEvent();

    /// <summary>
    /// Opened is called by name as the "Opened" event and passes the call on to every listener
    /// added in Menu.
    /// </summary>
    void Opened()
    {
        opened.Invoke();
    }
}

// Stands in for a menu's opening and closing clips: shown while open, faded out while closed.
public class MenuFade : MonoBehaviour
{
    void Update()
    {
        // Alpha jumps between 0 and 1 every frame with isOpen; there is no fade in between.
        GetComponent<CanvasGroup>().alpha = GetComponent<Animator>().GetBool("isOpen") ? 1 : 0;
    }
}
