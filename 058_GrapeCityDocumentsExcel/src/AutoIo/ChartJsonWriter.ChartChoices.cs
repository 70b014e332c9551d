namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  internal partial class ChartJsonWriter
  {
    /// <summary>
    /// Choice wrapper: a null holder is written as JSON null, but a holder whose inner member is
    /// null is written as an empty object {}. Readers must treat these as two different states.
    /// Every "Choice" writer below follows the same rule.
    /// </summary>
    private static void WritePieChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.CalloutInfo v)
    {
      // The stray semicolon after the block is an empty statement and has no effect. The early
      // return is what keeps WriteStartObject from running for a null holder.
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      // The JSON key comes from this literal, not from the member name. The member Callout is
      // written under "pieChart", and the same split applies in every writer in this class.
      if (v.Callout != null) { w.WritePropertyName("pieChart"); WritePieChart(w, v.Callout); }
      w.WriteEndObject();
    }

    /// <summary>
    /// The key is "pie3DChart", but the body goes through WriteExtensionPieChart. The plot area
    /// uses that same writer for "pie3DChart", so both places produce the same shape.
    /// </summary>
    private static void WritePie3DChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.TrendlineInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Trendline != null) { w.WritePropertyName("pie3DChart"); WriteExtensionPieChart(w, v.Trendline); }
      w.WriteEndObject();
    }

    private static void WriteDoughnutChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ErrorBarInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.ErrorBar != null) { w.WritePropertyName("doughnutChart"); WriteDoughnutChart(w, v.ErrorBar); }
      w.WriteEndObject();
    }

    /// <summary>
    /// The key "barChart" is written through WriteChartFillPart here, while WritePlotArea writes
    /// "barChart" through WriteChartScene. The same key can therefore carry different bodies
    /// depending on which writer produced it.
    /// </summary>
    private static void WriteBarChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesListHolder v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.SeriesList != null) { w.WritePropertyName("barChart"); WriteChartFillPart(w, v.SeriesList); }
      w.WriteEndObject();
    }

    private static void WriteBar3DChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.DataLabel != null) { w.WritePropertyName("bar3DChart"); WriteBar3DChart(w, v.DataLabel); }
      w.WriteEndObject();
    }

    /// <summary>
    /// The key "ofPieChart" uses WriteOfPieChart here but WriteChartShape3D in the plot area, so
    /// the body shape differs by context.
    /// </summary>
    private static void WriteOfPieChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.TickInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Tick != null) { w.WritePropertyName("ofPieChart"); WriteOfPieChart(w, v.Tick); }
      w.WriteEndObject();
    }

    private static void WriteSurfaceChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSheetInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Sheet != null) { w.WritePropertyName("surfaceChart"); WriteSurfaceChartGroup(w, v.Sheet); }
      w.WriteEndObject();
    }

    private static void WriteSurface3DChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.TextBlockInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.TextBlock != null) { w.WritePropertyName("surface3DChart"); WriteSurfaceAxisGroup(w, v.TextBlock); }
      w.WriteEndObject();
    }

    private static void WriteBubbleChartChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.PictureInfo v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Picture != null) { w.WritePropertyName("bubbleChart"); WriteBubbleChartGroup(w, v.Picture); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Writes only the value-axis-specific keys (crossBetween, majorUnit, minorUnit, dispUnits,
    /// extLst), with no shared axis keys. Unset members are left out, not written as null, so an
    /// all-null input gives {}.
    /// </summary>
    private static void WriteValueAxisProperties(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsSet v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Frame != null) { w.WritePropertyName("crossBetween"); WriteCrossesTypeValue(w, v.Frame); }
      // majorUnit and minorUnit go through the same writer and differ only by source member.
      // Swapping Left and Right would silently swap the two units.
      if (v.Left != null) { w.WritePropertyName("majorUnit"); WriteDisplayUnitValue(w, v.Left); }
      if (v.Right != null) { w.WritePropertyName("minorUnit"); WriteDisplayUnitValue(w, v.Right); }
      if (v.Spacing != null) { w.WritePropertyName("dispUnits"); WriteDisplayUnitsGroup(w, v.Spacing); }
      if (v.Settings != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Settings); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Writes the keys shared by all axis kinds, from axId to crossAx. Keys appear in statement
    /// order; JSON readers that look up by name don't depend on that order, but text comparisons of
    /// output do.
    /// </summary>
    private static void WriteValueAxis(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartStyleSet v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      // axId and crossAx both use WritePointCount. crossAx names the axId of the axis this one
      // crosses, so both values must come from the same numbering.
      if (v.Theme != null) { w.WritePropertyName("axId"); WritePointCount(w, v.Theme); }
      if (v.Palette != null) { w.WritePropertyName("scaling"); WriteScalingOptions(w, v.Palette); }
      if (v.Stroke != null) { w.WritePropertyName("delete"); WriteValAttribute(w, v.Stroke); }
      if (v.Gradient != null) { w.WritePropertyName("axPos"); WriteAxisPosValue(w, v.Gradient); }
      if (v.HeaderStyle != null) { w.WritePropertyName("majorGridlines"); WriteLeaderLines(w, v.HeaderStyle); }
      if (v.FooterStyle != null) { w.WritePropertyName("minorGridlines"); WriteLeaderLines(w, v.FooterStyle); }
      if (v.Format != null) { w.WritePropertyName("title"); WriteChartTitle(w, v.Format); }
      if (v.TextStyle != null) { w.WritePropertyName("numFmt"); WriteNumberFormat(w, v.TextStyle); }
      if (v.AxisStyle != null) { w.WritePropertyName("majorTickMark"); WriteTickMarkValue(w, v.AxisStyle); }
      if (v.SecondaryAxisStyle != null) { w.WritePropertyName("minorTickMark"); WriteTickMarkValue(w, v.SecondaryAxisStyle); }
      if (v.GridStyle != null) { w.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(w, v.GridStyle); }
      if (v.SymbolStyle != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.SymbolStyle); }
      if (v.Background != null) { w.WritePropertyName("txPr"); WriteDrawingTextBody(w, v.Background); }
      if (v.Extra != null) { w.WritePropertyName("crossAx"); WritePointCount(w, v.Extra); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Wraps the single "crosses" key. An empty object means the holder exists without a crosses
    /// value, which is distinct from null.
    /// </summary>
    private static void WriteCrossesChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAnnotationHolder v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Annotation != null) { w.WritePropertyName("crosses"); WriteCrossesValue(w, v.Annotation); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Wraps the single "crossesAt" key. The sibling writers also write "crosses" and "crossesAt"
    /// as separate optional keys, so nothing here stops both being present.
    /// </summary>
    private static void WriteCrossesAtChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartNoteHolder v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Note != null) { w.WritePropertyName("crossesAt"); WriteLayoutCoordinate(w, v.Note); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Flat merge of the value-axis-specific keys, then the shared axis keys, then crosses and
    /// crossesAt. Each key is written at most once because every member maps to a different
    /// literal. Adding a member with an existing key name would emit a duplicate key, which
    /// Json.NET writes without complaint.
    /// </summary>
    private static void WriteValueAxisWithCrosses(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel2 v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      // The specific keys come first, in the same order as WriteValueAxisProperties. Keep the two
      // lists in step when adding a key.
      if (v.LayoutFrame != null) { w.WritePropertyName("crossBetween"); WriteCrossesTypeValue(w, v.LayoutFrame); }
      if (v.LeftOptions != null) { w.WritePropertyName("majorUnit"); WriteDisplayUnitValue(w, v.LeftOptions); }
      if (v.RightOptions != null) { w.WritePropertyName("minorUnit"); WriteDisplayUnitValue(w, v.RightOptions); }
      if (v.SpacingOptions != null) { w.WritePropertyName("dispUnits"); WriteDisplayUnitsGroup(w, v.SpacingOptions); }
      if (v.SettingsOptions != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.SettingsOptions); }
      // From here the keys repeat WriteValueAxis, axId through crossAx, in the same order.
      if (v.ThemeStyle != null) { w.WritePropertyName("axId"); WritePointCount(w, v.ThemeStyle); }
      if (v.PaletteStyle != null) { w.WritePropertyName("scaling"); WriteScalingOptions(w, v.PaletteStyle); }
      if (v.StrokeStyle != null) { w.WritePropertyName("delete"); WriteValAttribute(w, v.StrokeStyle); }
      if (v.GradientStyle != null) { w.WritePropertyName("axPos"); WriteAxisPosValue(w, v.GradientStyle); }
      if (v.HeaderFormat != null) { w.WritePropertyName("majorGridlines"); WriteLeaderLines(w, v.HeaderFormat); }
      if (v.FooterFormat != null) { w.WritePropertyName("minorGridlines"); WriteLeaderLines(w, v.FooterFormat); }
      if (v.FormatStyle != null) { w.WritePropertyName("title"); WriteChartTitle(w, v.FormatStyle); }
      if (v.TextFormat != null) { w.WritePropertyName("numFmt"); WriteNumberFormat(w, v.TextFormat); }
      if (v.AxisFormat != null) { w.WritePropertyName("majorTickMark"); WriteTickMarkValue(w, v.AxisFormat); }
      if (v.SecondaryAxisFormat != null) { w.WritePropertyName("minorTickMark"); WriteTickMarkValue(w, v.SecondaryAxisFormat); }
      if (v.GridFormat != null) { w.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(w, v.GridFormat); }
      if (v.SymbolFormat != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.SymbolFormat); }
      if (v.BackgroundFormat != null) { w.WritePropertyName("txPr"); WriteDrawingTextBody(w, v.BackgroundFormat); }
      if (v.ExtraFormat != null) { w.WritePropertyName("crossAx"); WritePointCount(w, v.ExtraFormat); }
      // crosses and crossesAt close the object, in the same order as WriteCrossesChoice and
      // WriteCrossesAtChoice.
      if (v.AnnotationData != null) { w.WritePropertyName("crosses"); WriteCrossesValue(w, v.AnnotationData); }
      if (v.NoteData != null) { w.WritePropertyName("crossesAt"); WriteLayoutCoordinate(w, v.NoteData); }
      w.WriteEndObject();
    }

    /// <summary>
    /// A single "valAx" key holding the whole list. Empty-versus-null handling of the list itself
    /// is left to WriteValueAxisItemList.
    /// </summary>
    private static void WriteValueAxisChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelList v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Models != null) { w.WritePropertyName("valAx"); WriteValueAxisItemList(w, v.Models); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Category-axis-specific keys only. lblOffset, tickLblSkip and tickMarkSkip go through
    /// different value-holder writers, so their JSON value types may differ.
    /// </summary>
    private static void WriteCategoryAxisProperties(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisShapeData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Frame != null) { w.WritePropertyName("auto"); WriteValAttribute(w, v.Frame); }
      if (v.Fill != null) { w.WritePropertyName("lblAlgn"); WriteValueHolderString(w, v.Fill); }
      if (v.Layout != null) { w.WritePropertyName("lblOffset"); WriteValueHolderSt(w, v.Layout); }
      // tickLblSkip and tickMarkSkip share WriteValueHolderSl, and their source members are
      // Position and Alignment.
      if (v.Position != null) { w.WritePropertyName("tickLblSkip"); WriteValueHolderSl(w, v.Position); }
      if (v.Alignment != null) { w.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(w, v.Alignment); }
      if (v.Border != null) { w.WritePropertyName("noMultiLvlLbl"); WriteValAttribute(w, v.Border); }
      if (v.Format != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Format); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Category-axis keys first, then the shared axis keys, then crosses and crossesAt. This is the
    /// same layout as WriteValueAxisWithCrosses, so one reader can walk every full axis the same
    /// way.
    /// </summary>
    private static void WriteCategoryAxisFull(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Frame != null) { w.WritePropertyName("auto"); WriteValAttribute(w, v.Frame); }
      if (v.Fill != null) { w.WritePropertyName("lblAlgn"); WriteValueHolderString(w, v.Fill); }
      if (v.Layout != null) { w.WritePropertyName("lblOffset"); WriteValueHolderSt(w, v.Layout); }
      if (v.Position != null) { w.WritePropertyName("tickLblSkip"); WriteValueHolderSl(w, v.Position); }
      if (v.Alignment != null) { w.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(w, v.Alignment); }
      if (v.Border != null) { w.WritePropertyName("noMultiLvlLbl"); WriteValAttribute(w, v.Border); }
      if (v.Format != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Format); }
      // Shared axis keys start here. The member names don't match the keys (Labels gives axId,
      // Legend gives majorGridlines), so go by the key literal when tracing a field.
      if (v.Labels != null) { w.WritePropertyName("axId"); WritePointCount(w, v.Labels); }
      if (v.Text != null) { w.WritePropertyName("scaling"); WriteScalingOptions(w, v.Text); }
      if (v.Outline != null) { w.WritePropertyName("delete"); WriteValAttribute(w, v.Outline); }
      if (v.Marker != null) { w.WritePropertyName("axPos"); WriteAxisPosValue(w, v.Marker); }
      if (v.Legend != null) { w.WritePropertyName("majorGridlines"); WriteLeaderLines(w, v.Legend); }
      if (v.Title != null) { w.WritePropertyName("minorGridlines"); WriteLeaderLines(w, v.Title); }
      if (v.Style != null) { w.WritePropertyName("title"); WriteChartTitle(w, v.Style); }
      if (v.Gridlines != null) { w.WritePropertyName("numFmt"); WriteNumberFormat(w, v.Gridlines); }
      if (v.Ticks != null) { w.WritePropertyName("majorTickMark"); WriteTickMarkValue(w, v.Ticks); }
      if (v.NumberFormat != null) { w.WritePropertyName("minorTickMark"); WriteTickMarkValue(w, v.NumberFormat); }
      if (v.Orientation != null) { w.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(w, v.Orientation); }
      if (v.Transform != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.Transform); }
      if (v.Effects != null) { w.WritePropertyName("txPr"); WriteDrawingTextBody(w, v.Effects); }
      if (v.Anchor != null) { w.WritePropertyName("crossAx"); WritePointCount(w, v.Anchor); }
      if (v.Palette != null) { w.WritePropertyName("crosses"); WriteCrossesValue(w, v.Palette); }
      if (v.Scheme != null) { w.WritePropertyName("crossesAt"); WriteLayoutCoordinate(w, v.Scheme); }
      w.WriteEndObject();
    }

    /// <summary>
    /// A single "catAx" key holding the category axis list.
    /// </summary>
    private static void WriteCategoryAxisChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxes v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Entries != null) { w.WritePropertyName("catAx"); WriteCategoryAxisItemList(w, v.Entries); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Date-axis-specific keys. baseTimeUnit, majorTimeUnit and minorTimeUnit use the text value
    /// holder, while majorUnit and minorUnit use the display-unit writer.
    /// </summary>
    private static void WriteDateAxisProperties(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Frame != null) { w.WritePropertyName("auto"); WriteValAttribute(w, v.Frame); }
      if (v.Layout != null) { w.WritePropertyName("lblOffset"); WriteValueHolderSt(w, v.Layout); }
      // The order interleaves units and time units (base, major, major time, minor, minor time),
      // unlike the grouped order of the value axis.
      if (v.Position != null) { w.WritePropertyName("baseTimeUnit"); WriteValueHolderText(w, v.Position); }
      if (v.Alignment != null) { w.WritePropertyName("majorUnit"); WriteDisplayUnitValue(w, v.Alignment); }
      if (v.Border != null) { w.WritePropertyName("majorTimeUnit"); WriteValueHolderText(w, v.Border); }
      if (v.Format != null) { w.WritePropertyName("minorUnit"); WriteDisplayUnitValue(w, v.Format); }
      if (v.Fill != null) { w.WritePropertyName("minorTimeUnit"); WriteValueHolderText(w, v.Fill); }
      if (v.Outline != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Outline); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Date-axis keys first, then the shared axis keys, then crosses and crossesAt. The
    /// member-to-key mapping differs from WriteCategoryAxisFull: Marker gives "delete" here but
    /// "axPos" there.
    /// </summary>
    private static void WriteDateAxisFull(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Frame != null) { w.WritePropertyName("auto"); WriteValAttribute(w, v.Frame); }
      if (v.Layout != null) { w.WritePropertyName("lblOffset"); WriteValueHolderSt(w, v.Layout); }
      if (v.Position != null) { w.WritePropertyName("baseTimeUnit"); WriteValueHolderText(w, v.Position); }
      if (v.Alignment != null) { w.WritePropertyName("majorUnit"); WriteDisplayUnitValue(w, v.Alignment); }
      if (v.Border != null) { w.WritePropertyName("majorTimeUnit"); WriteValueHolderText(w, v.Border); }
      if (v.Format != null) { w.WritePropertyName("minorUnit"); WriteDisplayUnitValue(w, v.Format); }
      if (v.Fill != null) { w.WritePropertyName("minorTimeUnit"); WriteValueHolderText(w, v.Fill); }
      if (v.Outline != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Outline); }
      // Shared axis keys start here. The mapping is shifted from the category axis writer, so
      // don't copy lines between the two writers unchanged.
      if (v.Labels != null) { w.WritePropertyName("axId"); WritePointCount(w, v.Labels); }
      if (v.Text != null) { w.WritePropertyName("scaling"); WriteScalingOptions(w, v.Text); }
      if (v.Marker != null) { w.WritePropertyName("delete"); WriteValAttribute(w, v.Marker); }
      if (v.Legend != null) { w.WritePropertyName("axPos"); WriteAxisPosValue(w, v.Legend); }
      if (v.Title != null) { w.WritePropertyName("majorGridlines"); WriteLeaderLines(w, v.Title); }
      if (v.Style != null) { w.WritePropertyName("minorGridlines"); WriteLeaderLines(w, v.Style); }
      if (v.Gridlines != null) { w.WritePropertyName("title"); WriteChartTitle(w, v.Gridlines); }
      if (v.Ticks != null) { w.WritePropertyName("numFmt"); WriteNumberFormat(w, v.Ticks); }
      if (v.NumberFormat != null) { w.WritePropertyName("majorTickMark"); WriteTickMarkValue(w, v.NumberFormat); }
      if (v.Orientation != null) { w.WritePropertyName("minorTickMark"); WriteTickMarkValue(w, v.Orientation); }
      if (v.Transform != null) { w.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(w, v.Transform); }
      if (v.Effects != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.Effects); }
      if (v.Anchor != null) { w.WritePropertyName("txPr"); WriteDrawingTextBody(w, v.Anchor); }
      if (v.Tick != null) { w.WritePropertyName("crossAx"); WritePointCount(w, v.Tick); }
      if (v.Palette != null) { w.WritePropertyName("crosses"); WriteCrossesValue(w, v.Palette); }
      if (v.Scheme != null) { w.WritePropertyName("crossesAt"); WriteLayoutCoordinate(w, v.Scheme); }
      w.WriteEndObject();
    }

    /// <summary>
    /// A single "dateAx" key holding the date axis list.
    /// </summary>
    private static void WriteDateAxisChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Entries != null) { w.WritePropertyName("dateAx"); WriteDateAxisItemList(w, v.Entries); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Series-axis-specific keys are only tickLblSkip, tickMarkSkip and extLst. The members named
    /// MajorGridlines and MinorGridlines feed the skip keys, not the gridline keys.
    /// </summary>
    private static void WriteSeriesAxisProperties(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.MajorGridlines != null) { w.WritePropertyName("tickLblSkip"); WriteValueHolderSl(w, v.MajorGridlines); }
      if (v.MinorGridlines != null) { w.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(w, v.MinorGridlines); }
      if (v.Format != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Format); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Series-axis keys, then the shared axis keys, then crosses and crossesAt. This writer has
    /// both a "tickMarkSkip" key and a "majorGridlines" key, fed from different members.
    /// </summary>
    private static void WriteSeriesAxisFull(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.MajorGridlines != null) { w.WritePropertyName("tickLblSkip"); WriteValueHolderSl(w, v.MajorGridlines); }
      if (v.MinorGridlines != null) { w.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(w, v.MinorGridlines); }
      if (v.Format != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Format); }
      if (v.Labels != null) { w.WritePropertyName("axId"); WritePointCount(w, v.Labels); }
      if (v.Text != null) { w.WritePropertyName("scaling"); WriteScalingOptions(w, v.Text); }
      if (v.Outline != null) { w.WritePropertyName("delete"); WriteValAttribute(w, v.Outline); }
      if (v.Marker != null) { w.WritePropertyName("axPos"); WriteAxisPosValue(w, v.Marker); }
      // The gridline keys here come from the members Legend and Title, not from MajorGridlines or
      // MinorGridlines.
      if (v.Legend != null) { w.WritePropertyName("majorGridlines"); WriteLeaderLines(w, v.Legend); }
      if (v.Title != null) { w.WritePropertyName("minorGridlines"); WriteLeaderLines(w, v.Title); }
      if (v.Style != null) { w.WritePropertyName("title"); WriteChartTitle(w, v.Style); }
      if (v.Gridlines != null) { w.WritePropertyName("numFmt"); WriteNumberFormat(w, v.Gridlines); }
      if (v.Ticks != null) { w.WritePropertyName("majorTickMark"); WriteTickMarkValue(w, v.Ticks); }
      if (v.NumberFormat != null) { w.WritePropertyName("minorTickMark"); WriteTickMarkValue(w, v.NumberFormat); }
      if (v.Orientation != null) { w.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(w, v.Orientation); }
      if (v.Transform != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.Transform); }
      if (v.Effects != null) { w.WritePropertyName("txPr"); WriteDrawingTextBody(w, v.Effects); }
      if (v.Anchor != null) { w.WritePropertyName("crossAx"); WritePointCount(w, v.Anchor); }
      if (v.Palette != null) { w.WritePropertyName("crosses"); WriteCrossesValue(w, v.Palette); }
      if (v.Scheme != null) { w.WritePropertyName("crossesAt"); WriteLayoutCoordinate(w, v.Scheme); }
      w.WriteEndObject();
    }

    /// <summary>
    /// A single "serAx" key holding the series axis list.
    /// </summary>
    private static void WriteSeriesAxisChoice(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Entries != null) { w.WritePropertyName("serAx"); WriteSeriesAxisItemList(w, v.Entries); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Writes layout, spPr and extLst, then any number of chart groups, then the four axis lists,
    /// then n_ and c_. Several chart-group keys can be present at once because each one is checked
    /// on its own.
    /// </summary>
    private static void WritePlotArea(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel2 v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.PlotLayout != null) { w.WritePropertyName("layout"); WritePlotAreaLayout(w, v.PlotLayout); }
      if (v.PlotFrame != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.PlotFrame); }
      if (v.PlotCaption != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.PlotCaption); }
      // Each chart-group key pairs with its own writer, and several differ from the Choice writers
      // above. For example, "area3DChart" uses WriteBarChartGroup and "lineChart" uses
      // WriteChartBorder. Match bodies by key and by context.
      if (v.AreaChart != null) { w.WritePropertyName("areaChart"); WriteChartFormatPart(w, v.AreaChart); }
      if (v.Area3DChart != null) { w.WritePropertyName("area3DChart"); WriteBarChartGroup(w, v.Area3DChart); }
      if (v.LineChart != null) { w.WritePropertyName("lineChart"); WriteChartBorder(w, v.LineChart); }
      if (v.Line3DChart != null) { w.WritePropertyName("line3DChart"); WriteArea3DChart(w, v.Line3DChart); }
      if (v.StockChart != null) { w.WritePropertyName("stockChart"); WriteChartShadow(w, v.StockChart); }
      if (v.RadarChart != null) { w.WritePropertyName("radarChart"); WriteRadarChart(w, v.RadarChart); }
      if (v.ScatterChart != null) { w.WritePropertyName("scatterChart"); WriteChartGlow(w, v.ScatterChart); }
      if (v.PieChart != null) { w.WritePropertyName("pieChart"); WriteChartReflection(w, v.PieChart); }
      if (v.Pie3DChart != null) { w.WritePropertyName("pie3DChart"); WriteExtensionPieChart(w, v.Pie3DChart); }
      if (v.DoughnutChart != null) { w.WritePropertyName("doughnutChart"); WriteChartSoftEdge(w, v.DoughnutChart); }
      if (v.BarChart != null) { w.WritePropertyName("barChart"); WriteChartScene(w, v.BarChart); }
      if (v.Bar3DChart != null) { w.WritePropertyName("bar3DChart"); WriteBar3DChart(w, v.Bar3DChart); }
      if (v.OfPieChart != null) { w.WritePropertyName("ofPieChart"); WriteChartShape3D(w, v.OfPieChart); }
      if (v.SurfaceChart != null) { w.WritePropertyName("surfaceChart"); WriteSurfaceChartGroup(w, v.SurfaceChart); }
      if (v.Surface3DChart != null) { w.WritePropertyName("surface3DChart"); WriteSurfaceAxisGroup(w, v.Surface3DChart); }
      if (v.BubbleChart != null) { w.WritePropertyName("bubbleChart"); WriteChartBevel(w, v.BubbleChart); }
      // The axis lists are written directly as keys here, not through the Choice wrappers, so no
      // extra object layer appears.
      if (v.ValueAxes != null) { w.WritePropertyName("valAx"); WriteValueAxisItemList(w, v.ValueAxes); }
      if (v.CategoryAxes != null) { w.WritePropertyName("catAx"); WriteCategoryAxisItemList(w, v.CategoryAxes); }
      if (v.DateAxes != null) { w.WritePropertyName("dateAx"); WriteDateAxisItemList(w, v.DateAxes); }
      if (v.SeriesAxes != null) { w.WritePropertyName("serAx"); WriteSeriesAxisItemList(w, v.SeriesAxes); }
      // n_ is the only value written inline. The name is passed through the XmlEntityEscaper
      // converter's ConvertBack before being written as a JSON string, so the JSON holds the
      // converted text rather than the stored form.
      if (v.Name != null) { w.WritePropertyName("n_"); w.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(v.Name)); }
      // c_ is the last key, so readers streaming in key order see every other plot-area part
      // before it.
      if (v.Series != null) { w.WritePropertyName("c_"); WritePlotAreaList(w, v.Series); }
      w.WriteEndObject();
    }

    /// <summary>
    /// "axId" holds a list here, written by WriteChartLegendItemList, not a single WritePointCount
    /// value as on the axes.
    /// </summary>
    private static void WriteAxisIdAndExtList(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLegendModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.Entries != null) { w.WritePropertyName("axId"); WriteChartLegendItemList(w, v.Entries); }
      if (v.Text != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Text); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Written in the order idx, invertIfNegative, marker, bubble3D, explosion, spPr, extLst. idx
    /// and explosion both use WritePointCount.
    /// </summary>
    private static void WriteBubbleSeriesData(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.FloorData != null) { w.WritePropertyName("idx"); WritePointCount(w, v.FloorData); }
      if (v.FloorFrame != null) { w.WritePropertyName("invertIfNegative"); WriteValAttribute(w, v.FloorFrame); }
      if (v.FloorShape != null) { w.WritePropertyName("marker"); WriteMarker(w, v.FloorShape); }
      if (v.WallFrame != null) { w.WritePropertyName("bubble3D"); WriteValAttribute(w, v.WallFrame); }
      if (v.WallData != null) { w.WritePropertyName("explosion"); WritePointCount(w, v.WallData); }
      if (v.WallRegion != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.WallRegion); }
      if (v.WallText != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.WallText); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Trendline keys in fixed order. forward, backward and intercept all use
    /// WriteLayoutCoordinate, so their numeric format is the same.
    /// </summary>
    private static void WriteTrendline(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3 v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.ShapeFormat != null) { w.WritePropertyName("name"); WriteDrawingStringValue(w, v.ShapeFormat); }
      if (v.FontFormat != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.FontFormat); }
      // order and period go through WriteBubbleScale and WriteFirstSliceAngle. Their values follow
      // those writers' rules, not the trendline's.
      if (v.AxisGroup != null) { w.WritePropertyName("trendlineType"); WriteValueElement(w, v.AxisGroup); }
      if (v.LegendGroup != null) { w.WritePropertyName("order"); WriteBubbleScale(w, v.LegendGroup); }
      if (v.TitleGroup != null) { w.WritePropertyName("period"); WriteFirstSliceAngle(w, v.TitleGroup); }
      if (v.LabelSet != null) { w.WritePropertyName("forward"); WriteLayoutCoordinate(w, v.LabelSet); }
      if (v.ErrorBarSet != null) { w.WritePropertyName("backward"); WriteLayoutCoordinate(w, v.ErrorBarSet); }
      if (v.TrendlineSet != null) { w.WritePropertyName("intercept"); WriteLayoutCoordinate(w, v.TrendlineSet); }
      if (v.BorderFormat != null) { w.WritePropertyName("dispRSqr"); WriteValAttribute(w, v.BorderFormat); }
      if (v.OutlineFormat != null) { w.WritePropertyName("dispEq"); WriteValAttribute(w, v.OutlineFormat); }
      if (v.PlotArea != null) { w.WritePropertyName("trendlineLbl"); WriteLabelShape(w, v.PlotArea); }
      if (v.Layout != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.Layout); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Error bar keys. plus and minus are numeric sources fed from MinRange and MaxRange in that
    /// order, and val is a single coordinate.
    /// </summary>
    private static void WriteErrorBars(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      // errDir, errBarType and errValType each use a different value writer (checked, visible,
      // enabled).
      if (v.SeriesData != null) { w.WritePropertyName("errDir"); WriteCheckedValue(w, v.SeriesData); }
      if (v.MarkerData != null) { w.WritePropertyName("errBarType"); WriteVisibleValue(w, v.MarkerData); }
      if (v.LineData != null) { w.WritePropertyName("errValType"); WriteEnabledValue(w, v.LineData); }
      if (v.ValueFormat != null) { w.WritePropertyName("noEndCap"); WriteValAttribute(w, v.ValueFormat); }
      if (v.MinRange != null) { w.WritePropertyName("plus"); WriteNumericSource(w, v.MinRange); }
      if (v.MaxRange != null) { w.WritePropertyName("minus"); WriteNumericSource(w, v.MaxRange); }
      if (v.FillData != null) { w.WritePropertyName("val"); WriteLayoutCoordinate(w, v.FillData); }
      if (v.FontFormat != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.FontFormat); }
      if (v.LayoutData != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.LayoutData); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Series body shared by the series writers: dPt, dLbls, trendline, errBars, cat, val, extLst.
    /// Each key is optional.
    /// </summary>
    private static void WriteChartSeriesElements(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartGroupData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.SeriesItems != null) { w.WritePropertyName("dPt"); WriteSurfaceSeriesItemList(w, v.SeriesItems); }
      if (v.SeriesStyle != null) { w.WritePropertyName("dLbls"); WriteDataLabels(w, v.SeriesStyle); }
      if (v.PointItems != null) { w.WritePropertyName("trendline"); WriteRadarSeriesItemList(w, v.PointItems); }
      // The errBars key is written by WriteChartLayout, not WriteErrorBars, so its body follows
      // that writer.
      if (v.Options != null) { w.WritePropertyName("errBars"); WriteChartLayout(w, v.Options); }
      if (v.ColorScheme != null) { w.WritePropertyName("cat"); WriteCategorySource(w, v.ColorScheme); }
      if (v.ValueRange != null) { w.WritePropertyName("val"); WriteNumericSource(w, v.ValueRange); }
      if (v.ChartLayout != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.ChartLayout); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Series header keys: idx, order, tx, spPr. idx and order are separate values that both use
    /// WritePointCount.
    /// </summary>
    private static void WriteSeriesHeader(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAxisData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.PrimaryAxis != null) { w.WritePropertyName("idx"); WritePointCount(w, v.PrimaryAxis); }
      if (v.SecondaryAxis != null) { w.WritePropertyName("order"); WritePointCount(w, v.SecondaryAxis); }
      if (v.AxisStyle != null) { w.WritePropertyName("tx"); WriteSeriesText(w, v.AxisStyle); }
      if (v.TextFormat != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.TextFormat); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Series body keys first, then header keys. The result is one flat object with no nesting
    /// between the two parts.
    /// </summary>
    private static void WriteSeriesWithHeader(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.SeriesItems != null) { w.WritePropertyName("dPt"); WriteSurfaceSeriesItemList(w, v.SeriesItems); }
      if (v.SeriesStyle != null) { w.WritePropertyName("dLbls"); WriteDataLabels(w, v.SeriesStyle); }
      if (v.PointItems != null) { w.WritePropertyName("trendline"); WriteRadarSeriesItemList(w, v.PointItems); }
      if (v.Options != null) { w.WritePropertyName("errBars"); WriteChartLayout(w, v.Options); }
      if (v.ColorScheme != null) { w.WritePropertyName("cat"); WriteCategorySource(w, v.ColorScheme); }
      if (v.ValueRange != null) { w.WritePropertyName("val"); WriteNumericSource(w, v.ValueRange); }
      if (v.ChartLayout != null) { w.WritePropertyName("extLst"); WriteExtensionList(w, v.ChartLayout); }
      if (v.PrimaryAxis != null) { w.WritePropertyName("idx"); WritePointCount(w, v.PrimaryAxis); }
      if (v.SecondaryAxis != null) { w.WritePropertyName("order"); WritePointCount(w, v.SecondaryAxis); }
      if (v.AxisStyle != null) { w.WritePropertyName("tx"); WriteSeriesText(w, v.AxisStyle); }
      if (v.TextFormat != null) { w.WritePropertyName("spPr"); WriteShapeProperties(w, v.TextFormat); }
      w.WriteEndObject();
    }

    /// <summary>
    /// Chart group: grouping, varyColors, the ser list, dLbls and dropLines. An empty or missing
    /// series list is passed to WriteDataLabelItemList or left out; it is never replaced here.
    /// </summary>
    private static void WriteChartGroup(Newtonsoft.Json.JsonWriter w, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLinkData v)
    {
      if (v == null) { w.WriteNull(); return; };
      w.WriteStartObject();
      if (v.ChartName != null) { w.WritePropertyName("grouping"); WriteGrouping(w, v.ChartName); }
      if (v.LinkFormat != null) { w.WritePropertyName("varyColors"); WriteValAttribute(w, v.LinkFormat); }
      if (v.LinkedItems != null) { w.WritePropertyName("ser"); WriteDataLabelItemList(w, v.LinkedItems); }
      if (v.LinkStyle != null) { w.WritePropertyName("dLbls"); WriteDataLabels(w, v.LinkStyle); }
      if (v.LinkTrend != null) { w.WritePropertyName("dropLines"); WriteLeaderLines(w, v.LinkTrend); }
      w.WriteEndObject();
    }
  }
}
