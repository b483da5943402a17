/*
 * End-to-end tests that run the game inside a Session and drive it as the engine would. Cmd sends
 * text commands to scene objects or fills fields, Until waits for a condition, Wait lets time
 * pass, and Restart starts over with the stored preferences kept. Checks read the log through
 * Logged, the calls recorded in EngineHost.androidCalls, EngineHost.quitRequested, scene objects
 * and static game state. The tests cover the answers sent to the CMS object, ads, the loading
 * scene, language texts, the player builders and several single components, and most end with
 * NoErrors.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelmeTix;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 7: the CMS bridge and its answers, ads, the loading scene, languages, the player builders
// and the remaining components.
public class CmsTests
{
    /// <summary>
    /// True only when one recorded call equals this whole string, argument text included, e.g.
    /// "startAction(Reward)".
    /// </summary>
    static bool Called(string call) => EngineHost.androidCalls.Contains(call);

    /// <summary>
    /// Waits for the designer scene to be active and then for the MAIN phase, so objects of that
    /// scene exist before a test looks them up.
    /// </summary>
    static void Designer(Session s)
    {
        s.Until(() => SceneManager.GetActiveScene().name == "designer", "the designer scene");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
    }

    [Fact]
    public void TheActivitysAnswersSentToTheCmsObjectTakeEffect()
    {
        using (var s = new Session())
        {
            var cms = ZenvirixCMS.Instance;
            // The user type answer goes first, then the placement answer. At this point the
            // recorded calls must be exactly GetUserType() then getNativeId(), in that order. The
            // ad must have logged that it is ready to load.
            s.Cmd("ZenvirixCMS UserType reg", "ZenvirixCMS NativeAdsResults placement-7");
            Assert.Equal(new[] { "GetUserType()", "getNativeId()" }, EngineHost.androidCalls);
            Assert.True(s.Logged("NativeAd ready to load."));
            Assert.False(cms.pro);
            Assert.Equal("placement-7", cms.placementId);

            // The unrecognised "maybe" after "true" does not clear the flag; only the later
            // "false" does.
            s.Cmd("ZenvirixCMS onCMSReady true", "ZenvirixCMS onCMSReady maybe");
            Assert.True(ZenvirixCMS.cmsReady);
            s.Cmd("ZenvirixCMS onCMSReady false");
            Assert.False(ZenvirixCMS.cmsReady);

            // Unavailable after Ready leaves bannerReady true and only logs its line.
            s.Cmd("ZenvirixCMS BannerAlert Ready", "ZenvirixCMS BannerAlert Unavailable");
            Assert.True(ZenvirixCMS.bannerReady);
            Assert.True(s.Logged("Banner unavailable!"));

            // The value answer is split on '#' into option, field and value. The time answer is
            // read as day.month.year hour:minute:second and logged with DateTime's default
            // formatting, which is why the expected line is built from a DateTime.
            s.Cmd("ZenvirixCMS ValueFromServer daily#dailyReward#5", "ZenvirixCMS CurrentTime 18.12.2026 10:44:49");
            Assert.True(s.Logged("Procitana vrednost za option:daily i field:dailyReward sa servera je: 5"));
            Assert.True(s.Logged("Trenutno vreme na serveru je: " + new DateTime(2026, 12, 18, 10, 44, 49)));

            // NotReady for reward starts nothing and Ready for interstitial only logs. Only Ready
            // for reward starts the action, which is named Reward in the call.
            s.Cmd("ZenvirixCMS isActionLoadedResult NotReady#reward", "ZenvirixCMS isActionLoadedResult Ready#interstitial");
            Assert.False(Called("startAction(Reward)"));
            Assert.True(s.Logged("Action sa imenom: interstitial je dostupan"));
            s.Cmd("ZenvirixCMS isActionLoadedResult Ready#reward");
            Assert.True(Called("startAction(Reward)"));

            // Purchases reach the in-app stand-in, which never answers.
            s.Cmd("ZenvirixCMS BuyRemoveAds", "ZenvirixCMS BuyUnlockAll", "ZenvirixCMS Restore");
            // BuyUnlockAll goes out as unlockAll and Restore as Restore, each through the in-app
            // binding's sendMessage.
            foreach (var product in new[] { "RemoveAds", "unlockAll", "Restore" })
                Assert.True(s.Logged("[ZenvirixInAppBinding] sendMessage(" + product + ")"));
            // Nothing answers, so no InAppPurchased line is logged and the ad stays in the scene
            // until the test sends that answer itself.
            Assert.False(s.Logged("InAppPurchased"));
            Assert.NotNull(GameObject.Find("NativeAd"));

            // The RemoveAds purchase sets removeNative, passes removeADs to the CMS binding and
            // hides the banner. GameObject.Find then finds no active NativeAd object.
            s.Cmd("ZenvirixCMS InAppPurchased RemoveAds");
            Assert.True(NativeAdTest.removeNative);
            Assert.True(s.Logged("[ZenvirixCMSBinding] sendMessage(removeADs)"));
            Assert.True(Called("hideBanner()"));
            Assert.Null(GameObject.Find("NativeAd"));
            s.NoErrors();
        }
    }

    [Fact]
    public void SharingAndExitShowTheActionToUsersWhoSeeAdsAndQuitForOthers()
    {
        using (var s = new Session())
        {
            // For a reg user, a finished share and the Escape key each start an action, Share and
            // Exit, and the app does not quit.
            s.Cmd("ZenvirixCMS UserType reg", "ZenvirixCMS SharingDone done", "key Escape");
            Assert.True(Called("startAction(Share)") && Called("startAction(Exit)"));
            Assert.False(EngineHost.quitRequested);

            // The list is cleared so that the pro checks below see only new calls, not those from
            // the reg run.
            EngineHost.androidCalls.Clear();
            s.Cmd("ZenvirixCMS UserType pro", "ZenvirixCMS SharingDone done");
            Assert.True(ZenvirixCMS.Instance.pro);
            Assert.Empty(EngineHost.androidCalls);
            // For a pro user, Escape quits directly and starts no Exit action.
            s.Cmd("key Escape");
            Assert.True(EngineHost.quitRequested);
            Assert.False(Called("startAction(Exit)"));

            // A guest always sees the Exit action, whatever the CMS says.
            s.Restart();
            // The pro answer arrives before the guest login, yet ExitApp in the designer still
            // starts Exit instead of quitting.
            s.Cmd("ZenvirixCMS UserType pro", "Login ContinueAsGuest");
            Designer(s);
            s.Cmd("GameManager ExitApp");
            Assert.True(Called("startAction(Exit)"));
            Assert.False(EngineHost.quitRequested);
            s.NoErrors();
        }
    }

    [Fact]
    public void ALoggedInUsersLoginResultDecidesOverTheCmsAndTheStoreShowsThePrice()
    {
        using (var s = new Session(withServer: true))
        {
            // A regular login records UserType(reg). The later pro answer from the CMS still
            // leaves Share and Exit starting, and by then the log holds exactly two ad-ready
            // lines.
            s.Cmd("Email = alice@example.com", "Password = alice123", "Login LoginRegular");
            Designer(s);
            Assert.True(Called("UserType(reg)"));
            s.Cmd("ZenvirixCMS UserType pro", "ZenvirixCMS SharingDone done", "GameManager ExitApp");
            Assert.True(Called("startAction(Share)") && Called("startAction(Exit)"));
            Assert.Equal(2, s.log.Count(l => l == "NativeAd ready to load."));

            // Selecting the premium preset shows 150 with the sprite tag on the button, -150 on
            // the screen, and sets priceForBought to 150.
            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium");
            var buy = Session.Get<BuyItem>("BuyButton");
            Assert.Equal("150 <sprite=0>", buy.price.text);
            Assert.Equal("-150 <sprite=0>", buy.priceScreen.text);
            Assert.Equal(150, DataManagerJersey.priceForBought);
            // The fade runs over time. Right after the command the alpha is strictly between the
            // ends; Until then waits for exactly 0, and likewise for 1.
            s.Cmd("BuyButton ChangeOpacity 0");
            Assert.InRange(buy.buyItem.alpha, 0.01f, 0.99f);
            s.Until(() => buy.buyItem.alpha == 0, "the buy button faded out");
            s.Cmd("BuyButton ChangeOpacity 1");
            s.Until(() => buy.buyItem.alpha == 1, "the buy button faded in");
            s.NoErrors();
        }
    }

    [Fact]
    public void NativeAdsLoadOnlyForUsersWhoSeeAds()
    {
        using (var s = new Session())
        {
            // For a pro user no native ad loads within 0.1 s, but the ad object itself stays in
            // the scene.
            s.Cmd("ZenvirixCMS UserType pro", "wait 0.1");
            Assert.False(s.Logged("NativeAd ready to load."));
            Assert.NotNull(GameObject.Find("NativeAd"));

            // A purchase remembered in the stored data removes the ad.
            PlayerPrefs.SetString("data", Crypto.EncryptStringAES("RemoveAds", ""));
            // After the restart, the RemoveAds purchase read from the data key outweighs a reg
            // answer: nothing loads and the ad object is gone.
            s.Restart();
            s.Cmd("ZenvirixCMS UserType reg", "wait 0.1");
            Assert.False(s.Logged("NativeAd ready to load."));
            Assert.Null(GameObject.Find("NativeAd"));

            // A guest: the banner that is deleted in guest mode goes, the other ad loads.
            PlayerPrefs.DeleteKey("data");
            s.Restart();
            s.log.Clear();
            s.Cmd("Login ContinueAsGuest");
            Designer(s);
            Assert.Null(GameObject.Find("NativeAdBanner"));
            Assert.NotNull(Session.Find("NativeAd"));
            Assert.Equal(1, s.log.Count(l => l == "NativeAd ready to load."));
            // No placement was answered: the ad service refuses it.
            Assert.True(s.Logged("NativeAd failed to load with error:"));
            // After the failed load the title text is left empty.
            Assert.Equal("", Session.Get<NativeAdTest>("NativeAd").title.text);
            s.NoErrors();
        }
    }

    /// <summary>
    /// Counts exact impression lines over the whole session log, so the checks below are running
    /// totals.
    /// </summary>
    static int Impressions(Session s) => s.log.Count(l => l == "NativeAd logged impression.");

    // The ads load the placement the activity answered and each logs one impression once its menu shows; a click
    // loads the next ad.
    [Fact]
    public void NativeAdsShowTheAnsweredPlacementAndLogAnImpressionOnceShown()
    {
        using (var s = new Session(withServer: true))
        {
            // The placement is answered before the user type. After 0.1 s the login scene's ad
            // shows a title and call to action built from the placement name, has an icon sprite,
            // and logs the first impression.
            s.Cmd("ZenvirixCMS NativeAdsResults placement-7", "ZenvirixCMS UserType reg", "wait 0.1");
            var login = Session.Get<NativeAdTest>("NativeAd");
            Assert.Equal("Ad placement-7", login.title.text);
            Assert.Equal("Open placement-7", login.callToAction.text);
            Assert.NotNull(login.iconImage.sprite);
            Assert.Equal(1, Impressions(s));

            s.Cmd("Email = alice@example.com", "Password = alice123", "Login LoginRegular");
            Designer(s);
            // After 1.5 s in the designer, the banner and the other ad show the same placement and
            // the banner has a cover image. The running total is 2, one more than at login.
            s.Wait(1.5f);
            var banner = Session.Get<NativeAdTest>("NativeAdBanner");
            Assert.Equal("Ad placement-7", banner.title.text);
            Assert.NotNull(banner.coverImage.sprite);
            Assert.Equal("Ad placement-7", Session.Get<NativeAdTest>("NativeAd").title.text);
            Assert.Equal(2, Impressions(s));

            // Pressing the banner's call to action logs a click for the placement. Within 0.5 s
            // the next ad brings the total to 3.
            s.Cmd("NativeAdBanner/CallToAction Press", "wait 0.5");
            Assert.True(s.Logged("[AudienceNetwork] click(placement-7)"));
            Assert.Equal(3, Impressions(s));

            // The photo screen's ad shows with the preview.
            s.Cmd("GameManager NewPreset");
            // Ten NextPhase commands move the new preset forward. Until waits for PREVIEW, and 1.5
            // s later the preview's ad makes the fourth impression.
            for (int i = 0; i < 10; i++)
                s.Cmd("GameManager NextPhase");
            s.Until(() => GameManager.gamePhase == GameManager.PHASE.PREVIEW, "the preview");
            s.Wait(1.5f);
            Assert.Equal(4, Impressions(s));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheLoadingSceneLoadsTheTargetAtOnceWithoutAnAdAndAfterTheAdWithOne()
    {
        using (var s = new Session())
        {
            // With false as the last argument, the loading screen shows and then switches off, the
            // target opens, nextScene is reset to empty and no action starts.
            ZenvirixCMS.Instance.InitializeLoading("login", "Interstitial", false);
            s.Until(() => SceneManager.GetActiveScene().name == "loading", "the loading scene");
            var screen = Session.Find("LoadingScreen");
            Assert.True(screen.activeSelf);
            s.Until(() => !screen.activeSelf, "the loading screen switched off");
            s.Until(() => SceneManager.GetActiveScene().name == "login", "the target scene");
            Assert.Equal(string.Empty, ZenvirixCMS.Instance.nextScene);
            Assert.DoesNotContain(EngineHost.androidCalls, c => c.StartsWith("startAction"));

            // With true, the Interstitial action starts and the loading scene is still active 2 s
            // later. Only the AdDidWait answers, sent twice in one Cmd, bring up login.
            ZenvirixCMS.Instance.InitializeLoading("login", "Interstitial", true);
            s.Until(() => Called("startAction(Interstitial)"), "the ad");
            s.Wait(2);
            Assert.Equal("loading", SceneManager.GetActiveScene().name);
            s.Cmd("ZenvirixCMS AdDidWait", "ZenvirixCMS AdDidWait");
            Assert.Equal("login", SceneManager.GetActiveScene().name);
            Assert.Equal(3, s.log.Count(l => l == "Scene loaded: login"));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheLoaderScreenStartsTheDesignersCameraAnimation()
    {
        using (var s = new Session())
        {
            s.Cmd("Login ContinueAsGuest");
            s.Until(() => SceneManager.GetActiveScene().name == "designer", "the designer scene");
            var camera = GameManager.instance.uiManager.animationManager.cameraAnimation;
            Assert.False(camera.GetBool("isOpen"));
            // The loader object stays inactive, so its components are wired by hand and
            // StartCamera is called directly. That call sets isOpen on the designer camera's
            // animator.
            var go = new GameObject("Loader");
            go.SetActive(false);
            var over = go.AddComponent<LoadingOver>();
            over.ls = go.AddComponent<LoaderScreen>();
            over.StartCamera();
            Assert.True(camera.GetBool("isOpen"));
            // Two frames later the phase is still MAIN.
            EngineHost.Frames(2);
            Assert.Equal(GameManager.PHASE.MAIN, GameManager.gamePhase);
            s.NoErrors();
        }
    }

    /// <summary>
    /// The language class is looked up by name in the game's assembly.
    /// </summary>
    static Type Language => typeof(ZenvirixCMS).Assembly.GetType("LanguageManager");
    /// <summary>
    /// Public and non-public static fields, which is where the language texts live.
    /// </summary>
    const System.Reflection.BindingFlags Texts = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
    /// <summary>
    /// Reads one static string field by name. GetField gives null for an unknown name, so a
    /// misspelt field throws NullReferenceException here.
    /// </summary>
    static string Text(string field) => (string)Language.GetField(field, Texts).GetValue(null);

    [Fact]
    public void TheLanguageFileFillsTheTextsAndAMissingOneKeepsTheBuiltInTexts()
    {
        using (var s = new Session())
        {
            // Every static string field except the two settings fields is a text. The English file
            // must hold elements with exactly these names in the same order, since Assert.Equal
            // compares the sequences item by item.
            var fields = Language.GetFields(Texts).Where(f => f.FieldType == typeof(string) && f.Name != "chosenLanguage" && f.Name != "arialLanguages")
                .Select(f => f.Name).ToArray();
            var file = System.Xml.Linq.XElement.Load(Path.Combine(EngineHost.resourcesRoot, "xmls/inGameText/Language_en.xml"));
            Assert.Equal(fields, file.Elements().Select(e => e.Name.LocalName));
            Assert.Equal("_en", Text("chosenLanguage"));
            Assert.Equal(file.Elements().Last().Value, Text("notProText"));
            Assert.False(s.Logged("Doslo je do greske"));

            // Choosing _de keeps the choice, but ageText keeps its built-in "Age" and the XML
            // parse error line is logged.
            PlayerPrefs.SetString("choosenLanguage", "_de");
            s.Restart();
            Assert.Equal("_de", Text("chosenLanguage"));
            Assert.Equal("Age", Text("ageText"));
            Assert.True(s.Logged("Doslo je do greske u parsiranju XML-a za jezike"));

            // Arabic: the chosen file's texts in right-to-left order.
            string root = Path.Combine(s.dir, "Resources");
            Directory.CreateDirectory(Path.Combine(root, "xmls/inGameText"));
            // Each element holds the letter U+0628 followed by its field name.
            new System.Xml.Linq.XElement("texts", fields.Select(f => new System.Xml.Linq.XElement(f, "\u0628" + f)))
                .Save(Path.Combine(root, "xmls/inGameText/Language_ar.xml"));
            PlayerPrefs.SetString("choosenLanguage", "_ar");
            // Setup and Start are called directly instead of through Restart, with resourcesRoot
            // pointed at the new folder between them.
            Game.Setup(s.dir);
            EngineHost.resourcesRoot = root;
            Game.Start();
            Assert.Equal("ageText\u0628", Text("ageText"));
            Assert.Equal("searchPlayers\u0628", Text("searchPlayers"));
            Assert.Equal("errorTitle\u0628", Text("errorTitle"));
        }
    }

    [Fact]
    public void ThePlayerBuildersPutThePartsOnTheSkeletonAndShowHideAndSwapThem()
    {
        using (var s = new Session())
        {
            s.Cmd("Login ContinueAsGuest");
            Designer(s);
            // The generator's skeleton hangs under it. Its skmPlayer is the SkinPart0 renderer
            // with the body mesh, and the jersey and shorts start as jersey1 and shorts.
            var generator = Session.Get<BBCreatorForPlayerGenerator>("PlayerGenerator");
            var skeleton = BBCreatorForPlayerGenerator.skeletonObject.transform;
            Assert.Same(generator.transform, skeleton.parent);
            Assert.Equal("body", generator.GetComponent<GenerateRandomPlayers>().skmPlayer.sharedMesh.name);
            Assert.Same(skeleton.Find("SkinPart0").GetComponent<SkinnedMeshRenderer>(), generator.GetComponent<GenerateRandomPlayers>().skmPlayer);
            Assert.Equal("jersey1", generator.GetJerseyMesh().sharedMesh.name);
            Assert.Equal("shorts", generator.GetShortsMesh().sharedMesh.name);
            // ChangeJersey swaps the mesh and HidePart(2) removes SkinPart2, checked after a
            // frame. ShowPart(2) brings SkinPart2 back with no frame in between.
            generator.ChangeJersey(2);
            generator.HidePart(2);
            EngineHost.Frame();
            Assert.Equal("jersey2", generator.GetJerseyMesh().sharedMesh.name);
            Assert.Single(skeleton.Cast<Transform>(), t => t.name == "SkinPart1");
            Assert.DoesNotContain(skeleton.Cast<Transform>(), t => t.name == "SkinPart2");
            generator.ShowPart(2);
            Assert.NotNull(skeleton.Find("SkinPart2"));

            // The player's own builder parents its skeleton the same way and swaps its jersey in
            // the same way.
            var player = Session.Get<BBCreator>("Player");
            Assert.Same(player.transform, BBCreator.skeletonObject.transform.parent);
            Assert.Equal("jersey1", player.GetJerseyMesh().sharedMesh.name);
            player.ChangeJersey(2);
            Assert.Equal("jersey2", player.GetJerseyMesh().sharedMesh.name);

            // A part whose model holds a particle system is built, then deleted and built again.
            var sparks = new GameObject("Sparks");
            sparks.AddComponent<ParticleSystem>();
            sparks.transform.SetParent(((GameObject)Resources.Load("Parts/SHORTS/model")).transform, false);
            generator.ShowPart(2);
            generator.ShowPart(2);
            player.ShowPart(2);
            player.ShowPart(2);
            EngineHost.Frame();
            Assert.Single(skeleton.Cast<Transform>(), t => t.name == "SkinPart2");

            // A part switched off in the settings is not built.
            PlayerPrefs.SetInt("SHORTS", 0);
            s.Restart();
            s.Cmd("Login ContinueAsGuest");
            Designer(s);
            Assert.Null(BBCreatorForPlayerGenerator.skeletonObject.transform.Find("SkinPart2"));
            Assert.Null(BBCreator.skeletonObject.transform.Find("SkinPart2"));
            Assert.NotNull(BBCreator.skeletonObject.transform.Find("SkinPart1"));
            s.NoErrors();
        }
    }

    [Fact]
    public void TheDesignersCamerasTextAndPopupsAreSetUp()
    {
        using (var s = new Session())
        {
            s.Cmd("Login ContinueAsGuest");
            Designer(s);
            // These popup holders must be active once the designer is up; the popup name is the
            // failure message.
            foreach (var popup in new[] { "LayerPopupHolder", "TextInputHolder", "TokenPopupHolder", "UploadPopup", "ExitPopup" })
                Assert.True(Session.Find(popup).activeSelf, popup);

            var cam = Camera.main;
            // The main camera renders depth. The new camera is switched on only after both
            // components are added, and it keeps the DepthNormals it already asked for.
            Assert.Equal(DepthTextureMode.Depth, cam.depthTextureMode);
            var own = new GameObject("OwnCamera");
            own.SetActive(false);
            own.AddComponent<Camera>().depthTextureMode = DepthTextureMode.DepthNormals;
            own.AddComponent<EnableCameraDepthInForward>();
            own.SetActive(true);

            // After moving and turning the camera's parent and one frame, the reflection camera
            // mirrors the main camera across the floor height: y' = 2·floor − y, so a camera 3
            // above a floor at 0 sits at −3. Its rotation is Euler(x, 180 + y, 180) of the main
            // camera's angles.
            cam.transform.parent.position = new Vector3(1, 3, -4);
            cam.transform.parent.rotation = Quaternion.Euler(20, 30, 0);
            EngineHost.Frame();
            Assert.Equal(DepthTextureMode.DepthNormals, own.GetComponent<Camera>().depthTextureMode);
            var reflection = Session.Find("ReflectionCamera").transform;
            float floor = Session.Find("Floor").transform.position.y;
            var c = cam.transform.position;
            Assert.Equal(new Vector3(c.x, 2 * floor - c.y, c.z), reflection.position);
            var e = cam.transform.eulerAngles;
            Assert.Equal(Quaternion.Euler(e.x, 180 + e.y, 180), reflection.rotation);

            // The rotating text fades out as the jersey is edited.
            var text = Session.Get<MeshRenderer>("RotatingText").material;
            s.Cmd("GameManager NewPreset");
            s.Wait(0.5f);
            // Half a second into the edit the alpha is between 0.2 and 0.8. A second later it is
            // below 0.1, while red stays at 1.
            float half = text.GetColor("_Color").a;
            s.Wait(1);
            Assert.InRange(half, 0.2f, 0.8f);
            Assert.True(text.GetColor("_Color").a < 0.1f);
            Assert.Equal(1f, text.GetColor("_Color").r);

            // ReleasedButton on the home button clears the current selection.
            EventSystem.current.SetSelectedGameObject(Session.Find("HomeButton"));
            s.Cmd("HomeButton ReleasedButton");
            Assert.Null(EventSystem.current.currentSelectedGameObject);
            s.NoErrors();
        }
    }

    [Fact]
    public void StarsMaskDigitsClicksAndTeamChoiceRespondToTheUser()
    {
        using (var s = new Session())
        {
            // Stars: the half-star under the mouse while over, back to the set value after leaving.
            var stars = new GameObject("Stars", typeof(RectTransform));
            for (int i = 0; i < 5; i++)
            {
                var star = new GameObject("Star" + i, typeof(RectTransform)).AddComponent<Image>();
                star.fillAmount = 0;
                star.transform.SetParent(stars.transform, false);
            }
            var select = stars.AddComponent<SelectStarsScript>();
            // The container sits at x 100. The mouse 40 to the right fills 2.5 stars: the third
            // star half, the rest empty. The 3 passed to Assert.Equal is the number of decimal
            // places.
            stars.transform.position = new Vector3(100, 0, 0);
            var fills = new Func<float[]>(() => stars.GetComponentsInChildren<Image>().Select(im => im.fillAmount).ToArray());
            EngineHost.mousePosition = new Vector3(140, 0, 0);
            ExecuteEvents.Execute(stars, new PointerEventData(EventSystem.current), ExecuteEvents.pointerEnterHandler);
            s.Wait(1);
            Assert.Equal(0.5f, fills()[2], 3);
            Assert.All(fills().Skip(3), f => Assert.Equal(0f, f, 3));
            // SetStars fixes the current 2.5. The mouse at 172, 72 to the right, shows 4.5 while
            // over; after leaving, the stars go back to 2.5.
            select.SetStars();
            EngineHost.mousePosition = new Vector3(172, 0, 0);
            s.Wait(1);
            Assert.Equal(0.5f, fills()[4], 3);
            ExecuteEvents.Execute(stars, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
            s.Wait(2);
            Assert.Equal(0.5f, fills()[2], 3);
            Assert.All(fills().Skip(3), f => Assert.Equal(0f, f, 3));

            // A click on a transparent pixel of the sprite is not taken.
            var tex = new Texture2D(2, 1);
            tex.SetPixels32(new[] { new Color32(0, 0, 0, 0), new Color32(255, 0, 0, 255) });
            tex.Apply();
            var masked = new GameObject("Masked", typeof(RectTransform));
            masked.AddComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, 2, 1), new Vector2(0.5f, 0.5f));
            var mask = masked.AddComponent<RaycastMask>();
            EngineHost.Frame();
            Assert.False(mask.IsRaycastLocationValid(new Vector2(-25, 0), null));
            Assert.True(mask.IsRaycastLocationValid(new Vector2(25, 0), null));

            // Only digits enter the field.
            var digits = new GameObject("Digits", typeof(RectTransform));
            digits.AddComponent<TMP_InputField>();
            digits.AddComponent<ValidateInputScript>();
            // The command sets the field's text, which runs each character through
            // onValidateInput, so only 427 is left of "4a2-7 x".
            s.Cmd("Digits = 4a2-7 x");
            Assert.Equal("427", digits.GetComponent<TMP_InputField>().text);

            // A pointer down and up, then a second; only NoErrors checks this component.
            var lineUp = new GameObject("LineUp").AddComponent<PlayerLineUpClick>();
            ExecuteEvents.Execute(lineUp.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(lineUp.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerUpHandler);
            s.Wait(1);

            // WhatToOpen starts as Info. A set value is read back once, and the next read gives
            // Info again.
            var team = new GameObject("Team").AddComponent<TeamID>();
            Assert.Equal("Info", team.WhatToOpen);
            team.WhatToOpen = "Players";
            Assert.Equal("Players", team.WhatToOpen);
            Assert.Equal("Info", team.WhatToOpen);
            s.NoErrors();
        }
    }

    [Fact]
    public void CheckSizeThumbShowsTheDownloadThenAnEighthOfIt()
    {
        // Port 0 lets the system pick a free port. The listener is stopped at once and the number
        // reused for the HTTP server.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        var image = new Texture2D(32, 16);
        byte[] png = image.EncodeToPNG();
        using (var http = new HttpListener())
        using (var s = new Session())
        {
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            // A background thread, which does not keep the process alive, serves one request with
            // the PNG bytes. An HttpListenerException while it waits ends the thread quietly.
            new Thread(() =>
            {
                try
                {
                    var ctx = http.GetContext();
                    ctx.Response.OutputStream.Write(png, 0, png.Length);
                    ctx.Response.Close();
                }
                catch (HttpListenerException) { }
            }) { IsBackground = true }.Start();

            var go = new GameObject("Thumb");
            var thumb = go.AddComponent<CheckSizeThumb>();
            thumb.img = go.AddComponent<RawImage>();
            thumb.url = "http://127.0.0.1:" + port + "/thumb.png";
            EngineHost.Frame();
            thumb.CheckSize();
            // The download first shows at full size, 32 wide, and its byte count is logged. After
            // 5.2 s an eighth of it is shown: 32×16 becomes 4×2.
            s.Until(() => thumb.img.texture != null, "the download");
            Assert.Equal(32, thumb.img.texture.width);
            Assert.True(s.Logged(png.Length.ToString()));
            s.Wait(5.2f);
            Assert.Equal(4, thumb.img.texture.width);
            Assert.Equal(2, thumb.img.texture.height);
            s.NoErrors();
        }
    }
}
