/*
 * Represents one paragraph of a text body as a slice of the body's shared Text, given by
 * StartIndex and Length, plus its formatting. Formatting is held either as a single defaultValue
 * or as an IntervalArray whose runs map inclusive absolute index ranges in Text to values of T.
 * The Value and SetValue setters clear one form when they fill the other. GetText and
 * GetValueRange read a run by index and fall back to the whole paragraph and defaultValue when no
 * such run exists.
 */
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

internal abstract class TextParagraph<T> where T : IEquatable<T>, new()
{

    #region Fields

    private protected TextBody<T> Body;
    internal int StartIndex;
    internal int Length;
    private IntervalArray<T> intervals;
    private protected T defaultValue;

    #endregion // Fields

    private protected TextParagraph(TextBody<T> t, int n, int l)
    {
        Body = t;
        StartIndex = n;
        Length = l;
    }

    private protected TextParagraph()
    {
    }


    #region Methods

    internal abstract void ApplyAlign(TextAlign alignment);

    private protected abstract TextParagraph<T> CreateEmpty();

    /// <summary>
    /// Copies the intervals and offsets and points the copy at body t; defaultValue is not copied
    /// here. Values that are TextFormat are replaced by the copies _e returns, and any slot left
    /// unset in formats is copied over as null.
    /// </summary>
    protected internal virtual TextParagraph<T> Clone(TextBody<T> t)
    {
        var newOne = CreateEmpty();

        if (intervals != null)
        {
            newOne.intervals = intervals.Clone();
            int n = newOne.intervals._values.Length;
            if (n > 0)
            {                    
                var formats = new TextFormat[n];
                for (int i = 0; i < n; i++)
                {
                    if (intervals._values[i] != null)
                    {
                        if (intervals._values[i] is TextFormat)
                        {
                            formats[i] = (intervals._values[i] as TextFormat)._e();
                        }
                    }
                }
                Array.Copy(formats, newOne.intervals._values, n);                    
            }
        }

        newOne.StartIndex = StartIndex;
        newOne.Length = Length;
        newOne.Body = t;

        return newOne;
    }

    internal abstract void WriteParagraph(XmlWriter a, PackagePart b, ExportContext c, bool d, ref int e, bool needUnicode);

    /// <summary>
    /// With no runs stored, a paragraph with text counts as one run in defaultValue and an empty
    /// paragraph counts as none.
    /// </summary>
    public int RunCount
    {
        get
        {
            if (IntervalStore != null && IntervalStore.ElementCount > 0)
            {
                return IntervalStore.ElementCount;
            }
            else
            {
                return Length > 0 ? 1 : 0;
            }
        }
    }

    #endregion // Methods

    /// <summary>
    /// Reads the last run's value when runs exist. Setting it on an empty paragraph stores
    /// defaultValue. Otherwise null drops all runs, and a non-null value replaces them with a
    /// single run; StartIndex 3 and Length 2 give one run over indexes 3 to 4.
    /// </summary>
    internal T Value
    {
        get
        {
            if (intervals == null)
            {
                return defaultValue;
            }
            else
            {
                return intervals._values[intervals._elementCount - 1];
            }
        }
        set
        {
            if (Length == 0)
            {
                defaultValue = value;
                intervals = null;
            }
            else
            {
                defaultValue = default;
                if (value == null)
                {
                    intervals = null;
                }
                else
                {
                    var intervalArrays = intervals;
                    if (intervalArrays == null)
                    {
                        intervals = intervalArrays = new IntervalArray<T>();
                    }
                    else
                    {
                        intervalArrays.Clear();
                    }
                    intervalArrays.Fill(StartIndex, Length, value);
                }
            }
        }
    }

    internal IntervalArray<T> IntervalStore
    {
        get { return intervals; }
        set { intervals = value; }
    }

    internal void ClearValues() 
    {
        intervals = null;
        defaultValue = default;
    }

    /// <summary>
    /// Run ends are inclusive, so a run from 3 to 4 returns two characters. An index past the last
    /// run, or no runs at all, returns the whole paragraph with defaultValue, or "" when Length is
    /// 0.
    /// </summary>
    public string GetText(int index, out T formatSetting)
    {
        if (intervals == null || index >= intervals.ElementCount)
        {
            formatSetting = defaultValue;
            if(Length != 0)
                return Body.Text.Substring(StartIndex,Length);
            return "";
        }
        else
        {
            formatSetting = intervals._values[index];
            var s = intervals._startIndexes[index];
            var e = intervals._endIndexes[index];
            if (!string.IsNullOrEmpty(Body.Text))
                return Body.Text.Substring(s, e - s + 1);
            return null;
        }
    }

    /// <summary>
    /// Both indexes are -1 when index does not name a stored run, and defaultValue is returned in
    /// that case.
    /// </summary>
    public T GetValueRange(int index, out int startIndex, out int endIndex)
    {
        T result;
        if (intervals == null || index >= intervals.ElementCount)
        {
            startIndex = endIndex = -1;
            result = defaultValue;
        }
        else
        {
            startIndex = intervals._startIndexes[index];
            endIndex = intervals._endIndexes[index];
            result = intervals._values[index];
        }
        return result;
    }

    /// <summary>
    /// The range is cleared in the existing store before Fill. defaultValue is reset because the
    /// formatting now lives in the runs.
    /// </summary>
    public void SetValue(int startIndex, int length, T setting)
    {
        var intervalArrays = intervals;
        if (intervalArrays == null)
        {
            intervals = intervalArrays = new IntervalArray<T>();
        }
        else
        {
            intervalArrays.Clear(startIndex, length);
        }
        intervalArrays.Fill(startIndex, length, setting);
        defaultValue = default;
    }
}
