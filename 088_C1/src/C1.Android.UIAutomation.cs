/*
 * Gives UI Automation clients a text range over a string, backed either by a Windows Forms TextBox
 * or by an IUiaEdit, whichever the constructor received. A range is a start index and an exclusive
 * end index into that string. The Move and MoveEndpoint methods change those indices in place,
 * while Clone, FindText and FindAttribute return new ranges over the same string, control and
 * bounds. Only the bounding-rectangle code asks the control anything, turning character indices
 * into pixel positions and offsetting them by the stored bounds. Each call that must pick a
 * control tests whether the TextBox is null.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Automation.Provider;
using System.Windows.Automation.Text;
using System.Linq;
using C1.Win.Accessibility.Items;
using WF = System.Windows.Forms;

internal partial class TextRangeProvider : ITextRangeProvider
{
    /// <summary>
    /// The string every index refers to; no method here reassigns it, so all ranges cloned or found
    /// from this one share the same index space.
    /// </summary>
    private string _text;
    /// <summary>
    /// Set only by the first constructor; the second constructor leaves it null and sets _textBox
    /// instead.
    /// </summary>
    private IUiaEdit _uiaEdit;
    /// <summary>
    /// Non-null only when the range was built from a TextBox; methods test it to decide which
    /// control answers position and font queries.
    /// </summary>
    private WF.TextBox _textBox;
    /// <summary>
    /// Inclusive start index; the movement methods keep it between 0 and _endpoint.
    /// </summary>
    private int _start;
    /// <summary>
    /// Exclusive end index, so the range covers _endpoint - _start characters; for example, 2 and 5
    /// cover characters 2, 3 and 4.
    /// </summary>
    private int _endpoint;
    /// <summary>
    /// Its Left and Top are added to control-relative pixel positions in GetBoundingRectangles.
    /// </summary>
    private Rect _bounds;

    /// <summary>
    /// Builds a range backed by an IUiaEdit; the indices are stored as given, with no check that s0
    /// is not past endpoint or that both lie inside the text.
    /// </summary>
    public TextRangeProvider(string txt, int s0, int endpoint, IUiaEdit uia, Rect bounds)
    {
        this._text = txt;
        this._start = s0;
        this._endpoint = endpoint;
        this._uiaEdit = uia;
        this._bounds = bounds;
    }
    /// <summary>
    /// Same as the other constructor but backed by a TextBox, which takes precedence wherever a
    /// control is chosen later.
    /// </summary>
    public TextRangeProvider(string txt, int s0, int endpoint, WF.TextBox txtbox, Rect bounds)
    {
        this._text = txt;
        this._start = s0;
        this._endpoint = endpoint;
        this._textBox = txtbox;
        this._bounds = bounds;
    }

    /// <summary>
    /// Selection is not changed; the call has no effect.
    /// </summary>
    public void AddToSelection()
    {
    }

    /// <summary>
    /// Copies the text, indices and bounds into a new range of the same control kind, so moving the
    /// copy leaves this range untouched.
    /// </summary>
    public ITextRangeProvider Clone()
    {
        if (this._textBox == null)
            return new TextRangeProvider(this._text, this._start, this._endpoint, this._uiaEdit, this._bounds);
        else
            return new TextRangeProvider(this._text, this._start, this._endpoint, this._textBox, this._bounds);
    }

    /// <summary>
    /// Two ranges match when they share the text and both indices; the backing control and bounds
    /// are not compared, and any other provider type gives false.
    /// </summary>
    public bool Compare(ITextRangeProvider targetRange)
    {
        if (targetRange == null)
            return false;
        if (!(targetRange is TextRangeProvider))
            return false;
        TextRangeProvider tg = (TextRangeProvider)targetRange;
        return (tg._text == _text) && (tg._start == _start) && (tg._endpoint == _endpoint);
    }

    /// <summary>
    /// Returns the sign of comparing the chosen endpoint of this range with the chosen endpoint of
    /// the target, e.g. this start 3 against target end 7 gives -1. A null or foreign target gives
    /// 0, the same result as equal positions.
    /// </summary>
    public int CompareEndpoints(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
    {
        if (targetRange == null)
            return 0;
        if (!(targetRange is TextRangeProvider))
            return 0;
        TextRangeProvider tg = (TextRangeProvider)targetRange;
        int ept0 = ((endpoint == TextPatternRangeEndpoint.Start) ? this._start : this._endpoint);
        int ept1 = ((targetEndpoint == TextPatternRangeEndpoint.Start) ? tg._start : tg._endpoint);
        return ept0.CompareTo(ept1);
    }

    /// <summary>
    /// The range is left as it is for every unit.
    /// </summary>
    public void ExpandToEnclosingUnit(TextUnit unit)
    {
    }

    /// <summary>
    /// Compares the caller's value with this range's own attribute value, turning an enum into an
    /// int first so a boxed integer can match it. On a match it returns a copy of the whole range,
    /// otherwise null; the backward flag is not used.
    /// </summary>
    public ITextRangeProvider FindAttribute(int attribute, object value, bool backward)
    {
        object val = this.GetAttributeValue(attribute);
        if (val is Enum)
            val = (int)val;
        if (!value.Equals(val))
            return null;

        if (this._textBox == null)
            return new TextRangeProvider(this._text, this._start, this._endpoint, this._uiaEdit, this._bounds);
        else
            return new TextRangeProvider(this._text, this._start, this._endpoint, this._textBox, this._bounds);
    }

    public ITextRangeProvider FindText(string text, bool backward, bool ignoreCase)
    {
        int index;
        if (!backward)
        {
            // The forward search starts at the end of this range, so a match inside the current
            // range is skipped; for example, in "ab ab" with range 0..2, searching for "ab" finds
            // index 3 and returns range 3..5.
            index = this._text.IndexOf(text, this._endpoint, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            if (index >= 0)
            {
                if (this._textBox == null)
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._uiaEdit, this._bounds);
                else
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._textBox, this._bounds);
            }
            // With no match after the range, the search wraps to the start of the whole text.
            index = this._text.IndexOf(text, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            if (index >= 0)
            {
                if (this._textBox == null)
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._uiaEdit, this._bounds);
                else
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._textBox, this._bounds);
            }

            return null;
        }
        else
        {
            // The backward search first finds the earliest match to learn whether any match lies
            // at or before the range start.
            index = this._text.IndexOf(text, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
            if (index == -1)
            {
                return null;
            }
            // No match starts at or before _start, so the search wraps and takes the last match in
            // the text.
            if (index > this._start)
            {
                index = this._text.LastIndexOf(text, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
                if (this._textBox == null)
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._uiaEdit, this._bounds);
                else
                    return new TextRangeProvider(this._text, index, index + (text.Length), this._textBox, this._bounds);
            }
            // Walks forward through matches, keeping the last one whose index is not past _start;
            // e.g. in "ab ab ab" with start 4 the matches are 0, then 3, and then 6 ends the loop,
            // giving range 3..5.
            while (true)
            {
                int n = this._text.IndexOf(text, index + 1, ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture);
                if (n > this._start || n == -1)
                    break;
                index = n;
            }
            if (this._textBox == null)
                return new TextRangeProvider(this._text, index, index + (text.Length), this._uiaEdit, this._bounds);
            else
                return new TextRangeProvider(this._text, index, index + (text.Length), this._textBox, this._bounds);
        }
    }

    /// <summary>
    /// Reports one rectangle from the first to the last character of the range, after clipping both
    /// indices to the characters hit-tested at the left and right edges of the display at y = 5.
    /// </summary>
    public double[] GetBoundingRectangles()
    {
        // An empty range has no rectangles, so the flattened array is empty.
        if (this._start == this._endpoint) return new double[0];

        // Texts fit the TextBox.
        int s0index = (this._textBox != null) ? this._textBox.GetCharIndexFromPosition(new System.Drawing.Point(0, 5)) : this._uiaEdit.GetCharIndexFromPosition(new System.Drawing.Point(0, 5));
        // The probe point sits one period-width short of the display's right edge; the index found
        // there is raised by one to serve as an exclusive visible end.
        System.Drawing.Point e0point = new System.Drawing.Point(((this._textBox != null) ? this._textBox.DisplayRectangle.Width : this._uiaEdit.DisplayRectangle.Width) - (int)this.MeasureStringWidth("."), 5);
        int e0index = (this._textBox != null) ? this._textBox.GetCharIndexFromPosition(e0point) + 1 : (this._uiaEdit.GetCharIndexFromPosition(e0point) + 1);

        // Clamps the start into the visible span; e.g. with visible indices 10..40, a start of 4
        // becomes 10 and a start of 50 becomes 40.
        int sindex = _start < s0index ? s0index : (_start > e0index ? e0index : _start);
        // The end is clamped the same way, so a range lying wholly to one side collapses onto one
        // visible edge.
        int eindex = _endpoint > e0index ? e0index : ((_endpoint < s0index) ? s0index : _endpoint);

        System.Drawing.Point sp = (this._textBox != null) ? this._textBox.GetPositionFromCharIndex(sindex) : this._uiaEdit.GetPositionFromCharIndex(sindex);
        // Uses the position of the last character (end minus one) because the end is exclusive; an
        // end of 0 falls back to character 0.
        System.Drawing.Point ep = (this._textBox != null) ? this._textBox.GetPositionFromCharIndex(eindex > 0 ? eindex - 1 : 0) : this._uiaEdit.GetPositionFromCharIndex(eindex > 0 ? eindex - 1 : 0);
        // Width is the horizontal distance between the two character positions plus 10 pixels,
        // e.g. X values 20 and 80 give 70; height is one line of the control's font.
        return FlattenRectangles(new Rect[] { new Rect(this._bounds.Left + sp.X, this._bounds.Top + sp.Y, ep.X - sp.X + 10, (this._textBox != null) ? this._textBox.Font.Height : this._uiaEdit.Font.Height) });
    }

    /// <summary>
    /// Measures with a Graphics taken from a 1 by 1 bitmap, using the font of whichever control
    /// backs the range.
    /// </summary>
    private float MeasureStringWidth(string str)
    {
        return System.Drawing.Graphics.FromImage(new Bitmap(1, 1)).MeasureString(str, (this._textBox != null) ? this._textBox.Font : this._uiaEdit.Font).Width;
    }
    /// <summary>
    /// Packs each rectangle as X, Y, Width and Height in sequence, the flat layout UI Automation
    /// uses for bounding rectangles; two rectangles give eight doubles, and null gives an empty
    /// array.
    /// </summary>
    internal static double[] FlattenRectangles(Rect[] bounds)
    {
        if (bounds == null)
        {
            return new Double[0];
        }

        double[] rects = new Double[bounds.Length * 4];
        int i = 0;
        for (int j = 0; j < bounds.Length; j++)
        {
            rects[i++] = bounds[j].X;
            rects[i++] = bounds[j].Y;
            rects[i++] = bounds[j].Width;
            rects[i++] = bounds[j].Height;
        }
        return rects;
    }
    /// <summary>
    /// No child elements are exposed; the result is null, not an empty array.
    /// </summary>
    public IRawElementProviderSimple[] GetChildren()
    {
        return null;
    }

    public IRawElementProviderSimple GetEnclosingElement()
    {
        return null;
    }

    /// <summary>
    /// A negative maxLength means no limit: it becomes _endpoint, which is never below the range
    /// length while _start is at least 0, so the whole range is returned. For example, range 2..7
    /// with maxLength 3 returns the three characters from index 2.
    /// </summary>
    public string GetText(int maxLength)
    {
        if (maxLength < 0)
            maxLength = this._endpoint;
        return this._text.Substring(this._start, maxLength >= 0 ? Math.Min(this._endpoint - this._start, maxLength) : this._endpoint - this._start);
    }

    /// <summary>
    /// Shifts the whole range one unit at a time, end first forward and start first backward. If
    /// the other endpoint cannot follow, the first is moved back and the loop stops. The return
    /// value is the signed number of units moved.
    /// </summary>
    public int Move(TextUnit unit, int count)
    {
        // For example, with text length 10 and range 2..4, Move(Character, 2) gives 4..6 and
        // returns 2; with the end already at 10 the first step moves nothing and 0 is returned.
        int num = 0;
        while (count > 0)
        {
            // Going forward, the end moves first because MoveEndpointForward will not let the
            // start pass the end.
            int moved = this.MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, 1);
            if (moved == 0)
                break;
            int moveds = this.MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, 1);
            if (moveds == 0)
            {
                // Undoes the end step so the range keeps its length when the start cannot follow.
                this.MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, -1);
                break;
            }
            ++num;
            --count;
        }
        while (count < 0)
        {
            // Going backward, the start leads because the end may not move below the start.
            int moveds = this.MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, -1);
            if (moveds == 0)
                break;
            int moved = this.MoveEndpointByUnit(TextPatternRangeEndpoint.End, unit, -1);
            if (moved == 0)
            {
                // Restores the start so a half-finished step leaves the range as it was.
                this.MoveEndpointByUnit(TextPatternRangeEndpoint.Start, unit, 1);
                break;
            }
            --num;
            ++count;
        }
        return num;
    }

    /// <summary>
    /// Copies one endpoint of the target range onto one endpoint of this range; null or foreign
    /// targets leave it unchanged.
    /// </summary>
    public void MoveEndpointByRange(TextPatternRangeEndpoint endpoint, ITextRangeProvider targetRange, TextPatternRangeEndpoint targetEndpoint)
    {
        if (targetRange == null)
            return;
        if (!(targetRange is TextRangeProvider))
            return;
        TextRangeProvider tg = (TextRangeProvider)targetRange;
        int ept1 = (targetEndpoint == TextPatternRangeEndpoint.Start) ? tg._start : tg._endpoint;
        // The end takes the target position only when that position is below the text length. The
        // start takes it when it lies before the current end, and collapses onto the end when it
        // lies after.
        if (endpoint == TextPatternRangeEndpoint.End)
        {
            if (this._text.Length > ept1)
                this._endpoint = ept1;
        }
        else if (ept1 < this._endpoint)
            this._start = ept1;
        else if (ept1 > this._endpoint)
            this._start = this._endpoint;
    }

    /// <summary>
    /// Character moves by count, clamped at the limits; Format never moves; Word steps word by
    /// word. Every other unit jumps straight to the text end or beginning (the start stops at the
    /// end, the end at the start) and reports 1 or -1 whatever the count.
    /// </summary>
    public int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count)
    {
        switch (unit)
        {
            case TextUnit.Character:
                if (count > 0)
                    return this.MoveEndpointForward(endpoint, count);
                // A count of 0 also lands here and returns 0 without moving.
                return this.MoveEndpointBackward(endpoint, count);
            case TextUnit.Format:
                return 0;
            case TextUnit.Word:
                return this.MoveEndpointByWord(endpoint, count);
            default:
                if (count > 0)
                    return this.MoveEndpointForwardToEnd(endpoint);
                return this.MoveEndpointBackwardToBegining(endpoint);
        }
    }
    /// <summary>
    /// Moves right by count, clamping the end at the text length and the start at the end, and
    /// returns the distance actually moved; e.g. with length 10, end 8 and count 5, the end becomes
    /// 10 and 2 is returned.
    /// </summary>
    private int MoveEndpointForward(TextPatternRangeEndpoint endpoint, int count)
    {
        if (endpoint == TextPatternRangeEndpoint.End)
        {
            if (this._endpoint + count <= this._text.Length)
            {
                this._endpoint += count;
                return count;
            }
            int num = this._text.Length - this._endpoint;
            this._endpoint = this._text.Length;
            return num;
        }
        if (this._start + count <= this._endpoint)
        {
            this._start += count;
            return count;
        }
        int num1 = this._endpoint - this._start;
        this._start = this._endpoint;
        return num1;
    }
    /// <summary>
    /// Here count is negative; the end stops at the start and the start stops at 0, and the return
    /// is the negative distance moved, e.g. start 3 with count -5 sets start 0 and returns -3.
    /// </summary>
    private int MoveEndpointBackward(TextPatternRangeEndpoint endpoint, int count)
    {
        if (endpoint == TextPatternRangeEndpoint.End)
        {
            if (this._endpoint + count >= this._start)
            {
                this._endpoint += count;
                return count;
            }
            int num = this._endpoint - this._start;
            this._endpoint = this._start;
            return -num;
        }
        if (this._start + count >= 0)
        {
            this._start += count;
            return count;
        }
        int num1 = this._start;
        this._start = 0;
        return -num1;
    }
    /// <summary>
    /// Moves one word per iteration, stopping early at a limit, and returns the signed number of
    /// words moved.
    /// </summary>
    private int MoveEndpointByWord(TextPatternRangeEndpoint endpoint, int count)
    {
        bool moved;
        int num = 0;
        for (; count > 0; count--)
        {
            moved = this.MoveToNextWord(endpoint);
            if (!moved)
                break;
            num++;
        }
        while (count < 0)
        {
            moved = this.MoveToPrevWord(endpoint);
            if (!moved)
                break;
            count++;
            num--;
        }
        return num;
    }
    /// <summary>
    /// Moves past the rest of the current run and any following whitespace, stopping on the next
    /// non-whitespace character; e.g. in "ab cd" an end at 0 moves to 3. The end stops at the text
    /// length and the start at the end, and false comes back only when already at that limit.
    /// </summary>
    private bool MoveToNextWord(TextPatternRangeEndpoint endpoint)
    {
        if (endpoint == TextPatternRangeEndpoint.End && this._endpoint == this._text.Length ||
            endpoint == TextPatternRangeEndpoint.Start && this._start == this._endpoint)
            return false;
        bool seenSpace = false;
        if (endpoint == TextPatternRangeEndpoint.End)
            while (this._endpoint < this._text.Length)
            {
                if (Char.IsWhiteSpace(this._text[this._endpoint]))
                    seenSpace = true;
                else if (seenSpace)
                    break;
                this._endpoint++;
            }
        else
            while (this._start < this._endpoint)
            {
                if (Char.IsWhiteSpace(this._text[this._start]))
                    seenSpace = true;
                else if (seenSpace)
                    break;
                this._start++;
            }
        return true;
    }
    /// <summary>
    /// Moves back until whitespace has been seen and a non-whitespace character precedes it; e.g.
    /// in "ab cd" a start at 3 moves to 1. An index equal to the text length is not read, hence the
    /// bound check.
    /// </summary>
    private bool MoveToPrevWord(TextPatternRangeEndpoint endpoint)
    {
        if (endpoint == TextPatternRangeEndpoint.End && this._endpoint == this._start ||
            endpoint == TextPatternRangeEndpoint.Start && this._start == 0)
            return false;
        bool seenSpace = false;
        if (endpoint == TextPatternRangeEndpoint.Start)
            while (this._start > 0)
            {
                if (this._start < this._text.Length && Char.IsWhiteSpace(this._text[this._start]))
                    seenSpace = true;
                else if (seenSpace)
                    break;
                this._start--;
            }
        else
            while (this._start < this._endpoint)
            {
                if (this._endpoint < this._text.Length && Char.IsWhiteSpace(this._text[this._endpoint]))
                    seenSpace = true;
                else if (seenSpace)
                    break;
                this._endpoint--;
            }
        return true;
    }
    /// <summary>
    /// The start only goes as far as the current end, not to the text end.
    /// </summary>
    private int MoveEndpointForwardToEnd(TextPatternRangeEndpoint endpoint)
    {
        if (endpoint == TextPatternRangeEndpoint.End && this._endpoint == this._text.Length ||
            endpoint == TextPatternRangeEndpoint.Start && this._start == this._endpoint)
            return 0;
        if (endpoint == TextPatternRangeEndpoint.End)
            this._endpoint = this._text.Length;
        else
            this._start = this._endpoint;
        return 1;
    }
    /// <summary>
    /// The end only goes back as far as the start, not to index 0.
    /// </summary>
    private int MoveEndpointBackwardToBegining(TextPatternRangeEndpoint endpoint)
    {
        if (endpoint == TextPatternRangeEndpoint.End && this._endpoint == this._start ||
            endpoint == TextPatternRangeEndpoint.Start && this._start == 0)
            return 0;
        if (endpoint == TextPatternRangeEndpoint.Start)
            this._start = 0;
        else
            this._endpoint = this._start;
        return -1;
    }

    public void RemoveFromSelection()
    {
    }

    /// <summary>
    /// No scrolling is performed; the call has no effect.
    /// </summary>
    public void ScrollIntoView(bool alignToTop)
    {
    }
    /// <summary>
    /// The control's selection is not changed; the call has no effect.
    /// </summary>
    public void Select()
    {
    }
}
