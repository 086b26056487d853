using UnityEngine;

/// <summary>
/// A FlexGUI toggle.
/// </summary>
public class GUIToggle : FlexGUI
{
}
