/*
 * Builds a tree of GUI elements from the transform hierarchy. Each element is sized in percent of
 * its parent and placed on screen by adding offsets up to the GUIScreen root. Init caches the
 * parent and screen, loads styles from the screen's skin, lists direct children by Name,
 * initialises them, and then sizes itself. Each frame Update raises hover events from mouse or
 * touches and re-sizes when Size changes. Draw applies inherited alpha and rotation around OnDraw,
 * which subclasses override along with OnInit, OnUpdate and OnUpdateSize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class FlexGUI : MonoBehaviour {

	public string Name;
	public int Depth;

	public bool Active;

	public GUICenter Center;
	/// <summary>
	/// Position and size in percent of RelativeSize, which is the parent's TrueSize width and
	/// height. x and y place the anchor point chosen by Center.
	/// </summary>
	public Rect Size; 
	/// <summary>
	/// Update compares this copy with Size each frame, so an edit to Size triggers UpdateSize.
	/// </summary>
	private Rect OldSize;
	/// <summary>
	/// Pixel rect relative to the parent's TrueSize origin, computed by FlexRect.
	/// </summary>
	public Rect TrueSize;
	/// <summary>
	/// Absolute pixel rect in GUI space, with y growing downward, used for hover hit tests.
	/// </summary>
	public Rect RealSize;
	protected Vector2 RelativeSize;
	public float Angle;

	public bool KeepAspectRatio;
	public Vector2 Aspect;

	public float Alpha = 1.0f;
	/// <summary>
	/// Alpha multiplied by the RealAlpha of the parent, recomputed in Draw.
	/// </summary>
	protected float RealAlpha;

	public bool isHover;

	/// <summary>
	/// True only when at least one named style was found in the screen's skin. GetStyle refuses to
	/// answer otherwise.
	/// </summary>
	[NonSerialized]	public bool UseStyle;
	/// <summary>
	/// One style name or a comma-separated list. Names are trimmed before lookup.
	/// </summary>
	public string StylesName;
	protected List<GUIStyle> _Styles = new List<GUIStyle>();
	
	protected FlexGUI Parent;
	private GUIScreen _MyScreen;
	
	/// <summary>
	/// Direct children keyed by their Name, rebuilt by UpdateElementsList.
	/// </summary>
	protected Dictionary<string, FlexGUI> Elements	= new Dictionary<string, FlexGUI>();

	//EVENTS
	public System.Action OnEnter;
	public System.Action OnExit;
	public System.Action OnStay;
	public System.Action OnRender;
	public System.Action OnRenderStop;
	//

	private void Awake()
	{
		OldSize = Size;
	}

	/// <summary>
	/// _MyScreen is found first because UpdateStyle reads it. The screen lookup walks Parent
	/// fields, so a parent needs its own Parent set first. Children run Init before this
	/// UpdateSize, so its pass over the children re-sizes them against this element's new TrueSize.
	/// </summary>
	public void Init()
	{
		Parent = transform.parent.GetComponent<FlexGUI>();
		_MyScreen = GetMyScreen(this);
		UpdateStyle();
		UpdateElementsList();
		InitChilds();
		UpdateSize();
		OnInit();
	}

	private void InitChilds()
	{
		foreach (KeyValuePair<string, FlexGUI> GUIElement in Elements) 
		{
			GUIElement.Value.Init();
		}
	}

	/// <summary>
	/// Sets Active, which Draw checks, and raises OnRender or OnRenderStop. The callback runs even
	/// when the mode is unchanged.
	/// </summary>
	public void Render(bool mode)
	{
		Active = mode;

		if(mode)
		{
			if(OnRender != null)
				OnRender();
		}
		else
		{
			if(OnRenderStop != null)
				OnRenderStop();
		}
	}

	private void Update()
	{
		// Hover tracking runs only while at least one handler is set, so isHover is not updated
		// while none are.
		if(OnEnter != null || OnExit != null || OnStay != null)
		{
			//PC
			if (SystemInfo.deviceType == DeviceType.Desktop)
			{
				// Input.mousePosition counts y from the bottom of the screen, so the rect is
				// flipped into that space first.
				if (SizeYInvert().Contains(Input.mousePosition))
				{
					if (!isHover)
					{
						isHover = true;
						if(OnEnter != null)
							OnEnter();
					}
				}
				else
				{
					if (isHover)
					{
						isHover = false;
						if(OnExit != null)
							OnExit();
					}
				}
			}

			//Handheld
			if (SystemInfo.deviceType == DeviceType.Handheld)
			{
				// Check counts the touches inside the rect. Any one of them counts as hovering.
				int Check = 0;
				for (int i = 0; i < Input.touchCount; i++)
				{
					Rect Free = SizeYInvert();
					if (Free.Contains(Input.GetTouch(i).position))
					{
						Check++;
					}
				}

				if (Check > 0)
				{
					if (!isHover)
					{
						isHover = true;
						if(OnEnter != null)
							OnEnter();
					}
				}
				else
				{
					if (isHover)
					{
						isHover = false;
						if(OnExit != null)
							OnExit();
					}
				}
			}

			// OnStay fires every frame while hovered, including the frame in which OnEnter fired.
			if (isHover)
				if(OnStay != null)
					OnStay();
		}

		if (OldSize != Size)
		{
			OldSize = Size;
			UpdateSize();
		}
		OnUpdate();
	}

	/// <summary>
	/// OnUpdateSize fills TrueSize and the children's sizes first. RealSize then comes from the
	/// chain of TrueSize offsets, not from the parent's RealSize.
	/// </summary>
	public virtual void UpdateSize()
	{
		OnUpdateSize();
		if (isScreen())
			RealSize = TrueSize;
		else
			RealSize = GetMyRealSize(Parent, TrueSize);
	}
	public void UpdateSizeChilds()
	{
		foreach (KeyValuePair<string, FlexGUI> GUIElement in Elements) 
		{
			GUIElement.Value.UpdateSize();
		}
	}

	public void Draw()
	{
		if (Application.isEditor)
		{
			UpdateElementsList();
		}
		
		// Uses the RealAlpha the parent last computed. Example: a parent at 0.5 and own Alpha 0.5
		// give 0.25.
		if (Parent)
			RealAlpha = Parent.RealAlpha * Alpha;
		else
			RealAlpha = Alpha;

		// GUI.color is set even when the element is inactive.
		GUI.color = new Color(1.0f, 1.0f, 1.0f, RealAlpha);

		if (Active)
		{
			// After OnDraw the rotation is undone around the same pivot, so later GUI calls are
			// not rotated.
			if (Angle != 0)
				GUIUtility.RotateAroundPivot(Angle, GetCenterPosition());

			OnDraw();
			
			if (Angle != 0)
				GUIUtility.RotateAroundPivot(-Angle, GetCenterPosition());
		}
	}

	/// <summary>
	/// Size.x and Size.y as percent of RelativeSize, in parent coordinates. With RelativeSize (800,
	/// 600) and both at 50, the result is (400, 300).
	/// </summary>
	public Vector2 GetCenterPosition()
	{
		Vector2 _C;
		_C.x = RelativeSize.x * Size.x / 100.0f;
		_C.y = RelativeSize.y * Size.y / 100.0f;
		return _C;
	}

	public virtual void OnInit()
	{

	}
	public virtual void OnDraw()
	{
		
	}
	public virtual void OnUpdate()
	{
		
	}
	/// <summary>
	/// With no parent, RelativeSize keeps its earlier value. Children are sized last because they
	/// read this TrueSize.
	/// </summary>
	public virtual void OnUpdateSize()
	{
		if (Parent)
			RelativeSize = new Vector2(Parent.TrueSize.width, Parent.TrueSize.height);

		if (KeepAspectRatio)
			TrueSize = FlexRect.AspectCalc(RelativeSize, Size, Center, Aspect);
		else
			TrueSize = FlexRect.Calc(RelativeSize, Size, Center);

		UpdateSizeChilds();
	}

	/// <summary>
	/// Example: with Screen.height 768 and a RealSize of y 100 and height 50, y becomes 618, the
	/// bottom edge measured from the screen bottom.
	/// </summary>
	public Rect SizeYInvert()
	{
		Rect _s;
		_s = new Rect();
		_s = RealSize;
		_s.y = Screen.height - (_s.y) - _s.height;

		return _s;
	}





	/// <summary>
	/// Example: "Button, Label" looks up both names and keeps those found in list order, so
	/// GetStyle(0) is the first found. No hits, an empty name or a missing skin leave UseStyle
	/// false and the list empty.
	/// </summary>
	public void UpdateStyle()
	{
		_Styles.Clear();


		GUIScreen MyScreen = GetMyScreen();
	
		if (MyScreen.Skin != null)
		{
			if (StylesName.Contains(","))
			{
				UseStyle = false;

				string[] StylesArray = StylesName.Split(',');

				foreach (string sName in StylesArray)
				{
					if (MyScreen.Skin.FindStyle(sName.Trim()) != null)
					{
						_Styles.Add(MyScreen.Skin.FindStyle(sName.Trim()));
						UseStyle = true;
					}
				}

			}
			else
			{
				if (StylesName != string.Empty)
				{
					if (MyScreen.Skin.FindStyle(StylesName.Trim()) != null)
					{
						_Styles.Add(MyScreen.Skin.FindStyle(StylesName.Trim()));
						UseStyle = true;
					}
					else
					{
						UseStyle = false;
					}
				}
				else
				{
					UseStyle = false;
				}
			}
		}
		else
		{
			UseStyle = false;
		}
	}
	/// <summary>
	/// Returns null for an index past the found styles. When the element has no style, it also logs
	/// an error.
	/// </summary>
	public GUIStyle GetStyle(int index)
	{
		if (UseStyle)
		{
			if (index < _Styles.Count)
			{
				return _Styles[index];
			}
			else
			{
				return null;
			}
		}
		else
		{
			Debug.LogError("Element " + Name + " dont use style.");
			return null;
		}
	}


	/// <summary>
	/// Returns a new list sorted by ascending Depth. List.Sort is not stable, so equal depths may
	/// come in any order.
	/// </summary>
	public List<FlexGUI> GetElements()
	{
		List<FlexGUI> GUIElementList = new List<FlexGUI>();

		//Get List
		foreach (KeyValuePair<string, FlexGUI> GUIElement in Elements) 
		{
			GUIElementList.Add(GUIElement.Value);
		}

		//Order By Depth
		GUIElementList.Sort(
			delegate(FlexGUI GUI1, FlexGUI GUI2) 
			{
				return GUI1.Depth.CompareTo(GUI2.Depth);
			}
		);

		return GUIElementList;
	}
	/// <summary>
	/// Linear search on each child's Name field rather than a dictionary key lookup.
	/// </summary>
	public bool ElementExist(string ElementName)
	{
		foreach (KeyValuePair<string, FlexGUI> GUIElement in Elements) 
		{
			if (ElementName == GUIElement.Value.Name)
				return true;
		}

		return false;
	}
	public FlexGUI FindElement(string ElementName)
	{
		foreach (KeyValuePair<string, FlexGUI> GUIElement in Elements) 
		{
			if (ElementName == GUIElement.Value.Name)
				return GUIElement.Value;
		}

		return null;
	}


	/// <summary>
	/// Each direct child is read as a FlexGUI. When two children share a Name, the first keeps the
	/// slot and each later one is logged and left out.
	/// </summary>
	public void UpdateElementsList()
	{
		Elements.Clear();
		for (int i = 0; i < transform.GetChildCount(); i++)
		{
			FlexGUI GUIElement = transform.GetChild(i).GetComponent<FlexGUI>();
			if (Elements.ContainsKey(GUIElement.Name))
			{
				Debug.LogError("Element " + Name + " already has a child named " + GUIElement.Name);
			}
			else
			{
				Elements.Add(GUIElement.Name, GUIElement);
			}
			
		}
	}
	
	public bool isScreen()
	{
		if (GetComponent<GUIScreen>() != null)
			return true;

		return false;
	}
	public GUIScreen GetMyScreen()
	{
		return _MyScreen;
	}
	/// <summary>
	/// Walks up Parent until it reaches an element with a GUIScreen. The warning names this
	/// element, not the one where the chain ended.
	/// </summary>
	private GUIScreen GetMyScreen(FlexGUI element)
	{
		if (element.isScreen())
		{
			return element.GetComponent<GUIScreen>();
		}
		else
		{
			if (element.Parent == null)
			{
				Debug.LogWarning("Element " + Name + " has no parent");
				return null;
			}
			else
			{
				return GetMyScreen(element.Parent);
			}
		}
	}
	/// <summary>
	/// Adds each element's TrueSize origin while walking up, the screen's included. Example: a
	/// screen at (0, 0), a parent with TrueSize.x 100 and a child with TrueSize.x 10 give
	/// RealSize.x 110.
	/// </summary>
	private Rect GetMyRealSize(FlexGUI element, Rect size)
	{
		if (element.isScreen())
		{
			return new Rect(
				size.x + element.TrueSize.x,
				size.y + element.TrueSize.y,
				size.width,
				size.height);
		}
		else
		{
			if (element.Parent == null)
			{
				Debug.LogWarning("Element " + Name + " has no parent");
				return new Rect(element.TrueSize.x, element.TrueSize.y, element.TrueSize.width, element.TrueSize.height);
			}
			else
			{
				return GetMyRealSize(element.Parent, new Rect(
					size.x + element.TrueSize.x,
					size.y + element.TrueSize.y,
					size.width,
					size.height));
			}
		}
	}
	

	public FlexGUI CreateElement(Transform Element)
	{
		FlexGUI _FlexGUI = Element.GetComponent<FlexGUI>();
		
		if (_FlexGUI != null)
		{
			// The copy goes under this transform. Init then rebuilds the child list and
			// initialises every child, the new one included.
			Transform _tg = Instantiate(Element, Vector3.zero, Quaternion.identity) as Transform;
			_tg.parent = transform;
			
			transform.GetComponent<FlexGUI>().Init();
			return _tg.GetComponent<FlexGUI>();
		}
		else
		{
			Debug.LogWarning("[FlexGUI] => " + Name + ": Could not create a new element, because the new element has no component of type FlexGUI.");
			return null;
		}
	}
	
	/// <summary>
	/// An unknown name does nothing and logs nothing. The warning appears only when there are no
	/// children.
	/// </summary>
	public void RemoveElement(string ElementName)
	{
		if (Elements.Count > 0)
		{
			if (Elements.ContainsKey(ElementName))
			{
				// Destroy waits for the end of the frame, so the child leaves the transform now, or
				// Init would list it again.
				Elements[ElementName].transform.parent = null;
				Destroy(Elements[ElementName].gameObject);
				Elements.Remove(ElementName);
				transform.GetComponent<FlexGUI>().Init();
			}			
		}
		else
		{
			Debug.LogWarning("[FlexGUI] => " + Name + ": Nothing to remove.");
		}
	}
	public void RemoveAllElements()
	{
		if (Elements.Count > 0)
		{
			// The keys are copied first because removing from a Dictionary while enumerating it
			// throws. The children stay under this transform until Destroy runs at frame end, and
			// Init is not re-run.
			List<string> Keys = new List<string>(Elements.Keys);
			foreach (string ElementKey in Keys)
			{
				Destroy(Elements[ElementKey].gameObject);
				Elements.Remove(ElementKey);
			}
		}
		else
		{
			Debug.LogWarning("[FlexGUI] => Cant remove all elements. Nothing to remove.");
		}
	}
	
}
