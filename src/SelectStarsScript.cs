/*
 * A star rating bar driven by hover. While the pointer is inside, its horizontal offset becomes a
 * rating rounded to halves, clamped to 0 to 5, and animated into the fill of child images.
 * SetStars keeps the hovered value; one second after the pointer leaves, the bar animates back to
 * the kept value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class SelectStarsScript : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

    float tempStars;
    float stars;
    bool activStars;
    bool runing;
    float currentValueBar;
    float valueToReach;

    private void Awake()
    {
        activStars = false;
    }


    public void SetStars()
    {
        stars = tempStars;
    }

    void Update ()
    {
        if (activStars)
        {
            // Each 16 pixels to the right of this object adds one star, so 40 pixels gives 2.5.
            tempStars = (transform.position.x - Input.mousePosition.x) / -16f;
            FillStars(tempStars,false);
        }
    }

    void FillStars(float stars, bool stopCoroutine)
    {
        // Fractions below 0.4 are dropped, those below 0.9 become a half, and the rest round up:
        // 2.3 gives 2 and 2.95 gives 3.
        float rest = stars - (int)stars;
        if (rest < 0.4)
        {
            rest = 0;
        }
        else if (rest < 0.9)
        {
            rest = 0.5f;
        }
        else
        {
            rest = 1;
        }

        rest += (int)stars;
        rest = Mathf.Clamp(rest, 0, 5);

        if (stopCoroutine)
        {
            this.StopCoroutine("AnimateBar");
            runing = false;
        }

        valueToReach = rest;
        StartCoroutine("AnimateBar", rest);

    }

    IEnumerator AnimateBar(float v)
    {
        // Only one loop runs at a time; a running loop follows valueToReach changes itself, and
        // the string-based start lets ResetBar stop it by name.
        if (runing)
        {
            yield break;
        }
        runing = true;
        float change = valueToReach - currentValueBar;
        while (currentValueBar != valueToReach)
        {
            currentValueBar = Mathf.MoveTowards(currentValueBar, valueToReach, Time.deltaTime * 5f);
            int starIndex = Mathf.Clamp((int)currentValueBar, 0, 4);
            Image image = transform.GetChild(starIndex).Image();

            image.fillAmount = currentValueBar - starIndex;
            yield return null;
        }
        yield return null;
        runing = false;
    }

    void ResetBar()
    {
        FillStars(stars, true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        activStars = false;
        Invoke("ResetBar", 1f);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        activStars = true;
    }
}
