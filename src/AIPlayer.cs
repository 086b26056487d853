using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Computer opponent. Each turn it either guesses names when few cards remain, or asks a feature
/// question whose share of face-up cards matches one of three targets, picked by score and chance.
/// </summary>
public class AIPlayer : Player
{

    // These 3 variables are the probabilities to filp cards

    private float maxProbability;
    private float medProbability;
    private float minProbability;

    // These variables are to Control the game for the AI

    private bool isFirstQuestion;
    private GameDificulty gameDificult;
    private Question lastQuestion;
    private int opponentScore = 0; // Computer Score
    private int myScore = 0; // AI Score

    /// <summary>
    /// When exactly this many cards are up, a name guess is tried with a 30% chance.
    /// </summary>
    private int lastCards = 2;



    // Contructor, create a board and a question list with Physical Feature
    public AIPlayer(string name, CardBoard board, List<QuestionPhysicalFeature> questions, GameDificulty dificulty)
        : base(name, board)
    {
        this.board = board;
        this.questions = new List<Question>();
        gameDificult = dificulty;
        foreach (var i in questions)
        {
            // Every entry is wrapped as QuestionAI. The rest of the class casts questions to
            // QuestionAI and relies on this.
            this.questions.Add(new QuestionAI(i.QuestionId, i.QuestionText, i.PhysicalFeature));
        }
        reset();

    }



    public override void reset()
    {
        base.reset();
        maxProbability = 0;
        // 500 and 200 lie outside 0–100, so the first real probability always replaces them in
        // updateProbability.
        medProbability = 500;
        minProbability = 200;
        isFirstQuestion = true;
        // The board is reset before probabilities are recomputed, since they count face-up cards.
        board.reset();
        for (int i = 0; i < questions.Count; i++)
        {
            ((QuestionAI)questions[i]).QuestionHeld = false;
            ((QuestionAI)questions[i]).ProbabilityToTurnDownCards = 0f;
        }
        updateProbability();

    }

    /// <summary>
    /// Update the probabilites.
    /// </summary>
    private void updateProbability()
    {

        ///
        ///  by the AI Logic the Max Probability is 50%, because when we have 50% of the features, 
        ///  better rate of change to discard a quantity greater than the half of the board
        ///  The second point of probability is between 25% and 75%, we take the value close of 50%
        ///  like the third option is between 0% and 100% we too take the nearest of those extremes,
        ///  like we have two values at the end i choose the nearest of 50% like the other

        maxProbability = 0;
        // Targets restart from the start values on every update, so values left from cards now
        // flipped down do not remain.
        medProbability = 500;
        minProbability = 200;

        ///
        /// We count how many features we have in the card Board and update their probabilities
        ///

        for (int i = 0; i < questions.Count; i++)
        {
            QuestionAI question = (QuestionAI)questions[i];
            // Held questions were already asked. Their probability stays frozen and no finder
            // returns them.
            if (!question.QuestionHeld)
            {

                /// If the question is STEP 1 or 2 GENDER we ignore, because we always need to
                /// do a 50% chance

                if (isFirstAndGenderQuestion(question)) { continue; }

                /// We update the probability of the question when using Physical Features

                float probability = ((float)countCharacteristic(question.PhysicalFeature) / board.NumUpSideCards) * 100;
                // Keeps whichever value is nearer to 50. Starting from 0, a probability of 0 or
                // 100 never replaces it, since ties keep the old value.
                maxProbability = getNearestNumber(50, probability, maxProbability);
                // Keeps the value nearest to either 0 or 100. For example, 90 beats 30.
                minProbability = getFewestBetweenExtremes(0, 100, probability, minProbability);
                // Keeps the value nearest to either 25 or 75.
                medProbability = getFewestBetweenExtremes(25, 75, probability, medProbability);
                // The finders compare with == against targets taken from these same float values,
                // so an exact match is possible.
                question.ProbabilityToTurnDownCards = probability;
            }
        }
    }

    /// <summary>
    /// Gets the nearest number between a other two.
    /// </summary>
    /// <returns>The nearest number.</returns>
    /// <param name="number">The number that i wanna compare with.</param>
    /// <param name="num1">Num1.</param>
    /// <param name="num2">Num2.</param>

    private float getNearestNumber(float number, float num1, float num2)
    {
        // Ties return num2, so the value already held wins.
        if (Math.Abs(number - num1) < Math.Abs(number - num2))
        {
            return num1;
        }
        return num2;
    }

    /// <summary>
    /// Gets the fewest between extremes.
    /// </summary>
    /// <returns>The fewest between extremes.</returns>
    /// <param name="extreme1">Extreme1.</param>
    /// <param name="extreme2">Extreme2.</param>
    /// <param name="num1">Num1.</param>
    /// <param name="num2">Num2.</param>
    private float getFewestBetweenExtremes(float extreme1, float extreme2, float num1, float num2)
    {
        // val1 and val2 are the candidates nearest each extreme, and the one closer to its own
        // extreme wins, with ties going to val2. Example with extremes 0 and 100, 30 vs 90: val1
        // is 30 at distance 30, val2 is 90 at distance 10, so 90 wins.
        float val1 = getNearestNumber(extreme1, num1, num2);
        float val2 = getNearestNumber(extreme2, num1, num2);

        if (Math.Abs(extreme1 - val1) < Math.Abs(extreme2 - val2))
        {
            return val1;
        }
        else
        {
            return val2;
        }

    }

    /// <summary>
    /// This function is a finder, we finder a question with the 50% of chance
    /// </summary>
    /// <param name="question">Question.</param>
    private bool FindBestQuestion(Question question)
    {
        QuestionAI aiQuestion = (QuestionAI)question;

        if (isFirstAndGenderQuestion(aiQuestion))
        {
            return false;
        }
        // Exact float match. When several questions share the value, List.Find returns the first
        // in list order.
        return !aiQuestion.QuestionHeld && aiQuestion.ProbabilityToTurnDownCards == maxProbability;
    }

    /// <summary>
    /// This function is a finder, we finder a question with the 25% - 75% of Chance
    /// </summary>
    /// <param name="question">Question.</param>
    private bool FindMedianQuestion(Question question)
    {
        QuestionAI aiQuestion = (QuestionAI)question;

        if (isFirstAndGenderQuestion(aiQuestion))
        {
            return false;
        }
        return !aiQuestion.QuestionHeld && aiQuestion.ProbabilityToTurnDownCards == medProbability;
    }

    /// <summary>
    /// This function is a finder, we finder a question with the 0% - 100%  of 
    /// chance to discard greater quantity of cards 
    /// </summary>
    /// <param name="question">Question.</param>
    private bool FindBadQuestion(Question question)
    {
        QuestionAI aiQuestion = (QuestionAI)question;

        if (isFirstAndGenderQuestion(aiQuestion))
        {
            return false;
        }
        return !aiQuestion.QuestionHeld && aiQuestion.ProbabilityToTurnDownCards == minProbability;
    }


    /// <summary>
    /// We just ignore the first question of gender
    /// </summary>
    /// <returns>The <see cref="AIPlayer"/> is first and gender question.</returns>
    /// <param name="questionAI">Question</param>
    private bool isFirstAndGenderQuestion(QuestionAI questionAI)
    {
        // True only until the first feature question is asked, which clears isFirstQuestion.
        return isFirstQuestion &&
          (questionAI.PhysicalFeature == PhysicalFeatures.GENDER_MAN ||
          questionAI.PhysicalFeature == PhysicalFeatures.GENDER_WOMAN);
    }

    /// <summary>
    /// Counts how much time that the current features appear in the board
    /// </summary>
    /// <returns>The characteristic.</returns>
    /// <param name="physicalFeature">Physical feature.</param>
    private int countCharacteristic(PhysicalFeatures physicalFeature)
    {
        int counter = 0;
        foreach (Card card in board.Cards)
        {
            // Only face-up cards count, matching the NumUpSideCards divisor.
            if (card.hasFeature(physicalFeature) && !card.IsDown)
            {
                counter++;
            }
        }
        return counter;
    }

    public override void askAQuestion()
    {

        System.Random random = new System.Random();
        List<Card> cardsUp = board.UpSideCards;

        ////
        /// if we are close of discover the cards, ask with this cards
        ///

        if (cardsUp.Count == 1)
        {
            questionAsked = lastQuestion = new QuestionName(cardsUp[0].Name, cardsUp[0].Name);
            InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
        }
        else if (cardsUp.Count == 2 && gameDificult == GameDificulty.ADVANCED)
        {
            // The two names are joined by a space. answerQuestion tests each hidden name with
            // Contains.
            questionAsked = lastQuestion = new QuestionName(cardsUp[0].Name + " " + cardsUp[1].Name, cardsUp[0].Name + " " + cardsUp[1].Name);
            InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
        }
        else if (cardsUp.Count == lastCards && random.NextDouble() >= 0.7)
        {
            if (gameDificult == GameDificulty.NORMAL)
            {
                int cardPosition = random.Next(0, cardsUp.Count);
                questionAsked = lastQuestion = new QuestionName(cardsUp[cardPosition].Name, cardsUp[cardPosition].Name);
                InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
            }
            else if (gameDificult == GameDificulty.ADVANCED)
            {
                int cardPosition1 = random.Next(0, cardsUp.Count);
                int cardPosition2 = random.Next(0, cardsUp.Count);

                while (cardPosition1 == cardPosition2)
                {
                    cardPosition2 = random.Next(0, cardsUp.Count);
                }

                questionAsked = lastQuestion = new QuestionName(cardsUp[cardPosition1].Name + " " + cardsUp[cardPosition2].Name, cardsUp[cardPosition1].Name + " " + cardsUp[cardPosition2].Name);
                InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
            }

        }

        /// If is far of discover the card, with he IA Nivel
        /// Here we deside the probabilities

        else
        {
            QuestionAI aiQuestion = null;
            // At 0–0, the bad question is chosen 40% of the time, the median 30% and the best 30%.
            if (myScore == 0 && opponentScore == 0)
            {
                double x = random.NextDouble();

                if (x < 0.40)
                {
                    aiQuestion = (QuestionAI)questions.Find(FindBadQuestion);
                }
                else if (x >= 0.40 && x < 0.70)
                {
                    aiQuestion = (QuestionAI)questions.Find(FindMedianQuestion);
                }
                else
                {
                    aiQuestion = (QuestionAI)questions.Find(FindBestQuestion);
                }
            }
            else if (myScore > opponentScore)
            {

                ///
                /// The settings here are to try choose a answear to help the opponent 

                aiQuestion = (QuestionAI)questions.Find(FindBadQuestion);
            }
            else if (opponentScore == myScore || (opponentScore == 1 && myScore == 0))
            {
                aiQuestion = (QuestionAI)questions.Find(FindMedianQuestion);
            }
            else if (opponentScore > myScore)
            {

                ///
                /// The settings here are to try choose a answear to help the player 

                aiQuestion = (QuestionAI)questions.Find(FindBestQuestion);
            }

            // No unasked question has the target share: the one nearest an extreme is taken, and
            // when every question was asked, names still up are guessed.
            if (aiQuestion == null)
            {
                aiQuestion = (QuestionAI)questions.Find(FindBadQuestion);
            }
            if (aiQuestion == null)
            {
                Card first = cardsUp[random.Next(0, cardsUp.Count)];
                string names = first.Name;
                if (gameDificult == GameDificulty.ADVANCED)
                {
                    names += " " + cardsUp.Find(card => card.Name != first.Name).Name;
                }
                questionAsked = lastQuestion = new QuestionName(names, names);
                InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
                return;
            }

            // From now on, gender questions are scored and can be chosen.
            isFirstQuestion = false;
            // Held questions are skipped by updateProbability and by all finders.
            aiQuestion.QuestionHeld = true;
            // analyseAnswer reads lastQuestion as a QuestionPhysicalFeature.
            lastQuestion = new QuestionPhysicalFeature(aiQuestion.QuestionId, aiQuestion.QuestionText, aiQuestion.PhysicalFeature);
            questionAsked = lastQuestion;
            InvokeEvent(PlayerEvent.ASKED_QUESTION, new object[] { this, questionAsked });
        }

    }

    /// <summary>
    /// This function is to the AI response a question 
    /// </summary>
    /// <param name="question">Question</param>
    public override void answerQuestion(Question question)
    {

        bool answer = false;
        // cards holds this player's hidden card or cards. Any other count or question type answers
        // false.
        if (cards.Count == 1)
        {
            if (question is QuestionName)
            {
                // Contains is a substring test, so the guess may list several names.
                answer = ((QuestionName)question).Name.Contains(cards[0].Name);
                // In NORMAL, a wrong guess scores for the AI and a right one for the opponent. In
                // other difficulties every single-card name guess scores the opponent.
                if (gameDificult == GameDificulty.NORMAL)
                {
                    if (!answer)
                    {
                        myScore++;
                    }
                    else
                    {
                        opponentScore++;
                    }
                }
                else
                {
                    opponentScore++;
                }
            }
            else if (question is QuestionPhysicalFeature)
            {
                answer = cards[0].hasFeature(((QuestionPhysicalFeature)question).PhysicalFeature);
            }


        }
        else if (cards.Count == 2)
        {
            if (question is QuestionName)
            {
                // Both hidden names must appear in the guess.
                answer = ((QuestionName)question).Name.Contains(cards[0].Name) && ((QuestionName)question).Name.Contains(cards[1].Name);
                if (!answer)
                {
                    myScore++;
                }
                else
                {
                    opponentScore++;
                }
            }
            else if (question is QuestionPhysicalFeature)
            {
                // Yes if either hidden card has the feature.
                answer = cards[0].hasFeature(((QuestionPhysicalFeature)question).PhysicalFeature) || cards[1].hasFeature(((QuestionPhysicalFeature)question).PhysicalFeature);
            }
        }

        answerSent = answer;
        InvokeEvent(PlayerEvent.ANSWERED_QUESTION, new object[] { this, answer });
    }


    /// <summary>
    /// Analyses the answer to that by case to case for the board
    /// </summary>
    /// <param name="answer">If set to <c>true</c> answer.</param>
    public override void analyseAnswer(bool answer)
    {
        Debug.LogWarning("[IAPlayer:AnalyseAnswer] -> lastQuestion -> " + lastQuestion.ToString() + "(QuestionPhysicalFeature)lastQuestion -> " + (lastQuestion as QuestionPhysicalFeature));
        if (answer)
        {
            // A yes removes cards without the feature only in NORMAL. In other difficulties a yes
            // flips nothing.
            if (gameDificult == GameDificulty.NORMAL && lastQuestion is QuestionPhysicalFeature)
            {
                board.flipDownWithOUTFeature(((QuestionPhysicalFeature)lastQuestion).PhysicalFeature);
            }

            if (lastQuestion is QuestionName)
            {
                myScore++;
            }

        }
        else
        {
            if (lastQuestion is QuestionName)
            {
                board.flipDownWithName(((QuestionName)lastQuestion).Name);
                opponentScore++;
            }
            else if (lastQuestion is QuestionPhysicalFeature)
            {
                // A no removes cards with the feature in every difficulty.
                board.flipDownWithFeature((int)((QuestionPhysicalFeature)lastQuestion).PhysicalFeature);

            }
        }

        lastQuestion = null;
        // Recomputes the targets on the new board for the next question.
        updateProbability();

    }

    public override PlayerState CurrentState
    {
        get
        {
            return base.CurrentState;
        }
        set
        {
            // The base setter runs first. Each state then schedules its action 2 seconds later
            // through a GameMechanics coroutine.
            base.CurrentState = value;
            switch (CurrentState)
            {
                case PlayerState.ASKING:

                    /// Each 2 Seconds, i do a question
                    GameMechanics.Instance.StartCoroutine(GameMechanics.Instance.waitAndExecute(2, askAfterTime));
                    break;

                case PlayerState.ANSWERING:
                    GameMechanics.Instance.StartCoroutine(GameMechanics.Instance.waitAndExecute(2, answerAfterTime));
                    break;

                case PlayerState.FLIPPING_CARDS:
                    
						GameMechanics.Instance.StartCoroutine (GameMechanics.Instance.waitAndExecute (2, flipAfterTime));
                    break;
            }
       }
    }

    // Function to call in couroutine
    public void answerAfterTime()
    {
        answerQuestion(questionReceived);
    }

    // Function to call in couroutine
    public void askAfterTime()
    {
        askAQuestion();
    }

    // Function to call in couroutine
    public void flipAfterTime()
    {
        Debug.LogError("[AIPLayer _> NUm Cards UP ]" + Board.NumUpSideCards);
        Debug.Log("[AIPLayer _> NUm Cards UP ]" + Board.NumUpSideCards);
        Debug.Log("AI STATE +" + currentState);
        // Passes how many cards are still face up.
        finishFlipping(Board.NumUpSideCards);
    }
}
