using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
public class PresetChooser : MonoBehaviour {
    public Text homeAway;
    int index;
    string pName, tmp;
    void Start () {
		tmp = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text>().text;
		int.TryParse (tmp, out index);
		pName = transform.Find ("Content").Find ("Name").GetComponent<Text>().text;
	}
    public void SetHomeAway(string t)
    {

        if (t != string.Empty)
        {
            homeAway.gameObject.transform.parent.parent.gameObject.SetActive(true);
        }
        else
        {
            homeAway.gameObject.transform.parent.parent.gameObject.SetActive(false);
        }
        homeAway.text = t;
    }
    public string GetHomeAway()
    {
        return homeAway.text;
    }

    public void Selected(){
		tmp = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text> ().text;
		int.TryParse (tmp, out index);
		PresetsLoader.instance.ChoosePreset (index, pName, false);
	}

	public void SelectedPremium(){
		tmp = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text> ().text;
		int.TryParse (tmp, out index);
		PresetsLoader.instance.ChoosePreset (index, pName, true);
	}
}
