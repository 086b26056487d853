using UnityEngine;

public class TweenController : MonoBehaviour
{
	public UITweener[] UITweeners;

	public UIButtonMessage[] InterationObjects;

	public bool WaitingShow;
	public bool WaitingHide;

	public enum UIState
	{
		Revealed,
		Revealing,
		Hiding,
		Hid
	}
	public UIState State = UIState.Hiding;

	public bool IsInitialized;

	public int CurrentShowCount;
	public int CurrentHideCount;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable()
	{
		if(!IsInitialized)
		{
			Initialize();
		}
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	void Initialize()
	{
		if(!IsInitialized)
		{
			IsInitialized = true;

			State = UIState.Revealed;
			
			// An empty inspector array falls back to every UITweener in the children.
			if(UITweeners.Length == 0)
			{
				UITweeners = GetComponentsInChildren<UITweener>();
			}
			
			foreach(UITweener tweener in UITweeners)
			{
				// Subscribing happens once, guarded by IsInitialized, so each finish is counted
				// once per tweener.
				tweener.onFinished += OnFinishTween;
			}
			
			// Buttons are always collected from children, replacing any inspector value.
			InterationObjects = GetComponentsInChildren<UIButtonMessage>();
			
			ToggleInteractionObjects(true);
		}
	}

	/// <summary>
	/// Show this instance.
	/// </summary>
	public void Show()
	{
		if(State == UIState.Hid || State == UIState.Hiding)
		{
			gameObject.SetActive(true);
			
			if(!IsInitialized)
			{
				Initialize();
			}
			
			State = UIState.Revealing;
			
			WaitingShow = true;

			// A hide still playing is given up, or its count would end this show.
			WaitingHide = false;
			CurrentHideCount = 0;
			
			foreach(var tweener in UITweeners)
			{
				// True plays the tweens forward to show; Hide plays them in reverse.
				tweener.Play(true);
			}
			
			ToggleInteractionObjects(false);
		}
	}

	/// <summary>
	/// Hide this instance.
	/// </summary>
	public void Hide()
	{
		if(State == UIState.Revealed || State == UIState.Revealing)
		{
			State = UIState.Hiding;
			
			WaitingHide = true;
			
			foreach(var tweener in UITweeners)
			{
				tweener.Play(false);
			}
			
			ToggleInteractionObjects(false);
		}
	}

	/// <summary>
	/// Toggle the specified value.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void Toggle(bool value)
	{
		if(value)	{	Show();		}
		else		{	Hide();		}
	}

	/// <summary>
	/// Raises the Tween event.
	/// </summary>
	/// <param name="tweener">Tweener.</param>
	void OnFinishTween(UITweener tweener)
	{
		if(WaitingShow)
		{
			CurrentShowCount++;
			
			// The panel counts as revealed only after every tweener has reported, so three
			// tweeners need three finish callbacks before buttons come back.
			if(CurrentShowCount == UITweeners.Length)
			{
				CurrentShowCount = 0;
				
				State = UIState.Revealed;
				
				WaitingShow = false;
				
				gameObject.SetActive(true);
				
				ToggleInteractionObjects(true);
			}
		}
		
		if(WaitingHide)
		{
			CurrentHideCount++;
			
			if(CurrentHideCount == UITweeners.Length)
			{
				CurrentHideCount = 0;
				
				State = UIState.Hid;
				
				WaitingHide = false;
				
				// The panel switches off only after the last hide tween ends, so the fade-out
				// stays visible.
				gameObject.SetActive(false);
				
				ToggleInteractionObjects(false);
			}
		}
	}

	/// <summary>
	/// Toggles the interaction objects.
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	private void ToggleInteractionObjects(bool value)
	{
		foreach(var interactionObject in InterationObjects)
		{
			interactionObject.enabled = value;
		}
	}
	
}
