/*
 * Manages jersey designs in two modes. In guest mode each design is stored on disk under a
 * numbered folder in persistent data, as a JSON file plus PNG byte files, and is read back from
 * there. Otherwise designs are listed, downloaded, bought, customized and saved through a web
 * server. Load and GetData fill savedJerseys and savedPremiums with empty containers, then start
 * one LoadImagesFromServer coroutine per file, and each one writes its bytes into the container at
 * a 1-based position. Two shared counters coordinate the coroutines: requestsJersey lets GetData
 * fetch one jersey's six files at a time, and jerseyCounter against jerseyReceived tells
 * CheckForData when to repopulate presets and close the loading UI. Each successful buy, save or
 * customize request resets jerseyCounter and reruns GetData and CheckForData to refresh the owned
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class DataManagerJersey : MonoBehaviour
{
    /// <summary>
    /// No method in this class assigns it. SaveFromStore, BuyJerseyRequest and SaveJersey each
    /// subtract it from the player's tokens through TokenManager, and only after the server reports
    /// success.
    /// </summary>
    public static int priceForBought;
    /// <summary>
    /// Number of guest-mode save folders. It is mirrored in the PlayerPrefs key "LastSave", and
    /// DeleteOld and Load walk folders 1 through this value.
    /// </summary>
    private static int lastSave;
    /// <summary>
    /// Used as a PlayerPrefs key, not read as a value. If the key is absent at Start, old save
    /// folders and every PlayerPrefs entry are wiped before the key is written.
    /// </summary>
    public string versionData;

    /// <summary>
    /// Owned or locally saved designs. Loader coroutines write into entry position-1, so an entry
    /// must be added before its coroutines are started.
    /// </summary>
    [HideInInspector] public List<DataContainer> savedJerseys = new List<DataContainer>();
    /// <summary>
    /// Store jerseys, filled only by GetData when loadStore is true and indexed the same 1-based
    /// way as savedJerseys.
    /// </summary>
    [HideInInspector] public List<DataContainer> savedPremiums = new List<DataContainer>();
    public LayersManager layerManager;
    public GameObject registerOffer;
    public GameObject noInternetObject;

    /// <summary>
    /// Stays true until the first CheckForData completes. While true, progress goes to LoadScreen.
    /// Afterwards, later loads report through UploadScreen and end with UploadFinished.
    /// </summary>
    private bool initialDownload = true;
    /// <summary>
    /// Delay in seconds before the Invoke of UploadFinished, so the result text stays visible this
    /// long.
    /// </summary>
    private float timeToWait = 3.0f;

    private List<string> requests;
    /// <summary>
    /// Once set, every later server download takes the teardown branch instead of starting a
    /// request.
    /// </summary>
    private bool noInternetFlag;
    public string[] images;

    /// <summary>
    /// Overwritten by each GetData response. The array indexes passed to SetHAJersey,
    /// GetRightPrice, CheckForOwnedParents and BuyJerseyRequest refer to its OwnedJerseys and
    /// StoreJerseys arrays.
    /// </summary>
    public JerseysResponse GetJerseysResult;
    /// <summary>
    /// Number of completed file loads CheckForData waits for. In online mode that is six files per
    /// jersey.
    /// </summary>
    private int jerseyReceived;
    /// <summary>
    /// Incremented by every finished file load, both from disk and from the server, and compared
    /// against jerseyReceived.
    /// </summary>
    private int jerseyCounter;
    /// <summary>
    /// Progress fraction added per finished file, which is 1 divided by jerseyReceived. For
    /// example, 12 expected files give about 0.083 per file.
    /// </summary>
    private float loadValue;

    /// <summary>
    /// Running total of downloaded bytes, taken from each finished request's size.
    /// </summary>
    private int downloadedSize;
    /// <summary>
    /// Downloads still outstanding for the jersey GetData is currently fetching.
    /// LoadImagesFromServer decrements it when a server request finishes.
    /// </summary>
    private int requestsJersey;

    private void Start()
    {
        requests = new List<string>();
        // The version key must be checked before anything else reads PlayerPrefs, because a
        // missing key means all stored data is discarded.
        if (!PlayerPrefs.HasKey(versionData))
        {
            if (PlayerPrefs.HasKey("LastSave"))
            {
                // LastSave is read before DeleteAll so that DeleteOld knows how many numbered
                // folders to remove. After the wipe, that count would be lost.
                lastSave = PlayerPrefs.GetInt("LastSave", 0);
            }
            DeleteOld();

            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetString(versionData, string.Empty);
        }
        // With no "Save0" key there is no save history, for example just after the wipe above, so
        // the folder count starts at 0. Otherwise the stored count is restored.
        if (!PlayerPrefs.HasKey("Save0"))
        {
            PlayerPrefs.SetString("Save0", string.Empty);
            lastSave = 0;
        }
        else
        {
            lastSave = PlayerPrefs.GetInt("LastSave", 0);
        }

    }

    public void DeleteOld()
    {
        // Folders are numbered from 1, matching Save. A failure on one folder is logged and the
        // loop continues with the next number.
        for (int i = 1; i <= lastSave; i++)
        {
            var fileLocation = string.Format("{0}/zxcv/" + i, Application.persistentDataPath);
            try
            {
                if (Directory.Exists(fileLocation))
                {
                    Directory.Delete(fileLocation, true);
                }
            }
            catch (Exception e)
            {
                PlatformSafeMessage("Failed to DeleteOld: " + e.Message);
            }
        }
    }

    public void Save(DataContainer dc)
    {
        // Guest users save to local disk. Everyone else uploads through the SaveJersey coroutine.
        if (DataFetcher.GuestMode)
        {
            string saveToFolder = string.Empty;

            // When a design was opened from an existing folder, it is overwritten in place under
            // GameManager.loadNumber instead of getting a new folder.
            if (GameManager.loaded)
            {
                saveToFolder = Application.persistentDataPath + "/zxcv/" + GameManager.loadNumber + "/";
            }
            else
            {
                lastSave++;
                int folders = 0;
                try
                {
                    if (!Directory.Exists(Application.persistentDataPath + "/zxcv"))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/zxcv");
                    }
                    var dirinfo = new DirectoryInfo(Application.persistentDataPath + "/zxcv");
                    // The new folder number is the current subfolder count plus one. For example,
                    // with folders 1, 2 and 3 present, folder "4" is created and lastSave becomes
                    // 4. If creation throws, the same path is still used, and the file writes
                    // below then fail inside their own try.
                    var folder = dirinfo.GetDirectories();
                    folders = folder.Length;
                    dirinfo.CreateSubdirectory((folders + 1).ToString());
                }
                catch (Exception e)
                {
                    PlatformSafeMessage("Failed to Create folder: " + e.Message);
                }
                saveToFolder = Application.persistentDataPath + "/zxcv/" + (folders + 1) + "/";
                lastSave = folders + 1;
            }
            try
            {
                // The JSON file is emptied or created first, then fully rewritten with the
                // serialized dc.gd.
                if (File.Exists(saveToFolder + "qwer"))
                {
                    File.WriteAllText(saveToFolder + "qwer", string.Empty);
                }
                else
                {
                    FileStream fs = File.Create(saveToFolder + "qwer");
                    fs.Close();
                }

                var fileJson = JsonUtility.ToJson(dc.gd, true);
                File.WriteAllText(saveToFolder + "qwer", fileJson);

                // Six PNG byte arrays are written next to the JSON. Load later reads back only the
                // first five, by fixed file name.
                File.WriteAllBytes(saveToFolder + "asdf.png", dc.gtd.jerseyTexture);
                File.WriteAllBytes(saveToFolder + "ghjk.png", dc.gtd.shortsTexture);
                File.WriteAllBytes(saveToFolder + "tyui.png", dc.gtd.shoulderTexture);
                File.WriteAllBytes(saveToFolder + "bnml.png", dc.gtd.neckTexture);
                File.WriteAllBytes(saveToFolder + "qaz.png", dc.gtd.thumb);
                File.WriteAllBytes(saveToFolder + "jerseyPlayer.png", dc.gtd.jerseyPlayer);

                // The count is stored only after every write succeeded. Load then rebuilds
                // savedJerseys from disk, including the new save.
                PlayerPrefs.SetInt("LastSave", lastSave);
                Load();
            }
            catch (Exception e)
            {
                PlatformSafeMessage("Failed to Save: " + e.Message);
            }

        }
        else
        {
            StartCoroutine(SaveJersey(dc));
        }
    }

    public void Load()
    {
        if (DataFetcher.GuestMode)
        {
            // Entries are nulled before Clear so that no container from the previous load stays
            // referenced from the list.
            for (int i = 0; i < savedJerseys.Count; i++)
            {
                savedJerseys[i] = null;
            }
            savedJerseys.Clear();
            jerseyCounter = 0;
            jerseyReceived = PlayerPrefs.GetInt("LastSave");
            // Every loaded file adds this fraction to the load screen. If LastSave holds 4, each
            // file adds 0.25.
            loadValue = 1f / (jerseyReceived * 1.0f);
            // The first load ends the LoadScreen. Later loads run CheckForData in save mode, which
            // skips EndLoading and repopulates presets with false.
            if (initialDownload)
            {
                StartCoroutine(CheckForData());
            }
            else
            {
                StartCoroutine(CheckForData(true));
            }

            string qwer;

            string path = null;
            // Folder numbers run from 1 to LastSave. A folder without its JSON file is skipped, so
            // the list stays compact.
            for (int i = 1; i <= jerseyReceived; i++)
            {
                var dc = new DataContainer();
                qwer = PlayerPrefs.GetString("Save" + i, string.Empty);
                path = Application.persistentDataPath + "/zxcv/" + i + "/";

                try
                {
                    if (File.Exists(path + "qwer"))
                    {
                        var jsonData = File.ReadAllText(path + "qwer");
                        JsonUtility.FromJsonOverwrite(jsonData, dc.gd);
                        savedJerseys.Add(dc);
                        // Position is savedJerseys.Count after the Add, which is the 1-based index
                        // of this container. If folder 2 is missing, folder 3's design gets
                        // position 2.
                        StartCoroutine(LoadImagesFromServer(path + "asdf.png", savedJerseys.Count, 0));
                        StartCoroutine(LoadImagesFromServer(path + "ghjk.png", savedJerseys.Count, 1));
                        StartCoroutine(LoadImagesFromServer(path + "tyui.png", savedJerseys.Count, 2));
                        StartCoroutine(LoadImagesFromServer(path + "bnml.png", savedJerseys.Count, 3));
                        StartCoroutine(LoadImagesFromServer(path + "qaz.png", savedJerseys.Count, 4));
                    }
                    else
                    {
                        Debug.Log("NEMA FAJLA");
                    }
                }
                catch (Exception e)
                {
                    PlatformSafeMessage("Failed to Load: " + e.Message);
                }
            }
        }
        else
        {
            Debug.Log("First Call");
            // Outside guest mode, loading always goes through the server, and the store list is
            // fetched as well.
            GetDataFromServer();
        }
    }

    private static void PlatformSafeMessage(string message)
    {
        Debug.Log(message);
    }

    private void PrintRequests()
    {
        Debug.Log("REQUESTS START:");
        foreach (var s in requests)
        {
            Debug.Log("REQUEST: " + s);
        }
        Debug.Log("REQUESTS END;");
    }

    /// <summary>
    /// Fills one file of one container. The url is a web address online and a local file path in
    /// guest mode. Index selects the slot: 0 jersey, 1 shorts, 2 shoulder, 3 neck, 4 thumbnail, and
    /// 5 JSON data, which is handled online only. Premium selects savedPremiums instead of
    /// savedJerseys.
    /// </summary>
    private IEnumerator LoadImagesFromServer(string url, int position, int index, bool premium = false)
    {
        if (!DataFetcher.GuestMode)
        {
            // Connectivity is checked before starting. If it is absent, or was already lost once,
            // the else branch tears the manager down.
            if (Application.internetReachability != NetworkReachability.NotReachable && !noInternetFlag)
            {
                Texture2D tempTexture = new Texture2D(1, 1);
                var image = new WWW(url);
                var timeStart = Time.realtimeSinceStartup;
                // Polls once per frame so that connectivity loss and slow transfers can be
                // detected while waiting.
                while (!image.isDone)
                {
                    yield return null;
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                    {
                        image.Dispose();
                        image = null;
                        if (!noInternetFlag)
                        {
                            noInternetFlag = true;
                            noInternetObject.SetActive(true);
                            StopAllCoroutines();
                            Resources.UnloadUnusedAssets();
                            savedJerseys.Clear();
                            savedPremiums.Clear();
                            Destroy(gameObject);
                        }
                        break;
                    }
                    // A request older than 20 seconds with less than 75 percent progress is
                    // discarded and restarted, and the timer is reset for the new attempt.
                    if (Time.realtimeSinceStartup - timeStart > 20 && image.progress < .75f)
                    {
                        image.Dispose();
                        image = new WWW(url);
                        timeStart = Time.realtimeSinceStartup;
                        yield return null;
                    }

                }
                if (image != null)
                {
                    // Both counters advance even if writing the bytes below throws, so GetData and
                    // CheckForData still see this file as finished.
                    requestsJersey--;
                    jerseyCounter++;
                    try
                    {
                        switch (index)
                        {
                            case 0:
                                if (premium)
                                {
                                    savedPremiums[position - 1].gtd.jerseyTexture = image.bytes;
                                }
                                else
                                {
                                    savedJerseys[position - 1].gtd.jerseyTexture = image.bytes;
                                }
                                break;
                            case 1:
                                if (premium)
                                {
                                    savedPremiums[position - 1].gtd.shortsTexture = image.bytes;
                                }
                                else
                                {
                                    savedJerseys[position - 1].gtd.shortsTexture = image.bytes;
                                }
                                break;
                            case 2:
                                if (premium)
                                {
                                    savedPremiums[position - 1].gtd.shoulderTexture = image.bytes;
                                }
                                else
                                {
                                    savedJerseys[position - 1].gtd.shoulderTexture = image.bytes;
                                }
                                break;
                            case 3:
                                if (premium)
                                {
                                    savedPremiums[position - 1].gtd.neckTexture = image.bytes;
                                }
                                else
                                {
                                    savedJerseys[position - 1].gtd.neckTexture = image.bytes;
                                }
                                break;
                            case 4:
                                if (premium)
                                {
                                    savedPremiums[position - 1].gtd.thumb = image.bytes;
                                    tempTexture.LoadImage(image.bytes);
                                    // The thumbnail is also decoded and scaled to one eighth of
                                    // its size for the store or saved-jersey preview. For example,
                                    // a 512x512 thumbnail becomes 64x64.
                                    savedPremiums[position - 1].storeJersey = TextureScale.ResizeTexture(tempTexture,
                                    TextureScale.ImageFilterMode.Average, .125f);
                                }
                                else
                                {
                                    savedJerseys[position - 1].gtd.thumb = image.bytes;
                                    tempTexture.LoadImage(image.bytes);
                                    savedJerseys[position - 1].savedJersey = TextureScale.ResizeTexture(tempTexture,
                                    TextureScale.ImageFilterMode.Average, .125f);
                                }
                                break;
                            case 5:
                                // The downloaded text is applied to gd only when it contains
                                // "neckType". Any other body leaves the container's existing
                                // values unchanged.
                                if (image.text.Contains("neckType"))
                                {
                                    if (premium)
                                    {
                                        JsonUtility.FromJsonOverwrite(image.text, savedPremiums[position - 1].gd);
                                    }
                                    else
                                    {
                                        JsonUtility.FromJsonOverwrite(image.text, savedJerseys[position - 1].gd);
                                    }
                                }
                                break;
                        }
                        Destroy(tempTexture);
                        LoadScreen.Instance.SetLoadValue(loadValue);
                    }
                    catch (UnityException e)
                    {
                        Debug.Log(e.Message);
                    }
                    downloadedSize += image.size;
                    image.Dispose();
                }
            }
            else
            {
                noInternetFlag = true;
                noInternetObject.SetActive(true);
                StopAllCoroutines();
                Resources.UnloadUnusedAssets();
                savedJerseys.Clear();
                savedPremiums.Clear();
                Destroy(gameObject);
            }
        }
        else
        {
            // Guest mode reads the bytes from disk synchronously. Any exception is logged, and the
            // position counter has already been incremented.
            try
            {
                jerseyCounter++;
                switch (index)
                {
                    case 0:
                        if (premium)
                        {
                            savedPremiums[position - 1].gtd.jerseyTexture = File.ReadAllBytes(url);
                        }
                        else
                        {
                            savedJerseys[position - 1].gtd.jerseyTexture = File.ReadAllBytes(url);
                        }
                        break;
                    case 1:
                        if (premium)
                        {
                            savedPremiums[position - 1].gtd.shortsTexture = File.ReadAllBytes(url);
                        }
                        else
                        {
                            savedJerseys[position - 1].gtd.shortsTexture = File.ReadAllBytes(url);
                        }
                        break;
                    case 2:
                        if (premium)
                        {
                            savedPremiums[position - 1].gtd.shoulderTexture = File.ReadAllBytes(url);
                        }
                        else
                        {
                            savedJerseys[position - 1].gtd.shoulderTexture = File.ReadAllBytes(url);
                        }
                        break;
                    case 3:
                        if (premium)
                        {
                            savedPremiums[position - 1].gtd.neckTexture = File.ReadAllBytes(url);
                        }
                        else
                        {
                            savedJerseys[position - 1].gtd.neckTexture = File.ReadAllBytes(url);
                        }
                        break;
                    case 4:
                        if (premium)
                        {
                            savedPremiums[position - 1].gtd.thumb = File.ReadAllBytes(url);
                        }
                        else
                        {
                            savedJerseys[position - 1].gtd.thumb = File.ReadAllBytes(url);
                            // Only saved jerseys get their preview texture refreshed from the
                            // thumbnail on disk. For premiums only the bytes are stored.
                            savedJerseys[position - 1].savedJersey.LoadImage(savedJerseys[position - 1].gtd.thumb);
                        }
                        break;
                }
                LoadScreen.Instance.SetLoadValue(loadValue);
            }
            catch (Exception e)
            {
                PlatformSafeMessage("Failed to Load Textures: " + e.Message);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Reads an image file chosen by the user, shows progress in UploadScreen, and hands the bytes
    /// to layerManager.GetLayerTexture. The source file is deleted after reading.
    /// </summary>
    private IEnumerator LoadTexture(string url)
    {
        UploadScreen.instance.SetFillDownloadAmount(0);
        UploadScreen.instance.SetFillUploadAmount(0);
        UploadScreen.instance.ToggleUploadHolder(false);
        UploadScreen.instance.SetIndicatorVisible(true);
        UploadScreen.instance.SetInformationText("GETTING DATA");
        List<byte> bytes = new List<byte>();
        EventsManager.ExecOnLayerPopup();

        FileStream fs = null;
        try
        {
            // If opening fails, the coroutine stops with "FAILED" before the upload popup
            // animation is triggered.
            fs = new FileStream(url, FileMode.Open);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            UploadScreen.instance.SetInformationText("FAILED");
            yield break;
        }
        BinaryReader br = new BinaryReader(fs);
        GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
        long hundred = br.BaseStream.Length / 100000;
        // Each byte read adds 1/length to the progress. For example, a 200000-byte file advances
        // the bar by 0.000005 per byte and reaches about 1 at the end.
        float progressUnit = 1.0f / br.BaseStream.Length;
        float progress = 0;
        int i = 0;
        while (br.BaseStream.Length != br.BaseStream.Position)
        {
            bytes.Add(br.ReadByte());
            progress += progressUnit;
            UploadScreen.instance.SetFillDownloadAmount(progress);
            i++;
            // Reading is byte by byte, so it yields every 3000 bytes to let frames render. A
            // 9000-byte file yields three times.
            if (i % 3000 == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        br.Close();
        fs.Close();
        // The file is deleted after both streams are closed, so it is no longer open when the
        // delete runs.
        if (File.Exists(url))
        {
            File.Delete(url);
        }
        try
        {
            layerManager.GetLayerTexture(bytes.ToArray());
            UploadScreen.instance.SetInformationText("SUCCESS");
            // The popup animation call is repeated on both success and failure, pairing the call
            // made after the file was opened.
            GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
            UploadScreen.instance.SetIndicatorVisible(false);
            UploadScreen.instance.ToggleUploadHolder(true);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            UploadScreen.instance.SetInformationText("FAILED");
            GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
        }
        yield return null;
    }

    public void FileSelected(string url)
    {
        StartCoroutine(LoadTexture(url));
    }

    public void LoadFromFile()
    {
        // Sets LayersManager.layerType to 0, then asks the current Android activity to run its
        // "OpenGallery" method through the Java bridge.
        LayersManager.layerType = 0;
        try
        {
            using (AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    currentActivity.Call("OpenGallery");
                }
            }
        }
        catch
        {
            Debug.Log("Nije povezan na android studio");
        }
    }

    public void GetDataFromServer()
    {
        // jerseyReceived is set to 1 so that CheckForData keeps waiting (0 < 1) until GetData
        // replaces it with the real total from the response.
        jerseyCounter = 0;
        jerseyReceived = 1;
        StartCoroutine(GetData(true));
        StartCoroutine(CheckForData());
    }

    private IEnumerator GetData(bool loadStore)
    {
        if (!initialDownload)
        {
            UploadScreen.instance.SetInformationText("DOWNLOADING DATA");
        }
        // The user id and team id come from whichever login result is active, the Facebook one or
        // the regular one.
        string userUid = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid :
            DataFetcher.rez.AuthenticateResult.LogonData.UserUid;
        string teamId = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.Team.TeamId.ToString() :
            DataFetcher.rez.AuthenticateResult.LogonData.Team.TeamId.ToString();
        var headers = new Dictionary<string, string>();
        headers.Add("token", Constants.HeaderToken);

        var www = new WWW(GameManager.serverLink + "GetJerseys?userUid=" + userUid + "&teamId=" + teamId, null, headers);
        // No error check is made. Whatever text arrives is parsed into GetJerseysResult.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        JsonUtility.FromJsonOverwrite(www.text, GetJerseysResult);

        // Six files are expected per jersey. For example, 3 owned and 4 store jerseys give 42 when
        // loading the store, or 18 without it, and loadValue becomes 1/42 or 1/18.
        jerseyReceived = loadStore ? 6 * (GetJerseysResult.GetJerseysResult.OwnedJerseys.Length + GetJerseysResult.GetJerseysResult.StoreJerseys.Length) : 6 * (GetJerseysResult.GetJerseysResult.OwnedJerseys.Length);
        loadValue = 1f / (jerseyReceived * 1.0f);
        // Only the owned list is cleared here. Store entries are appended to savedPremiums at
        // positions starting from 1.
        savedJerseys.Clear();
        PresetsLoader.instance.ActivatePresetsStarter();
        for (int i = 0; i < GetJerseysResult.GetJerseysResult.OwnedJerseys.Length; i++)
        {
            DataContainer dc = new DataContainer();
            savedJerseys.Add(dc);
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.ThumbnailUrl, i + 1, 4));
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.JsonDataUrl, i + 1, 5));
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.JerseyUrl, i + 1, 0));
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.NeckUrl, i + 1, 3));
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.ShortsUrl, i + 1, 1));
            StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.OwnedJerseys[i].JerseyVisuals.ShoulderUrl, i + 1, 2));
            // After starting the six downloads, GetData waits until all of them report back, so
            // jerseys are fetched one at a time in array order.
            requestsJersey = 6;
            while (requestsJersey > 0)
            {
                yield return null;
            }
        }

        if (loadStore)
        {
            for (int i = 0; i < GetJerseysResult.GetJerseysResult.StoreJerseys.Length; i++)
            {
                DataContainer dc = new DataContainer();
                savedPremiums.Add(dc);
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.ThumbnailUrl, i + 1, 4, true));
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.JerseyUrl, i + 1, 0, true));
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.NeckUrl, i + 1, 3, true));
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.ShortsUrl, i + 1, 1, true));
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.ShoulderUrl, i + 1, 2, true));
                StartCoroutine(LoadImagesFromServer(GetJerseysResult.GetJerseysResult.StoreJerseys[i].JerseyVisuals.JsonDataUrl, i + 1, 5, true));
                requestsJersey = 6;
                while (requestsJersey > 0)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Completion watcher shared by local and server loads. It starts by yielding one frame and
    /// then waits until jerseyCounter reaches jerseyReceived.
    /// </summary>
    private IEnumerator CheckForData(bool save = false)
    {
        yield return null;
        while (jerseyCounter < jerseyReceived)
        {
            if (!initialDownload)
            {
                // After the first load, progress is the finished count times loadValue. For
                // example, 9 of 18 files gives 0.5.
                UploadScreen.instance.SetFillDownloadAmount(jerseyCounter * (loadValue));
            }
            yield return null;
        }
        // In save mode, presets are repopulated with false and the load screen is left open. That
        // screen is ended only in the first, non-save run.
        PresetsLoader.instance.RePopulate(!save);
        if (!save)
        {
            LoadScreen.Instance.EndLoading();
        }
        if (!initialDownload)
        {
            UploadScreen.instance.SetInformationText("SUCCESS");

            // UploadFinished is invoked by its method name, so renaming that method would silently
            // stop this call.
            Invoke("UploadFinished", timeToWait);
        }
        // Every later call to Load or CheckForData takes the upload-screen path.
        initialDownload = false;
    }

    public void BuyJersey(int index)
    {
        StartCoroutine(BuyJerseyRequest(index));
    }

    public void DidBuyWithText(DataContainer dc, int jerseyIndex)
    {
        StartCoroutine(SaveFromStore(dc, jerseyIndex));
    }

    public void SetHomeAwayJersey(int jerseyIndex, JerseyType type)
    {
        StartCoroutine(SetHAJersey(jerseyIndex, (int)type));
    }

    private IEnumerator SetHAJersey(int jerseyIndex, int type)
    {
        string userUid;
        int teamId;

        userUid = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid :
            DataFetcher.rez.AuthenticateResult.LogonData.UserUid;
        teamId = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.Team.TeamId :
            DataFetcher.rez.AuthenticateResult.LogonData.Team.TeamId;

        SetJerseyResults setJerseyResults;

        // jerseyIndex indexes OwnedJerseys from the last GetData response, and the enum is sent as
        // its integer value. The result is only logged, with no UI or state change.
        var jsonData = JsonUtility.ToJson(new HomeAwayType { userUid = userUid, teamId = teamId, jerseyUid = GetJerseysResult.GetJerseysResult.OwnedJerseys[jerseyIndex].Uid, jerseyType = type });
        var data = Encoding.ASCII.GetBytes(jsonData);
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("token", Constants.HeaderToken);

        var www = new WWW(GameManager.serverLink + "SetJersey", data, headers);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
        }
        else
        {
            setJerseyResults = new SetJerseyResults();
            Debug.Log(www.text);
            JsonUtility.FromJsonOverwrite(www.text, setJerseyResults);

            bool status = setJerseyResults.SetJerseyResult.Status;

            if (!status)
            {
                Debug.Log(setJerseyResults.SetJerseyResult.ContextObject);
            }
            else
            {
                Debug.Log("JerseyIndex:" + jerseyIndex + "\nType:" + type);
            }
        }
    }

    /// <summary>
    /// Returns the store price. If any owned jersey lists this store jersey as its ParentUid, it
    /// returns CustomizeJerseyPrice instead. For example, if the user owns a derivative of store
    /// jersey "A", the customize price applies to "A".
    /// </summary>
    public int GetRightPrice(int index)
    {
        string storeUid = GetJerseysResult.GetJerseysResult.StoreJerseys[index].Uid;
        int price = GetJerseysResult.GetJerseysResult.StoreJerseys[index].Price;
        foreach (var userJersey in GetJerseysResult.GetJerseysResult.OwnedJerseys)
        {
            if (storeUid == userJersey.ParentUid)
            {
                price = GetJerseysResult.GetJerseysResult.CustomizeJerseyPrice;
                break;
            }
        }

        return price;
    }

    /// <summary>
    /// Uses the same parent search as GetRightPrice but yields a uid. It returns the owned
    /// derivative's Uid when one exists, and otherwise the store jersey's own Uid.
    /// </summary>
    private void CheckForOwnedParents(int index, out string uid)
    {
        uid = GetJerseysResult.GetJerseysResult.StoreJerseys[index].Uid;
        foreach (var userJersey in GetJerseysResult.GetJerseysResult.OwnedJerseys)
        {
            if (uid == userJersey.ParentUid)
            {
                uid = userJersey.Uid;
                break;
            }
        }
    }

    private IEnumerator SaveFromStore(DataContainer dc, int jerseyIndex)
    {
        UploadScreen.instance.SetInformationText("UPLOADING DATA");
        string storeJerseyUid = string.Empty;
        // Customizing targets the user's existing derivative of this store jersey when there is
        // one, and otherwise the store jersey itself.
        CheckForOwnedParents(jerseyIndex, out storeJerseyUid);
        string userUid;

        userUid = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid :
            DataFetcher.rez.AuthenticateResult.LogonData.UserUid;

        CustomizeJersey scsj = new CustomizeJersey();
        scsj.userUid = userUid;
        scsj.jerseyUid = storeJerseyUid;
        scsj.jerseyImageContent = new JerseyImageContentDto();

        // Each image byte array is Base64-encoded into the request object. Dc.gd is serialized to
        // JSON, turned into ASCII bytes, and Base64-encoded as well.
        scsj.jerseyImageContent.Jersey = Convert.ToBase64String(dc.gtd.jerseyTexture);
        scsj.jerseyImageContent.PlayerFront = Convert.ToBase64String(dc.gtd.jerseyPlayer);
        scsj.jerseyImageContent.Shorts = Convert.ToBase64String(dc.gtd.shortsTexture);
        scsj.jerseyImageContent.Shoulder = Convert.ToBase64String(dc.gtd.shoulderTexture);
        scsj.jerseyImageContent.Thumbnail = Convert.ToBase64String(dc.gtd.thumb);
        scsj.jerseyImageContent.Neck = Convert.ToBase64String(dc.gtd.neckTexture);

        var gd = JsonUtility.ToJson(dc.gd);
        byte[] jsonData = Encoding.ASCII.GetBytes(gd);

        scsj.jerseyImageContent.JsonData = Convert.ToBase64String(jsonData);

        var allData = JsonUtility.ToJson(scsj);
        var data = Encoding.ASCII.GetBytes(allData);
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("token", Constants.HeaderToken);

        var www = new WWW(GameManager.serverLink + "CustomizeJersey", data, headers);
        // Upload progress is mirrored to the UploadScreen bar every frame until the request
        // completes.
        while (!www.isDone)
        {
            UploadScreen.instance.SetFillUploadAmount(www.uploadProgress);
            yield return null;
        }

        // Both a transport error and a false Status in the response show "UPLOAD FAILED" and close
        // the popup after timeToWait. No tokens are deducted on either path.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            UploadScreen.instance.SetInformationText("UPLOAD FAILED");
            Invoke("UploadFinished", timeToWait);
        }
        else
        {
            CustomizeJerseyResults customizeJerseyResults = new CustomizeJerseyResults();
            Debug.Log(www.text);
            JsonUtility.FromJsonOverwrite(www.text, customizeJerseyResults);

            bool status = customizeJerseyResults.CustomizeJerseyResult.Status;

            if (!status)
            {
                UploadScreen.instance.SetInformationText("UPLOAD FAILED");
                Invoke("UploadFinished", timeToWait);
                Debug.Log(customizeJerseyResults.CustomizeJerseyResult.ContextObject);
            }
            else
            {
                // On success, tokens are deducted and the returned ContextObject is marked for
                // selection. Only owned jerseys are then reloaded.
                TokenManager.instance.TakeOfTokens(priceForBought);
                PresetsLoader.instance.selectBoughtJersey = customizeJerseyResults.CustomizeJerseyResult.ContextObject;
                // jerseyReceived still holds the previous total until GetData parses the new
                // response, so CheckForData compares against that value meanwhile.
                jerseyCounter = 0;
                StartCoroutine(GetData(false));
                StartCoroutine(CheckForData(true));
            }
        }
    }

    private IEnumerator BuyJerseyRequest(int jerseyIndex)
    {
        UploadScreen.instance.SetInformationText("UPLOADING DATA");
        string userUid;

        userUid = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid :
            DataFetcher.rez.AuthenticateResult.LogonData.UserUid;
        // JerseyIndex refers to StoreJerseys in the current GetJerseysResult. The index must stay
        // valid until the request is built.
        string storeJerseyUid = GetJerseysResult.GetJerseysResult.StoreJerseys[jerseyIndex].Uid;

        BuyJerseyResults buyJerseyResults;

        var allData = JsonUtility.ToJson(new BuyJersey { userUid = userUid, jerseyUid = storeJerseyUid });
        var data = Encoding.ASCII.GetBytes(allData);
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("token", Constants.HeaderToken);

        var www = new WWW(GameManager.serverLink + "BuyJersey", data, headers);
        while (!www.isDone)
        {
            UploadScreen.instance.SetFillUploadAmount(www.uploadProgress);
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            UploadScreen.instance.SetInformationText("UPLOAD FAILED");
            Invoke("UploadFinished", timeToWait);
        }
        else
        {
            buyJerseyResults = new BuyJerseyResults();
            Debug.Log(www.text);
            JsonUtility.FromJsonOverwrite(www.text, buyJerseyResults);

            bool status = buyJerseyResults.BuyJerseyResult.Status;

            if (!status)
            {
                UploadScreen.instance.SetInformationText("UPLOAD FAILED");
                Invoke("UploadFinished", timeToWait);
                Debug.Log(buyJerseyResults.BuyJerseyResult.ContextObject);
            }
            else
            {
                TokenManager.instance.TakeOfTokens(priceForBought);
                // Unlike the other two uploads, the jersey to select is the store uid from the
                // local result, not a value returned by the server.
                PresetsLoader.instance.selectBoughtJersey = GetJerseysResult.GetJerseysResult.StoreJerseys[jerseyIndex].Uid;
                jerseyCounter = 0;
                StartCoroutine(GetData(false));
                StartCoroutine(CheckForData(true));
            }
        }
    }

    /// <summary>
    /// Uploads a newly designed jersey with the same Base64 payload as SaveFromStore but without a
    /// jersey uid. On success it applies the same token deduction and owned-list refresh.
    /// </summary>
    private IEnumerator SaveJersey(DataContainer dc)
    {
        UploadScreen.instance.SetInformationText("UPLOADING DATA");
        string userUid;

        userUid = DataFetcher.fbLogin ?
            DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.UserUid :
            DataFetcher.rez.AuthenticateResult.LogonData.UserUid;

        SaveCustomJersey scj = new SaveCustomJersey();
        scj.userUid = userUid;

        scj.jerseyImageContent = new JerseyImageContentDto();

        scj.jerseyImageContent.Jersey = Convert.ToBase64String(dc.gtd.jerseyTexture);
        scj.jerseyImageContent.PlayerFront = Convert.ToBase64String(dc.gtd.jerseyPlayer);
        scj.jerseyImageContent.Shorts = Convert.ToBase64String(dc.gtd.shortsTexture);
        scj.jerseyImageContent.Shoulder = Convert.ToBase64String(dc.gtd.shoulderTexture);
        scj.jerseyImageContent.Thumbnail = Convert.ToBase64String(dc.gtd.thumb);
        scj.jerseyImageContent.Neck = Convert.ToBase64String(dc.gtd.neckTexture);

        var gd = JsonUtility.ToJson(dc.gd);
        byte[] jsonData = Encoding.ASCII.GetBytes(gd);

        scj.jerseyImageContent.JsonData = Convert.ToBase64String(jsonData);

        var allData = JsonUtility.ToJson(scj);
        var data = Encoding.ASCII.GetBytes(allData);
        var headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        headers.Add("token", Constants.HeaderToken);

        var www = new WWW(GameManager.serverLink + "SaveJersey", data, headers);
        while (!www.isDone)
        {
            UploadScreen.instance.SetFillUploadAmount(www.uploadProgress);
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            UploadScreen.instance.SetInformationText("UPLOAD FAILED");
            Invoke("UploadFinished", timeToWait);
        }
        else
        {
            SaveJerseyResults saveJerseyResults = new SaveJerseyResults();
            Debug.Log(www.text);
            JsonUtility.FromJsonOverwrite(www.text, saveJerseyResults);

            bool status = saveJerseyResults.SaveJerseyResult.Status;

            if (!status)
            {
                UploadScreen.instance.SetInformationText("UPLOAD FAILED");
                Invoke("UploadFinished", timeToWait);
                Debug.Log(saveJerseyResults.SaveJerseyResult.ContextObject);
            }
            else
            {
                TokenManager.instance.TakeOfTokens(priceForBought);
                PresetsLoader.instance.selectBoughtJersey = saveJerseyResults.SaveJerseyResult.ContextObject;
                Debug.Log("Saved!!!");
                jerseyCounter = 0;
                StartCoroutine(GetData(false));
                StartCoroutine(CheckForData(true));
            }
        }
    }

    /// <summary>
    /// Clears text, both progress bars and the indicator, so the next operation starts from an
    /// empty UploadScreen.
    /// </summary>
    public void ResetUploadScreen()
    {
        UploadScreen.instance.SetInformationText(string.Empty);
        UploadScreen.instance.SetFillDownloadAmount(0);
        UploadScreen.instance.SetFillUploadAmount(0);
        UploadScreen.instance.SetIndicatorVisible(false);
    }

    /// <summary>
    /// Runs after every upload result and after each non-initial load. Guest users are also shown
    /// registerOffer before the popup is toggled and the screen is reset.
    /// </summary>
    public void UploadFinished()
    {
        if (DataFetcher.GuestMode)
        {
            registerOffer.SetActive(true);
        }

        GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
        ResetUploadScreen();
    }
}
