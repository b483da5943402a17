/*
 * Drives the app's panels, popups, camera and menu sequence by setting an "isOpen" bool on each
 * Animator, so each controller's own transitions do the showing and hiding. Popup animators are
 * looked up once in Start. Two of the popups can also be toggled through EventsManager events,
 * which Start subscribes and OnDestroy removes. The menus array is stepped through by NextMenu and
 * BackMenu: they close the current menu at once and open the next one after a delay that leaves
 * time for the closing animation.
 */
using System.Collections;
using UnityEngine;

public class AnimationManager : MonoBehaviour
{
    /// <summary>
    /// Ordered menu animators. NextMenu wraps back to index 1, not 0, and BackMenu stops at 1.
    /// </summary>
    public Animator[] menus;
    public int currentMenu;

    public Animator cameraAnimation;

    public Animator editUI;
    public Animator partName;
    public Animator bodypartList;
    public Animator editTools;

    public GameObject layerPopup;
    public GameObject textInputPopup;
    public GameObject tokenPopup;
    public GameObject uploadPopup;
    public GameObject exitPopup;

    public Animator colorWheel;
    public Animator curvedText;

    private Animator popUpAnimatorLayerOptions;
    private Animator popUpAnimatorTextInput;
    private Animator popUpAnimatorToken;
    private Animator popUpAnimatorUpload;
    private Animator popUpAnimatorExit;

    private void Start()
    {
        EventsManager.OnLayerPopup += LayerPopupOpenClose;
        EventsManager.OnTextInputPopup += TextInputPopupOpenClose;

        // The layer, text-input and token animators sit on the popup's parent, while the upload
        // and exit ones sit on the object itself. If an Animator is moved elsewhere in the
        // hierarchy, GetComponent returns null here.
        popUpAnimatorLayerOptions = layerPopup.transform.parent.GetComponent<Animator>();
        popUpAnimatorTextInput = textInputPopup.transform.parent.GetComponent<Animator>();
        popUpAnimatorToken = tokenPopup.transform.parent.GetComponent<Animator>();
        popUpAnimatorUpload = uploadPopup.transform.GetComponent<Animator>();
        popUpAnimatorExit = exitPopup.transform.GetComponent<Animator>();
    }

    public void ToggleCurvedText(bool b)
    {
        curvedText.SetBool("isOpen", b);
    }

    public void ToggleColorWheel(bool b)
    {
        colorWheel.SetBool("isOpen", b);
    }

    /// <summary>
    /// Closes the wheel, then reopens it half a second later so the close animation plays before
    /// the open one.
    /// </summary>
    public void ReopenColorWheel()
    {
        ToggleColorWheel(false);

        StartCoroutine(WaitForClosing());
    }

    private IEnumerator WaitForClosing()
    {
        yield return new WaitForSeconds(0.5f);
        ToggleColorWheel(true);
    }

    /// <summary>
    /// Flips the exit popup's current "isOpen" value. The four toggles below use the same pattern.
    /// </summary>
    public void ExitPopupOpenClose()
    {
        if (popUpAnimatorExit.GetBool("isOpen"))
        {
            popUpAnimatorExit.SetBool("isOpen", false);
        }
        else
        {
            popUpAnimatorExit.SetBool("isOpen", true);
        }
    }

    public void UploadPopupOpenClose()
    {
        if (popUpAnimatorUpload.GetBool("isOpen"))
        {
            popUpAnimatorUpload.SetBool("isOpen", false);
        }
        else
        {
            popUpAnimatorUpload.SetBool("isOpen", true);
        }
    }

    public void TokenPopupOpenClose()
    {
        if (popUpAnimatorToken.GetBool("isOpen"))
        {
            popUpAnimatorToken.SetBool("isOpen", false);
        }
        else
        {
            popUpAnimatorToken.SetBool("isOpen", true);
        }
    }

    /// <summary>
    /// Also runs when EventsManager.OnLayerPopup fires, through the subscription made in Start.
    /// </summary>
    public void LayerPopupOpenClose()
    {
        if (popUpAnimatorLayerOptions.GetBool("isOpen"))
        {
            popUpAnimatorLayerOptions.SetBool("isOpen", false);
        }
        else
        {
            popUpAnimatorLayerOptions.SetBool("isOpen", true);
        }
    }

    public void TextInputPopupOpenClose()
    {
        if (popUpAnimatorTextInput.GetBool("isOpen"))
        {
            popUpAnimatorTextInput.SetBool("isOpen", false);
        }
        else
        {
            popUpAnimatorTextInput.SetBool("isOpen", true);
        }
    }

    /// <summary>
    /// Reads currentMenu only when the 1.1 s wait ends, so two quick calls both open whichever
    /// index is current at that moment.
    /// </summary>
    private IEnumerator WaitForAnimation()
    {
        yield return new WaitForSeconds(1.1f);
        menus[currentMenu].SetBool("isOpen", true);
    }

    /// <summary>
    /// For example, with four menus and currentMenu 3, the index becomes 4, which is out of range,
    /// so it wraps to 1.
    /// </summary>
    public void NextMenu()
    {
        menus[currentMenu].SetBool("isOpen", false);
        currentMenu++;

        if (currentMenu < menus.Length)
        {
            StartCoroutine(WaitForAnimation());
        }
        else
        {
            currentMenu = 1;
            StartCoroutine(WaitForAnimation());
        }
    }

    /// <summary>
    /// Does nothing at index 1, so going back never reaches menu 0. From 2 it closes menu 2 and
    /// opens menu 1 after the delay.
    /// </summary>
    public void BackMenu()
    {
        if (currentMenu != 1)
        {
            menus[currentMenu].SetBool("isOpen", false);
            currentMenu--;

            StartCoroutine(WaitForAnimation());
        }
    }

    public void EditUIOpen()
    {
        editUI.SetBool("isOpen", true);
    }

    public void EditUIClose()
    {
        editUI.SetBool("isOpen", false);
    }

    public void PartNameOpen()
    {
        partName.SetBool("isOpen", true);
    }

    public void PartNameClose()
    {
        partName.SetBool("isOpen", false);
    }

    public void BodypartListOpen()
    {
        bodypartList.SetBool("isOpen", true);
    }

    public void BodypartListClose()
    {
        bodypartList.SetBool("isOpen", false);
    }

    public void ToggleTools(bool b)
    {
        editTools.SetBool("isOpen", b);
    }

    public void StartCamera()
    {
        cameraAnimation.SetBool("isOpen", true);
    }

    /// <summary>
    /// Removes the static event handlers so this destroyed component is no longer called when they
    /// fire.
    /// </summary>
    private void OnDestroy()
    {
        EventsManager.OnLayerPopup -= LayerPopupOpenClose;
        EventsManager.OnTextInputPopup -= TextInputPopupOpenClose;
    }
}
