/*
 * Converts paragraph formatting between the library's ParagraphFormat model and Open XML
 * wordprocessing elements, in both directions. For writing, ToParagraphProperties builds a
 * ParagraphProperties and calls CreateIndentation, CreateNumberingProperties and
 * CreateSpacingBetweenLines for the nested parts. For reading, ApplyIndentation,
 * ApplyNumberingProperties and ApplySpacing copy the attributes found on an Open XML element onto
 * an existing model object, and leave absent attributes untouched. Distances pass through the
 * TwipsToPoints/PointsToTwips helpers, and character or line units pass through
 * HundredthsToUnits/UnitsToHundredths. ToTextFlowRotation maps an Open XML text direction to a
 * small integer code.
 */
using GrapeCity.Documents.Word;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using w = DocumentFormat.OpenXml.Wordprocessing;
using wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;

namespace GrapeCity.Documents.Core
{
  // The spreadsheet engine's ParagraphProperties stands in the global namespace, which outranks this file's usings.
  using ParagraphProperties = DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties;

  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Returns null for a null format, and also when no child element was produced, so callers can
    /// omit an empty pPr. Each property is emitted only when its Is...Direct or HasDirect... flag
    /// is set.
    /// </summary>
    private ParagraphProperties ToParagraphProperties(ParagraphFormat pFormat)
    {
      if (pFormat == null) return null;
      var pp = new ParagraphProperties();
      if (pFormat.IsBordersDirect) pp.ParagraphBorders = WriteBorderCollection<ParagraphBorders>(pFormat.Borders);
      if (pFormat.IsIndentDirect) pp.Indentation = CreateIndentation(pFormat.Indentation);
      if (pFormat.IsListFormatDirect) pp.NumberingProperties = CreateNumberingProperties(pFormat.ListFormatInternal);
      if (pFormat.IsShadingDirect) pp.Shading = ConvertShading(pFormat.Shading);
      if (pFormat.IsSpacingDirect) pp.SpacingBetweenLines = CreateSpacingBetweenLines(pFormat.Spacing);
      if (pFormat.IsTabStopsDirect) pp.Tabs = CreateTabs(pFormat.TabStops);
      if (pFormat.HasDirectAlignment) pp.Justification = new Justification() { Val = (DocumentFormat.OpenXml.Wordprocessing.JustificationValues)(pFormat.Alignment) };
      if (pFormat.HasDirectBaseLineAlignment) pp.TextAlignment = new w.TextAlignment() { Val = (DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignmentValues)(pFormat.DirectBaseLineAlignment) };
      if (pFormat.HasDirectOutlineLevel) pp.OutlineLevel = new w.OutlineLevel { Val = (int)pFormat.OutlineLevel };
      if (pFormat.HasDirectTextboxTightWrap) pp.TextBoxTightWrap = new TextBoxTightWrap() { Val = (DocumentFormat.OpenXml.Wordprocessing.TextBoxTightWrapValues)(pFormat.TextboxTightWrap) };
      if (pFormat.HasDirectTextFlowDirection) pp.TextDirection = new w.TextDirection() { Val = ToOpenXmlTextDirection(pFormat.DirectTextFlowDirection)};
      // On/off elements follow one pattern below: a bare element means on, and Val = false is
      // written only for the off case, which keeps the XML minimal.
      if (pFormat.HasDirectBidi)
      {
        pp.BiDi = new BiDi();
        if (!pFormat.DirectBidi)
          pp.BiDi.Val = false;
      }
      // Inverted mapping: a disabled line-height grid is written as SnapToGrid with Val = false,
      // and an enabled grid as a bare SnapToGrid.
      if (pFormat.HasDirectDisableLineHeightGrid)
      {
        pp.SnapToGrid = new SnapToGrid();
        if (pFormat.DirectDisableLineHeightGrid)
          pp.SnapToGrid.Val = false;
      }
      if (pFormat.HasDirectFarEastLineBreakControl)
      {
        pp.Kinsoku= new Kinsoku();
        if (!pFormat.DirectFarEastLineBreakControl)
          pp.Kinsoku.Val = false;
      }
      if (pFormat.HasDirectHalfWidthPunctuationOnTopOfLine)
      {
        pp.TopLinePunctuation = new TopLinePunctuation();
        if (!pFormat.DirectHalfWidthPunctuationOnTopOfLine)
          pp.TopLinePunctuation.Val = false;
      }
      if (pFormat.HasDirectHangingPunctuation)
      {
        pp.OverflowPunctuation = new OverflowPunctuation();
        if (!pFormat.DirectHangingPunctuation)
          pp.OverflowPunctuation.Val = false;
      }
      // Inverted as well: hyphenation on becomes SuppressAutoHyphens with Val = false, and
      // hyphenation off becomes a bare SuppressAutoHyphens element.
      if (pFormat.HasDirectHyphenation)
      {
        pp.SuppressAutoHyphens = new SuppressAutoHyphens();
        if (pFormat.DirectHyphenation)
          pp.SuppressAutoHyphens.Val = false;
      }
      if (pFormat.HasDirectKeepTogether)
      {
        pp.KeepLines = new KeepLines();
        if (!pFormat.DirectKeepTogether)
          pp.KeepLines.Val = false;
      }
      if (pFormat.HasDirectKeepWithNext)
      {
        pp.KeepNext = new KeepNext();
        if (!pFormat.KeepWithNext)
          pp.KeepNext.Val = false;
      }
      if (pFormat.HasDirectNoLineNumber)
      {
        pp.SuppressLineNumbers = new SuppressLineNumbers();
        if (!pFormat.DirectNoLineNumber)
          pp.SuppressLineNumbers.Val = false;
      }
      if (pFormat.HasDirectPageBreakBefore)
      {
        pp.PageBreakBefore = new PageBreakBefore();
        if (!pFormat.PageBreakBefore)
          pp.PageBreakBefore.Val = false;
      }
      if (pFormat.HasDirectWidowControl)
      {
        pp.WidowControl = new WidowControl();
        if (!pFormat.WidowControl)
          pp.WidowControl.Val = false;
      }
      if (pFormat.HasDirectWordWrap)
      {
        pp.WordWrap = new WordWrap();
        if (!pFormat.WordWrap)
          pp.WordWrap.Val = false;
      }

      // AdjustRightIndent and MirrorIndents are separate pPr children rather than attributes of
      // w:ind, so they are written here from the Indentation object and not inside
      // CreateIndentation.
      if (pFormat.IsIndentDirect)
      {

        if (pFormat.Indentation.HasAutoAdjustRightIndent)
        {
          pp.AdjustRightIndent = new AdjustRightIndent();
          if (!pFormat.Indentation.DirectAutoAdjustRightIndent)
            pp.AdjustRightIndent.Val = false;
        }
        if (pFormat.Indentation.HasMirrorIndents)
        {
          pp.MirrorIndents = new MirrorIndents();
          if (!pFormat.Indentation.DirectMirrorIndents)
            pp.MirrorIndents.Val = false;
        }
      }
      // AutoSpaceDE, AutoSpaceDN and ContextualSpacing are likewise pPr children, so they are
      // taken from the Spacing object outside CreateSpacingBetweenLines.
      if (pFormat.IsSpacingDirect)
      {
        if (pFormat.Spacing.HasDirectAddSpaceBetweenFarEastAndAlpha)
        {
          pp.AutoSpaceDE = new AutoSpaceDE();
          if (!pFormat.Spacing.AddSpaceBetweenFarEastAndAlpha)
            pp.AutoSpaceDE.Val = false;
        }
        if (pFormat.Spacing.HasDirectAddSpaceBetweenFarEastAndDigit)
        {
          pp.AutoSpaceDN = new AutoSpaceDN();
          if (!pFormat.Spacing.AddSpaceBetweenFarEastAndDigit)
            pp.AutoSpaceDN.Val = false;
        }
        if (pFormat.Spacing.HasDirectNoSpaceBetweenParagraphsOfSameStyle)
        {
          pp.ContextualSpacing = new ContextualSpacing();
          if (!pFormat.Spacing.NoSpaceBetweenParagraphsOfSameStyle)
            pp.ContextualSpacing.Val = false;
        }
      }

      // Each of the two stored elements is attached through a clone, so the model's own object is
      // not placed into this output tree.
      if (pFormat.FramePropertiesInternal != null)
        pp.FrameProperties = (w.FrameProperties)pFormat.FramePropertiesInternal.Clone().Element;
      if(pFormat.SuppressOverlap!=null)
        pp.SuppressOverlap = (SuppressOverlap)pFormat.SuppressOverlap.Clone().Element;
      // Every branch above adds at most one child, so a format with no direct values ends here and
      // yields null.
      if (!pp.HasChildren)
        return null;
      return pp;
    }

    /// <summary>
    /// Each pair of synonymous attributes is checked in sequence (End then Right, Start then Left,
    /// EndCharacters then RightChars, StartCharacters then LeftChars). When both members of a pair
    /// are present, the later one overwrites the earlier. Twip values are parsed with the invariant
    /// culture, and a value that does not parse is skipped without an error.
    /// </summary>
    private void ApplyIndentation(w.Indentation oxmlInd, GrapeCity.Documents.Word.Indentation renlabexInd)
    {
      // When oxmlInd is null, renlabexInd is left untouched. Otherwise renlabexInd must not be null.
      if (oxmlInd == null)
        return;
      float v;

      if (oxmlInd.End != null
        && float.TryParse(oxmlInd.End, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.RightIndent = TwipsToPoints(v);
      }
      if (oxmlInd.Right != null && float.TryParse(oxmlInd.Right, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.RightIndent = TwipsToPoints(v);
      }
      if (oxmlInd.EndCharacters != null)
      {
        renlabexInd.CharacterUnitRightIndent = HundredthsToUnits(oxmlInd.EndCharacters.Value);
      }
      if (oxmlInd.RightChars != null)
      {
        renlabexInd.CharacterUnitRightIndent = HundredthsToUnits(oxmlInd.RightChars.Value);
      }
      // FirstLine and Hanging both target FirstLineIndent. Hanging is applied after FirstLine and
      // so takes precedence, stored as a negative value: for example, hanging="360" becomes
      // -TwipsToPoints(360).
      if (oxmlInd.FirstLine != null && float.TryParse(oxmlInd.FirstLine, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.FirstLineIndent = TwipsToPoints(v);
      }
      // A zero FirstLineChars is ignored. CreateIndentation writes FirstLineChars = 0 whenever an
      // absolute first-line indent is set, so reading that zero back does not set a character-unit
      // first-line indent.
      if (oxmlInd.FirstLineChars != null && oxmlInd.FirstLineChars.Value != 0)
      {
        renlabexInd.CharacterUnitFirstLineIndent = HundredthsToUnits(oxmlInd.FirstLineChars);
      }
      if (oxmlInd.Hanging != null && float.TryParse(oxmlInd.Hanging, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.FirstLineIndent = -TwipsToPoints(v);
      }
      // HangingChars has no zero check and is applied after FirstLineChars, so a present
      // HangingChars always wins and is stored negated.
      if (oxmlInd.HangingChars != null)
      {
        renlabexInd.CharacterUnitFirstLineIndent = -HundredthsToUnits(oxmlInd.HangingChars);
      }
      if (oxmlInd.Start != null && float.TryParse(oxmlInd.Start, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.LeftIndent = TwipsToPoints(v);
      }
      if (oxmlInd.Left != null && float.TryParse(oxmlInd.Left, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexInd.LeftIndent = TwipsToPoints(v);
      }
      if (oxmlInd.StartCharacters != null)
      {
        renlabexInd.CharacterUnitLeftIndent = HundredthsToUnits(oxmlInd.StartCharacters);
      }
      if (oxmlInd.LeftChars != null)
      {
        renlabexInd.CharacterUnitLeftIndent = HundredthsToUnits(oxmlInd.LeftChars);
      }
    }

    /// <summary>
    /// Creates the w:ind element lazily, on the first direct value, and returns null when the
    /// indentation has none. It writes only the Right, Left, RightChars and LeftChars names, which
    /// ApplyIndentation also reads.
    /// </summary>
    private w.Indentation CreateIndentation(GrapeCity.Documents.Word.Indentation renlabexInd)
    {
      w.Indentation oxmlInd = null;
      if (renlabexInd.HasRightIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        oxmlInd.Right = PointsToTwips(renlabexInd.DirectRightIndent).ToString(CultureInfo.InvariantCulture);
      }
      if (renlabexInd.HasCharacterUnitRightIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        oxmlInd.RightChars = UnitsToHundredths(renlabexInd.DirectCharacterUnitRightIndent);
      }
      if (renlabexInd.HasDirectFirstLineIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        float v = renlabexInd.DirectFirstLineIndent;
        // OOXML has no negative first-line indent. A negative value is written as Hanging with its
        // magnitude, for example -18 becomes Hanging = PointsToTwips(18), and ApplyIndentation
        // negates it again when reading.
        if (v < 0)
        {
          oxmlInd.Hanging = (-PointsToTwips(v)).ToString(CultureInfo.InvariantCulture);
        }
        else
        {
          oxmlInd.FirstLine = PointsToTwips(v).ToString(CultureInfo.InvariantCulture);
        }
        // The explicit zero is the marker that ApplyIndentation skips, and it replaces any
        // character-unit first-line value carried by the element.
        oxmlInd.FirstLineChars = 0;
      }
      if (renlabexInd.HasCharacterUnitFirstLineIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        float v = renlabexInd.DirectCharacterUnitFirstLineIndent;
        // The Hanging or FirstLine attribute receives the same integer as the character attribute,
        // as text. This block runs after the absolute first-line block, so when both are direct,
        // this text replaces the twips value written there.
        if (v < 0)
        {
          oxmlInd.HangingChars = -UnitsToHundredths(v);
          oxmlInd.Hanging = oxmlInd.HangingChars.ToString();
        }
        else
        {
          oxmlInd.FirstLineChars = UnitsToHundredths(v);
          oxmlInd.FirstLine = oxmlInd.FirstLineChars.ToString();
        }
      }
      if (renlabexInd.HasLeftIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        oxmlInd.Left = PointsToTwips(renlabexInd.DirectLeftIndent).ToString(CultureInfo.InvariantCulture);
      }
      if (renlabexInd.HasCharacterUnitLeftIndent)
      {
        oxmlInd = oxmlInd ?? new w.Indentation();
        oxmlInd.LeftChars = UnitsToHundredths(renlabexInd.DirectCharacterUnitLeftIndent);
      }
      return oxmlInd;
    }


    /// <summary>
    /// Each child element is dispatched by local name. oxmlListFmt must not be null, because
    /// Elements() is called on it directly. Children with other names are ignored.
    /// </summary>
    private void ApplyNumberingProperties(NumberingProperties oxmlListFmt, GrapeCity.Documents.Word.ListFormat renlabexListFmt)
    {

      foreach (OpenXmlElement e in oxmlListFmt.Elements())
      {
        ApplyNumberingElement(e, renlabexListFmt);
      }

    }

    private void ApplyNumberingElement(OpenXmlElement e, GrapeCity.Documents.Word.ListFormat renlabexListFmt)
    {

      // The switch matches on LocalName. The as-casts then guard against an element that has the
      // expected name but is not the typed class, and such an element is skipped.
      switch (e.LocalName)
      {
        case "numId":
          {
            NumberingId numberingId = e as NumberingId;
            if (numberingId != null)
            {
              var v = numberingId.Val;
              if (v != null)
              {
                renlabexListFmt.TemplateId = (v.Value);
              }
            }
          }
          break;
        case "ilvl":
          {
            NumberingLevelReference levelReference = e as NumberingLevelReference;
            if (levelReference != null)
            {
              var v = levelReference.Val;
              if (v != null)
              {
                renlabexListFmt.LevelNumber = (v.Value);
              }
            }
          }
          break;
        // Revision markup is not interpreted. It is kept as a deep clone of the whole subtree, and
        // CreateNumberingProperties writes it back as Inserted or NumberingChange.
        case "ins":
          renlabexListFmt.FormatStateA = new AdjustValueCollection(e.CloneNode(true));
          break;
        case "numberingChange":
          renlabexListFmt.FormatStateB = new AdjustValueCollection(e.CloneNode(true));
          break;
      }
    }

    /// <summary>
    /// Creates the numPr element lazily and returns null when no numbering id, level, or revision
    /// element is present.
    /// </summary>
    private NumberingProperties CreateNumberingProperties(ListFormat renlabexListFmt)
    {
      NumberingProperties oxmlListFmt = null;

      if (renlabexListFmt.HasDirectTemplateId)
      {
        oxmlListFmt = oxmlListFmt ?? new NumberingProperties();
        oxmlListFmt.NumberingId = new NumberingId() { Val = renlabexListFmt.DirectTemplateId };
      }
      if (renlabexListFmt.HasDirectLevelNumber)
      {
        oxmlListFmt = oxmlListFmt ?? new NumberingProperties();
        oxmlListFmt.NumberingLevelReference = new NumberingLevelReference() { Val = renlabexListFmt.DirectLevelNumber };
      }
      if (renlabexListFmt.FormatStateA != null)
      {
        oxmlListFmt = oxmlListFmt ?? new NumberingProperties();
        oxmlListFmt.Inserted = (Inserted)renlabexListFmt.FormatStateA.Clone().Element;
      }
      if (renlabexListFmt.FormatStateB != null)
      {
        oxmlListFmt = oxmlListFmt ?? new NumberingProperties();
        oxmlListFmt.NumberingChange = (NumberingChange)renlabexListFmt.FormatStateB.Clone().Element;
      }
      return oxmlListFmt;
    }

    /// <summary>
    /// Attributes absent from the element leave the matching Spacing values unchanged. After,
    /// Before and Line are parsed with the invariant culture, and unparseable text is skipped.
    /// </summary>
    private void ApplySpacing(SpacingBetweenLines oxmlSpBtn, GrapeCity.Documents.Word.Spacing renlabexSpBtn)
    {

      if (oxmlSpBtn == null)
        return;
      float v;

      if (oxmlSpBtn.After != null && float.TryParse(oxmlSpBtn.After, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexSpBtn.SpaceAfter = TwipsToPoints(v);
      }
      if (oxmlSpBtn.AfterAutoSpacing != null)
      {
        renlabexSpBtn.SpaceAfterAuto = oxmlSpBtn.AfterAutoSpacing.Value;
      }
      if (oxmlSpBtn.AfterLines != null)
      {
        renlabexSpBtn.LineUnitAfter = HundredthsToUnits(oxmlSpBtn.AfterLines.Value);
      }
      if (oxmlSpBtn.Before != null && float.TryParse(oxmlSpBtn.Before, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
      {
        renlabexSpBtn.SpaceBefore = TwipsToPoints(v);
      }
      if (oxmlSpBtn.BeforeAutoSpacing != null)
      {
        renlabexSpBtn.SpaceBeforeAuto = oxmlSpBtn.BeforeAutoSpacing.Value;
      }
      if (oxmlSpBtn.BeforeLines != null)
      {
        renlabexSpBtn.LineUnitBefore = HundredthsToUnits(oxmlSpBtn.BeforeLines.Value);
      }
      // LineRule is read before Line so that the divisor below uses the rule from the same element
      // rather than one left on renlabexSpBtn.
      if (oxmlSpBtn.LineRule != null)
      {
        renlabexSpBtn.LineSpacingRule = (GrapeCity.Documents.Word.LineSpacingRule)(oxmlSpBtn.LineRule.Value);
      }
      if (oxmlSpBtn.Line != null)
      {
        if (float.TryParse((string)oxmlSpBtn.Line, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        {
          // With the Auto rule, Line is read in 240ths of a line; otherwise it is read in twips,
          // that is, twentieths of a point. For example, Line = "360" with Auto gives 1.5 lines,
          // and Line = "240" with Exact gives 12 points. If the element has no LineRule, the rule
          // already on renlabexSpBtn chooses the divisor.
          int multiple = renlabexSpBtn.LineSpacingRule == LineSpacingRule.Auto ? 240 : 20;
          renlabexSpBtn.LineSpacing = v / multiple;
        }
      }

    }

    /// <summary>
    /// Creates the spacing element lazily and returns null when nothing is directly set. The
    /// attribute order mirrors ApplySpacing.
    /// </summary>
    private SpacingBetweenLines CreateSpacingBetweenLines(GrapeCity.Documents.Word.Spacing renlabexSpBtn)
    {
      SpacingBetweenLines oxmlSpBtn = null;


      if (renlabexSpBtn.HasDirectSpaceAfter)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.After = PointsToTwips(renlabexSpBtn.SpaceAfter).ToString(CultureInfo.InvariantCulture);
      }

      if (renlabexSpBtn.HasDirectSpaceAfterAuto)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.AfterAutoSpacing = renlabexSpBtn.SpaceAfterAuto;
      }
      if (renlabexSpBtn.HasDirectLineUnitAfter)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.AfterLines = UnitsToHundredths(renlabexSpBtn.LineUnitAfter);
      }
      if (renlabexSpBtn.HasDirectSpaceBefore)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.Before = PointsToTwips(renlabexSpBtn.SpaceBefore).ToString(CultureInfo.InvariantCulture);
      }
      if (renlabexSpBtn.HasDirectSpaceBeforeAuto)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.BeforeAutoSpacing = renlabexSpBtn.SpaceBeforeAuto;
      }
      if (renlabexSpBtn.HasDirectLineUnitBefore)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.BeforeLines = UnitsToHundredths(renlabexSpBtn.LineUnitBefore);
      }
      if (renlabexSpBtn.HasDirectLineSpacingRule)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        oxmlSpBtn.LineRule = (DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues)(renlabexSpBtn.LineSpacingRule);
      }
      if (renlabexSpBtn.HasDirectLineSpacing)
      {
        oxmlSpBtn = oxmlSpBtn ?? new SpacingBetweenLines();
        // This uses the same divisor choice as ApplySpacing so that a value round-trips. The int
        // cast truncates toward zero: 1.151 lines with Auto gives 276.24, which is written as
        // "276".
        int multiple = renlabexSpBtn.LineSpacingRule == LineSpacingRule.Auto ? 240 : 20;
        int d = (int)(renlabexSpBtn.LineSpacing * multiple);
        oxmlSpBtn.Line = d.ToString(CultureInfo.InvariantCulture);
      }

      return oxmlSpBtn;
    }

    /// <summary>
    /// Returns null for a missing element, a missing Val, or a value outside the listed cases. Each
    /// direction and its 2010-named counterpart map to the same code, so both spellings read
    /// identically.
    /// </summary>
    private int? ToTextFlowRotation(w.TextDirection oxmlTxtDir)
    {
      if (oxmlTxtDir == null)
        return null;
      var v = oxmlTxtDir.Val;
      if (v != null)
      {
        // Codes run from 0 to 5 in the order of the cases below, with one code per pair of enum
        // members.
        switch (v.Value)
        {
          case TextDirectionValues.LefToRightTopToBottom:
          case TextDirectionValues.LeftToRightTopToBottom2010:
            return 0;

          case TextDirectionValues.TopToBottomRightToLeft:
          case TextDirectionValues.TopToBottomRightToLeft2010:
            return 1;

          case TextDirectionValues.BottomToTopLeftToRight:
          case TextDirectionValues.BottomToTopLeftToRight2010:
            return 2;

          case TextDirectionValues.LefttoRightTopToBottomRotated:
          case TextDirectionValues.LeftToRightTopToBottomRotated2010:
            return 3;

          case TextDirectionValues.TopToBottomRightToLeftRotated:
          case TextDirectionValues.TopToBottomRightToLeftRotated2010:
            return 4;

          case TextDirectionValues.TopToBottomLeftToRightRotated:
          case TextDirectionValues.TopToBottomLeftToRightRotated2010:
            return 5;
        }
      }
      return null;
    }
  }
}
