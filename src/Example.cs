/*
 * Lets keys drive the "NewScrollView" element on the "Exemplo" screen: releasing A adds a copy of
 * NewLabel, and releasing B removes one of its elements picked at random. Each action looks up the
 * screen and scroll view again by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Example : MonoBehaviour {
	
	public Transform NewLabel;
	
	private GUIButton button1;
	private GUIButton button2;
	private GUITextField textField;
	
	private GUIToggle toggle;
	
	void Start () 
	{
		button1 = GUIController.Instance.FindScreen ("Exemplo").FindElement ("NewButton1").GetComponent<GUIButton>();
		button2 = GUIController.Instance.FindScreen ("Exemplo").FindElement ("NewButton2").GetComponent<GUIButton>();
	}
	
	void Update(){
		
		if (Input.GetKeyUp (KeyCode.A)){
			AddNewLabel();
		}
		
		if (Input.GetKeyUp (KeyCode.B)){
			RemoveRandom();
		}
	}
	
	private void AddNewLabel(){
		FlexGUI label = GUIController.Instance.FindScreen ("Exemplo").FindElement ("NewScrollView").CreateElement (NewLabel);
		// Time.time is seconds since startup, so a label added at 3.5 seconds is named
		// "Random3.5".
		label.Name = "Random" + Time.time;
	}
	
	private void RemoveRandom(){
		List<FlexGUI> list = GUIController.Instance.FindScreen ("Exemplo").FindElement ("NewScrollView").GetElements ();
		// The int overload excludes the max, so the index is 0 to Count - 1; an empty list has
		// nothing to remove.
		if (list.Count == 0)
			return;
		string name = list[UnityEngine.Random.Range(0, list.Count)].Name;
		
		// Removal goes by the picked element's name, not by its list index.
		GUIController.Instance.FindScreen ("Exemplo").FindElement ("NewScrollView").RemoveElement (name);
	}
}
