/*
 * Makes a transparent-background thumbnail of a jersey model. SaveThumb loads the prefab for
 * currentJerseyType under the front holder, and CaptureFrame renders it with a black-background
 * and a white-background copy of the child camera. Each render is read into its own texture, and
 * each pixel's alpha is derived from the difference between them. The result is encoded to PNG in
 * GameDetails.Thumb, and the player-generation thumb creator is then asked to save. Both helper
 * cameras draw into the same thumb RenderTexture, so the two captures must be taken one after the
 * other.
 */
using UnityEngine;
using System.Collections;

public class ThumbCreator : MonoBehaviour {
    public static ThumbCreator instance;

    [Tooltip("Object containing camera and light")]  
    public GameObject cameraObject;

    [Tooltip("Object for front side of a jersey")]   
    public GameObject holderFront;

    [Tooltip("Object for back side of a jersey")]
    public GameObject holderBack;

    [Tooltip("Object holding customized jersey")]  
    public GameObject skeletHolder;


    public GameObject lightObject;

    [HideInInspector]
    public int currentJerseyType = 1;

    public RenderTexture thumb;
    private Transform objectForCopy;
    private GameObject frontCopy;
    private GameObject backCopy;

    private GameObject whiteCamGameObject;
    private Camera whiteCam;
    private GameObject blackCamGameObject;
    private Camera blackCam;
    private Camera mainCam;
    private int screenWidth;
    private int screenHeight;
    private Texture2D textureBlack;
    private Texture2D textureWhite;
    private Texture2D textureTransparentBackground;

    void Awake()
    {
        instance = this;
        mainCam = gameObject.transform.GetComponentInChildren<Camera>();
        CreateBlackAndWhiteCameras();
        CacheAndInitialiseFields();
    }

    public void SaveThumb()
    {
        CopyObjectsForThumb();
        StartCoroutine(CaptureFrame());
    }

    public void CopyObjectsForThumb()
    {
        frontCopy = Instantiate(Resources.Load("Thumb/model" + (currentJerseyType).ToString()) as GameObject);
        frontCopy.transform.SetParent(holderFront.transform, false);
    }

    IEnumerator CaptureFrame()
    {
        lightObject.SetActive(true);

        // Each camera is enabled only across one end-of-frame wait, so it renders into thumb once.
        // Its pixels are read before the other camera overwrites that texture.
        blackCam.enabled = true;
        yield return new WaitForEndOfFrame();
        RenderCamToTexture(blackCam, textureBlack);
        blackCam.enabled = false;

        whiteCam.enabled = true;
        yield return new WaitForEndOfFrame();
        RenderCamToTexture(whiteCam, textureWhite);
        whiteCam.enabled = false;

        yield return new WaitForEndOfFrame();

        CalculateOutputTexture();
        SavePng();
        Destroy(frontCopy);
        Destroy(backCopy);
        lightObject.SetActive(false);
        StopCoroutine("CaptureFrame");
    }

    private void RenderCamToTexture(Camera cam, Texture2D tex)
    {
        // ReadPixels reads from RenderTexture.active, so the camera's target is made active here,
        // and WriteScreenImageToTexture clears it again.
        RenderTexture.active = cam.targetTexture;
        WriteScreenImageToTexture(tex);
    }

    private void CreateBlackAndWhiteCameras()
    {
        whiteCamGameObject = new GameObject();
        whiteCamGameObject.name = "White Background Camera";
        whiteCam = whiteCamGameObject.AddComponent<Camera>();

        // CopyFrom takes the main camera's position, projection and settings, so both views match
        // it pixel for pixel and only the clear colour differs.
        whiteCam.CopyFrom(mainCam);
        whiteCam.backgroundColor = Color.white;
        whiteCam.enabled = false;
        whiteCam.targetTexture = thumb;
        whiteCamGameObject.transform.SetParent(gameObject.transform, true);

        blackCamGameObject = new GameObject();
        blackCamGameObject.name = "Black Background Camera";
        blackCam = blackCamGameObject.AddComponent<Camera>();
        blackCam.CopyFrom(mainCam);
        blackCam.backgroundColor = Color.black;
        blackCam.enabled = false;
        blackCam.targetTexture = thumb;
        blackCamGameObject.transform.SetParent(gameObject.transform, true);

    }

    private void WriteScreenImageToTexture(Texture2D tex)
    {
        tex.ReadPixels(new Rect(0, 0, thumb.width, thumb.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;
    }

    private void CalculateOutputTexture()
    {
        Color color;

        for (int y = 0; y < textureTransparentBackground.height; ++y)
        {
            for (int x = 0; x < textureTransparentBackground.width; ++x)
            {
                // A pixel's red shows over black as c·a and over white as c·a + (1 − a), so white
                // minus black is 1 − a. An opaque pixel reads the same on both backgrounds, giving
                // alpha 1. Empty background reads 1 and 0, giving alpha 0. A pixel at 0.75 on
                // white and 0.25 on black gives alpha 0.5.
                float alpha = textureWhite.GetPixel(x, y).r - textureBlack.GetPixel(x, y).r;
                alpha = 1.0f - alpha;
                if (alpha == 0)
                {
                    color = Color.clear;
                }
                else
                {
                    // Dividing the black-background colour by alpha undoes the premultiplication,
                    // so 0.25 / 0.5 gives red 0.5. The alpha == 0 branch avoids dividing by zero.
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
        ThumbCreatorForPlayerGeneration.instance.SaveThumb();
    }

    private void CacheAndInitialiseFields()
    {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // The textures are sized from the thumb RenderTexture, which must therefore be assigned
        // before Awake runs.
        textureBlack = new Texture2D(thumb.width, thumb.height, TextureFormat.RGB24, false);
        textureWhite = new Texture2D(thumb.width, thumb.height, TextureFormat.RGB24, false);
        textureTransparentBackground = new Texture2D(thumb.width, thumb.height, TextureFormat.ARGB32, true);
    }
}
