using UnityEngine;

/// <summary>
/// A FlexGUI text field.
/// </summary>
public class GUITextField : FlexGUI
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
		Text = UseStyle ? GUI.TextField(RealSize, Text, GetStyle(0)) : GUI.TextField(RealSize, Text);
	}
}
