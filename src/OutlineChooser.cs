/*
 * Turns the outline on or off for the number or name font. It shows the second colour control and
 * refreshes whichever text is affected.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutlineChooser : MonoBehaviour {

	public Bodypart bodypart;


	public void ToggleOutline(bool t)
    {
		// Chooses the font by the part's label text, so any other label does nothing.
		switch (bodypart.partName.text)
        {
			case "NUMBER":
				FontManager.outline = t;
				bodypart.color_2.gameObject.SetActive(t);
				// Pressing slot 2 again refreshes it while that slot is selected.
				if (bodypart.colorPressed == 2) bodypart.ColorPressed(2);
				EventsManager.ExecOnNumberFontChanged();
				break;

			case "NAME":
				FontManager.outlineName = t;
				bodypart.color_2.gameObject.SetActive(t);
				if (bodypart.colorPressed == 2) bodypart.ColorPressed(2);
				NameController.instance.ChangeFont();
				break;
		}
		
	}

}
