/*
 * Spins a ring of card objects until the slot matching the local player's dealt card faces front,
 * then reveals that card in the HUD. SelectCard, from the S key or a multiplayer timeout, calls
 * DramaticSelect, which requests many single-slot turns through Next. Each turn ticks RotateToNext
 * until the ring's yaw reaches the next slot angle. OnFinishMove then starts the next queued turn,
 * or, once the queue is empty, marks card 1 or card 2 selected. Initialize calls Reset first,
 * clearing flags, timers, the queue and the ring rotation; in ADVANCED difficulty the spin runs
 * twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CardSelection : MonoBehaviour
{
	/// <summary>
	/// Stored in RotationQueue as ints and cast back when OnFinishMove compares them.
	/// </summary>
	private enum RotationDirection
	{
		Clockwise,
		CounterClockWise
	}

	private static CardSelection instance;

	public Camera Camera;
	public GameObject[] Itens;
	/// <summary>
	/// Slot facing front, 0 to Itens.Length - 1; it changes only when a turn lands exactly on a
	/// slot angle.
	/// </summary>
	public int CurrentIndex;
	public float Radius;
	/// <summary>
	/// Degrees of yaw added each 0.01 s tick. The stop test needs the rounded yaw to hit the slot
	/// angle exactly; for example, with 5 items and Speed 4 the yaw steps 4, 8, and so on until it
	/// reaches 72.
	/// </summary>
	public float Speed;
	public bool DoBillboard;
	/// <summary>
	/// Set only in OnFinishMove and cleared in Reset; DramaticSelect reads them to choose which
	/// dealt card to spin to.
	/// </summary>
	public bool Card1Selected;
	public bool Card2Selected;
	public bool Verbose;

	private bool canNextTurn = true;
	/// <summary>
	/// Turns requested while a rotation is running; OnFinishMove starts one per completed turn.
	/// </summary>
	private Queue<int> RotationQueue = new Queue<int>();

	public static CardSelection Instance
	{
		get
		{
			if (!instance)
			{
				instance = (CardSelection)FindObjectOfType(typeof(CardSelection));
			}
			return instance;
		}
	}

	private void Start()
	{

		// Item i is turned -(i * 360 / n) degrees about Y and then pushed Radius along its new
		// forward, so 4 items sit at 0, -90, -180 and -270. The division is integer, so 7 items
		// are spaced 51 degrees apart.
		for (int i = 0; i < Itens.Length; i++)
		{
			Itens[i].transform.Rotate(0, -(i * (360 / Itens.Length)), 0);
			Itens[i].transform.Translate(Vector3.forward * Radius);
		}
	}

	private void OnEnable()
	{
		UIController.Instance.toggleInGameLoading(false);
	}

	public void Initialize()
	{
        // Reset runs first so the flags, pending invokes, queue and ring rotation all start from
        // zero before the HUD is shown.
        Reset();
        FlurryLogger.Instance.endTimedEvent("Evlevio/Entrar");

		HUDController.Instance.CardSelectTitle1.gameObject.SetActive(true);
		HUDController.Instance.CardSelectDescCommand.gameObject.SetActive(true);

		// NORMAL shows one card slot and ADVANCED shows two.
		if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
		{
			HUDController.Instance.CardSelectCardSlot1.gameObject.SetActive(true);
		}

		if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
		{
			HUDController.Instance.CardSelectCardSlot1.gameObject.SetActive(true);
			HUDController.Instance.CardSelectCardSlot2.gameObject.SetActive(true);
		}

		if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
		{
			// In multiplayer the spin starts by itself after MAX_TIME_TO_SORT_CARD seconds;
			// SelectCard cancels this pending call when it is triggered first.
			Invoke("SelectCard", Constants.MAX_TIME_TO_SORT_CARD);
		}
		if (Verbose)
		{
			Debug.Log("[CardSelect] => Initialize");
		}
	}

	public void Update()
	{
		if (Input.GetKeyUp (KeyCode.S)) {
            SelectCard();
		}

		// When enabled, each item is turned to face the main camera every frame.
		if (DoBillboard)
		{
			for (int i = 0; i < Itens.Length; i++)
			{
				Itens[i].transform.LookAt(UnityEngine.Camera.mainCamera.transform);
			}
		}
	}

	public void SelectCard()
	{
		// Cancelling first keeps a manual press and the timer from both starting a spin.
		CancelInvoke("SelectCard");

		if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL && !Card1Selected)
		{

			// A press during a spin is dropped, not queued.
			if (!isMoving())
			{
				DramaticSelect();
			}

		}

		if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
		{
			// Each idle call spins to the next unselected card; once both cards are selected, the
			// call does nothing.
			if (!Card1Selected || !Card2Selected)
			{
				if (!isMoving())
				{
					DramaticSelect();
				}
			}
		}
	}

	public void DramaticSelect()
	{
		// The foil stays hidden during the spin; OnFinishMove shows it again when a card is
		// revealed.
		HUDController.Instance.CardSelectCardFoil.gameObject.SetActive(false);

		// Card ids are 1-based and slots are 0-based, so id 3 maps to slot 2; if both cards are
		// already selected, index stays 0.
		int index = 0;

		if (!Card1Selected)
		{
			index = GameMechanics.Instance.MyPlayer.Cards[0].Id-1;

			if(Verbose)
				Debug.Log("[CardSelect] => Dramatic Select, Card 1 -> Index = " + index);
		}
		else if (Card1Selected && !Card2Selected)
		{
			index = GameMechanics.Instance.MyPlayer.Cards[1].Id-1;

			if(Verbose)
				Debug.Log("[CardSelect] => Dramatic Select, Card 2 -> Index = " + index);
		}

		// This first tops the ring up to slot 0: with 5 items at slot 2, three Next calls wrap it
		// through 3 and 4 to 0.
		if (CurrentIndex != 0)
		{
			for (int i = 0; i < Itens.Length - CurrentIndex; i++)
			{
				Next();
			}
		}

		// Then it runs one full lap plus index slots, so 5 items and index 2 queue 7 turns ending
		// on slot 2.
		int loop = 1;
		int loopID = index + loop * Itens.Length;

		for (int i = 0; i < loopID; i++)
		{
			Next();
		}
	}

	/// <summary>
	/// The first call starts RotateToNext ticking; calls made while any turn is running are queued,
	/// so a burst of calls plays back as consecutive single-slot turns.
	/// </summary>
	public void Next()
	{
		if (isMoving())
		{
			RotationQueue.Enqueue((int)RotationDirection.Clockwise);
		}
		else
			InvokeRepeating("RotateToNext", 0.01f, 0.01f);
	}

	public void Prev()
	{
		if (isMoving())
		{
			RotationQueue.Enqueue((int)RotationDirection.CounterClockWise);
		}
		else
			InvokeRepeating("RotateToPrev", 0.01f, 0.01f);
	}

	/// <summary>
	/// A turn is in progress exactly while a step method is scheduled, because each step method
	/// cancels itself on arrival.
	/// </summary>
	public bool isMoving()
	{
		if (IsInvoking("RotateToNext") || IsInvoking("RotateToPrev"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Runs after each single-slot turn. Only when no turn is left queued does the spin count as
	/// finished and a card get revealed.
	/// </summary>
	private void OnFinishMove()
	{
		if (RotationQueue.Count > 0)
		{
			int nextMove = RotationQueue.Dequeue();
			if (nextMove == (int)RotationDirection.Clockwise)
			{
				InvokeRepeating("RotateToNext", 0.01f, 0.01f);
			}
			else if (nextMove == (int)RotationDirection.CounterClockWise)
			{
				InvokeRepeating("RotateToPrev", 0.01f, 0.01f);
			}
		}
		else
		{
			if (Verbose)
			{
				Debug.Log("[CardSelect] => Dramatic Select Finish Move");
			}

			// Any pending timer is dropped here; the ADVANCED branch schedules it again for the
			// second card.
			CancelInvoke("SelectCard");

			if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.NORMAL)
			{
				// Without enough dealt cards, the spin ends with the flags left unchanged.
				if (GameMechanics.Instance.MyPlayer.Cards.Count < 1)
				{
					if (Verbose)
					{
						Debug.LogError("[CardSelect] => Local player does not have 1 card.");
					}
					return;
				}

				if (!Card1Selected)
				{
					Card1Selected = true;

					HUDController.Instance.CardSelectTitle1.gameObject.SetActive(false);
					HUDController.Instance.CardSelectTitle2.gameObject.SetActive(true);
					HUDController.Instance.CardSelectDescCommand.gameObject.SetActive(false);
					HUDController.Instance.CardSelectContinueButton.gameObject.SetActive(true);
					HUDController.Instance.CardSelectCardFoil.gameObject.SetActive(true);

					// The revealed sprite is named card_ plus the dealt id, for example card_3 for
					// id 3.
					HUDController.Instance.CardSelectCard1.spriteName = "card_" + GameMechanics.Instance.MyPlayer.Cards[0].Id;
					HUDController.Instance.CardSelectCard1.gameObject.SetActive(true);
					// After 5 seconds the HUD moves on to waiting for the other players; Reset
					// cancels this call.
					HUDController.Instance.Invoke("WaitOtherPlayersToStart", 5.0f);

					if (Verbose)
					{
						Debug.Log("[CardSelect] => Dramatic Select Finish Move, Card 1 -> Index = " + GameMechanics.Instance.MyPlayer.Cards[0].Id);
					}
				}
			}

			if (GameMechanics.Instance.CurrentGameDifucculty == GameDificulty.ADVANCED)
			{
				if (GameMechanics.Instance.MyPlayer.Cards.Count < 2)
				{
					if (Verbose)
					{
						Debug.LogError("[CardSelect] => Local player does not have 2 cards.");
					}
					return;
				}

				// The first ADVANCED pass reveals card 1 but keeps the title and continue button
				// as they were, since a second spin follows.
				if (!Card1Selected)
				{
					Card1Selected = true;

					HUDController.Instance.CardSelectCard1.spriteName = "card_" + GameMechanics.Instance.MyPlayer.Cards[0].Id;
					HUDController.Instance.CardSelectCard1.gameObject.SetActive(true);
					HUDController.Instance.CardSelectCardFoil.gameObject.SetActive(true);

					if (GameMechanics.Instance.CurrentGameMode == GameMode.MULTI_PLAYER)
					{
						// The multiplayer timeout is scheduled again so the second spin can also
						// start on its own.
						Invoke("SelectCard", Constants.MAX_TIME_TO_SORT_CARD);
					}

					if (Verbose)
					{
						Debug.Log("[CardSelect] => Dramatic Select Finish Move, Card 1 -> Index = " + GameMechanics.Instance.MyPlayer.Cards[0].Id);
					}
				}
				else if (Card1Selected && !Card2Selected)
				{
					// The second pass ends selection with the same HUD switch that NORMAL makes
					// after its only card.
					Card2Selected = true;

					HUDController.Instance.CardSelectTitle1.gameObject.SetActive(false);
					HUDController.Instance.CardSelectTitle2.gameObject.SetActive(true);
					HUDController.Instance.CardSelectDescCommand.gameObject.SetActive(false);
					HUDController.Instance.CardSelectContinueButton.gameObject.SetActive(true);
					HUDController.Instance.CardSelectCardFoil.gameObject.SetActive(true);

					HUDController.Instance.CardSelectCard2.spriteName = "card_" + GameMechanics.Instance.MyPlayer.Cards[1].Id;
					HUDController.Instance.CardSelectCard2.gameObject.SetActive(true);
					HUDController.Instance.Invoke("WaitOtherPlayersToStart", 5.0f);

					if (Verbose)
					{
						Debug.Log("[CardSelect] => Dramatic Select Finish Move, Card 2 -> Index = " + GameMechanics.Instance.MyPlayer.Cards[1].Id);
					}
				}
			}
		}
	}

	private void RotateToNext()
	{
		transform.Rotate(0.0f, Speed, 0.0f);

		// eulerAngles.y lies in [0, 360), so slot 0 is matched at 0 after the yaw wraps; with 5
		// items, slot 1 is matched at 72.
		if (NextIndex() * (360 / Itens.Length) == Mathf.RoundToInt(transform.rotation.eulerAngles.y) % 360)
		{
			CancelInvoke("RotateToNext");

			CurrentIndex = NextIndex();
			OnFinishMove();
		}
	}

	private void RotateToPrev()
	{
		transform.Rotate(0.0f, -Speed, 0.0f);

		// Turning back from 0 wraps the yaw to 360 - Speed, so with 5 items it meets PrevIndex 4's
		// angle of 288 after 72 degrees.
		if (PrevIndex() * (360 / Itens.Length) == Mathf.RoundToInt(transform.rotation.eulerAngles.y) % 360)
		{
			CancelInvoke("RotateToPrev");

			CurrentIndex = PrevIndex();
			OnFinishMove();
		}
	}

	private int NextIndex()
	{
		return (CurrentIndex + 1) % Itens.Length;
	}

	private int PrevIndex()
	{
		if (CurrentIndex - 1 < 0)
		{
			return Itens.Length - 1;
		}

		return CurrentIndex - 1;
	}

	public void Reset()
	{
		if (Verbose)
		{
			Debug.Log("[CardSelect] => Reset");
		}
		CancelInvoke("SelectCard");
		CurrentIndex = 0;
		Card1Selected = false;
		Card2Selected = false;

		HUDController.Instance.CancelInvoke("WaitOtherPlayersToStart");
		CancelInvoke("RotateToNext");
		CancelInvoke("RotateToPrev");
		RotationQueue.Clear();

		// Zeroing the yaw matches CurrentIndex 0, which the slot-angle test relies on.
		transform.rotation = Quaternion.identity;

		HUDController.Instance.CardSelectCard1.gameObject.SetActive(false);
		HUDController.Instance.CardSelectCard2.gameObject.SetActive(false);
		HUDController.Instance.CardSelectCardSlot1.gameObject.SetActive(false);
		HUDController.Instance.CardSelectCardSlot2.gameObject.SetActive(false);
		HUDController.Instance.CardSelectCardFoil.gameObject.SetActive(false);
		HUDController.Instance.CardSelectContinueButton.gameObject.SetActive(false);
		HUDController.Instance.CardSelectTitle1.gameObject.SetActive(false);
		HUDController.Instance.CardSelectTitle2.gameObject.SetActive(false);
		HUDController.Instance.CardSelectDescCommand.gameObject.SetActive(false);
	}
}
