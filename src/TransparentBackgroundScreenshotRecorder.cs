/*
 * Produces a transparent-background PNG of what this object's camera sees. Two child cameras
 * copied from it, one clearing to black and one to white, are each rendered and read into
 * screen-sized textures. Comparing the two images per pixel gives alpha, and the result is encoded
 * into GameDetails.Thumb. Unlike ThumbCreator, the cameras render on demand within a single
 * end-of-frame step.
 */
using UnityEngine;
using System.Collections;

public class TransparentBackgroundScreenshotRecorder : MonoBehaviour {

    [Tooltip("A folder will be created with this base name in your project root")]
    public string folderBaseName = "Screenshots";
    [Tooltip("How many frames should be captured per second of game time")]
    public int frameRate = 24;
    [Tooltip("How many frames should be captured before quitting")]
    public int framesToCapture = 24;

    private GameObject whiteCamGameObject;
    private Camera whiteCam;
    private GameObject blackCamGameObject;
    private Camera blackCam;
    private Camera mainCam;

    private int videoFrame;
    private string folderName = string.Empty;
    private float originalTimescaleTime;
    private bool done;
    private int screenWidth;
    private int screenHeight;
    private Texture2D textureBlack;
    private Texture2D textureWhite;
    private Texture2D textureTransparentBackground;

    void Awake()
    {
        mainCam = gameObject.GetComponent<Camera>();
        CreateBlackAndWhiteCameras();
        CacheAndInitialiseFields();
    }

    void OnEnable()
    {
        StartCoroutine(CaptureFrame());
    }

    IEnumerator CaptureFrame()
    {
        // Waiting for end of frame lets the current frame finish before the helper cameras render
        // and are read.
        yield return new WaitForEndOfFrame();
        RenderCamToTexture(blackCam, textureBlack);
        RenderCamToTexture(whiteCam, textureWhite);

        CalculateOutputTexture();
        SavePng();
        Debug.Log("SAVED THUMB!!!");
        StopCoroutine("CaptureFrame");
    }

    private void RenderCamToTexture(Camera cam, Texture2D tex)
    {
        // The camera is enabled only around its Render call, and its pixels are read straight
        // after that call.
        cam.enabled = true;
        cam.Render();
        WriteScreenImageToTexture(tex);
        cam.enabled = false;
    }

    private void CreateBlackAndWhiteCameras()
    {
        whiteCamGameObject = new GameObject();
        whiteCamGameObject.name = "White Background Camera";
        whiteCam = whiteCamGameObject.AddComponent<Camera>();
        whiteCam.CopyFrom(mainCam);
        whiteCam.backgroundColor = Color.white;
        whiteCam.enabled = false;
        whiteCamGameObject.transform.SetParent(gameObject.transform, true);

        blackCamGameObject = new GameObject();
        blackCamGameObject.name = "Black Background Camera";
        blackCam = blackCamGameObject.AddComponent<Camera>();
        blackCam.CopyFrom(mainCam);
        blackCam.backgroundColor = Color.black;
        blackCam.enabled = false;
        blackCamGameObject.transform.SetParent(gameObject.transform, true);

    }

    private void WriteScreenImageToTexture(Texture2D tex)
    {
        // Reads a screen-sized rectangle from the current render target into the texture's
        // bottom-left corner. Apply uploads it so that later GetPixel calls see it.
        tex.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
        tex.Apply();
    }

    private void CalculateOutputTexture()
    {
        Color color;

        for (int y = 0; y < textureTransparentBackground.height; ++y)
        {
            for (int x = 0; x < textureTransparentBackground.width; ++x)
            {
                // Uses the same white-minus-black method as ThumbCreator: 0.75 on white and 0.25
                // on black gives alpha 0.5 and red 0.25 / 0.5 = 0.5.
                float alpha = textureWhite.GetPixel(x, y).r - textureBlack.GetPixel(x, y).r;
                alpha = 1.0f - alpha;
                if (alpha == 0)
                {
                    color = Color.clear;
                }
                else
                {
                    color = textureBlack.GetPixel(x, y) / alpha;
                }
                color.a = alpha;
                textureTransparentBackground.SetPixel(x, y, color);
            }
        }
    }

    private void SavePng()
    {
        GameDetails.instance.Thumb = textureTransparentBackground.EncodeToPNG();
    }

    private void CacheAndInitialiseFields()
    {
        // Screen size is read once here, so all three textures keep the size from Awake even if
        // the window later changes.
        originalTimescaleTime = Time.timeScale;
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        textureBlack = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
        textureWhite = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
          textureTransparentBackground = new Texture2D(screenWidth, screenHeight, TextureFormat.ARGB32, false);
    }
}
