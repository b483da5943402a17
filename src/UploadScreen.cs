/*
 * Gives other code, through the static instance, setters for a busy indicator, an info label,
 * upload and download fill bars and a holder object. Start registers the instance and resets the
 * indicator, text and upload bar, so calls made before it runs find no instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class UploadScreen : MonoBehaviour {
    public static UploadScreen instance;
    public GameObject indicator;
    public Text info;
    public Image fillUpload;
    public Image fillDownload;
    public GameObject uploadHolder;

	void Start () {
        instance = this;
        indicator.SetActive(false);
        info.text = string.Empty;
        fillUpload.fillAmount = 0;
	}

    public void SetIndicatorVisible(bool t) {
        indicator.SetActive(t);
    }

    public void SetInformationText(string s) {
        info.text = s;
    }

    /// <summary>
    /// fillAmount is an Image property in the range 0–1, so 0.5 shows half the bar.
    /// </summary>
    public void SetFillUploadAmount(float amount) { 
        fillUpload.fillAmount = amount;
    }

    public void SetFillDownloadAmount(float amount)
    {
        fillDownload.fillAmount = amount;
    }

    public void ToggleUploadHolder(bool t) {
        uploadHolder.SetActive(t);
    }
}
