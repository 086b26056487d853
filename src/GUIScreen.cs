using UnityEngine;

/// <summary>
/// The root of a FlexGUI screen: it is sized to the window, and while Active it draws its elements,
/// and theirs, by Depth.
/// </summary>
public class GUIScreen : FlexGUI
{
	public GUISkin Skin;

	public override void OnUpdateSize()
	{
		RelativeSize = new Vector2(Screen.width, Screen.height);
		base.OnUpdateSize();
	}

	private void OnGUI()
	{
		if (!Active)
			return;

		if (Skin != null)
			GUI.skin = Skin;

		DrawElements(this);
	}

	private void DrawElements(FlexGUI element)
	{
		element.Draw();

		if (element.Active)
		{
			foreach (FlexGUI child in element.GetElements())
			{
				DrawElements(child);
			}
		}
	}
}
