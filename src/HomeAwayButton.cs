/*
 * Button handlers that store a home or away choice, then clear the UI selection on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HomeAwayButton : MonoBehaviour
{
    public void PressedButton(int ha)
    {
        // Zero means away; any other value means home.
        if (ha == 0)
        {
            GameManager.homeAway = "away";
        }
        else
        {
            GameManager.homeAway = "home";
        }

        PresetsLoader.instance.ToHomeAway();

    }

    public void ReleasedButton()
    {
        EventSystem.current.SetSelectedGameObject(null);
    }

}
