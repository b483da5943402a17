using MelmeTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Scene 0, "login": the objects its scene file would hold, with the fields the scripts read.
public static class LoginScene
{
    public static void Build()
    {
        var eventSystem = Game.Make("EventSystem", null, typeof(EventSystem));

        // The CMS bridge is kept across scenes (DontDestroyOnLoad in its Awake), so the scene
        // brings it only the first time.
        GameObject cms = null;
        if (ZenvirixCMS.Instance == null)
        {
            cms = Game.Make("ZenvirixCMS", null, typeof(ZenvirixCMS));
            cms.GetComponent<ZenvirixCMS>().developmentBuild = true;
        }

        var canvas = Game.Make("Canvas", null, typeof(Canvas), typeof(CanvasGroup)).transform;
        var login = Game.Make("Login", canvas, typeof(LoginSceneScript)).GetComponent<LoginSceneScript>();
        login.emailField = Game.Make("Email", canvas, typeof(InputField)).GetComponent<InputField>();
        login.passwordField = Game.Make("Password", canvas, typeof(InputField)).GetComponent<InputField>();
        login.emailField.onValueChanged.AddListener(_ => login.TurnOffError());
        login.passwordField.onValueChanged.AddListener(_ => login.TurnOffError());
        login.emailError = Hidden("EmailError", canvas);
        login.passwordError = Hidden("PasswordError", canvas);
        login.checkBoxMark = Game.Make("CheckMark", Game.Make("CheckBox", canvas).transform, typeof(Image)).GetComponent<Image>();
        login.waitHourglass = Hidden("Wait", canvas);
        login.helpHolder = Hidden("Help", canvas);

        // ErrorOccured writes the title to child 0/0/0/0 and the message to child 0/0/1.
        login.errorPopUp = Hidden("ErrorPopUp", canvas, typeof(Animator), typeof(Menu));
        var window = Game.Make("Window", Game.Make("Panel", login.errorPopUp.transform).transform);
        Game.Make("Title", Game.Make("Header", window.transform).transform, typeof(Text));
        Game.Make("Message", window.transform, typeof(Text));

        // The login scene's native ad waits for the CMS's user type ("In login scene").
        var ad = Game.Make("NativeAd", canvas, typeof(NativeAdTest)).GetComponent<NativeAdTest>();
        ad.yes = true;
        ad.iconImage = Game.Make("Icon", ad.transform, typeof(Image), typeof(Button)).GetComponent<Image>();
        ad.title = Game.Make("Title", ad.transform, typeof(Text)).GetComponent<Text>();
        ad.callToActionButton = Game.Make("CallToAction", ad.transform, typeof(Button)).GetComponent<Button>();
        ad.callToAction = Game.Make("Text", ad.callToActionButton.transform, typeof(Text)).GetComponent<Text>();

        eventSystem.SetActive(true);
        if (cms != null)
        {
            cms.SetActive(true);
        }
        canvas.gameObject.SetActive(true);
    }

    static GameObject Hidden(string name, Transform parent, params System.Type[] components)
    {
        var go = Game.Make(name, parent, components);
        go.SetActive(false);
        return go;
    }
}
