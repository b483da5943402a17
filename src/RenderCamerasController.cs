/*
 * Redraws the jersey, neck, shoulder and shorts designs by switching their camera objects on for
 * two frames and then off again. This happens on start, when the data-load event fires, and when
 * other code calls LoadDesign through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RenderCamerasController : MonoBehaviour
{
    public static RenderCamerasController instance;

    public GameObject jerseyDesign;
    public GameObject neck;
    public GameObject shoulder;
    public GameObject shortsDesign;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Unsubscribed in OnDestroy, so the event never points at a destroyed controller.
        EventsManager.OnLoadData += LoadDesign;

        StartCoroutine(LoadNewDesign());
    }

    public void LoadDesign()
    {
        StartCoroutine(LoadNewDesign());
    }

    IEnumerator LoadNewDesign()
    {
        SetAllCameras(true);
        // Waiting for two frame ends lets the enabled cameras render before they are switched off.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetAllCameras(false);
    }

    public void SetAllCameras(bool b)
    {
        SetJerseyCamera(b);
        SetNeckCamera(b);
        SetShoulderCamera(b);
        SetShortsCamera(b);
    }

    public void SetJerseyCamera(bool b)
    {
        jerseyDesign.SetActive(b);
    }

    public void SetNeckCamera(bool b)
    {
        neck.SetActive(b);
    }

    public void SetShoulderCamera(bool b)
    {
        shoulder.SetActive(b);
    }

    public void SetShortsCamera(bool b)
    {
        shortsDesign.SetActive(b);
    }

    private void OnDestroy()
    {
        EventsManager.OnLoadData -= LoadDesign;
    }
}
