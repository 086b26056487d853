/*
 * Keeps the 3D board's cards and face displays. On Start each Card3D gets its own copy of
 * CardPrefab, and enabling the board resets every card and hides every face display.
 */
using UnityEngine;

public class Board3D : MonoBehaviour{
	
	/** Singleton do Board3D*/
	#region Singleton:Board3D
	
	private static Board3D instance;
	public static Board3D Instance{
		get {
	        if (!instance)
	        {
	            instance = (Board3D)FindObjectOfType(typeof(Board3D));
	        }
	        return instance;
		}
	}
	#endregion
	
	public Transform CardPrefab;
	public Card3D[] Cards;
	public UIAtlas CardAtlas;
	public Transform board;
	
	public CardFacePlayer[] CardFaces;
	
	void Start(){
		Initialize();
	}
	
	public void setBoardEnabled(bool enabled){
		board.gameObject.SetActive(enabled);
		if(enabled) reset();
	}
	
	public void reset(){
		foreach(Card3D card in Cards){
			card.reset();
		}
		
		foreach(CardFacePlayer face in CardFaces){
			face.gameObject.SetActive(false);
		}
	}
	
	public void Initialize(){
		foreach(Card3D card in Cards){
			// The copy is placed at the card's position, keeps the prefab's own rotation and is
			// parented under the card so it moves with it. Its renderer is stored on the card.
			Transform back = Instantiate(CardPrefab, card.transform.position, CardPrefab.transform.rotation) as Transform;
			back.parent = card.transform;
			card.GetComponent<Card3D>().Renderer = back.renderer;
		}
	}
}
