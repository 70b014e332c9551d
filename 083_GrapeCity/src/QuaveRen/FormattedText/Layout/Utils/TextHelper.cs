namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
  using System;
  using System.Collections.Generic;
  using System.Text;
  using System.Drawing;
  using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
  using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
  using GrapeCity.QuaveRen.Rendering.Text;
  using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;

  /// <summary>
  /// Runs text transformations, calculations
  /// </summary>
  internal static class TextHelper
  {
    #region StringContains
    /// <summary>
    /// Indicates whether a comparison text is contained within a string.
    /// </summary>
    /// <param name="source">Source string.</param>
    /// <param name="comparisonText">Comparison string.</param>
    /// <returns></returns>
    public static bool StringContains(string source, string comparisonText)
    {
      // A null comparison text counts as contained. An empty one also matches, because IndexOf
      // returns 0 for it.
      if (source == null)
        throw new System.ArgumentNullException("source");
      if (comparisonText == null)
        return true;
      return source.IndexOf(comparisonText) >= 0;
    }
    #endregion

    #region CharConvertToUTF32
    /// <summary>
    /// Gets the UTF-32 encoded value of the specified character in a string. 
    /// </summary>
    /// <param name="s">A string that contains a character.</param> 
    /// <returns></returns>
    public static int CharConvertToUTF32(string s)
    {
      if (s == null)
        throw new System.ArgumentNullException("s");

      // Offset from 0xD800. The range 0..0x3FF is a high surrogate and 0x400..0x7FF is a low
      // surrogate. An empty string throws on this index.
      int nHighSurrogate = s[0] - 0xD800;
      if (nHighSurrogate >= 0 && nHighSurrogate <= 0x07ff)
      {
        if (nHighSurrogate <= 0x03ff)
        {
          if (0 < s.Length - 1)
          {
            //Get the low surrogate and ensure that it is in fact a low surrogate.
            int nLowSurrogate = s[1] - 0xDC00;
            if (nLowSurrogate >= 0 && nLowSurrogate <= 0x03ff)
            {
              // If this is a legitimate high surrogate followed by a legitimate low surrogate, then they define a character in UTF-32.
              return (nHighSurrogate * 0x400) + nLowSurrogate + 0x10000;
            }
            else
            {
              throw new System.ArgumentException("Argument_InvalidHighSurrogate", "s");
            }
          }
          else
          {
            throw new System.ArgumentException("Argument_InvalidHighSurrogate", "s");
          }
        }
        else
        {
          // A lone low surrogate in first position is rejected rather than returned as a code
          // unit.
          throw new System.ArgumentException("Argument_InvalidLowSurrogate", "s");
        }
      }
      // Characters outside the surrogate range map to themselves, and any characters after the
      // first are ignored.
      return s[0];
    }
    #endregion

    #region CharConvertFromUTF32
    /// <summary>
    /// Converts the specified Unicode code point into a UTF-16 encoded string.
    /// </summary>
    /// <param name="utf32">A 21-bit character code.</param>
    /// <returns></returns>
    public static string CharConvertFromUTF32(int utf32)
    {
      // Rejects negatives, values above the Unicode maximum, and the surrogate range itself, which
      // has no scalar value.
      if ((utf32 < 0) || (utf32 > 0x10ffff) || ((utf32 >= 0xd800) && (utf32 <= 0xdfff)))
      {
        throw new System.ArgumentOutOfRangeException("utf32");
      }
      if (utf32 < 0x10000)
      {
        return char.ToString((char)utf32);
      }
      // Example: 0x1F600 - 0x10000 = 0xF600. Then 0xF600/0x400 = 0x3D gives D83D, and 0xF600%0x400
      // = 0x200 gives DE00.
      utf32 -= 0x10000;
      char[] chars = new char[2] { (char)((utf32 / 0x400) +  0xd800), (char)((utf32 % 0x400) + 0xdc00) };
      return new string(chars);
    }
    #endregion

    #region CharIsHighSurrogate
    public static bool CharIsHighSurrogate(char c)
    {
      return c >= '\ud800' && c <= '\udbff';
    }
    #endregion

    #region Parse
    /// <summary>
    /// Parses a whole number as a string with a sign ("+" for positive or 
    ///  "-" for negative). The string will be parsed into an integer and 
    /// if a 'int' can  not be parsed, the result will be false.
    /// </summary>
    /// <param name="s">String to be parsed</param>
    /// <param name="result">Integer result that is parsed from the
    ///  string</param>
    /// <returns></returns>
    public static bool TryParseInt32(string s, out int result)
    {
      // A null input raises ArgumentNullException, which derives from ArgumentException, so it
      // also yields false. Parsing uses the current culture.
      try
      {
        result = int.Parse(s);
        return true;
      }
      catch (System.ArgumentException)
      {
        result = 0;
        return false;
      }
      catch (System.FormatException)
      {
        result = 0;
        return false;
      }
      catch (System.OverflowException)
      {
        result = 0;
        return false;
      }
    }
    #endregion
    /// <summary>
    /// Calculates the baseline of the given font
    /// </summary>
    /// <param name="font"></param>
    /// <returns></returns>
    public static float CalcBaseline(System.Drawing.Font font)
    {
      // Rebuilds the font in points so that SizeInPoints matches the size passed in, whatever the
      // original unit was.
      using (Font refFont = new Font(font.FontFamily, font.Size, GraphicsUnit.Point))
      {
        FontFamily fontFamily = refFont.FontFamily;
        int cellAscent = fontFamily.GetCellAscent(refFont.Style);
        // Result is in twips (points × 20). Example: 10pt with ascent 1854 and em height 2048
        // gives 10*1854/2048*20 ≈ 181 twips. The em height is always read for the regular style.
        return refFont.SizeInPoints * cellAscent / fontFamily.GetEmHeight(FontStyle.Regular) * 20;
      }
    }

    /// <summary>
    /// Calculate Underline position, this is not perfect
    /// and depends on how well the underline is rendered
    /// </summary>
    /// <param name="fontFamily"></param>
    /// <param name="fontSize"></param>
    /// <returns></returns>
    public static float CalcUnderline(string fontFamily, float fontSize)
    {
      using (Font refFont = new Font(fontFamily, fontSize, GraphicsUnit.Point))
      {
        FontFamily family = refFont.FontFamily;
        int descent = family.GetCellDescent(refFont.Style);
        float underline = refFont.Size * descent / family.GetEmHeight(FontStyle.Regular);
        // Descent is in points up to this line. Multiplying by 20 matches the twips unit of
        // CalcBaseline so the two can be added.
        underline *= 20;  //twips
        const float THRESHOLD = 0.66f;
        // Places the underline two thirds of the way into the descent, measured below the
        // baseline.
        underline *= THRESHOLD;
        underline += CalcBaseline(refFont);
        return underline;
      }
    }

    #region CalcStringSize
    /// <summary>
    /// Calculates the size of the given string in a given font
    /// </summary>
    /// <param name="text"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    public static SizeF CalcStringSize(FormattedTextContext context, string text, Font font)
    {
      float height = 0;
      float width = 0;

      // Font.Size is passed unchanged, so it is interpreted in the font's own unit. A zero width
      // and height are passed as the measuring limits.
      using (IFontInfo fontDescriptor = context.TextMetricsProvider.CreateFontDescriptor(font.Name, font.Size, System.Enum.GetName(typeof(FontStyle), font.Style), (font.Bold ? "Bold" : ""), ""))
      {
        var metrics = context.TextMetricsProvider.MeasureString(fontDescriptor, text, null, width, height);
        SizeF retSize = new SizeF(metrics.Width, metrics.Height);
        return retSize;
      }
    }
    #endregion

    #region CalcIndentSize
    /// <summary>
    /// Calculates the size of the indent value (it is either percentage value or length value).
    /// </summary>
    /// <param name="style"></param>
    /// <param name="containingBlock"></param>
    /// <returns></returns>
    internal static float CalculateTextIndent(ICssStyleDeclaration style, IFlow containingBlock)
    {
      float value = 0;
      ICssValue cssValue = style.GetPropertyCssValue("text-indent");
      //https://www.w3.org/TR/REC-CSS1/#text-indent
      //text-indent	<length> | <percentage>	0pt	all elements
      if (cssValue != null)
      {
        // The cast assumes the declared value is always a primitive value. Any other value type
        // throws here.
        if (((CssPrimitiveValue)cssValue).PrimitiveType == CssPrimitiveType.Percentage)
        {
          // Percentages resolve against the containing block's child width. Example: 25% of 8000
          // gives 8000*25/100 = 2000.
          value = (float)(containingBlock.ChildSize.Width * ((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Percentage));
          value /= 100;
        }
        else
          value = ((CssPrimitiveValue)cssValue).ToTwips();
      }
      return value;
    }
    #endregion

    #region DetermineLargestString
    /// <summary>
    /// Determines which text in the string containing line breaks (linefeed or paragraph separator)
    /// is the largest
    /// </summary>
    /// <param name="text"></param>
    /// <param name="font"></param>
    /// <returns></returns>
    internal static float DetermineLargestString(string text, FormattedTextContext context, Font font)
    {
      float nextWidth = 0.0f;
      text = text.Trim();
      bool success;
      // NextBreakChar returns -2 when there is no break, so nextIndex becomes -1 in that case. The
      // branch below then treats the whole text as one segment.
      int nextIndex = NextBreakChar(0, text, out success) + 1;
      if (!success)
      {
        // Empty or all-whitespace text measures as zero width.
        if (text.Length == 0)
          return nextWidth;
        nextIndex = text.Length;
        success = true;
      }
      while (success && (nextIndex > 0 && nextIndex <= text.Length))
      {
        string subString = text.Substring(0, nextIndex);
        nextWidth = Math.Max(nextWidth, CalcStringSize(context, subString, font).Width);
        // Each segment is measured after trimming. The widest segment wins, not the total width.
        text = text.Remove(0, nextIndex);
        text = text.Trim();
        if (text.Length == 0)
          break;
        nextIndex = NextBreakChar(0, text, out success) + 1;
      }
      return nextWidth;
    }
    #endregion

    #region RemoveSpaceAroundLinefeeds
    /// <summary>
    /// Removes all whitespace that's next to a linefeed character
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    internal static string RemoveSpaceAroundLinefeeds(string text)
    {
      int index = 0;
      int nextLine = text.IndexOf('\n', index);

      while (nextLine != -1)
      {
        // Strips spaces, carriage returns and tabs on both sides of each break, then emits a
        // single "\n" in its place.
        string first = text.Substring(0, nextLine);
        first = first.TrimEnd(new char[] { ' ', '\r', '\t' });
        string second = text.Substring(nextLine + 1);
        second = second.TrimStart(new char[] { ' ', '\r', '\t' });
        text = first + "\n" + second;
        // Resumes after the inserted "\n" so the same break is not found again.
        index = first.Length + 1;

        nextLine = text.IndexOf('\n', index);
        if (nextLine + 1 > text.Length)
          break;
      }

      return text;
    }
    #endregion

    #region CompressSpaces
    /// <summary>
    /// Compares consecutive characters and removes duplicates
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    internal static string CompressSpaces(string text)
    {
      // Only ' ' is collapsed. Callers turn tabs and linefeeds into spaces first so that every
      // whitespace run collapses.
      StringBuilder sb = new StringBuilder(text.Length);
      bool lastCharWasSpace = true;
      for (int i = 0; i < text.Length; i++)
      {
        char curr = text[i];
        bool currIsSpace = curr == ' ';
        // The i == 0 test keeps a leading space even though lastCharWasSpace starts out true.
        // Example: "  a  b" becomes " a b".
        if (i == 0 || !currIsSpace || !lastCharWasSpace)
          sb.Append(curr);
        lastCharWasSpace = currIsSpace;
      }
      return sb.ToString();
    }
    #endregion

    #region DetermineSplitIndex
    /// <summary>
    /// Determine the split index for a string given a maximum width and font
    /// </summary>
    /// <param name="text"></param>
    /// <param name="width"></param>
    /// <param name="font"></param>
    /// <param name="success"></param>
    /// <returns></returns>
    internal static int DetermineSplitIndex(string text, float width, SizeF maxSize, FormattedTextContext context, Font font, out bool success)
    {
      success = false;
      int startIndex = 0;
      // Leading break characters are skipped only when searching for the first break. The measured
      // substring still starts at 0, so its width includes them.
      while (startIndex < text.Length && IsBreakChar(text[startIndex]))
        startIndex++;

      int index = NextBreakChar(startIndex, text, out success);
      // With no break character, the whole text is measured as a single word.
      if (!success)//no break char
        index = text.Length - 1;

      string subString = text.Substring(0, index + 1);
      SizeF strSize = CalcStringSize(context, subString, font);
      int lastIndex = -1;
      success = false;

      // Extends one word at a time while the prefix still fits. lastIndex holds the end of the
      // last prefix that fit.
      while (strSize.Width <= width)
      {
        lastIndex = index;
        startIndex = index;
          // Starts two past the previous result. NextBreakChar returns the character before a
          // space, so this moves past that space.
          index = NextBreakChar(startIndex + 2, text, out success);
        if (!success)
        {
          //end of the line
          subString = text;
          strSize = CalcStringSize(context, subString, font);
          success = true;
          if (strSize.Width <= width)
          {
            // text.Length means the entire text fits. A return of -1 means even the first word is
            // wider than the limit.
            lastIndex = text.Length;
          }
          break;
        }
        else
        {
          subString = text.Substring(0, index + 1);
          strSize = CalcStringSize(context, subString, font);
          success = true;
        }
      }
      return lastIndex;
    }
    #endregion

    #region CopyProperties
    /// <summary>
    /// Copies box properties from one box to another
    /// </summary>
    /// <param name="receivingBox"></param>
    /// <param name="givingBox"></param>
    internal static void CopyProperties(TextBox receivingBox, TextBox givingBox)
    {
      receivingBox.LeftToRight = givingBox.LeftToRight;
      receivingBox.DirectionalOverrideStatus = givingBox.DirectionalOverrideStatus;
      receivingBox.EmbeddingLevel = givingBox.EmbeddingLevel;
      receivingBox.Baseline = givingBox.Baseline;
      receivingBox.Clearance = givingBox.Clearance;
      receivingBox.FloatLocation = givingBox.FloatLocation;
      receivingBox.IsFirstBoxOfInlineElement = givingBox.IsFirstBoxOfInlineElement;
      receivingBox.Location = givingBox.Location;
      receivingBox.PseudoSelectors = givingBox.PseudoSelectors;
      receivingBox.Type = givingBox.Type;
      // Runs after every property is copied, so layout preparation sees the complete state.
      receivingBox.PrepareToLayout();
    }
    #endregion CopyProperties

    #region DetermineFirstSplitIndex
    /// <summary>
    /// Determines the index that defines the first part of a split string
    /// </summary>
    /// <param name="text"></param>
    /// <param name="success"></param>
    /// <returns></returns>
    internal static int DetermineFirstSplitIndex(string text, out bool success)
    {
      // Returns the length of the first segment, including its last character. It returns the full
      // length when there is no break.
      int index = NextBreakChar(0, text, out success) + 1;
      if (!success)
        return text.Length;
      return index;
    }
    #endregion

    /// <summary>
    /// After breaks follow the current character. Before breaks fall ahead of a space at the
    /// current position.
    /// </summary>
    enum LineBreakType { None, Before, After };

    private static int NextBreakChar(int startIndex, string text, out bool success)
    {
      success = false;
      int offset = 0;

      while (startIndex + offset < text.Length)
      {
        char currentChar = text[startIndex + offset];
        // Pair rules apply while a next character exists. The last character is checked on its
        // own, as a space only.
        if (startIndex + offset + 1 < text.Length)
        {
          char nextChar = text[startIndex + offset + 1];
          LineBreakType breakType = IsBreakOp(currentChar, nextChar);
          if (breakType == LineBreakType.After)
          {
            success = true;
            return startIndex + offset;
          }
          else if (breakType == LineBreakType.Before)
          {
            success = true;
            // The break lies ahead of the space, so the returned index is the character before the
            // space. At offset 0 this yields startIndex - 1.
            return startIndex + offset - 1;
          }
          else
          {
            offset++;
            continue;
          }
        }
        else
        {
          if (IsBreakChar(currentChar))
          {
            success = true;
            return startIndex + offset - 1;
          }
          offset++;
          continue;
        }
      }
      // -2 is used so that callers adding 1 get -1 rather than 0.
      return -2;
    }

    internal static bool IsBreakChar(char ch)
    {
      return char.GetUnicodeCategory(ch) == System.Globalization.UnicodeCategory.SpaceSeparator;
    }

    private static LineBreakType IsBreakOp(char currentChar, char nextChar)
    {
      // Both Kinsoku checks must pass before any break is offered. Either failing vetoes the
      // break.
      if (!DataDynamics.QuaveRen.InternalC.Kinsoku.CanBeLastCharOnLineJap(nextChar))
        return LineBreakType.None;
      if (!DataDynamics.QuaveRen.InternalC.Kinsoku.CanBeFirstCharOnNextLineJap(currentChar))
        return LineBreakType.None;

      // Two adjacent ideographic characters may break between them without a space.
      if (!char.IsSurrogate(currentChar) && !char.IsSurrogate(nextChar) && IsIdeographic(CharConvertToUTF32(currentChar.ToString())) && IsIdeographic(CharConvertToUTF32(nextChar.ToString())))
        return LineBreakType.After;
      if (IsBreakChar(currentChar))
        return LineBreakType.Before;
      return LineBreakType.None;
    }

    /// <summary>
    /// For Japanese, Chinese and Korean sites.
    /// </summary>
    /// <param name="unicodeValue"></param>
    /// <returns></returns>
    private static bool IsIdeographic(int unicodeValue)
    {
      // Quick reject outside the union of all ranges tested below. The values are decimal code
      // points.
      if (unicodeValue < 11904 || unicodeValue > 195101)
        return false;
      else if (unicodeValue >= 11904 && unicodeValue <= 12288)//CJK Radicals Supplement and CJK symbols and punctuation
        return true;
      else if (unicodeValue >= 12354 && unicodeValue <= 12436)//Hiragana
      {
        switch (unicodeValue)
        { //Hiragana Characters that cannot start a line
          case 12355:
          case 12357:
          case 12359:
          case 12361:
          case 12387:
          case 12419:
          case 12421:
          case 12423:
          case 12430:
          case 12437:
          case 12438:
          case 12441:
          case 12442:
            return false;
        }
        return true;
      }
      else if (unicodeValue >= 12450 && unicodeValue <= 12538)//Katakana
      {
        switch (unicodeValue)
        {
          case 12451:
          case 12453:
          case 12455:
          case 12457:
          case 12483:
          case 12515:
          case 12517:
          case 12519:
          case 12526:
          case 12533:
          case 12534:
            return false;
        }
        return true;
      }
      else if (unicodeValue >= 13312 && unicodeValue <= 19903) //CJK Unified Idiographs Extension A
        return true;
      else if (unicodeValue >= 19968 && unicodeValue <= 40879) //CJK Unified Ideographs
        return true;
      else if (unicodeValue >= 63744 && unicodeValue <= 64255) //CJK Compatibility Ideographs
        return true;
      else if (unicodeValue >= 40960 && unicodeValue <= 42191)//Yi Syllables and Yi Radicals
        return true;
      else if (unicodeValue >= 65122 && unicodeValue <= 65126)//Small form variants
        return true;
      else if (unicodeValue >= 65296 && unicodeValue <= 65305)//Fullwidth digits
        return true;
      else if (unicodeValue >= 131072 && unicodeValue <= 173782)//CJK Unified Ideographs Extension B
        return true;
      else if (unicodeValue >= 194560 && unicodeValue <= 195101)//CJK Compatibility Ideographs Supplement
        return true;
      return false;
    }

    #region NextLineBreakChar
    /// <summary>
    /// Finds the next index location of a sequence that represents a line or paragraph break.
    /// The sequence "\A" represents a paragraph break, "\r\n" represents a line break.
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    internal static int NextLineBreakChar(int startIndex, string text)
    {
      if (startIndex >= text.Length)
        return -1;

      // "\\A" is the literal two characters backslash and A, not a control character.
      int indexParaSep = text.IndexOf("\\A", startIndex);
      int indexLineSep = text.IndexOf("\r\n", startIndex);

      // Returns the earlier of the two sequences, or -1 if neither is found.
      if (indexLineSep == -1)
        return indexParaSep;
      if (indexParaSep == -1)
        return indexLineSep;

      return Math.Min(indexLineSep, indexParaSep);
    }
    #endregion

    #region NextLineFeedChar
    /// <summary>
    /// Finds the next index location of a sequence that represents a linefeed or paragraph separator.
    /// The sequence "\A" represents a paragraph separator, "\n" represents a linefeed.
    /// </summary>
    /// <param name="startIndex"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    internal static int NextLineFeedChar(int startIndex, string text)
    {
      // A start at or past the end returns -1, which callers use to stop looping.
      if (startIndex >= text.Length)
        return -1;

      int indexParaSep = text.IndexOf("\\A", startIndex);
      int indexLineFeed = text.IndexOf("\n", startIndex);

      if (indexParaSep == -1)
        return indexLineFeed;
      if (indexLineFeed == -1)
        return indexParaSep;

      return Math.Min(indexLineFeed, indexParaSep);
    }
    #endregion

    #region Whitespace
    /// <summary>
    /// Replaces consecutive white space characters (space,tab,linefeed) with a space and
    /// removes space and tab characters around a linefeed
    /// </summary>
    /// <param name="text"></param>
    /// <param name="firstBox">cull the leading space if true</param>
    /// <returns></returns>
    internal static string ProcessNormalWhiteSpace(string text, bool firstBox)
    {
      // Whitespace around breaks is trimmed before "\n" becomes a space, so tabs and carriage
      // returns next to a break are dropped too.
      text = RemoveSpaceAroundLinefeeds(text);
      text = text.Replace("\n", " ");
      text = text.Replace("\t", " ");
      text = CompressSpaces(text);
      // Only the first box of an element loses its leading space. Later boxes keep it to separate
      // them from the previous text.
      if (firstBox)
        text = text.TrimStart(' ');
      return text;
    }

    internal static string ProcessPreWhiteSpace(string text, bool firstBox)
    {
      //leave the white space alone
      return text;
    }

    internal static string ProcessPreLineWhiteSpace(string text, bool firstBox)
    {
      // Pre-line keeps the "\n" characters as breaks but collapses the spaces and tabs around and
      // between them.
      text = RemoveSpaceAroundLinefeeds(text);
      text = text.Replace("\t", " ");
      text = CompressSpaces(text);
      if (firstBox)
        text = text.TrimStart(' ');
      return text;
    }

    internal static string ProcessPreWrapWhiteSpace(string text, bool firstBox)
    {
      return text;
    }

    /// <summary>
    /// Whitespace handling is the same as normal mode. Suppressing wrapping is left to the layout
    /// code.
    /// </summary>
    internal static string ProcessNoWrapWhiteSpace(string text, bool firstBox)
    {
      text = RemoveSpaceAroundLinefeeds(text);
      text = text.Replace("\n", " ");
      text = text.Replace("\t", " ");
      text = CompressSpaces(text);
      if (firstBox)
        text = text.TrimStart(' ');
      return text;
    }
    #endregion
  }
}
