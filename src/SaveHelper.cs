/*
 * Captures the four kit render textures into PNG bytes on GameDetails and turns those bytes back
 * into textures on load. Save runs the RenderTextures coroutine. For each part it switches that
 * part's camera on, waits so the camera can render, reads pixels from the active render texture
 * and encodes them; after the last part it saves the thumbnail. Load decodes the stored bytes into
 * textures made in Start and shows them on four RawImage objects.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SaveHelper : MonoBehaviour
{

    /// <summary>
    /// Refers to the most recently awakened instance.
    /// </summary>
    public static SaveHelper instance;
    public RenderTexture jersey, shorts, neck, shoulder;
    public GameObject jerseyNumber, jerseyName, jerseyLoadedTexture, shortsLoadedTexture, neckLoadedTexture, shoulderLoadedTexture;

    public string registerLink = "https://teamsite.example/Landing/Register";
    Texture2D loadedJersey, loadedShorts, loadedNeck, loadedShoulder;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
         // Placeholder size; LoadImage replaces it with the PNG's own dimensions.
         loadedJersey = new Texture2D(2, 2, TextureFormat.RGB24, false);
         loadedShorts = new Texture2D(2, 2, TextureFormat.RGB24, false);
         loadedNeck = new Texture2D(2, 2, TextureFormat.RGB24, false);
         loadedShoulder = new Texture2D(2, 2, TextureFormat.RGB24, false);

        // Save and Load respond only after Start has subscribed them.
        EventsManager.OnSaveData += Save;
        EventsManager.OnLoadData += Load;
    }

    void Save()
    {
        StartCoroutine(RenderTextures());
    }

    IEnumerator RenderTextures()
    {
        // Guest saves show the upload popup in indicator mode with both bars at zero, and pause a
        // second before capturing.
        if (DataFetcher.GuestMode)
        {
            UploadScreen.instance.SetFillDownloadAmount(0f);
            UploadScreen.instance.SetFillUploadAmount(0f);
            UploadScreen.instance.ToggleUploadHolder(false);
            UploadScreen.instance.SetIndicatorVisible(true);
            UploadScreen.instance.SetInformationText("SAVING...\nPLEASE WAIT...");
            GameManager.instance.uiManager.animationManager.UploadPopupOpenClose();
            yield return new WaitForSeconds(1f);
        }

        
        // Name and number are hidden so the first jersey capture holds only the design.
        jerseyNumber.SetActive(false);
        jerseyName.SetActive(false);

        RenderCamerasController.instance.SetJerseyCamera(true);

        // Gives the camera time to render into the jersey texture before it is read.
        yield return new WaitForSeconds(0.1f);

        RenderCamerasController.instance.SetJerseyCamera(false);



        RenderTexture.active = jersey;
        Texture2D tex = new Texture2D(jersey.width, jersey.height, TextureFormat.RGB24, false);
        // ReadPixels copies from RenderTexture.active, which is why each part sets it first.
        tex.ReadPixels(new Rect(0, 0, jersey.width, jersey.height), 0, 0);
        tex.Apply();

        GameDetails.instance.JerseyTexture = tex.EncodeToPNG();

        // The overlays come back before the next capture, when the jersey camera renders again
        // alongside the shorts camera.
        jerseyNumber.SetActive(true);
        jerseyName.SetActive(true);



        yield return new WaitForSeconds(0.05f);

        RenderCamerasController.instance.SetJerseyCamera(true);
        RenderCamerasController.instance.SetShortsCamera(true);

        yield return new WaitForSeconds(0.1f);

        RenderCamerasController.instance.SetJerseyCamera(false);

        RenderTexture.active = shorts;
        // Each previous Texture2D is destroyed before the next one is created.
        Destroy(tex);
        tex = new Texture2D(shorts.width, shorts.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, shorts.width, shorts.height), 0, 0);
        tex.Apply();

        GameDetails.instance.ShortsTexture = tex.EncodeToPNG();
        RenderTexture.active = null;

        RenderCamerasController.instance.SetShortsCamera(false);
        RenderCamerasController.instance.SetNeckCamera(true);

        // Waiting for the end of the frame lets the neck camera finish rendering.
        yield return new WaitForEndOfFrame();

        RenderTexture.active = neck;
        Destroy(tex);
        tex = new Texture2D(neck.width, neck.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, neck.width, neck.height), 0, 0);
        tex.Apply();

        GameDetails.instance.NeckTexture = tex.EncodeToPNG();
        RenderTexture.active = null;


        RenderCamerasController.instance.SetShoulderCamera(true);
        RenderCamerasController.instance.SetNeckCamera(false);

        yield return new WaitForEndOfFrame();

        RenderTexture.active = shoulder;
        Destroy(tex);
        tex = new Texture2D(shoulder.width, shoulder.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, shoulder.width, shoulder.height), 0, 0);
        tex.Apply();

        GameDetails.instance.ShoulderTexture = tex.EncodeToPNG();
        RenderTexture.active = null;

        RenderCamerasController.instance.SetShoulderCamera(false);

        Destroy(tex);

        // The thumbnail is saved only after all four parts are stored.
        ThumbCreator.instance.SaveThumb();
    }

    void Load()
    {
        // Reuses the textures created in Start, so the same objects are refilled on each load.
        loadedJersey.LoadImage(GameDetails.instance.JerseyTexture);
        jerseyLoadedTexture.GetComponent<RawImage>().texture = loadedJersey;

        loadedShorts.LoadImage(GameDetails.instance.ShortsTexture);
        shortsLoadedTexture.GetComponent<RawImage>().texture = loadedShorts;
        loadedNeck.LoadImage(GameDetails.instance.NeckTexture);
        neckLoadedTexture.GetComponent<RawImage>().texture = loadedNeck;
        loadedShoulder.LoadImage(GameDetails.instance.ShoulderTexture);
        shoulderLoadedTexture.GetComponent<RawImage>().texture = loadedShoulder;

        // The loaded textures are shown only after all four are assigned.
        LoadedTextures(true);
    }

    /// <summary>
    /// Shows or hides all four loaded-texture objects together.
    /// </summary>
    public void LoadedTextures(bool t)
    {
        jerseyLoadedTexture.SetActive(t);
        shortsLoadedTexture.SetActive(t);
        neckLoadedTexture.SetActive(t);
        shoulderLoadedTexture.SetActive(t);
    }

    void OnDestroy()
    {
        EventsManager.OnSaveData -= Save;
        EventsManager.OnLoadData -= Load;
    }
}
