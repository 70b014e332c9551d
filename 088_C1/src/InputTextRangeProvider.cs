/*
 * Implements a UI Automation text range over a string passed at construction. The range is kept as
 * character offsets, with itemStart inclusive and itemEnd exclusive. The editor and its rectangle
 * are used only to compute bounding rectangles. Clients clone, compare, search and move ranges.
 * Every endpoint move goes through MoveEndpointByUnit, which picks character, word or whole-text
 * stepping, and Move shifts both endpoints by repeated single-unit steps. Two ranges are equal
 * when they have the same text and offsets. The selection and scrolling members do nothing.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using C1.Win.Input.Base.Editors;
using Point = System.Drawing.Point;

internal partial class InputTextRangeProvider : ITextRangeProvider
{
	/// <summary>
	/// The string that all offsets index. Clones and search results share it, and no member
	/// reassigns it.
	/// </summary>
	private string text;

	private InputTextEditor control;

	/// <summary>
	/// Inclusive start offset. The character, word and whole-text moves keep it between 0 and
	/// itemEnd.
	/// </summary>
	private int itemStart;

	/// <summary>
	/// Exclusive end offset, so GetText takes itemEnd - itemStart characters. Character and
	/// whole-text moves keep it between itemStart and text.Length.
	/// </summary>
	private int itemEnd;

	/// <summary>
	/// The editor's rectangle. Its Left and Top are added to character positions in
	/// GetBoundingRectangles.
	/// </summary>
	private Rect controlRect;

	public InputTextRangeProvider(string text, int itemStart, int itemEnd, InputTextEditor control, Rect controlRect)
	{
		this.text = text;
		this.itemStart = itemStart;
		this.itemEnd = itemEnd;
		this.control = control;
		this.controlRect = controlRect;
	}

	public void AddToSelection()
	{
	}

	public ITextRangeProvider Clone()
	{
		// The copy has the same offsets, so moving it leaves this range unchanged.
		return new InputTextRangeProvider(text, itemStart, itemEnd, control, controlRect);
	}

	public bool Compare(ITextRangeProvider other)
	{
		if (other == null || !(other is InputTextRangeProvider))
		{
			return false;
		}
		InputTextRangeProvider obj = (InputTextRangeProvider)other;
		return obj.text == text && obj.itemStart == itemStart && obj.itemEnd == itemEnd;
	}

	public int CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
	{
		if (targetRange == null || !(targetRange is InputTextRangeProvider))
		{
			return 0;
		}
		InputTextRangeProvider obj = (InputTextRangeProvider)targetRange;
		// Compares the chosen offsets and returns their sign. For example, this Start at 2 against
		// the target's End at 5 gives -1. A target of another type always compares as 0.
		int offset = ((endpoint != TextPatternRangeEndpoint.Start) ? itemEnd : itemStart);
		int value = ((targetEndpoint != TextPatternRangeEndpoint.Start) ? obj.itemEnd : obj.itemStart);
		return offset.CompareTo(value);
	}

	public void ExpandToEnclosingUnit(TextUnit unit)
	{
	}

	public ITextRangeProvider FindAttribute(int attributeId, object value, bool backward)
	{
		object attributeValue = GetAttributeValue(attributeId);
		// An enum attribute value is turned into its int value so that an int argument can equal
		// it. A match returns a copy of this whole range, and a mismatch returns null.
		if (attributeValue is Enum)
		{
			attributeValue = (int)attributeValue;
		}
		if (!value.Equals(attributeValue))
		{
			return null;
		}
		return new InputTextRangeProvider(text, itemStart, itemEnd, control, controlRect);
	}

	public ITextRangeProvider FindText(string searchText, bool backward, bool ignoreCase)
	{
		if (!backward)
		{
			// A forward search starts at the range's end and, if nothing is found, searches again
			// from offset 0. For example, "ab" in "ab ab" from range [0,2) matches at 3 and
			// returns [3,5).
			int forwardMatch = text.IndexOf(searchText, itemEnd, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			if (forwardMatch >= 0)
			{
				return new InputTextRangeProvider(text, forwardMatch, forwardMatch + searchText.Length, control, controlRect);
			}
			forwardMatch = text.IndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			if (forwardMatch >= 0)
			{
				return new InputTextRangeProvider(text, forwardMatch, forwardMatch + searchText.Length, control, controlRect);
			}
			return null;
		}
		// A backward search first finds the earliest match. If it lies after itemStart, the last
		// match in the whole text is returned. Otherwise the loop walks through matches while they
		// sit at or before itemStart. For example, in "ab ab ab" with itemStart 4, it keeps 0,
		// then 3, stops at 6, and returns [3,5).
		int match = text.IndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
		if (match == -1)
		{
			return null;
		}
		if (match > itemStart)
		{
			match = text.LastIndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			return new InputTextRangeProvider(text, match, match + searchText.Length, control, controlRect);
		}
		while (true)
		{
			int nextMatch = (match < text.Length) ? text.IndexOf(searchText, match + 1, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase) : -1;
			if (nextMatch > itemStart || nextMatch == -1)
			{
				break;
			}
			match = nextMatch;
		}
		return new InputTextRangeProvider(text, match, match + searchText.Length, control, controlRect);
	}

	public double[] GetBoundingRectangles()
	{
		// An empty range has no rectangles.
		if (itemStart == itemEnd)
		{
			return new double[0];
		}
		// Probes 5 pixels down for the first visible character, and for the last one by stepping
		// in from the right edge by the width of a '.'.
		int charIndexFromPosition = control.GetCharIndexFromPosition(new Point(0, 5));
		int i = control.GetCharIndexFromPosition(new Point(control.DisplayRectangle.Width - (int)getLastCharWidth("."), 5)) + 1;
		// Clamps both offsets to the visible span. For example, with characters 10 to 30 visible,
		// the range [5,40) becomes 10 and 30.
		int num = ((itemStart >= charIndexFromPosition) ? ((itemStart <= i) ? itemStart : i) : charIndexFromPosition);
		int num2 = ((itemEnd <= i) ? ((itemEnd >= charIndexFromPosition) ? itemEnd : charIndexFromPosition) : i);
		Point positionFromCharIndex = control.GetPositionFromCharIndex(num);
		// The width runs from the start character to the last included character (num2 - 1) plus
		// 10, and the height is the font height, giving exactly one rectangle.
		Point positionFromCharIndex2 = control.GetPositionFromCharIndex((num2 > 0) ? (num2 - 1) : 0);
		return ToRectangleArray(new Rect[] { new Rect(controlRect.Left + (double)positionFromCharIndex.X, controlRect.Top + (double)positionFromCharIndex.Y, positionFromCharIndex2.X - positionFromCharIndex.X + 10, control.Font.Height) });
	}

	private float getLastCharWidth(string lastChar)
	{
		// Measures with the control's font on the graphics of a 1x1 bitmap.
		return Graphics.FromImage(new Bitmap(1, 1)).MeasureString(lastChar, control.Font).Width;
	}

	internal static double[] ToRectangleArray(Rect[] rects)
	{
		if (rects == null)
		{
			return new double[0];
		}
		// Flattens each rectangle into X, Y, Width and Height in turn, the layout UI Automation
		// uses for text bounding rectangles. A null array gives an empty result.
		double[] array = new double[rects.Length * 4];
		int num = 0;
		for (int i = 0; i < rects.Length; i++)
		{
			array[num++] = rects[i].X;
			array[num++] = rects[i].Y;
			array[num++] = rects[i].Width;
			array[num++] = rects[i].Height;
		}
		return array;
	}

	public IRawElementProviderSimple[] GetChildren()
	{
		return null;
	}

	public IRawElementProviderSimple GetEnclosingElement()
	{
		return null;
	}

	public string GetText(int maxLength)
	{
		// A negative maxLength is replaced by itemEnd. The length taken is the smaller of the
		// range length and the limit. For example, range [2,6) with maxLength 3 returns 3
		// characters from offset 2.
		if (maxLength < 0)
		{
			maxLength = itemEnd;
		}
		return text.Substring(itemStart, (maxLength >= 0) ? Math.Min(itemEnd - itemStart, maxLength) : (itemEnd - itemStart));
	}

	/// <summary>
	/// Moves both endpoints one unit at a time. If the second endpoint cannot follow, the first step
	/// is undone so the range keeps its size.
	/// </summary>
	public int Move(TextUnit unit, int count)
	{
		// Only completed paired steps are counted. For example, range [0,2) over 3 characters with
		// count 2 moves once to [1,3) and returns 1, because End cannot go past the text length.
		int num = 0;
		while (count > 0)
		{
			if (MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, 1) == 0)
			{
				break;
			}
			if (MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, 1) == 0)
			{
				MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, -1);
				break;
			}
			num++;
			count--;
		}
		while (count < 0)
		{
			if (MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, -1) == 0)
			{
				break;
			}
			if (MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, -1) == 0)
			{
				MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, 1);
				break;
			}
			num--;
			count++;
		}
		return num;
	}

	public void MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
	{
		if (targetRange == null || !(targetRange is InputTextRangeProvider))
		{
			return;
		}
		InputTextRangeProvider obj = (InputTextRangeProvider)targetRange;
		// Takes the target's chosen offset. End moves there only when the offset is below
		// text.Length. Start moves there when the offset is below itemEnd, collapses onto itemEnd
		// when the offset lies past it, and stays put when the offset equals itemEnd.
		int num = ((targetEndpoint == TextPatternRangeEndpoint.Start) ? obj.itemStart : obj.itemEnd);
		if (endpoint == TextPatternRangeEndpoint.End)
		{
			if (text.Length > num)
			{
				itemEnd = num;
			}
		}
		else if (num < itemEnd)
		{
			itemStart = num;
		}
		else if (num > itemEnd)
		{
			itemStart = itemEnd;
		}
	}

	public int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count)
	{
		// Character moves step by count and Word moves go word by word. Format moves never move
		// and return 0. Any other unit jumps the endpoint to the end or the start of the text at
		// most once, returning 1, -1 or 0.
		switch (unit)
		{
		case TextUnit.Character:
			if (count > 0)
			{
				return MoveEndpointForward(endpoint, count);
			}
			return MoveEndpointBackwards(endpoint, count);
		case TextUnit.Word:
			return MoveEndpointWordAware(endpoint, count);
		case TextUnit.Format:
			return 0;
		default:
			if (count > 0)
			{
				return moveEndpointToEnd(endpoint);
			}
			return moveEndpointToStart(endpoint);
		}
	}

	private int MoveEndpointForward(TextPatternRangeEndpoint endpoint, int count)
	{
		// Moves are clamped and the distance actually moved is returned. End stops at text.Length
		// and Start at itemEnd. For example, with text length 5, itemEnd 3 and count 4, itemEnd
		// becomes 5 and the call returns 2.
		if (endpoint == TextPatternRangeEndpoint.End)
		{
			if (itemEnd + count <= text.Length)
			{
				itemEnd += count;
				return count;
			}
			int result = text.Length - itemEnd;
			itemEnd = text.Length;
			return result;
		}
		if (itemStart + count <= itemEnd)
		{
			itemStart += count;
			return count;
		}
		int result2 = itemEnd - itemStart;
		itemStart = itemEnd;
		return result2;
	}

	private int MoveEndpointBackwards(TextPatternRangeEndpoint endpoint, int count)
	{
		// Here count is zero or negative. End stops at itemStart and Start at 0, and the result is
		// the negative distance moved. For example, itemStart 1 with count -3 sets itemStart to 0
		// and returns -1.
		if (endpoint == TextPatternRangeEndpoint.End)
		{
			if (itemEnd + count >= itemStart)
			{
				itemEnd += count;
				return count;
			}
			int result = itemEnd - itemStart;
			itemEnd = itemStart;
			return -result;
		}
		if (itemStart + count >= 0)
		{
			itemStart += count;
			return count;
		}
		int result2 = itemStart;
		itemStart = 0;
		return -result2;
	}

	private int MoveEndpointWordAware(TextPatternRangeEndpoint endpoint, int count)
	{
		// Counts word steps and stops early, returning the partial count, as soon as a step
		// reports that the endpoint cannot move.
		int num = 0;
		while (count > 0)
		{
			if (!moveToWordForward(endpoint))
			{
				return num;
			}
			num++;
			count--;
		}
		while (count < 0)
		{
			if (!moveToWordBackward(endpoint))
			{
				return num;
			}
			num--;
			count++;
		}
		return num;
	}

	private bool moveToWordForward(TextPatternRangeEndpoint endpoint)
	{
		if ((endpoint == TextPatternRangeEndpoint.End && itemEnd == text.Length) || (endpoint == TextPatternRangeEndpoint.Start && itemStart == itemEnd))
		{
			return false;
		}
		// The flag records that whitespace has been passed. The endpoint therefore runs over the
		// rest of the current word and the whitespace after it, and stops on the next
		// non-whitespace character. For example, End 0 in "ab  cd" stops at 4, and Start never
		// passes itemEnd.
		bool flag = false;
		if (endpoint == TextPatternRangeEndpoint.End)
		{
			while (itemEnd < text.Length)
			{
				if (char.IsWhiteSpace(text[itemEnd]))
				{
					flag = true;
				}
				else if (flag)
				{
					break;
				}
				itemEnd++;
			}
			return true;
		}
		while (itemStart < itemEnd)
		{
			if (char.IsWhiteSpace(text[itemStart]))
			{
				flag = true;
			}
			else if (flag)
			{
				break;
			}
			itemStart++;
		}
		return true;
	}

	private bool moveToWordBackward(TextPatternRangeEndpoint endpoint)
	{
		if ((endpoint == TextPatternRangeEndpoint.End && itemEnd == itemStart) || (endpoint == TextPatternRangeEndpoint.Start && itemStart == 0))
		{
			return false;
		}
		// Scans leftward, sets the flag on whitespace, and stops at the first non-whitespace
		// character after it. For example, Start 5 in "ab cd" passes 'd', 'c' and the space and
		// stops at 1. The End branch never goes below itemStart.
		bool flag = false;
		if (endpoint == TextPatternRangeEndpoint.Start)
		{
			while (itemStart > 0)
			{
				if (itemStart < text.Length && char.IsWhiteSpace(text[itemStart]))
				{
					flag = true;
				}
				else if (flag)
				{
					break;
				}
				itemStart--;
			}
			return true;
		}
		while (itemStart < itemEnd)
		{
			if (itemEnd < text.Length && char.IsWhiteSpace(text[itemEnd]))
			{
				flag = true;
			}
			else if (flag)
			{
				break;
			}
			itemEnd--;
		}
		return true;
	}

	private int moveEndpointToEnd(TextPatternRangeEndpoint endpoint)
	{
		// Returns 0 when the endpoint already sits at its limit, which is text.Length for End and
		// itemEnd for Start. Otherwise it jumps there and returns 1.
		if ((endpoint == TextPatternRangeEndpoint.End && itemEnd == text.Length) || (endpoint == TextPatternRangeEndpoint.Start && itemStart == itemEnd))
		{
			return 0;
		}
		if (endpoint == TextPatternRangeEndpoint.End)
		{
			itemEnd = text.Length;
		}
		else
		{
			itemStart = itemEnd;
		}
		return 1;
	}

	private int moveEndpointToStart(TextPatternRangeEndpoint endpoint)
	{
		// Start jumps to 0 and End collapses onto itemStart. The call returns 0 if the endpoint is
		// already there, otherwise -1.
		if ((endpoint == TextPatternRangeEndpoint.End && itemEnd == itemStart) || (endpoint == TextPatternRangeEndpoint.Start && itemStart == 0))
		{
			return 0;
		}
		if (endpoint == TextPatternRangeEndpoint.Start)
		{
			itemStart = 0;
		}
		else
		{
			itemEnd = itemStart;
		}
		return -1;
	}

	public void RemoveFromSelection()
	{
	}

	public void ScrollIntoView(bool alignToTop)
	{
	}

	public void Select()
	{
	}
}
