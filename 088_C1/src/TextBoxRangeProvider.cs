/*
 * Provides a UI Automation text range for the text box control. It holds a string and the
 * inclusive start and exclusive end offsets into it, plus the control and its rectangle for
 * computing screen bounds. Searching, comparing and cloning produce new ranges over the same
 * string. Endpoint movement is routed through MoveEndpointByUnit to character, word or whole-text
 * helpers, which Move calls in pairs. The logic is the same as InputTextRangeProvider, differing
 * only in the control type. Selection and scrolling requests are accepted and ignored.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using C1.Win.Input.Base;
using Point = System.Drawing.Point;

internal partial class TextBoxRangeProvider : ITextRangeProvider
{
	/// <summary>
	/// All offsets index this string. No member reassigns it, and every range built from this one
	/// reuses it.
	/// </summary>
	private string text;

	private C1TextBoxBase control;

	/// <summary>
	/// Inclusive start. Character, word and whole-text moves keep it in the range 0 to itemEnd.
	/// </summary>
	private int itemStart;

	/// <summary>
	/// Exclusive end. Character and whole-text moves keep it in the range itemStart to text.Length.
	/// </summary>
	private int itemEnd;

	/// <summary>
	/// The control's rectangle. Its Left and Top offset the character positions used in
	/// GetBoundingRectangles.
	/// </summary>
	private Rect controlRect;

	public TextBoxRangeProvider(string text, int itemStart, int itemEnd, C1TextBoxBase control, Rect controlRect)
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
		// Clone copies the offsets, so later moves on either range are independent.
		return new TextBoxRangeProvider(text, itemStart, itemEnd, control, controlRect);
	}

	public bool Compare(ITextRangeProvider other)
	{
		if (other == null || !(other is TextBoxRangeProvider))
		{
			return false;
		}
		TextBoxRangeProvider obj = (TextBoxRangeProvider)other;
		return obj.text == text && obj.itemStart == itemStart && obj.itemEnd == itemEnd;
	}

	public int CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
	{
		if (targetRange == null || !(targetRange is TextBoxRangeProvider))
		{
			return 0;
		}
		TextBoxRangeProvider obj = (TextBoxRangeProvider)targetRange;
		// Returns the sign of the chosen offsets' difference. For example, this End at 7 against a
		// target Start at 7 gives 0. A target that is not a TextBoxRangeProvider also gives 0.
		int num = ((endpoint != TextPatternRangeEndpoint.Start) ? itemEnd : itemStart);
		int value = ((targetEndpoint != TextPatternRangeEndpoint.Start) ? obj.itemEnd : obj.itemStart);
		return num.CompareTo(value);
	}

	public void ExpandToEnclosingUnit(TextUnit unit)
	{
	}

	public ITextRangeProvider FindAttribute(int attributeId, object value, bool backward)
	{
		object attributeValue = GetAttributeValue(attributeId);
		// An enum value is converted to int before comparing, so an int argument can match it. On
		// a match the whole range is copied; otherwise null is returned.
		if (attributeValue is Enum)
		{
			attributeValue = (int)attributeValue;
		}
		if (!value.Equals(attributeValue))
		{
			return null;
		}
		return new TextBoxRangeProvider(text, itemStart, itemEnd, control, controlRect);
	}

	public ITextRangeProvider FindText(string searchText, bool backward, bool ignoreCase)
	{
		if (!backward)
		{
			// Searches forward from itemEnd, then retries from offset 0 if that fails. For
			// example, "xy" in "xy xy" with range [3,5) finds nothing after 5 and returns [0,2).
			int num = text.IndexOf(searchText, itemEnd, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			if (num >= 0)
			{
				return new TextBoxRangeProvider(text, num, num + searchText.Length, control, controlRect);
			}
			num = text.IndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			if (num >= 0)
			{
				return new TextBoxRangeProvider(text, num, num + searchText.Length, control, controlRect);
			}
			return null;
		}
		// Backward search starts from the earliest match. If the earliest match lies after
		// itemStart, the last match anywhere is returned. For example, itemStart 1 in "  ab ab"
		// returns [5,7).
		int num2 = text.IndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
		if (num2 == -1)
		{
			return null;
		}
		if (num2 > itemStart)
		{
			num2 = text.LastIndexOf(searchText, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase);
			return new TextBoxRangeProvider(text, num2, num2 + searchText.Length, control, controlRect);
		}
		while (true)
		{
			// Otherwise the loop keeps moving to later matches while they stay at or before
			// itemStart. For example, itemStart 0 in "ab ab" keeps 0, meets 3 and stops, returning
			// [0,2).
			int num3 = (num2 < text.Length) ? text.IndexOf(searchText, num2 + 1, (!ignoreCase) ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase) : -1;
			if (num3 > itemStart || num3 == -1)
			{
				break;
			}
			num2 = num3;
		}
		return new TextBoxRangeProvider(text, num2, num2 + searchText.Length, control, controlRect);
	}

	public double[] GetBoundingRectangles()
	{
		// Empty ranges report no rectangles.
		if (itemStart == itemEnd)
		{
			return new double[0];
		}
		// Finds the first visible character at the left edge, and the last one at the right edge
		// minus the width of a '.', both 5 pixels down.
		int charIndexFromPosition = control.GetCharIndexFromPosition(new Point(0, 5));
		int i = control.GetCharIndexFromPosition(new Point(control.DisplayRectangle.Width - (int)getLastCharWidth("."), 5)) + 1;
		// Keeps both offsets within the visible span. For example, with characters 0 to 20
		// visible, range [8,12) is unchanged and the positions of characters 8 and 11 are used.
		int num = ((itemStart >= charIndexFromPosition) ? ((itemStart <= i) ? itemStart : i) : charIndexFromPosition);
		int num2 = ((itemEnd <= i) ? ((itemEnd >= charIndexFromPosition) ? itemEnd : charIndexFromPosition) : i);
		Point positionFromCharIndex = control.GetPositionFromCharIndex(num);
		// One rectangle covers the start character through the last included one, plus 10 in
		// width, and is one font height tall.
		Point positionFromCharIndex2 = control.GetPositionFromCharIndex((num2 > 0) ? (num2 - 1) : 0);
		return ToRectangleArray(new Rect[] { new Rect(controlRect.Left + (double)positionFromCharIndex.X, controlRect.Top + (double)positionFromCharIndex.Y, positionFromCharIndex2.X - positionFromCharIndex.X + 10, control.Font.Height) });
	}

	private float getLastCharWidth(string lastChar)
	{
		return Graphics.FromImage(new Bitmap(1, 1)).MeasureString(lastChar, control.Font).Width;
	}

	internal static double[] ToRectangleArray(Rect[] rects)
	{
		if (rects == null)
		{
			return new double[0];
		}
		// Writes four doubles per rectangle (X, Y, Width, Height), the flat form UI Automation
		// uses. A null input gives an empty array.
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
		// When maxLength is negative it becomes itemEnd. The text returned is at most maxLength
		// characters of the range. For example, range [1,4) with maxLength 10 returns 3
		// characters.
		if (maxLength < 0)
		{
			maxLength = itemEnd;
		}
		return text.Substring(itemStart, (maxLength >= 0) ? Math.Min(itemEnd - itemStart, maxLength) : (itemEnd - itemStart));
	}

	/// <summary>
	/// Both endpoints step together. If the second endpoint fails, the first step is undone so the
	/// range keeps its length.
	/// </summary>
	public int Move(TextUnit unit, int count)
	{
		// The result counts only paired steps that completed. For example, range [1,3) with count
		// -2 steps once to [0,2) and returns -1, because Start cannot go below 0.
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
		if (targetRange == null || !(targetRange is TextBoxRangeProvider))
		{
			return;
		}
		TextBoxRangeProvider obj = (TextBoxRangeProvider)targetRange;
		// Reads the target's chosen offset. End takes it only if it is below text.Length. Start
		// takes it if it is below itemEnd, snaps to itemEnd if it is beyond, and is unchanged if
		// it equals itemEnd.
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
		// Dispatches by unit. Character steps by count and Word steps by words. Format returns 0
		// without moving. Other units jump once to the text's end or start.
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
		// The actual distance moved is returned after clamping End to text.Length or Start to
		// itemEnd. For example, Start 2 with itemEnd 4 and count 5 moves Start to 4 and returns 2.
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
		// Count is zero or negative here. End is clamped at itemStart and Start at 0, and the
		// negative distance moved is returned. For example, itemStart 2, itemEnd 6 and count -6
		// moves End to 2 and returns -4.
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
		// Each successful word step adds or subtracts 1. The first step that cannot move ends the
		// loop with the partial count.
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
		// The flag turns on at whitespace, and the next non-whitespace character stops the scan.
		// For example, Start 0 in "one two" with End 7 stops at 4.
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
		// Scans leftward and stops at the first non-whitespace character after a whitespace run.
		// For example, End 7 in "one two" with Start 0 passes "owt" and the space and stops at 2.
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
		// Gives 0 if End is already at text.Length or Start already at itemEnd. Otherwise it moves
		// the endpoint there and gives 1.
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
		// Gives 0 if Start is already 0 or End already equals itemStart. Otherwise Start goes to 0
		// or End collapses to itemStart, and the call gives -1.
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
