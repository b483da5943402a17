/*
 * Counts from zero to countTo at speed per second, shown as a column of text units in a scroll
 * view that slides down one unit per number while the unit that leaves is recycled above the top
 * with a new three-digit label. When the count ends it closes the units animator, opens the
 * loading screen and half a second later asks for the loading ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoaderScreen : MonoBehaviour
{
    public ScrollRect units;
    public Animator unitsAnim;
    public Animator loadingScreen;
    public GameObject loadingScreenObject;
    public Transform[] unitsPositions;
    public int countTo;
    public float speed;
    int moveByPoints;
    RectTransform unitsTransform;
    float counter = 0;
    int movedUnits = 0;
    float highestUnit = 0;
    int indexU = 0;
    int movingValue;
    int onWholeNumber = 0;
    string valueInString;
    int moveAfterNumbersU = 2;

    void Start()
    {
        unitsTransform = units.content;
        highestUnit = unitsPositions[unitsPositions.Length - 1].localPosition.y;
        // Unit height is the content height shared equally among the units, truncated to whole
        // points.
        moveByPoints = (int)(unitsTransform.sizeDelta.y / (unitsPositions.Length));
    }

    void Update()
    {
        if(onWholeNumber <= countTo)
        {
            counter += speed * Time.deltaTime;
            // At most one number is counted per frame, so at a high speed the display lags behind
            // counter.
            if (counter > onWholeNumber)
            {
                Count(onWholeNumber);
                onWholeNumber++;
            }
            // Reached right after Count(countTo - 1); the extra increment ends the whole block.
            if (onWholeNumber == countTo)
            {
                StartCoroutine(WaitALittle());
                unitsAnim.SetBool("isOpen", false);
                loadingScreen.SetBool("isOpen", true);
                onWholeNumber++;
            }
        }
       
    }

    private void Count(int c)
    {
        // Both branches equal c + units - 1, so with five units c = 1 gives 5 and the label "005".
        movingValue = (moveAfterNumbersU == 2) ? (c - moveAfterNumbersU + 1 + unitsPositions.Length ): (c - moveAfterNumbersU + unitsPositions.Length);
        if (movingValue <= 9)
        {
            valueInString = "00" + movingValue.ToString();
        }
        else
        {
            if (movingValue <= 99)
            {
                valueInString = "0" + movingValue.ToString();
            }
            else
            {
                valueInString = movingValue.ToString();
            }
        }
        movedUnits++;
        unitsTransform.localPosition = new Vector3(0, unitsTransform.localPosition.y - moveByPoints, 0);
        // The first recycle comes after two calls and every later one after each call; the
        // recycled unit goes one step above the highest and indexU wraps around the array.
        if (movedUnits >= moveAfterNumbersU)
        {
            unitsPositions[indexU].localPosition = new Vector3(unitsPositions[indexU].localPosition.x, highestUnit + moveByPoints, 0);
            unitsPositions[indexU].gameObject.GetComponent<Text>().text = valueInString;
            highestUnit = highestUnit + moveByPoints;
            movedUnits = 0;
            indexU = (indexU == unitsPositions.Length - 1) ? 0 : indexU + 1;
            if (moveAfterNumbersU == 2)
            {
                moveAfterNumbersU = 1;
            }
        }
    }

    private IEnumerator WaitALittle()
    {
        yield return new WaitForSeconds(0.5f);
        ZenvirixCMS.Instance.ShowAdInLoading();
    }

    public void DisableLoading()
    {
        loadingScreenObject.SetActive(false);
    }

    public void StartCameraAnimation()
    {
        GameManager.instance.uiManager.animationManager.StartCamera();
    }
}
