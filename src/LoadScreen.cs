/*
 * Singleton that adds each reported fraction to a loading image's fill amount and, half a second
 * after EndLoading, starts the camera and closes the current menu; a duplicate removes only its
 * own component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadScreen : MonoBehaviour
{
    public static LoadScreen Instance;
    public Image loadImage;
    int i=0;
    private void Awake()
    {
       
        if(Instance != null) { Destroy(this); return; }
        Instance = this;
    }

    public void SetLoadValue(float f)
    {
        loadImage.fillAmount = (loadImage.fillAmount + f);
    }

    public void EndLoading()
    {
        StartCoroutine(WaitALittle());
    }

    private IEnumerator WaitALittle()
    {
        yield return new WaitForSeconds(0.5f);
        GameManager.instance.uiManager.animationManager.StartCamera();
        GameManager.instance.uiManager.animationManager.menus[GameManager.instance.uiManager.animationManager.currentMenu].SetBool("isOpen", false);
    }

}
