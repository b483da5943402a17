/*
 * Lets UI raycasts hit this Image only where its sprite pixel has nonzero alpha, by mapping the
 * pointer into the sprite's texture rect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform),typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
	/// <summary>
	///     Declaration of variables.
	/// </summary>
	private Sprite _sprite;

	private Color color;

	void Start() 
	{
		_sprite = GetComponent<Image>().sprite;
	}

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
		var rt = (RectTransform)transform;
		var localPos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, sp, eventCamera, out localPos);
		// Normalizes across the rect using the pivot: with pivot 0.5, width 200 and local x of
		// -50, the result is 0.25.
		var normalizedPos = new Vector2((localPos.x+rt.pivot.x*rt.rect.width)/rt.rect.width,
			(localPos.y+rt.pivot.y*rt.rect.height)/rt.rect.height);
		var rect = _sprite.textureRect;
		var pixelCoords = new Vector2(Mathf.FloorToInt(rect.x+rect.width*normalizedPos.x),
			Mathf.FloorToInt(rect.y+rect.height*normalizedPos.y));
		try
		{
			color = _sprite.texture.GetPixel((int)pixelCoords.x, (int)pixelCoords.y);
			return color.a > 0;
		}
		catch (UnityException e)
		{
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'" + e);
			// An unreadable texture throws; the filter logs the error and removes itself.
			Destroy(this);
			return false;
		}
	}

}
