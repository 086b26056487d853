/*
 * Setting Card points the UI sprite at "card_" plus the card's Id.
 */
using UnityEngine;

public class CardFacePlayer : MonoBehaviour {
	private Card m_card;
	public Card Card {
		get{ return m_card;}
		set{
			m_card = value; 
			Sprite.spriteName = "card_" + m_card.Id;
		}
	}

	public UISprite Sprite;
}
