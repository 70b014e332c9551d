using GrapeCity.Documents.Core;
using System.Collections.Generic;
using System;

namespace GrapeCity.Documents.Word
{
  /// <summary>
  /// Represents text formatting used for Find and Replace operations.
  /// </summary>
  public class FindFormatting : IFormattingSource2
  {
    /// <summary>
    /// Created on first access by the Font property; it writes into _bag through this object's
    /// IFormattingSource2 members.
    /// </summary>
    Font _font;
    DocumentBase _document;
    ParagraphFormat _paragraphFormat;
    StyleType? _styleType;

    Dictionary<string, object> IFormattingSource2.DirectFormatting { get => _bag; }
    /// <summary>
    /// Direct formatting requirements: every entry here must be present and equal in a checked
    /// object's properties.
    /// </summary>
    Dictionary<string, object> _bag = new Dictionary<string, object>();
    /// <summary>
    /// Style filters keyed by style-type key; at least one entry must match when the bag is not
    /// empty.
    /// </summary>
    Dictionary<string, object> _filterBag = new Dictionary<string, object>();

    internal FindFormatting(DocumentBase doc)
    {
      _document = doc;
    }

    /// <summary>
    /// Yields maximal runs of consecutive markers whose formatting matches, from searchRange.Start
    /// through searchRange.End inclusive. Markers with no formatting chain are skipped and do not
    /// end a run.
    /// </summary>
    internal IEnumerable<Range> FindRanges(RangeBase searchRange)
    {
      Marker begin = null;
      Marker end = null;

      // The loop stops at End.Next, so the End marker itself is also examined.
      for (var mark = searchRange.Start; mark != searchRange.End.Next; mark = mark.Next)
      {
        var cf = GetContent(mark);
        if (cf == null)
          continue;
        if (MatchesFormat(cf))
        {
          // Only the first matching marker of a run sets begin; end keeps moving to the latest
          // match.
          begin = begin ?? mark;             
          end = mark;
        }
        else
        {
          // A non-matching marker closes the open run, if any, and the next match starts a new
          // one.
          if (begin != null)
          {
            yield return new Range(searchRange.OwnerBody, begin, end);
            begin = null;
          }
        }
      }
      // A run still open when the range is exhausted would otherwise be lost.
      if (begin != null)
      {
        yield return new Range(searchRange.OwnerBody, begin, end);
      }
    }

    /// <summary>
    /// Returns true if the specified content objects have proper formatting.
    /// </summary>
    /// <param name="contents">Content objects to check for formatting.</param>
    /// <param name="checkIfFullyFormatted">Specify false if the contents don't have
    /// to be fully formatted to return true.</param>
    internal bool AllMatch(IEnumerable<ContentObject> contents, bool checkIfFullyFormatted = false)
    {
      foreach (var cnt in contents)
      {
        var cf = GetContent(cnt);
        if (cf == null)
        {
          if (!checkIfFullyFormatted)
            continue;
          else
            return false;
        }

        if (!MatchesFormat(cf))
          return false;

      }
      return true;
    }

    bool MatchesFormat(IFormattingChain cf)
    {
      if (cf == null)
        return false;

      // An empty base key takes every property, because every key starts with the empty string.
      var all = ((IFormattingSource2)cf).GetProperties(string.Empty);

      // all our format items should be defined and equal
      foreach (KeyValuePair<string, object> kv in _bag)
      {
        if (!all.ContainsKey(kv.Key))
          return false;

        // Values are compared with Equals, so a boxed value of another type fails even when it is
        // numerically equal.
        if (!kv.Value.Equals(all[kv.Key]))
          return false;
      }

      // also check style - at least one style should match
      bool styleOk = _filterBag.Count == 0;
      if (!styleOk)
      {
        foreach (var kv in _filterBag)
        {
          if (all.ContainsKey(kv.Key))
          {
            if (kv.Value.Equals(all[kv.Key]))
              styleOk = true;
          }
        }
      }

      return styleOk;
    }

    /// <summary>
    /// The end marker of a paragraph takes the paragraph mark's formatting rather than the
    /// paragraph's own.
    /// </summary>
    IFormattingChain GetContent(Marker mark)
    {
      if (mark.Type == MarkerType.End && mark.Content is Paragraph para)
      {
        return para.Mark;
      }

      return GetContent(mark.Content);
    }

    /// <summary>
    /// Walks up the parent chain until it finds an object that carries formatting; returns null
    /// when none is found.
    /// </summary>
    IFormattingChain GetContent(ContentObject co)
    {
      var cf = co as IFormattingChain;
      while (cf == null)
      {
        co = co?.ParentContent;

        if (co == null)
          return null;

        cf = co as IFormattingChain;
      }
      return cf;
    }

    string StyleName
    {
      // Reads the filter only for the current style type; null when no type is set or nothing is
      // stored for it.
      get
      {
        var key = GetStyleKey(_styleType);
        if (key == null || !_filterBag.ContainsKey(key))
          return null;

        return _filterBag[key] as string;
      }
      // Only one of the character and paragraph style keys is kept at a time. A null style type
      // removes both keys. _styleType must be set before this setter is called.
      set
      {
        var ckey = GetStyleKey(StyleType.Character);
        var pkey = GetStyleKey(StyleType.Paragraph);
        if (_styleType == null)
        {
          if (_filterBag.ContainsKey(ckey))
            _filterBag.Remove(ckey);
          if (_filterBag.ContainsKey(pkey))
            _filterBag.Remove(pkey);
          return;
        }

        if (_styleType == StyleType.Character)
        {
          _filterBag[ckey] = value;
          if (_filterBag.ContainsKey(pkey))
            _filterBag.Remove(pkey);
        }
        else if (_styleType == StyleType.Paragraph)
        {
          _filterBag[pkey] = value;
          if (_filterBag.ContainsKey(ckey))
            _filterBag.Remove(ckey);
        }
      }
    }

    /// <summary>
    /// For a paragraph style with a linked style, the linked key is stored as a character-style
    /// filter too, so text that carries either style matches. A character style keeps its own
    /// character filter.
    /// </summary>
    void ApplyChildStyle(Style style)
    {
      if (string.IsNullOrEmpty(style?.LinkStyleKey))
        return;

      var styleId = style.Type == StyleType.Paragraph ? style.LinkStyleKey : null;
      var ckey = GetStyleKey(StyleType.Character);
      if (styleId != null)
        _filterBag[ckey] = styleId;
      else if (style.Type != StyleType.Character && _filterBag.ContainsKey(ckey))
        _filterBag.Remove(ckey);
    }

    string GetStyleKey(StyleType? type) => type == null ? null : Style.KeyForType(type.Value);

    /// <summary>
    /// Null counts as allowed here, so the Style setter can clear the filter.
    /// </summary>
    bool IsCharOrParaStyle(Style style) => style == null || style.Type == StyleType.Character || style.Type == StyleType.Paragraph;
   
    /// <summary>
    /// Gets or sets the <see cref="Style"/> object that specifies the character and paragraph formatting
    /// of the search term.
    /// </summary>
    /// <value>A <see cref="Style"/> object.</value>
    public Style Style
    {
      get
      {
        // Any style that is neither a character nor a paragraph style reads as null.
        var style = StyleName != null ? _document.Styles.FindStyle(StyleName) : null;
        if (!IsCharOrParaStyle(style))
          style = null;

        return style;
      }
      set
      {
        if (!IsCharOrParaStyle(value))
        {
          throw new ArgumentException(
            LocalizedMessages.FormatMessage(LocalizedMessages.Message021, "Character", "Paragraph", "Style"));
        }
        // The order matters: StyleName's setter branches on _styleType, and ApplyChildStyle may
        // then add or clear the character key.
        _styleType = value?.Type;
        StyleName = value?.StyleIdKey;
        ApplyChildStyle(value);
      }
    }

    /// <summary>
    /// Gets the object that represents the character formatting of the search term.
    /// </summary>
    public Font Font
    {
      get
      {
        if (_font == null)
          _font = new Font(this, string.Empty);
        return _font;
      }
    }

    /// <summary>
    /// Gets the paragraph formatting properties for a find range.
    /// </summary>
    public ParagraphFormat ParagraphFormat
    {
      get
      {
        if (_paragraphFormat == null)
          _paragraphFormat = new ParagraphFormat(this, string.Empty);
        return _paragraphFormat;
      }
    }

    /// <summary>
    /// Resets all <see cref="FindFormatting"/> properties.
    /// </summary>
    public void Clear()
    {
      _styleType = null;
      _filterBag.Clear();
      _bag.Clear();
    }

    /// <summary>
    /// Indicates if any properties have been set in this object.
    /// </summary>
    public bool HasValue => _bag.Count > 0 || _styleType != null;

    DocumentBase IFormattingSource2.Document => _document;

    void IFormattingSource2.SetDirectFormatting(string key, object value) => ((IFormattingSource2)this).DirectFormatting[key] = value;
    void IFormattingSource2.RemoveDirectFormatting(string key) => ((IFormattingSource2)this).DirectFormatting.Remove(key);

    void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 target)
    {
      if (!((IFormattingSource2)this).HasDirectFormatting(null))
        return;

      var bag = ((IFormattingSource2)this).DirectFormatting;
      var targetBag = target.DirectFormatting;
      foreach (var key in bag.Keys)
      {
        FormattingBag.CopyFormattingEntry(bag, targetBag, key);
      }
    }

    IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
    {
      if (!_bag.ContainsKey(key))
        return null;
      return this;
    }

    /// <summary>
    /// Depth 0 means this object defines the key directly; int.MaxValue means it does not define
    /// it.
    /// </summary>
    int IFormattingSource2.GetFormattingLevel(string key)
    {
      // do not check child objects; just direct properties
      if (!_bag.ContainsKey(key))
        return int.MaxValue;
      return 0;
    }

    bool IFormattingSource2.HasDirectFormatting(string baseKey)
    {
      if (_bag.Count == 0)
        return false;

      if (string.IsNullOrEmpty(baseKey))
        return true;

      // The base key is wrapped before the prefix test, so only keys under that formatting group
      // count.
      baseKey = FormattingBag.WrapKey(baseKey);
      foreach (var key in _bag.Keys)
      {
        if (key.StartsWith(baseKey))
          return true;
      }
      return false;
    }

    T IFormattingSource2.GetProperty<T>(string key, T defaultValue) => ((IFormattingSource2)this).GetProperty(key, defaultValue, out int depth);

    T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int depth)
    {
      if (_bag.ContainsKey(key))
      {
        depth = 0;  // we are the prefered source of this property
        // The cast throws when a stored value is not of type T.
        return (T)_bag[key];
      }
      else
      {
        depth = int.MaxValue;
        return defaultValue;
      }
    }

    Dictionary<string, object> IFormattingSource2.GetProperties(string baseKey)
    {
      var dic = new Dictionary<string, object>();
      foreach (var key in _bag.Keys)
      {
        if (key.StartsWith(baseKey))
          dic[key] = _bag[key];
      }
      return dic;
    }
  }
}
