using UnityEngine;

/// <summary>
/// A FlexGUI text field.
/// </summary>
public class GUITextField : FlexGUI
{
}
