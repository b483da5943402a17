/*
 * Renders the jersey model twice into one render texture, once on a white background and once on a
 * black background, and works out each pixel's transparency from the difference between the two
 * images. SaveThumb instantiates the jersey model under the front holder and starts CaptureFrame.
 * CaptureFrame renders both cameras, reads each result into its own texture, builds the
 * transparent texture and hands its PNG bytes to GameDetails for saving. Awake must run first,
 * because it creates the two cameras and sizes all three textures from the thumb render texture.
 * The file also holds colour and type option records with frequency values and small array and
 * dictionary helpers.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


[System.Serializable]
public class colorOption {
    public Color color;
    public float frequency;

    public colorOption(Color newC, float freq) {
        color = newC;
        frequency = freq;
    }
}

[System.Serializable]
public class advanceColorOption : colorOption {
    public string skinColors;

    public advanceColorOption(Color newC, float freq, string skincolors) : base(newC, freq) {
        skinColors = skincolors;
        color = newC;
        frequency = freq;
    }
}

[System.Serializable]
public class typeOption {
    public int type;
    public float frequency;

    public typeOption(int newtype, float freq) {
        type = newtype;
        frequency = freq;
    }
}



public static class SumClass {
    /// <summary>
    /// Adds the elements in order, so an empty array gives 0.
    /// </summary>
    public static float Sum(this float[] values) {
        var sum = 0f;
        foreach (var item in values) {
            sum += item;
        }

        return sum;
    }

    public static void SmartAdd(this Dictionary<string, float> dic, string key, float val) {
        if (dic == null)
            dic = new Dictionary<string, float>();

        // An existing key has its value replaced, whereas Dictionary.Add would throw on a
        // duplicate key.
        if (dic.ContainsKey(key)) {
            dic[key] = val;
        } else
            dic.Add(key, val);
    }
}

public class ThumbCreatorForPlayerGeneration : MonoBehaviour {

    [Tooltip("Object containing camera and light")]
    public GameObject cameraObject;
    [Tooltip("Object for front side of a jersey")]
    public GameObject holderFront;
    [Tooltip("Object for back side of a jersey")]
    public GameObject holderBack;
    [Tooltip("Object holding customized jersey")]
    public GameObject skeletHolder;
    public GameObject lightObject;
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


    public static int fileNumber;


    public static ThumbCreatorForPlayerGeneration instance = null;

    public void Awake() {

        instance = this;
        // The white and black cameras copy their settings from this camera, so it must be found
        // before CreateBlackAndWhiteCameras runs.
        mainCam = transform.gameObject.transform.GetComponentInChildren<Camera>();

        CreateBlackAndWhiteCameras();
        CacheAndInitialiseFields();

    }

    public void SaveThumb() {

        CopyObjectsForThumb();

        StartCoroutine(CaptureFrame());

    }

    public void CopyObjectsForThumb() {
        // The prefab path ends in the current jersey type, so type 3 loads "Parts/JERSEY/model3".
        frontCopy = (GameObject)Instantiate(Resources.Load("Parts/JERSEY/model" + ThumbCreator.instance.currentJerseyType.ToString()));
        Material[] mats;
        // Unity's materials getter returns an array of material instances, so the array is
        // assigned back to the renderer once every shader has been swapped.
        mats = frontCopy.transform.GetComponentInChildren<SkinnedMeshRenderer>().materials;
        for (int j = 0; j < mats.Length; j++) {
            mats[j].shader = Shader.Find("Standard (Specular setup)");
        }
        frontCopy.transform.GetComponentInChildren<SkinnedMeshRenderer>().materials = mats;
        frontCopy.transform.SetParent(holderFront.transform, false);
    }

    IEnumerator CaptureFrame() {

        lightObject.SetActive(true);
        blackCam.enabled = true;
        whiteCam.enabled = true;

        // Waiting for the end of the frame lets rendering finish before pixels are read back.
        yield return new WaitForEndOfFrame();
        // Both cameras target the same thumb texture, so each image must be read right after its
        // own render, before the next render overwrites it.
        RenderCamToTexture(blackCam, textureBlack);
        RenderCamToTexture(whiteCam, textureWhite);

        yield return new WaitForEndOfFrame();

        CalculateOutputTexture();
        SavePng();
        // The copy exists only for this capture, so it is removed again with its material copies and
        // the light is switched off.
        foreach (Material mat in frontCopy.transform.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials) {
            Destroy(mat);
        }
        Destroy(frontCopy);
        lightObject.SetActive(false);
        StopCoroutine("CaptureFrame");
    }

    void RenderCamToTexture(Camera cam, Texture2D tex) {
        cam.Render();
        RenderTexture.active = cam.targetTexture;
        WriteScreenImageToTexture(tex);
    }

    void CreateBlackAndWhiteCameras() {

        whiteCamGameObject = new GameObject();
        whiteCamGameObject.name = "White Background Camera";
        whiteCam = whiteCamGameObject.AddComponent<Camera>();
        whiteCam.CopyFrom(mainCam);
        whiteCam.backgroundColor = Color.white;
        whiteCam.enabled = false;
        // Cameras stay disabled and draw only through the explicit Render calls in
        // RenderCamToTexture.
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

    void WriteScreenImageToTexture(Texture2D tex) {
        // ReadPixels copies from the currently active RenderTexture, which RenderCamToTexture sets
        // just before this call.
        tex.ReadPixels(new Rect(0, 0, thumb.width, thumb.height), 0, 0);
        tex.Apply();
        RenderTexture.active = null;
    }

    void CalculateOutputTexture() {
        for (int j = 0; j < textureTransparentBackground.height; j++) {
            for (int i = 0; i < textureTransparentBackground.width; i++) {
                // Only the red channel is compared. An opaque pixel looks the same on both
                // backgrounds, so the difference is 0 and alpha becomes 1. Background shows 1 on
                // white and 0 on black, so alpha becomes 0. For example, white 0.8 and black 0.3
                // give alpha 0.5.
                var alpha = textureWhite.GetPixel(i, j).r - textureBlack.GetPixel(i, j).r;
                alpha = 1.0f - alpha;

                Color colour;
                // A fully transparent pixel would otherwise divide by zero.
                if (alpha == 0) {
                    colour = Color.clear;
                } else {
                    // On black, the visible colour is the true colour scaled by alpha, so dividing
                    // by alpha restores it. In the example above, 0.3 / 0.5 gives 0.6.
                    colour = textureBlack.GetPixel(i, j) / alpha;
                }

                // The derived alpha replaces whatever alpha the division produced.
                colour.a = alpha;
                textureTransparentBackground.SetPixel(i, j, colour);
            }
        }
    }

    void SavePng() {
        GameDetails.instance.JerseyPlayer = textureTransparentBackground.EncodeToPNG();
        GameDetails.instance.Saving();
    }




    void CacheAndInitialiseFields() {
        screenWidth = Screen.width;
        screenHeight = Screen.height;

        // The captures need no alpha channel, while the output texture does, so it uses ARGB32.
        textureBlack = new Texture2D(thumb.width, thumb.height, TextureFormat.RGB24, false);
        textureWhite = new Texture2D(thumb.width, thumb.height, TextureFormat.RGB24, false);
        textureTransparentBackground = new Texture2D(thumb.width, thumb.height, TextureFormat.ARGB32, true);
    }
}
