using System;
/// <summary>
/// Question name. 
/// The answer for this question are 1 or 2 names, it depends of GameDificulty
/// </summary>
[Serializable]
public class QuestionName : Question
{
    /// <summary>
    /// Holds one name or two joined by a space. Answers test it with Contains.
    /// </summary>
    private string name;

    /// <summary>
    /// Initializes a new instance of the <see cref="QuestionName"/> class.
    /// </summary>
    /// <param name="questionText">Set the Question</param>
    /// <param name="name">The name that is gonna has a asnwer.</param>
    public QuestionName(string questionText, string name)
        : base(0, questionText)
    {
        this.name = name;
    }


    /// <summary>
    /// Gets  the name that has a answer
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get
        {
            return name;
        }
    }

    public override string ToString()
    {
        return string.Format("[QuestionName: questionText={0}, Name={1}]", QuestionText, Name);
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <returns><c>true</c>, if both instances calls are equals, <c>false</c> otherwise.</returns>
    /// <param name="q1">Instance calls of the question name.</param>
    /// <param name="q2">Instance calls of the question name.</param>
    public static bool operator ==(QuestionName q1, QuestionName q2)
    {
        // The same reference, including both null, counts as equal. The (object) casts below avoid
        // calling this operator recursively. Only QuestionText and Name are compared. The operator
        // is chosen by compile-time type, so two QuestionName values held as Question do not use
        // it.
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
            return q1.QuestionText == q2.QuestionText && q1.Name == q2.Name;
        }
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <returns><c>true</c>, if  both instances calls are  not equals, <c>false</c> otherwise.</returns>
    /// <param name="q1">Instance calls of the question name.</param>
    /// <param name="q2">Instance calls of the question name.</param>
    public static bool operator !=(QuestionName q1, QuestionName q2)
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
            return !(q1.QuestionText == q2.QuestionText && q1.Name == q2.Name);
        }
    }
}
