/*
 * Holds a question's numeric ID, text and a settable held flag; equality operators compare
 * questions by text alone.
 */
using System;
[Serializable]
public class Question {
	
	private string questionText;
	private bool questionHeld;
	private int id;
	
	public Question(int questionId, string questionText) {
		//Put together the question
		this.id = questionId;
		this.questionText = questionText;
		// A new question always starts not held.
		this.questionHeld = false;
	}
	
	public int QuestionId {
		get {
			return this.id;
		}
	}
	
	public string QuestionText {
		get {
			return this.questionText;
		}
	}
	
	public bool QuestionHeld {
		get {
			return this.questionHeld;
		}
		set {
			this.questionHeld = value;
		}
	}
	
	public override string ToString() {
		return string.Format ("[Question - > ID: {0}, Text: {1}]",
			this.QuestionId,
			this.QuestionText);
	}
	
	public static bool operator ==(Question q1, Question q2) {
		
		if (object.ReferenceEquals (q1, q2)) {
			return true;
		}
		
		// The object casts keep these null checks from calling this operator again.
		if (((object)q1 == null) || ((object)q2 == null)) {
			return false;
		}
		
		// ID and held state are ignored, so questions 1 and 2 with equal text compare equal.
		return q1.QuestionText == q2.QuestionText;
		
	}
	
	public static bool operator !=(Question q1, Question q2) {
		return !(q1 == q2);
	}
}
