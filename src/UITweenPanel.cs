using UnityEngine;

/// <summary>
/// A question-category panel: its button sends tweenForward to open it and tweenBackward to close
/// it. When it has closed, HUDController hides the panel's questions.
/// </summary>
public class UITweenPanel : MonoBehaviour
{
	private UITweener[] tweens;

	private bool goingBackward;

	void Awake()
	{
		tweens = GetComponentsInChildren<UITweener>();

		foreach (UITweener tween in tweens)
		{
			tween.onFinished += OnTweenFinished;
		}
	}

	void tweenForward()
	{
		goingBackward = false;
		foreach (UITweener tween in tweens)
		{
			tween.Play(true);
		}
	}

	void tweenBackward()
	{
		goingBackward = true;
		foreach (UITweener tween in tweens)
		{
			tween.Play(false);
		}
	}

	void OnTweenFinished(UITweener tween)
	{
		if (goingBackward)
		{
			HUDController.Instance.hideQuestions(gameObject);
		}
	}
}
