/*
 * Picks, from a list of fonts, the one that best fits a requested family, weight, stretch, italic
 * flag, set of used glyphs and optional descriptor flags. MatchFont wraps each usable font in a
 * FontCandidate, and all candidates share one MatchCriteria. Each candidate scores nine criteria,
 * computing each one only when first asked for it. The list is sorted by one criterion at a time,
 * in rank order, and each pass sorts only the group still tied at the front. Matching stops as
 * soon as a single leader remains. A lower score is better for every criterion, which is why
 * coverage is returned negated.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Text;

using Font = GrapeCity.Documents.Text.Font;
using FontWeight = GrapeCity.Documents.Pdf.Text.FontWeight;
using FontStretch = GrapeCity.Documents.Pdf.Text.FontStretch;
using FontDescriptor = GrapeCity.Documents.Pdf.Text.FontDescriptor;
using FontDescriptorFlags = GrapeCity.Documents.Pdf.Text.FontDescriptorFlags;

namespace GrapeCity.Documents.OpenType
{
  internal class FontMatcher : DocumentContext
  {
    /// <summary>
    /// Private, so Instance is the only object; the matcher keeps no per-call fields, so calls do
    /// not share state.
    /// </summary>
    private FontMatcher()
    {
    }

    /// <summary>
    /// Returns null when no font has both a glyph-drawing table and a cmap table, and returns a
    /// lone usable font without scoring it.
    /// </summary>
    public override Font MatchFont(IList<Font> fonts, string family,
      FontWeight weight, FontStretch stretch, bool italic,
      Dictionary<uint, FontGlyphInfo> charWidths, FontDescriptor descriptor)
    {
      List<FontCandidate> files = new List<FontCandidate>();

      MatchCriteria pattern = new MatchCriteria(family, weight, stretch, italic, 
        charWidths, descriptor);

      foreach (var font in fonts)
      {
        var ffter = FontCandidate.TryCreate(font, pattern);
        if (ffter != null)
        {
          files.Add(ffter);
        }
      }
      if (files.Count <= 0)
        return null;

      if (files.Count == 1)
        return files[0].CandidateFont;

      // sortCount marks how many leading entries are still tied on every criterion checked so far,
      // and later passes sort only that range.
      int sortCount = files.Count;
      // 濾除符合條件的字型
      // 如果只剩下一個的話就直接拿出來用
      for (int i = 0; i < FontCandidate.CriteriaCount; i++)
      {
        // List.Sort is not stable, so order inside a tie group is not kept from earlier passes;
        // only the range boundary carries earlier results forward.
        files.Sort(0, sortCount, FontCandidate.Comparers[i]);

        var score = files[0].Criterion(i);

        int j = 1;
        // Counts the leading entries whose score equals the best within FloatCompare's tolerance.
        // For example, coverage scores -12, -12, -9 give j = 2, so the next criterion sorts only
        // the first two.
        for (; j < sortCount; j++)
        {
          var f1 = files[j];
          if (!FloatCompare.IsEqual(f1.Criterion(i), score))
            break;
        }

        // A single leader means later criteria are never computed for any candidate, because
        // scores are cached lazily.
        if (j == 1)
        {
          // 字數只剩下 1 個，那就直接回傳啦
          break;
        }
        sortCount = j;
      }

      // If every criterion still leaves a tie, the first entry of the remaining group wins.
      return files[0].CandidateFont;
    }

    /// <summary>
    /// Each requested family maps to an ordered list of substitutes. GetFamilyNameLevel scores the
    /// substitute at index i as (i+1)/10, so here Bahnschrift scores 0.1 and Leelawadee 0.2. Both
    /// rank between an exact match (0) and a spaceless-name match (1).
    /// </summary>
    public static readonly Dictionary<string, List<string>> FamilyAliases =
      new Dictionary<string, List<string>>()
      {
        // 把 DIN 優先替換成 Bahnschrift, 如果系統沒有 Bahnschrift 才換上 Leelawadee
        // 不然 Windows 等於完全不會用到 Bahnschrift
        { "DIN", new List<string> { "Bahnschrift", "Leelawadee" } }
      };

    public static readonly FontMatcher Instance = new FontMatcher();

    /// <summary>
    /// Holds the requested attributes, shared read-only by every candidate built in one MatchFont
    /// call.
    /// </summary>
    private class MatchCriteria
    {
      public readonly string FamilyName;
      public readonly FontWeight Weight;
      public readonly FontStretch Stretch;
      public readonly bool Italic;
      /// <summary>
      /// The charWidths map: per code, its Unicode text, its width in em and its usage count, as
      /// GlyphUsageScanner fills it.
      /// </summary>
      public readonly Dictionary<uint, FontGlyphInfo> FallbackFonts;
      /// <summary>
      /// Null when no descriptor is given; the fixed-pitch, script and serif criteria then score 0
      /// for every font.
      /// </summary>
      public readonly FontDescriptorFlags? Flags;

      public MatchCriteria(string family, FontWeight weight, FontStretch stretch, bool italic,
        Dictionary<uint, FontGlyphInfo> charWidths, FontDescriptor descriptor)
      {
        FamilyName = family;
        Weight = weight;
        Stretch = stretch;
        Italic = italic;
        FallbackFonts = charWidths;
        Flags = descriptor?.Flags;
      }
    }

    /// <summary>
    /// See https://docs.microsoft.com/en-us/typography/font-list/
    /// </summary>
    private class FontCandidate
    {
      /// <summary>
      /// These indexes select the score function, the comparer and the ComputedMask bit. MatchFont
      /// applies them in Comparers order, so coverage is decided first and serif last.
      /// </summary>
      public const int CoverageRank = 0;
      public const int ItalicRank = 1;
      public const int WeightRank = 2;
      public const int GlyphWidthRank = 3;
      public const int FamilyNameRank = 4;
      public const int WidthRank = 5;
      public const int FixedPitchRank = 6;
      public const int ScriptRank = 7;
      public const int SerifRank = 8;
      public const int CriteriaCount = 9;

      public readonly Font CandidateFont;
      public readonly MatchCriteria Criteria;
      /// <summary>
      /// Bit i is set once Criterion(i) has stored its value in CriteriaValues[i].
      /// </summary>
      public int ComputedMask;
      public readonly float[] CriteriaValues = new float[CriteriaCount];

      private FontCandidate(Font font, MatchCriteria pattern)
      {
        CandidateFont = font;
        Criteria = pattern;
      }

      /// <summary>
      /// Counts the code points from the used-glyph entries that the font contains, once per code
      /// point regardless of usage count. The result is negated, so a font covering 40 outranks one
      /// covering 35 (-40 &lt; -35).
      /// </summary>
      static float GetPreserveCharCount(Font font, MatchCriteria pattern)
      {
        float count = 0;
        var charWidths = pattern.FallbackFonts;
        // Expects a non-null map; an empty map makes every font score 0, so coverage decides
        // nothing.
        if (charWidths.Count > 0)
        {
          foreach (var charInfo in charWidths.Values)
          {
            // Entries with no Unicode text cannot be looked up in the font and are skipped.
            if (string.IsNullOrEmpty(charInfo.Unicode))
              continue;

            var codePoints = BitFlags.GetCodePoints(charInfo.Unicode);
            if (codePoints == null)
              continue;
            for (int i = 0; i < codePoints.Length; i++)
            {
              var codePoint = codePoints[i];
              if (font.ContainsCodePoint(codePoint))
              {
                count++;
              }
            }
          }
        }
        return -count;
      }

      static float GetItalicScore(Font font, MatchCriteria pattern)
      {
        // Scores 1 when the font's italic-or-oblique state differs from the request; an oblique
        // font satisfies an italic request.
        float score = (font.FontItalic || font.FontOblique) != pattern.Italic ? 1 : 0;
        return score;
      }

      static float GetWeightScore(Font font, MatchCriteria pattern)
      {
        // The absolute gap between the font's WeightClass and the integer value of the requested
        // weight.
        float score = Math.Abs(font.WeightClass - (int)pattern.Weight);
        return score;
      }

      /// <summary>
      /// Sums the relative width error over the used glyphs, weighted by usage count. For example,
      /// a source width of 0.5 em against a font advance of 0.55 em, used 4 times, adds 0.1 × 4 =
      /// 0.4. Code points the font maps to glyph 0 add nothing.
      /// </summary>
      static float GetEmoScore(Font font, MatchCriteria pattern)
      {
        float score = 0;
        if (pattern.FallbackFonts.Count > 0)
        {
          // Only the hmtx and cmap tables are loaded, since only glyph mapping and advance widths
          // are needed.
          var sourceTables = font.CreateFontTables(TableTag.hmtx, TableTag.cmap);
          foreach (var charInfo in pattern.FallbackFonts.Values)
          {
            if (string.IsNullOrEmpty(charInfo.Unicode))
              continue;
            var codePoints = BitFlags.GetCodePoints(charInfo.Unicode);
            if (codePoints == null)
              continue;
            for (int i = 0; i < codePoints.Length; i++)
            {
              var codePoint = codePoints[i];
              var renrevo = sourceTables.MapChar(codePoint);
              if (renrevo != 0 && charInfo.Width.HasValue)
              {
                var srcW = charInfo.Width.Value;
                // Replaces a zero source width with 0.01 so the division below stays finite.
                if (srcW == 0)
                {
                  srcW = 0.01f;
                }
                // Dividing by UnitsPerEm turns font units into em, matching the em widths stored
                // by GlyphUsageScanner.
                var w = (float)sourceTables.GetGlyphWidth(renrevo) / font.UnitsPerEm;

                var s = Math.Abs(srcW - w);
                score += s / srcW * charInfo.Count;
              }
            }
          }
        }
        return score;
      }

      static float GetFamilyNameScore(Font font, MatchCriteria pattern)
      {
        float score = GetFamilyNameLevel(font, pattern.FamilyName);
        return score;
      }

      static float GetWidthScore(Font font, MatchCriteria pattern)
      {
        // The stretch value is shifted up by one before comparing, so stretch value 4 matches
        // width class 5 exactly.
        float score = Math.Abs(font.WidthClass - ((int)pattern.Stretch + 1));
        return score;
      }

      /// <summary>
      /// Scores 1 when the font's fixed-pitch property disagrees with the FixedPitch flag;
      /// GetScriptScore and GetSerifScore follow the same pattern with their own flag.
      /// </summary>
      static float GetFixedPitchScore(Font font, MatchCriteria pattern)
      {
        int result = 0;
        if (pattern.Flags.HasValue)
        {
          result = font.IsFixedPitch != ((pattern.Flags.Value & FontDescriptorFlags.FixedPitch) != 0)
            ? 1 : 0;
        }

        return result;
      }

      static float GetScriptScore(Font font, MatchCriteria pattern)
      {
        int result = 0;
        if (pattern.Flags.HasValue)
        {
          result = font.IsScriptFont != ((pattern.Flags.Value & FontDescriptorFlags.Script) != 0)
            ? 1 : 0;
        }
        return result;
      }

      static float GetSerifScore(Font font, MatchCriteria pattern)
      {
        int result = 0;
        if (pattern.Flags.HasValue)
        {
          result = font.IsSerifFont != ((pattern.Flags.Value & FontDescriptorFlags.Serif) != 0)
            ? 1 : 0;
        }
        return result;
      }

      /// <summary>
      /// Computes a score on first request and caches it. Comparers call this on every comparison
      /// during sorting, but each score is computed at most once per candidate.
      /// </summary>
      public float Criterion(int index)
      {
        if ((ComputedMask & (1 << index)) == 0)
        {
          var score = ScoreFuncs[index](CandidateFont, Criteria);
          CriteriaValues[index] = score;
          ComputedMask |= 1 << index;
          return score;
        }
        else
        {
          return CriteriaValues[index];
        }
      }

      public bool IsComputed(int index)
      {
        return (ComputedMask & (1 << index)) != 0;
      }

      public override string ToString()
      {
        // Shows coverage flipped back to a positive count, then the glyph-width and family scores.
        return $"{CandidateFont.FontFamilyName} {-Criterion(CoverageRank)} {Criterion(GlyphWidthRank)} {Criterion(FamilyNameRank)}";
      }

      /// <summary>
      /// Both error levels rank worse than any name match (0, alias tenths, 1 or 2). An unnamed
      /// request still beats a named request that matched nothing.
      /// </summary>
      const float ERR_UNNAMED_FAMILY = 4;
      const float ERR_REPLACEMENT = 5;

      /// <summary>
      /// Tiers, checked in this order: 0 for a case-insensitive exact match on the family,
      /// typographic or local names; (i+1)/10 for alias i; 1 when a space-free request equals a
      /// name with its spaces removed (e.g. "TimesNewRoman" against "Times New Roman"); 2 when
      /// either name contains the other; otherwise ERR_REPLACEMENT.
      /// </summary>
      static float GetFamilyNameLevel(Font font, string matchName)
      {
        if (string.IsNullOrEmpty(matchName))
          return ERR_UNNAMED_FAMILY;

        var familyNames = font.LocalFamilyNames;

        if (IsEqualToFamilyName(matchName))
        {
          return 0;
        }

        if (FamilyAliases.TryGetValue(matchName, out var replacements))
        {
          for (int i = 0; i < replacements.Count; i++)
          {
            if (IsEqualToFamilyName(replacements[i]))
              return (i + 1) / 10f;
          }
        }

        // Only space-free requests are compared with space-stripped font names; a request
        // containing spaces could never equal such a name.
        if (matchName.IndexOf(' ') < 0)
        {
          if (NamesEqual(font.FontFamilyName.Replace(" ", ""), matchName)
            || NamesEqual(font.TypographicFamilyName.Replace(" ", ""), matchName))
          {
            return 1;
          }

          foreach (var family in familyNames)
          {
            if (NamesEqual(family.Name.Replace(" ", ""), matchName))
              return 1;
          }
        }

        // Containment works in either direction, so a request for "Arial" scores 2 against a font
        // named "Arial Black".
        if (IsEqualFontNameStart(font.FontFamilyName) || IsEqualFontNameStart(font.TypographicFamilyName))
        {
          return 2;
        }

        foreach (var family in familyNames)
        {
          if (IsEqualFontNameStart(family.Name))
          {
            return 2;
          }
        }

        // Repeats the containment test on space-stripped font names, e.g. "SegoeUI" found inside
        // "SegoeUISemibold".
        if (matchName.IndexOf(' ') < 0)
        {
          if (IsEqualFontNameStart(font.FontFamilyName.Replace(" ", ""))
            || IsEqualFontNameStart(font.TypographicFamilyName.Replace(" ", "")))
          {
            return 2;
          }

          foreach (var family in familyNames)
          {
            if (IsEqualFontNameStart(family.Name.Replace(" ", "")))
            {
              return 2;
            }
          }
        }

        return ERR_REPLACEMENT;

        bool IsEqualToFamilyName(string name)
        {
          if (NamesEqual(font.FontFamilyName, name) || NamesEqual(font.TypographicFamilyName, name))
          {
            return true;
          }
          foreach (var family in familyNames)
          {
            if (NamesEqual(family.Name, name))
              return true;
          }
          return false;
        }

        // Despite its name, tests whether either string contains the other anywhere, ignoring
        // case.
        bool IsEqualFontNameStart(string name)
        {
          return name.IndexOf(matchName, StringComparison.OrdinalIgnoreCase) >= 0
            || matchName.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0;
        }
      }

      /// <summary>
      /// Fonts missing a glyph-drawing table or a cmap table yield null, so MatchFont never scores
      /// them.
      /// </summary>
      public static FontCandidate TryCreate(Font candidate, MatchCriteria pattern)
      {
        if (!candidate.HasGlyphDrawTable || !candidate.HasCmapTable)
          return null;

        var data = new FontCandidate(candidate, pattern);
        return data;
      }

      /// <summary>
      /// Entries must follow the rank constants, because Criterion picks the function by rank
      /// index.
      /// </summary>
      static readonly Func<Font, MatchCriteria, float>[] ScoreFuncs = new Func<Font, MatchCriteria, float>[]
      {
        // 盡量讓 Preserve 的字數最多，以提高正確顯示文字寬度機率
        GetPreserveCharCount,
        GetItalicScore,
        GetWeightScore,
        GetEmoScore,
        GetFamilyNameScore,
        GetWidthScore,
        GetFixedPitchScore,
        GetScriptScore,
        GetSerifScore,
      };

      /// <summary>
      /// Array order sets the order of the tie-breaking passes in MatchFont.
      /// </summary>
      public static readonly IComparer<FontCandidate>[] Comparers = new IComparer<FontCandidate>[]
      {
        new CriterionComparer(CoverageRank),
        new CriterionComparer(ItalicRank),
        new CriterionComparer(WeightRank),
        new CriterionComparer(GlyphWidthRank),
        new CriterionComparer(FamilyNameRank),
        new CriterionComparer(WidthRank),
        new CriterionComparer(FixedPitchRank),
        new CriterionComparer(ScriptRank),
        new CriterionComparer(SerifRank),
      };

      internal static bool NamesEqual(string s1, string s2)
      {
        return string.Compare(s1, s2, StringComparison.OrdinalIgnoreCase) == 0;
      }

      private class CriterionComparer : IComparer<FontCandidate>
      {
        public readonly int CriterionIndex;

        public CriterionComparer(int index)
        {
          CriterionIndex = index;
        }

        public int Compare(FontCandidate a, FontCandidate b)
        {
          // The sign of the float difference gives ascending order, so the lowest score sorts
          // first.
          return Math.Sign(a.Criterion(CriterionIndex) - b.Criterion(CriterionIndex));
        }
      }
    }
  }
}
