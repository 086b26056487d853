/// <summary>
/// A physical-feature question extended with a percentage that the computer player sets while the
/// question is unasked: the share of face-up cards having the feature, from 0 to 100. Its pickers
/// match this value by exact equality, so it must be stored exactly as computed.
/// </summary>
public class QuestionAI : QuestionPhysicalFeature
{
    private float probabilityToTurnDownCards;

    public  QuestionAI(int questionID, string questionText, PhysicalFeatures physicalFeature)
        : base(questionID, questionText, physicalFeature) 
    {
        
        this.probabilityToTurnDownCards = 0;
    }

    /// <summary>
    /// Gets or sets the probability to turn down cards.
    /// </summary>
    /// <value>The probability to turn down cards.</value>
    public float ProbabilityToTurnDownCards
    {
        get
        {
            return probabilityToTurnDownCards;
        }


        set
        {
            probabilityToTurnDownCards = value;
        }
    }


    public override string ToString()
    {
        // Also prints the feature's enum number beside its name.
        return string.Format("[QuestionAI: questionID={0}, questionText={1}, PhysicalFeature={2}, ProbabilityToTurnDownCards={3}, PhysicalFeatureInteger={4}]", 
                             QuestionId, QuestionText, PhysicalFeature, ProbabilityToTurnDownCards, ((int)PhysicalFeature).ToString());
    }
}
