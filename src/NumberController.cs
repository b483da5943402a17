/*
 * Re-applies font 1 with its outline width to this number whenever the number font changes. It
 * subscribes to the event in Start and unsubscribes on destroy.
 */
using UnityEngine;

public class NumberController : MonoBehaviour {

    public bool jersey;

    public float outlineWidth = 0.08f;

	void Start () {

        EventsManager.OnNumberFontChanged += ChangeFont;
	}

    public void ChangeFont()
    {
        // In JERSEY only jersey numbers change, and in other phases only non-jersey ones do. In
        // MAIN and LOADING the second check also changes every number regardless of jersey.
        if (GameManager.PHASE.JERSEY.Equals(GameManager.gamePhase))
        {
            if (jersey)
                FontManager.instance.ChangeFont(gameObject, outlineWidth, 1);
        }
        else
        {
            if (!jersey)
                FontManager.instance.ChangeFont(gameObject, outlineWidth, 1);
        }

        if (GameManager.PHASE.MAIN.Equals(GameManager.gamePhase) || GameManager.PHASE.LOADING.Equals(GameManager.gamePhase))
        {
            FontManager.instance.ChangeFont(gameObject, outlineWidth, 1);
        }
    }

    private void OnDestroy()
    {
        EventsManager.OnNumberFontChanged -= ChangeFont;
    }
    
}
