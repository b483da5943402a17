/*
 * Fades this object's material alpha. Callers set transparent and then change; the next Update
 * starts a one-second fade and clears the flag, so the fade starts once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextController : MonoBehaviour {

    [HideInInspector]
    public float transparent;


    [HideInInspector]
    public bool change;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (change)
        {
            StartCoroutine(FadeTo(transparent, 1.0f));
            change = false;
        }
	}

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = gameObject.GetComponent<MeshRenderer>().material.GetColor("_Color").a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            // RGB is forced to white on every step. Only alpha moves from its starting value
            // toward aValue as t grows by deltaTime / aTime each frame.
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", newColor);
            yield return null;
        }
        gameObject.GetComponent<MeshRenderer>().material.SetColor("_Color", new Color(1, 1, 1, aValue));
    }

}
