/*
 * Button for one numbered or pictured pattern option that passes the choice to DesignManager and
 * then to a Bodypart or LayerEdit.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypeChooser : MonoBehaviour
{

    public RawImage image;
    public Text number;
    string partName;
    int index;

    bool type_1 = true;
    Bodypart bodypart;
    LayerEdit le;

    bool imageType;

    public void SetData(Bodypart bp, int i, string s, Texture im = null)
    {
        partName = s;
        index = i;
        bodypart = bp;

        // Without a texture the option shows its number; with one it shows the picture and sets
        // imageType, which Click passes on to SetPattern.
        if(im == null)
        {
            number.text = i.ToString();
        }
        else
        {
            image.texture = im;
            imageType = true;
        }

    }

    public void SetLayerData(LayerEdit layerEdit, int i, string s)
    {
        partName = s;
        index = i;
        le = layerEdit;

        number.text = i.ToString();
    }

    public void SetType(bool b)
    {
        type_1 = b;
    }


    public void Click()
    {
        DesignManager.instance.SetPattern(index, partName, imageType);

        // Parts named LAYER go to the LayerEdit from SetLayerData; others, and the second type
        // set, go to the Bodypart.
        if (type_1)
        {
            if (!partName.Equals("LAYER"))
            {
                // The shown index is one-based, e.g. option 3 selects type 2.
                bodypart.ChooseType(index - 1);
            }
            else
            {
                le.ChooseType(index - 1);
            }
        }
        else
        {
            bodypart.ChooseType_2(index - 1);
        }
    }
}
