// Stand-in for the NGUI widget plug-in: widgets hold what the scripts set; tweens play over the
// frames; buttons send their message when clicked. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
}

public class UIPanel : MonoBehaviour { }

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = string.Empty;
		public Rect outer;
	}

	public List<Sprite> spriteList = new List<Sprite>();
	public Material spriteMaterial;

	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

	public Sprite GetSprite(string name) { return spriteList.FirstOrDefault(s => s.name == name); }
}

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIImageButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
}

/// <summary>Clicking flips it; a change sends functionName with the new value to eventReceiver.</summary>
public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set
		{
			if (mChecked == value) return;
			mChecked = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnClick() { if (enabled) isChecked = !isChecked; }
}

/// <summary>Lays its active children out in one column.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 50f;
	public bool repositionNow;

	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(0f, -cellHeight * i++, child.localPosition.z);
	}
}

public class UIScrollBar : MonoBehaviour
{
	float mValue;
	public float scrollValue { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

/// <summary>Keeps the last maxEntries lines.</summary>
public class UITextList : MonoBehaviour
{
	public int maxEntries = 50;
	public List<string> lines = new List<string>();

	public void Add(string text)
	{
		lines.Add(text);
		if (lines.Count > maxEntries) lines.RemoveAt(0);
	}
}

/// <summary>Plays forward or back for its duration over the following frames, then calls onFinished.</summary>
public class UITweener : MonoBehaviour
{
	public delegate void OnFinished(UITweener tween);

	public float duration = 0.25f;
	public OnFinished onFinished;
	float mFactor, mDirection;

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	void Update()
	{
		if (mDirection == 0f) return;
		mFactor = Mathf.Clamp01(mFactor + mDirection * (duration > 0f ? Time.deltaTime / duration : 1f));
		if ((mDirection > 0f && mFactor >= 1f) || (mDirection < 0f && mFactor <= 0f))
		{
			mDirection = 0f;
			if (onFinished != null) onFinished(this);
		}
	}
}

/// <summary>On a click, sends functionName with its own game object to target (itself when none).</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		(target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	/// <summary>Both ends included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}
}
