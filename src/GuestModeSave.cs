/*
 * Captures the current design as a PNG, builds the screen's guest or signed-in layout and passes
 * saves and shares on. Start picks labels by DataFetcher.GuestMode and fixes the capture size from
 * the screen. TakePhotoClick hides the controls and runs TakePhoto, which renders the scene camera
 * and then the UI camera. It blends the UI over the scene and writes the PNG, then restores the
 * controls and asks the Android activity to add the file to the gallery. ShareToAll shares
 * whatever path SetPath last stored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using ArabicSupport;
using TMPro;

public class GuestModeSave : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it stays unset until this object has woken and then holds the most recent
	/// instance.
	/// </summary>
	public static GuestModeSave instance;

	public GameObject buttonSave, buttonPhoto, buttonBack, logoHolder, flashObject, nativeForScreenshot, tokenButton, homeAway;
	public Text logout;
	public Text teamNameHolder;

	/// <summary>
	/// Reused for both renders; after the second render it holds the UI pixels and ends up with the
	/// merged image.
	/// </summary>
	Texture2D actualPhoto;
	Color32[] allPixels, allPixels2;
	/// <summary>
	/// Read once in Start, so a later change in screen size is not picked up by captures.
	/// </summary>
	private int photoWidth, photoHeight;

	public Camera backCam;
	public Camera uiCam;

	public GameObject viewScreenshot;
	public RawImage scr;
	private string pathToFile;
	/// <summary>
	/// Only read in TakePhoto; while it is false, the gallery call waits until the written file
	/// exists.
	/// </summary>
	private bool notSaved = false;

	void Awake()
    {
		instance = this;
    }

	// Use this for initialization
	void Start () {
		photoWidth = Screen.width;
		photoHeight = Screen.height;

		if (DataFetcher.GuestMode)
        {
			if (logout != null) logout.text = "LOG IN";
			teamNameHolder.text = "NAME: ";

			homeAway.SetActive(false);
		}
        else
        {
			if (logout != null) logout.text = "LOG OUT";
			teamNameHolder.text = "TEAM NAME:";

			homeAway.SetActive(true);
		}
	}

	/// <summary>
	/// Stores the path ShareToAll sends and shows the screenshot view.
	/// </summary>
	public void SetPath(string path)
    {
		pathToFile = path;
		viewScreenshot.SetActive(true);
    }

	public void TakePhotoClick()
	{	
		// The controls are hidden before the capture starts, so the UI camera render leaves them
		// out and shows the logo instead.
		logoHolder.SetActive(true);
		buttonBack.SetActive(false);
		buttonPhoto.SetActive(false);
		buttonSave.SetActive(false);

		tokenButton.SetActive(false);
		nativeForScreenshot.SetActive(false);

		StartCoroutine(TakePhoto());
	}

	/// <summary>
	/// Guests save an empty DataContainer through the save event, while signed-in users go through
	/// the UI manager.
	/// </summary>
	public void ClickOnSave()
    {
		if (DataFetcher.GuestMode)
        {
			GameDetails.instance.SetData(new DataContainer());
			EventsManager.ExecOnSaveData();
        }
        else
        {
			GameManager.instance.uiManager.SaveDesign();
        }

    }

	public IEnumerator TakePhoto()
	{
		RenderTexture rt = new RenderTexture(photoWidth, photoHeight, 32);
		backCam.targetTexture = rt;
		Destroy(actualPhoto);
		actualPhoto = new Texture2D(photoWidth, photoHeight, TextureFormat.RGBA32, false);
		backCam.Render();
		// ReadPixels copies from the active render texture, so rt must be active before this read.
		RenderTexture.active = rt;
		actualPhoto.ReadPixels(new Rect(0, 0, photoWidth, photoHeight), 0, 0);
		allPixels = actualPhoto.GetPixels32();
		backCam.targetTexture = null;
		RenderTexture.active = null;
		rt.DiscardContents();
		Destroy(rt);
		yield return null;

		RenderTexture rt2 = new RenderTexture(photoWidth, photoHeight, 32);
		uiCam.targetTexture = rt2;
		// A fresh texture, so the scene pixels already copied into allPixels are kept.
		Destroy(actualPhoto);
		actualPhoto = new Texture2D(photoWidth, photoHeight, TextureFormat.RGBA32, false);
		uiCam.Render();
		RenderTexture.active = rt2;
		actualPhoto.ReadPixels(new Rect(0, 0, photoWidth, photoHeight), 0, 0);
		allPixels2 = actualPhoto.GetPixels32();
		uiCam.targetTexture = null;
		RenderTexture.active = null;
		rt2.DiscardContents();
		Destroy(rt2);
		yield return null;

		yield return null;

		// Both arrays share photoWidth×photoHeight, so an index is the same pixel in each. For
		// example, UI alpha 128 gives t≈0.5, an even mix of UI and scene.
		for (int i = 0; i < allPixels2.Length; i++)
		{
			if (allPixels2[i].a != 0)
				allPixels[i] = Color.Lerp(allPixels[i], allPixels2[i], allPixels2[i].a / 255f);
			// Forcing full alpha makes the PNG opaque even where the UI was transparent.
			allPixels[i].a = 255;
		}

		actualPhoto.SetPixels32(allPixels);
		byte[] bytes = actualPhoto.EncodeToPNG();

		DateTime thisMoment = DateTime.Now;
		// Fields are not zero-padded, so hour 9 is written as 9.
		string timeStamp = string.Format("{0}{1}{2}-{3}{4}{5}", thisMoment.Year, thisMoment.Month,
				thisMoment.Day, thisMoment.Hour, thisMoment.Minute, thisMoment.Second);
		string filePath = Application.persistentDataPath + "/MyBaskteballManager/Picture " + timeStamp + ".png";
		if (!Directory.Exists(Application.persistentDataPath + "/MyBaskteballManager"))
			Directory.CreateDirectory(Application.persistentDataPath + "/MyBaskteballManager");
		File.WriteAllBytes(Application.persistentDataPath + "/MyBaskteballManager/Picture " + timeStamp + ".png", bytes);
		yield return null;

		// EncodeToPNG already used the CPU pixels, and Apply uploads them so scr shows the merged
		// image.
		actualPhoto.Apply();
		yield return null;

		buttonBack.SetActive(true);
		buttonSave.SetActive(true);
		buttonPhoto.SetActive(true);
		nativeForScreenshot.SetActive(true);
        if (!DataFetcher.GuestMode)
        {
			// The token button comes back only for signed-in users, matching Start.
			tokenButton.SetActive(true);
		}
		logoHolder.SetActive(false);
		flashObject.SetActive(true);
		scr.texture = actualPhoto;

		if (!notSaved)
			while (!File.Exists(filePath))
				yield return null;
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// SaveToSD is called on the current Android activity. On other platforms the
					// call throws and the catch only logs.
					obj_Activity.Call("SaveToSD", filePath, "My Basketball Manager");
				}
			}
		}
		catch
		{
			Debug.Log("Nije povezan na android studio");
		}
		yield return null;
		yield return new WaitForSeconds(0.1f);
		flashObject.SetActive(false);
	}

	public void ShareToAll()
	{
		try
		{
			using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject obj_Activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// pathToFile stays null until SetPath has run.
					obj_Activity.Call("ShareToAll", pathToFile, "http://team-site.example/");
				}
			}
		}
		catch
		{
			Debug.Log("Nije povezan na android studio");
		}
	}

	public void EndSharing()
	{ }
}
