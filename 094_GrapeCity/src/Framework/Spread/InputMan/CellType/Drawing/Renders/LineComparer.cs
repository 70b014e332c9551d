/*
 * Orders lines by the numeric value of Style, then of Dash, then by color brightness, with
 * brighter lines first.
 */
using System;using System.Collections;using System.Collections.Generic;using System.Drawing;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
internal class LineComparer : IComparer<Line>, IComparer
{
	public int Compare(Line x, Line y)
	{
		if ((int)x.Style > (int)y.Style)
		{
			return 1;
		}
		if ((int)x.Style < (int)y.Style)
		{
			return -1;
		}
		if ((int)x.Dash > (int)y.Dash)
		{
			return 1;
		}
		if ((int)x.Dash < (int)y.Dash)
		{
			return -1;
		}
		float brightness = x.Color.GetBrightness();
		float brightness2 = y.Color.GetBrightness();
		float num = brightness - brightness2;
		// Brightness differences under 0.004 count as equal. Example: 0.8 against 0.5 gives 0.3,
		// so the method returns -1 and x sorts first.
		if (num >= 0.004f || num <= -0.004f)
		{
			if (!(num > 0f))
			{
				return 1;
			}
			return -1;
		}
		return 0;
	}

	public int Compare(object x, object y)
	{
		if (x is Line && y is Line)
		{
			return Compare((Line)x, (Line)y);
		}
		// Accepts only two boxed Line values; anything else, null included, throws
		// ArgumentException.
		throw new ArgumentException();
	}
}
}
