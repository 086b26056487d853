/*
 * Copies a rectangle out of an atlas texture into a new texture of the same size, rounding the
 * rectangle to whole pixels.
 */
using UnityEngine;

public class AtlasUtil : MonoBehaviour
{
	public static Texture2D GetImage(Texture2D atlas, Rect bounds, TextureFormat format = TextureFormat.ARGB32)
	{
		int x = (int)Mathf.Round(bounds.x);
		int y = (int)Mathf.Round(bounds.y);
		int width = (int)Mathf.Round(bounds.width);
		int height = (int)Mathf.Round(bounds.height);
		Texture2D texture2D = new Texture2D(width, height, format, false);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// bounds.y is measured down from the atlas top while pixel rows count up from the
				// bottom, so with a 256-high atlas, y 0 and height 64 this reads rows 192 to 255.
				texture2D.SetPixel(i, j, atlas.GetPixel(i + x, j + atlas.height - y - height));
			}
		}
		texture2D.Apply();
		return texture2D;
	}
}
