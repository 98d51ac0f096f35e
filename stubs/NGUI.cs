// Stand-in for the NGUI scroll view parts that the artwork screen drives: plain holders of the values used.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
	public Vector4 baseClipRegion;
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Unrestricted,
		Custom
	}

	public Movement movement;
	public Vector3 currentMomentum;
	public Vector2 dragAmount;

	public void ResetPosition()
	{
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		dragAmount = new Vector2(x, y);
	}
}

public class UISprite : MonoBehaviour
{
	public int width;
	public int height;

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}

public class UIScrollBar : MonoBehaviour
{
}
