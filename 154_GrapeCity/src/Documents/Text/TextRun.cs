using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Text
{
  /// <summary>
  /// Represents formatted text or code points in the normalization form C.
  /// </summary>
  public class TextRun : FormattableInline
  {
    private string chars;

    private byte[] charLengths; //number of chars per code point, required to adjust cluster values
    private byte[] clusterCounts;
    /// <summary>
    /// When points is set from the code-point constructors, a negative CodePointCount marks a slice
    /// of that shared array.
    /// </summary>
    private int[] points; //code points
    /// <summary>
    /// Creates a new instance of the TextRun class.
    /// </summary>
    /// <param name="text">Text to use. If the text is null or empty, is ignored.</param>
    public TextRun(string text)
    {
      this.chars = text;
    }

    /// <summary>
    /// Creates a new instance of the TextRun class.
    /// </summary>
    /// <param name="text">Text to use. If the text is null or empty, is ignored.</param>
    /// <param name="format">Use a non-null value.</param>
    public TextRun(string text, TextFormat format)
      : base(format)
    {
      this.chars = text;
    }

    /// <summary>
    /// Creates a new instance of the TextRun class.
    /// </summary>
    /// <param name="codePoints">Code points to use. If the count is 0, the inline has no effect.</param>
    /// <param name="startIndex">Starting index of code points</param>
    /// <param name="count">Number of code points</param>
    /// <returns>New TextRun</returns>
    public TextRun(int[] codePoints, int startIndex, int count)
    {
      if (count > 0)
      {
        chars = CoreUtilities.CodePointsToString(codePoints, startIndex, count);
        points = codePoints;
        CodePointIndex = startIndex;
        // The negative count tells CountCodePoints to read the points array instead of parsing the
        // text.
        CodePointCount = -count;
      }
    }

    /// <summary>
    /// Creates a new instance of the TextRun class.
    /// </summary>
    /// <param name="codePoints">Code points to use. If the count is 0, the inline has no effect.</param>
    /// <param name="startIndex">Starting index of code points</param>
    /// <param name="count">Number of code points</param>
    /// <param name="format">Use a non-null value.</param>
    /// <returns>New TextRun</returns>
    public TextRun(int[] codePoints, int startIndex, int count, TextFormat format)
      : base(format)
    {
      if (count > 0)
      {
        chars = CoreUtilities.CodePointsToString(codePoints, startIndex, count);
        points = codePoints;
        CodePointIndex = startIndex;
        CodePointCount = -count;
      }
    }

    /// <summary>
    /// Gets or sets text represented by theis formatted string.
    /// </summary>
    public string Text
    {
      get { return this.chars; }
      set
      {
        this.chars = value;
        // Resetting the count to zero makes the next count re-parse the new text instead of an old
        // code-point slice.
        CodePointCount = 0;
      }
    }

    internal override Inline Clone()
    {
      if (Format != null)
        return new TextRun(this.chars, new TextFormat(this.Format));
      return new TextRun(this.chars);
    }

    /// <summary>
    /// Turns the text or the code-point slice into code points, recording the UTF-16 length of each
    /// one and a cluster count of 1. Normalization can then merge or reorder them, and the return
    /// value is the final code point count.
    /// </summary>
    internal override int CountCodePoints(bool skipNormalization, bool strictDecomposition)
    {
      List<int> codePoints;
      List<byte> lengths;
      List<byte> counts;
      if (this.CodePointCount >= 0)
      {
        string text = this.chars;
        int length = 0;
        if (text != null)
        {
          length = text.Length;
        }

        if (length == 0)
        {
          return 0;
        }

        codePoints = new List<int>(length);
        lengths = new List<byte>(length);
        counts = new List<byte>(length);
        for (int i = 0; i < length; i++)
        {
          int ch = (int)text[i];
          // Below the surrogate range the char is the code point itself.
          if (ch < 55296)
          {
            codePoints.Add(ch);
            lengths.Add(1);
          }
          else if (ch < 56320)
          {
            // High surrogate: it must be followed by a low surrogate. A lone or misordered
            // surrogate reports an error and counts zero.
            i++;
            if (i == length)
            {
              ErrorThrower.ThrowErrorText04(text);
              return 0;
            }

            int low = (int)text[i];
            if (low >= 56320 && low < 57344)
            {
              // Combines the surrogate pair into one code point. Example: D83D, DE00 gives 1F600.
              codePoints.Add((ch << 10) + low - 56613888);
              lengths.Add(2);
            }
            else
            {
              ErrorThrower.ThrowErrorText04(text);
              return 0;
            }
          }
          else if (ch >= 57344)
          {
            codePoints.Add(ch);
            lengths.Add(1);
          }
          else
          {
            ErrorThrower.ThrowErrorText04(text);
            return 0;
          }

          counts.Add(1);
        }
      }
      else
      {
        int count = -this.CodePointCount;
        int end = this.CodePointIndex + count;
        codePoints = new List<int>(count);
        lengths = new List<byte>(count);
        counts = new List<byte>(count);
        for (int j = this.CodePointIndex; j < end; j++)
        {
          int cp = this.points[j];
          codePoints.Add(cp);
          // Code points above the Basic Multilingual Plane take two UTF-16 chars.
          lengths.Add((cp < 65536) ? (byte)1 : (byte)2);
          counts.Add(1);
        }
      }

      var format = this.Format;
      if (format != null)
      {
        // A non-null format overrides the normalization flags passed in by the caller.
        skipNormalization = format.SkipNormalization;
        strictDecomposition = format.StrictCanonicalDecomposition;
      }

      if (!skipNormalization)
      {
        codePoints = HangulNormalizer.DecomposeAndReorder(codePoints, lengths, counts, strictDecomposition ? UnicodeTables.SecondaryLookup : UnicodeTables.PrimaryLookup);
      }

      this.charLengths = lengths.ToArray();
      this.clusterCounts = counts.ToArray();
      this.points = codePoints.ToArray();
      return codePoints.Count;
    }

    internal override void WriteCodePoints(int[] target, int index)
    {
      var arr2 = this.points;
      if (arr2 != null)
      {
        int j = 0;
        while (j < arr2.Length)
        {
          target[index] = (int)arr2[j];
          j++;
          index++;
        }
      }

      // The points are dropped after writing, so a second write copies nothing until the code
      // points are counted again.
      this.points = null;
    }

    /// <summary>
    /// Gets the number of characters in this formatted string.
    /// </summary>
    public override int GetCharCount()
    {
      if (chars == null)
        return 0;
      return chars.Length;
    }

    /// <summary>
    /// Gets text of this formatted string.
    /// </summary>
    public override string GetChars()
    {
      return this.chars ?? string.Empty;
    }

    /// <summary>
    /// Maps a code point index to a char index by summing char lengths until the running cluster
    /// count passes the index. Example: lengths 1,2,1 with counts 1,1,1 map index 2 to char 3.
    /// </summary>
    internal override int MapStartIndex(int index)
    {
      byte[] arr = this.charLengths;
      byte[] arr2 = this.clusterCounts;
      int i = 0;
      int j = 0;
      int m = 0;
      // Runs past the array end if index is not below the total cluster count.
      while (true)
      {
        j += arr2[m];
        if (j > index)
        {
          break;
        }

        i += (int)arr[m];
        m++;
      }

      return i;
    }

    /// <summary>
    /// The reverse of MapStartIndex: maps a char index to the number of code points before the code
    /// point that holds it.
    /// </summary>
    internal override int MapEndIndex(int index)
    {
      byte[] arr = this.charLengths;
      byte[] arr2 = this.clusterCounts;
      int i = 0;
      int j = 0;
      int m = 0;
      while (true)
      {
        i += (int)arr[m];
        if (i > index)
        {
          break;
        }

        j += (int)arr2[m];
        m++;
      }

      return j;
    }

    /// <summary>
    /// Removes one code point at the given layout index from this run's counts: it decrements the
    /// cluster count that holds the index and shortens the run by one. Indexes outside the run are
    /// ignored.
    /// </summary>
    internal override void OnCodePointShift(int index)
    {
      index -= this.CodePointIndex;
      int i = this.CodePointCount;
      if (index < 0 || index >= i)
      {
        return;
      }

      byte[] arr2 = this.clusterCounts;
      int j = 0;
      int m = 0;
      while (true)
      {
        j += (int)arr2[m];
        if (j > index)
        {
          arr2[m]--;
          break;
        }

        m++;
      }

      CodePointCount = i - 1;
    }
  }
}
