using UnityEngine;

/// <summary>
/// A FlexGUI button; OnClick runs when it is pressed.
/// </summary>
public class GUIButton : FlexGUI
{
	public string Text = string.Empty;
	public FlexFont Font = new FlexFont();
	public System.Action OnClick;

	public override void OnUpdateSize()
	{
		base.OnUpdateSize();
		Font.UpdateFlexFlont(this, Text);
	}

	public override void OnDraw()
	{
		bool pressed = UseStyle ? GUI.Button(RealSize, Text, GetStyle(0)) : GUI.Button(RealSize, Text);

		if (pressed && OnClick != null)
			OnClick();
	}
}
