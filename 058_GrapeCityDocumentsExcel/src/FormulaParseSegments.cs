using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Part of a formula rendered against a base cell into a shared text buffer.
  /// </summary>
  internal abstract class Fragment2
  {
    public abstract void Render(TextFragment tb, int baseRow, int baseCol);

    public abstract Fragment2 Clone();
  }

  /// <summary>
  /// Represents a text fragment in a formula.
  /// </summary>
  internal class TextFragment : Fragment2
  {
    char[] _chars;
    int _length = 0;
    private bool _isEncoded;

    bool _isEscaped;

    /// <summary>
    /// Current length.
    /// </summary>
    public int Length => _length;

    /// <summary>
    /// Represents a text fragment in a formula.
    /// TextFragment instances may be reused.
    /// </summary>
    public TextFragment() : this(100) { }

    /// <summary>
    /// Represents a text fragment in a formula with the specified capacity.
    /// </summary>
    /// <param name="capacity">Initial capacity.</param>
    /// <remarks>TextFragment instances may be reused.</remarks>
    public TextFragment(int capacity)
    {
      _chars = new char[capacity];
    }

    /// <summary>
    /// Appends a string.
    /// </summary>
    /// <param name="s"></param>
    public void Add(string s)
    {
      Add(s.ToCharArray());
    }

    /// <summary>
    /// Appends character array.
    /// </summary>
    /// <param name="chars"></param>
    public void Add(char[] chars)
    {
      Add(chars, 0, chars.Length);
    }

    /// <summary>
    /// Appends a char sequence.
    /// </summary>
    /// <param name="chars"></param>
    public void Add(IEnumerable<char> chars)
    {
      Add(chars.ToArray());
    }

    /// <summary>
    /// Appends a segment of character array.
    /// </summary>
    /// <param name="chars"></param>
    /// <param name="index"></param>
    /// <param name="length"></param>
    public void Add(char[] chars, int index, int length)
    {
      // Grows to at least double the capacity so repeated appends stay amortised linear; the exact
      // needed size wins when one append exceeds double.
      if (_length + length > _chars.Length)
      {
        var n = new char[Math.Max(_length + length, _chars.Length * 2)];
        Array.Copy(_chars, n, _length);
        _chars = n;
      }
      Array.Copy(chars, index, _chars, _length, length);
      _length += length;
    }

    /// <summary>
    /// Appends a TextFragment instance.
    /// </summary>
    /// <param name="list"></param>
    public void Add(TextFragment list)
    {
      Add(list._chars, 0, list._length);
    }

    public override string ToString()
    {
      return new string(_chars, 0, _length);
    }

    /// <summary>
    /// Clears content.
    /// </summary>
    public void Clear()
    {
      _length = 0;
    }

    public override void Render(TextFragment tb, int baseRow, int baseCol)
    {
      tb.Add(this);
    }

    public void EscapeXml()
    {
      // The flag makes escaping run once per instance; a second pass would turn "&amp;" into
      // "&amp;amp;".
      if (_isEscaped) return;
      _isEscaped = true;

      // Escaped text is built in a separate buffer and swapped in only when something was
      // replaced, so unchanged text keeps its array.
      var ntb = new TextFragment();
      var prev = 0;
      for (int i = 0; i < _length; i++)
      {
        var c = _chars[i];
        if (c == '&')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add("&amp;");
          prev = i + 1;
        }
        else if (c == '>')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add("&gt;");
          prev = i + 1;
        }
        else if (c == '<')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add("&lt;");
          prev = i + 1;
        }
      }

      // A non-empty buffer means at least one replacement happened; the tail after the last
      // replaced character is appended before swapping.
      if (ntb.Length > 0)
      {
        ntb.Add(_chars, prev, _length - prev);
        _chars = ntb._chars;
        _length = ntb._length;
      }
    }

    public void EscapeString()
    {
      // Once-only for the same reason: repeating would double every backslash.
      if (_isEncoded) return;
      _isEncoded = true;

      var ntb = new TextFragment();
      var prev = 0;
      var changed = false;
      for (int i = 0; i < _length; i++)
      {
        var c = _chars[i];
        if (c == '\\')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add(@"\\");
          prev = i + 1;
        }
        else if (c == '"')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add("\\\"");
          prev = i + 1;
        }
        else if (c == '\n')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add(@"\n");
          prev = i + 1;
        }
        else if (c == '\r')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add(@"\r");
          prev = i + 1;
        }
        else if (c == '\t')
        {
          ntb.Add(_chars, prev, i - prev);
          ntb.Add(@"\t");
          prev = i + 1;
        }
        else if (c >= 0x00 && c <= 0x09 || c >= 0x0b /* except 10 */ && c <= 0x1f)
        {
          ntb.Add(_chars, prev, i - prev);
          // drop the control character
          prev = i + 1;
          // Dropping adds nothing to the buffer, so this flag is what tells the swap below that
          // the text changed.
          changed = true;
        }
      }

      if (ntb.Length > 0 || changed)
      {
        ntb.Add(_chars, prev, _length - prev);
        _chars = ntb._chars;
        _length = ntb._length;
      }
    }

    public override Fragment2 Clone()
    {
      var clone = (TextFragment)MemberwiseClone();
      // The copy is trimmed to the current length so the clone never shares the array with the
      // original, which later appends would otherwise overwrite.
      clone._chars = new char[_length];
      Array.Copy(_chars, clone._chars, _length);
      return clone;
    }
  }

  /// <summary>
  /// Represents a list of formula fragments.
  /// </summary>
  internal class FragmentBuilder
  {
    List<Fragment2> _segments = new List<Fragment2>();
    bool _escape;
    bool _encode;

    public bool IsEscaped
    {
      get => _escape;
      set => _escape = value;
    }

    public bool IsQuoted
    {
      get => _encode;
      set => _encode = value;
    }

    public IEnumerable<Fragment2> Fragments => _segments;

    private Fragment2 LastSegment => _segments.Count == 0 ? null : _segments[_segments.Count - 1];

    /// <summary>
    /// Appends a TextFragment instance.
    /// </summary>
    /// <param name="ts"></param>
    public void AppendBuffer(TextFragment ts)
    {
      // Consecutive text is merged into the last text fragment, so the list alternates text with
      // placeholders. The appended instance itself is only stored when the last segment is not
      // text, and then it is kept by reference, not copied.
      if (LastSegment is TextFragment tb)
      {
        tb.Add(ts);
        return;
      }

      _segments.Add(ts);
    }

    /// <summary>
    /// Appends a character array.
    /// </summary>
    /// <param name="chars"></param>
    public void AppendChars(char[] chars)
    {
      AppendCharRange(chars, 0, chars.Length);
    }

    /// <summary>
    /// Appends a segment of a character array.
    /// </summary>
    /// <param name="chars"></param>
    /// <param name="start"></param>
    /// <param name="length"></param>
    public void AppendCharRange(char[] chars, int start, int length)
    {
      if (LastSegment is TextFragment tb)
      {
        tb.Add(chars, start, length);
        return;
      }

      var nt = new TextFragment();
      nt.Add(chars, start, length);
      _segments.Add(nt);
    }

    /// <summary>
    /// Appends a character sequence.
    /// </summary>
    /// <param name="chars"></param>
    public void AppendEnumerable(IEnumerable<char> chars)
    {
      if (LastSegment is TextFragment tb)
      {
        tb.Add(chars);
        return;
      }

      var nt = new TextFragment();
      nt.Add(chars);
      _segments.Add(nt);
    }

    /// <summary>
    /// Appends a string.
    /// </summary>
    /// <param name="s"></param>
    public void AppendString(string s)
    {
      // Null or empty input adds nothing and never creates an empty segment.
      if (string.IsNullOrEmpty(s)) return;

      if (LastSegment is TextFragment tb)
      {
        tb.Add(s);
        return;
      }

      var nt = new TextFragment();
      nt.Add(s);
      _segments.Add(nt);
    }

    /// <summary>
    /// Appends a fragment instance.
    /// </summary>
    /// <param name="ts"></param>
    public void AppendFragment(Fragment2 ts)
    {
      if (ts is TextFragment tb)
      {
        AppendBuffer(tb);
        return;
      }

      _segments.Add(ts);
    }

    /// <summary>
    /// Clears content.
    /// </summary>
    public void Clear()
    {
      _segments.Clear();
    }

    /// <summary>
    /// Returns the current text.
    /// </summary>
    /// <param name="baseRow"></param>
    /// <param name="baseCol"></param>
    /// <returns></returns>
    public string ToText(int baseRow, int baseCol)
    {
      // A single text segment has no placeholders, so the base cell is irrelevant and rendering is
      // skipped.
      if (_segments.Count == 1 && _segments[0] is TextFragment tsStr)
      {
        return tsStr.ToString();
      }

      var tb = new TextFragment();
      foreach (var ts in _segments)
      {
        ts.Render(tb, baseRow, baseCol);
      }

      return tb.ToString();
    }

    /// <summary>
    /// Applies escaping.
    /// </summary>
    public void EscapeXmlText()
    {
      // Only literal text is escaped; placeholders render digits or column letters, which need no
      // escaping.
      foreach (var ts in _segments)
      {
        if (ts is TextFragment tb)
          tb.EscapeXml();
      }
    }

    /// <summary>
    /// Clones this instance.
    /// </summary>
    /// <returns></returns>
    public FragmentBuilder Clone()
    {
      // Each segment is cloned so later appends or escaping on either builder do not affect the
      // other.
      var clone = (FragmentBuilder)MemberwiseClone();
      clone._segments = new List<Fragment2>();
      foreach (var ps in _segments)
      {
        clone._segments.Add(ps.Clone());
      }
      return clone;
    }
  }

  /// <summary>
  /// Represents a row place holder in formulas
  /// </summary>
  internal class RelativeRowFragment : Fragment2
  {
    int _offset;

    public int Offset => _offset;

    public RelativeRowFragment(int offset)
    {
      _offset = offset;
    }

    public override void Render(TextFragment tb, int baseRow, int baseCol)
    {
      // Wraps the absolute row into 0..1048575 so references past either sheet edge come around
      // the other side; C# % keeps the sign of the dividend, hence the correction below.
      var v = (baseRow + _offset) % 1048576;
      if (v < 0)
      {
        v += 1048576;
      }
      // Rows are stored zero-based and rendered one-based: base 2 with offset -5 wraps to 1048573
      // and prints 1048574.
      tb.Add((v + 1).ToString(CultureInfo.InvariantCulture));
    }

    public override Fragment2 Clone()
    {
      return (RelativeRowFragment)MemberwiseClone();
    }
  }

  /// <summary>
  /// Represents a column place holder in formulas.
  /// </summary>
  internal class RelativeColumnFragment : Fragment2
  {
    int _offset;

    public int Offset => _offset;

    public RelativeColumnFragment(int offset)
    {
      _offset = offset;
    }

    public override void Render(TextFragment tb, int baseRow, int baseCol)
    {
      // Same wrap-around for columns over 0..16383; base 1 with offset -3 gives -2, corrected to
      // 16382, before conversion to letters.
      var value = (baseCol + _offset) % 16384;
      if (value < 0)
      {
        value += 16384;
      }
      tb.Add(StringHelper.ToColumnLetters(value));
    }

    public override Fragment2 Clone()
    {
      return (RelativeColumnFragment)MemberwiseClone();
    }
  }
}
