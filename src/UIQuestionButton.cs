/*
 * Attaches an integer questionID to a button object and has no behavior of its own.
 */
using UnityEngine;

public class UIQuestionButton : MonoBehaviour
{
	public int questionID;
}
