/*
 * Pulls elements from XML text with a hand-written scanner over a pooled character buffer, and
 * exposes positions into that buffer instead of building strings. Read moves to the next start,
 * empty or end tag and records the element name, the attribute span and any text or CDATA after a
 * start tag. ReadAttribute then walks that attribute span, and the Parse and Attribute methods
 * turn the current span into values. Depth is tracked lazily from the kind of the previous node.
 * FillBuffer slides the current tag to the front before reading more, so spans stay valid only
 * until the next Read, and Dispose returns the buffer to the pool.
 */
using System;
using System.Buffers;
using System.IO;
using System.Xml;
namespace GrapeCity.Documents.Excel
{
  internal class XmlChunkReader : IDisposable
  {
    /// <summary>
    /// This is the size requested from the array pool, 1.25 Mi characters. The constructor passes
    /// the same literal to Rent, which may hand back a larger array.
    /// </summary>
    private const int BufferSize = 1310720;
    /// <summary>
    /// This is about ulong.MaxValue / 10. While a value is no larger than this, one more multiply
    /// by ten plus a digit cannot overflow a ulong, so ParseNumber falls back to double.Parse once
    /// a value exceeds it.
    /// </summary>
    private const ulong MaxBeforeOverflow = 1844674407370955160UL;
    private readonly TextReader reader;
    /// <summary>
    /// This is the index of the last character examined. It starts at -1 so that the first Read
    /// begins at index 0.
    /// </summary>
    private int position = -1;
    /// <summary>
    /// This is the cursor for ReadAttribute. Each Read sets it to int.MaxValue, so no attributes
    /// are reported until a tag with attributes resets it.
    /// </summary>
    private int attributePosition;
    private int bufferLength;
    /// <summary>
    /// This is the index of the last non-whitespace character before the '&gt;' of the current tag,
    /// and it bounds attribute scanning.
    /// </summary>
    private int attributesEnd;
    public char[] buffer;
    public int depth;
    /// <summary>
    /// These fields hold the element name span. For end tags the span begins just after the '/'.
    /// </summary>
    public int tokenStart;
    public int tokenLength;
    public int attributeNameStart;
    public int attributeNameLength;
    public int attributeValueStart;
    public int attributeValueEnd;
    /// <summary>
    /// These fields hold the text span after a start tag; textEnd is exclusive.
    /// </summary>
    public int textStart;
    public int textEnd;
    /// <summary>
    /// It starts as End, so the first start tag does not raise depth.
    /// </summary>
    public TagPosition nodeKind = TagPosition.End;

    public string Value
    {
      get
      {
        // Each call allocates a new string from the name span.
        return new string(this.buffer, this.tokenStart, this.tokenLength);
      }
    }

    public XmlNodeType NodeType
    {
      get
      {
        if (this.nodeKind == TagPosition.End)
          return XmlNodeType.EndElement;
        return XmlNodeType.Element;
      }
    }

    public bool IsEmptyElement
    {
      get
      {
        return this.nodeKind == TagPosition.StartEnd;
      }
    }

    public bool HasText
    {
      get
      {
        // This is true when the recorded text span is non-empty. Empty CDATA, or text that stops
        // at an immediate '<', leaves textStart equal to textEnd.
        return this.textEnd > this.textStart;
      }
    }

    public XmlChunkReader(TextReader a)
    {
      this.reader = a;
      // The rented buffer has to be handed back through Dispose.
      this.buffer = ArrayPool<char>.Shared.Rent(1310720);
    }

    private bool FillBuffer()
    {
      // This keeps everything from the '<' that opens the current token onward, searching back
      // from just before tokenStart. If no '<' is found before index 0, the whole buffer is kept.
      int start = this.tokenStart > 0 ? this.tokenStart - 1 : 0;
      int index;
      for (index = start; index > 0; --index)
      {
        if (this.buffer[index] == '<')
          break;
      }
      int length = this.bufferLength - index;
      // For example, with bufferLength 100 and '<' at 59, 41 characters move to the front, the
      // tracked indexes drop by 59, and up to Length - 41 new characters are read in after them.
      Array.Copy(this.buffer, index, this.buffer, 0, length);
      this.attributesEnd -= index;
      this.attributePosition -= index;
      this.textStart -= index;
      this.textEnd -= index;
      this.tokenStart -= index;
      this.position -= index;
      // A read of zero characters means the input has ended; the indexes have still been shifted.
      int num = this.reader.Read(this.buffer, length, this.buffer.Length - length);
      this.bufferLength = length + num;
      return num != 0;
    }

    public bool Read()
    {
      // Clearing the attribute cursor here means attributes must be read before the next Read.
      this.attributePosition = int.MaxValue;
      do
      {
        // Skips ahead to the next '<' and returns false at the end of the input.
        ++this.position;
        if (this.position >= this.bufferLength && !this.FillBuffer())
          return false;
      }
      while (this.buffer[this.position] != '<');
      bool isEndTag = false;
      char ch;
      // Whitespace after '<' is skipped. A '/' marks an end tag and a '?' marks a declaration or
      // processing instruction.
      while (true)
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return false;
        ch = this.buffer[this.position];
        if (ch == '/')
        {
          isEndTag = true;
          break;
        }
        if (ch == '?')
        {
          // Declarations are reported as empty elements and skipped up to their '>'.
          this.nodeKind = TagPosition.StartEnd;
          do
          {
            ++this.position;
            if (this.position == this.bufferLength && !this.FillBuffer())
              return false;
          }
          while (this.buffer[this.position] != '>');
          return true;
        }
        if (ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t')
          break;
      }
      if (isEndTag)
      {
        // Depth is adjusted lazily. An end tag lowers it only if the previous node was already
        // closed, and a start tag raises it only if the previous node was an open start tag. For
        // <a><b/></a> from depth 0, a stays at 0, b raises it to 1, and </a> after the empty b
        // returns it to 0.
        if (this.nodeKind == TagPosition.End || this.nodeKind == TagPosition.StartEnd)
          --this.depth;
        this.nodeKind = TagPosition.End;
        // The name span starts after the '/' and runs up to the '>'.
        this.tokenStart = this.position + 1;
        do
        {
          ++this.position;
          if (this.position == this.bufferLength && !this.FillBuffer())
            return false;
        }
        while (this.buffer[this.position] != '>');
        this.tokenLength = this.position - this.tokenStart;
        return true;
      }
      this.tokenStart = this.position;
      if (this.nodeKind == TagPosition.Start)
        ++this.depth;
      // The name ends at whitespace or at '>'.
      do
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return false;
        ch = this.buffer[this.position];
      }
      while (ch != '>' && ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t');
      this.tokenLength = this.position - this.tokenStart;
      int index;
      if (ch != '>')
      {
        // The attribute span starts at the whitespace after the name.
        this.attributePosition = this.position;
        while (true)
        {
          ++this.position;
          if (this.position == this.bufferLength && !this.FillBuffer())
            return false;
          ch = this.buffer[this.position];
          if (ch == '>')
            break;
          // Double-quoted values are skipped whole, so a '>' inside them does not end the tag;
          // single-quoted values are not skipped this way.
          if (ch == '"')
          {
            do
            {
              ++this.position;
              if (this.position == this.bufferLength && !this.FillBuffer())
                return false;
            }
            while (this.buffer[this.position] != '"');
          }
        }
        // Walks back over whitespace from the '>' to see whether the tag ends with a '/'.
        index = this.position;
        do
        {
          --index;
          ch = this.buffer[index];
        }
        while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
        this.attributesEnd = index;
        if (ch == '/')
        {
          this.nodeKind = TagPosition.StartEnd;
          return true;
        }
        this.nodeKind = TagPosition.Start;
      }
      else
      {
        index = this.position;
        do
        {
          --index;
          ch = this.buffer[index];
        }
        while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
        if (ch == '/')
        {
          // Without attributes the name scan ran up to the '>', so "<br/>" yields "br/" and one
          // character is dropped to give "br".
          --this.tokenLength;
          this.nodeKind = TagPosition.StartEnd;
          return true;
        }
        this.nodeKind = TagPosition.Start;
      }
      // After an open start tag, whitespace is skipped. If a '<' comes next, the text is either
      // CDATA or empty.
      do
      {
        ++this.position;
        // Reaching the end of the input right after the tag still returns true.
        if (this.position == this.bufferLength && !this.FillBuffer())
          return true;
        ch = this.buffer[this.position];
        if (ch == '<')
        {
          // Makes sure nine characters are available for the "<![CDATA[" comparison, refilling the
          // buffer when near its end.
          if (this.position >= this.bufferLength - 9 && !this.FillBuffer())
            return false;
          if (new string(this.buffer, this.position, 9) == "<![CDATA[")
          {
            this.position += 9;
            // The CDATA contents span up to, but not including, the "]]>", and the position ends
            // on its '>'.
            this.textStart = this.position;
            while (true)
            {
              ++this.position;
              if (this.position == this.bufferLength && !this.FillBuffer())
                return false;
              if (this.buffer[this.position] == ']')
              {
                if (this.position >= this.bufferLength - 3 && !this.FillBuffer())
                  return false;
                if (new string(this.buffer, this.position, 3) == "]]>")
                  break;
              }
            }
            this.textEnd = this.position;
            this.position += 2;
            return true;
          }
          // This records empty text at the next tag. Stepping back one character lets the next
          // Read find this '<'.
          this.textStart = this.textEnd = this.position;
          --this.position;
          return true;
        }
      }
      while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
      // Plain text runs up to the next '<' (exclusive) and is kept raw, without decoding entities.
      this.textStart = this.position;
      do
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return true;
      }
      while (this.buffer[this.position] != '<');
      this.textEnd = this.position;
      --this.position;
      return true;
    }

    public XmlReader ReadSubtree()
    {
      // Wraps the current element's outer XML in a standard XmlReader, so ordinary XmlReader code
      // can parse the subtree.
      return XmlReader.Create((TextReader) new StringReader(this.ReadOuterXml()));
    }

    public string ReadOuterXml()
    {
      // Calling this on an end tag is invalid and throws.
      if (this.nodeKind == TagPosition.End)
        throw new InvalidOperationException();
      this.attributePosition = int.MaxValue;
      // Searches back from the current position for the '<' that opens the element.
      int start = this.position - 1;
      while (this.buffer[start] != '<')
        --start;
      if (this.nodeKind == TagPosition.StartEnd)
      {
        // For an empty element, the end is found by searching back for its '>'.
        int end = this.position;
        while (this.buffer[end] != '>')
          --end;
        return new string(this.buffer, start, end - start + 1);
      }
      char[] chArray = (char[]) null;
      int length = 0;
      // Walks forward using Read's lazy depth rule until an end tag brings depth back to
      // startDepth. For <a><b>x</b></a> starting at a with depth d, <b> raises it to d+1, </b>
      // leaves it at d+1 because b was open, and </a> drops it to d and stops.
      int startDepth = this.depth;
      while (true)
      {
        ++this.position;
        if (this.position >= this.bufferLength)
        {
          // When the buffer runs out, the characters so far are copied into chArray before
          // FillBuffer moves or discards them, and start restarts at the first new character.
          this.AppendChars(this.buffer, start, ref chArray, ref length, this.position - start);
          // Input that ends before the element closes yields an empty string.
          if (!this.FillBuffer())
            return string.Empty;
          start = this.position;
        }
        if (this.buffer[this.position] != '<')
          continue;
        bool isEndTag = false;
        while (true)
        {
          ++this.position;
          if (this.position == this.bufferLength)
          {
            this.AppendChars(this.buffer, start, ref chArray, ref length, this.position - start);
            if (!this.FillBuffer())
              return string.Empty;
            start = this.position;
          }
          char ch = this.buffer[this.position];
          if (ch == '/')
          {
            isEndTag = true;
            break;
          }
          if (ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t')
            break;
        }
        if (!isEndTag)
        {
          if (this.nodeKind == TagPosition.Start)
            ++this.depth;
          do
          {
            ++this.position;
            if (this.position == this.bufferLength)
            {
              this.AppendChars(this.buffer, start, ref chArray, ref length, this.position - start);
              if (!this.FillBuffer())
                return string.Empty;
              start = this.position;
            }
          }
          while (this.buffer[this.position] != '>');
          int index = this.position;
          char last;
          do
          {
            --index;
            last = this.buffer[index];
          }
          while (last == ' ' || last == '\r' || last == '\n' || last == '\t');
          // Whether the tag is self-closing or open is decided by the last non-whitespace
          // character before its '>'.
          this.nodeKind = last == '/' ? TagPosition.StartEnd : TagPosition.Start;
          continue;
        }
        if (this.nodeKind == TagPosition.End || this.nodeKind == TagPosition.StartEnd)
          --this.depth;
        this.nodeKind = TagPosition.End;
        do
        {
          ++this.position;
          if (this.position == this.bufferLength)
          {
            this.AppendChars(this.buffer, start, ref chArray, ref length, this.position - start);
            if (!this.FillBuffer())
              return string.Empty;
            start = this.position;
          }
        }
        while (this.buffer[this.position] != '>');
        if (this.depth <= startDepth)
          break;
      }
      // The position ends on the closing '>'. If no refill happened, the result is taken straight
      // from the buffer; otherwise the tail is appended to chArray.
      int length1 = this.position + 1;
      if (chArray == null)
        return new string(this.buffer, start, length1 - start);
      this.AppendChars(this.buffer, start, ref chArray, ref length, length1 - start);
      return new string(chArray, 0, length);
    }

    private void AppendChars(char[] source, int sourceIndex, ref char[] target, ref int targetLength, int count)
    {
      // The first call allocates exactly count characters. Later growth goes to the larger of the
      // needed size and double the capacity, so length 10 with capacity 10 plus 4 more gives a
      // capacity of 20.
      if (target == null)
      {
        target = new char[count];
        targetLength = 0;
      }
      else if (targetLength + count > target.Length)
      {
        char[] destinationArray = new char[Math.Max(targetLength + count, target.Length * 2)];
        Array.Copy(target, 0, destinationArray, 0, targetLength);
        target = destinationArray;
      }
      Array.Copy(source, sourceIndex, target, targetLength, count);
      targetLength = targetLength + count;
    }

    public bool SkipToNextNode()
    {
      // This runs the same scan as Read, except that end tags do not record the name span and an
      // empty tag without attributes, such as "<br/>", keeps the '/' in tokenLength.
      this.attributePosition = int.MaxValue;
      do
      {
        ++this.position;
        if (this.position >= this.bufferLength && !this.FillBuffer())
          return false;
      }
      while (this.buffer[this.position] != '<');
      bool isEndTag = false;
      char ch;
      while (true)
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return false;
        ch = this.buffer[this.position];
        if (ch == '/')
        {
          isEndTag = true;
          break;
        }
        if (ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t')
          break;
      }
      if (isEndTag)
      {
        if (this.nodeKind == TagPosition.End || this.nodeKind == TagPosition.StartEnd)
          --this.depth;
        this.nodeKind = TagPosition.End;
        do
        {
          ++this.position;
          if (this.position == this.bufferLength && !this.FillBuffer())
            return false;
        }
        while (this.buffer[this.position] != '>');
        return true;
      }
      this.tokenStart = this.position;
      if (this.nodeKind == TagPosition.Start)
        ++this.depth;
      do
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return false;
        ch = this.buffer[this.position];
      }
      while (ch != '>' && ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t');
      this.tokenLength = this.position - this.tokenStart;
      int index;
      if (ch != '>')
      {
        this.attributePosition = this.position;
        while (true)
        {
          ++this.position;
          if (this.position == this.bufferLength && !this.FillBuffer())
            return false;
          ch = this.buffer[this.position];
          if (ch == '>')
            break;
          if (ch == '"')
          {
            do
            {
              ++this.position;
              if (this.position == this.bufferLength && !this.FillBuffer())
                return false;
            }
            while (this.buffer[this.position] != '"');
          }
        }
        index = this.position;
        do
        {
          --index;
          ch = this.buffer[index];
        }
        while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
        this.attributesEnd = index;
        if (ch == '/')
        {
          this.nodeKind = TagPosition.StartEnd;
          return true;
        }
        this.nodeKind = TagPosition.Start;
      }
      else
      {
        index = this.position;
        do
        {
          --index;
          ch = this.buffer[index];
        }
        while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
        if (ch == '/')
        {
          this.nodeKind = TagPosition.StartEnd;
          return true;
        }
        this.nodeKind = TagPosition.Start;
      }
      do
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return true;
        ch = this.buffer[this.position];
        if (ch == '<')
        {
          if (this.position >= this.bufferLength - 9 && !this.FillBuffer())
            return false;
          if (new string(this.buffer, this.position, 9) == "<![CDATA[")
          {
            this.position += 9;
            this.textStart = this.position;
            while (true)
            {
              ++this.position;
              if (this.position == this.bufferLength && !this.FillBuffer())
                return false;
              if (this.buffer[this.position] == ']')
              {
                if (this.position >= this.bufferLength - 3 && !this.FillBuffer())
                  return false;
                if (new string(this.buffer, this.position, 3) == "]]>")
                  break;
              }
            }
            this.textEnd = this.position;
            this.position += 2;
            return true;
          }
          this.textStart = this.textEnd = this.position;
          --this.position;
          return true;
        }
      }
      while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
      this.textStart = this.position;
      do
      {
        ++this.position;
        if (this.position == this.bufferLength && !this.FillBuffer())
          return true;
      }
      while (this.buffer[this.position] != '<');
      this.textEnd = this.position;
      --this.position;
      return true;
    }

    public bool MoveToNextAttribute()
    {
      return this.ReadAttribute();
    }

    public bool ReadAttribute()
    {
      char ch;
      do
      {
        // Returns false at attributesEnd - 1, or straight away when Read has set the cursor to
        // int.MaxValue. No refill happens here, so this relies on the whole tag still being in the
        // buffer.
        if (this.attributePosition >= this.attributesEnd - 1)
          return false;
        ++this.attributePosition;
        ch = this.buffer[this.attributePosition];
      }
      while (ch == ' ' || ch == '\r' || ch == '\n' || ch == '\t');
      // The attribute name ends at '=' or at whitespace.
      this.attributeNameStart = this.attributePosition;
      do
      {
        ++this.attributePosition;
        ch = this.buffer[this.attributePosition];
      }
      while (ch != '=' && ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t');
      this.attributeNameLength = this.attributePosition - this.attributeNameStart;
      // The value opens at the first quote of either kind and runs to the next quote of the same
      // kind, so a="x'y" gives x'y.
      do
      {
        ++this.attributePosition;
        ch = this.buffer[this.attributePosition];
      }
      while (ch != '"' && ch != '\'');
      // The value span excludes both quotes, and attributeValueEnd sits on the closing quote.
      this.attributeValueStart = this.attributePosition + 1;
      bool flag = ch == '\'';
      if (flag)
      {
        do
        {
          ++this.attributePosition;
        }
        while (this.buffer[this.attributePosition] != '\'');
        this.attributeValueEnd = this.attributePosition;
      }
      else
      {
        do
        {
          ++this.attributePosition;
        }
        while (this.buffer[this.attributePosition] != '"');
        this.attributeValueEnd = this.attributePosition;
      }
      return true;
    }

    public string AttributeName()
    {
      return new string(this.buffer, this.attributeNameStart, this.attributeNameLength);
    }

    internal string AttributeValue()
    {
      return new string(this.buffer, this.attributeValueStart, this.attributeValueEnd - this.attributeValueStart);
    }

    public bool AttributeAsBool()
    {
      // A one-character value is true only if it is '1'. Longer values go to bool.Parse, which
      // accepts "true" or "false" in any case and throws on anything else.
      if (this.attributeValueEnd - this.attributeValueStart != 1)
        return bool.Parse(this.AttributeValue());
      if (this.buffer[this.attributeValueStart] == '1')
        return true;
      return false;
    }

    public CellRange4 ReadCellRange()
    {
      // Splits the current attribute value at ':'. One part gives a 1x1 range. With two parts the
      // corners are normalized, so "D5:B2" matches "B2:D5", and the counts are inclusive (max -
      // min + 1). Any other number of parts gives a default CellRange4.
      string str = new string(this.buffer, this.attributeValueStart, this.attributeValueEnd - this.attributeValueStart);
      char[] chArray = new char[1]{ ':' };
      string[] strArray = str.Split(chArray);
      if (strArray.Length == 1)
      {
        int num1 = CellAddressing.GetRowIndex(strArray[0]);
        int num2 = CellAddressing.GetColumnIndex(strArray[0]);
        return new CellRange4()
        {
          Row = num1,
          Column = num2,
          RowCount = 1,
          ColumnCount = 1
        };
      }
      if (strArray.Length == 2)
      {
        int num1 = CellAddressing.GetRowIndex(strArray[0]);
        int num2 = CellAddressing.GetRowIndex(strArray[1]);
        int num3 = CellAddressing.GetColumnIndex(strArray[0]);
        int num4 = CellAddressing.GetColumnIndex(strArray[1]);
        return new CellRange4()
        {
          Row = Math.Min(num1, num2),
          Column = Math.Min(num3, num4),
          RowCount = Math.Max(num1, num2) - Math.Min(num1, num2) + 1,
          ColumnCount = Math.Max(num3, num4) - Math.Min(num3, num4) + 1
        };
      }
      return new CellRange4();
    }

    public int ParseIntValue()
    {
      return XmlChunkReader.ParseUnsignedDigits(this.buffer, this.attributeValueStart, this.attributeValueEnd);
    }

    public int ParseSignedInt()
    {
      return XmlChunkReader.ParseSignedDigits(this.buffer, this.attributeValueStart, this.attributeValueEnd);
    }

    public double ParseDoubleValue()
    {
      return XmlChunkReader.ParseNumber(this.buffer, this.attributeValueStart, this.attributeValueEnd);
    }

    /// <summary>
    /// Same digit parsing as ParseIntValue, but over the text span instead of the attribute value.
    /// </summary>
    public int ParseTextInt()
    {
      return XmlChunkReader.ParseUnsignedDigits(this.buffer, this.textStart, this.textEnd);
    }

    public double ParseTextDouble()
    {
      return XmlChunkReader.ParseNumber(this.buffer, this.textStart, this.textEnd);
    }

    public string ReadText(bool includeSpaces = false)
    {
      // Text positions at or before the current name were recorded for an earlier element, so the
      // result is empty.
      if (this.textStart <= this.tokenStart)
        return string.Empty;
      if (includeSpaces)
      {
        // includeSpaces widens the span outward over adjacent ' ' characters only, not tabs or
        // line breaks, to restore spaces the scanner skipped. The leftward scan stops at index 0.
        int start = this.textStart;
        int end = this.textEnd;
        while (start > 0)
        {
          --start;
          if (this.buffer[start] != ' ')
          {
            ++start;
            break;
          }
        }
        while (end < this.buffer.Length && this.buffer[end] == ' ')
          ++end;
        return new string(this.buffer, start, end - start);
      }
      return new string(this.buffer, this.textStart, this.textEnd - this.textStart);
    }

    /// <summary>
    /// Looks only at the first character of the text span: it returns false when that is '0' and
    /// true otherwise.
    /// </summary>
    public bool IsZeroText()
    {
      if (this.buffer[this.textStart] == '0')
        return false;
      return true;
    }

    private static int ParseUnsignedDigits(char[] chars, int start, int end)
    {
      int num1 = 0;
      while (start < end)
      {
        int num2 = chars[start++] - 48;
        if (num2 < 0 || num2 > 9)
          throw new ArgumentException();
        // n*8 + n*2 equals n*10, so "42" goes 0, then 4, then 42. A non-digit throws
        // ArgumentException, and an empty span gives 0.
        num1 = (num1 << 3) + (num1 << 1) + num2;
      }
      return num1;
    }

    private static int ParseSignedDigits(char[] chars, int start, int end)
    {
      bool flag = false;
      int index = start;
      // An optional leading '-' negates the result.
      if (chars[index] == '-')
      {
        flag = true;
        ++index;
      }
      int num1 = 0;
      while (index < end)
      {
        int num2 = chars[index++] - 48;
        if (num2 < 0 || num2 > 9)
          throw new ArgumentException();
        num1 = (num1 << 3) + (num1 << 1) + num2;
      }
      if (flag)
        return -num1;
      return num1;
    }

    private static double ParseNumber(char[] chars, int start, int end)
    {
      bool flag = false;
      int index = start;
      if (chars[index] == '-')
      {
        flag = true;
        ++index;
      }
      ulong integerPart = 0;
      while (index < end)
      {
        int digit = chars[index++] - 48;
        if (digit < 0 || digit > 9)
        {
          // A digit value of -2 is '.' (46 - 48). Any other non-digit, such as 'E' or '+', or more
          // than 18 digits after the point, sends the whole span to double.Parse. The 18-digit cap
          // keeps divisor at most 10^18, within ulong.
          if (digit != -2 || end - index > 18)
            return double.Parse(new string(chars, start, end - start), InvariantFormats.e);
          ulong fraction = 0;
          ulong divisor = 1;
          while (index < end)
          {
            if (fraction > MaxBeforeOverflow)
              return double.Parse(new string(chars, start, end - start), InvariantFormats.e);
            int fractionDigit = chars[index++] - 48;
            if (fractionDigit < 0 || fractionDigit > 9)
              return double.Parse(new string(chars, start, end - start), InvariantFormats.e);
            fraction = (fraction << 3) + (fraction << 1) + (ulong) fractionDigit;
            divisor = (divisor << 3) + (divisor << 1);
          }
          // For example, "-12.5" gives integerPart 12, fraction 5 and divisor 10, so -(12 + 0.5) =
          // -12.5.
          if (flag)
            return -(integerPart + (double) fraction / (double) divisor);
          return integerPart + (double) fraction / (double) divisor;
        }
        // This guard keeps the next multiply by ten from overflowing the ulong.
        if (integerPart > MaxBeforeOverflow)
          return double.Parse(new string(chars, start, end - start), InvariantFormats.e);
        integerPart = (integerPart << 3) + (integerPart << 1) + (ulong) digit;
      }
      if (flag)
        return -(double) integerPart;
      return integerPart;
    }

    public void Dispose()
    {
      // The buffer goes back to the pool and the TextReader is disposed, so neither the buffer
      // field nor any span may be used afterward.
      ArrayPool<char>.Shared.Return(this.buffer, false);
      this.reader.Dispose();
    }
  }
}
