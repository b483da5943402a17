/*
 * Drives the designer as a guest through a test Session and checks what a guest save writes into
 * its numbered slot folder under persistentDataPath: the qwer JSON read back as GameData, the PNG
 * renders and thumbnail, the LastSave preference and the preset list built from them. Helpers find
 * the scene's live Bodypart components, press their type buttons, step GameManager phases up to
 * PREVIEW and run a whole save that waits on the upload popup's info text. Later tests restart the
 * session to check that slots are listed and loaded back, rewritten in place and skipped when
 * their qwer is gone. The last tests cover the photo paths of GuestModeSave and TakePhotogr and
 * the thumbnail recorder.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 6: a guest's designs saved to and loaded from zxcv/<n>/, the thumbnails, and the photos.
public class GuestSaveTests
{
    /// <summary>
    /// Slot n's folder with a trailing slash, so a file name can be appended directly; slot 1 is
    /// persistentDataPath + "/zxcv/1/".
    /// </summary>
    static string Slot(int n) => Application.persistentDataPath + "/zxcv/" + n + "/";

    /// <summary>
    /// Throws if the slot has no qwer file, so it is only called for slots a test has just saved or
    /// rewritten.
    /// </summary>
    static GameData Saved(int n) => JsonUtility.FromJson<GameData>(File.ReadAllText(Slot(n) + "qwer"));

    /// <summary>
    /// FindObjectsOfTypeAll also returns assets and inactive objects, so the scene check keeps only
    /// instances in a loaded scene, and Mode == 0 picks one among parts sharing a name; First
    /// throws when none match.
    /// </summary>
    static Bodypart Part(string name) => Resources.FindObjectsOfTypeAll<Bodypart>()
        .First(b => b.gameObject.scene.IsValid() && b.Mode == 0 && b.partName.text == name);

    // The jersey's type buttons, as a tap on one of them calls it.
    static void ChooseType(string part, int index)
    {
        // The index is zero-based over the container's children: ChooseType("NECK", 1) presses the
        // second button, which the save records as neckType 1.
        Part(part).typesContainer.transform.GetChild(index).GetComponent<TypeChooser>().Click();
    }

    static bool Selected(string part, int index)
    {
        var bp = Part(part);
        // A type button counts as selected when its normal colour equals the part's selectedColor,
        // which is how the load is seen to restore a choice.
        return bp.typesContainer.transform.GetChild(index).GetComponent<Button>().colors.normalColor == bp.selectedColor;
    }

    static Texture2D Png(byte[] bytes)
    {
        // The 2x2 size is only a placeholder: LoadImage resizes the texture to the PNG's own size,
        // and the assert fails the test on bytes that do not decode.
        var tex = new Texture2D(2, 2);
        Assert.True(tex.LoadImage(bytes));
        return tex;
    }

    static void Guest(Session s)
    {
        s.Cmd("Login ContinueAsGuest");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
    }

    static void ToPreview(Session s)
    {
        // At most 20 NextPhase steps, so a phase chain that never reaches PREVIEW ends in the
        // assert below instead of looping forever.
        for (int i = 0; i < 20 && GameManager.gamePhase != GameManager.PHASE.PREVIEW; i++)
        {
            s.Cmd("GameManager NextPhase");
        }
        Assert.Equal(GameManager.PHASE.PREVIEW, GameManager.gamePhase);
    }

    // From the MAIN phase: a new design (or the selected one, through the load button's NextPhase) is changed,
    // taken to the preview and saved with the preview's save button; waits for SUCCESS and the popup's close.
    static void Save(Session s, bool newDesign, Action change = null)
    {
        s.Cmd(newDesign ? "GameManager NewPreset" : "GameManager NextPhase");
        // The change runs after NewPreset or NextPhase, so the edits land on the design that is
        // about to be saved.
        if (change != null)
        {
            change();
        }
        ToPreview(s);
        s.Cmd("GuestModeSave ClickOnSave");
        // SUCCESS is awaited before the empty text; waiting only for "" could pass before the save
        // had started if info was already empty.
        s.Until(() => UploadScreen.instance.info.text == "SUCCESS", "SUCCESS");
        s.Until(() => UploadScreen.instance.info.text == "", "the upload popup's close");
        // The save returns the game to MAIN, which lets the next Save or a preset selection follow
        // straight away.
        Assert.Equal(GameManager.PHASE.MAIN, GameManager.gamePhase);
    }

    // Neck type 2, number font 3 in green without its outline, the team name without its outline.
    static void Change(Session s)
    {
        ChooseType("NECK", 1);
        ChooseType("NUMBER", 2);
        // The first Toggle under the number's settings is its outline switch; ColorPressed(1)
        // picks the colour that the slider commands then set, which the save stores as
        // numberColor_J[0].
        Part("NUMBER").settingsEdits.GetComponentInChildren<Toggle>().isOn = false;
        Part("NUMBER").ColorPressed(1);
        s.Cmd("HueSlider = 0.33", "SaturationSlider = 1", "ValueSlider = 1", "TeamNameOutline = false");
    }

    /// <summary>
    /// The same RGBA hex form the save uses for colours (white is "FFFFFFFF"), so it compares
    /// directly with numberColor_J[0] and with the loaded color_1.
    /// </summary>
    static readonly string Green = ColorUtility.ToHtmlStringRGBA(Color.HSVToRGB(0.33f, 1, 1));

    [Fact]
    public void AGuestSavesANewDesignIntoItsFolderAndIsOfferedRegistration()
    {
        using (var s = new Session())
        {
            Guest(s);
            // No slot root exists before the first save; the first save creates it with folder 1.
            Assert.False(Directory.Exists(Application.persistentDataPath + "/zxcv"));
            Save(s, true, () => Change(s));

            Assert.Equal(new[] { "1" }, Directory.GetDirectories(Application.persistentDataPath + "/zxcv").Select(Path.GetFileName));
            // Sorted ordinally so the check does not depend on the order GetFiles returns: six
            // PNGs plus the qwer data.
            Assert.Equal(new[] { "asdf.png", "bnml.png", "ghjk.png", "jerseyPlayer.png", "qaz.png", "qwer", "tyui.png" },
                Directory.GetFiles(Slot(1)).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            var gd = Saved(1);
            Assert.Equal(1, gd.neckType);
            Assert.Equal(2, gd.numberFont_J);
            Assert.Equal(Green, gd.numberColor_J[0]);
            Assert.False(gd.numberOutline_J);
            // Fields Change leaves alone keep their defaults: name font 0, two name colours and a
            // white-and-black team name.
            Assert.Equal(0, gd.nameFont);
            Assert.Equal(2, gd.nameColor.Length);
            Assert.Equal(new[] { "FFFFFFFF", "000000FF" }, gd.teamNameColor);
            Assert.False(gd.teamNameOutline);

            // The render cameras' and thumb cameras' pictures: the jersey camera's clear colour, and a thumbnail
            // that is transparent where the black and white renders differ.
            var jersey = Png(File.ReadAllBytes(Slot(1) + "asdf.png"));
            // The jersey render is saved at the width of SaveHelper's jersey texture, unlike the
            // 8-pixel renders below.
            Assert.Equal(SaveHelper.instance.jersey.width, jersey.width);
            Assert.True(jersey.GetPixel(3, 3) == new Color(0.19215687f, 0.3019608f, 0.4745098f, 1f));
            foreach (var name in new[] { "ghjk.png", "tyui.png", "bnml.png", "jerseyPlayer.png" })
            {
                Assert.Equal(8, Png(File.ReadAllBytes(Slot(1) + name)).width);
            }
            var thumb = Png(File.ReadAllBytes(Slot(1) + "qaz.png"));
            Assert.Equal(8, thumb.width);
            // The centre pixel has alpha 0: nothing is drawn there.
            Assert.Equal(0f, thumb.GetPixel(4, 4).a);

            // LastSave holds the number of the slot just written.
            Assert.Equal(1, PlayerPrefs.GetInt("LastSave"));
            var dm = GameManager.instance.dataManager;
            Assert.Single(dm.savedJerseys);
            var preset = Session.Find("PresetsHolder").transform.GetChild(0);
            // The label is the slot number less one, in two digits: slot 1 shows "00", slot 2
            // "01".
            Assert.Equal("00", preset.Find("Content/No/Text").GetComponent<Text>().text);
            var shown = (Texture2D)preset.Find("Content/Thumb").GetComponent<RawImage>().texture;
            // Assert.Same: the list shows the very texture kept in savedJerseys, not another one
            // with the same pixels.
            Assert.Same(dm.savedJerseys[0].savedJersey, shown);
            Assert.Equal(8, shown.width);
            Assert.True(dm.registerOffer.activeSelf);
            s.NoErrors();
        }
    }

    [Fact]
    public void ASecondStartListsTheSavedDesignsAndSelectingOneLoadsItBack()
    {
        using (var s = new Session())
        {
            Guest(s);
            // Slot 1 gets an untouched design, slot 2 the changed one.
            Save(s, true);
            Save(s, true, () => Change(s));
            // A team name colour and font, as a store design would carry them.
            var gd = Saved(2);
            gd.teamNameColor[0] = "FF0000FF";
            gd.teamNameFont = 2;
            // The qwer file is edited on disk, so the load has to honour fields the designer
            // itself never set.
            File.WriteAllText(Slot(2) + "qwer", JsonUtility.ToJson(gd, true));

            // After the restart the list can only come from the folders on disk.
            s.Restart();
            Guest(s);
            var dm = GameManager.instance.dataManager;
            Assert.Equal(2, dm.savedJerseys.Count);
            var holder = Session.Find("PresetsHolder").transform;
            Assert.Equal(new[] { "00", "01" }, Enumerable.Range(0, 2).Select(i => holder.GetChild(i).Find("Content/No/Text").GetComponent<Text>().text));
            Assert.Equal(8, dm.savedJerseys[1].savedJersey.width);

            // Selecting the second listed preset loads slot 2, as loaded and loadNumber confirm
            // after a short wait.
            s.Cmd("PresetsHolder/Preset(Clone)#2 Selected");
            s.Wait(0.2f);
            Assert.True(GameManager.loaded);
            Assert.Equal(2, GameManager.loadNumber);
            // The stored neckType 1 selects the second neck button and clears the first.
            Assert.True(Selected("NECK", 1) && !Selected("NECK", 0));
            Assert.True(Selected("NUMBER", 2));
            // Compared as hex strings, so the colour that went through the saved string must come
            // back exactly green.
            Assert.Equal(Green, ColorUtility.ToHtmlStringRGBA(Part("NUMBER").color_1.color));
            var save = SaveHelper.instance;
            // All four loaded-texture objects are switched on and show the 8-pixel renders read
            // back from the slot.
            foreach (var loaded in new[] { save.jerseyLoadedTexture, save.shortsLoadedTexture, save.neckLoadedTexture, save.shoulderLoadedTexture })
            {
                Assert.True(loaded.activeSelf);
                Assert.Equal(8, loaded.GetComponent<RawImage>().texture.width);
            }
            var teamName = Session.Find("TeamName").transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            // The red written into the file reaches the team name text, font index 2 selects the
            // asset with the name checked next, and teamNameOutline false gives an outline width
            // of 0.
            Assert.True(teamName.color == Color.red);
            Assert.Equal("3SDF", teamName.font.name);
            Assert.Equal(0f, teamName.fontMaterial.GetFloat("_OutlineWidth"));
            s.NoErrors();
        }
    }

    [Fact]
    public void SavingALoadedDesignAgainWritesOverItsSlot()
    {
        using (var s = new Session())
        {
            Guest(s);
            Save(s, true);
            Save(s, true, () => Change(s));
            // Slot 1's data is kept to prove that rewriting slot 2 leaves it untouched.
            var first = File.ReadAllText(Slot(1) + "qwer");
            s.Restart();
            Guest(s);
            s.Cmd("PresetsHolder/Preset(Clone)#2 Selected");
            // newDesign false: NextPhase continues with the selected slot 2, and only its neck
            // goes back to the first button.
            Save(s, false, () => ChooseType("NECK", 0));

            // Still two folders: the save rewrote slot 2 instead of adding slot 3.
            Assert.Equal(2, Directory.GetDirectories(Application.persistentDataPath + "/zxcv").Length);
            Assert.Equal(0, Saved(2).neckType);
            // The font and team name outline saved earlier carry over through the load into the
            // rewrite.
            Assert.Equal(2, Saved(2).numberFont_J);
            Assert.False(Saved(2).teamNameOutline);
            Assert.Equal(first, File.ReadAllText(Slot(1) + "qwer"));
            // LastSave follows the rewritten slot, not the newest folder.
            Assert.Equal(2, PlayerPrefs.GetInt("LastSave"));
            // The reloaded list shows the slot's new thumbnail and keeps it selected; the other slot still loads.
            var dm = GameManager.instance.dataManager;
            Assert.Equal(2, dm.savedJerseys.Count);
            Assert.Equal(0, dm.savedJerseys[1].gd.neckType);
            var preset = Session.Find("PresetsHolder").transform.GetChild(1);
            Assert.Same(dm.savedJerseys[1].savedJersey, preset.Find("Content/Thumb").GetComponent<RawImage>().texture);
            // The selection survives the save's list reload; choosing the first preset switches
            // loadNumber to 1 with no wait.
            Assert.Equal(2, GameManager.loadNumber);
            s.Cmd("PresetsHolder/Preset(Clone)#1 Selected");
            Assert.Equal(1, GameManager.loadNumber);
            s.NoErrors();
        }
    }

    [Fact]
    public void ASlotWithoutItsQwerIsLeftOutOfTheListAndANewSaveTakesTheNextFolder()
    {
        using (var s = new Session())
        {
            Guest(s);
            Save(s, true);
            Save(s, true, () => Change(s));
            // Only the data file goes; folder 1 and its PNGs stay.
            File.Delete(Slot(1) + "qwer");

            s.Restart();
            Guest(s);
            // The start logs this message for a slot whose qwer is missing.
            Assert.True(s.Logged("NEMA FAJLA"));
            var dm = GameManager.instance.dataManager;
            Assert.Single(dm.savedJerseys);
            // neckType 1 shows the remaining entry is slot 2, the changed design.
            Assert.Equal(1, dm.savedJerseys[0].gd.neckType);

            Save(s, true);
            // Folder 1 still exists, so its number is not reused: the new save becomes slot 3.
            Assert.True(File.Exists(Slot(3) + "qwer"));
            Assert.False(File.Exists(Slot(1) + "qwer"));
            Assert.Equal(3, PlayerPrefs.GetInt("LastSave"));
            // Two entries again: slot 2 and the new slot 3.
            Assert.Equal(2, dm.savedJerseys.Count);
            s.NoErrors();
        }
    }

    // The preview's photo button: returns the picture's path once the flash shows.
    static string Photo(Session s, GuestModeSave guest)
    {
        // The state is checked right after the click: while capturing, the logo is shown and every
        // button, the token button included, is hidden.
        Game.Command("GuestModeSave TakePhotoClick");
        Assert.True(guest.logoHolder.activeSelf);
        Assert.DoesNotContain(new[] { guest.buttonBack, guest.buttonPhoto, guest.buttonSave, guest.tokenButton, guest.nativeForScreenshot },
            g => g.activeSelf);
        s.Until(() => guest.flashObject.activeSelf, "the flash");
        Assert.False(guest.logoHolder.activeSelf);
        // After the flash the buttons come back except the token button, whose state depends on
        // the login and is checked by the callers.
        Assert.All(new[] { guest.buttonBack, guest.buttonPhoto, guest.buttonSave, guest.nativeForScreenshot }, g => Assert.True(g.activeSelf));
        var files = Directory.GetFiles(Application.persistentDataPath + "/MyBaskteballManager", "Picture *.png");
        // Each test starts without earlier pictures, so exactly one file matches after one photo.
        Assert.Single(files);
        return files[0];
    }

    [Fact]
    public void APhotoIsWrittenOpaqueShownAndHandedToTheActivityAndItsAnswerShared()
    {
        using (var s = new Session())
        {
            Guest(s);
            s.Cmd("GameManager NewPreset");
            ToPreview(s);
            var guest = GuestModeSave.instance;
            var path = Photo(s, guest);

            // For a guest the token button stays off after the photo.
            Assert.False(guest.tokenButton.activeSelf);
            var photo = Png(File.ReadAllBytes(path));
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { photo.width, photo.height });
            var scene = (Color32)guest.backCam.backgroundColor;
            // Every pixel equals the back camera's clear colour with alpha 255, so the written
            // photo is opaque and holds only the scene.
            Assert.True(photo.GetPixels32().All(p => p.r == scene.r && p.g == scene.g && p.b == scene.b && p.a == 255),
                "every pixel the scene camera's clear colour, opaque");
            Assert.Equal(Screen.width, guest.scr.texture.width);
            // EngineHost.androidCalls records the native calls; the new file's path is handed over
            // together with the album name.
            Assert.Contains("SaveToSD(" + path + ", My Basketball Manager)", EngineHost.androidCalls);
            // The flash must be over before the view opens.
            s.Until(() => !guest.flashObject.activeSelf, "the flash's end");

            s.Cmd("ZenvirixCMS SetPath " + path);
            Assert.True(guest.viewScreenshot.activeSelf);
            s.Cmd("GuestModeSave ShareToAll");
            // Sharing passes the same path, checked as the last native call recorded.
            Assert.Equal("ShareToAll(" + path + ", http://team-site.example/)", EngineHost.androidCalls.Last());
            s.NoErrors();
        }
    }

    [Fact]
    public void APhotoBringsTheTokenButtonBackForALoggedInUser()
    {
        using (var s = new Session(true))
        {
            s.Cmd("Email = alice@example.com", "Password = alice123", "Login LoginRegular");
            s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
            s.Cmd("GameManager NewPreset");
            ToPreview(s);
            var guest = GuestModeSave.instance;
            // A logged-in user sees the token button both before the photo and after it.
            Assert.True(guest.tokenButton.activeSelf);
            Photo(s, guest);
            Assert.True(guest.tokenButton.activeSelf);
            // A second photo releases the first one.
            var first = guest.scr.texture;
            s.Cmd("GuestModeSave TakePhotoClick");
            s.Until(() => !ReferenceEquals(guest.scr.texture, first), "the second photo");
            // first == null uses UnityEngine.Object equality, which is true once the texture has
            // been destroyed.
            Assert.True(first == null);
            s.NoErrors();
        }
    }

    [Fact]
    public void TheAKeyTakesAPhotoIntoTheRawImage()
    {
        using (var s = new Session())
        {
            Guest(s);
            var photographer = Session.Get<TakePhotogr>("TakePhotogr");
            // A half-transparent red UI over a blue scene.
            photographer.uiCamera.clearFlags = CameraClearFlags.Skybox;
            photographer.uiCamera.backgroundColor = new Color(1, 0, 0, 0.5f);
            photographer.activeCam.backgroundColor = Color.blue;
            s.Cmd("key A");
            s.Until(() => photographer.rawPhotograph.texture != null, "the photograph");

            var shown = (Texture2D)photographer.rawPhotograph.texture;
            // Both the shown texture and the written file are 64x36.
            Assert.Equal(new[] { 64, 36 }, new[] { shown.width, shown.height });
            var file = Directory.GetFiles(Application.persistentDataPath + "/MyBaskteballManager", "Picture *.png").Single();
            var photo = Png(File.ReadAllBytes(file));
            Assert.Equal(new[] { 64, 36 }, new[] { photo.width, photo.height });
            var blend = photo.GetPixels32()[0];
            // Red at alpha 0.5 over blue: red becomes 0.5 × 255 and blue (1 − 0.5) × 255, both
            // 127.5, which round to 128 and 127.
            Assert.Equal(new[] { 128, 0, 127 }, new int[] { blend.r, blend.g, blend.b });

            // A second photo releases the first one's textures.
            s.Cmd("key A");
            s.Until(() => !ReferenceEquals(photographer.rawPhotograph.texture, shown), "the second photograph");
            Assert.True(shown == null);
            // A 4x2 capture stepped by hand: the first MoveNext produces actualPhoto, and after
            // the second step and one frame that scene texture is destroyed.
            var capture = new TakePhotogr.Photography(4, 2, photographer.activeCam, photographer.uiCamera);
            var steps = capture.TakePhoto();
            steps.MoveNext();
            var scenePhoto = capture.actualPhoto;
            steps.MoveNext();
            EngineHost.Frame();
            Assert.True(scenePhoto == null);
            s.NoErrors();
        }
    }

    [Fact]
    public void TheRecorderWritesTheThumbWhenTheDesignerOpens()
    {
        using (var s = new Session())
        {
            s.Cmd("Login ContinueAsGuest");
            s.Until(() => s.Logged("SAVED THUMB!!!"), "the recorder's capture");
            // GameDetails keeps the thumb as PNG bytes at screen size.
            var thumb = Png(GameDetails.instance.Thumb);
            Assert.Equal(new[] { Screen.width, Screen.height }, new[] { thumb.width, thumb.height });
            // Its black and white renders differ everywhere: nothing is drawn, so the thumb is clear.
            Assert.Equal(0f, thumb.GetPixel(Screen.width / 2, Screen.height / 2).a);
            // Woken but not yet enabled, its helper cameras stay off: the screen keeps the main camera's clear colour.
            var recorder = new GameObject("Recorder");
            recorder.SetActive(false);
            // Both components are added while the object is inactive and disabled, so activating
            // it wakes the recorder without enabling it.
            recorder.AddComponent<Camera>().enabled = false;
            recorder.AddComponent<TransparentBackgroundScreenshotRecorder>().enabled = false;
            recorder.SetActive(true);
            EngineHost.Frame();
            var screen = new Texture2D(1, 1);
            // ReadPixels copies the bottom-left pixel of what the frame just rendered into the 1x1
            // texture.
            screen.ReadPixels(new Rect(0, 0, 1, 1), 0, 0);
            Assert.Equal((Color32)Camera.main.backgroundColor, screen.GetPixels32()[0]);
            s.NoErrors();
        }
    }
}
