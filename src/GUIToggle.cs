using UnityEngine;

/// <summary>
/// A FlexGUI toggle.
/// </summary>
public class GUIToggle : FlexGUI
{
	public string Text = string.Empty;
	public bool Value;
	public FlexFont Font = new FlexFont();

	public override void OnUpdateSize()
	{
		base.OnUpdateSize();
		Font.UpdateFlexFlont(this, Text);
	}

	public override void OnDraw()
	{
		Value = UseStyle ? GUI.Toggle(RealSize, Value, Text, GetStyle(0)) : GUI.Toggle(RealSize, Value, Text);
	}
}
