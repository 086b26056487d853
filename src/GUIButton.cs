/*
 * Draws a FlexGUI element as a button. On resize it refits the font to its text, and it draws with
 * style 0 when UseStyle is set.
 */
using UnityEngine;

/// <summary>
/// A FlexGUI button.
/// </summary>
public class GUIButton : FlexGUI
{
	public string Text = string.Empty;
	public FlexFont Font = new FlexFont();

	public override void OnUpdateSize()
	{
		base.OnUpdateSize();
		Font.UpdateFlexFlont(this, Text);
	}

	public override void OnDraw()
	{
		if (UseStyle)
			GUI.Button(RealSize, Text, GetStyle(0));
		else
			GUI.Button(RealSize, Text);
	}
}
