/*
 * Rulers stored on children through StripLayout decide their widths: fixed, a spring with a
 * minimum, or empty, which keeps the current width. Negative widths throw on construction.
 */
using System;

internal abstract class StripRulerBase
{
}

internal class FixedStripRuler : StripRulerBase
{
	//不可改变的宽度
	private int _fixedWidth;
	public FixedStripRuler(int v)
	{
		if (v < 0) throw new ArgumentOutOfRangeException();
		_fixedWidth = v;
	}
	public int Width
	{
		get
		{
			return _fixedWidth;
		}
	}
}

internal class EmptyStripRuler : StripRulerBase
{
	public EmptyStripRuler() { }
}

internal class SpringStripRuler : StripRulerBase
{
	private int _minWidth;
	public SpringStripRuler(int minWidth)
	{
		if (minWidth < 0) throw new ArgumentOutOfRangeException();
		_minWidth = minWidth;
	}
	public int MinWidth
	{
		get
		{
			return _minWidth;
		}
	}
}
