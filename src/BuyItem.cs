/*
 * Shows an item's price on two labels, records it as the purchase price, and fades a canvas group
 * toward a target opacity with a coroutine that restarts on each request.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BuyItem : MonoBehaviour
{
    public TextMeshProUGUI price;
    public TextMeshProUGUI priceScreen;
    public CanvasGroup buyItem;
    int value;

    public void SetPrice(int amount)
    {
        // Kept in a static field for other code to read; for example 50 shows "50 <sprite=0>" here
        // and "-50 <sprite=0>" on the screen label.
        DataManagerJersey.priceForBought = amount;
        price.text = amount + " <sprite=0>";
        priceScreen.text = "-" + price.text;
    }

    public void ChangeOpacity(int value)
    {
        this.value = value;
        // Stopping by name only affects coroutines started by name, which this matches, so a new
        // fade ends the running one and two never fight over alpha.
        StopCoroutine("OpacityChanger");
        StartCoroutine("OpacityChanger");
    }

    IEnumerator OpacityChanger()
    {
        while (buyItem.alpha != value)
        {
            if (buyItem.alpha < value)
            {
                // Moves 3 alpha units per second of frame time; at 60 fps a fade from 0 to 1 takes
                // about 20 frames.
                buyItem.alpha += Time.deltaTime * 3;
            }
            else
            {
                buyItem.alpha -= Time.deltaTime * 3;
            }
            yield return new WaitForEndOfFrame();
        }
    }
}
