/*
 * Mirrors one board card in a zoomed view. Load finds the Card3D under Board3D's Components child
 * that has this object's name, then copies its sprite and a gray or white tint from isDown; a
 * click forwards HandleClick to that card.
 */
using UnityEngine;

public class ZoomCard : MonoBehaviour
{
	public Card3D Card;
	public UISprite Background;

	private void Load()
	{
		if (Card == null)
		{
			// The card is looked up only once and cached in Card for later calls.
			Card = Board3D.Instance.gameObject.transform.Find("Components/" + transform.name).GetComponent<Card3D>();
		}

		if (Card.isDown)
		{
			Background.color = Color.gray;
		}
		else
		{
			Background.color = Color.white;
		}

		// Pega o sprite equivalente a este card
		Background.spriteName = Board3D.Instance.CardAtlas.GetSprite("card_" + Card.Card.Id).name;
	}

	private void OnClick()
	{
		if (HUDController.Instance.IsGuessing)
		{
			HUDController.Instance.zoomPanel.gameObject.SetActive(false);
		}

		Card.SendMessage("HandleClick");

		// The tint is read again after the click is forwarded, so a change to isDown made by
		// HandleClick shows at once.
		if (Card.isDown)
		{
			Background.color = Color.gray;
		}
		else
		{
			Background.color = Color.white;
		}
	}
}
