/*
 * Keeps one player's set of cards and counts how many are face up and face down. The flip methods
 * walk the whole list and turn cards down by feature test or by name. They change the two counters
 * only for cards whose state actually changes, so repeated calls do not double count. Readers get
 * copies: UpSideCards returns clones, Cards returns a new list of the same Card objects, and reset
 * turns every card back up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CardBoard {

	private List<Card> cardList;
	private int numUpSideCards, numDownSideCards;

	/// <summary>
	/// Copies the list, not the cards, and counts every card as face up whatever its IsDown flag
	/// holds.
	/// </summary>
	public CardBoard(List<Card> cardArray) {
		this.cardList = new List<Card>(cardArray);
		this.numUpSideCards = cardList.Count;
		this.numDownSideCards = 0;
	}

	/// <summary>
	/// Flips down face-up cards whose mask contains every bit of physicalFeatures; before the
	/// check, each face-up card's test result is logged to the console and to the HUD debug list.
	/// </summary>
	public void flipDownWithFeature(int physicalFeatures)
	{
		Debug.LogError("[CAR BOARD] -> flip down with feature. Feature: " + ((PhysicalFeatures)physicalFeatures).ToString());
		HUDController.Instance.DebugText.Add("[CAR BOARD] -> flip down OUT feature. Feature: " + ((PhysicalFeatures)physicalFeatures).ToString());

		var flipcount = 0;

		for (int c = 0; c < cardList.Count; c++)
		{
			if(!cardList[c].IsDown)
			{
				Debug.Log("[CAR BOARD] -> " + cardList[c].Name + " has feature " + ((PhysicalFeatures)physicalFeatures).ToString() + " ? " + cardList[c].hasFeature((PhysicalFeatures)physicalFeatures).ToString());
				HUDController.Instance.DebugText.Add("[CAR BOARD] -> " + cardList[c].Name + " has feature " + ((PhysicalFeatures)physicalFeatures).ToString() + " ? " + cardList[c].hasFeature((PhysicalFeatures)physicalFeatures).ToString());
			}

			if(!cardList[c].IsDown && cardList[c].hasFeature((PhysicalFeatures)physicalFeatures)) {
				cardList[c].IsDown = true;
				numUpSideCards --;
				numDownSideCards ++;
				flipcount++;
			}
		}

		Debug.LogError("[CAR BOARD] -> flip down count: " + flipcount);
		HUDController.Instance.DebugText.Add("[CAR BOARD] -> flip down count: " + flipcount);

		HUDController.Instance.DebugText.Add("==============================================");
	}

	/// <summary>
	/// Mirror of flipDownWithFeature: face-up cards lacking any bit of physicalFeature are the ones
	/// flipped down.
	/// </summary>
	public void flipDownWithOUTFeature(PhysicalFeatures physicalFeature)
	{
		Debug.Log("[CAR BOARD] -> flip down OUT feature. Feature: " + physicalFeature.ToString());
		HUDController.Instance.DebugText.Add("[CAR BOARD] -> flip down OUT feature. Feature: " + physicalFeature.ToString());

		var flipcount = 0;

		for (int c = 0; c < cardList.Count; c++)
		{
			if(!cardList[c].IsDown)
			{
				Debug.Log("[CAR BOARD] -> " + cardList[c].Name + " has feature " + physicalFeature.ToString() + " ? " + cardList[c].hasFeature(physicalFeature).ToString());
				HUDController.Instance.DebugText.Add("[CAR BOARD] -> " + cardList[c].Name + " has feature " + physicalFeature.ToString() + " ? " + cardList[c].hasFeature(physicalFeature).ToString());
			}

			if(!cardList[c].IsDown && !cardList[c].hasFeature(physicalFeature)) {
				cardList[c].IsDown = true;
				numUpSideCards --;
				numDownSideCards ++;
				flipcount++;
			}
		}

		Debug.LogError("[CAR BOARD] -> flip down count: " + flipcount);
		HUDController.Instance.DebugText.Add("[CAR BOARD] -> flip down count: " + flipcount);

		HUDController.Instance.DebugText.Add("==============================================");
	}

	/// <summary>
	/// Every face-up card with this exact name is flipped, so duplicate names all go down together.
	/// </summary>
	public void flipDownWithName(string name) {
		for(int c=0; c<cardList.Count; c++) {
			if(!cardList[c].IsDown && cardList[c].Name == name) {
				cardList[c].IsDown = true;
				numUpSideCards --;
				numDownSideCards ++;
			}
		}
	}

	public void flipUpWithName(string name) {
		for(int c=0; c<cardList.Count; c++) {
			if(cardList[c].IsDown && cardList[c].Name == name) {
				cardList[c].IsDown = false;
				numUpSideCards ++;
				numDownSideCards --;
			}
		}
	}

	public int NumUpSideCards {
		get { return this.numUpSideCards; }
	}

	public int NumDownSideCards {
		get { return this.numDownSideCards; }
	}

	public int NumTotalCards {
		get { return cardList.Count; }
	}

	public List<Card> UpSideCards {
		get {
			List<Card> newCardArray = new List<Card>();
			for(int c=0; c<cardList.Count; c++) {
				if(!cardList[c].IsDown) {
					newCardArray.Add(cardList[c].Clone());
				}
			}
			return newCardArray;
		}
	}

	/// <summary>
	/// The Card objects are shared with the board, so setting IsDown through them changes the board
	/// without touching the counters.
	/// </summary>
	public List<Card> Cards {
		get {
			List<Card> newCardArray = new List<Card>(cardList);
			return newCardArray;
		}
	}

	/// <summary>
	/// Any card may be chosen, face down or not, and the result is a clone. On an empty board Next
	/// returns 0 and the indexing throws.
	/// </summary>
	public Card pickRandomCard() {
		System.Random rnd = new System.Random();
		return cardList[rnd.Next(0, cardList.Count)].Clone();
	}

	public void reset() {
		for(int c=0; c<cardList.Count; c++) {
			cardList[c].IsDown = false;
		}
		numUpSideCards = cardList.Count;
		numDownSideCards = 0;
	}

	public override string ToString() {
		return string.Format("[CardBoard: NumUpSideCards={0}, NumDownSideCards={1}, NumTotalCards={2}, UpSideCards={3}, Cards={4}]", NumUpSideCards, NumDownSideCards, NumTotalCards, UpSideCards, Cards);
	}
}
