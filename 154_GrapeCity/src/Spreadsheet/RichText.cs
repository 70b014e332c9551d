namespace GrapeCity.Spreadsheet;

using System;
using System.Xml;
using System.ComponentModel;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.CalcEngine;

/// <summary>Represents a Rich Text string, also referred to as a Rich String, which is a string containing formatted runs.</summary>
public sealed class RichText : IEquatable<RichText>, IConvertible, ICloneable<RichText>
{
	/// <summary>Gets the "\n\r" characters for linefeeds in texts.</summary>
	internal static char[] NewLineCharacters = new char[] { '\n', '\r' };

    private string _text;
    internal DynamicArray<Run> _runs;

    internal RichText() : base() => _runs = new DynamicArray<Run>(0);

    /// <summary>Initializes a new instance of the <see cref="GrapeCity.Spreadsheet.RichText"/> class with the specified text.</summary>
    public RichText(string text) : this(text, true) { }
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static string Normalize(string text) => text.Replace("\r\n", "\n");

    internal RichText(string text, bool normalizeText)
    {
        if (!String.IsNullOrEmpty(text))
        {
            _text = normalizeText ? Normalize(text) : text;
        }
        _runs = new DynamicArray<Run>(0);  
    }
    
    internal RichText(string text, ref DynamicArray<Run> runs)
    {
        if(text != null)
        {
            _text = Normalize(text);
        }
        _runs = runs;
    }

    internal void Normalize()
    {
        if(_text == null) 
        {
            return;
        }
        var index = _text.IndexOf('\r', 0);
        while(index >= 0)
        {
            Overwrite(index, 1, "");
            index = _text.IndexOf('\r', index);
        }
    }

    /// <summary>Gets the plain text of the rich text string.</summary>
    /// <value>A string that represents the plain text of the rich text string.</value>
    public string Text
    {
        get { return _text; }
    }

    /// <summary>Creates a deep copy of the current instance.</summary>
    public RichText Clone()
    {
        DynamicArray<Run> runs = _runs.Clone();
        return new RichText(_text, ref runs);
    }

    /// <summary>Appends a text to the end of the rich text string being built by this instance and inherits the current format.</summary>
    /// <param name="text">A text to append.</param>
    /// <remarks><p> If <see cref="GrapeCity.Spreadsheet.RichText.Text"/> has been set through the constructor at the time of calling this method, this method will be overridden the text.</p></remarks>
    public void Append(string text)
    {
        int length = _runs._size;
        if (length > 0)
        {
            // Extends the last run so text appended after it keeps the same format. With no runs
            // the new text stays unformatted.
            _runs._innerArray[length - 1]._length += text.Length;
        }
        _text += text;
    }

    /// <summary> Appends a text to the end of the rich text string being built by this instance and use the specified Font to format the range.</summary>
    /// <param name="text">A text to append.</param>
    /// <param name="font">A Font class to format the appended text with.</param>
    /// <remarks><p> If <see cref="GrapeCity.Spreadsheet.RichText.Text"/> had been set through the constructor at the time of calling this method, this method overridden the text.</p></remarks>
    public void Append(string text, Font font)
    {
        if (!String.IsNullOrEmpty(text))
        {
            text = Normalize(text);
        }
        // The new run starts at the current end of the text. A null text counts as length 0.
        int start = (_text == null) ? 0 : _text.Length;
        int count = _runs._size;
        // The last run ends exactly at the append point and has an equal font, so it is lengthened
        // and no new run is added.
        if ((count > 0) && ((_runs._innerArray[count - 1].After == start) && _runs._innerArray[count - 1]._font.Equals(ref font)))
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            _runs._innerArray[count - 1]._length += text.Length;
        }
        else
        {
            if (string.IsNullOrEmpty(text))
            {
                // An empty append over a trailing empty run without a picture folds the font into
                // that run. This keeps zero-length runs from piling up at the end.
                if ((count > 0) && (_runs._innerArray[count - 1]._picture == null) && (count > 0) && (_runs._innerArray[count - 1]._length == 0))
                {
                    _runs._innerArray[count - 1]._font.Composite(ref font, false, false);
                    return;
                }
                // An empty append still records a zero-length run at the end, so later text
                // appended through Append(string) picks up this font.
                _runs.Add(new Run(start, 0, font));
                return;
            }
            else
            {
                _runs.Add(new Run(start, text.Length, font));
            }
        }
        _text += text;
    }
	
	internal bool IsUnifiedFormat()
	{
		var count = RunCount;
		// True when there are no runs, or one run that covers the whole text. For example, a run
		// of length 5 over "Hello" counts as unified.
		return count == 0 || count == 1 && _runs._innerArray[0].Length == _text.Length;
	}

    /// <summary> Gets the count of formatted runs.</summary>
    /// <value>The count of formatted runs.</value>
    public int RunCount
    {
        get { return _runs._size; }
    }

	[EditorBrowsable(EditorBrowsableState.Never)]
	public Font GetCommonFont(IWorkbook workbook)
	{
		int runCount = _runs._size;
		if( runCount != 0 ) 
		{
			// Runs that leave attributes unset are completed from the workbook's Normal style font
			// before they are compared.
			Font normalFont =((Workbook)workbook)._styles.GetNormalStyleRef()._font;
			GetRun(0, out var start, out var length, out Font found);
			if(found._attributes != FontAttributes.All) 
			{
				found.Merge(ref normalFont, true);
			}
			// Text before the first run uses the Normal font, so that text also narrows the common
			// setting.
			if(start != 0) 
			{
				found.GetCommonSetting(ref normalFont);
			}
			var lastEnd = start + length;
			
			for(int index = 1; index < runCount; ++index)
			{
				GetRun(index, out start, out length, out var run);
				if(run._attributes != FontAttributes.All) 
				{
					run.Merge(ref normalFont, true);
				}
				// A gap between two runs is unformatted text, which also has to agree with the
				// Normal font.
				if(start != lastEnd) 
				{
					found.GetCommonSetting(ref normalFont);
				}
				lastEnd = start + length;
				found.GetCommonSetting(ref run);
			}
			// Unformatted text after the last run also narrows the result toward the Normal font.
			if(lastEnd != _text.Length) 
			{
				found.GetCommonSetting(ref normalFont);
			}
			return found;
		}
		return Font.Empty;
	}

    // Index in ranges.
    /// <summary>Gets the one of the formatted runs.</summary>
    /// <param name="index">A zero-based index of the formatted run.</param>
    /// <param name="start">A zero-based index of the start position of the range.</param>
    /// <param name="length">The length, in characters, of the range.</param>
    /// <param name="font">When this method returns, contains a <see cref="GrapeCity.Spreadsheet.Font"/> class of the range, if the count exists; otherwise, the <see cref="GrapeCity.Spreadsheet.Font.Empty" /> value.</param>
    public void GetRun(int index, out int start, out int length, out Font font)
    {
        Run[] runs = _runs._innerArray;
        Run r = runs[index];
        start = r._start;
        length = r._length;
        font = r._font;
    }

    private int FindRun(int position)
    {
        return FindRun(position, 0, _runs._size - 1);
    }

    /// <summary>
    /// Binary search over runs sorted by start. It returns the index of the run that contains the
    /// position. Otherwise it returns the complement of the insertion point, as Array.BinarySearch
    /// does. For example, with runs [0,3) and [5,8), position 4 gives ~1.
    /// </summary>
    private int FindRun(int position, int low, int high)
    {
        if (high >= 0)
        {
            var runs = _runs._innerArray;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                int runStart = runs[middle]._start;
                if (runStart <= position)
                {
                    if (runStart + runs[middle]._length > position)
                    {
                        return middle;
                    }
                    low = middle + 1;
                }
                else
                {
                    high = middle - 1;
                }
            }
            // Runs must stay sorted and must not overlap, or this search breaks.
            return ~low;
        }
        // With no runs it returns -1, which is ~0, meaning insert at 0.
        return -1;
    }

    /// <summary>
    /// Adds the delta to the start of every run from the index onward. Callers call this after the
    /// text length changes at a point before those runs.
    /// </summary>
    private void ShiftRuns(int index, int delta)
    {
        var runs = _runs._innerArray;
        for (int count = _runs._size; index < count; index++)
        {
            runs[index]._start += delta;
        }
    }

    /// <summary>Retrives the font in which the character at the given index is formatted. </summary>
    /// <param name="start">Character index</param>
    /// <returns>Font of the character at the given index. Returns the <see cref="GrapeCity.Spreadsheet.Font.Empty" />  if the run was not formatted with a font.</returns>
    public Font GetFormat(int start)
    {
        // A position equal to Length is allowed, so the format at the end of the text can be read.
        if ((start >= 0) && (start <= ((_text == null) ? 0 : _text.Length)))
        {
            int index = FindRun(start);
            if (index < 0)
            {
                // A position in a gap takes the run to its left. The result is -1 when there is no
                // run to the left.
                index = ~index - 1;
            }
            if ((index >= 0) && (index < _runs._size))
            {
                return _runs._innerArray[index]._font;
            }
        }
        return Font.EmptyInternal;
    }

    /// <summary>Gets the length of the plain text of the rich text string. </summary>
    public int Length
    {
        get
        {
            if (_text != null)
            {
                return _text.Length;
            }
            return 0;
        }
    }

    /// <summary>  Applies the font to the section of the rich text starting at the given position and running for the given number of characters.</summary>
    /// <param name="start">Starting character</param>
    /// <param name="length">Length of the section in characters</param>
    /// <param name="font">Font to be applied</param>
    public void Format(int start, int length, Font font)
    {
        Format(start, length, ref font);
    }

    /// <summary>Applies the font to the entire rich text.</summary>
    /// <param name="font">Font to be applied</param>
    public void Format(Font font)
    {
        Format(0, Length, ref font);
    }

    internal void Format(ref Font font)
    {
        Format(0, Length, ref font);
    }

    internal void Format(int start, int length, ref Font font)
    {
        Run[] runs = _runs._innerArray;
        int numRuns = _runs._size;

        // No-op when the font sets no attributes, the range runs past the end, or it is empty and
        // there are no runs. A zero-length range with runs present goes on.
        if ((font._attributes == FontAttributes.None) || (length < 0) || (start + length > Length) || ((length == 0) && (numRuns == 0)))
        {
            return;
        }

        int end = start + length;
        int startRun = FindRun(start, 0, numRuns - 1);

        // A font that sets every attribute replaces the existing formatting. A partial font is
        // composited onto the runs it overlaps further down.
        if (font._attributes == FontAttributes.All)
        {
            // Check if we can merge the new format into an existing run.
            bool canMerge;
            if (startRun >= 0)
            {
                // The start offset is in an existing run
                if (runs[startRun]._font.Equals(ref font))
                {
                    canMerge = true;
                }
                else if ((startRun > 0) && (runs[startRun - 1].After == start) && (runs[startRun - 1]._font.Equals(ref font)))
                {
                    // The previous run ends at our start index and has the correct format
                    startRun--;
                    canMerge = true;
                }
                else
                {
                    canMerge = false;
                }
            }
            else
            {
                // The start index does not hit any of our ranges
                startRun = ~startRun;
                if (startRun >= numRuns)
                {
                    // Append a new range after all existing ones
                    _runs.Insert(startRun, new Run(start, length, font));
                    RemoveRedundantRuns();
                    return;
                }
                if ((startRun > 0) && (runs[startRun - 1].After == start) && (runs[startRun - 1]._font.Equals(ref font)))
                {
                    // To the left is a range ending at our start index with the correct format
                    startRun--;
                    canMerge = true;
                }
                else
                {
                    canMerge = false;
                }
            }

            if (canMerge)
            {
                // We have to check how much space we can take up at the right
                int endRun = FindRun(end - 1, startRun, numRuns - 1);
                if (endRun >= 0 && runs[endRun]._font.Equals(ref font))
                {
                    // The end offset is in a run with the correct format.
                    // We know we can extend that run to the full range.
                    end = runs[endRun].After;
                }
                else
                {
                    // When end-1 falls in a gap, this finds the first run to its right. When it
                    // falls in a run with another font, this moves to the following run.
                    endRun = endRun >= 0 ? endRun + 1 : ~endRun;
                    if (endRun < numRuns && runs[endRun]._start == end && runs[endRun]._font.Equals(ref font))
                    {
                        // The run to the right has a nice start index and the correct format
                        end = runs[endRun].After;
                    }
                    else
                    {
                        canMerge = false;
                    }
                }

                if (canMerge)
                {
                    // We can use this existing run for the unformatted text
                    runs[startRun]._length = end - runs[startRun]._start;

                    // Clean up the merged runs
                    if (startRun < endRun)
                    {
                        _runs.RemoveRange(startRun + 1, endRun - startRun);
                    }
                    RemoveRedundantRuns();
                    return;
                }
            }

            // Replace the formatting of the range
            ClearFormat(start, length);
            // After ClearFormat the start lies in a gap, so the complement gives the insertion
            // index.
            int insertAt = ~FindRun(start);
            if (insertAt > 0)
            {
                // Refetches the array because ClearFormat may have inserted a run and reallocated
                // it.
                runs = _runs._innerArray;
                int previous = insertAt - 1;
                if (runs[previous].After == start && runs[previous]._font.Equals(ref font))
                {
                    runs[previous]._length = start + length - runs[previous]._start;
                    RemoveRedundantRuns();
                    return;
                }
            }
            _runs.Insert(insertAt, new Run(start, length, font));
            RemoveRedundantRuns();
            return;
        }

        {
            // Add new / modify existing runs
            int desiredStart = start;
            int desiredLength = length;

            while (true)
            {
                if (startRun >= 0) // we are inside an existing range
                {
                    // Takes a copy of the struct. Writes to the array do not change firstRun.
                    var firstRun = runs[startRun];
                    if (firstRun._start == start) // the existing range begins at our start position
                    {
                        if (firstRun.After == end) // the existing range ends exactly at our end position
                        {
                            runs[startRun]._font = runs[startRun]._font.CompositeData(ref font);
                            RemoveRedundantRuns();
                            return;
                        }
                        else if (firstRun.After > end) // our range ends within the current run
                        {
                            // modify the current format, leaving a part unchanged
                            runs[startRun]._length = length;
                            runs[startRun]._font = runs[startRun]._font.CompositeData(ref font);
                            // The copy of the original run becomes the unchanged tail that starts
                            // at end.
                            firstRun._start = end;
                            firstRun._length -= length;
                            _runs.Insert(startRun + 1, firstRun);
                            RemoveRedundantRuns();
                            return;
                        }
                        else  // our range ends after the current range
                        {
                            // modify the existing range and look to the next
                            runs[startRun]._font = runs[startRun]._font.CompositeData(ref font);
                            start = firstRun.After;
                            ++startRun;
                        }
                    }
                    else
                    {
                        // the range begins at an earlier position than our start
                        _runs._innerArray[startRun]._length = start - firstRun._start;
                        ++startRun;
                        if (firstRun.After >= end)
                        {
                            // insert a new range
                            _runs.Insert(startRun, new Run(start, length, firstRun._font.CompositeData(ref font)));
                            if (firstRun.After > end)
                            {
                                // the range ends within our range. adjust it and insert a new one to the right
                                start += length;
                                _runs.Insert(startRun + 1, new Run(start, firstRun.After - start, firstRun._font));
                            }
                            // This path returns without RemoveRedundantRuns or the merge pass
                            // below.
                            return; // we are ready
                        }
                    }
                }
                else
                {
                    // we are within the gap to the left of an existing range
                    startRun = ~startRun;
                }

                // Each loop step formats a gap or a run and moves start forward until the range is
                // covered.
                if (startRun >= _runs._size)
                {
                    break; // no more ranges. continue with the appending logic below
                }
                else if (_runs._innerArray[startRun]._start >= end)
                {
                    // insert a new range
                    _runs.Insert(startRun, new Run(start, end - start, font));
                    RemoveRedundantRuns();
                    return;
                }

                var gap = _runs._innerArray[startRun]._start - start;
                if (gap > 0)
                {
                    // insert a new range filling the gap
                    int nextStart = runs[startRun]._start;
                    _runs.Insert(startRun, new Run(start, nextStart - start, font));
                    // The insert may have grown the backing array, so runs is reloaded.
                    runs = _runs._innerArray;
                    start = nextStart;
                    ++startRun;
                }
                else
                {
                    start = runs[startRun]._start;
                }
                length = end - start;
            } // while(true)
                // insert/add a new range
            _runs.Insert(startRun, new Run(start, end - start, font));

            // Optimization: Clean up ranges being next to each other with equal formats.
            int firstOverlapping = FindRun(desiredStart);
            // For a range of 0 or 1 characters the first and last overlapping runs are the same.
            int lastOverlapping = (desiredLength <= 1) ? firstOverlapping : FindRun(desiredStart + desiredLength - 1);
            while (firstOverlapping < lastOverlapping)
            {
                int nextRun = firstOverlapping + 1;
                if ((_runs._innerArray[firstOverlapping].After == _runs._innerArray[nextRun]._start) && _runs._innerArray[firstOverlapping]._font.Equals(ref _runs._innerArray[nextRun]._font))
                {
                    _runs._innerArray[firstOverlapping]._length += _runs._innerArray[nextRun]._length;
                    _runs.RemoveAt(nextRun);
                    lastOverlapping--;
                }
                else
                {
                    firstOverlapping++;
                }
            }

            RemoveRedundantRuns();
            return;
        }
    }

    private void RemoveRedundantRuns()
    {
        var runs = _runs._innerArray;
        // run 'font' removal of redundant color
        for(int k = _runs._size - 1; k >= 0; --k) 
        {
            // Removes runs whose only attribute is an automatic color. Such a run formats nothing,
            // so dropping it leaves the rendered text the same.
            if(runs[k]._font._attributes == FontAttributes.Color && runs[k]._font._color.IsAutoColor()) 
            {
                _runs.RemoveAt(k);
            }
        }
    }

    /// <summary>
    /// Combines the font with existing formatting in two passes. The first pass composites onto
    /// each run the range overlaps. The second pass formats the unformatted gaps with the font on
    /// its own.
    /// </summary>
    internal void Composite(int start, int length, ref Font font)
    {
        if (length <= 0)
        {
            return;
        }
        int stop = ((_text == null) ? 0 : _text.Length);
        var end = start + length;
        var position = start;
        do
        {
            int startRun = FindRun(position);
            if (startRun < 0)
            {
                startRun = ~startRun;
                // The position is in a gap. It jumps to the next run's start, or to the end of the
                // text when no run follows.
                position = (startRun < _runs._size) ? _runs._innerArray[startRun]._start : stop;
                if (position >= end)
                {
                    break;
                }
            }
            Font font2 = _runs._innerArray[startRun]._font;
            font2.Composite(ref font, false, false);
            var rangeEnd = _runs._innerArray[startRun].After;
            // Limits the length to the part of this run inside the range. For example, a run
            // [2,10) with the range ending at 6 and the position at 4 gives length 2.
            Format(position, Math.Min(Math.Min(end, rangeEnd) - position, _runs._innerArray[startRun]._length), font2);
            position = rangeEnd;
        }
        while (position < end);
        position = start;
        do
        {
            var startRun = FindRun(position);
            if (startRun < 0)
            {
                startRun = ~startRun;
            }
            else
            {
                if (startRun >= _runs._size)
                {
                    break;
                }
                position = _runs._innerArray[startRun].After;
                ++startRun;
            }
            var end2 = (startRun < _runs._size) ? _runs._innerArray[startRun]._start : end;
            if (position >= end2)
            {
                break;
            }
            Format(position, end2 - position, font);
            position = end2;
        }
        while (position < end);
        if (position < end)
        {
            Format(position, end - position, font);
        }
        // Merges touching equal-font neighbours from the first run of the range up to the last
        // run.
        position = FindRun(start);
        while (position < _runs._size - 1)
        {
            if (_runs._innerArray[position].After == _runs._innerArray[position + 1]._start && _runs._innerArray[position]._font.Equals(ref _runs._innerArray[position + 1]._font))
            {
                _runs._innerArray[position]._length += _runs._innerArray[position + 1]._length;
                _runs.RemoveAt(position + 1);
            }
            else
            {
                position++;
            }
        }
    }

    /// <summary>Clears any formatting information from this instance.</summary>
    public void ClearFormat()
    {
        // Drops all runs and leaves the text unchanged.
        _runs = new DynamicArray<Run>(0);
    }

    /// <summary>Clears any formatting information from the given range.</summary>
    /// <param name="start">Range Start. </param>
    /// <param name="length">Length of the range. </param>
    public void ClearFormat(int start, int length)
    {
        var runs = _runs._innerArray;
        int end = start + length;
        int startRun = FindRun(start);
        if (startRun >= 0)
        {
            // A run that begins before the range is cut at start. If it also extends past the end,
            // its tail is put back as a new run.
            if (runs[startRun]._start < start)
            {
                var runEnd = runs[startRun].After;
                runs[startRun]._length = start - runs[startRun]._start;
                if (runEnd > end)
                {
                    _runs.Insert(startRun + 1, new Run(end, runEnd - end, runs[startRun]._font));
                    return;
                }
                startRun++;
            }
        }
        else
        {
            startRun = ~startRun;
        }
        var lastIndex = end - 1;
        var endRun = FindRun(lastIndex, startRun, _runs._size - 1);
        if (endRun >= 0)
        {
            // A run that extends past the range is cut at the front so it starts at end, and then
            // it is kept.
            if (runs[endRun].After > end)
            {
                int delta = end - runs[endRun]._start;
                runs[endRun]._start = end;
                runs[endRun]._length -= delta;
                endRun--;
            }
        }
        else
        {
            // end-1 is in a gap, so the last run to remove is the one before the insertion point.
            endRun = ~endRun - 1;
        }
        if (startRun <= endRun)
        {
            _runs.RemoveRange(startRun, endRun - startRun + 1);
        }
    }

    /// <summary>Replaces the text from a specified start position with a new text.</summary>
    /// <param name="start">Start of the range.</param>
    /// <param name="length">Length of the range.</param>
    /// <param name="text">Text to be placed instead of the range provided.</param>
    public void Overwrite(int start, int length, string text)
    {
        if (!String.IsNullOrEmpty(text))
        {
            text = Normalize(text);
        }

        if (length <= 0)
        {
            Insert(start, text);
            return;
        }

        Font rFont;
        var runs = _runs._innerArray;
        int index = FindRun(start);
        // The replacement text takes the font of the run at start, unless start is exactly where
        // that run begins. Position 0 always takes the run's font.
        if (index >= 0 && (start != runs[index]._start || start == 0))
        {
            rFont = runs[index]._font;
        }
        else
        {
            if (index < 0)
            {
                index = ~index;
            }
            // At a run boundary the text takes the font of the run that ends at start.
            if (index > 0 && start == runs[index - 1].After) // Offset = 0 should not hit here since the fond should be replaced!!
            {
                rFont = runs[index - 1]._font;
            }
            else
            {
                rFont = Font.EmptyInternal;
            }
        }
        ClearFormat(start, length);
        // After ClearFormat, start lies in a gap, and the complement gives the index of the next
        // run.
        index = ~FindRun(start);
        var textLength = text == null ? 0 : text.Length;
        if (!rFont.IsEmpty())
        {
            if (index > 0 && _runs._innerArray[index - 1].After == start)
            {
                _runs._innerArray[index - 1]._length += textLength;
            }
            else
            {
                _runs.Insert(index, new Run(start, textLength, rFont));
                index++;
            }
        }
        int deltaLength = textLength - length;
        // Runs after the replacement move by the change in length. For example, replacing 3
        // characters with 5 moves them by +2.
        ShiftRuns(index, deltaLength);
        _text = Overwrite(_text, start, length, text);
    }

    /// <summary>
    /// Splices newText into text over [start, start+length). A start past the end appends. A length
    /// that covers the whole text drops the rest.
    /// </summary>
    internal static string Overwrite(string text, int start, int length, string newText)
    {
        int stop = (text == null ? 0 : text.Length);
        if (start > 0)
        {
            if (length >= stop)
            {
                return text.Substring(0, start) + newText;
            }
            if (start >= stop)
            {
                return text + newText;
            }
            return text.Substring(0, start) + newText + text.Substring(start + length);
        }
        if (length >= stop)
        {
            return newText;
        }
        return newText + text.Substring(start + length);
    }

    /// <summary>
    /// A null text fails at text.Length.
    /// </summary>
    internal void Insert(int start, string text)
    {
        if (text != null)
        {
            text = Normalize(text);
        }
        int textLength = text.Length;
        var index = FindRun(start);
        // Text inserted inside a run, or at its start, extends that run. Runs after it are
        // shifted.
        if (index >= 0)
        {
            _runs._innerArray[index]._length += textLength;
            index++;
        }
        else
        {
            index = ~index;
        }
        ShiftRuns(index, textLength);
        if (start == 0)
        {
            _text = text + _text;
            return;
        }
        if (start >= _text.Length)
        {
            _text += text;
            return;
        }
        _text = _text.Substring(0, start) + text + _text.Substring(start);
    }

    /// <summary> Determines whether this instance and a specified object, which must also be a RichText object, have the same value.</summary>
    /// <param name="other">A re object to compare to this instance.</param>
    /// <returns>true if the object uses the same value as this instance; otherwise, false.</returns>
    public sealed override bool Equals(object other)
    {
        var other2 = other as RichText;
        return other2 != null && Equals(other2);
    }

    /// <summary>Returns the hash code for this RichText object's value.</summary>
    /// <returns>A 32-bit signed integer hash code.</returns>
    public override int GetHashCode()
    {
        // Only the text is hashed. RichText values with equal text and different runs share a
        // hash, which fits Equals.
        if (_text != null)
        {
            return _text.GetHashCode();
        }
        return 0;
    }

    // Series of formatted characters.

    internal struct Run
    {
        internal static Run EmptyInternal;

        static Run()
        {
            Run.EmptyInternal._font = Font.EmptyInternal;
        }

        // Fields
        internal int _start;
        internal int _length;
        internal Graphic _picture;
        internal Font _font;

        // Methods
        public Run(int start, int length, Font rPr)
        {
            _picture = null;
            _start = start;
            _length = length;
            _font = rPr;
        }

        public Run(int start, int length, IFont rPr)
            : this(start, length, Run.GetFontData(rPr))
        {
        }

        private static Font GetFontData(IFont font)
        {
            VerticalTextAlignment vAlign = font.Subscript ? VerticalTextAlignment.Subscript : font.Superscript ? VerticalTextAlignment.Superscript : VerticalTextAlignment.Baseline;
            return new Font(font.Name, font.Size, font.FontStyle, font.Color, font.Underline, vAlign, font.ThemeFont);
        }

        /// <include file='../Runtime/Doc/Text.doc.xml' path='docs/To[@name="RichString.Run.Start"]/*' />
        public int Start
        {
            get { return _start; }
        }

        /// <include file='../Runtime/Doc/Text.doc.xml' path='docs/To[@name="RichString.Run.After"]/*' />
        internal int After
        {
            get { return _start + _length; }
        }

        /// <include file='../Runtime/Doc/Text.doc.xml' path='docs/To[@name="RichString.Run.Length"]/*' />
        public int Length
        {
            get { return _length; }
        }

        /// <include file='../Runtime/Doc/Text.doc.xml' path='docs/To[@name="RichString.Run.Font"]/*' />
        public Font Font
        {
            get { return _font; }
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj is Run)
            {
                Run other = (Run)obj;
                return (_start == other._start) && (_length == other._length) && _font.Equals(ref other._font);
            }
            return false;
        }

        internal bool Equals(ref Run r)
        {
            return _start == r._start && _length == r._length && _font.Equals(ref r._font);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The hash leaves out the font. Runs that are equal always have equal start and
            // length, so they hash the same.
            return _start ^ _length;
        }
    }

	#region IEquatable<RichText> implementation
	/// <summary> Determines whether this instance and another specified RichText object have the same value.</summary>
	/// <param name="other">A RichText object to compare to this instance.</param>
	/// <returns>true if the object uses the same value as this instance; otherwise, false.</returns>
	public bool Equals(RichText other) 
	{
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}	
		if (other != null && string.Equals(_text, other._text)) 
		{
			int size = _runs._size;
			if (other._runs._size == size) 
			{
				var otherRuns = other._runs._innerArray;
				var thisRuns = _runs._innerArray;
				for (int i = 0; i < size; ++i) 
				{
					if (!otherRuns[i].Equals(ref thisRuns[i])) 
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}
	#endregion

	#region IConvertible implementation

	/// <summary>Returns this RichText object as a string.</summary>
	public override string ToString()
	{
		return _text;
	}

	TypeCode IConvertible.GetTypeCode()
	{
		return TypeCode.Object;
	}

	bool IConvertible.ToBoolean(IFormatProvider provider)
	{
		return Convert.ToBoolean(_text, provider);
	}

	char IConvertible.ToChar(IFormatProvider provider)
	{
		return Convert.ToChar(_text, provider);
	}

	sbyte IConvertible.ToSByte(IFormatProvider provider)
	{
		return Convert.ToSByte(_text, provider);
	}

	byte IConvertible.ToByte(IFormatProvider provider)
	{
		return Convert.ToByte(_text, provider);
	}

	short IConvertible.ToInt16(IFormatProvider provider)
	{
		return Convert.ToInt16(_text, provider);
	}

	ushort IConvertible.ToUInt16(IFormatProvider provider)
	{
		return Convert.ToUInt16(_text, provider);
	}

	int IConvertible.ToInt32(IFormatProvider provider)
	{
		return Convert.ToInt32(_text, provider);
	}

	uint IConvertible.ToUInt32(IFormatProvider provider)
	{
		return Convert.ToUInt32(_text, provider);
	}

	long IConvertible.ToInt64(IFormatProvider provider)
	{
		return Convert.ToInt64(_text, provider);
	}

	ulong IConvertible.ToUInt64(IFormatProvider provider)
	{
		return Convert.ToUInt64(_text, provider);
	}

	float IConvertible.ToSingle(IFormatProvider provider)
	{
		return Convert.ToSingle(_text, provider);
	}

	double IConvertible.ToDouble(IFormatProvider provider)
	{
		return Convert.ToDouble(_text, provider);
	}

	decimal IConvertible.ToDecimal(IFormatProvider provider)
	{
		return Convert.ToDecimal(_text, provider);
	}

	DateTime IConvertible.ToDateTime(IFormatProvider provider)
	{
		return Convert.ToDateTime(_text, provider);
	}

	string IConvertible.ToString(IFormatProvider provider)
	{
		return _text;
	}

	object IConvertible.ToType(Type type, IFormatProvider provider)
	{
		return _text == null ? null : ((IConvertible)_text).ToType(type, provider);
	}
	#endregion

	internal void ReadRichText(XmlReader reader)
    {
        do
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    // A text run element is read as a run of properties and text, then appended.
                    // Any other element is skipped.
                    if (reader.LocalName == "r") // Text Run (1.5.11)
                    {
                        var rPr = Font.EmptyInternal;
                        string text = null;

                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement)
                                break;

                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // A one-letter child name is the text element. Any longer name is
                                // read as run properties.
                                if (reader.LocalName.Length == 1) // Run Text (1.5.21)
                                    text = OpenXmlHelper.UnescapeXml(reader.ReadString());
                                else // Run Properties (1.5.23)
                                {
                                    // Found properties start from the import base font, not from
                                    // the empty font.
                                    rPr = Font.ImportEmptyInternal;
                                    if (!reader.IsEmptyElement)
                                        OpenXmlHelper.ReadFont(reader, ref rPr);
                                }
                            }
                        }
                        Append(text, rPr);
                    }
                    else
                        OpenXmlHelper.IgnoreReadingElement(reader);
                    break;
            }
        }
        while (reader.Read() && reader.NodeType != XmlNodeType.EndElement); // skip over r:String (Rich Text String)
    }

	/// <summary>
	/// tagPart selects the output: true writes only the opening tags, false writes only the closing
	/// tags, and null writes a whole run. The closing order mirrors the opening order, so the
	/// elements nest.
	/// </summary>
	private void WriteRunAsHtml(XmlWriter writer, ColorManager colorManager, Workbook workbook, string text, ref Run run, bool? tagPart)
	{
		int length = run.Length;
		if(length == 0 && !tagPart.HasValue) 
		{
			return;
		}
		ref var rPr = ref run._font;
		if(rPr.IsEmpty()) 
		{
			if(!tagPart.HasValue) 
			{
				writer.WriteString(text.Substring(run._start, length));
			}
		}
		else
		{
			bool strikeInside = false;
			if(tagPart != false) 
			{
				switch(rPr.VerticalAlign)
				{
					case VerticalTextAlignment.Superscript:
						writer.WriteStartElement("sup");
						break;
					case VerticalTextAlignment.Subscript:
						writer.WriteStartElement("sub");
						break;
				}
				if(rPr.Bold) 
				{
					writer.WriteStartElement("b");
				}
				if(rPr.Italic) 
				{
					writer.WriteStartElement("i");
				}
				writer.WriteStartElement("span");
				writer.WriteStartAttribute("style");
				switch(rPr.Underline)
				{
					case UnderlineStyle.Single:
					case UnderlineStyle.SingleAccounting:
						writer.WriteString(rPr.Strikethrough ? "text-decoration:underline line-through;" : "text-decoration:underline;");
						break;
					case UnderlineStyle.Double:
					case UnderlineStyle.DoubleAccounting:
						// A double underline takes the text-decoration slot. Strikethrough is then
						// written as an s element around the text.
						strikeInside = rPr.Strikethrough;
						writer.WriteString("text-decoration:underline double;");
						break;
					default:
						writer.WriteString(rPr.Strikethrough ? "text-decoration:line-through;" : "text-decoration:none;");
						break;
				}
				if((rPr._attributes & FontAttributes.Size) != FontAttributes.None) 
				{
					writer.WriteString("font-size:");
					writer.WriteString(Math.Round(rPr.Size, 2, MidpointRounding.AwayFromZero).ToString());
					writer.WriteString("pt;");
				}
				if((rPr._attributes & FontAttributes.Color) != FontAttributes.None) 
				{
					writer.WriteString("color:");
					writer.WriteString(colorManager.ToHtml(workbook, rPr._color));
				}
				writer.WriteEndAttribute();
			}
			if(!tagPart.HasValue) 
			{
				if(strikeInside) 
				{
					writer.WriteElementString("s", text.Substring(run._start, length));
				}
				else 
				{
					writer.WriteString(text.Substring(run._start, length));
				}
			}
			if(!tagPart.GetValueOrDefault()) 
			{
				writer.WriteEndElement();
				if(rPr.Italic) 
				{
					writer.WriteEndElement();
				}
				if(rPr.Bold) 
				{
					writer.WriteEndElement();
				}
				// Closes the sup or sub element opened above. A zero value means baseline, where
				// no element was opened.
				if(rPr.VerticalAlign != 0) 
				{
					writer.WriteEndElement();
				}
			}
		}
	}

    internal void WriteRichTextAsHtml(XmlWriter writer, Workbook workbook)
    {
        ColorManager cm = workbook._workbookSet._colorManager;
        // A pseudo-run with the Normal style font wraps the whole output as the default style. Its
        // start of -1 is never used to take text, because tagPart is never null for it.
        Run r = new Run(-1, 0, workbook._styles._workbookStyleStorage._normalNamedFont);
        WriteRunAsHtml(writer, cm, workbook, _text, ref r, true);
        var runs = _runs._innerArray;
        int count = _runs._size;
        int index = 0;
        var text = Text;
        for(int j = 0; j < count; ++j) 
        {
            var r2 = runs[j];
            // Unformatted text between runs is written as is.
            if(r2._start != index) 
            {
                writer.WriteString(text.Substring(index, (r2._start - index)));
            }
            WriteRunAsHtml(writer, cm, workbook, text, ref r2, null);
            index = r2.After;
        }
        if( index < Length ) 
        {
            writer.WriteString(text.Substring(index));
        }
        WriteRunAsHtml(writer, cm, workbook, _text, ref r, false);
    }

    internal void WriteRichText(XmlWriter writer, ExportContext context, ref char[] buffer)
    {
        var runs = _runs._innerArray;
        int runCount = _runs._size;
        int pos = 0;
        var t = Text;
        for (int j = 0; j < runCount; j++)
        {
            Run r = runs[j];
            if (r._start != pos)
            {
                writer.WriteStartElement("r");
                OpenXmlHelper.WriteEscapeXmlElement(writer, "t", t.Substring(pos, r._start - pos), ref buffer);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("r");
            if( r._font._attributes != FontAttributes.None)
            {
                OpenXmlHelper.WriteFontData(writer, context, "rPr", "rFont", ref r._font);
            }
            if (r._length != 0)
            {
                OpenXmlHelper.WriteEscapeXmlElement(writer, "t", t.Substring(r._start, r._length), ref buffer);
            }
            else
            {
                OpenXmlHelper.WriteSelfCloseElement(writer, "t");
            }
            writer.WriteEndElement();
            pos = r.After;
        }
        if (pos < Length)
        {
            writer.WriteStartElement("r");
            OpenXmlHelper.WriteEscapeXmlElement(writer, "t", t.Substring(pos), ref buffer);
            writer.WriteEndElement();
        }
    }

    internal void AppendPicture(Graphic picture)
    {
        var run = new Run
        {
            _picture = picture
        };
        int runCount = _runs._size;
        if (runCount > 0)
        {
            --runCount;
            // A picture goes before the trailing empty run. A new empty run that repeats the last
            // run's font is added after it, so later appends keep that font.
            if( _runs._innerArray[runCount]._length > 0 )
            {
                Run rr = _runs._innerArray[runCount];
                rr._start += _runs._innerArray[runCount]._length;
                rr._length = 0;
                run._start = rr._start;
                _runs.Add(run);
                _runs.Add(rr);
            }
            else
            {
                run._start = _text == null ? 0 : _text.Length;
                // The picture goes in front of the existing empty last run.
                _runs.Insert(runCount, run);
            }
        }
        else 
        {
            run._start = _text == null ? 0 : _text.Length;
            _runs.Add(ref run);
        }
    }

    public static RichText Parse(string text)
    {
        using( var sr = new System.IO.StringReader(text)) 
        {
            using( var reader = XmlReader.Create(sr) ) 
            {
                // Reads the root element, then moves past it to its content. A failed read returns
                // null.
                if( reader.Read() && reader.NodeType == XmlNodeType.Element && reader.Read() ) 
                {
                    RichText rt = new RichText();
                    rt.ReadRichText(reader);
                    return rt;
                }
            }
        }
        return null;
    }

    internal bool ContainsPicture()
    {
        var runs = _runs._innerArray;
        for (int j = 0, count = _runs._size; j < count; j++)
        {
            if (runs[j]._picture != null)
            {
                return true;
            }
        }
        return false;
    }
}
