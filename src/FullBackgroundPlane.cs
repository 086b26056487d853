/*
 * Each frame sets the X scale to Y times the screen aspect, so 1920x1080 gives 1.78 times Y.
 */
using UnityEngine;

public class FullBackgroundPlane : MonoBehaviour {
	public float scaleX;
	void Start() {
	
	}
	void Update () {
		scaleX = (float)Screen.width / Screen.height;
		transform.localScale = new Vector3(scaleX * transform.localScale.y, transform.localScale.y, transform.localScale.z); 
	}
}
