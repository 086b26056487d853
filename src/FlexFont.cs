/*
 * Scales a font size with screen height and can stretch an element's TrueSize.height to fit its
 * text. UpdateFlexFlont takes the size from GetAppropriateFontSize, measures the text at the
 * element's width and writes the height back to the element.
 */
using UnityEngine;
using System;

[System.Serializable]
public class FlexFont {

	public bool FitElementHeight;
	public float BaseFontSize = 12.0f;
	public float BaseScreenHeight = 768.0f;

	/// <summary>
	/// Empty text, or an element with no style of its own and no OverrideStyle, leaves TrueSize
	/// unchanged. The new height is the measured text plus vertical padding, margin and border.
	/// Only the element's own style gets a new fontSize.
	/// </summary>
	public Rect UpdateFlexFlont(FlexGUI Element, string Text, GUIStyle OverrideStyle = null)
	{
		if (Text != string.Empty)
		{
			if (Element.UseStyle)
			{
				GUIStyle _SizeStyle = Element.GetStyle(0);

				_SizeStyle.fontSize = Mathf.RoundToInt(GetAppropriateFontSize());

				if (FitElementHeight)
					Element.TrueSize.height = _SizeStyle.CalcHeight(new GUIContent(Text), Element.TrueSize.width)
						+ _SizeStyle.padding.bottom + _SizeStyle.padding.top
						+ _SizeStyle.margin.bottom + _SizeStyle.margin.top
						+ _SizeStyle.border.bottom + _SizeStyle.border.top
						;

			}
			else
			{
				if (OverrideStyle == null)
					return Element.TrueSize;

				if (Element.GetMyScreen().Skin != null && FitElementHeight)
					Element.TrueSize.height = OverrideStyle.CalcHeight(new GUIContent(Text), Element.TrueSize.width)
						+ OverrideStyle.padding.bottom + OverrideStyle.padding.top
						+ OverrideStyle.margin.bottom + OverrideStyle.margin.top
						+ OverrideStyle.border.bottom + OverrideStyle.border.top
						;
			}
		}
		
		return Element.TrueSize;
	}

	/// <summary>
	/// Outside the editor, a base of 12 at height 768 on a 1536-pixel screen gives 24. In the
	/// editor Screen.height cancels out and the result is BaseFontSize.
	/// </summary>
	public float GetAppropriateFontSize()
	{
		if(Application.isEditor)
			return (BaseFontSize / Screen.height) * Screen.height;
		else
			return (BaseFontSize / BaseScreenHeight) * Screen.height;
	}
}
