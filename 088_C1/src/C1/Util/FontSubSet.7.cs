/*
 * Part of FontSubSet covering glyph shaping, font matching and raw font data access.
 * SelectFeatureGSUB walks a linked list of GlyphInfo through NextGlyph and PrevGlyph, matching the
 * input, lookahead and backtrack sequences of substitution subtables and then applying the first
 * matching rule's records. SelectAnchor and SelectAnchor1 move an attached mark glyph onto its
 * base anchor. GetFontDifference, GetAlternativeFont and GetDiffPanoseIndex score candidate
 * subsets by Panose distance and text coverage, while the static GetFontSubSet and SetFontSubSet
 * keep one shared subset per FontKey under a type lock. The properties expose stored metrics
 * scaled to 1000 units and flag bits; FontStreamFromTrueTypeDC serves one table of a GDI font as a
 * cached read-only stream, and KernSubtable and GlyphSet parse structures from a BinaryReader and
 * restore its position afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Win32 = C1.Util.Win.Win32;

namespace C1.Util
{
	/// <summary>
	/// Font subset information.
	/// </summary>
	internal partial class FontSubSet
	{
      /// <summary>
      /// Select feature in 'GSUB' type list
      /// </summary>
      private GlyphInfo SelectFeatureGSUB(GlyphInfo g, bhs lookupList)
      {
         // newg stays the glyph being matched. next starts as the glyph after g, so when no
         // subtable matches, the caller advances by one glyph. sf0 holds the records to apply once
         // a rule matches.
         GlyphInfo newg = g;
         GlyphInfo ng = g.NextGlyph;
         GlyphInfo next = ng;
         bhr[] sf0 = null;
         // Subtables are tried in list order, and the first one whose input, lookahead and
         // backtrack sequences all match wins; its records are applied only after this loop ends.
         for (int i = 0; i < lookupList.b.Count; i++)
         {
            bht subtable = lookupList.b[i];
            if (subtable.b == 1)
            {
               //GSUB Single Substitution
               bip sql = (bip)subtable;
               // A negative index means the current glyph is not covered by this subtable, so the
               // next subtable is tried.
               int index = sql.a.i(newg.GlyphIndex);
               if (index < 0) continue;
               bis[] sa = sql.b[index];
               bool fd = false;
               // Each candidate rule is tried in turn; fd ends true only for the first rule whose
               // three sequences all match.
               for (int j = 0; j < sa.Length; j++)
               {
                  ng = newg.NextGlyph;
                  bis se = sa[j];
                  ushort[] i0 = se.b;
                  fd = true;
                  // Position 0 of the input sequence is the current glyph itself, so matching
                  // resumes at k = 1 on the following glyph. Reaching the end of the list, or a
                  // glyph that starts a new run, fails the rule.
                  for (int k = 1; k < i0.Length; k++)
                  {
                     if (ng == null || ng.GPosRunStart)
                     {
                        fd = false;
                        break;
                     }
                     // Glyphs for which ce returns false are stepped over without using up a
                     // pattern slot, which is why k is decremented before continuing.
                     if (!ce(ng, lookupList))
                     {
                        ng = ng.NextGlyph;
                        k--;
                        continue;
                     }
                     if (ng.GlyphIndex != i0[k])
                     {
                        fd = false;
                        break;
                     }
                     ng = ng.NextGlyph;
                  }
                  if (fd)
                  {
                     // li marks the first glyph after the matched input sequence. It becomes the
                     // return value, so the caller resumes after the whole matched span rather
                     // than inside it.
                     GlyphInfo li = ng;
                     i0 = se.c;
                     // The lookahead sequence continues forward from li, but it stops at a glyph
                     // flagged BreakGPosContext instead of at a run start.
                     for (int k = 0; k < i0.Length; k++)
                     {
                        if (ng == null || ng.BreakGPosContext)
                        {
                           fd = false;
                           break;
                        }
                        if (!ce(ng, lookupList))
                        {
                           ng = ng.NextGlyph;
                           k--;
                           continue;
                        }
                        if (ng.GlyphIndex != i0[k])
                        {
                           fd = false;
                           break;
                        }
                        ng = ng.NextGlyph;
                     }
                     if (fd)
                     {
                        // Backtrack matching walks backward from the glyph before newg. If newg
                        // itself breaks the context there is nothing to walk, so a non-empty
                        // backtrack fails. An empty backtrack still matches, because with length 0
                        // the loop never runs and fd stays true.
                        ng = !newg.BreakGPosContext ? newg.PrevGlyph : null;
                        i0 = se.a;
                        for (int k = 0; k < i0.Length; k++)
                        {
                           if (ng == null)
                           {
                              fd = false;
                              break;
                           }
                           if (!ce(ng, lookupList))
                           {
                              // A skipped glyph that breaks the context ends the backward walk and
                              // fails the rule.
                              if (ng.BreakGPosContext)
                              {
                                 fd = false;
                                 break;
                              }
                              ng = ng.PrevGlyph;
                              k--;
                              continue;
                           }
                           if (ng.GlyphIndex != i0[k])
                           {
                              fd = false;
                              break;
                           }
                           // Stepping off a context-breaking glyph yields null, so the next
                           // backtrack slot, if there is one, fails.
                           ng = !ng.BreakGPosContext ? ng.PrevGlyph : null;
                        }
                        if (fd)
                        {
                           next = li;
                           sf0 = se.d;
                           break;
                        }
                     }
                  }
               }
               // The inner break only leaves the rule loop; this break leaves the subtable loop,
               // so later subtables are not tried.
               if (fd)
                  break;
            }
            else if (subtable.b == 2)
            {
               //GSUB Multiple Substitution
               ushort i0 = newg.GlyphIndex;
               biq ssql = (biq)subtable;
               // This test gates the whole subtable; the matching below compares class values
               // rather than glyph indices.
               if (!ssql.a.a(i0))
                  continue;
               bhn _coverage = ssql.d;
               int index = _coverage.k(i0);
               // A glyph missing from the lookup gets class 0; otherwise j maps the found position
               // to its class, which selects the rule set ssql.b[index]. The input sequence uses
               // ssql.d, lookahead uses ssql.e and backtrack uses ssql.c, so the same glyph can
               // fall into different classes in each part.
               index = (index < 0) ? 0 : _coverage.j(index);
               bit[] ssa = ssql.b[index];
               bool fd = false;
               for (int j = 0; j < ssa.Length; j++)
               {
                 ng = newg.NextGlyph;
                  bit sse = ssa[j];
                  ushort[] i0a = sse.b;
                  fd = true;
                  for (int k = 1; k < i0a.Length; k++)
                  {
                     if (ng == null || ng.GPosRunStart)
                     {
                        fd = false;
                        break;
                     }
                     if (!ce(ng, lookupList))
                     {
                        ng = ng.NextGlyph;
                        k--;
                        continue;
                     }
                     // Each later input position compares the glyph's class, looked up in the same
                     // table as the first glyph, with the class value stored in the rule.
                     index = _coverage.k(ng.GlyphIndex);
                     index = (index < 0) ? 0 : _coverage.j(index);
                     if (index != i0a[k])
                     {
                        fd = false;
                        break;
                     }
                     ng = ng.NextGlyph;
                  }
                  if (fd)
                  {
                     GlyphInfo li = ng;
                     i0a = sse.c;
                     for (int k = 0; k < i0a.Length; k++)
                     {
                        if (ng == null || ng.BreakGPosContext)
                        {
                           fd = false;
                           break;
                        }
                        if (!ce(ng, lookupList))
                        {
                           ng = ng.NextGlyph;
                           k--;
                           continue;
                        }
                        // Lookahead classes come from ssql.e rather than from the input table.
                        index = ssql.e.k(ng.GlyphIndex);
                        index = (index < 0) ? 0 : ssql.e.j(index);
                        if (index != i0a[k])
                        {
                           fd = false;
                           break;
                        }
                        ng = ng.NextGlyph;
                     }
                     if (fd)
                     {
                        ng = !newg.BreakGPosContext ? newg.PrevGlyph : null;
                        i0a = sse.a;
                        for (int k = 0; k < i0a.Length; k++)
                        {
                           if (ng == null)
                           {
                              fd = false;
                              break;
                           }
                           if (!ce(ng, lookupList))
                           {
                              if (ng.BreakGPosContext)
                              {
                                 fd = false;
                                 break;
                              }
                              ng = ng.PrevGlyph;
                              k--;
                              continue;
                           }
                           // Backtrack classes come from ssql.c.
                           index = ssql.c.k(ng.GlyphIndex);
                           index = (index < 0) ? 0 : ssql.c.j(index);
                           if (index != i0a[k])
                           {
                              fd = false;
                              break;
                           }
                           ng = !ng.BreakGPosContext ? ng.PrevGlyph : null;
                        }
                        if (fd)
                        {
                           next = li;
                           sf0 = sse.d;
                           break;
                        }
                     }
                  }
               }
               if (fd)
                  break;
            }
            else if (subtable.b == 3)
            {
               //GSUB Chain Contextual Substitution
               bir csql = (bir)subtable;
               // Each element of b0 is a coverage test for one position, and the first must accept
               // the current glyph. An empty input list makes this subtable never match.
               bhk[] b0 = csql.b;
               if (b0.Length == 0 || !b0[0].a(newg.GlyphIndex))
                  continue;
               ng = newg.NextGlyph;
               bool fd = true;
               // Positions after the first are matched on the following glyphs with the same
               // skipping and run-start rules as the other two formats.
               for (int k = 1; k < b0.Length; k++)
               {
                  if (ng == null || ng.GPosRunStart)
                  {
                     fd = false;
                     break;
                  }
                  if (!ce(ng, lookupList))
                  {
                     ng = ng.NextGlyph;
                     k--;
                     continue;
                  }
                  if (!b0[k].a(ng.GlyphIndex))
                  {
                     fd = false;
                     break;
                  }
                  ng = ng.NextGlyph;
               }
               if (fd)
               {
                  GlyphInfo li = ng;
                  b0 = csql.c;
                  for (int k = 0; k < b0.Length; k++)
                  {
                     if (ng == null || ng.BreakGPosContext)
                     {
                        fd = false;
                        break;
                     }
                     if (!ce(ng, lookupList))
                     {
                        ng = ng.NextGlyph;
                        k--;
                        continue;
                     }
                     if (!b0[k].a(ng.GlyphIndex))
                     {
                        fd = false;
                        break;
                     }
                     ng = ng.NextGlyph;
                  }
                  if (fd)
                  {
                     ng = !newg.BreakGPosContext ? newg.PrevGlyph : null;
                     b0 = csql.a;
                     for (int k = 0; k < b0.Length; k++)
                     {
                        if (ng == null)
                        {
                           fd = false;
                           break;
                        }
                        if (!ce(ng, lookupList))
                        {
                           if (ng.BreakGPosContext)
                           {
                              fd = false;
                              break;
                           }
                           ng = ng.PrevGlyph;
                           k--;
                           continue;
                        }
                        if (!b0[k].a(ng.GlyphIndex))
                        {
                           fd = false;
                           break;
                        }
                        ng = !ng.BreakGPosContext ? ng.PrevGlyph : null;
                     }
                     if (fd)
                     {
                        next = li;
                        sf0 = csql.d;
                        // There is no rule loop in this format, so this break leaves the subtable
                        // loop directly.
                        break;
                     }
                  }
               }
            }
         }
         // Each record is applied relative to g. Its a field counts accepted glyphs forward,
         // skipping those that ce rejects, just as during matching. Its b field picks the entry of
         // cea that is handed to cu together with the glyph reached. For example, a = 0 targets g
         // itself and a = 2 targets the second accepted glyph after g.
         if (sf0 != null)
         {
            for (int k = 0; k < sf0.Length; k++)
            {
               bhr sf = sf0[k];
               ng = g;
               for (int j = 0; j < sf.a; j++)
               {
                  ng = ng.NextGlyph;
                  while (!ce(ng, lookupList))
                     ng = ng.NextGlyph;
               }
               cu(ng, cea[sf.b]);
            }
         }
         return next;
      }

      /// <summary>
      /// AnchorTable
      /// </summary>
      private bool SelectAnchor(GlyphInfo x, GlyphInfo y, AnchorTable[][] table, MarkArray markArray, int glyphClass, int markIndex)
      {
         // The mark's class picks the column of table and glyphClass picks the row. A missing
         // anchor returns false and leaves y unchanged.
         int classIndex = markArray.Classes[markIndex];
         AnchorTable rmat = markArray.Anchors[markIndex];
         AnchorTable rat = table[glyphClass][classIndex];
         if (rat == null) return false;
         // x1,y1 is the base anchor and x2,y2 is the mark anchor, each offset by its glyph's
         // current placement; their difference moves the mark anchor onto the base anchor.
         int x1 = x.XPlacement + rat.XCoordinate;
         int x2 = y.XPlacement + rmat.XCoordinate;
         int y1 = x.YPlacement + rat.YCoordinate;
         int y2 = y.YPlacement + rmat.YCoordinate;
         if (y.Vertical)
         {
            y.XPlacement = x1 - x2;
            y.YPlacement = y1 - y2;

         }
         else
         {
            if (y.RightToLeft)
            {
               y.XPlacement = (x2 - x1) - x.y;
               y.YPlacement = y1 - y2;
            }
            else
            {
               // In left-to-right text the advance of m is subtracted as well, where m is y.v,
               // then x.v, then x itself. For example, a base anchor x of 500, a mark anchor x of
               // 100, both placements 0 and m.GlyphAdvance 600 give XPlacement 500 - 100 - 600 =
               // -200.
               GlyphInfo m = y.v ?? x.v;
               if (m == null)
                  m = x;
               y.XPlacement = x1 - x2 - m.GlyphAdvance;
               y.YPlacement = y1 - y2;
            }
         }
         // Clearing GlyphAdvance keeps the attached mark from pushing later glyphs along; y is
         // cleared together with it.
         y.GlyphAdvance = 0;
         y.y = 0;
         return true;
      }

      /// <summary>
      /// Does the same anchor lookup and offsets as SelectAnchor. Horizontal left-to-right
      /// placement, however, is the plain anchor difference with no advance subtracted; only
      /// horizontal right-to-left glyphs take the mirrored formula.
      /// </summary>
      private bool SelectAnchor1(GlyphInfo x, GlyphInfo y, AnchorTable[][] table, MarkArray markArray, int glyphClass, int markIndex)
      {
         int classIndex = markArray.Classes[markIndex];
         AnchorTable rmat = markArray.Anchors[markIndex];
         AnchorTable rat = table[glyphClass][classIndex];
         if (rat == null) return false;
         int x1 = x.XPlacement + rat.XCoordinate;
         int x2 = y.XPlacement + rmat.XCoordinate;
         int y1 = x.YPlacement + rat.YCoordinate;
         int y2 = y.YPlacement + rmat.YCoordinate;
         if (y.Vertical || !y.RightToLeft)
         {
            y.XPlacement = x1 - x2;
            y.YPlacement = y1 - y2;
         }
         else
         {
            y.XPlacement = (x2 - x1) - x.y;
            y.YPlacement = y1 - y2;
         }
         y.GlyphAdvance = 0;
         y.y = 0;
         return true;
      }

      /// <summary>
      /// Returns a difference in Panose between this and fss,
      /// and how many of the glyphs in text it supports
      /// </summary>
      /// <param name="text">Text to use for coverage calculation.</param>
      /// <param name="fss">Font subset to compare with this subset.</param>
      /// <param name="panoseIndex">The difference in Panose</param>
      /// <param name="supportedGlyphCount">The count of glyphs from text supported by the fss</param>
      public void GetFontDifference(string text, FontSubSet fss, out int panoseIndex, out int supportedGlyphCount)
      {
         // An invalid subset on either side, empty text or a pitch mismatch gives -1 with no
         // coverage, so callers can treat a negative index as unusable.
         if (IsInvalid || fss.IsInvalid || string.IsNullOrEmpty(text) || IsFixedPitch != fss.IsFixedPitch)
         {
            panoseIndex = -1;
            supportedGlyphCount = 0;
            return;
         }

         // A font that supports none of text is also rejected with -1.
         supportedGlyphCount = fss.GetCountMetrics(text);
         if (supportedGlyphCount <= 0)
         {
            panoseIndex = -1;
            return;
         }

         panoseIndex = GetDiffPanoseIndex(fss);

         // For right-to-left text the candidate's FamilyClass value is added as an extra penalty.
         if (FontShaping.IsRightToLeft(text))
            panoseIndex += fss.cdl;

         // Each unsupported character adds an equal share of 0x4000, using integer division. For
         // example, 8 of 10 supported adds 2 * 16384 / 10 = 3276; full coverage adds nothing.
         panoseIndex += (text.Length - supportedGlyphCount) * 0x4000 / text.Length;
      }

      /// <summary>
      /// Gets an alternative font from substitutions to text.
      /// </summary>
      /// <param name="text">Text to use for coverage calculation.</param>
      /// <returns>FontSubSet</returns>
      public FontSubSet GetAlternativeFont(string text, IEnumerable<FontSubSet> substitutions)
      {
         if (IsInvalid)
            return null;

         if (string.IsNullOrEmpty(text))
            return null;

         // Candidates are scored the same way as in GetFontDifference: Panose difference, plus the
         // FamilyClass penalty for right-to-left text, plus the coverage penalty. The lowest score
         // wins.
         bool rtl = FontShaping.IsRightToLeft(text);
         int dbsI = int.MaxValue;
         FontSubSet dbsS = null;

         foreach (FontSubSet fss in substitutions)
         {
            int cm = fss.GetCountMetrics(text);
            if (cm > 0)
            {
               // The first covering candidate is accepted whatever its pitch. After that, only
               // candidates whose pitch matches this font's can replace it.
               if (dbsS == null || IsFixedPitch == fss.IsFixedPitch)
               {
                  int dbs = GetDiffPanoseIndex(fss);

                  if (rtl)
                     dbs += fss.cdl;

                  dbs += (text.Length - cm) * 0x4000 / text.Length;

                  if (dbs < dbsI)
                  {
                     dbsI = dbs;
                     dbsS = fss;
                     // A score of 0 ends the search early and keeps this candidate.
                     if (dbsI == 0)
                        break;
                  }
               }
            }
         }

         // Null when no candidate supports any of text.
         return dbsS;
      }

      /// <summary>
      /// Gets a difference between panoses of the subsets.
      /// </summary>
      /// <param name="fss">Font subset to compare with this subset.</param>
      /// <returns>The difference in Panose between this and fss</returns>
      public int GetDiffPanoseIndex(FontSubSet fss)
      {
         int df = 0;
         // Differences are summed only when both Panose arrays exist and this one is at least as
         // long; otherwise the result is 0, the same as for identical fonts. The first byte is
         // weighted by 0x100. For example, bytes differing by 2 at index 0 and by 3 at index 4
         // give 512 + 3 = 515.
         if (ccy != null && fss.ccy != null && ccy.Length >= fss.ccy.Length)
         {
            for (int i = 0; i < ccy.Length; i++)
            {
               if (i == 0)
                  df += Math.Abs(ccy[i] - fss.ccy[i]) * 0x100;
               else
                  df += Math.Abs(ccy[i] - fss.ccy[i]);
            }

         }
         return df;
      }
      /// <summary>
      /// Font family name.
      /// </summary>
      public string FontName
      {
         get
         {
            return cci.Name;
         }
      }
      /// <summary>
      /// Font family Style.
      /// </summary>
      public FontStyle FontStyle
      {
         get
         {
            return cci.Style;
         }
      }
      /// <summary>
      /// Font Bold.
      /// </summary>
      public bool FontBold
      {
         get
         {
            return cci.Bold;
         }
      }
      /// <summary>
      /// Font Italic.
      /// </summary>
      public bool FontItalic
      {
         get
         {
            return cci.Italic;
         }
      }
      /// <summary>
      /// Font family FileName
      /// </summary>
      public string FontFileName
      {
         get
         {
            return ccj;
         }
      }
      /// <summary>
      /// Font family name.
      /// </summary>
      public string FontFamilyName
      {
         get
         {
            return cck;
         }
      }
      /// <summary>
      /// Second name of base font.
      /// </summary>
      public string BaseFont2Name
      {
         get
         {
            return ccl;
         }
      }
      /// <summary>
      /// The scoring methods above also add this value as a penalty for right-to-left text.
      /// </summary>
      public int FamilyClass
      {
         get
         {
            return cdl;
         }
      }
      public FontKey FontKey
      {
         get
         {
            return cci;
         }
         set
         {
            cci = value;
         }
      }
      /// <summary>
      /// Bit 0x0001 of cct sets CoreFontBold and bit 0x0002 sets CoreFontItalic.
      /// </summary>
      public bool CoreFontBold
      {
			get { return (cct & 0x0001) != 0; }
      }
      public bool CoreFontItalic
      {
			get { return (cct & 0x0002) != 0; }
      }
      /// <summary>
      /// Always true, whatever the flags in ccx.
      /// </summary>
      public bool CanEmbed
      {
			get { return true; }
      }
      public bool MustRestrict
      {
			get { return (ccx & 0x0004) != 0; }
      }
      /// <summary>
      /// True whenever MustRestrict is true, and also when any of bits 0x0008, 0x0100 or 0x0200 of
      /// ccx is set.
      /// </summary>
      public bool MustObfuscate
      {
			get { return (ccx & (0x0004 | 0x0008 | 0x0100 | 0x0200)) != 0; }
      }
      public bool CanSubset
      {
			get { return (ccx & 0x0100) == 0; }
      }
      /// <summary>
      /// The subset is invalid only when both cdr and cds are null; the comparison methods above
      /// reject such subsets.
      /// </summary>
      public bool IsInvalid
      {
			get { return cdr == null && cds == null; }
      }
      public bool IsFixedPitch
      {
			get { return cdm; }
      }
      /// <summary>
      /// Tests whether the second Panose byte equals 11.
      /// </summary>
      public bool IsSansSerif
      {
			get { return ccy != null && ccy.Length != 0 && ccy[1] == 11; }
      }
      public bool IsFontSpecific
      {
			get { return cdq; }
      }
      public bool LocaShortTable
      {
			get { return cdo; }
      }
      public int NumberOfMetrics
      {
         get
         {
            return ccm;
         }
      }
      public byte[] Panose
      {
         get
         {
            return ccy;
         }
      }
      public float ItalicAngle
      {
         get
         {
            return cdn;
         }
      }
      /// <summary>
      /// True only when cdt exists and holds at least one entry.
      /// </summary>
      public bool IsExtended
      {
         get
         {
            return cdt != null && cdt.Count > 0;
         }
      }
      public int FirstChar
      {
         get
         {
            return ccz;
         }
      }
      public int LastChar
      {
         get
         {
            return cda;
         }
      }
      /// <summary>
      /// Each metric is scaled to a 1000-unit space by dividing by cco and rounding. For example,
      /// 1854 with cco 2048 gives 1854000 / 2048 = 905.27, which rounds to 905.
      /// </summary>
      public int Ascent
      {
         get
         {
            return (int)Math.Round(cde * 1000d / cco);
         }
      }
      public int Descent
      {
         get
         {
            return (int)Math.Round(cdf * 1000d / cco);
         }
      }
      /// <summary>
      /// Ascent and Descent are rounded separately before being added, so Height can differ by one
      /// from the rounded raw sum.
      /// </summary>
      public int Height
      {
         get
         {
            return Ascent + Descent;
         }
      }
      public int ExternalLeading
      {
         get
         {
            //See description for the OS_2 table.  
            return (int)Math.Round(cdd * 1000d / cco);
         }
      }
      /// <summary>
      /// The amount by which cde plus cdf exceeds cco, in the same 1000-unit scale; it is negative
      /// when the sum is smaller than cco.
      /// </summary>
      public int InternalLeading
      {
         get
         {
            return (int)Math.Round((cde + cdf - cco) * 1000d / cco);
         }
      }
      public int AveCharWidth
      {
         get
         {
            return (int)Math.Round(ccv * 1000d / cco);
         }
      }
      public int CapHeight
      {
         get
         {
            return (int)Math.Round(cdj * 1000d / cco);
         }
      }
      public int XHeight
      {
         get
         {
            return (int)Math.Round(cdk * 1000d / cco);
         }
      }
      #region bbox
      public int LeftBBox
      {
         get
         {
            return (int)Math.Round(ccp * 1000d / cco);
         }
      }
      public int TopBBox
      {
         get
         {
            return (int)Math.Round(ccs * 1000d / cco);
         }
      }
      public int RightBBox
      {
         get
         {
            return (int)Math.Round(ccr * 1000d / cco);
         }
      }
      public int BottomBBox
      {
         get
         {
            return (int)Math.Round(ccq * 1000d / cco);
         }
      }
      #endregion
      #region Static methods

      public static FontSubSet GetFontSubSet(Font font)
      {
         // Only the name, bold and italic of the Font form the key, so different sizes of the same
         // face share one subset.
         return GetFontSubSet(new FontKey(font.Name, font.Bold, font.Italic));
      }
      /// <summary>
      /// Gets font sub set for font.
      /// </summary>
      /// <param name="fontName">Name of the font.</param>
      /// <returns>By name created font subset.</returns>
      public static FontSubSet GetFontSubSet(string fontName, bool bold, bool italic)
      {
         return GetFontSubSet(new FontKey(fontName, bold, italic));

      }
      /// <summary>
      /// Gets font sub set for font.
      /// </summary>
      /// <param name="fk">Key of the font.</param>
      /// <returns>By key created font subset.</returns>
      public static FontSubSet GetFontSubSet(FontKey fk)
      {
         // Locking the type object guards the shared cache, which is created on first use. Each
         // key maps to a single FontSubSet that is built once and returned to every later caller.
         lock (typeof(FontSubSet))
         {
            if (cch == null)
               cch = new Dictionary<FontKey, FontSubSet>();
            FontSubSet _fss;
            if (cch.TryGetValue(fk, out _fss))
               return _fss;
            _fss = new FontSubSet(fk);
            cch.Add(fk, _fss);
            return _fss;
         }
      }
      public static void SetFontSubSet(FontSubSet fss)
      {
         SetFontSubSet(fss.cci, fss);
      }
      public static void SetFontSubSet(FontKey fk, FontSubSet fss)
      {
         lock (typeof(FontSubSet))
         {
            if (cch == null)
               cch = new Dictionary<FontKey, FontSubSet>();
            // An existing entry is kept, so registering a key twice leaves the first subset in
            // place.
            if (!cch.ContainsKey(fk))
               cch.Add(fk, fss);
         }
      }

      /// <summary>
      /// Gets a built in index for font
      /// </summary>
      /// <param name="fontName">Name of the current font</param>
      /// <returns>Builtin index for font</returns>
      public static int GetBuiltInIndex(string fontName, bool bold, bool italic, bool sansSerif, bool fixedPitch, bool symbol)
      {
         // Checks run in order, so the symbol flag or a symbol name wins over everything else.
         // Within each group, GetBuiltInIndex(bold, italic) adds 0 to 3: fixed-pitch faces get
         // 0-3, the default group 4-7, serif names 8-11. For example, a bold italic "Times New
         // Roman" that is not sans-serif returns 8 + 3 = 11, while "Lucida Sans" lands in 0-3
         // because of its name.
         string familyName = fontName.ToLower();
         if (familyName.Contains("symbol") || symbol)
            return 12;
         if (familyName.Contains("ding"))
            return 13;
         if ((familyName.Contains("courier") || familyName.Contains("lucida")
               || familyName.Contains("system") || familyName.Contains("fixed")) || fixedPitch)
         {
            return GetBuiltInIndex(bold, italic);
         }
         else
         {
            // The serif group is reached only when sansSerif is false; every other name falls into
            // the 4-7 group.
            if (!sansSerif)
            {
               if (familyName.Contains("times") || familyName.Contains("roman") ||
                     familyName.Contains("cambria") || familyName.Contains("georgia"))
               {
                  return 8 + GetBuiltInIndex(bold, italic);
               }
            }
            return 4 + GetBuiltInIndex(bold, italic);
         }
      }

      /// <summary>
      /// Gets a builtin index by bold and italic info
      /// </summary>
      /// <param name="b">Is in bold</param>
      /// <param name="i">Is in italic</param>
      /// <returns>A builtin index based on bold and italic</returns>
      private static int GetBuiltInIndex(bool b, bool i)
      {
         // The offsets are 0 for plain, 1 for bold, 2 for italic and 3 for both.
         if (b && i)
            return 3;
         if (b)
            return 1;
         if (i)
            return 2;
         return 0;
      }
      #endregion
      /// <summary>
      /// Get a byte buffer based on a default encoding of a text string
      /// </summary>
      /// <param name="text">A text of a string</param>
      /// <returns>A default encoding byte buffer</returns>
      public static byte[] GetDefaultBytes(string text)
      {
         // Encoding.Default depends on the runtime and the system, so these bytes round-trip
         // through GetDefaultString only on the same setup.
         return System.Text.Encoding.Default.GetBytes(text);
      }

      /// <summary>
      /// Get a text string based on a default encoding byte buffer
      /// </summary>
      /// <param name="buffer">A default encoding byte buffer</param>
      /// <returns>A text string</returns>
      public static string GetDefaultString(byte[] buffer)
      {
         return System.Text.Encoding.Default.GetString(buffer);
      }

      /// <summary>
      /// Get a text string based on whatever encoding byte buffer
      /// </summary>
      /// <param name="codepage">A code page of the encoding</param>
      /// <param name="buffer">A byte buffer</param>
      /// <returns>A text string</returns>
      internal static string GetEncodingString(int codepage, byte[] buffer)
      {
         // Encoding.GetEncoding throws for a code page the runtime does not provide.
         return System.Text.Encoding.GetEncoding(codepage).GetString(buffer);
      }
      /// <summary>
      /// A read-only, seekable Stream over one table of a GDI font that pulls bytes through
      /// GetFontData into a cache window. The instance owns the Graphics, device context, selected
      /// font and font handle set up in Create, and Dispose releases them.
      /// </summary>
      internal class FontStreamFromTrueTypeDC : Stream
      {
         private const int CACHESIZE = 64 * 1024;	// must be a multiple of 4

         private IntPtr _hLogFont = IntPtr.Zero;
         private System.Drawing.Graphics _g;
         private IntPtr _hDC = IntPtr.Zero;
         private IntPtr _hObjOld = IntPtr.Zero;
         private int _nTable;
         private int _nLengthTotal;
         private int _nPositionCurrent;
         private byte[] _oCacheBuffer = new byte[CACHESIZE];
         /// <summary>
         /// Both fields start at -1, so the first range check in MakeNextCache fails and the first
         /// read always fetches.
         /// </summary>
         private int _nCacheOffset = -1;
         private int _nCacheLength = -1;

         private FontStreamFromTrueTypeDC()
         {
         }

         /// <summary>
         /// Gets the latest table data from Win32 GetFontData() into the internal cache.
         /// To use faster range read, Position property should be updated before by seek or read to get a smaller position
         /// a table spanned more than CACHESIZE cannot be cached with this logic.
         /// </summary>
         /// <returns>true : succeeded/ false : failed</returns>
         private bool MakeNextCache()
         {
            if ( _nPositionCurrent >= _nCacheOffset && _nPositionCurrent < _nCacheOffset + _nCacheLength )
            {
               // if already cached, return here
               return true;
            }

            // Near the table end the window is pinned to the last CACHESIZE bytes, or to the whole
            // table if it is shorter, so the window never runs past the end. For example, with a
            // 100000-byte table and position 50000, 50000 + 65536 >= 100000 gives offset 34464 and
            // length 65536.
            if ( _nPositionCurrent + CACHESIZE >= _nLengthTotal )
            {
               _nCacheOffset = Math.Max( 0, _nLengthTotal - CACHESIZE );
               _nCacheLength = Math.Min( CACHESIZE, _nLengthTotal - _nCacheOffset );
            }
            else
            {
               _nCacheOffset = _nPositionCurrent;
               _nCacheLength = CACHESIZE;
            }

            uint uRet = Win32.GetFontData( _hDC, _nTable, _nCacheOffset, _oCacheBuffer, _nCacheLength );

            if ( uRet == Win32.GDI_ERROR )
               return false;

            // A short read is treated as a failure, just like GDI_ERROR.
            if ( uRet != _nCacheLength )
               return false;

            return true;
         }

         protected override void Dispose( bool disposing )
         {
            // Handles are released in reverse order of acquisition. The old object is selected
            // back before the font is deleted, because GDI does not delete a font that is still
            // selected into a DC.
            base.Dispose( disposing );

            if ( _hObjOld != IntPtr.Zero )
            {
               Win32.SelectObject( _hDC, _hObjOld );
               _hObjOld = IntPtr.Zero;
            }

            if ( _hDC != IntPtr.Zero && _g != null )
            {
               _g.ReleaseHdc();
               _hDC = IntPtr.Zero;
            }

            if ( _g != null )
            {
               _g.Dispose();
               _g = null;
            }

            if ( _hLogFont != IntPtr.Zero )
            {
               Win32.DeleteObject( _hLogFont );
               _hLogFont = IntPtr.Zero;
            }
         }

         /// <summary>
         /// Create a stream for GetFontData function.
         /// The stream is streaming OT/TT font data specified by the FCC of the font table which is to be read.
         /// </summary>
         /// <param name="fss">A FontSubSet instance for reading </param>
         /// <param name="strCode">The code of the font table to read</param>
         /// <returns>A controllable stream for font data output</returns>
         public static FontStreamFromTrueTypeDC Create( FontSubSet fss, string strCode )
         {
            IntPtr hLogFont = IntPtr.Zero;
            IntPtr hObj = IntPtr.Zero;
            System.Drawing.Graphics graphics = null;
            IntPtr hdc = IntPtr.Zero;

            // A negative lfHeight requests a character height; weight 700 is used for bold and 400
            // otherwise.
            hLogFont = Win32.CreateFontIndirect( new Win32.LOGFONT()
            {
               lfFaceName = fss.cci.Name,
               lfOutPrecision= 7,	// OUT_TT_ONLY_PRECIS
               lfCharSet=1,	// DEFAULT_CHARSET
               lfHeight = -19,
              lfWeight = (fss.cci.Bold) ? 700 : 400,//700
              lfItalic = (byte) (fss.cci.Italic ? 1 : 0)
            } ) ;

            if (hLogFont != IntPtr.Zero)
            {
               // use current graphics as GetHDC argument because it has the resolution of the output device.
               graphics = System.Drawing.Graphics.FromImage(ax1.b);
               hdc = graphics.GetHdc();
               hObj = Win32.SelectObject(hdc, hLogFont);

               if (hObj != IntPtr.Zero)
               {
                  // Called with a null buffer and a size of zero, GetFontData returns the table's
                  // size in bytes, or GDI_ERROR when the table cannot be read.
                  int nTable = FontSubSet.GetTableCode(strCode);
                  uint nLengthTotal = Win32.GetFontData(hdc, nTable, 0, null, 0);

                  if (nLengthTotal != Win32.GDI_ERROR)
                  {
                     // On success the new stream takes ownership of every handle, so none of them
                     // are released here.
                     return new FontStreamFromTrueTypeDC() { _g = graphics, _hDC = hdc, _hObjOld = hObj, _hLogFont = hLogFont, _nTable = nTable, _nLengthTotal = (int)nLengthTotal };	// succeeded :return the stream
                  }
               }
            }   // failed

            // On the failure path, whatever was acquired is released in the same order Dispose
            // uses, and null is returned.
            if ( hObj != IntPtr.Zero )
               Win32.SelectObject( hdc, hObj );

            if ( hdc != IntPtr.Zero )
               graphics.ReleaseHdc();

            if ( graphics != null )
               graphics.Dispose();

            if ( hLogFont != IntPtr.Zero )
               Win32.DeleteObject( hLogFont );

            return null;
         }

         //-------- Overriding methods

         public override int Read( byte[] buffer, int offset, int count )
         {
            int cReadTotal = 0;
            // Copies from successive cache windows until count bytes have been copied or the table
            // ends; each step copies no more than what remains in the current window. A failed
            // fetch makes the whole call return 0.
            while ( _nPositionCurrent < _nLengthTotal && cReadTotal < count )
            {
               if ( !MakeNextCache() )
					{
						return 0;
					}

               int cReadStep = Math.Min( count - cReadTotal, (_nCacheOffset + _nCacheLength) - _nPositionCurrent );
               // The source index is the current position's offset inside the cache window.
               Array.Copy( _oCacheBuffer, _nPositionCurrent - _nCacheOffset, buffer, offset, cReadStep );
               _nPositionCurrent += cReadStep;
               cReadTotal += cReadStep;
               offset += cReadStep;
            }
            return cReadTotal;
         }
         public override void Write( byte[] buffer, int offset, int count )
         {
            throw ( new NotSupportedException() );
         }
         public override void SetLength( long value )
         {
            throw ( new NotSupportedException() );
         }
         public override long Seek( long offset, SeekOrigin origin )
         {
            switch ( origin )
            {
               // With End, the offset is subtracted from the length, so a positive offset counts
               // back from the end. Every branch sets Position, so a target outside 0 to Length -
               // 1 throws ArgumentException.
               case SeekOrigin.Begin:
						Position = (int)offset;
                  break;
               case SeekOrigin.Current:
						Position = Position + (int)offset;
                  break;
               case SeekOrigin.End:
						Position = _nLengthTotal - (int)offset;
                  break;
            }
            return (Position);
         }
         public override void Flush()
         {
            // NOTHING TO DO
         }
         //-------- Overriding properties

         public override long Position
         {
            get
            {
               return _nPositionCurrent;
            }
            set
            {
               // The end position itself is rejected, so the last valid position is Length - 1.
               // Read stops on its own once the position reaches the length.
               if ( value < 0 || value >= _nLengthTotal )
                  throw ( new System.ArgumentException() );
               _nPositionCurrent = (int)value;
            }
         }
         public override long Length
         {
            get
            {
               return _nLengthTotal;
            }
         }
         public override bool CanWrite
         {
            get
            {
               return false;
            }
         }
         public override bool CanSeek
         {
            get
            {
               return true;
            }
         }
         public override bool CanRead
         {
            get
            {
               return true;
            }
         }
      }

      #region Win32

      /// <summary>
      /// Pairs a family value and a serif value with a difference value and a face name; IsNull
      /// treats a missing or empty face name as no entry.
      /// </summary>
      private struct PANOSEClassify
      {
         internal readonly int family;
         internal readonly int serif;
         internal readonly int familydiff;

         internal readonly string facename;

         internal PANOSEClassify(int family, int serif, int familidiff, string facename)
         {
            this.family = family;
            this.serif = serif;
            this.familydiff = familidiff;
            this.facename = facename;
         }

         internal bool IsNull
         {
            get
            {
               return string.IsNullOrEmpty(facename);
            }
         }
      }
      #endregion
      /// <summary>
      /// Holds the kerning pairs of one kern subtable as packed keys, with the first glyph in the
      /// high 16 bits and the second in the low 16, plus a value array in the same order.
      /// </summary>
      public class KernSubtable
      {
         private ushort _coverage;
         internal KernSubtable()
         {
         }
         public int PairCount
         {
            get;
            private set;
         }
         public uint[] KerningPairs
         {
            get;
            private set;
         }
         public short[] KerningValues
         {
            get;
            private set;
         }
         /// <summary>
         /// The low four bits of coverage give these flags, and its high byte gives the format that
         /// Parse switches on.
         /// </summary>
         public bool HorizontalData
         {
            get
            {
               return (_coverage & 0x0001) != 0;
            }
         }
         public bool MinimumValues
         {
            get
            {
               return (_coverage & 0x0002) != 0;
            }
         }
         public bool CrossStream
         {
            get
            {
               return (_coverage & 0x0004) != 0;
            }
         }
         public bool ReplaceAccumulatedValue
         {
            get
            {
               return (_coverage & 0x0008) != 0;
            }
         }
         public int IndexOfPair(ushort firstGlyph, ushort secondGlyph)
         {
            uint[] kerningPairs = KerningPairs;
            // Binary search over the packed keys, which must be sorted in ascending order. For
            // example, glyphs 3 and 5 give key 0x00030005. For a format that was not loaded,
            // PairCount is 0, so top is -1 and the method returns -1 without touching
            // KerningPairs.
            uint searched = (((uint)firstGlyph) << 16) | secondGlyph;
            int bottom = 0;
            int top = PairCount - 1;
            while (bottom <= top)
            {
               int middle = (bottom + top) >> 1;
               uint current = kerningPairs[middle];
               if (searched < current)
                  top = middle - 1;
               else if (current < searched)
                  bottom = middle + 1;
               else
                  return middle;
            }
            return -1;
         }
         internal static KernSubtable Parse(long position, BinaryReader reader)
         {
            long currentPosition = reader.BaseStream.Position;
            // Skips the first four bytes of the subtable header to reach coverage. The finally
            // block restores the caller's position even if reading throws.
            reader.BaseStream.Position = position + 4;
            try
            {
               ushort coverage = reader.ReadUInt16();
               KernSubtable result = new KernSubtable() { _coverage = coverage};

               // Only formats 0 and 2 are loaded; any other format leaves PairCount at 0 and both
               // arrays null.
               switch (coverage >> 8)
               {
                  case 0: result.LoadFormat0(reader); break;
                  case 2: result.LoadFormat2(reader); break;
               }
               return result;
            }
            finally
            {
               reader.BaseStream.Position = currentPosition;
            }
         }

         private void LoadFormat0(BinaryReader reader)
         {
            // After the pair count, the three remaining header words are skipped. Each record is
            // then six bytes: a 32-bit packed key followed by a 16-bit value.
            int n = reader.ReadUInt16();
            reader.BaseStream.Position += 6;
            uint[] pairs = new uint[n];
            short[] values = new short[n];
            for (int i = 0; i < n; i++)
            {
               pairs[i] = reader.ReadUInt32();
               values[i] = reader.ReadInt16();
            }
            PairCount = n;
            KerningPairs = pairs;
            KerningValues = values;
         }

         private void LoadFormat2(BinaryReader reader)
         {
            // The three offsets are used directly as stream positions, not added to the subtable
            // start.
            ushort leftClassTable = reader.ReadUInt16();
            ushort rightClassTable = reader.ReadUInt16();
            ushort kerningArray = reader.ReadUInt16();
            reader.BaseStream.Position = leftClassTable;
            int firstGlyph = reader.ReadUInt16();
            int leftClassCount = reader.ReadUInt16();
            ushort[] leftClasses = new ushort[leftClassCount];
            int nonZeroLeftCount = 0;
            // Class values of zero are not counted, so only glyphs with a non-zero left class and
            // a non-zero right class produce pairs.
            for (int i = 0; i < leftClassCount; i++)
            {
               ushort offset = reader.ReadUInt16();
               nonZeroLeftCount += (offset != 0) ? 1 : 0;
               leftClasses[i] = offset;
            }
            reader.BaseStream.Position = rightClassTable;
            int firstRightGlyph = reader.ReadUInt16();
            int rightClassCount = reader.ReadUInt16();
            ushort[] rightClasses = new ushort[rightClassCount];
            int nonZeroRightCount = 0;
            for (int i = 0; i < rightClassCount; i++)
            {
               ushort offset = reader.ReadUInt16();
               nonZeroRightCount += (offset != 0) ? 1 : 0;
               rightClasses[i] = offset;
            }
            // One pair is produced for each combination of such a left glyph and such a right
            // glyph.
            int count = nonZeroLeftCount * nonZeroRightCount;
            PairCount = count;
            uint[] pairs = new uint[count];
            short[] values = new short[count];
            int p = 0;
            for (int i = 0; i < leftClassCount; i++)
            {
               int left = leftClasses[i];
               if (left != 0)
               {
                  // Pairs are emitted one left glyph at a time, with right glyphs in ascending
                  // order, so the keys come out sorted as IndexOfPair needs. For example,
                  // firstGlyph 10 with i = 2 and firstRightGlyph 40 with j = 1 give key
                  // 0x000C0029.
                  uint leftHalf = (uint)((firstGlyph + i) << 16);
                  for (int j = 0; j < rightClassCount; j++)
                  {
                     int right = rightClasses[j];
                     if (right != 0)
                     {
                        // The kerning value sits at the kerning array offset plus both class
                        // values.
                        reader.BaseStream.Position = kerningArray + left + right;
                        pairs[p] = (uint)(firstRightGlyph + j) | leftHalf;
                        values[p] = reader.ReadInt16();
                        p++;
                     }
                  }
               }
            }
            KerningPairs = pairs;
            KerningValues = values;
         }
      }
      internal partial class GlyphSet
      {
         private bgh _gdefTable;
         private int _glyphCount;
         private ushort[] _coverage;

         private static Dictionary<uint, bgh> _gdefCache;
         private static uint[] _cachedGdefIndices;

         internal GlyphSet() { }

         public bgh GdefTable
         {
            get
            {
               return _gdefTable;
            }
            private set
            {
               _gdefTable = value;
            }
         }

         public int GlyphCount
         {
            get
            {
               return _glyphCount;
            }
            private set
            {
               _glyphCount = value;
            }
         }
         public ushort[] Coverage
         {
            get
            {
               return _coverage;
            }
            private set
            {
               _coverage = value;
            }
         }

         internal static GlyphSet Parse(long position, BinaryReader reader, bgh gdefTable)
         {
            long savedPosition = reader.BaseStream.Position;
            reader.BaseStream.Position = position;
            try
            {
               // The first word is read and discarded. The second becomes GlyphCount, with 0xffff
               // mapped to -1.
               reader.ReadUInt16();
               int coverageOffset = reader.ReadUInt16();
               int count = (coverageOffset == 0xffff) ? -1 : coverageOffset;
               int size = reader.ReadUInt16();
               ushort[] coverage = new ushort[size];
               // The array always has size entries, but it is filled only when size is at most
               // 0xfff; a larger size leaves every entry zero.
               if (size <= 0xfff)
               {
                  for (int i = 0; i < size; i++)
                  {
                     coverage[i] = reader.ReadUInt16();
                  }
               }
               return new GlyphSet() { GlyphCount = count, Coverage = coverage, GdefTable = gdefTable };
            }
            finally
            {
               // Restores the caller's stream position whether parsing succeeded or threw.
               reader.BaseStream.Position = savedPosition;
            }
         }
      }
   }
}
