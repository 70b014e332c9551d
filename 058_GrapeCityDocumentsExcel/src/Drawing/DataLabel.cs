/*
 * Maps one point's data label to and from its GroupShape model and builds the label's displayed
 * text. Each label inherits from the series-wide SeriesDataLabels and, through its format and
 * font, from the chart-wide data labels. Apply reads the point index, the text and whether the
 * text comes from a cell range. Create writes either a bare marker for a deleted label or the full
 * model, moving an identity series' settings into Legend and choosing between range, automatic or
 * custom text. GetText returns the fixed text, or the enabled parts joined with Separator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Excel.Drawing.OOModels;


namespace GrapeCity.Documents.Excel.Drawing
{
   
   // data label of a single series point
  internal class DataLabel : DataLabelBase, IConverter<OOModels.GroupShape>
  {
    /// <summary>
    /// Index of the point within chartSource; it also indexes DataPoints and the category, value,
    /// bubble size and percentage lookups.
    /// </summary>
    int pointIndex;
    readonly NumberFormatFactory numberFormatter = new NumberFormatFactory();

    public DataLabel(ChartSeries series, int index):base(series, series.DataLabels)
    {
      pointIndex = index;
      // The font chains to the chart-wide data labels font, and the direction is copied from the
      // series labels, so a new label starts out matching its parent.
      labelData = new ShapeTextFrame(ChartTypeInfo.Owner, chartSource.DataLabels.Font as FontFormat, null);
      labelData.Direction = ParentLabels.Direction;
    }

    protected override ShapeFormat CreateFormat()
    {
      return new ShapeFormat(
        ChartTypeInfo,
        chartSource.DataLabels.ChartFormat as ShapeFormat,
        null, null, null
        );
    }

    public override void ResetModel()
    {
      // A fresh text frame replaces the old one. The old font's Parent is cleared first, detaching
      // it from the chart-wide font.
      ShapeTextFrame frame = new ShapeTextFrame(chartSource.ChartGroup.Extension.Owner, chartSource.DataLabels.Font as FontFormat, null);
      if (labelData != null)
      {
        ((FontFormat)labelData.TextBody.TextFormat.Font).Parent = null;
      }
      labelData = frame;
    }

    /// <summary>
    /// Per-point format, taken from the series' DataPoints at this label's point index.
    /// </summary>
    public DataPointFormat Extension { get => chartSource.DataPoints[pointIndex]; }

    public override bool AutoText
    {
      get => base.AutoText;
      set
      {        
        if (base.AutoText != value)
        {
          base.AutoText = value;
        }
      }
    }

    /// <summary>
    /// Reading NumberFormat always resolves through GetNumberFormat, so it falls back to the linked
    /// cell or the parent format. Writing stores the value through the base.
    /// </summary>
    public override string NumberFormat { get => GetNumberFormat(); set => base.NumberFormat = value; }

    public override bool NumberFormatLinked
    {
      get => base.NumberFormatLinked;
      set {
        // Unlinking captures the currently resolved format while the link is still in effect,
        // before the base flag changes. That way the cell-derived format is kept in
        // numberFormatText and marked dirty.
        if (!value) {
          numberFormatText = GetNumberFormat();
          Dirty(DataLabelProperty.NumberFormat);
        }
        base.NumberFormatLinked = value; 
      }
    }

    /// <summary>
    /// Sets fixed text and turns automatic text off, marking both Text and AutoText dirty.
    /// </summary>
    public void HasFlag(string value)
    {
      LabelFormat.Text = value;
      Dirty(DataLabelProperty.Text);
      autoTextFlag = false;
      Dirty(DataLabelProperty.AutoText);
    }

    public ITextFrame HasFormat { get => labelData; }

    /// <summary>
    /// Deleting only marks the label customized; Create then writes just the point index and a true
    /// Geometry flag.
    /// </summary>
    public override void Delete()
    {
      isCustomized = true;
    }

    protected override LinesFormatBase CreateFormat2()
    {
      return new DataLabelLines(this);
    }

    public override bool Validate(bool components = false)
    {
      // A text angle or direction that differs from the series labels counts as a change on its
      // own, before the base checks run.
      if (base.TextAngle != ParentLabels.TextAngle || base.Direction != ParentLabels.Direction) return true;
      return base.Validate(components);
    }

    /// <summary>
    /// True only when isCustomized is set and true. Setting it to false also turns ShowValue and
    /// ShowLeaderLines back on.
    /// </summary>
    public bool Format
    {
      get => isCustomized.HasValue && isCustomized.Value;
      set { 
          isCustomized = value;
          if (!value)
          {
              ShowValue = true;
              ShowLeaderLines = true;
          }
      }
    }

    private SeriesDataLabels ParentLabels { get => parentLabel as SeriesDataLabels; }

    /// <summary>
    /// When TryAdd returns false, the format comes from one of two places. If the label is linked
    /// and the series has value references, it is the format code of the cell that holds this
    /// point. Otherwise it is the series labels' format. A null or empty result becomes General,
    /// for example when a linked point's cell is not found and numberFormatText is empty.
    /// </summary>
    private string GetNumberFormat()
    {
      string nf = numberFormatText;
      if (!TryAdd(DataLabelProperty.NumberFormat, false))
      {
        if (NumberFormatLinked && chartSource.ValueReferences != null && chartSource.ValueReferences.Count > 0)
        {
          DrawingContext sheet;
          int row, column;
          chartSource.FindCellByIndex(chartSource.ValueReferences, pointIndex, out sheet, out row, out column);
          if (sheet != null && row != -1 && column != -1)
          {
            CellFormat3 cell = sheet.GetCellFormat(row, column);
            if (cell != null)
              nf = cell.FormatCode;
          }
        }
        else if (parentLabel != null)
          nf = parentLabel.NumberFormat;
      }

      if (!String.IsNullOrEmpty(nf))
        return nf;

      return "General";
    }

    public string GetText(WorkbookContext3 context)
    {
      if (AutoText)
      {
        return GetAutoText(context);
      }
      return LabelFormat.Text;
    }

    /// <summary>
    /// Parts are appended in a fixed order: range text, series name, category, value, bubble size,
    /// percentage. For example, with only category "Q1" and value 42 shown and Separator ", ", the
    /// result is "Q1, " followed by 42 formatted with NumberFormat.
    /// </summary>
    private string GetAutoText(WorkbookContext3 context)
    {
      StringBuilder sb = new StringBuilder();
      bool segmentSet = false;
      if (ShowDataLabelsRange)
      {
        sb.Append(chartSource.GetDataLabelText(pointIndex));
        segmentSet = true;
      }
      if (ShowSeriesName)
      {
        var seriesName = chartSource.SeriesName;
        sb.Append(seriesName != null ? seriesName : "");
        segmentSet = true;
      }
      if (ShowCategoryName)
      {
        if (segmentSet)
          sb.Append(Separator);
        sb.Append(chartSource.GetCategoryText(pointIndex));
        segmentSet = true;
      }
      if (ShowValue)
      {
        if (segmentSet)
          sb.Append(Separator);
        sb.Append(chartSource.GetFormattedValue(pointIndex, NumberFormat));
        segmentSet = true;
      }
      // Bubble size is added only for bubble chart types and percentage only for circular ones,
      // even when their flags are on.
      if (ShowBubbleSize && ChartTypeHelper.IsBubbleType(chartSource.ChartType))
      {
        if (segmentSet)
          sb.Append(Separator);
        sb.Append(chartSource.BubbleSizes[pointIndex].ToString());
        segmentSet = true;
      }
      if (ShowPercentage && ChartTypeHelper.IsCircularType(chartSource.ChartType))
      {
        if (segmentSet)
          sb.Append(Separator);
        sb.Append(GetValueAsString(context));        
        segmentSet = true;
      }
      return sb.ToString();
    }

    /// <summary>
    /// The percentage of total uses the resolved number format, with General replaced by 0%. For
    /// example, a point holding 0.25 of the total shows as 25%.
    /// </summary>
    private string GetValueAsString(WorkbookContext3 context)
    {
      string numFormat = GetNumberFormat();
      IFormatter nf = numberFormatter.CreateFormatter(numFormat == "General" ? "0%": numFormat, context.Culture, false);
      double val = chartSource.GetPercentOfTotal(pointIndex);
      return nf.FormatText(val);
    }

    public void Apply(OOModels.GroupShape m, WorkbookContext3 context)
    {
      // The base applies the shared settings first; the point index then comes from
      // Paragraph.Index.
      base.Apply(m, context);

      pointIndex = (int)m.Paragraph.Index;
      if (m.Position != null) {
        // Position.Font is filled from Outline only while LabelFormat.Apply runs, then restored,
        // so the incoming model is left as it was.
        ShapeContainer s = m.Position.Font;
        if (m.Position.Font == null && m.Outline != null) {
          m.Position.Font = m.Outline;
        }
        LabelFormat.Apply(m.Position, context);
        bool rangeText = false;
        // A series flagged by Format marks text that comes from a cell range. In that case
        // automatic text is kept and the AutoText override is removed. Otherwise the text is
        // treated as custom, and both AutoText and Text are marked dirty.
        if (m.GlowPart != null && m.GlowPart.Series != null) {
          foreach (OOModels.Series series in m.GlowPart.Series) {
            if (series.Format != null && series.Format.Value) {
              rangeText = true;
              break;
            }
          }
        }
        if (rangeText) {
          autoTextFlag = true;
          Remove(DataLabelProperty.AutoText);
        }
        else {
          autoTextFlag = false;
          Dirty(DataLabelProperty.AutoText);
          Dirty(DataLabelProperty.Text);
        }
        m.Position.Font = s;
        return;
      }
      // With no Position but with an Outline, the outline text is wrapped in a GroupedExtension
      // and applied as automatic text.
      if (m.Outline != null) {
        GroupedExtension extension = new GroupedExtension();
        extension.Font = m.Outline;
        LabelFormat.Apply(extension, context);
        autoTextFlag = true;
        Remove(DataLabelProperty.AutoText);
      }
    }

    public OOModels.GroupShape Create(WorkbookContext3 context, bool all = true)
    {
      // A deleted label is written as only its index and a true Geometry flag; all other settings
      // are skipped.
      if (Format) return new OOModels.GroupShape()
      {        
        Paragraph = (UIntValue)pointIndex,
        Geometry = (BoolFlag)true
      };
      OOModels.GroupShape model = (OOModels.GroupShape)base.Create(context, all);
      model.Paragraph = (UIntValue)pointIndex;
      // The first series that has an Identity moves its Format and Body into Legend. Wall, Floor,
      // Ribbon and Shadow are merged one by one when Legend.Body already exists. GlowPart is then
      // dropped whether or not such a series was found.
      if (model.GlowPart != null && model.GlowPart.Series != null && model.GlowPart.Series.Count > 0)
      {
        OOModels.Series identitySeries = null;
        foreach (OOModels.Series series in model.GlowPart.Series)
        {
          if (series.Identity != null)
          {
            identitySeries = series;
            break;
          }
        }
        if (identitySeries != null)
        {
          model.GlowPart.Series.Remove(identitySeries);
          if (identitySeries.Identity != null)
          {
            if (identitySeries.Identity.Format != null)
            {
              model.Legend.Format = identitySeries.Identity.Format;
            }
            if (identitySeries.Identity.Body != null)
            {
              if (model.Legend == null)
              {
                model.Legend = new LegendOptions();
              }
              if (model.Legend.Body == null)
              {
                model.Legend.Body = identitySeries.Identity.Body;
              }
              else
              {
                if (identitySeries.Identity.Body.Wall != null)
                  model.Legend.Body.Wall = identitySeries.Identity.Body.Wall;
                if (identitySeries.Identity.Body.Floor != null)
                  model.Legend.Body.Floor = identitySeries.Identity.Body.Floor;
                if (identitySeries.Identity.Body.Ribbon != null)
                  model.Legend.Body.Ribbon = identitySeries.Identity.Body.Ribbon;
                if (identitySeries.Identity.Body.Shadow != null)
                  model.Legend.Body.Shadow = identitySeries.Identity.Body.Shadow;
              }
            }
          }
        }
        model.GlowPart = null;
      }
      // Here the series labels show range text and their format has a cell range reference or data
      // reference. The label then writes its full text extension plus a single flagged series, and
      // returns early without the AutoText handling below.
      if (ParentLabels != null && ParentLabels.ShowDataLabelsRange)
      {
        if (ParentLabels.LabelFormat.CellRangeRef.HasValue || ParentLabels.LabelFormat.DataRef != null)
        {
          GroupedExtension extension = LabelFormat.Create(context, all);
          model.Position = extension;
          model.Outline = null;
          model.GlowPart = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection();
          OOModels.Series rangeSeries = new OOModels.Series();
          rangeSeries.Name = "{CE6537A1-D6FC-4f65-9D91-7224C49458BB}";
          rangeSeries.Points = new ReferenceList();
          rangeSeries.Format = (BoolFlag)true;
          model.GlowPart.Series.Add(rangeSeries);
          return model;
        }
      }
      // Automatic text keeps only the text's Font, in Outline. Custom text with a cell range
      // reference puts Group into Position and Font into Outline. Other custom text goes entirely
      // into Position.
      if (AutoText)
      {
        model.Outline = LabelFormat.Create(context, all).Font;
        model.Position = null;
      }
      else
      {
        GroupedExtension extension = LabelFormat.Create(context, all);
        if (LabelFormat.CellRangeRef.HasValue)
        {
          model.Position = new GroupedExtension();
          model.Position.Group = extension.Group;
          model.Outline = extension.Font;
        }
        else
        {
          model.Position = extension;
          model.Outline = null;
        }
      }
      return model;
    }

    public override OOModels.ShapeBase CreateModel()
    {
      return new OOModels.GroupShape() { Legend = new LegendOptions() };
    }
  }
  
}
