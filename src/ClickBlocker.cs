/*
 * Finds one ClickBlocker in the scene on first use and caches it. setBlocked shows or hides its
 * blocking plane.
 */
using UnityEngine;

public class ClickBlocker : MonoBehaviour {

	private static ClickBlocker instance;
	public static ClickBlocker Instance {
		get{ 
			if (!instance)
			{
				instance = (ClickBlocker)FindObjectOfType(typeof(ClickBlocker));
			}
			return instance; 
		}
	}
	public GameObject planeBlocker;

	public void setBlocked (bool blocked) {
		planeBlocker.SetActive (blocked);
	}
}
