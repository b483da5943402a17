/*
 * Drives the jersey designer scene through a Session and checks each step with xUnit facts. Each
 * fact opens a Session and reaches the MAIN phase by guest or server login. It then sends
 * commands, sets UI controls or calls handlers directly, and asserts on the phase, open animators,
 * materials, texts and transforms. The static helpers at the top read the singletons fresh on
 * every call, so they always see the current scene's state. Waits of 1.2 s after a phase change
 * and 0.6 s after a colour press give the menus time to move before an assertion reads them. Each
 * fact calls s.NoErrors() inside its using block, so errors are checked before the Session is
 * disposed.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Issue 5: designing a jersey in the designer scene: phases, patterns, the colour picker, fonts, the team name,
// text and image layers, the layer tools and the camera.
public class DesignTests
{
    /// <summary>
    /// Resolved through GameManager.instance on each access rather than cached, so it follows the
    /// instance held by the running Session's scene.
    /// </summary>
    static UIManager UI => GameManager.instance.uiManager;
    static AnimationManager Menus => UI.animationManager;
    /// <summary>
    /// From a new preset, the part at index i is the one selected after i+1 NextPhase commands.
    /// </summary>
    static Bodypart Jersey(int i) => UI.jerseyDetails[i].GetComponent<Bodypart>();
    static Bodypart Shorts(int i) => UI.shortsDetails[i].GetComponent<Bodypart>();
    /// <summary>
    /// Every menu and popup in these facts reports its open state through this "isOpen" animator
    /// bool.
    /// </summary>
    static bool Open(Animator animator) => animator.GetBool("isOpen");
    /// <summary>
    /// A popup's state lives on its parent's Animator, not on the popup object itself.
    /// </summary>
    static bool Open(GameObject popup) => Open(popup.transform.parent.GetComponent<Animator>());
    static Material Mat(string canvas) => Session.Get<MeshRenderer>(canvas).material;
    /// <summary>
    /// Assert.Same compares identity, so a material passes only if it holds the very object this
    /// load returns.
    /// </summary>
    static Texture Pattern(string path) => (Texture)Resources.Load("Parts/Patterns/" + path);
    static TextMeshProUGUI Tmp(string name) => Session.Get<TextMeshProUGUI>(name);
    /// <summary>
    /// The slider is looked up by name with "Slider" appended, so Picker("Hue") finds "HueSlider".
    /// </summary>
    static Slider Picker(string name) => Session.Get<Slider>(name + "Slider");
    static Animator ExitPopup => Menus.exitPopup.GetComponent<Animator>();
    /// <summary>
    /// Only the delta is set. In the move tool fact, Drag(3, -6) shifts each object by (0.1, -0.2,
    /// 0), which is 1/30 unit per pixel.
    /// </summary>
    static PointerEventData Drag(float x, float y) => new PointerEventData(EventSystem.current) { delta = new Vector2(x, y) };

    // A part is selected when its settings panels are open.
    static bool Selected(Bodypart b) => new[] { b.settingsTypes, b.settingsColors, b.settingsEdits, b.settingsLayers }.Any(Open);
    /// <summary>
    /// Jersey parts come before shorts parts. Asserting that Where(Selected) equals a one-element
    /// array also proves that no other part is selected.
    /// </summary>
    static Bodypart[] AllParts => UI.jerseyDetails.Concat(UI.shortsDetails).Select(p => p.GetComponent<Bodypart>()).ToArray();

    /// <summary>
    /// Counts the active buttons out of three, so the result is between 0 and 3.
    /// </summary>
    static int ColorButtons(Bodypart b) => new[] { b.color_1, b.color_2, b.color_3 }.Count(c => c.gameObject.activeSelf);

    /// <summary>
    /// The index is a child position and is zero-based, while pattern resources are numbered from
    /// 1: clicking index 1 on the jersey design loads "DESIGN/J/2". Setting second uses the neck's
    /// second (pattern) row.
    /// </summary>
    static void ClickType(Bodypart b, int index, bool second = false) =>
        (second ? b.typesContainer_2 : b.typesContainer).transform.GetChild(index).GetComponent<TypeChooser>().Click();

    static void Guest(Session s)
    {
        // Until polls the condition; its second argument names what is being waited for.
        s.Cmd("Login ContinueAsGuest");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
    }

    static void NewDesign(Session s)
    {
        Guest(s);
        // NewPreset moves to the JERSEY phase with no part selected yet, so the first Next then
        // selects Jersey(0).
        s.Cmd("GameManager NewPreset");
        // 1.2 s covers the 1.1 s the menus take to open after a phase change.
        s.Wait(1.2f);
    }

    static void Next(Session s, int times = 1)
    {
        // No wait is made between steps, so callers that need menus opened or closed wait on their
        // own.
        for (int i = 0; i < times; i++)
        {
            s.Cmd("GameManager NextPhase");
        }
    }

    // A key press is read as released on the frame after it is down; the menus open 1.1 s after a phase change.
    static void Escape(Session s)
    {
        s.Cmd("key Escape");
        s.Wait(1.2f);
    }

    // A colour press opens the wheel, or, while another colour of the part is open, reopens it 0.5 s later.
    static void PressColor(Session s, Bodypart b, int button)
    {
        b.ColorPressed(button);
        // 0.6 s covers the 0.5 s reopen delay when another colour of the part was open.
        s.Wait(0.6f);
    }

    // A new design with the jersey's LAYERS part selected and a text layer on its first layer button.
    static Layer TextLayer(Session s, string text)
    {
        NewDesign(s);
        // Six steps from a new preset select Jersey(5), the LAYERS part.
        Next(s, 6);
        var layer = Jersey(5).settingsLayers.GetComponentsInChildren<Layer>()[0];
        // On an empty layer button this opens the layer-type popup.
        layer.AddEditLayer();
        // The first command picks the text type; the second fills the text input, which creates
        // the layer objects.
        s.Cmd("UIManager LayerTypeText", "TextInput = " + text);
        return layer;
    }

    /// <summary>
    /// Each child of a mask is one layer object; a single text layer puts three on each side.
    /// </summary>
    static Transform[] LayerObjects(bool back) =>
        (back ? LayersManager.instance.maskJerseyBack : LayersManager.instance.maskJerseyFront).transform.Cast<Transform>().ToArray();

    /// <summary>
    /// Front objects come first, then back objects; each contributes the first TextMeshProUGUI
    /// found under it.
    /// </summary>
    static TextMeshProUGUI[] LayerTexts => LayerObjects(false).Concat(LayerObjects(true)).Select(t => t.GetComponentInChildren<TextMeshProUGUI>()).ToArray();

    /// <summary>
    /// A distance tolerance is used because positions and Euler angles come out of float
    /// arithmetic. Euler angles read in 0..360, so a pitch of -10 reads as 350.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);

    [Fact]
    public void NewPresetGivesTheDefaultDesignAndNextPhaseWalksThePartsToPreviewAndMain()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Assert.Equal(GameManager.PHASE.JERSEY, GameManager.gamePhase);
            // The default preset uses pattern 1 for the design, shorts and neck, and blue for the
            // jersey's _R channel.
            Assert.Same(Pattern("DESIGN/J/1"), Mat("JerseyCanvas").GetTexture("_DetailPattern"));
            Assert.Same(Pattern("DESIGN/S/1"), Mat("ShortsCanvas").GetTexture("_DetailPattern"));
            Assert.Same(Pattern("NECK/J/1"), Mat("NeckCanvas").GetTexture("_DetailPattern"));
            Assert.Equal(Color.blue, Mat("JerseyCanvas").GetColor("_R"));
            Assert.True(Open(Menus.menus[2]));
            Assert.Equal("JERSEY", UI.currentPart.text);

            // Each of the first six steps selects exactly Jersey(i) and nothing else.
            for (int i = 0; i < 6; i++)
            {
                Next(s);
                Assert.Equal(new[] { Jersey(i) }, AllParts.Where(Selected));
            }
            // The seventh step leaves the jersey parts for the SHORTS phase with no part selected;
            // the wait lets menus[3] open and menus[2] close.
            Next(s);
            s.Wait(1.2f);
            Assert.Equal(GameManager.PHASE.SHORTS, GameManager.gamePhase);
            Assert.DoesNotContain(AllParts, Selected);
            Assert.True(Open(Menus.menus[3]));
            Assert.False(Open(Menus.menus[2]));
            Assert.Equal("SHORTS", UI.currentPart.text);
            // The shorts have two parts, selected by the eighth and ninth steps.
            for (int i = 0; i < 2; i++)
            {
                Next(s);
                Assert.Equal(new[] { Shorts(i) }, AllParts.Where(Selected));
            }

            // The tenth step reaches PREVIEW and the eleventh returns to MAIN.
            Next(s);
            s.Wait(1.2f);
            Assert.Equal(GameManager.PHASE.PREVIEW, GameManager.gamePhase);
            Assert.DoesNotContain(AllParts, Selected);
            Assert.True(Open(Menus.menus[4]));
            Next(s);
            s.Wait(1.2f);
            Assert.Equal(GameManager.PHASE.MAIN, GameManager.gamePhase);
            Assert.True(Open(Menus.menus[1]));

            // The next design walks its parts from the first again.
            s.Cmd("GameManager NewPreset");
            s.Wait(1.2f);
            Next(s);
            Assert.Equal(new[] { Jersey(0) }, AllParts.Where(Selected));
            s.NoErrors();
        }
    }

    [Fact]
    public void EscapeWalksBackFromPreviewToMainWhereItOpensAndClosesTheExitPopup()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            // Ten steps: six jersey parts, the SHORTS phase, two shorts parts, then PREVIEW.
            Next(s, 10);
            Assert.Equal(GameManager.PHASE.PREVIEW, GameManager.gamePhase);

            // Escape from PREVIEW lands in the SHORTS phase with no part selected; the next two
            // presses select Shorts(1), then Shorts(0).
            Escape(s);
            Assert.Equal(GameManager.PHASE.SHORTS, GameManager.gamePhase);
            Assert.True(Open(Menus.menus[3]));
            for (int i = 1; i >= 0; i--)
            {
                Escape(s);
                Assert.Equal(new[] { Shorts(i) }, AllParts.Where(Selected));
            }
            // Escape from Shorts(0) goes back to the JERSEY phase and hides the shorts pool.
            Escape(s);
            Assert.Equal(GameManager.PHASE.JERSEY, GameManager.gamePhase);
            Assert.True(Open(Menus.menus[2]));
            Assert.False(UI.shortsPool.activeSelf);
            // In the JERSEY phase with nothing selected, Escape selects the last part first and
            // walks down to Jersey(0).
            for (int i = 5; i >= 0; i--)
            {
                Escape(s);
                Assert.Equal(new[] { Jersey(i) }, AllParts.Where(Selected));
            }
            Escape(s);
            Assert.Equal(GameManager.PHASE.MAIN, GameManager.gamePhase);
            Assert.True(Open(Menus.menus[1]));
            Assert.DoesNotContain(AllParts, Selected);

            // Only in MAIN does Escape toggle the exit popup, and the phase stays MAIN both times.
            Assert.False(Open(ExitPopup));
            Escape(s);
            Assert.True(Open(ExitPopup));
            Assert.Equal(GameManager.PHASE.MAIN, GameManager.gamePhase);
            Escape(s);
            Assert.False(Open(ExitPopup));
            s.NoErrors();
        }
    }

    [Fact]
    public void TypeButtonsPutThePatternOnThePartsMaterialAndTheNeckIconsRebuildTheJersey()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s);
            var design = Jersey(0);
            // Child index 1 loads pattern 2 into the jersey material's _DetailPattern.
            ClickType(design, 1);
            Assert.Same(Pattern("DESIGN/J/2"), Mat("JerseyCanvas").GetTexture("_DetailPattern"));
            var buttons = design.typesContainer.GetComponentsInChildren<Button>();
            // Only the clicked button takes selectedColor; the other two keep deselectedColor.
            Assert.Equal(new[] { design.deselectedColor, design.selectedColor, design.deselectedColor }, buttons.Select(b => b.colors.normalColor));

            Next(s);
            var neck = Jersey(1);
            // The neck's first row changes the jersey mesh itself: index 1 gives mesh "jersey2"
            // and jersey type 2.
            ClickType(neck, 1);
            Assert.Equal("jersey2", DesignManager.instance.bbc.GetJerseyMesh().sharedMesh.name);
            Assert.Equal(2, ThumbCreator.instance.currentJerseyType);
            // The neck's second row sets the neck pattern instead: index 2 loads "NECK/J/3".
            ClickType(neck, 2, second: true);
            Assert.Same(Pattern("NECK/J/3"), Mat("NeckCanvas").GetTexture("_DetailPattern"));

            // Six more steps from Jersey(1): Jersey(2) to Jersey(5), the SHORTS phase, then
            // Shorts(0).
            Next(s, 6);
            Assert.True(Selected(Shorts(0)));
            ClickType(Shorts(0), 2);
            Assert.Same(Pattern("DESIGN/S/3"), Mat("ShortsCanvas").GetTexture("_DetailPattern"));
            // Changing the shorts pattern leaves the jersey's pattern as it was.
            Assert.Same(Pattern("DESIGN/J/2"), Mat("JerseyCanvas").GetTexture("_DetailPattern"));
            s.NoErrors();
        }
    }

    // Each part reads its own array: the jersey's and shorts' designs, the neck's second (pattern) row, and the
    // shoulder, which shares the neck's.
    [Fact]
    public void EachPatternShowsAsManyColourButtonsAsItsPatternColorsEntry()
    {
        using (var s = new Session())
        {
            Guest(s);
            var gm = GameManager.instance;
            // The arrays are replaced after reaching MAIN and before NewPreset, so the new design
            // reads these values. Each entry gives the number of colour buttons for the pattern at
            // that index.
            gm.JerseyPatternColors = new[] { 2, 3, 1 };
            gm.ShortsPatternColors = new[] { 1, 2, 3 };
            gm.NeckPatternColors = new[] { 3, 1, 2 };
            s.Cmd("GameManager NewPreset");

            Next(s);
            for (int i = 0; i < 3; i++)
            {
                ClickType(Jersey(0), i);
                Assert.Equal(gm.JerseyPatternColors[i], ColorButtons(Jersey(0)));
            }
            Next(s);
            for (int i = 0; i < 3; i++)
            {
                ClickType(Jersey(1), i, second: true);
                Assert.Equal(gm.NeckPatternColors[i], ColorButtons(Jersey(1)));
            }
            // The first-row click still shows NeckPatternColors[2], because the count follows the
            // second row, which was left at index 2 by the loop.
            ClickType(Jersey(1), 1);
            Assert.Equal(gm.NeckPatternColors[2], ColorButtons(Jersey(1)));
            Next(s);
            // The shoulder reads the neck's array by its own index; walking 1 then 0 gives 1, then
            // 3 buttons.
            for (int i = 1; i >= 0; i--)
            {
                ClickType(Jersey(2), i);
                Assert.Equal(gm.NeckPatternColors[i], ColorButtons(Jersey(2)));
            }
            // Five steps from Jersey(2): Jersey(3) to Jersey(5), the SHORTS phase, then Shorts(0).
            Next(s, 5);
            for (int i = 0; i < 3; i++)
            {
                ClickType(Shorts(0), i);
                Assert.Equal(gm.ShortsPatternColors[i], ColorButtons(Shorts(0)));
            }
            s.NoErrors();
        }
    }

    [Fact]
    public void ThePickerRecoloursEachChannelKeepsEachButtonsStateAndTheSameButtonClosesIt()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s);
            var design = Jersey(0);
            var mat = Mat("JerseyCanvas");
            var wheel = Menus.colorWheel;

            // Button 1 drives the _R channel and the color_1 swatch.
            PressColor(s, design, 1);
            Assert.True(Open(wheel));
            // Saturation and value start at 1, so hue 0.5 alone sets HSV (0.5, 1, 1).
            Picker("Hue").value = 0.5f;
            Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), mat.GetColor("_R"));
            Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), design.color_1.color);

            // Another button: the picker goes to that button's state and recolours nothing until it moves.
            PressColor(s, design, 2);
            Assert.True(Open(wheel));
            // Button 2 opens with its own fresh state, hue 0, and its channel _B is still white.
            // Button 3 drives _G.
            Assert.Equal(0f, Picker("Hue").value);
            Assert.Equal(Color.white, mat.GetColor("_B"));
            Picker("Value").value = 0.5f;
            Assert.Equal(Color.HSVToRGB(0f, 1, 0.5f), mat.GetColor("_B"));
            PressColor(s, design, 3);
            Picker("Saturation").value = 0.5f;
            Assert.Equal(Color.HSVToRGB(0f, 0.5f, 1), mat.GetColor("_G"));
            // Editing button 3 left _R, set through button 1, unchanged.
            Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), mat.GetColor("_R"));

            PressColor(s, design, 1);
            // Each button keeps its own slider values: button 1 restores (0.5, 1, 1) and button 2
            // restores (0, 1, 0.5).
            Assert.Equal(new[] { 0.5f, 1f, 1f }, new[] { Picker("Hue").value, Picker("Saturation").value, Picker("Value").value });
            PressColor(s, design, 2);
            Assert.Equal(new[] { 0f, 1f, 0.5f }, new[] { Picker("Hue").value, Picker("Saturation").value, Picker("Value").value });

            // Pressing the button whose colour is already open closes the wheel instead of
            // reopening it.
            PressColor(s, design, 2);
            Assert.False(Open(wheel));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheNumbersAndNamesColourButtonsRecolourTheirTextAndOutline()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s, 4);
            // Both parts have two colour buttons: button 1 sets the text colour and button 2 sets
            // the outline colour of the named text.
            foreach (var (part, text) in new[] { (Jersey(3), "BackNumber"), (Jersey(4), "PlayerName") })
            {
                Assert.True(Selected(part));
                Assert.Equal(2, ColorButtons(part));
                PressColor(s, part, 1);
                Picker("Hue").value = 0.5f;
                Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), Tmp(text).color);
                PressColor(s, part, 2);
                Picker("Value").value = 0.5f;
                Assert.Equal(Color.HSVToRGB(0f, 1, 0.5f), Tmp(text).fontMaterial.GetColor("_OutlineColor"));
                Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), Tmp(text).color);
                // This closes the wheel before the next step moves on.
                PressColor(s, part, 2);
                Next(s);
            }
            s.NoErrors();
        }
    }

    [Fact]
    public void TheNumbersAndNamesFontButtonsAndOutlineToggleReachTheirTexts()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s, 4);
            // Each text has its own outline width: 0.08 for the number and 0.25 for the name.
            foreach (var (part, text, width) in new[] { (Jersey(3), "BackNumber", 0.08f), (Jersey(4), "PlayerName", 0.25f) })
            {
                // Font child index 2 loads the font asset named "3SDF" and keeps the part's
                // outline width.
                ClickType(part, 2);
                Assert.Equal("3SDF", Tmp(text).font.name);
                Assert.Equal(width, Tmp(text).fontMaterial.GetFloat("_OutlineWidth"));

                var outline = part.settingsEdits.GetComponentInChildren<Toggle>();
                Assert.True(outline.isOn);
                // Turning the outline off sets its width to 0 and hides the outline colour button;
                // turning it on restores the part's own width and shows the button.
                outline.isOn = false;
                Assert.Equal(0f, Tmp(text).fontMaterial.GetFloat("_OutlineWidth"));
                Assert.False(part.color_2.gameObject.activeSelf);
                outline.isOn = true;
                Assert.Equal(width, Tmp(text).fontMaterial.GetFloat("_OutlineWidth"));
                Assert.True(part.color_2.gameObject.activeSelf);
                Next(s);
            }
            s.NoErrors();
        }
    }

    [Fact]
    public void AGuestsTeamNameGoesUpperCasedOnTheJerseyAndAnEmptyOneClearsIt()
    {
        using (var s = new Session())
        {
            Guest(s);
            // A guest starts with a team name already set.
            Assert.True(TeamNameSetter.HasText());
            var onJersey = Session.Find("TeamName").transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            // For a guest, the input is upper-cased into both the jersey text and
            // TeamNameSetter.text.
            s.Cmd("TeamNameInput = sea lions");
            Assert.Equal("SEA LIONS", onJersey.text);
            Assert.Equal("SEA LIONS", TeamNameSetter.text);
            // An empty entry clears the jersey text and the label, and HasText then reports false.
            s.Cmd("TeamNameInput = ");
            Assert.Equal(string.Empty, onJersey.text);
            Assert.Equal(string.Empty, Tmp("TeamNameLabel").text);
            Assert.False(TeamNameSetter.HasText());
            s.NoErrors();
        }
    }

    [Fact]
    public void AUsersTeamNameGoesUpperCasedOnTheLabelAndAnEmptyOneClearsIt()
    {
        using (var s = new Session(withServer: true))
        {
            s.Cmd("Email = alice@example.com", "Password = alice123", "Login LoginRegular");
            s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
            var onJersey = Session.Find("TeamName").transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            // For a logged-in user, the label starts with the account's stored team name.
            Assert.Equal("HARBOR HAWKS", Tmp("TeamNameLabel").text);
            s.Cmd("TeamNameInput = sea lions");
            // For a user, the upper-cased name goes to the label, while the jersey text keeps
            // "TEAM".
            Assert.Equal("SEA LIONS", Tmp("TeamNameLabel").text);
            Assert.Equal("TEAM", onJersey.text);
            s.Cmd("TeamNameInput = ");
            Assert.Equal(string.Empty, Tmp("TeamNameLabel").text);
            Assert.Equal(string.Empty, TeamNameSetter.text);
            s.NoErrors();
        }
    }

    [Fact]
    public void ATextLayerIsMadeEditedAndDeletedThroughThePopups()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s, 6);
            var layer = Jersey(5).settingsLayers.GetComponentsInChildren<Layer>()[0];
            // The first layer button of the LAYERS part opens the layer-type popup.
            layer.AddEditLayer();
            Assert.True(Open(Menus.layerPopup));
            s.Cmd("UIManager LayerTypeText");
            Assert.False(Open(Menus.layerPopup));
            Assert.True(Open(Menus.textInputPopup));

            // Submitting the text closes its popup and makes three objects on each mask, all
            // showing the upper-cased text.
            s.Cmd("TextInput = hello");
            Assert.False(Open(Menus.textInputPopup));
            Assert.Equal(3, LayerObjects(false).Length);
            Assert.Equal(3, LayerObjects(true).Length);
            Assert.All(LayerTexts, t => Assert.Equal("HELLO", t.text));
            // The filled layer switches to its edit icon and opens the edit tools.
            Assert.True(layer.editIcon.activeSelf);
            Assert.True(Open(Menus.editTools));

            s.Cmd("ToolsManager Edit");
            Assert.True(Open(Menus.textInputPopup));
            s.Cmd("TextInput = world");
            // Editing replaces the layer's objects rather than adding to them, so six texts
            // remain.
            Assert.Equal(6, LayerTexts.Length);
            Assert.All(LayerTexts, t => Assert.Equal("WORLD", t.text));

            // Delete empties both masks, returns the layer to its plus icon and closes the tools.
            s.Cmd("ToolsManager Delete");
            Assert.Empty(LayerObjects(false));
            Assert.Empty(LayerObjects(true));
            Assert.True(layer.plusIcon.activeSelf);
            Assert.False(Open(Menus.editTools));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheLayerCornersTakeTheCornerVerticesUVsAndAPressTurnsTheCameraToTheLayersSide()
    {
        using (var s = new Session())
        {
            var layer = TextLayer(s, "hello");
            // A vertex near the lower left corner comes first in the mesh; the corners keep their own vertices' UVs.
            var quad = new GameObject("Quad");
            var corners = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
            var mesh = new Mesh();
            // Vertex 0 lies off the corners, with UV (0.2, 0), and is followed by two copies of
            // the four corners with different UVs.
            mesh.vertices = new[] { new Vector3(-0.4f, -0.5f, 0) }.Concat(corners).Concat(corners).ToArray();
            mesh.uv = new[] { new Vector2(0.2f, 0), new Vector2(0.4f, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.4f, 1),
                new Vector2(0.5f, 0), new Vector2(0.9f, 0), new Vector2(0.9f, 1), new Vector2(0.5f, 1) };
            quad.AddComponent<SkinnedMeshRenderer>().sharedMesh = mesh;
            // The marker names follow the order of the corners array: lower left, lower right,
            // upper right, upper left.
            string[] markers = { "LL", "LR", "UR", "UL" };
            for (int i = 0; i < 4; i++)
            {
                var marker = new GameObject(markers[i]).transform;
                marker.SetParent(quad.transform, false);
                marker.localPosition = corners[i];
            }
            LayersManager.instance.FindCorners(quad);
            // The expected arrays show that vertex 0's UV is not taken for LL. The first copy of
            // the corners feeds frontCorners and the second copy feeds backCorners.
            Assert.Equal(new[] { new Vector2(0.4f, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(0.4f, 1) }, LayersManager.instance.frontCorners);
            Assert.Equal(new[] { new Vector2(0.5f, 0), new Vector2(0.9f, 0), new Vector2(0.9f, 1), new Vector2(0.5f, 1) }, LayersManager.instance.backCorners);

            // The jersey turned a quarter round faces +x and -x: a press on the layer turns the camera to one of them.
            DesignManager.instance.bbc.GetJerseyMesh().transform.rotation = Quaternion.Euler(0, 90, 0);
            // Pressing a layer that already has content turns the camera; 0.1 s lets it move.
            layer.AddEditLayer();
            s.Wait(0.1f);
            float heading = LayersManager.instance.ccs.cam.transform.rotation.eulerAngles.y;
            // Either side is accepted, so the heading must be within 0.1 degree of 90 or of 270.
            Assert.True(Mathf.Abs(heading - 90) < 0.1f || Mathf.Abs(heading - 270) < 0.1f, "heading " + heading);
            s.NoErrors();
        }
    }

    [Fact]
    public void AnEmptyTextEntryMakesAZenvirixLayer()
    {
        using (var s = new Session())
        {
            // An empty entry still makes a layer, and all six texts take a fixed default text.
            TextLayer(s, "");
            Assert.Equal(6, LayerTexts.Length);
            Assert.All(LayerTexts, t => Assert.Equal("ZENVIRIX", t.text));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheGallerysFileBecomesAnImageLayerAndIsDeleted()
    {
        using (var s = new Session())
        {
            NewDesign(s);
            Next(s, 6);
            string png = Path.Combine(s.dir, "picture.png");
            // A 4 by 2 texture is written as a PNG so the loaded image's size can be checked.
            File.WriteAllBytes(png, new Texture2D(4, 2).EncodeToPNG());

            // The second layer button is used here; an empty button opens the layer-type popup.
            Jersey(5).settingsLayers.GetComponentsInChildren<Layer>()[1].AddEditLayer();
            Assert.True(Open(Menus.layerPopup));
            s.Cmd("DataManagerJersey LoadFromFile");
            // LoadFromFile only records the gallery request on EngineHost.androidCalls; the file
            // arrives through the next command.
            Assert.Contains("OpenGallery()", EngineHost.androidCalls);

            s.Cmd("DataManagerJersey FileSelected " + png);
            // Loading is asynchronous, so the fact polls until the back mask holds its three image
            // objects.
            s.Until(() => LayerObjects(true).Length == 3, "the image layer");
            // The selected file is deleted once it has been read.
            Assert.False(File.Exists(png));
            Assert.False(Open(Menus.layerPopup));
            var images = LayerObjects(false).Concat(LayerObjects(true)).Select(t => t.GetComponentInChildren<RawImage>()).ToArray();
            Assert.Equal(6, images.Length);
            // Every image object shows a texture with the file's 4 by 2 size.
            Assert.All(images, i => Assert.Equal((4, 2), (i.texture.width, i.texture.height)));

            // A file that cannot be opened fails without reading it.
            s.Cmd("DataManagerJersey FileSelected " + png);
            s.Wait(1);
            // The deleted path is selected again, so the upload screen shows "FAILED" and no
            // fourth object is added.
            Assert.Equal("FAILED", UploadScreen.instance.info.text);
            Assert.Equal(3, LayerObjects(true).Length);
            s.NoErrors();
        }
    }

    [Fact]
    public void TheToolsMoveAndTurnTheSelectedLayersObjectsUntilAccept()
    {
        using (var s = new Session())
        {
            TextLayer(s, "hello");
            var objects = LayerObjects(false).Concat(LayerObjects(true)).ToArray();
            var start = objects.Select(o => o.position).ToArray();

            Session.Get<MoveTool>("MoveTool").OnDrag(Drag(3, -6));
            for (int i = 0; i < objects.Length; i++)
            {
                // Every front and back object moves together, by 1/30 unit per pixel.
                Near(start[i] + new Vector3(0.1f, -0.2f, 0), objects[i].position);
            }
            Session.Get<RotateTool>("RotateTool").OnDrag(Drag(-30, 0));
            // Drag(-30, 0) turns each object's local z to 2 degrees, which is minus 1/15 degree
            // per horizontal pixel.
            Assert.All(objects, o => Assert.Equal(2f, o.localRotation.eulerAngles.z, 3));

            s.Cmd("ToolsManager Accept");
            Assert.False(Open(Menus.editTools));
            // Accept clears the current layer to index -1, so the later drags find no layer to act
            // on.
            Assert.Equal(-1, LayersManager.currentLayer.layerIndex);
            var accepted = objects.Select(o => o.position).ToArray();
            Session.Get<MoveTool>("MoveTool").OnDrag(Drag(3, -6));
            Session.Get<ScaleTool>("ScaleTool").OnDrag(Drag(100, 0));
            // Positions stay where Accept left them and scale stays one.
            Assert.Equal(accepted, objects.Select(o => o.position));
            Assert.All(objects, o => Assert.Equal(Vector3.one, o.localScale));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheScaleToolStopsAtMaxScaleAndClampsToMinScale()
    {
        using (var s = new Session())
        {
            TextLayer(s, "hello");
            var mover = LayerObjects(false)[0].GetComponent<IconMover>();
            var scale = Session.Get<ScaleTool>("ScaleTool");

            // Forty drags of 100 px are more than enough to reach the top of the scale.
            for (int i = 0; i < 40; i++)
            {
                scale.OnDrag(Drag(100, 0));
            }
            float top = mover.transform.localScale.x;
            // The step that crosses maxScale is applied in full, so the top lands at or above
            // maxScale but below 1.5 times it. Any further drag leaves the scale unchanged.
            Assert.True(top >= mover.maxScale && top < mover.maxScale * 1.5f, "scale " + top);
            scale.OnDrag(Drag(100, 0));
            Assert.Equal(top, mover.transform.localScale.x);

            // Sixty downward drags end clamped exactly at minScale on the front object and on
            // every back object.
            for (int i = 0; i < 60; i++)
            {
                scale.OnDrag(Drag(0, -100));
            }
            Assert.Equal(Vector3.one * mover.minScale, mover.transform.localScale);
            Assert.All(LayerObjects(true), o => Assert.Equal(Vector3.one * mover.minScale, o.localScale));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheLayerEditsColoursOutlineCurveAndFontsApplyToTheSelectedTextLayer()
    {
        using (var s = new Session())
        {
            TextLayer(s, "hello");
            var edit = LayerEdit.instance;

            // LayerEdit's button 1 sets the text colour on all six texts and on its own color1
            // swatch; button 2 sets their outline colour.
            edit.ColorPressed(1);
            s.Wait(0.6f);
            Assert.True(Open(Menus.colorWheel));
            Picker("Hue").value = 0.5f;
            Assert.All(LayerTexts, t => Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), t.color));
            Assert.Equal(Color.HSVToRGB(0.5f, 1, 1), edit.color1.color);
            edit.ColorPressed(2);
            s.Wait(0.6f);
            Picker("Value").value = 0.5f;
            Assert.All(LayerTexts, t => Assert.Equal(Color.HSVToRGB(0f, 1, 0.5f), t.fontMaterial.GetColor("_OutlineColor")));
            // Pressing the open button again closes the wheel at once, so no wait is needed.
            edit.ColorPressed(2);
            Assert.False(Open(Menus.colorWheel));

            Session.Get<Toggle>("LayerOutline").isOn = false;
            Assert.All(LayerTexts, t => Assert.Equal(0f, t.fontMaterial.GetFloat("_OutlineWidth")));
            Session.Get<Toggle>("LayerOutline").isOn = true;
            // Turning the outline back on restores 0.25 on every text.
            Assert.All(LayerTexts, t => Assert.Equal(0.25f, t.fontMaterial.GetFloat("_OutlineWidth")));

            Session.Get<Slider>("Curve").value = 0.7f;
            // The Curve slider value is copied to each text's CurveScale.
            Assert.All(LayerTexts, t => Assert.Equal(0.7f, t.GetComponent<TMPro.Examples.WarpTextExample>().CurveScale));

            // Font child index 2 loads the font asset named "3SDF" on all six texts.
            edit.fontContainer.transform.GetChild(2).GetComponent<TypeChooser>().Click();
            Assert.All(LayerTexts, t => Assert.Equal("3SDF", t.font.name));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheCameraTurnsExceptWhileLoadingZoomsExceptInMainAndFollowsThePhasesAndParts()
    {
        using (var s = new Session())
        {
            s.Cmd("Login ContinueAsGuest");
            // The fact waits only for the designer scene, so the phase is still LOADING here.
            s.Until(() => Object.FindObjectOfType<TouchCameraRotator>() != null, "the designer scene");
            Assert.Equal(GameManager.PHASE.LOADING, GameManager.gamePhase);
            var touch = Object.FindObjectOfType<TouchCameraRotator>();
            var cam = Camera.main;
            // While loading, a drag leaves the camera at identity even after a frame runs.
            touch.OnDrag(Drag(40, 20));
            EngineHost.Frame();
            Assert.Equal(Quaternion.identity, cam.transform.rotation);

            s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
            // In MAIN, a drag of (40, 20) gives angles (350, 20, 0): yaw is +0.5 degree per pixel
            // across and pitch is -0.5 degree per pixel up.
            touch.OnDrag(Drag(40, 20));
            // Scrolling in MAIN does not zoom; the camera stays 4 back from DefaultHelper.
            EngineHost.SetAxis("Mouse ScrollWheel", 0.2f);
            touch.OnScroll(new PointerEventData(EventSystem.current));
            s.Wait(2);
            Near(new Vector3(350, 20, 0), cam.transform.rotation.eulerAngles);
            // The camera's place seen from a helper, in the camera's own axes: (strafe, 0, -distance * zoom).
            Vector3 From(string helper) => Quaternion.Inverse(cam.transform.rotation) * (cam.transform.position - Session.Find(helper).transform.position);
            Near(new Vector3(-0.9f, 0, -4), From("DefaultHelper"));

            // A new preset moves the camera to JerseyHelper with a strafe of -0.25 and a field of
            // view of 40.
            s.Cmd("GameManager NewPreset");
            s.Wait(2);
            Near(new Vector3(-0.25f, 0, -4), From("JerseyHelper"));
            Assert.Equal(40f, cam.fieldOfView, 2);
            // Outside MAIN the same 0.2 scroll zooms out, moving the camera from 4 to 5 back.
            touch.OnScroll(new PointerEventData(EventSystem.current));
            s.Wait(0.1f);
            Near(new Vector3(-0.25f, 0, -5), From("JerseyHelper"));
            EngineHost.SetAxis("Mouse ScrollWheel", 0f);
            // Two fingers 100 px further apart each frame: the zoom falls to its 0.1 floor.
            EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 0), deltaPosition = new Vector2(-50, 0) },
                new Touch { fingerId = 1, position = new Vector2(300, 0), deltaPosition = new Vector2(50, 0) });
            s.Wait(0.2f);
            EngineHost.SetTouches();
            Near(new Vector3(-0.25f, 0, -1), From("JerseyHelper"));

            // Four steps select Jersey(3), and the camera turns to a heading of 180 to face the
            // jersey's back.
            Next(s, 4);
            Near(new Vector3(350, 180, 0), cam.transform.rotation.eulerAngles);
            // Three more steps reach the SHORTS phase. The camera follows ShortsHelper and keeps
            // the zoom reached by the pinch.
            Next(s, 3);
            s.Wait(2);
            Near(new Vector3(-0.25f, 0, -1), From("ShortsHelper"));
            s.NoErrors();
        }
    }
}
