using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Essa classe tem o código para a utilização dos poderes dos jogadores, apenas o jogador físico pode usar os poderes.
/// O oponente não pode usar nenhum dos poderes.
/// Para o jogador usar um jogador ele tem que ter em sua conta pelo menos a quantidade de moedas
/// utilizadas para comprar o poder.
/// </summary>

public class PowerUpsController : MonoBehaviour {
	
	#region singleton
	private static PowerUpsController instance;
	public static PowerUpsController Instance{
		get {
			if (!instance)
	        {
	            instance = (PowerUpsController)FindObjectOfType(typeof(PowerUpsController));
	        }
	        return instance;
		}
	}
	#endregion

	/// <summary>
	/// Each power can be used once per turn, until reset clears this list.
	/// </summary>
	private List<PowerUp> usedThisTurn = new List<PowerUp>();
	
	/** Derruba uma carta que o oponente não tem */
	public void flipRandomCard(){
		List<Card3D> downableCards = new List<Card3D>();
		Player opponent = GameMechanics.Instance.players.Find(item => !item.IsMine);
		
		foreach(Card3D card in Board3D.Instance.Cards){
			// Candidates are cards still standing that the opponent does not hold.
			if(!card.isDown && !opponent.hasCard(card.Card.Id))
				downableCards.Add(card);
		}
		
		// The int overload of Random.Range excludes the max and returns 0 for an empty list, which
		// is why the index is guarded below.
		int prob = Random.Range(0, downableCards.Count);
		Debug.Log("Index: " + prob);
		if(downableCards.Count > 0)
			downableCards[prob].ToggleFlip();
		
		// The use is recorded and the coins are charged even when no card could be flipped.
		usedThisTurn.Add(PowerUp.FLIP_CARD);
		FlurryLogger.Instance.logEvent("Jogo/Superpoderes/Derrubar 1 Carta/Usar Poder");
		//Linha inserida para debitar a quantidade de moedas necessárias
		//especificadas no powerup item
		EvleVioService.Instance.ExpendCoins(Constants.BillingExpendCoins.EXPEND_COINS_200);
	}
	
	/** Usa uma questão que derruba a maioria das possibilidades */
	public Question getBestQuestion(){
		QuestionPhysicalFeature bestQuestion = null;
		int minFlipped = int.MaxValue;
		Player opponent = GameMechanics.Instance.players.Find(item => !item.IsMine);
		
		foreach(QuestionPhysicalFeature newQuestion in GameMechanics.Instance.questionList){
			QuestionPhysicalFeature question = newQuestion;
			if(GameMechanics.Instance.MyPlayer.QuestionsAked.Contains(question))
				continue;
				
			// Keeps only questions the opponent would answer "yes" to, so the answer is known in
			// advance.
			if(!opponent.cards.TrueForAll(item => item.hasFeature(question.PhysicalFeature)))
				continue;
				
			// Gender questions are not offered as the player's first question.
			if((question.PhysicalFeature == PhysicalFeatures.GENDER_MAN ||
				question.PhysicalFeature == PhysicalFeatures.GENDER_WOMAN) && GameMechanics.Instance.MyPlayer.isFirstQuestion)
				continue;
				
			int yes = 0, no = 0;
			
			foreach(Card card in GameMechanics.Instance.MyPlayer.Board.Cards){
				if(card.IsDown)
					continue;
				else if(card.hasFeature(question.PhysicalFeature))
					yes++;
				else no++;
			}
			
			
			
			//Pega a que deixa menos cartas de pé na pior resposta.
			if(Mathf.Max(yes, no) < minFlipped){
				// Minimax: keep the question whose worse answer leaves fewest cards standing. With
				// 10 cards up, a 3/7 split scores 7 and a 5/5 split scores 5, so 5/5 wins.
				bestQuestion = question;
				minFlipped = Mathf.Max(yes, no);
			}
		}

		FlurryLogger.Instance.logEvent("Jogo/Superpoderes/Melhor Pergunta/Usar Poder");
		usedThisTurn.Add(PowerUp.BEST_QUESTION);
		//Linha inserida para debitar a quantidade de moedas necessárias
		//especificadas no powerup item
		EvleVioService.Instance.ExpendCoins(Constants.BillingExpendCoins.EXPEND_COINS_300);
		// With no matching question, a random already-asked one is returned; this needs
		// QuestionsAked to be non-empty.
		return bestQuestion == null ? GameMechanics.Instance.MyPlayer.QuestionsAked[Random.Range(0, GameMechanics.Instance.MyPlayer.QuestionsAked.Count)] : bestQuestion;
		
	}
	
	/** Permite que o jogador faça outra pergunta. */
	public void extraQuestion(){
		FlurryLogger.Instance.logEvent("Jogo/Superpoderes/Pergunta Extra/Usar Poder");
		usedThisTurn.Add(PowerUp.EXTRA_QUESTION);
		GameMechanics.Instance.setExtraQuestion();
		//Linha inserida para debitar a quantidade de moedas necessárias
		//especificadas no powerup item
		EvleVioService.Instance.ExpendCoins(Constants.BillingExpendCoins.EXPEND_COINS_1000);
	}
	
	/** Da reset em todos os poderes! */
	public void reset(){
		usedThisTurn.Clear();
	}
	
	/** Verifica se o poder pode ser executado. */
	public bool powerupAvailable(PowerUp powerup){
		//Vai ter q aumentar quando aumentar os powerups
		bool powerupAvailableForUse = !usedThisTurn.Contains(powerup);
		//Pode usar os powerups somente se estiver conectado com o server
		powerupAvailableForUse &= EvleVioService.Instance.isActive;

		// FLIP_CARD only needs to be unused this turn with an active session; the other two also
		// require a specific state.
		switch(powerup){
		case PowerUp.BEST_QUESTION: powerupAvailableForUse = powerupAvailableForUse && GameMechanics.Instance.MyPlayer.CurrentState == PlayerState.ASKING; break;
		case PowerUp.EXTRA_QUESTION: powerupAvailableForUse = powerupAvailableForUse && GameMechanics.Instance.MyPlayer.CurrentState == PlayerState.FLIPPING_CARDS; break;
		}
		return powerupAvailableForUse;
	}
	
}
