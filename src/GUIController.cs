/*
 * Shows one GUIScreen child at a time and re-sizes every screen when the window size changes.
 * Awake records the size and initialises the screens, and Update compares the size each frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIController : MonoBehaviour {

	private static GUIController instance;
	/// <summary>
	/// Looks up the first GUIController in the scene on first use and caches it.
	/// </summary>
	public static GUIController Instance
	{
		get
		{
			if (!instance)
			{
				instance = (GUIController)FindObjectOfType(typeof(GUIController));
			}
			return instance;
		}
	}
	
	private GUIScreen CurrentScreen;
	private GUIScreen[] Screens;

	private Vector2 OldScreen;

	public GUIScreen GetCurrentScreen()
	{
		return CurrentScreen;
	}

	/// <summary>
	/// Stops the current screen, refreshes the list, then starts the screen whose Name matches. A
	/// missing name logs from FindScreen and from here and leaves no current screen.
	/// </summary>
	public void RenderScreen(string ScreenName)
	{
		if (CurrentScreen)
		{
			CurrentScreen.Render(false);
		}

		UpdateScreenList();
		CurrentScreen = FindScreen(ScreenName);

		if (CurrentScreen)
		{
			CurrentScreen.Render(true);
		}
		else
		{
			Debug.LogError("[GUIController] -> Screen Name: " + ScreenName + " not found !");
		}
	}
	public GUIScreen FindScreen(string ScreenName)
	{
		foreach (GUIScreen Screen in Screens) 
		{
			if (ScreenName == Screen.Name)
				return Screen;
		}
		
		Debug.LogError("[GUIController] => Screen Name " + ScreenName + " can not be found.");
		return null;
	}
	public GUIScreen[] GetScreens()
	{
		return Screens;
	}


	private void Init()
	{
		UpdateScreenList();
		foreach (GUIScreen Screen in Screens) 
		{
			Screen.Init();
		}
	}	

	private void UpdateScreenList()
	{
		// GetComponentsInChildren without arguments skips inactive objects, so such screens cannot
		// be found or rendered.
		Screens = GetComponentsInChildren<GUIScreen>();
	}




	private void Awake()
	{
		OldScreen = new Vector2(Screen.width, Screen.height);
		Init();
	}
	private void Update()
	{
		if (OldScreen.x != Screen.width || OldScreen.y != Screen.height)
		{
			OnScreenResize();
			OldScreen = new Vector2(Screen.width, Screen.height);
		}
	}


	/// <summary>
	/// In the editor, each OnGUI call re-initialises all screens, which picks up hierarchy changes.
	/// </summary>
	private void OnGUI()
	{
		if (Application.isEditor)
		{
			Init();
		  	UpdateScreenList();
		}
	}
	private void OnScreenResize()
	{
		foreach (GUIScreen Screen in Screens) 
		{
			Screen.UpdateSize();
		}
	}
}
