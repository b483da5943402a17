/*
 * Captures the scene and then the UI from two cameras into equal-size pixel arrays. It overlays
 * the UI pixels onto the scene pixels, saves the result as a timestamped PNG under
 * persistentDataPath, and shows it in rawPhotograph. Releasing the A key starts Take2APhoto, which
 * steps through Photography.TakePhoto frame by frame. Only after TakePhoto finishes does
 * Take2APhoto build the display texture from the finished allPixels array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System;
using System.IO;

using MelmeTix;
public class TakePhotogr : MonoBehaviour
{
    public int photoWidth;
    public int photoHeight;
    public Camera activeCam;
    public Camera uiCamera;

    public RawImage rawPhotograph;
    /// <summary>
    /// Holds the final image shown in rawPhotograph. Each capture replaces it, and DestroyTexture
    /// releases it.
    /// </summary>
    public Texture2D photoFromCoroutine;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.A))
        {
            StartCoroutine(Take2APhoto(activeCam, uiCamera));
        }
    }

    public IEnumerator Take2APhoto(Camera _activeCam, Camera _uiCam)
    {
        Photography photography = new Photography(photoWidth, photoHeight, _activeCam, _uiCam);

        IEnumerator photoSteps = photography.TakePhoto();
        // Stepping the inner enumerator by hand and yielding each Current lets Unity wait the
        // frames TakePhoto asks for, so allPixels is read only after the whole capture and save
        // have run.
        while (photoSteps.MoveNext())
        {
            yield return photoSteps.Current;
        }

        // A separate texture is built from the copied pixel array because photography.actualPhoto is
        // destroyed just below.
        Destroy(photoFromCoroutine);
        photoFromCoroutine = new Texture2D(photoWidth, photoHeight);
        photoFromCoroutine.SetPixels32(photography.allPixels);
        photoFromCoroutine.Apply();
        if (rawPhotograph != null)
        {
            rawPhotograph.texture = photoFromCoroutine;
        }
        Destroy(photography.actualPhoto);

    }

    public void DestroyTexture()
    {
        DestroyImmediate(photoFromCoroutine, true);
    }

        public class Photography {


        public Texture2D actualPhoto;
        public Color32[] allPixels;
        Color32[] allPixels2;
        int photoWidth, photoHeight;
        Camera backCam;
        Camera uiCam;

        public Photography(int _photoWidth, int _photoHeight, Camera _backCam, Camera _uiCam)
        {

            photoWidth = _photoWidth;
            photoHeight = _photoHeight;
            backCam = _backCam;
            uiCam = _uiCam;
        }




        public IEnumerator TakePhoto()
        {
            RenderTexture rt = new RenderTexture(photoWidth, photoHeight, 32);

            backCam.targetTexture = rt;
            actualPhoto = new Texture2D(photoWidth, photoHeight, TextureFormat.ARGB32, false);

            backCam.Render();

            // ReadPixels copies from RenderTexture.active, so the camera's target must be made
            // active first. Both are reset afterwards so later frames draw to the screen again.
            RenderTexture.active = rt;
            actualPhoto.ReadPixels(new Rect(0, 0, photoWidth, photoHeight), 0, 0);
            allPixels = actualPhoto.GetPixels32();
            backCam.targetTexture = null;
            RenderTexture.active = null;
            rt.DiscardContents();
            GameObject.Destroy(rt);

            yield return null;


            RenderTexture rt2 = new RenderTexture(photoWidth, photoHeight, 32);
            uiCam.targetTexture = rt2;
            GameObject.Destroy(actualPhoto);
            actualPhoto = new Texture2D(photoWidth, photoHeight, TextureFormat.ARGB32, false);


            uiCam.Render();

            RenderTexture.active = rt2;
            actualPhoto.ReadPixels(new Rect(0, 0, photoWidth, photoHeight), 0, 0);
            allPixels2 = actualPhoto.GetPixels32();
            uiCam.targetTexture = null;
            RenderTexture.active = null;
            rt2.DiscardContents();
            GameObject.Destroy(rt2);

            yield return null;
            yield return null;

            // Both arrays come from captures of the same width and height, so index i is the same
            // pixel in the scene and UI images. Only pixels the UI covers (alpha above zero) are
            // changed.
            for (int i = 0; i < allPixels2.Length; i++)
            {
                if (allPixels2[i].a > 0)
                {
                    allPixels[i] = Color32.Lerp(allPixels[i], allPixels2[i], allPixels2[i].a / 255f);
                }
            }
            actualPhoto.SetPixels32(allPixels);

            byte[] bytes = actualPhoto.EncodeToPNG();

            DateTime thisMoment = System.DateTime.Now;

            // Date and time parts are not zero-padded, so the name has no fixed length. Two
            // captures within the same second get the same path, and the later one overwrites the
            // earlier.
            string timeStamp = string.Format("{0}{1}{2}-{3}{4}{5}", thisMoment.Year, thisMoment.Month, thisMoment.Day,
                   thisMoment.Hour, thisMoment.Minute, thisMoment.Second);

            string filePath = Application.persistentDataPath + "/MyBaskteballManager/Picture " + timeStamp + ".png";

            // The folder is created on first use because WriteAllBytes fails when its directory is
            // missing.
            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/MyBaskteballManager"))
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/MyBaskteballManager");
            }
            File.WriteAllBytes(Application.persistentDataPath + "/MyBaskteballManager/Picture " + timeStamp + ".png", bytes);

            yield return null;

        }
    }
}
