/*
 * Drives the designer scene through Session commands as a logged-in seeded user against
 * JerseyServer, then checks the game's lists, token labels and upload popup alongside what the
 * server wrote to users.json and jerseys.json. Most facts follow one order: LogIn waits for the
 * designer scene and the MAIN phase, button commands are sent, Done or Until waits for the popup
 * or a logged answer, and NoErrors closes the fact. User, Owned and JerseyType reread the server's
 * files on every call, so they reflect the latest write. The last two facts post to the server
 * over HTTP and scale a texture with no session.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using JerseyServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Issue 4: a logged-in user's designs on the web service (load, save, customize, buy, home/away, reward
// videos, refusals), driven through the designer scene as its buttons would, checked in the game and in
// what the server stand-in stored.
public class WebDesignTests
{
    /// <summary>
    /// Server uids of the seeded user, two store jerseys, and that user's home and away designs.
    /// </summary>
    const string Alice = "7d0c5e6a-0001-4a51-9a40-5eed00000001";
    const string Store0 = "7d0c5e6a-5001-4a51-9a40-5eed00005001";
    const string Store1 = "7d0c5e6a-5002-4a51-9a40-5eed00005002";
    const string AliceHome = "7d0c5e6a-0101-4a51-9a40-5eed00000101";
    const string AliceAway = "7d0c5e6a-0102-4a51-9a40-5eed00000102";

    /// <summary>
    /// The password is the user name followed by 123; the scene is awaited before the phase, and a
    /// step not reached fails the fact with its name.
    /// </summary>
    static void LogIn(Session s, string user)
    {
        s.Cmd("Email = " + user + "@example.com", "Password = " + user + "123", "Login LoginRegular");
        s.Until(() => SceneManager.GetActiveScene().name == "designer", "the designer scene");
        s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
    }

    // The upload popup has closed (after SUCCESS or UPLOAD FAILED and timeToWait).
    static void Done(Session s)
    {
        // Waits for both the cleared text and the closed animator flag, so the next command starts
        // with no popup in between.
        s.Until(() => UploadScreen.instance.info.text == "" && !UploadOpen(), "the upload popup closed");
    }

    static bool UploadOpen()
    {
        return Session.Get<Animator>("UploadPopup").GetBool("isOpen");
    }

    static DataManagerJersey Data => GameManager.instance.dataManager;

    static string TokenText => TokenManager.instance.tokenText[0].text;

    static string Price => Session.Get<BuyItem>("BuyButton").price.text;

    /// <summary>
    /// Single throws unless exactly one stored user has that email.
    /// </summary>
    static UserRecord User(Session s, string email)
    {
        return Json.Parse<List<UserRecord>>(File.ReadAllText(Path.Combine(s.server.DataDir, "users.json"))).Single(u => u.Email == email);
    }

    static List<JerseyRecord> Owned(Session s, string userUid)
    {
        return Json.Parse<List<JerseyRecord>>(File.ReadAllText(Path.Combine(s.server.DataDir, "jerseys.json")))
            .Where(j => j.OwnerUid == userUid).ToList();
    }

    static int JerseyType(Session s, string uid)
    {
        // Read alongside Marks, the asserts tie type 1 to H, 2 to A and 0 to no mark.
        return Owned(s, Alice).Single(j => j.Uid == uid).JerseyType;
    }

    // The marks on the owned designs' buttons, in list order.
    static string[] Marks()
    {
        var holder = Session.Find("PresetsHolder").transform;
        // Owned buttons start at child 0, so index i matches savedJerseys[i]; the store holder's
        // child 0 is its title instead.
        return Enumerable.Range(0, holder.childCount).Select(i => holder.GetChild(i).GetComponent<PresetChooser>().GetHomeAway()).ToArray();
    }

    static Color32 FirstPixel(Texture2D t)
    {
        // Index 0 is the bottom-left pixel in Unity's row order, which is enough to tell the
        // thumbnails apart.
        return t.GetPixels32()[0];
    }

    [Fact]
    public void StartLoadsTheOwnedAndStoreDesignsWithTheirThumbnailsAndMarks()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");

            // The seeded user starts with two owned designs, and the store with three jerseys.
            Assert.Equal(2, Data.savedJerseys.Count);
            Assert.Equal(3, Data.savedPremiums.Count);
            foreach (var dc in Data.savedJerseys.Concat(Data.savedPremiums))
            {
                // Each loaded design, owned or store, must carry non-empty names for its thumbnail
                // and four textures.
                var files = new[] { dc.gtd.thumb, dc.gtd.jerseyTexture, dc.gtd.neckTexture, dc.gtd.shortsTexture, dc.gtd.shoulderTexture };
                Assert.All(files, f => Assert.NotEmpty(f));
                Assert.Equal("FFFFFFFF", dc.gd.numberColor_J[0]);
            }
            // 64x64 thumbnails shrunk by 0.125, each in its own list item.
            var mine = Data.savedJerseys[1].savedJersey;
            var shop = Data.savedPremiums[0].storeJersey;
            // 64 × 0.125 = 8, so both thumbnails must be 8 by 8.
            Assert.Equal(new[] { 8, 8, 8, 8 }, new[] { mine.width, mine.height, shop.width, shop.height });
            Assert.Equal(new Color32(0x1F, 0x3A, 0x93, 0xFF), FirstPixel(mine));
            Assert.Equal(new Color32(0xC0, 0x39, 0x2B, 0xFF), FirstPixel(shop));
            var holder = Session.Find("PresetsHolder").transform;
            // Same, not Equal: the list item must show the very texture held by the data manager;
            // store child 1 pairs with savedPremiums[0] because child 0 is the title.
            Assert.Same(mine, holder.GetChild(1).Find("Content/Thumb").GetComponent<RawImage>().texture);
            var store = Session.Find("PresetsHolderPremium").transform;
            Assert.Same(shop, store.GetChild(1).Find("Content/Thumb").GetComponent<RawImage>().texture);
            // Children 1 to 6 are the store's six buttons; with three jerseys only three are
            // switched on.
            Assert.Equal(3, Enumerable.Range(1, 6).Count(i => store.GetChild(i).gameObject.activeSelf));

            Assert.Equal(new[] { "H", "A" }, Marks());
            Assert.True(holder.GetChild(0).Find("Content/HA").gameObject.activeSelf);
            Assert.False(GameManager.instance.uiManager.animationManager.menus[0].GetBool("isOpen"));
            // 500 is the seeded balance that later facts subtract from.
            Assert.Equal("500 <sprite=0> +", TokenText);
            s.NoErrors();
        }
    }

    // More store jerseys than the store's six buttons (after its title): the list made after a save switches on
    // the buttons there are, and the next start makes a button for each.
    [Fact]
    public void StoreJerseysPastTheStoresButtonsGetButtonsAtTheNextStart()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            string dir = s.server.DataDir;
            // The server is stopped while its data files are edited, then started again on the
            // same port and folder.
            s.server.Stop();
            var store = new Store(dir);
            var first = store.Jerseys.Single(j => j.Uid == Store0);
            for (int i = 4; i <= 7; i++)
            {
                // Both "5001" groups of Store0 become "500" + i, giving uids for sequences 4 to 7
                // that reuse the first jersey's files; with the three seeded ones that makes
                // seven.
                store.Jerseys.Add(new JerseyRecord { Uid = Store0.Replace("5001", "500" + i), Folder = first.Folder, Sequence = i, Price = 100 });
            }
            store.Save();
            s.server = Server.Start(new System.Uri(Constants.DEVLink).Port, dir, TextWriter.Null);
            // The save rebuilds the lists with seven store jerseys but six buttons; NoErrors
            // confirms that pass does not throw.
            s.Cmd("UIManager SaveDesign", "PresetsLoader ConfirmBuy");
            Done(s);
            s.NoErrors();

            s.Restart();
            LogIn(s, "alice");
            s.Wait(1);
            Assert.Equal(7, Data.savedPremiums.Count);
            var holder = Session.Find("PresetsHolderPremium").transform;
            // Counting from child 1 over childCount - 1 items skips the title, so all seven store
            // buttons must be active.
            Assert.Equal(7, Enumerable.Range(1, holder.childCount - 1).Count(i => holder.GetChild(i).gameObject.activeSelf));
            s.Cmd("PresetsHolderPremium/Preset(Clone)#7 SelectedPremium");
            // A selected button turns yellow; #7 is the seventh store button, child 7 after the
            // title.
            Assert.Equal(Color.yellow, holder.GetChild(7).GetComponent<Button>().colors.normalColor);
            s.NoErrors();
        }
    }

    [Fact]
    public void SavingANewDesignChargesItsPriceStoresItAndSelectsIt()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            s.Cmd("UIManager SaveDesign");
            // Saving a new design is priced at 100 before it is confirmed.
            Assert.Equal("-100 <sprite=0>", GameManager.instance.uiManager.priceScreen.text);
            s.Cmd("PresetsLoader ConfirmBuy");
            Done(s);

            // 500 - 100 = 400 in the game, in its label and in users.json.
            Assert.Equal(400, TokenManager.instance.Tokens);
            Assert.Equal("400 <sprite=0> +", TokenText);
            Assert.Equal(400, User(s, "alice@example.com").TokenBalance);
            // The new design is the only owned jersey that is neither the seeded home nor away
            // one; a null ParentUid marks it as not made from a store jersey.
            var saved = Owned(s, Alice).Single(j => j.Uid != AliceHome && j.Uid != AliceAway);
            Assert.Null(saved.ParentUid);
            var folder = Path.Combine(s.server.DataDir, "jerseys", saved.Folder);
            // Each file named in Store.FileNames must exist in the design's folder and be
            // non-empty.
            Assert.All(Store.FileNames.Values, f => Assert.NotEmpty(File.ReadAllBytes(Path.Combine(folder, f))));
            Assert.Contains("neckType", File.ReadAllText(Path.Combine(folder, "design.json")));

            Assert.Equal(3, Data.savedJerseys.Count);
            // loadNumber is 1-based: 3 selects the third design, whose button is child 2.
            Assert.Equal(3, GameManager.loadNumber);
            Assert.Equal(Color.yellow, Session.Find("PresetsHolder").transform.GetChild(2).GetComponent<Button>().colors.normalColor);
            Assert.True(s.Logged("Saved!!!"));
            s.NoErrors();
        }
    }

    // GetRightPrice shows the store jersey's price until the user owns a design made from it, then
    // CustomizeJerseyPrice; the server charges what was shown.
    [Fact]
    public void CustomizingAStoreJerseyChargesItsPriceThenTheCustomizePrice()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            // #2 is the second store button, Store1, priced 200 until a design made from it is
            // owned.
            s.Cmd("PresetsHolderPremium/Preset(Clone)#2 SelectedPremium");
            Assert.Equal("200 <sprite=0>", Price);
            s.Cmd("PresetsLoader BuyPremiumJersey", "PresetsLoader ConfirmBuy");
            Done(s);

            Assert.Equal(300, TokenManager.instance.Tokens);
            Assert.Equal(300, User(s, "alice@example.com").TokenBalance);
            var copy = Owned(s, Alice).Single(j => j.ParentUid == Store1);
            Assert.Equal(3, Data.savedJerseys.Count);
            // The selected design, OwnedJerseys[loadNumber - 1], must be the new copy.
            Assert.Equal(copy.Uid, Data.GetJerseysResult.GetJerseysResult.OwnedJerseys[GameManager.loadNumber - 1].Uid);

            s.Cmd("PresetsHolderPremium/Preset(Clone)#2 SelectedPremium");
            // Owning a copy switches the shown price to 50, and 300 - 50 leaves 250.
            Assert.Equal("50 <sprite=0>", Price);
            s.Cmd("PresetsLoader BuyPremiumJersey", "PresetsLoader ConfirmBuy");
            Done(s);

            Assert.Equal(250, TokenManager.instance.Tokens);
            Assert.Equal(250, User(s, "alice@example.com").TokenBalance);
            // Customizing twice makes two separate copies with Store1 as their parent.
            Assert.Equal(2, Owned(s, Alice).Count(j => j.ParentUid == Store1));
            Assert.Equal(4, Data.savedJerseys.Count);
            s.NoErrors();
        }
    }

    [Fact]
    public void BuyingAStoreJerseyAsItIsGivesAnOwnedCopyOfIt()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "bob");
            Assert.Equal(2, Data.savedJerseys.Count);
            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium");
            Assert.Equal("150 <sprite=0>", Price);
            s.Cmd("PresetsLoader BuyPremiumJersey", "DataManagerJersey BuyJersey 0");
            Done(s);

            Assert.Equal(150, TokenManager.instance.Tokens);
            Assert.Equal("150 <sprite=0> +", TokenText);
            Assert.Equal(150, User(s, "bob@example.com").TokenBalance);
            // A purchase as it is keeps the store uid with PurchasedFromStore set, while
            // customizing makes a new uid with a ParentUid.
            var copy = Owned(s, "7d0c5e6a-0002-4a51-9a40-5eed00000002").Single(j => j.Uid == Store0);
            Assert.True(copy.PurchasedFromStore);
            Assert.Equal(3, Data.savedJerseys.Count);
            Assert.Equal(3, GameManager.loadNumber);
            // The bought design shows the same first pixel as the first store thumbnail in the
            // first fact.
            Assert.Equal(new Color32(0xC0, 0x39, 0x2B, 0xFF), FirstPixel(Data.savedJerseys[2].savedJersey));
            s.NoErrors();
        }
    }

    // Once the user owns a design made from a store jersey, its button shows CustomizeJerseyPrice and
    // the game takes that off when it is bought as it is; the server takes the same.
    [Fact]
    public void BuyingAfterCustomizingChargesWhatTheButtonShows()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "bob");
            // Customizing first costs the full 150, leaving 150.
            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium", "PresetsLoader BuyPremiumJersey", "PresetsLoader ConfirmBuy");
            Done(s);
            Assert.Equal(150, User(s, "bob@example.com").TokenBalance);

            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium");
            // The as-is purchase now costs the 50 the button shows: 150 - 50 = 100.
            Assert.Equal("50 <sprite=0>", Price);
            s.Cmd("PresetsLoader BuyPremiumJersey", "DataManagerJersey BuyJersey 0");
            Done(s);

            Assert.Equal(100, TokenManager.instance.Tokens);
            Assert.Equal(100, User(s, "bob@example.com").TokenBalance);
            s.NoErrors();
        }
    }

    [Fact]
    public void HomeAndAwayMarksSwapAreStoredAndSelectTheirDesigns()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            // Marking the second, away design as home swaps the two marks.
            s.Cmd("PresetsHolder/Preset(Clone)#2 Selected", "PresetsLoader ChangeHomeAway true");
            // JerseyIndex is 0-based: the second design logs 1, and a third design logs 2 in the
            // later facts.
            s.Until(() => s.Logged("JerseyIndex:1"), "the SetJersey answer");

            Assert.Equal(new[] { "A", "H" }, Marks());
            // The server swapped the types too: the old home design is now 2 (away) and the old
            // away design 1 (home).
            Assert.Equal(2, JerseyType(s, AliceHome));
            Assert.Equal(1, JerseyType(s, AliceAway));
            Assert.False(Session.Get<Button>("HomeButton").interactable);

            // Home selects the design now marked H, the second (loadNumber 2), and Away selects
            // the first.
            s.Cmd("HomeButton PressedButton 1");
            Assert.Equal(2, GameManager.loadNumber);
            s.Cmd("AwayButton PressedButton 0");
            Assert.Equal(1, GameManager.loadNumber);
            s.NoErrors();

            // After a restart the marks come back swapped, so they were read from the server.
            s.Restart();
            LogIn(s, "alice");
            Assert.Equal(new[] { "A", "H" }, Marks());
        }
    }

    // Every seeded team owns a home and an away design: a new design marked home takes the old home design's mark.
    [Fact]
    public void MarkingANewDesignHomeClearsTheOldHomeDesign()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "bob");
            s.Cmd("UIManager SaveDesign", "PresetsLoader ConfirmBuy");
            Done(s);
            s.Cmd("PresetsLoader ChangeHomeAway true");
            s.Until(() => s.Logged("JerseyIndex:2"), "the SetJersey answer");

            // The new third design took H, the old home design lost its mark, and away stays on
            // the second.
            Assert.Equal(new[] { "", "A", "H" }, Marks());
            Assert.False(Session.Get<Button>("HomeButton").interactable);
            Assert.True(Session.Get<Button>("AwayButton").interactable);
            s.NoErrors();
        }
    }

    // A design with no mark marked away takes the mark from the old away design, in the list and on the server.
    [Fact]
    public void MarkingAnUnmarkedDesignAwayClearsTheOldAwayDesign()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            // Buying Store0 as it is adds a third design and selects it (loadNumber 3).
            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium", "PresetsLoader BuyPremiumJersey", "DataManagerJersey BuyJersey 0");
            Done(s);
            Assert.Equal(3, GameManager.loadNumber);

            s.Cmd("PresetsLoader ChangeHomeAway false");
            s.Until(() => s.Logged("JerseyIndex:2"), "the SetJersey answer");

            // Marking it away clears the old away design's mark, and the server types follow as 1,
            // 0 and 2.
            Assert.Equal(new[] { "H", "", "A" }, Marks());
            Assert.Equal(1, JerseyType(s, AliceHome));
            Assert.Equal(0, JerseyType(s, AliceAway));
            Assert.Equal(2, JerseyType(s, Store0));
            s.NoErrors();
        }
    }

    [Fact]
    public void AWatchedVideoCountsTheTokensUpToTheNewBalance()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            s.Cmd("TokenManager WatchVideo");
            Assert.Contains("startAction(Reward)", EngineHost.androidCalls);

            s.Cmd("ZenvirixCMS RewardFinished video-1");
            var shown = new List<string>();
            // The condition records the label each time it is checked, so the values shown while
            // it counts up can be asserted afterwards.
            s.Until(() =>
            {
                shown.Add(TokenText);
                return TokenText == "525 <sprite=0> +";
            }, "the new balance");

            // 500 + 25 = 525; seeing 510 on the way shows the label counts up rather than jumping.
            Assert.Contains("510 <sprite=0> +", shown);
            Assert.Equal(525, TokenManager.instance.Tokens);
            var alice = User(s, "alice@example.com");
            Assert.Equal(525, alice.TokenBalance);
            // The server keeps the video id, so the same video can be refused later.
            Assert.Equal(new[] { "video-1" }, alice.WatchedVideos);
            s.NoErrors();
        }
    }

    // The same video is credited once; an empty answer from the activity sends nothing.
    [Fact]
    public void AVideoIsCreditedOnceAndAnEmptyAnswerSendsNothing()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "alice");
            s.Cmd("ZenvirixCMS RewardFinished video-1");
            s.Wait(1);
            s.Cmd("ZenvirixCMS RewardFinished video-1");
            s.Wait(1);
            // The second report of video-1 is refused, so the balance stays 525 after a single 25
            // credit.
            Assert.True(s.Logged("Video already watched"));
            Assert.Equal(525, TokenManager.instance.Tokens);
            Assert.Equal(525, User(s, "alice@example.com").TokenBalance);

            int answers = s.log.Count(l => l.Contains("MarkVideoAsWatchedResult"));
            // SendMessage delivers an empty id directly; an unchanged count of answers shows that
            // no request was sent.
            Session.Find("ZenvirixCMS").SendMessage("RewardFinished", "");
            s.Wait(1);
            Assert.Equal(answers, s.log.Count(l => l.Contains("MarkVideoAsWatchedResult")));
            Assert.Equal("525 <sprite=0> +", TokenText);
            s.NoErrors();
        }
    }

    // A guest, who has no user id, sends nothing for a finished video; a second TokenManager leaves the first.
    [Fact]
    public void AGuestsVideoSendsNothingAndASecondTokenManagerLeavesTheFirst()
    {
        using (var s = new Session(true))
        {
            s.Cmd("Login ContinueAsGuest");
            s.Until(() => GameManager.gamePhase == GameManager.PHASE.MAIN, "the MAIN phase");
            s.Cmd("ZenvirixCMS RewardFinished video-1");
            s.Wait(1);
            Assert.False(s.Logged("MarkVideoAsWatchedResult"));

            var first = TokenManager.instance;
            new GameObject("TokenManager").AddComponent<TokenManager>();
            // One frame lets the new component's start-up code run before instance is compared.
            EngineHost.Frame();
            Assert.Same(first, TokenManager.instance);
            s.NoErrors();
        }
    }

    [Fact]
    public void ASaveTheTokensDoNotCoverFailsAndThePopupClosesAfterTimeToWait()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "carol");
            // Saving costs 100 and this user holds 20, so the server answers Status false.
            s.Cmd("UIManager SaveDesign", "PresetsLoader ConfirmBuy");
            s.Until(() => UploadScreen.instance.info.text == "UPLOAD FAILED", "UPLOAD FAILED");
            Assert.True(s.Logged("\"Status\":false"));

            // The popup must still be open 2.9 s after UPLOAD FAILED and closed 0.2 s later, which
            // brackets timeToWait.
            s.Wait(2.9f);
            Assert.True(UploadOpen());
            Assert.Equal("UPLOAD FAILED", UploadScreen.instance.info.text);
            s.Wait(0.2f);
            Assert.False(UploadOpen());
            Assert.Equal("", UploadScreen.instance.info.text);

            Assert.Equal(20, TokenManager.instance.Tokens);
            Assert.Equal("20 <sprite=0> +", TokenText);
            Assert.Equal(20, User(s, "carol@example.com").TokenBalance);
            // Nothing was charged or stored: the balance is 20 and there are still two owned
            // designs.
            Assert.Equal(2, Owned(s, "7d0c5e6a-0003-4a51-9a40-5eed00000003").Count);
            Assert.Equal(2, Data.savedJerseys.Count);
            s.NoErrors();
        }
    }

    [Fact]
    public void CustomizingOrBuyingWhatTheTokensDoNotCoverIsRefused()
    {
        using (var s = new Session(true))
        {
            LogIn(s, "carol");
            s.Cmd("PresetsHolderPremium/Preset(Clone)#1 SelectedPremium", "PresetsLoader BuyPremiumJersey", "PresetsLoader ConfirmBuy");
            s.Until(() => UploadScreen.instance.info.text == "UPLOAD FAILED", "the customization refused");
            Done(s);
            // The store jersey is still selected, so the as-is purchase is tried without selecting
            // it again.
            s.Cmd("PresetsLoader BuyPremiumJersey", "DataManagerJersey BuyJersey 0");
            s.Until(() => UploadScreen.instance.info.text == "UPLOAD FAILED", "the purchase refused");
            Done(s);

            // One refusal per attempt gives two Status false answers in the log.
            Assert.Equal(2, s.log.Count(l => l.Contains("\"Status\":false")));
            Assert.Equal(20, TokenManager.instance.Tokens);
            Assert.Equal("20 <sprite=0> +", TokenText);
            Assert.Equal(20, User(s, "carol@example.com").TokenBalance);
            Assert.Equal(2, Owned(s, "7d0c5e6a-0003-4a51-9a40-5eed00000003").Count);
            Assert.Equal(2, Data.savedJerseys.Count);
            s.NoErrors();
        }
    }

    [Fact]
    public void ARequestWithoutTheRightTokenHeaderIsRefused()
    {
        using (var s = new Session(true))
        using (var http = new HttpClient())
        {
            string body = "{\"userUid\":\"" + Alice + "\",\"videoId\":\"v\"}";
            // Posts the same watch request with the given header, or with none for null;
            // HttpClient.Send blocks until the answer arrives.
            HttpResponseMessage Post(string token)
            {
                var request = new HttpRequestMessage(HttpMethod.Post, s.server.BaseUrl + "MarkVideoAsWatched")
                {
                    Content = new StringContent(body, Encoding.ASCII, "application/json"),
                };
                if (token != null)
                {
                    request.Headers.Add("token", token);
                }
                return http.Send(request);
            }

            // A missing and a wrong token must both get 401 and leave the balance at 500.
            foreach (var token in new[] { null, "wrong" })
            {
                var answer = Post(token);
                Assert.Equal(HttpStatusCode.Unauthorized, answer.StatusCode);
                Assert.Contains("\"Status\":false", answer.Content.ReadAsStringAsync().Result);
            }
            Assert.Equal(500, User(s, "alice@example.com").TokenBalance);

            // The right header is accepted and credits 25, giving 525.
            Assert.Equal(HttpStatusCode.OK, Post(Constants.HeaderToken).StatusCode);
            Assert.Equal(525, User(s, "alice@example.com").TokenBalance);
        }
    }

    // The store thumbnails are shrunk with the Average rule: each pixel is the mean of its block.
    [Fact]
    public void TextureScaleAverageGivesEachPixelTheMeanOfItsBlock()
    {
        var source = new Texture2D(16, 16);
        var pixels = new Color32[256];
        for (int y = 0; y < 16; y++)
        {
            for (int x = 0; x < 16; x++)
            {
                // Red rises by 10 per column, green by 10 per row, and blue alternates 0 and 255
                // in a checkerboard.
                pixels[y * 16 + x] = new Color32((byte)(x * 10), (byte)(y * 10), (byte)((x + y) % 2 == 0 ? 0 : 255), 255);
            }
        }
        source.SetPixels32(pixels);
        source.Apply();

        // 16 × 0.125 = 2, so each output pixel covers an 8 by 8 block.
        var small = TextureScale.ResizeTexture(source, TextureScale.ImageFilterMode.Average, .125f);

        Assert.Equal(2, small.width);
        Assert.Equal(2, small.height);
        var result = small.GetPixels32();
        for (int by = 0; by < 2; by++)
        {
            // Blue averages 127.5 and is expected as 127; result is indexed by row, then by
            // column.
            for (int bx = 0; bx < 2; bx++)
            {
                // x from 8bx to 8bx+7: mean 10 * (8bx + 3.5); half the blue values are 255.
                Assert.Equal(new Color32((byte)(80 * bx + 35), (byte)(80 * by + 35), 127, 255), result[by * 2 + bx]);
            }
        }
    }
}
