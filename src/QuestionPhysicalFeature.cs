using System;

/// <summary>
/// Question physical feature.
/// When we choose a physical feature, like EYE_BLUE, all of the cards that haves this
/// feature is discarded
/// </summary>
[Serializable]
public class QuestionPhysicalFeature : Question
{
    private PhysicalFeatures physicalFeature;
    private int physicalFeatureInteger;

    /// <summary>
    /// Initializes a new instance of the <see cref="QuestionPhysicalFeature"/> class.
    /// </summary>
    /// <param name="questionID">Question ID.</param>
    /// <param name="questionText">Question text.</param>
    /// <param name="physicalFeature">Physical feature.</param>
    public QuestionPhysicalFeature(int questionID, string questionText, PhysicalFeatures physicalFeature)
        : base(questionID, questionText)
    {
        this.physicalFeature = physicalFeature;
        this.physicalFeatureInteger = (int)physicalFeature;
    }

    /// <summary>
    /// Gets the physical feature.
    /// </summary>
    /// <value>The physical feature.</value>
    public PhysicalFeatures PhysicalFeature
    {
        get
        {
            return physicalFeature;
        }

    }

    public override string ToString()
    {
        // Shows the feature both as an enum name and as its integer value.
        return string.Format("[QuestionPhysicalFeature: questionID={0}, questionText={1}, PhysicalFeature={2}, PhysicalFeatureInteger={3}]", QuestionId, QuestionText, PhysicalFeature, ((int)PhysicalFeature).ToString());
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <returns><c>true</c>, if both instances calls are equals, <c>false</c> otherwise.</returns>
    /// <param name="q1">Instance calls of question physical feature.</param>
    /// <param name="q2">Instance calls of question physical feature.</param>
    public static bool operator ==(QuestionPhysicalFeature q1, QuestionPhysicalFeature q2)
    {
        // The same reference, including both null, counts as equal, and the (object) casts avoid
        // recursion. QuestionId is ignored, so the same text and feature are equal even with
        // different IDs. QuestionAI inherits this, so probability is ignored too. The operator is
        // picked by compile-time type only.
        if (ReferenceEquals(q1, q2))
        {
            return true;
        }
        else if ((object)q1 == null || (object)q2 == null)
        {
            return false;
        }
        else
        {
            return q1.QuestionText == q2.QuestionText && q1.PhysicalFeature == q2.PhysicalFeature;
        }
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <returns><c>true</c>, if  both instances calls are  not equals, <c>false</c> otherwise.</returns>
    /// <param name="q1">Q1.</param>
    /// <param name="q2">Q2.</param>
    public static bool operator !=(QuestionPhysicalFeature q1, QuestionPhysicalFeature q2)
    {
        // Mirrors ==, so the two operators must be kept in step.
        if (ReferenceEquals(q1, q2))
        {
            return false;
        }
        else if ((object)q1 == null || (object)q2 == null)
        {
            return true;
        }
        else
        {
            return !(q1.QuestionText == q2.QuestionText && q1.PhysicalFeature == q2.PhysicalFeature);
        }
    }
}
