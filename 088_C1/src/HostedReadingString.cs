using System;
using System.Windows.Forms;
using C1.Win.Input.GrapeCity.Editors;
using C1.Win.Input.GrapeCity.Framework.Input;

/// <summary>
/// The reading of a text box's text for ImeExtender's Intelligence output: the text is kept as
/// segments (text + reading); an IME result brings its own clauses and readings, other edits keep
/// the segments before and after the edited span, and a segment that an edit cuts is read again
/// through ImeClauseHelper (by prefix or suffix of its old reading).
/// </summary>
internal sealed class HostedReadingString : IDisposable
{
    private readonly TextBoxBase _owner;
    private SegmentCollection _segments = new SegmentCollection();
    private SegmentCollection _pendingResult;
    private string _text = string.Empty;
    private string _readingString = string.Empty;
    private Ime _ime;

    private HostedReadingString(TextBoxBase owner)
    {
        _owner = owner;
        _text = owner.Text ?? string.Empty;
        if (_text.Length > 0)
        {
            _segments = ImeClauseHelper.GetSegments(_text) ?? new SegmentCollection { new TextSegment(_text, string.Empty) };
        }
        _readingString = _segments.DisplayText;
        owner.TextChanged += Owner_TextChanged;
    }

    /// <summary>
    /// Creates the host of a control whose text edits it can follow; null for other controls.
    /// </summary>
    public static HostedReadingString Create(Control control)
    {
        if (control == null || !HasReadingOutputIndicator(control.GetType()))
        {
            return null;
        }
        return new HostedReadingString((TextBoxBase)control);
    }

    /// <summary>
    /// Whether controls of the type get a hosted reading (text boxes).
    /// </summary>
    public static bool HasReadingOutputIndicator(Type type)
    {
        return type != null && typeof(TextBoxBase).IsAssignableFrom(type);
    }

    public Control Owner
    {
        get { return _owner; }
    }

    public KanaMode KanaMode { get; set; }

    public string ReadingString
    {
        get { return _readingString; }
    }

    public event EventHandler ReadingStringChanged;

    /// <summary>
    /// Follows the IME's results while the owner has the focus.
    /// </summary>
    public void Attach(Ime ime)
    {
        if (_ime == ime)
        {
            return;
        }
        Deactivate();
        _ime = ime;
        if (_ime != null)
        {
            _ime.CompositionWindow.CompositionChanged += Ime_CompositionChanged;
        }
    }

    public void Activate(Ime ime)
    {
        Attach(ime);
    }

    public void Deactivate()
    {
        if (_ime != null)
        {
            _ime.CompositionWindow.CompositionChanged -= Ime_CompositionChanged;
            _ime = null;
        }
        _pendingResult = null;
    }

    public void Dispose()
    {
        Deactivate();
        _owner.TextChanged -= Owner_TextChanged;
    }

    private void Ime_CompositionChanged(object sender, Ime.ImeCompositionChangedEventArgs e)
    {
        if ((e.Details & Ime.ImeCompositionDetails.ResultReadingString) == 0)
        {
            return;
        }
        ConversionResult result = ImeClauseHelper.ReadResult(_ime);
        _pendingResult = result == null ? null : ImeClauseHelper.ToSegments(result);
    }

    private void Owner_TextChanged(object sender, EventArgs e)
    {
        string newText = _owner.Text ?? string.Empty;
        string oldText = _text;
        _text = newText;

        int prefix = 0;
        int max = Math.Min(oldText.Length, newText.Length);
        while (prefix < max && oldText[prefix] == newText[prefix])
        {
            prefix++;
        }
        int suffix = 0;
        while (suffix < max - prefix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
        {
            suffix++;
        }
        string inserted = newText.Substring(prefix, newText.Length - prefix - suffix);

        SegmentCollection segments = new SegmentCollection();
        segments.AddRange(Cut(0, prefix));
        if (inserted.Length > 0)
        {
            if (_pendingResult != null && _pendingResult.Text == inserted)
            {
                segments.AddRange(_pendingResult);
            }
            else
            {
                segments.Add(new TextSegment(inserted, string.Empty));
            }
        }
        segments.AddRange(Cut(oldText.Length - suffix, oldText.Length));
        _pendingResult = null;
        _segments = segments;

        string reading = _segments.DisplayText;
        if (reading != _readingString)
        {
            _readingString = reading;
            ReadingStringChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The segments of the old text's span [start, end); a segment cut at either end keeps the part
    /// inside the span, read again from the old reading.
    /// </summary>
    private SegmentCollection Cut(int start, int end)
    {
        SegmentCollection result = new SegmentCollection();
        int position = 0;
        foreach (TextSegment segment in _segments)
        {
            int segmentStart = position;
            int segmentEnd = position + segment.Text.Length;
            position = segmentEnd;
            int from = Math.Max(start, segmentStart);
            int to = Math.Min(end, segmentEnd);
            if (from >= to)
            {
                continue;
            }
            if (from == segmentStart && to == segmentEnd)
            {
                result.Add(segment);
                continue;
            }
            string part = segment.Text.Substring(from - segmentStart, to - from);
            SegmentCollection reread = null;
            if (!string.IsNullOrEmpty(segment.Reading))
            {
                reread = from == segmentStart
                    ? ImeClauseHelper.GetSegmentsByPrefix(part, segment.Reading)
                    : ImeClauseHelper.GetSegmentsBySuffix(part, segment.Reading);
            }
            if (reread != null)
            {
                result.AddRange(reread);
            }
            else
            {
                result.Add(new TextSegment(part, string.Empty));
            }
        }
        return result;
    }
}
