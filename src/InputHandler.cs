/*
 * Turns mouse input into card actions. A left-button press casts a ray from the main camera
 * through the cursor, limited to cardsLayer, and sends HandleClick up the hit object's parents. A
 * release calls SelectCard while the HUD card selector is active.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {
	
	public LayerMask cardsLayer;
	
	#region Singleton:InputHandler
	
	private static InputHandler instance = null;
	public static InputHandler Instance{
		get{
			if(instance == null)
	        {
	            instance = (InputHandler)FindObjectOfType(typeof(InputHandler));
	        }
	        return instance;
		}
	}
	
	#endregion
	
	void Update () {
		Vector3 click = Vector3.zero;
		if(Input.GetMouseButtonDown(0)){
			click = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0)){
			if(HUDController.Instance.cardSelect.gameObject.activeInHierarchy)
				CardSelection.Instance.SelectCard();
		}
		
		if(click != Vector3.zero){
			Ray ray = Camera.main.ScreenPointToRay(click);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, cardsLayer)){
				// DontRequireReceiver lets a hit on an object with no HandleClick handler pass
				// silently.
				hitInfo.collider.gameObject.SendMessageUpwards("HandleClick", SendMessageOptions.DontRequireReceiver);
			}	
		}
	}
}
