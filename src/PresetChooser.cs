/*
 * One preset entry that reads its number and name from child texts and, when selected, passes them
 * to PresetsLoader with a premium flag.
 */
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;
public class PresetChooser : MonoBehaviour {
    public Text homeAway;
    int index;
    string presetName, numberText;
    void Start () {
		numberText = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text>().text;
		// A non-numeric label leaves index at 0.
		int.TryParse (numberText, out index);
		presetName = transform.Find ("Content").Find ("Name").GetComponent<Text>().text;
	}
    public void SetHomeAway(string t)
    {

        // An empty label hides the home/away text's grandparent object, and any other text shows
        // it.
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
		// The number is read again because it may have changed since Start, while the name is
		// still the one read in Start.
		numberText = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text> ().text;
		int.TryParse (numberText, out index);
		PresetsLoader.instance.ChoosePreset (index, presetName, false);
	}

	public void SelectedPremium(){
		numberText = transform.Find ("Content").Find ("No").Find ("Text").GetComponent<Text> ().text;
		int.TryParse (numberText, out index);
		PresetsLoader.instance.ChoosePreset (index, presetName, true);
	}
}
