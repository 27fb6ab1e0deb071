using UnityEngine;

[System.Serializable]
public class FloatingRect
{
	/// <summary>
	/// The Rect this instance keeps track of.
	/// GetRect() returns a rect based on screen coordinates
	/// </summary>
	public Rect rect = new Rect(0,0,50,50);
	public bool fillWidth = false;
	public bool fillHeight = false;
	public bool centerHorizontal = false;
	public bool centerVertical = false;
	public bool usePercents = false;
	public bool scaleToFit = false;
	public bool ignoreGUIScale = false;
	public bool ignoreGUIMirror = false;
	public bool left = true;
	public bool top = true;
	public bool maintainRatio = true;
	public bool ratioSideUseWidth = true;

	/// <summary>
	/// So here's the idea:
	/// GetRect will look at the usePercents and pass the job off to it's helpers.
	/// Then those helpers end by calling GetPixelRect, which does the actual work,
	/// but assumes Rect.x/y/width/height are already adjusted to pixels (which are PC friendly)
	/// </summary>
	public Rect GetRect()
	{
		if (usePercents)
			return GetPrctRect();
		else
		{
			if (scaleToFit)
			{
				return GetScaleRect();
			}
			else
			{
				// In pixel mode rect holds pixels, multiplied by guiScale unless ignoreGUIScale;
				// for example a width of 50 at scale 1.1 gives 55.
				float scale = (ignoreGUIScale) ? 1 : GUIBits.guiScale;
				return GetPixelRect(rect.x * scale, rect.y * scale, rect.width * scale, rect.height * scale);
			}
		}
	}

	public bool flipIt {
		get
		{
			return GUIBits.guiMirror && !ignoreGUIMirror;
		}
	}

	/// <summary>
	/// This finds where the scaled small screen is
	/// then it tries to scale itself using the small screen,
	/// parameters, then returns that final parameter-friendly rect
	/// </summary>
	Rect GetScaleRect()
	{
		// A zero width or height returns the stored rect as it is, unscaled, uncentred and
		// unmirrored.
		if (rect.width == 0 || rect.height == 0)
		{
			return rect;
		}

		Rect ret = new Rect(0, 0, 0, 0);
		// Uses the smaller ratio to the 480x320 reference, so the box keeps its shape; on 960x480
		// that is min(2, 1.5) = 1.5, and 50x50 becomes 75x75.
		float scale = GUIBits.smallScreenScale;
		ret.width = (fillWidth) ? Screen.width : rect.width * scale;
		ret.height = (fillHeight) ? Screen.height : rect.height * scale;
		ret.x = !centerHorizontal ? (!flipIt ? rect.x : Screen.width - ret.width - rect.x) : Screen.width / 2f - ret.width / 2f;
		ret.y = centerVertical ? Screen.height / 2f - ret.height / 2f : rect.y;

		return ret;

	}

	/// <summary>
	/// This part is kind of funky.
	/// It determines whether it will use the Screen.width or Screen.height
	/// If MaintainRatio is false, then it will always want to use width
	/// And then it calculates rect properties as percents, and then
	/// passes the results onto GetPixelRect
	/// (which will later convert the percents for fillWidth and the like)
	/// </summary>
	Rect GetPrctRect()
	{
		// With maintainRatio every value is a fraction of one chosen side, so equal fractions stay
		// square; 0.1 by 0.1 on 800x600 using width gives 80x80. Without it, x and width use
		// Screen.width and y and height use Screen.height.
		int winScale = (ratioSideUseWidth) ? Screen.width : Screen.height;
		float x = (maintainRatio) ? winScale * rect.x: Screen.width * rect.x;
		float y = (maintainRatio) ? winScale * rect.y: Screen.height * rect.y;
		float width = (maintainRatio) ? winScale * rect.width: Screen.width * rect.width;
		float height = (maintainRatio) ? winScale * rect.height: Screen.height * rect.height;

		return GetPixelRect(x, y, width, height);
	}

	/// <summary>
	/// This is all done in pixels.
	/// It sets width to fill the screen if fillWidth
	/// It then determines the Rect.x, based on things like
	/// centerHorizontal and mirroring
	/// Finally, it does all this again to Rect.y and the height
	/// </summary>
	Rect GetPixelRect(float x, float y, float width, float height)
	{
		Rect ret = new Rect(0,0,50,50);

		// With fillWidth, x and width act as left and right margins; a screen 800 wide with x 10
		// and width 20 gives 770.
		ret.width = (fillWidth) ? Screen.width - x - width : width;
		// Centred, x is an offset from the middle that changes sign when mirrored; otherwise
		// mirroring swaps which edge x is measured from.
		if (centerHorizontal)
			ret.x = Screen.width / 2 - ret.width / 2 + ((flipIt) ? -x : x);
		else ret.x = (left && !flipIt || !left && flipIt ) ? x : Screen.width - x - ret.width;


		ret.height = (fillHeight) ? Screen.height - y - height : height;
		// Vertical placement is never mirrored; with top false, y is measured up from the bottom
		// edge.
		if (centerVertical)
			ret.y = Screen.height / 2 - ret.height / 2 + y;
		else ret.y = (top) ? y :  Screen.height - y - ret.height;

		return ret;
	}

	/// <summary>
	/// STEP!
	/// returns a rect "step" rects downward
	/// This rect is calculated fresh, and
	/// it does not alter this instance's Rect
	/// </summary>
	/// <param name='steps'>The number of times to step downward</param>
	public Rect StepDown(int steps)
	{
		
		// Each step moves down by one full height of the computed rect, so 0 steps gives GetRect
		// itself and a height of 40 with 3 steps moves 120 pixels.
		Rect temRect = GetRect();
		temRect.y += temRect.height * steps;
		return temRect;
	}
}
