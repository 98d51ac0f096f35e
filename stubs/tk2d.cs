// Stand-in for the 2D Toolkit renderer (sprites, text meshes, UI toggles and scroll areas): plain holders of
// the values the game sets. A text mesh's Commit prints its object's name and text, so that a run shows what
// the screen says.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData
{
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
}

public class tk2dSprite : tk2dBaseSprite
{
	public string spriteName;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = string.Empty;
	public Color color = new Color(1, 1, 1, 1);
	public Vector3 scale = new Vector3(1, 1, 1);

	public void Commit()
	{
		Debug.Log("#TEXT: " + gameObject.name + ": " + text);
	}

	/// <summary>
	/// Longest line by number of lines, times the scale.
	/// </summary>
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = str.Split('\n');
		int longest = 0;
		foreach(string line in lines) longest = Math.Max(longest, line.Length);
		return new Bounds { size = new Vector3(longest * scale.x, lines.Length * scale.y, 0) };
	}
}

public class tk2dUIToggleButton : MonoBehaviour
{
	public bool IsOn;
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength;
	public float minScrollVal;
	public float maxScrollVal;
}
