/*
 * Switches every assigned screen object on when this component awakens.
 */
using UnityEngine;

public class ScreenEnabler : MonoBehaviour
{
    public GameObject []screens;


    void Awake()
    {
        foreach (var item in screens)
        {
            item.SetActive(true);
        }
    }

    void Update()
    {
        
    }
}
