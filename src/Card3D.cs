/*
 * Shows one card in the 3D scene. Assigning Card copies its face from the board's atlas onto the
 * renderer. A click either submits the card's name as a guess or flips the card, and each flip
 * updates the local player's board.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Card3D : MonoBehaviour {
	
	private Card m_card;
	public Card Card {
		get{ return m_card;}

		set{m_card = value; LoadImage();}
	}
	public bool isDown = false;
	public Renderer Renderer;

	void LoadImage() {
		// The sprite name is "card_" plus the card Id, so card 7 uses "card_7". Card must be
		// non-null when it is set.
		UIAtlas.Sprite sprite = Board3D.Instance.CardAtlas.GetSprite("card_" + m_card.Id);
		Renderer.materials [2].mainTexture = AtlasUtil.GetImage (Board3D.Instance.CardAtlas.texture as Texture2D, sprite.outer, TextureFormat.ARGB32);
	}


	void HandleClick () {
        Debug.Log("HANDLE CLICK " + HUDController.Instance.IsGuessing);
        if (HUDController.Instance.IsGuessing)
        {

			Debug.Log("IS GUESSIn: " + HUDController.Instance.IsGuessing);
			HUDController.Instance.lastAskedQuestion = new QuestionName(Card.Name, Card.Name);
			HUDController.Instance.confirmQuestionName();
        }
        else
        {
            ToggleFlip();
        }
	}

	public void ToggleFlip() {
		if (transform.childCount > 0) {
			
			// The clip is chosen from the state before toggling, so a face-down card plays FlipUp.
			GetComponentInChildren<Animation>().Play(isDown?"FlipUp":"FlipDown");
			isDown = !isDown;
			if(isDown) {
				GameMechanics.Instance.MyPlayer.Board.flipDownWithName(m_card.Name);
			} else {
				GameMechanics.Instance.MyPlayer.Board.flipUpWithName(m_card.Name);
			}
		}
	}
	public void reset() {
		isDown = false;
		if (Card!=null) {
			Card.IsDown = false;
		}
		if (m_card!=null) {
			m_card.IsDown = false;
		}
		GetComponentInChildren<Animation>().clip = GetComponentInChildren<Animation>().GetClip("FlipUp");
		GetComponentInChildren<Animation>().Play("FlipUp");
		GetComponentInChildren<Animation>().Rewind("FlipUp");
	}
}
