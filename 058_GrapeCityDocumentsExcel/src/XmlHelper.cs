/*
 * Text and package helpers for reading and writing spreadsheet XML. EncodeEscapes and
 * DecodeEscapes convert characters outside the allowed ranges to and from the _xHHHH_ form.
 * EncodeControlChars and DecodeUnderscoreEscapes handle code points below 32 and protect literal
 * escape-like text with an _x005f prefix. Other methods resolve package paths, locate relationship
 * parts and read streams fully. ReadNormalizedXml repairs loosely formed markup text in two
 * passes, closing tags and then removing repeated attributes, and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
  internal class XmlHelper
  {
    /// <summary>
    /// Null and empty input come back unchanged. Every _xHHHH_ with four hex digits in either case
    /// becomes the character with that code, so "a_x0041_" becomes "aA".
    /// </summary>
    public static string DecodeEscapes(string text)
    {
      if (string.IsNullOrEmpty(text))
        return text;
      return XmlHelper.EscapePattern.Replace(text, new MatchEvaluator(XmlHelper.DecodeEscapeMatch));
    }

    private static string DecodeEscapeMatch(Match match)
    {
      // Only the exact upper-case _x000D_ is dropped. _x000d_ decodes to a carriage return like
      // any other code.
      if (match.Value == "_x000D_")
        return string.Empty;
      // Substring(2, 4) takes the four hex digits after the "_x" prefix.
      return Convert.ToString((char) int.Parse(match.Value.Substring(2, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
    }

    public static string EncodeEscapes(string text)
    {
      if (string.IsNullOrEmpty(text))
        return text;
      // The escaped length is computed first. A string that needs no escapes is returned as is
      // without taking a builder, and otherwise the builder is sized to the exact final length.
      int capacity = XmlHelper.GetEscapedLength(text);
      if (capacity > text.Length)
        return XmlHelper.EscapeText(text, capacity);
      return text;
    }

    private static string EscapeText(string text, int capacity)
    {
      StringBuilder stringBuilder = StringBuilderCache.Acquire(capacity);
      for (int index = 0; index < text.Length; ++index)
      {
        char ch = text[index];
        if (XmlHelper.NeedsEscape(ch))
          XmlHelper.AppendEscape(stringBuilder, ch);
        else
          stringBuilder.Append(ch);
      }
      return StringBuilderCache.ReleaseToString(stringBuilder);
    }

    private static void AppendEscape(StringBuilder builder, char ch)
    {
      // Writes the seven-character form with upper-case hex: a carriage return (13) becomes
      // _x000D_.
      builder.Append('_');
      builder.Append('x');
      builder.Append(((int) ch).ToString("X4"));
      builder.Append('_');
    }

    private static int GetEscapedLength(string text)
    {
      int num = 0;
      for (int index = 0; index < text.Length; ++index)
      {
        if (XmlHelper.NeedsEscape(text[index]))
          num += XmlHelper.EscapeExtraLength;
      }
      return num + text.Length;
    }

    private static bool NeedsEscape(char ch)
    {
      // Returns false for codes 32 through 55295 at once. It returns true for 1–8, for 11 through
      // 57343 (which covers 11–31 and the surrogate code units 55296–57343) and for 65534–65535.
      // Code 0, tab, line feed and 57344–65533 pass through. Each half of a surrogate pair is
      // escaped separately.
      int num = ch;
      if (num > 31 && num < 55296)
        return false;
      if (num >= 1 && num <= 8)
        return true;
      if (num >= 11 && num <= 57343)
        return true;
      return num >= 65534;
    }

    public static string ResolveRelativePath(string basePath, string target)
    {
      // Targets that start with ".." or lack a leading slash are resolved segment by segment
      // against basePath, and each ".." drops the last segment. For example, base "xl/worksheets"
      // with "../drawings/d1.xml" gives "xl/drawings/d1.xml".
      if (target.StartsWith("..", StringComparison.Ordinal) || !target.StartsWith("/", StringComparison.Ordinal))
      {
        string str1 = basePath;
        foreach (string str2 in target.Split(new char[1]{ '/' }))
        {
          if (str2 == "..")
          {
            // Climbing above a base with no slash left returns null, so base "xl" with "../a.xml"
            // yields null.
            if (str1.IndexOf('/') == -1)
              return null;
            str1 = str1.Remove(str1.LastIndexOf('/'));
          }
          else
            str1 = str1 + "/" + str2;
        }
        return str1;
      }
      // Absolute targets only lose their leading slash, so "/xl/styles.xml" becomes
      // "xl/styles.xml".
      string str = target;
      if (str.StartsWith("/", StringComparison.Ordinal))
        str = str.Substring(1);
      return str;
    }

    public static IList<Relationship> GetRelationships(IPackageArchive archive, IPackageEntry entry)
    {
      string str1 = entry.Name;
      string str2;
      if (str1.LastIndexOf("\\", StringComparison.Ordinal) != -1)
        str2 = "\\";
      else
        str2 = "/";
      // The relationship part sits in a _rels folder beside the entry and uses whichever separator
      // the name uses. "xl/workbook.xml" maps to "xl/_rels/workbook.xml.rels".
      string str3 = str1.Insert(str1.LastIndexOf(str2, StringComparison.Ordinal), str2 + "_rels") + ".rels";
      IPackageEntry relsEntry = archive.OpenEntry(str3);
      // An entry without a relationship part yields null, not an empty list.
      if (relsEntry == null)
        return null;
      return RelationshipReader.ReadRelationshipList(relsEntry);
    }

    public static string ReadAllText(Stream stream)
    {
      return new StreamReader(stream).ReadToEnd();
    }

    public static byte[] ReadAllBytes(Stream stream)
    {
      // Starts with a 1 MiB buffer and reads up to 1024 bytes at a time. The buffer doubles
      // whenever fewer than 1024 bytes remain free, so a read never overruns it. Reading stops at
      // the first read that returns zero bytes, and the data is copied into an array of exactly
      // the length read.
      byte[] array = new byte[1048576];
      int num1 = 0;
      while (true)
      {
        if (num1 + 1024 > array.Length)
        {
          byte[] destinationArray = new byte[array.Length * 2];
          Array.Copy(array, destinationArray, array.Length);
          array = destinationArray;
        }
        int num2 = stream.Read(array, num1, 1024);
        if (num2 > 0)
          num1 += num2;
        else
          break;
      }
      byte[] destinationArray1 = new byte[num1];
      Array.Copy(array, destinationArray1, num1);
      return destinationArray1;
    }

    public static byte[] GetPartBytes(IPackageEntry entry, IPackageArchive archive)
    {
      // The stream is disposed once all its bytes have been read into the returned array.
      using (Stream stream = entry.OpenStream())
        return XmlHelper.ReadAllBytes(stream);
    }

    /// <summary>
    /// Walks the text with a stack of open tag names and the index where each name ends. When a
    /// closing tag does not match the top of the stack, a '/' is inserted before the '&gt;' at or
    /// after the popped tag's recorded index, which turns it into a self-closing element.
    /// </summary>
    private static string CloseUnclosedTags(string xml)
    {
      Stack<XmlHelper.ElementTag> tagStack = new Stack<XmlHelper.ElementTag>();
      for (int index1 = 0; index1 < xml.Length - 1; ++index1)
      {
        if (xml[index1] == '<')
        {
          // For an opening tag, the name runs from after '<' to the first whitespace or, if there
          // is none, to the '>'. Position records that index, so the later '/' insertion searches
          // from the end of the name.
          if (xml[index1 + 1] != '/')
          {
            bool flag = false;
            for (int index2 = index1; index2 < xml.Length - 1; ++index2)
            {
              if (XmlHelper.IsWhitespace(xml[index2]) && !flag)
              {
                tagStack.Push(new XmlHelper.ElementTag()
                {
                  Name = xml.Substring(index1 + 1, index2 - (index1 + 1)),
                  Position = index2
                });
                index1 = index2;
                flag = true;
              }
              else
              {
                if (xml[index2] == '/' && xml[index2 + 1] == '>')
                {
                  // A self-closing tag is popped only if it was pushed at a whitespace. One with
                  // no whitespace, such as <a/>, was never pushed.
                  if (flag)
                    tagStack.Pop();
                  index1 = index2;
                  break;
                }
                if (xml[index2] == '>')
                {
                  if (!flag)
                    tagStack.Push(new XmlHelper.ElementTag()
                    {
                      Name = xml.Substring(index1 + 1, index2 - (index1 + 1)),
                      Position = index2
                    });
                  index1 = index2;
                  break;
                }
              }
            }
          }
          else
          {
            // For a closing tag, the name ends at whitespace or '>'. If it matches the popped tag,
            // the text is left unchanged.
            for (int index2 = index1; index2 < xml.Length - 1; ++index2)
            {
              if (XmlHelper.IsWhitespace(xml[index2]) || xml[index2] == '>')
              {
                string str = xml.Substring(index1 + 2, index2 - (index1 + 2));
                XmlHelper.ElementTag tag = tagStack.Pop();
                if (!(str != tag.Name))
                  break;
                // Example: in <a><b x='1'></a>, the closing a pops b, so b's opening tag becomes
                // <b x='1'/> and the result is <a><b x='1'/></a>.
                for (int index3 = tag.Position; index3 < xml.Length; ++index3)
                {
                  if (xml[index3] == '>')
                  {
                    xml = xml.Insert(index3, "/");
                    break;
                  }
                }
                break;
              }
            }
          }
        }
      }
      return xml;
    }

    /// <summary>
    /// Within each tag, any attribute whose name repeats an earlier one in the same tag is cut out,
    /// and the first occurrence is kept. Ranges are collected first and removed from last to first,
    /// so earlier indices stay valid while the string shrinks.
    /// </summary>
    private static string RemoveDuplicateAttributes(string xml)
    {
      List<string> stringList = new List<string>();
      List<Tuple<int, int>> tupleList = new List<Tuple<int, int>>();
      for (int index1 = 0; index1 < xml.Length - 1; ++index1)
      {
        if (xml[index1] == '<')
        {
          // A '<' starts a new tag, so the names seen so far are forgotten.
          stringList.Clear();
        }
        else
        {
          if (xml[index1] == '=')
          {
            int index2 = index1 - 1;
            // Walks back to the whitespace before the name. The key therefore includes that
            // whitespace, which is removed together with the attribute.
            while (!XmlHelper.IsWhitespace(xml[index2]))
              --index2;
            string item = xml.Substring(index2, index1 - index2);
            if (stringList.Contains(item))
            {
              // The removed value runs to the next whitespace, '>' or "/>". For example, <c r="A1"
              // r="B2"> becomes <c r="A1">.
              int index3 = index1 + 1;
              while (index3 < xml.Length && !XmlHelper.IsWhitespace(xml[index3]) && xml[index3] != '>' && !(xml[index3] == '/' && index3 + 1 < xml.Length && xml[index3 + 1] == '>'))
                ++index3;
              tupleList.Add(new Tuple<int, int>(index2, index3 - index2));
            }
            else
              stringList.Add(item);
          }
        }
      }
      for (int index = tupleList.Count - 1; index >= 0; --index)
        xml = xml.Remove(tupleList[index].Item1, tupleList[index].Item2);
      return xml;
    }

    public static string ReadNormalizedXml(Stream stream)
    {
      // Reads the whole stream as text, closes tags first and then removes repeated attributes
      // from that result.
      return XmlHelper.RemoveDuplicateAttributes(XmlHelper.CloseUnclosedTags(XmlHelper.ReadAllText(stream)));
    }

    public static bool IsWhitespace(char ch)
    {
      // Only space, carriage return, line feed and tab count as whitespace; other Unicode spaces
      // do not.
      if (ch != ' ' && ch != '\r' && ch != '\n')
        return ch == '\t';
      return true;
    }

    public static int FindLastSeparator(string path, out string separator)
    {
      if (string.IsNullOrEmpty(path))
      {
        separator = null;
        return -1;
      }
      // A backslash anywhere wins over a later slash, so for "a/b\c/d" the index of the backslash
      // is returned.
      int num = path.LastIndexOf("\\", StringComparison.Ordinal);
      if (num != -1)
      {
        separator = "\\";
        return num;
      }
      int startIndex = path.LastIndexOf("/", StringComparison.Ordinal);
      if (startIndex != -1)
      {
        separator = "/";
        return startIndex;
      }
      separator = null;
      return -1;
    }

    public static string DecodeUnderscoreEscapes(string text)
    {
      // Decoding runs only when the text holds a control-range escape, _x0000_ through _x001F_. A
      // prefixed escape such as _x005f_x0001_ then loses its prefix and stays as literal text,
      // while an unprefixed _x0009_ becomes a tab.
      if (!string.IsNullOrEmpty(text) && XmlHelper.ControlEscapePattern.IsMatch(text))
        return XmlHelper.PrefixedControlEscapePattern.Replace(text, new MatchEvaluator(XmlHelper.DecodeHexEscape));
      return text;
    }

    public static string DecodeHexEscape(Match match)
    {
      // Group 1 is the optional _x005f prefix, and group 2 holds the two hex digits after _x00.
      Group group = match.Groups[1];
      Capture capture = match.Groups[2];
      if (!string.IsNullOrEmpty(group.Value) && !string.IsNullOrEmpty(capture.Value))
        return "_x00" + capture.Value + "_";
      if (!string.IsNullOrEmpty(capture.Value))
        return Convert.ToString((char) int.Parse(capture.Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
      return null;
    }

    public static string EncodeControlChars(string text)
    {
      if (string.IsNullOrEmpty(text))
        return text;
      // Escape-like text already present gets the _x005f prefix first. A literal _x0001_ becomes
      // _x005f_x0001_, which DecodeUnderscoreEscapes turns back into the literal text instead of a
      // character.
      if (XmlHelper.ControlEscapePattern.IsMatch(text))
        text = XmlHelper.ControlEscapePattern.Replace(text, new MatchEvaluator(XmlHelper.PrefixEscape));
      StringBuilder stringBuilder = new StringBuilder();
      foreach (char ch in text)
      {
        // Every code point below 32, including tab, line feed and carriage return, is replaced
        // from ControlCharEscapes by its code, so a tab (9) becomes _x0009_.
        if (ch > 31)
          stringBuilder.Append(ch);
        else
          stringBuilder.Append(XmlHelper.ControlCharEscapes[Convert.ToInt32(ch)]);
      }
      return stringBuilder.ToString();
    }

    private static string PrefixEscape(Match match)
    {
      return "_x005f" + match.Value;
    }

    private static readonly Regex EscapePattern = new Regex("_x[0-9A-Fa-f]{4}_", RegexOptions.Compiled | RegexOptions.CultureInvariant);
    /// <summary>
    /// Extra characters each escape adds: the seven-character form replaces one character, which
    /// gives six.
    /// </summary>
    private static readonly int EscapeExtraLength = "_x0000_".Length - 1;
    /// <summary>
    /// The _x prefix is matched case-sensitively, so _X0001_ is not matched, while the hex digits
    /// may be either case.
    /// </summary>
    private static readonly Regex ControlEscapePattern = new Regex("_x00[0-1][0-9A-Fa-f]_");
    private static readonly Regex PrefixedControlEscapePattern = new Regex("(_x005[fF])?_x00([0-1][0-9A-Fa-f])_");
    private static readonly string[] ControlCharEscapes = new string[]{ "_x0000_", "_x0001_", "_x0002_", "_x0003_", "_x0004_", "_x0005_", "_x0006_", "_x0007_", "_x0008_", "_x0009_", "_x000a_", "_x000b_", "_x000c_", "_x000d_", "_x000e_", "_x000f_", "_x0010_", "_x0011_", "_x0012_", "_x0013_", "_x0014_", "_x0015_", "_x0016_", "_x0017_", "_x0018_", "_x0019_", "_x001a_", "_x001b_", "_x001c_", "_x001d_", "_x001e_", "_x001f_" };

    private struct ElementTag
    {
      public string Name;
      public int Position;
    }
  }
}
