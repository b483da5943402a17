/*
 * Keeps the team name input, the team name label and the shared static text in step. Start fills
 * them from the logon result, or in guest mode from the jersey name. onChangeName runs a coroutine
 * that copies the input, upper-cased, to the label (or, for guests, to the jersey) while the
 * jersey camera is switched on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Facebook.Unity;

public class TeamNameSetter : MonoBehaviour {
    public InputField teamNameInput;
    public TextMeshProUGUI teamNameText;
    public TextMeshProUGUI nameOnJersey;
    public static string text;


    // Use this for initialization
    void Start () {
        if (!DataFetcher.GuestMode)
        {
            string teamName;
            if (DataFetcher.fbLogin)
            {
                teamName = DataFetcher.rezFB.AuthenticateWithFacebookIdResult.LogonData.Team.TeamName;
            }
            else
            {
                teamName = DataFetcher.rez.AuthenticateResult.LogonData.Team.TeamName;
            }
            // Names are cut to 12 characters and then upper-cased, so "Riverside Hawks" becomes
            // "RIVERSIDE HA".
            if (teamName.Length > 12)
                teamName = teamName.Substring(0, 12);
            teamName = teamName.ToUpper();
            teamNameInput.text = teamName;
            teamNameText.SetText(teamName);
            text = teamName;
        }
        else
        {
            teamNameInput.text = nameOnJersey.text;
            text = nameOnJersey.text;
        }
	}

    public void onChangeName() {
        StartCoroutine(ChangingText());
    }

    IEnumerator ChangingText() {        
        RenderCamerasController.instance.SetJerseyCamera(true);
        // The jersey camera stays on for the frame in which the text changes and is switched off
        // one end-of-frame later.
        yield return new WaitForEndOfFrame();
        if (teamNameInput.text.Length != 0)
        {
            if (!DataFetcher.GuestMode)
            {
                teamNameText.SetText(teamNameInput.text.ToUpper());
                text = teamNameText.text;
            }
            else
            {
                nameOnJersey.SetText(teamNameInput.text.ToUpper());
                text = nameOnJersey.text;
            }
        }
        else {
            if (DataFetcher.GuestMode) {
                nameOnJersey.text = string.Empty;
            }
            teamNameText.SetText(string.Empty);
            text = string.Empty;
        }
        yield return new WaitForEndOfFrame();
        RenderCamerasController.instance.SetJerseyCamera(false);
    }

    /// <summary>
    /// Returns false only when the last stored name is the empty string.
    /// </summary>
    public static bool HasText() {
        if (text.Equals(string.Empty))
        {
            return false;
            }
        return true;
    }
}
