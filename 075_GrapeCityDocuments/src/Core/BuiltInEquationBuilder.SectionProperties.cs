/*
 * Converts section and page layout settings between the library's Word model and Open XML
 * WordprocessingML elements. CreateSectionProperties builds a whole section properties element by
 * calling the Create and Build helpers for each part and appending the results in a fixed order.
 * The Read methods go the other way: each copies the attributes present on one Open XML element
 * into an existing model object, converting twentieths of a point to points, and returns at once
 * on a null element. Attributes absent from the element leave the model's current values in place.
 * Create methods mostly omit attributes that hold the model's default value.
 */
using System;
using System.Globalization;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using GrapeCity.Documents.Word;
using Wordprocessing = DocumentFormat.OpenXml.Wordprocessing;

namespace GrapeCity.Documents.Core
{
  internal partial class BuiltInEquationBuilder
  {
    /// <summary>
    /// Children are appended in the sequence the WordprocessingML schema gives for section
    /// properties: header and footer references, then footnote and endnote options, section type,
    /// size, margins and so on, down to the printer settings and property change elements. Moving
    /// an append changes the element order and can make the output invalid against that schema.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.SectionProperties CreateSectionProperties(
      GrapeCity.Documents.Word.Section a)
    {
      Wordprocessing.SectionProperties sectionProperties = new Wordprocessing.SectionProperties();
      // Each revision id is written as eight uppercase hex digits in the invariant culture, so 255
      // becomes "000000FF"; a zero id is treated as unset and its attribute is left off.
      if (a.HasSectionRevisionId)
      {
        SectionRevisionId revisionId = a.RevisionId;
        if (revisionId.AdditionId != 0)
          sectionProperties.RsidR = (HexBinaryValue) revisionId.AdditionId.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture);
        if (revisionId.DeletionId != 0)
          sectionProperties.RsidDel = (HexBinaryValue) revisionId.DeletionId.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture);
        if (revisionId.PropertiesId != 0)
          sectionProperties.RsidSect = (HexBinaryValue) revisionId.PropertiesId.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture);
        if (revisionId.MarkerPropertiesId != 0)
          sectionProperties.RsidRPr = (HexBinaryValue) revisionId.MarkerPropertiesId.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture);
      }
      this.WriteHeaderReferences(sectionProperties, a);
      this.WriteFooterReferences(sectionProperties, a);
      GrapeCity.Documents.Word.PageSetup pageSetup = a.PageSetup;
      // The element is written when either the section has its own footnote options or the
      // document has footnotes; section and document options both go to the builder. Endnotes
      // below follow the same rule.
      if (pageSetup.HasFootnoteOptions || a.Document.Settings.HasFootnotes)
        sectionProperties.AppendChild<FootnoteProperties>(this.BuildFootnoteProperties(pageSetup.FootnoteOptions, a.Document.Settings.FootnoteOptions));
      if (pageSetup.HasEndnoteOptions || a.Document.Settings.HasEndnotes)
        sectionProperties.AppendChild<EndnoteProperties>(this.BuildEndnoteProperties(pageSetup.EndnoteOptions, a.Document.Settings.EndnoteOptions));
      // Zero is the default start and is omitted. The cast maps by numeric value, so the model
      // enum and SectionMarkValues must use matching numbers.
      if (pageSetup.SectionStart != 0)
        sectionProperties.AppendChild<SectionType>(new SectionType()).Val = (SectionMarkValues) pageSetup.SectionStart;
      // Page size, margins, columns and the document grid are written for every section, with no
      // Has check.
      sectionProperties.AppendChild<Wordprocessing.PageSize>(this.CreatePageSize(pageSetup.Size));
      sectionProperties.AppendChild<Wordprocessing.PageMargin>(this.CreatePageMargin(pageSetup.Margin));
      if (pageSetup.HasPaperSource)
        sectionProperties.AppendChild<Wordprocessing.PaperSource>(this.BuildPaperSource(pageSetup.PaperSource));
      if (pageSetup.HasBorders)
        sectionProperties.AppendChild<PageBorders>(this.CreatePageBorders(pageSetup.Borders));
      if (pageSetup.HasLineNumbering)
        sectionProperties.AppendChild<Wordprocessing.LineNumberType>(this.CreateLineNumbering(pageSetup.LineNumbering));
      if (pageSetup.HasPageNumbering)
        sectionProperties.AppendChild<Wordprocessing.PageNumberType>(this.BuildPageNumberType(pageSetup.PageNumbering));
      sectionProperties.AppendChild<Wordprocessing.Columns>(this.CreateColumns(pageSetup.TextColumns));
      if (a.ProtectedForForms)
        sectionProperties.AppendChild<FormProtection>(new FormProtection());
      if (pageSetup.VerticalAlignment != 0)
        sectionProperties.AppendChild<VerticalTextAlignmentOnPage>(new VerticalTextAlignmentOnPage()).Val = (VerticalJustificationValues) pageSetup.VerticalAlignment;
      if (pageSetup.SuppressEndnotes)
        sectionProperties.AppendChild<NoEndnote>(new NoEndnote());
      if (pageSetup.DifferentFirstPageHeaderFooter)
        sectionProperties.AppendChild<TitlePage>(new TitlePage());
      if (pageSetup.TextFlowDirection != 0)
        sectionProperties.AppendChild<Wordprocessing.TextDirection>(new Wordprocessing.TextDirection()).Val = (EnumValue<TextDirectionValues>) this.ToOpenXmlTextDirection(pageSetup.TextFlowDirection);
      if (pageSetup.Bidi)
        sectionProperties.AppendChild<BiDi>(new BiDi());
      // Only a right gutter gets a marker element; any other position writes nothing.
      if (pageSetup.Margin.GutterPosition == GutterPosition.Right)
        sectionProperties.AppendChild<GutterOnRight>(new GutterOnRight());
      sectionProperties.AppendChild<Wordprocessing.DocGrid>(this.CreateDocGrid(pageSetup.Grid));
      // The clone's element is appended, not the element held by the page setup, and it is cast to
      // the type its slot requires.
      if (pageSetup.PrimaryStyle != null)
        sectionProperties.AppendChild<PrinterSettingsReference>((PrinterSettingsReference) pageSetup.PrimaryStyle.Clone().Element);
      if (pageSetup.SecondaryStyle != null)
        sectionProperties.AppendChild<SectionPropertiesChange>((SectionPropertiesChange) pageSetup.SecondaryStyle.Clone().Element);
      return sectionProperties;
    }

    /// <summary>
    /// Only the attributes present overwrite the model, so a page size element with just a width
    /// keeps the model's height. Width and height are in twentieths of a point, so 12240 reads as
    /// 612 points.
    /// </summary>
    private void ReadPageSize(
      DocumentFormat.OpenXml.Wordprocessing.PageSize a,
      GrapeCity.Documents.Word.PageSize b)
    {
      if (a == null)
        return;
      if (a.Orient != null)
        b.Orientation = (GrapeCity.Documents.Word.PageOrientation)(a.Orient.Value);
      if ((UInt32Value) a.Width != null)
        b.Width = TwipsToPoints((float) (uint) a.Width);
      if ((UInt32Value) a.Height != null)
        b.Height = TwipsToPoints((float) (uint) a.Height);
      if ((UInt16Value) a.Code != null)
        b.Code = (ushort) a.Code.Value;
    }

    /// <summary>
    /// Width and height are always written. Orientation and paper code are left null when they
    /// equal zero, which drops those attributes from the output.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.PageSize CreatePageSize(
      GrapeCity.Documents.Word.PageSize a)
    {
      return new DocumentFormat.OpenXml.Wordprocessing.PageSize()
      {
        Width = (UInt32Value) (uint) PointsToTwips(a.Width),
        Height = (UInt32Value) (uint) PointsToTwips(a.Height),
        Orient = a.Orientation == 0 ? (EnumValue<PageOrientationValues>) null : (PageOrientationValues) a.Orientation,
        Code = a.Code == 0 ? (UInt16Value) null : (UInt16Value) (ushort) a.Code
      };
    }

    /// <summary>
    /// Each of the seven margins is copied only when its attribute exists; the rest keep their
    /// current values.
    /// </summary>
    private void ReadPageMargin(
      DocumentFormat.OpenXml.Wordprocessing.PageMargin a,
      GrapeCity.Documents.Word.PageMargin b)
    {
      if (a == null)
        return;
      if (a.Top != null)
        b.Top = TwipsToPoints((float) a.Top.Value);
      if (a.Bottom != null)
        b.Bottom = TwipsToPoints((float) a.Bottom.Value);
      if (a.Left != null)
        b.Left = TwipsToPoints((float) a.Left.Value);
      if (a.Right != null)
        b.Right = TwipsToPoints((float) a.Right.Value);
      if (a.Header != null)
        b.Header = TwipsToPoints((float) a.Header.Value);
      if (a.Footer != null)
        b.Footer = TwipsToPoints((float) a.Footer.Value);
      if (a.Gutter != null)
        b.Gutter = TwipsToPoints((float) a.Gutter.Value);
    }

    /// <summary>
    /// Top and bottom use signed values, as the schema allows negative top and bottom margins,
    /// while left, right, header, footer and gutter are unsigned. All seven attributes are always
    /// written.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.PageMargin CreatePageMargin(
      GrapeCity.Documents.Word.PageMargin a)
    {
      return new DocumentFormat.OpenXml.Wordprocessing.PageMargin()
      {
        Top = (Int32Value) PointsToTwips(a.Top),
        Bottom = (Int32Value) PointsToTwips(a.Bottom),
        Left = (UInt32Value) (uint) PointsToTwips(a.Left),
        Right = (UInt32Value) (uint) PointsToTwips(a.Right),
        Header = (UInt32Value) (uint) PointsToTwips(a.Header),
        Footer = (UInt32Value) (uint) PointsToTwips(a.Footer),
        Gutter = (UInt32Value) (uint) PointsToTwips(a.Gutter)
      };
    }

    /// <summary>
    /// Spacing and widths are stored as strings and parsed as floats in the invariant culture; a
    /// value that fails to parse is skipped, not reported.
    /// </summary>
    private void ReadColumns(
      DocumentFormat.OpenXml.Wordprocessing.Columns a,
      GrapeCity.Documents.Word.TextColumnCollection b)
    {
      if (a == null)
        return;
      float result;
      if (a.Space != null && float.TryParse(a.Space.Value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture, out result))
        b.Spacing = TwipsToPoints(result);
      if (a.EqualWidth != null)
        b.EvenlySpaced = a.EqualWidth.Value;
      if (a.Separator != null)
        b.LineBetween = a.Separator.Value;
      // EvenlySpaced may come from the element just read or from the model's earlier state. When
      // it is true and a count is given, only the count is applied and any per-column children are
      // ignored.
      if (b.EvenlySpaced && a.ColumnCount != null)
      {
        b.SetCount((short) a.ColumnCount.Value);
      }
      else
      {
        // Per-column children fill the collection in order: the first reuses the existing column
        // at index 0 and each later one calls Add. For three column children, column 0 is updated
        // and two columns are added. Non-column children are skipped without advancing the
        // counter.
        int num = 0;
        foreach (OpenXmlElement openXmlElement in a.Elements())
        {
          if (openXmlElement is DocumentFormat.OpenXml.Wordprocessing.Column column)
          {
            GrapeCity.Documents.Word.TextColumn textColumn = num == 0 ? b[0] : b.Add();
            if (column.Space != null && float.TryParse(column.Space.Value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              textColumn.SpaceAfter = TwipsToPoints(result);
            if (column.Width != null && float.TryParse(column.Width.Value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture, out result))
              textColumn.Width = TwipsToPoints(result);
            ++num;
          }
        }
      }
    }

    /// <summary>
    /// Spacing is always written. The count is left off when it is 1, and the separator only when a
    /// line is drawn.
    /// </summary>
    private Wordprocessing.Columns CreateColumns(GrapeCity.Documents.Word.TextColumnCollection textColumns)
    {
      Wordprocessing.Columns columns = new Wordprocessing.Columns();
      columns.Space = (StringValue) PointsToTwips(textColumns.Spacing).ToString((IFormatProvider) CultureInfo.InvariantCulture);
      if (textColumns.Count != 1)
        columns.ColumnCount = (Int16Value) (short) textColumns.Count;
      if (textColumns.LineBetween)
        columns.Separator = (OnOffValue) textColumns.LineBetween;
      // Only uneven columns get an explicit equal-width false and one child per column. For
      // example, widths of 200 and 150 points become child widths of "4000" and "3000" at twenty
      // per point. A zero space after a column is omitted.
      if (!textColumns.EvenlySpaced)
      {
        columns.EqualWidth = (OnOffValue) textColumns.EvenlySpaced;
        for (int index = 0; index < textColumns.Count; ++index)
        {
          Wordprocessing.Column column = columns.AppendChild<Wordprocessing.Column>(new Wordprocessing.Column());
          GrapeCity.Documents.Word.TextColumn textColumn = textColumns[index];
          column.Width = (StringValue) PointsToTwips(textColumn.Width).ToString((IFormatProvider) CultureInfo.InvariantCulture);
          if ((double) textColumn.SpaceAfter != 0.0)
            column.Space = (StringValue) PointsToTwips(textColumn.SpaceAfter).ToString((IFormatProvider) CultureInfo.InvariantCulture);
        }
      }
      return columns;
    }

    /// <summary>
    /// A z-order of Front sets AlwaysInFront; any other z-order value clears it. The four side
    /// borders are read by ReadBorders after these attributes.
    /// </summary>
    private void ReadPageBorders(
      DocumentFormat.OpenXml.Wordprocessing.PageBorders a,
      GrapeCity.Documents.Word.PageBorderCollection b)
    {
      if (a == null)
        return;
      if (a.Display != null)
        b.AppliesTo = (GrapeCity.Documents.Word.PageBorderAppliesTo)(a.Display.Value);
      if (a.OffsetFrom != null)
        b.OffsetFrom = (GrapeCity.Documents.Word.PageBorderOffsetFrom)(a.OffsetFrom.Value);
      if (a.ZOrder != null)
        b.AlwaysInFront = a.ZOrder.Value == PageBorderZOrderValues.Front;
      this.ReadBorders(a, b);
    }

    /// <summary>
    /// The element is created lazily by the first setting that differs from its default. It stays
    /// null when AppliesTo is zero, the offset is from text, the border is always in front, and no
    /// side border is produced.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.PageBorders CreatePageBorders(
      GrapeCity.Documents.Word.PageBorderCollection a)
    {
      PageBorders pageBorders = (PageBorders) null;
      if (a.AppliesTo != 0)
      {
        PageBorders pageBorders1 = pageBorders;
        if (pageBorders == null)
          pageBorders1 = new PageBorders();
        pageBorders = pageBorders1;
        pageBorders.Display = (PageBorderDisplayValues) a.AppliesTo;
      }
      if (a.OffsetFrom != GrapeCity.Documents.Word.PageBorderOffsetFrom.Text)
      {
        PageBorders pageBorders2 = pageBorders;
        if (pageBorders == null)
          pageBorders2 = new PageBorders();
        pageBorders = pageBorders2;
        pageBorders.OffsetFrom = (PageBorderOffsetValues) a.OffsetFrom;
      }
      // This branch runs only when AlwaysInFront is false, so the z-order it writes is always
      // Back.
      if (!a.AlwaysInFront)
      {
        PageBorders pageBorders3 = pageBorders;
        if (pageBorders == null)
          pageBorders3 = new PageBorders();
        pageBorders = pageBorders3;
        pageBorders.ZOrder = (EnumValue<PageBorderZOrderValues>) (a.AlwaysInFront ? PageBorderZOrderValues.Front : PageBorderZOrderValues.Back);
      }
      // A side is set only when the collection reports it and WriteBorder returns an element; the
      // same pattern repeats for left, bottom and right.
      TopBorder topBorder = ((BorderCollection) a).HasTop ? this.WriteBorder<TopBorder>(a.Top) : (TopBorder) null;
      if (topBorder != null)
      {
        PageBorders pageBorders4 = pageBorders;
        if (pageBorders == null)
          pageBorders4 = new PageBorders();
        pageBorders = pageBorders4;
        pageBorders.TopBorder = topBorder;
      }
      LeftBorder leftBorder = ((BorderCollection) a).HasLeft ? this.WriteBorder<LeftBorder>(a.Left) : (LeftBorder) null;
      if (leftBorder != null)
      {
        PageBorders pageBorders5 = pageBorders;
        if (pageBorders == null)
          pageBorders5 = new PageBorders();
        pageBorders = pageBorders5;
        pageBorders.LeftBorder = leftBorder;
      }
      BottomBorder bottomBorder = ((BorderCollection) a).HasBottom ? this.WriteBorder<BottomBorder>(a.Bottom) : (BottomBorder) null;
      if (bottomBorder != null)
      {
        PageBorders pageBorders6 = pageBorders;
        if (pageBorders == null)
          pageBorders6 = new PageBorders();
        pageBorders = pageBorders6;
        pageBorders.BottomBorder = bottomBorder;
      }
      RightBorder rightBorder = ((BorderCollection) a).HasRight ? this.WriteBorder<RightBorder>(a.Right) : (RightBorder) null;
      if (rightBorder != null)
      {
        PageBorders pageBorders7 = pageBorders;
        if (pageBorders == null)
          pageBorders7 = new PageBorders();
        pageBorders = pageBorders7;
        pageBorders.RightBorder = rightBorder;
      }
      return pageBorders;
    }

    /// <summary>
    /// Character spacing passes through FixedPointToUnits, and line pitch is converted from
    /// twentieths of a point; each is stored as a nullable value only when its attribute exists.
    /// </summary>
    private void ReadDocGrid(
      DocumentFormat.OpenXml.Wordprocessing.DocGrid a,
      GrapeCity.Documents.Word.PageGrid b)
    {
      if (a == null)
        return;
      if (a.CharacterSpace != null)
        b.CharsLineScale = new float?(FixedPointToUnits(a.CharacterSpace.Value));
      if (a.LinePitch != null)
        b.LinePitch = new float?(TwipsToPoints(a.LinePitch.Value));
      if (a.Type != null)
        b.LayoutMode = (GrapeCity.Documents.Word.LayoutMode)(a.Type.Value);
    }

    /// <summary>
    /// A grid element is returned even when no attribute is set. Null pitch or spacing and a zero
    /// layout mode are left out.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.DocGrid CreateDocGrid(GrapeCity.Documents.Word.PageGrid pageGrid)
    {
      DocumentFormat.OpenXml.Wordprocessing.DocGrid docGrid = new DocumentFormat.OpenXml.Wordprocessing.DocGrid();
      if (pageGrid.LinePitch.HasValue)
        docGrid.LinePitch = (Int32Value) PointsToTwips(pageGrid.LinePitch.Value);
      if (pageGrid.CharsLineScale.HasValue)
        docGrid.CharacterSpace = (Int32Value) UnitsToFixedPoint(pageGrid.CharsLineScale.Value);
      if (pageGrid.LayoutMode != 0)
        docGrid.Type = (DocGridValues) pageGrid.LayoutMode;
      return docGrid;
    }

    /// <summary>
    /// The element's presence alone turns numbering on, even when it has no attributes. The stored
    /// start is zero-based, so a start of 0 reads as StartingNumber 1 and a start of 4 reads as 5.
    /// </summary>
    private void ReadLineNumbering(
      DocumentFormat.OpenXml.Wordprocessing.LineNumberType a,
      GrapeCity.Documents.Word.LineNumbering b)
    {
      if (a == null)
        return;
      b.Active = true;
      if (a.CountBy != null)
        b.CountBy = a.CountBy.Value;
      float result;
      if (a.Distance != null && float.TryParse(a.Distance.Value, NumberStyles.Float, (IFormatProvider) CultureInfo.InvariantCulture, out result))
        b.DistanceFromText = TwipsToPoints(result);
      if (a.Restart != null)
        b.RestartMode = (GrapeCity.Documents.Word.LineNumberRestartMode)(a.Restart.Value);
      if (a.Start != null)
        b.StartingNumber = (short) ((int) a.Start.Value + 1);
    }

    /// <summary>
    /// Returns null when numbering is inactive. Otherwise the count-by value is always written,
    /// while a zero distance, a zero restart mode and a starting number of 1 are omitted.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.LineNumberType CreateLineNumbering(
      GrapeCity.Documents.Word.LineNumbering a)
    {
      if (!a.Active)
        return (DocumentFormat.OpenXml.Wordprocessing.LineNumberType) null;
      DocumentFormat.OpenXml.Wordprocessing.LineNumberType lineNumberType = new DocumentFormat.OpenXml.Wordprocessing.LineNumberType();
      lineNumberType.CountBy = (Int16Value) a.CountBy;
      if ((double) a.DistanceFromText != 0.0)
      {
        DocumentFormat.OpenXml.Wordprocessing.LineNumberType lineNumberType1 = lineNumberType;
        int num = PointsToTwips(a.DistanceFromText);
        string str = num.ToString((IFormatProvider) CultureInfo.InvariantCulture);
        lineNumberType1.Distance = (StringValue) str;
      }
      if (a.RestartMode != 0)
        lineNumberType.Restart = (LineNumberRestartValues) a.RestartMode;
      // Subtracts one to undo the offset ReadLineNumbering adds, so StartingNumber 5 is written as
      // 4 and reads back as 5.
      if (a.StartingNumber != 1)
        lineNumberType.Start = (Int16Value) (short) (a.StartingNumber - 1);
      return lineNumberType;
    }

    /// <summary>
    /// Unlike line numbering, the page numbering start is copied as stored with no offset; each
    /// attribute is applied only when present.
    /// </summary>
    private void ReadPageNumbering(
      DocumentFormat.OpenXml.Wordprocessing.PageNumberType a,
      GrapeCity.Documents.Word.PageNumbering b)
    {
      if (a == null)
        return;
      if (a.ChapterSeparator != null)
        b.ChapterPageSeparator = (GrapeCity.Documents.Word.ChapterSeparator)(a.ChapterSeparator.Value);
      if (a.ChapterStyle != null)
        b.HeadingLevelForChapter = a.ChapterStyle.Value;
      if (a.Format != null)
        b.NumberStyle = (GrapeCity.Documents.Word.NumberStyle)(a.Format.Value);
      if (a.Start != null)
        b.StartingNumber = a.Start.Value;
    }
  }
}
