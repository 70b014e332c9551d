/*
 * Turns the chartSpace XML of a spreadsheet chart part into model objects by walking a
 * forward-only XmlReader. ReadChartSpace is the entry point: it hands each child element of the
 * root either to a reader in this file (chart, style, protection, colour map, external data, print
 * settings, user shapes) or to shared helpers and ChartXmlReaders, and ReadChart in turn hands out
 * the legend, walls and plot area. Readers of elements with children read attributes first, then
 * loop over following nodes until Depth drops back to the start element's level. Attribute-only
 * readers visit the attributes and return. Both kinds call MoveToElement before returning.
 */
using GrapeCity.Documents.Excel.Drawing;
using DataLabel = GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel; // two imported namespaces hold this name: the one this file means
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Xml;
using Series = GrapeCity.Documents.Excel.Drawing.OOModels.Series; // two imported namespaces hold this name: the one this file means
using SeriesCollection = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection; // two imported namespaces hold this name: the one this file means
using ShapeOptions = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeOptions; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel
{
  internal partial class ChartXmlReader
  {
    /// <summary>
    /// Collects each pivotFmt element the loop reaches into a ShapeList, in document order, through
    /// ReadDataPoint2, and passes over any other node. A self-closing pivotFmts yields an empty
    /// list.
    /// </summary>
    public static ShapeList ReadPivotFormats(XmlReader ba)
    {
      ShapeList shapeList = new ShapeList();
      // A self-closing element has no children to visit, so the new object is returned without
      // moving the reader.
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return shapeList;
      if (ba.IsEmptyElement)
        return shapeList;
      // This is the depth of the start element. Its descendants sit deeper, so when Depth falls
      // back to this value the reader is on the matching end tag. Example: a pivotFmts at depth 2
      // has pivotFmt children at depth 3, and the loop ends on </pivotFmts> at depth 2.
      int depth = ba.Depth;
      // Set to true only after a call that has already moved the reader to the next node. It makes
      // the next iteration test that node instead of calling Read and skipping over it. Nothing in
      // this method sets it.
      bool flag = false;
      // While flag is false, Read advances one node. A false result at the end of input also ends
      // the loop.
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "pivotFmt")
          shapeList.Entries.Add(ChartXmlReader.ReadDataPoint2(ba));
        // Checked again after the nested reader has run, since that reader may leave the reader at
        // or above the start depth.
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return shapeList;
    }

    public static FormatRef ReadLegendPositionElement(XmlReader ba)
    {
      FormatRef formatRef = new FormatRef();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return formatRef;
      while (ba.MoveToNextAttribute())
      {
        // Enum.Parse without ignoreCase is case-sensitive. It throws ArgumentException for text
        // that names no LegendLayoutPosition member, so an unknown position fails the whole read
        // instead of being dropped.
        if (ba.LocalName == "val")
          formatRef.Value = (LegendLayoutPosition) Enum.Parse(typeof (LegendLayoutPosition), ba.ReadContentAsString());
      }
      // Returns the reader from the last attribute to its element, so the caller sees the
      // element's own depth and node type again.
      ba.MoveToElement();
      return formatRef;
    }

    /// <summary>
    /// Builds a ShapeLink from a legendEntry element. The idx, delete, txPr and extLst children
    /// each fill one property, and any other child is passed over by the default case. If a child
    /// repeats, the later value overwrites the earlier one.
    /// </summary>
    public static ShapeLink ReadLegendEntry(XmlReader ba)
    {
      ShapeLink shapeLink = new ShapeLink();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return shapeLink;
      if (ba.IsEmptyElement)
        return shapeLink;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          // Each case ends with continue, which skips the depth check at the bottom of the loop
          // and goes straight back to the loop condition.
          switch (ba.LocalName)
          {
            case "idx":
              shapeLink.Model = ChartXmlReader.ReadUnsignedIntValue(ba);
              continue;
            case "delete":
              shapeLink.Owner = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "txPr":
              shapeLink.Style = ChartXmlReader.ReadTextBody2(ba);
              continue;
            case "extLst":
              shapeLink.Fill = ChartXmlReader.ReadExtensionContainer(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return shapeLink;
    }

    /// <summary>
    /// Reads a legend whose position and overlay flag can come from attributes and also from child
    /// elements. Attributes are processed first, so a legendPos or overlay child read later
    /// replaces the attribute value held in Size or Owner.
    /// </summary>
    public static ShapeOptions ReadLegend(XmlReader ba)
    {
      ShapeOptions shapeOptions = new ShapeOptions();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return shapeOptions;
      // Attributes are visited while the reader is still on the start tag. An attribute name that
      // no case matches is passed over.
      while (ba.MoveToNextAttribute())
      {
        switch (ba.LocalName)
        {
          case "pos":
            shapeOptions.Size = new FormatRef()
            {
              Value = (LegendLayoutPosition) Enum.Parse(typeof (LegendLayoutPosition), ba.ReadContentAsString())
            };
            break;
          case "align":
            // Like the position, align must match a ScaleAnchor member name exactly, or Enum.Parse
            // throws.
            shapeOptions.Mode = (ScaleAnchor) Enum.Parse(typeof (ScaleAnchor), ba.ReadContentAsString());
            break;
          case "overlay":
            shapeOptions.Owner = (BoolFlag) ba.ReadContentAsBoolean();
            break;
        }
      }
      // This is needed before IsEmptyElement and Depth are read. On an attribute node
      // IsEmptyElement is false and Depth is one greater, so without this step a self-closing
      // legend would enter the loop and the loop would stop at the wrong level.
      ba.MoveToElement();
      // A legend that has attributes but no body stops here, with only the attribute values set.
      if (ba.IsEmptyElement)
        return shapeOptions;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "legendPos":
              shapeOptions.Size = ChartXmlReader.ReadLegendPositionElement(ba);
              continue;
            case "legendEntry":
              // legendEntry can repeat, and each one is appended to Links in document order.
              shapeOptions.Links.Add(ChartXmlReader.ReadLegendEntry(ba));
              continue;
            case "layout":
              shapeOptions.Font = ChartXmlReader.ReadLayout(ba);
              continue;
            case "overlay":
              shapeOptions.Owner = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "spPr":
              shapeOptions.Frame = ChartXmlReader.ReadShapeProperties2(ba);
              continue;
            case "txPr":
              shapeOptions.Style = ChartXmlReader.ReadTextBody2(ba);
              continue;
            case "extLst":
              shapeOptions.Fill = ChartXmlReader.ReadExtensionContainer(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return shapeOptions;
    }

    /// <summary>
    /// Reads the val attribute of dispBlanksAs into a BlankCellsDisplay. Enum.Parse throws for text
    /// that is not a member name, and without the attribute the SizeOption keeps its default.
    /// </summary>
    public static SizeOption ReadDisplayBlanksAs(XmlReader ba)
    {
      SizeOption sizeOption = new SizeOption();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return sizeOption;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "val")
          sizeOption.Value = (BlankCellsDisplay) Enum.Parse(typeof (BlankCellsDisplay), ba.ReadContentAsString());
      }
      ba.MoveToElement();
      return sizeOption;
    }

    /// <summary>
    /// Maps each child of the chart element to one property of a DrawingModel, passing the work to
    /// the title, surface, plot area and legend readers. Single-valued children overwrite each
    /// other on repeat. pivotFmt children accumulate in Shapes in document order. Children the
    /// switch does not name are passed over.
    /// </summary>
    public static DrawingModel ReadChart(XmlReader ba)
    {
      DrawingModel drawingModel = new DrawingModel();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return drawingModel;
      if (ba.IsEmptyElement)
        return drawingModel;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "title":
              drawingModel.Layout = ChartXmlReader.ReadTitle(ba);
              continue;
            case "autoTitleDeleted":
              drawingModel.Owner = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "pivotFmt":
              drawingModel.Shapes.Add(ChartXmlReader.ReadDataPoint2(ba));
              continue;
            case "view3D":
              drawingModel.Border = ChartXmlReader.ReadView3D(ba);
              continue;
            // floor, sideWall and backWall all go through ReadSurface. Only the property that
            // receives the result tells them apart, so their three cases must stay separate.
            case "floor":
              drawingModel.Fill = ChartXmlReader.ReadSurface(ba);
              continue;
            case "sideWall":
              drawingModel.Line = ChartXmlReader.ReadSurface(ba);
              continue;
            case "backWall":
              drawingModel.Shadow = ChartXmlReader.ReadSurface(ba);
              continue;
            case "plotArea":
              drawingModel.Container = ChartXmlReader.ReadPlotArea(ba);
              continue;
            case "legend":
              drawingModel.Options = ChartXmlReader.ReadLegend(ba);
              continue;
            case "plotVisOnly":
              drawingModel.Theme = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "dispBlanksAs":
              drawingModel.Size = ChartXmlReader.ReadDisplayBlanksAs(ba);
              continue;
            case "showDLblsOverMax":
              drawingModel.Background = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "extLst":
              drawingModel.Effects = ChartXmlReader.ReadExtensionContainer(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return drawingModel;
    }

    /// <summary>
    /// Reads the val attribute of style as a byte. byte.Parse throws FormatException for
    /// non-numeric text and OverflowException for values outside 0 to 255, so val="300" aborts the
    /// read.
    /// </summary>
    public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions ReadStyle(XmlReader ba)
    {
      GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions chartOptions = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return chartOptions;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "val")
          chartOptions.Flags = byte.Parse(ba.ReadContentAsString());
      }
      ba.MoveToElement();
      return chartOptions;
    }

    /// <summary>
    /// Reads a pivot source: the name text goes to Text and the fmtId number to Font. Any number of
    /// extLst children are appended to Runs in document order.
    /// </summary>
    public static TextModel ReadPivotSource(XmlReader ba)
    {
      TextModel textModel = new TextModel();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return textModel;
      if (ba.IsEmptyElement)
        return textModel;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "name":
              // ReadElementContentAsString consumes the whole name element and leaves the reader
              // on the node after its end tag. Setting flag makes the next iteration test that
              // node rather than call Read and skip it.
              textModel.Text = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "fmtId":
              textModel.Font = ChartXmlReader.ReadUnsignedIntValue(ba);
              continue;
            case "extLst":
              textModel.Runs.Add(ChartXmlReader.ReadExtensionContainer(ba));
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return textModel;
    }

    /// <summary>
    /// Reads the five boolean children of protection (chartObject, data, formatting, selection,
    /// userInterface) into the five ColorSet slots through ReadBoolValue. A child that is absent
    /// leaves its slot at the ColorSet default.
    /// </summary>
    public static ColorSet ReadProtection(XmlReader ba)
    {
      ColorSet colorSet = new ColorSet();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return colorSet;
      if (ba.IsEmptyElement)
        return colorSet;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "chartObject":
              colorSet.Primary = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "data":
              colorSet.Secondary = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "formatting":
              colorSet.Tertiary = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "selection":
              colorSet.Quaternary = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "userInterface":
              colorSet.Background = ChartXmlReader.ReadBoolValue(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return colorSet;
    }

    /// <summary>
    /// Reads the three boolean attributes of headerFooter. It then reads the six header and footer
    /// strings (odd, even and first page) into PrintSettings. ReadContentAsBoolean follows XML
    /// Schema, so "1" and "true" both read as true, "0" and "false" as false, and any other text
    /// throws.
    /// </summary>
    public static PrintSettings ReadHeaderFooter(XmlReader ba)
    {
      PrintSettings printSettings = new PrintSettings();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return printSettings;
      while (ba.MoveToNextAttribute())
      {
        switch (ba.LocalName)
        {
          case "alignWithMargins":
            printSettings.ShowGridlines = ba.ReadContentAsBoolean();
            break;
          case "differentOddEven":
            printSettings.ShowHeaders = ba.ReadContentAsBoolean();
            break;
          case "differentFirst":
            printSettings.ShowFormulas = ba.ReadContentAsBoolean();
            break;
        }
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return printSettings;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            // Each text child is read with ReadElementContentAsString, so each case sets flag to
            // keep the following node from being skipped. For example, after oddHeader the reader
            // may already sit on oddFooter, and that element would be lost if Read were called.
            case "oddHeader":
              printSettings.Header = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "oddFooter":
              printSettings.Footer = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "evenHeader":
              printSettings.Prefix = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "evenFooter":
              printSettings.Suffix = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "firstHeader":
              printSettings.Label = ba.ReadElementContentAsString();
              flag = true;
              continue;
            case "firstFooter":
              printSettings.Caption = ba.ReadElementContentAsString();
              flag = true;
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return printSettings;
    }

    /// <summary>
    /// Reads the six margin attributes as doubles. ReadContentAsDouble uses the XML number format,
    /// not the current culture, so "0.75" reads as 0.75 on any machine, while "0,75" throws.
    /// Attributes that are absent keep the Margins2 defaults.
    /// </summary>
    public static Margins2 ReadPageMargins(XmlReader ba)
    {
      Margins2 margins = new Margins2();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return margins;
      while (ba.MoveToNextAttribute())
      {
        switch (ba.LocalName)
        {
          case "l":
            margins.Top = ba.ReadContentAsDouble();
            break;
          case "r":
            margins.Bottom = ba.ReadContentAsDouble();
            break;
          case "t":
            margins.Left = ba.ReadContentAsDouble();
            break;
          case "b":
            margins.Right = ba.ReadContentAsDouble();
            break;
          case "header":
            margins.HeaderMargin = ba.ReadContentAsDouble();
            break;
          case "footer":
            margins.FooterMargin = ba.ReadContentAsDouble();
            break;
        }
      }
      ba.MoveToElement();
      return margins;
    }

    /// <summary>
    /// Reads externalData. The id attribute goes to Text, and an autoUpdate child goes to Owner
    /// through ReadBoolValue. Other children are passed over.
    /// </summary>
    public static DataLabel ReadExternalData(XmlReader ba)
    {
      DataLabel dataLabel = new DataLabel();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return dataLabel;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "id")
          dataLabel.Text = ba.ReadContentAsString();
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return dataLabel;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "autoUpdate")
          dataLabel.Owner = ChartXmlReader.ReadBoolValue(ba);
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return dataLabel;
    }

    /// <summary>
    /// Reads pageSetup attributes. paperSize, firstPageNumber and copies use uint.Parse, which
    /// follows the current culture and throws OverflowException for negative numbers or values
    /// above 4294967295. The two DPI attributes use ReadContentAsInt, which accepts negative
    /// values.
    /// </summary>
    public static ViewSettings ReadPageSetup(XmlReader ba)
    {
      ViewSettings viewSettings = new ViewSettings();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return viewSettings;
      while (ba.MoveToNextAttribute())
      {
        switch (ba.LocalName)
        {
          case "paperSize":
            viewSettings.Scale = uint.Parse(ba.ReadContentAsString());
            break;
          case "firstPageNumber":
            viewSettings.Zoom = uint.Parse(ba.ReadContentAsString());
            break;
          case "orientation":
            // orientation must name a PageOrientation2 member exactly, or Enum.Parse throws.
            viewSettings.ViewMode = (GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2) Enum.Parse(typeof (GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2), ba.ReadContentAsString());
            break;
          case "blackAndWhite":
            viewSettings.ShowGrid = ba.ReadContentAsBoolean();
            break;
          case "draft":
            viewSettings.ShowRuler = ba.ReadContentAsBoolean();
            break;
          case "useFirstPageNumber":
            viewSettings.ShowHeadings = ba.ReadContentAsBoolean();
            break;
          case "horizontalDpi":
            viewSettings.PageWidth = ba.ReadContentAsInt();
            break;
          case "verticalDpi":
            viewSettings.PageHeight = ba.ReadContentAsInt();
            break;
          case "copies":
            viewSettings.PrintScale = uint.Parse(ba.ReadContentAsString());
            break;
        }
      }
      ba.MoveToElement();
      return viewSettings;
    }

    /// <summary>
    /// Reads printSettings. headerFooter, pageMargins and pageSetup go to the readers above and
    /// legacyDrawingHF goes to ReadIdValue, and each result is stored in its own ExportOptions
    /// property.
    /// </summary>
    public static ExportOptions ReadPrintSettings(XmlReader ba)
    {
      ExportOptions exportOptions = new ExportOptions();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return exportOptions;
      if (ba.IsEmptyElement)
        return exportOptions;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "headerFooter":
              exportOptions.Print = ChartXmlReader.ReadHeaderFooter(ba);
              continue;
            case "pageMargins":
              exportOptions.Margins = ChartXmlReader.ReadPageMargins(ba);
              continue;
            case "pageSetup":
              exportOptions.View = ChartXmlReader.ReadPageSetup(ba);
              continue;
            case "legacyDrawingHF":
              exportOptions.Stroke = ChartXmlReader.ReadIdValue(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return exportOptions;
    }

    /// <summary>
    /// Entry point for a chart part: reads the chartSpace root into a ChartPartModel, handing each
    /// known child to its reader and skipping the rest. An AlternateContent child is not parsed but
    /// kept whole, as markup text, in Label. chartData and fmtOvrs are read by ChartXmlReaders
    /// rather than this class. After the loop, extended chart kinds have series colours applied
    /// from the chart data.
    /// </summary>
    public static ChartPartModel ReadChartSpace(XmlReader ba)
    {
      ChartPartModel chartPartModel = new ChartPartModel();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return chartPartModel;
      if (ba.IsEmptyElement)
        return chartPartModel;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "date1904":
              chartPartModel.TitleModel = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "lang":
              chartPartModel.Legend = ChartXmlReader.ReadTextValue(ba);
              continue;
            case "roundedCorners":
              chartPartModel.Caption = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "style":
              chartPartModel.ChartArea = ChartXmlReader.ReadStyle(ba);
              continue;
            case "AlternateContent":
              // ReadOuterXml returns the element with all its markup and moves the reader past its
              // end tag. flag is set so that the next node is tested rather than skipped.
              chartPartModel.Label = ba.ReadOuterXml();
              flag = true;
              continue;
            case "clrMapOvr":
              chartPartModel.AxisSet = ChartXmlReader.ReadColorMapOverride(ba);
              continue;
            case "pivotSource":
              chartPartModel.DataTable = ChartXmlReader.ReadPivotSource(ba);
              continue;
            case "protection":
              chartPartModel.GridlineSet = ChartXmlReader.ReadProtection(ba);
              continue;
            case "chart":
              chartPartModel.Background = ChartXmlReader.ReadChart(ba);
              continue;
            case "spPr":
              chartPartModel.Fill = ChartXmlReader.ReadShapeProperties2(ba);
              continue;
            case "txPr":
              chartPartModel.Effects = ChartXmlReader.ReadTextBody2(ba);
              continue;
            case "externalData":
              chartPartModel.Layout = ChartXmlReader.ReadExternalData(ba);
              continue;
            case "printSettings":
              chartPartModel.Theme = ChartXmlReader.ReadPrintSettings(ba);
              continue;
            case "userShapes":
              chartPartModel.Text = ChartXmlReader.ReadUserShapes(ba);
              continue;
            case "extLst":
              chartPartModel.Transform = ChartXmlReader.ReadExtensionContainer(ba);
              continue;
            case "chartData":
              chartPartModel.DataLabels = ChartXmlReaders.ReadExternalChartData(ba);
              continue;
            case "fmtOvrs":
              chartPartModel.Stylesheet = ChartXmlReaders.ReadFormatOverrides(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      // This runs only after the whole root has been read, because it needs both the chart, held
      // in Background, and the chartData, held in DataLabels. The loop accepts those two elements
      // in either order.
      if (ChartTypeHelper.HasExtendedChartKind(chartPartModel.Background.Container))
        ChartXmlReaders.ApplySeriesColors(chartPartModel.Background.Container.Palette.Shapes, chartPartModel.DataLabels.DataSets);
      ba.MoveToElement();
      return chartPartModel;
    }

    /// <summary>
    /// Reads an extension list whose ext entries carry data-label extras, appending each one as a
    /// Series. A dumy child is read as boolean text into IsStacked.
    /// </summary>
    public static SeriesCollection ReadChartExtensions(XmlReader ba)
    {
      SeriesCollection seriesCollection = new SeriesCollection();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return seriesCollection;
      if (ba.IsEmptyElement)
        return seriesCollection;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "ext":
              seriesCollection.Series.Add(ChartXmlReader.ReadExtensionWithDataLabels(ba));
              continue;
            case "dumy":
              // ReadElementContentAsBoolean consumes the element just as
              // ReadElementContentAsString does, hence flag. Text other than true, false, 1 or 0
              // throws.
              seriesCollection.IsStacked = ba.ReadElementContentAsBoolean();
              flag = true;
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return seriesCollection;
    }

    /// <summary>
    /// Reads one ext element: the uri attribute goes to Name, followed by the layout,
    /// dlblFieldTable and showDataLabelsRange children. The uri is stored but not compared, so
    /// every ext handed in is read the same way.
    /// </summary>
    public static Series ReadExtensionWithDataLabels(XmlReader ba)
    {
      Series series = new Series();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return series;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "uri")
          series.Name = ba.ReadContentAsString();
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return series;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "layout":
              series.Identity = ChartXmlReader.ReadLayout(ba);
              continue;
            case "dlblFieldTable":
              series.Points = ChartXmlReader.ReadDataLabelFieldTable(ba);
              continue;
            case "showDataLabelsRange":
              series.Format = ChartXmlReader.ReadBoolValue(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return series;
    }

    /// <summary>
    /// Has the same shape as ReadChartExtensions, but each ext becomes an ExtensionItem through
    /// ReadExtensionWithLeaderLines, and dumy goes to IsLoaded.
    /// </summary>
    public static ExtensionList2 ReadExtensionsWithFlag(XmlReader ba)
    {
      ExtensionList2 extensionList = new ExtensionList2();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return extensionList;
      if (ba.IsEmptyElement)
        return extensionList;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "ext":
              extensionList.Extensions.Add(ChartXmlReader.ReadExtensionWithLeaderLines(ba));
              continue;
            case "dumy":
              extensionList.IsLoaded = ba.ReadElementContentAsBoolean();
              flag = true;
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return extensionList;
    }

    /// <summary>
    /// Reads one ext that carries leader-line data: the uri attribute, a layout, the
    /// showLeaderLines and showDataLabelsRange flags, shape properties, and the leaderLines line
    /// format through ReadChartLines.
    /// </summary>
    public static ExtensionItem ReadExtensionWithLeaderLines(XmlReader ba)
    {
      ExtensionItem extensionItem = new ExtensionItem();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return extensionItem;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "uri")
          extensionItem.Uri = ba.ReadContentAsString();
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return extensionItem;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element)
        {
          switch (ba.LocalName)
          {
            case "layout":
              extensionItem.Reference = ChartXmlReader.ReadLayout(ba);
              continue;
            case "showLeaderLines":
              extensionItem.Content = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "showDataLabelsRange":
              extensionItem.Body = ChartXmlReader.ReadBoolValue(ba);
              continue;
            case "spPr":
              extensionItem.ItemFill = ChartXmlReader.ReadShapeProperties2(ba);
              continue;
            case "leaderLines":
              extensionItem.Options = ChartXmlReader.ReadChartLines(ba);
              continue;
            default:
              continue;
          }
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return extensionItem;
    }

    /// <summary>
    /// Reads a userShapes reference: its id attribute goes to Text. For each nested userShapes
    /// element the loop reaches, the drawing anchors are read into Runs, and a later one replaces
    /// an earlier one.
    /// </summary>
    public static RichText ReadUserShapes(XmlReader ba)
    {
      RichText richText = new RichText();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return richText;
      while (ba.MoveToNextAttribute())
      {
        if (ba.LocalName == "id")
          richText.Text = ba.ReadContentAsString();
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return richText;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "userShapes")
          richText.Runs = ChartXmlReader.ReadDrawingAnchors(ba);
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return richText;
    }

    /// <summary>
    /// Wraps the spPr child of the current element in a ReferenceHolder. If several spPr children
    /// appear the last one wins, and with none Reference keeps its default.
    /// </summary>
    public static ReferenceHolder ReadShapeProperties(XmlReader ba)
    {
      ReferenceHolder referenceHolder = new ReferenceHolder();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return referenceHolder;
      if (ba.IsEmptyElement)
        return referenceHolder;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "spPr")
          referenceHolder.Reference = ChartXmlReader.ReadShapeProperties2(ba);
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return referenceHolder;
    }

    /// <summary>
    /// Reads a colour map override. Each of the twelve theme slot attributes, bg1 through folHlink,
    /// is parsed into an EmptyStyleSetModel and stored in its own AxisSet field. An extLst child
    /// goes to Scaling.
    /// </summary>
    public static AxisSet ReadColorMapOverride(XmlReader ba)
    {
      AxisSet axisSet = new AxisSet();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return axisSet;
      while (ba.MoveToNextAttribute())
      {
        switch (ba.LocalName)
        {
          case "bg1":
            // Every slot value must match an EmptyStyleSetModel member name exactly. One unknown
            // value throws and aborts the whole override.
            axisSet.XAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "tx1":
            axisSet.YAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "bg2":
            axisSet.ZAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "tx2":
            axisSet.SecondaryXAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent1":
            axisSet.SecondaryYAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent2":
            axisSet.CategoryAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent3":
            axisSet.ValueAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent4":
            axisSet.SeriesAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent5":
            axisSet.MajorGridlines = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "accent6":
            axisSet.MinorGridlines = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "hlink":
            axisSet.TitleAxis = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
          case "folHlink":
            axisSet.DisplayUnits = (EmptyStyleSetModel) Enum.Parse(typeof (EmptyStyleSetModel), ba.ReadContentAsString());
            break;
        }
      }
      ba.MoveToElement();
      if (ba.IsEmptyElement)
        return axisSet;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "extLst")
          axisSet.Scaling = ChartXmlReader.ReadExtensionList(ba);
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return axisSet;
    }

    /// <summary>
    /// Reads the text of an sqref child into Text. flag is set because ReadElementContentAsString
    /// has already moved the reader past that element.
    /// </summary>
    public static AxisTitleText ReadSqRef(XmlReader ba)
    {
      AxisTitleText axisTitleText = new AxisTitleText();
      if (ba.IsEmptyElement && !ba.HasAttributes)
        return axisTitleText;
      if (ba.IsEmptyElement)
        return axisTitleText;
      int depth = ba.Depth;
      bool flag = false;
      while (flag || ba.Read())
      {
        flag = false;
        if (ba.Depth <= depth)
          break;
        if (ba.NodeType == XmlNodeType.Element && ba.LocalName == "sqref")
        {
          axisTitleText.Text = ba.ReadElementContentAsString();
          flag = true;
        }
        if (ba.Depth <= depth)
          break;
      }
      ba.MoveToElement();
      return axisTitleText;
    }
  }
}
