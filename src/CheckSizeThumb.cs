/*
 * Downloads an image from url into a RawImage, then after five seconds replaces it with a copy
 * scaled to one eighth and destroys the original. CheckSize must run after Start has created tex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckSizeThumb : MonoBehaviour {

	public string url;
	Texture2D tex;

	public RawImage img;

	// Use this for initialization
	void Start () {
		tex = new Texture2D(1,1);
	}

	public void CheckSize ()
	{
		StartCoroutine (Download ());
	}

	IEnumerator Download(){

		WWW www = new WWW (url);


		yield return www;
		Debug.Log (www.bytesDownloaded);
		tex.LoadImage (www.bytes);
		img.texture = tex;
		www.Dispose ();

		yield return new WaitForSeconds (5f);

		Texture2D ntex = TextureScale.ResizeTexture (tex, TextureScale.ImageFilterMode.Average, 0.125f);
		img.texture = ntex;
		Destroy (tex);


	}


	void Update () {
	}
}
