/*
 * Converts percent-based layout into pixel rects inside a parent of size RelativeSize. Both
 * methods treat Size.width and Size.height as percentages, pick an anchor offset from Center, and
 * put that anchor at Size.x and Size.y percent. AspectCalc first shrinks one side so the rect
 * matches Aspect.
 */
using UnityEngine;

public class FlexRect {
	
	/// <summary>
	/// Example: RelativeSize (800, 600), Size (50, 50, 20, 10) and MiddleCenter give width 160,
	/// height 60 and an anchor offset of (80, 30), so x is 320 and y is 270. A Center value matched
	/// by no case leaves the offset at zero, the same as UpperLeft.
	/// </summary>
	public static Rect Calc(Vector2 RelativeSize, Rect Size, GUICenter Center)
	{
		Vector2 RectCenter = new Vector2();
		Rect NewRect = new Rect();
		NewRect.width = (Size.width / 100.0f) * RelativeSize.x;
		NewRect.height = (Size.height / 100.0f) * RelativeSize.y;
		
		switch (Center)
		{
		case GUICenter.MiddleCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.LowerLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = NewRect.height;
			break;
		case GUICenter.UpperLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.LowerRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = NewRect.height;
			break;
		case GUICenter.UpperRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.UpperCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.MiddleLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.MiddleRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.LowerCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = NewRect.height;
			break;
		}
		
		NewRect.x = (RelativeSize.x * Size.x / 100.0f) - RectCenter.x;
		NewRect.y = (RelativeSize.y * Size.y / 100.0f) - RectCenter.y;

		return NewRect;
	}

	public static Rect AspectCalc(Vector2 RelativeSize, Rect Size, GUICenter Center, Vector2 Aspect)
	{
		Vector2 RectCenter = new Vector2();
		Rect NewRect = new Rect();
		NewRect.width = (Size.width / 100.0f) * RelativeSize.x;
		NewRect.height = (Size.height / 100.0f) * RelativeSize.y;


		//Ajust Aspect
		float _Percent = 0.0f;
		// The rect shrinks to fit inside the percent box. With Aspect (16, 9) and a 320 by 240
		// box, 240 × 1.78 exceeds 320, so height becomes 320 / 1.78 = 180. The subtraction works
		// out to width / _Percent.
		if (Aspect.x > Aspect.y)
		{
			_Percent = Aspect.x / (Aspect.y * 1.0f);

			if (NewRect.height * _Percent > NewRect.width)
			{
				NewRect.height = NewRect.height - (((NewRect.height * _Percent) - NewRect.width) / _Percent);
			}
			else
			{
				NewRect.width = NewRect.height * _Percent;
			}
		}
		else
		{
			// Here _Percent is height over width. Equal Aspect components land here with _Percent
			// 1, which gives a square that fits the box.
			_Percent = Aspect.y / (Aspect.x * 1.0f);

			if (NewRect.width * _Percent > NewRect.height)
			{
				NewRect.width = NewRect.width - (((NewRect.width * _Percent) - NewRect.height) / _Percent);
			}
			else
			{
				NewRect.height = NewRect.width * _Percent;
			}
		}

		// Same anchor cases as Calc, applied to the adjusted width and height.
		switch (Center)
		{
		case GUICenter.MiddleCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.LowerLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = NewRect.height;
			break;
		case GUICenter.UpperLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.LowerRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = NewRect.height;
			break;
		case GUICenter.UpperRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.UpperCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = 0.0f;
			break;
		case GUICenter.MiddleLeft:
			RectCenter.x = 0.0f;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.MiddleRight:
			RectCenter.x = NewRect.width;
			RectCenter.y = NewRect.height / 2.0f;
			break;
		case GUICenter.LowerCenter:
			RectCenter.x = NewRect.width / 2.0f;
			RectCenter.y = NewRect.height;
			break;
		}
		
		NewRect.x = (RelativeSize.x * Size.x / 100.0f) - RectCenter.x;
		NewRect.y = (RelativeSize.y * Size.y / 100.0f) - RectCenter.y;

		return NewRect;
	}
}
