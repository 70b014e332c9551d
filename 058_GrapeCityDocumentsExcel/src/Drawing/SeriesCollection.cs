/*
 * Holds the chart wrappers that adapt model objects to the public chart interfaces: the series
 * collection, trendlines and their label, error bars and chart shapes. Each wrapper stores its
 * model as owner, reads it through a typed Core property, and obtains wrappers for related models
 * through GetOrCreateExtension. Series are filled from worksheet ranges by turning each area into
 * a CellRange4 and handing the list to the model; charts with a linked table ignore these calls.
 * The trendline label backs only text, direction, font, number format and format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
  internal class SeriesCollection : ExtensionFactory, ISeriesCollection
  {
    private ChartSeriesCollection Core
    {
      get => owner as ChartSeriesCollection;
      set => owner = value;
    }

    /// <summary>
    /// The owning chart is the wrapper for the series model's Extension.
    /// </summary>
    public IChart Parent => GetOrCreateExtension<ChartImpl>(Core.Extension);

    public int Count
    {
      get
      {
        // Histogram charts always report one series and Pareto charts two, whatever the model
        // holds; other chart types report the model's count.
        if (Parent.ChartType == ChartType.Histogram) return 1;
        else if (Parent.ChartType == ChartType.Pareto) return 2;

        return Core.Count;
      }
    }

    /// <summary>
    /// Passes null for the orientation, both label flags and the last argument.
    /// </summary>
    public void Add(IRange source)
    {
      // When the chart's model has a LinkedTable, the call returns without changing any series.
      if (Core.Extension.LinkedTable != null) return;
      // Each area of a multi-area source becomes one CellRange4 of (row, column, row count, column
      // count). All areas are resolved against the source worksheet's name only.
      var areas = new List<CellRange4>();
      foreach (var srca in source.Areas)
      {
        // Example: an area starting at row 2, column 1 that spans 3 rows and 2 columns becomes
        // CellRange4(2, 1, 3, 2).
        areas.Add(new CellRange4(srca.Row, srca.Column, srca.Rows.Count, srca.Columns.Count));
      }
      Core.FillSeriesFromSheet(source.Worksheet.Name, areas, null, null, null, null);
    }

    /// <summary>
    /// Like the one-argument Add, but passes the caller's RowCol to the model.
    /// </summary>
    public void Add(IRange source, RowCol rowCol)
    {
      if (Core.Extension.LinkedTable != null) return;
      var areas = new List<CellRange4>();
      foreach (var srca in source.Areas)
      {
        areas.Add(new CellRange4(srca.Row, srca.Column, srca.Rows.Count, srca.Columns.Count));
      }
      Core.FillSeriesFromSheet(source.Worksheet.Name, areas, rowCol, null, null, null);
    }

    /// <summary>
    /// Also passes the seriesLabels and categoryLabels flags; only the last model argument stays
    /// null.
    /// </summary>
    public void Add(IRange source, RowCol rowCol, bool seriesLabels, bool categoryLabels)
    {
      if (Core.Extension.LinkedTable != null) return;
      var areas = new List<CellRange4>();
      foreach (var srca in source.Areas)
      {
        areas.Add(new CellRange4(srca.Row, srca.Column, srca.Rows.Count, srca.Columns.Count));
      }
      Core.FillSeriesFromSheet(source.Worksheet.Name, areas, rowCol, seriesLabels, categoryLabels, null);
    }

    /// <summary>
    /// Unlike Add, hands the areas to FillSeriesRanges, which takes no category-label flag; a
    /// linked table again makes it a no-op.
    /// </summary>
    public void Extend(IRange source, RowCol rowCol, bool seriesLabels)
    {
      if (Core.Extension.LinkedTable != null) return;
      var areas = new List<CellRange4>();
      foreach (var srca in source.Areas)
      {
        areas.Add(new CellRange4(srca.Row, srca.Column, srca.Rows.Count, srca.Columns.Count));
      }
      Core.FillSeriesRanges(source.Worksheet.Name, areas, rowCol, seriesLabels);
    }

    /// <summary>
    /// Both indexers wrap the model's series, found by position or by name, as Series.
    /// </summary>
    public ISeries this[int index] => GetOrCreateExtension<Series>(Core[index]);
    public ISeries this[string name] => GetOrCreateExtension<Series>(Core[name]);
    public ISeries NewSeries()
    {
      return GetOrCreateExtension<Series>(Core.AddSeries());
    }

    public IEnumerator<ISeries> GetEnumerator()
    {
      // The using block disposes the model enumerator even when a caller stops early, since
      // leaving a foreach disposes this iterator.
      using (var seriesEnumerator = Core.GetSeriesEnumerator())
      {
        while (seriesEnumerator.MoveNext())
        {
          yield return GetOrCreateExtension<Series>(seriesEnumerator.Current);
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    /// <summary>
    /// Forwards the areas to the model's RefreshSeries without the linked-table check that the
    /// public Add methods make.
    /// </summary>
    internal void ApplyAreas(List<CellRange4> areas)
    {
      Core.RefreshSeries(areas);
    }

    /// <summary>
    /// Forwards the areas and a cell format to the model's UpdateFirstSeriesData, also without a
    /// linked-table check.
    /// </summary>
    internal void ApplyAreasWithBuffer(IEnumerable<CellRange4> areas, CellFormat3 format)
    {
      Core.UpdateFirstSeriesData(areas, format);
    }
  }


  /// <summary>
  /// Public data label of a trendline, backed by a TrendlineLabel model; members the label does not
  /// back throw NotSupportedException.
  /// </summary>
  internal class DataLabel3 : DataLabelsBase, IDataLabel
  {
    private WorkbookContext3 context;

    public WorkbookContext3 Model3
    {
      get
      {
        // With no context assigned, the culture default from CultureProviders is used, so reading
        // Text works before Model3 is set.
        if (context == null) return CultureProviders.Default;
        return context;
      }
      set
      {
        context = value;
        UpdateModel();
      }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void UpdateModel()
    {
    }

    /// <summary>
    /// Recalculating clears the model's text frame through ResetTextFrame.
    /// </summary>
    public override void Recalculate()
    {
      Core.ResetTextFrame();
    }

    /// <summary>
    /// A trendline label's model is a LabelBox (TrendlineLabel.CreateModel), not a shape model, so
    /// like the other members the label does not back, this throws.
    /// </summary>
    public override OOModels.ShapeBase GetOOModel()
    {
      throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    internal TrendlineLabel Core
    {
      get => owner as TrendlineLabel;
      set => owner = value;
    }

    public override bool AutoText
    {
      get
      {
        return Core.AutoText;
      }
      set
      {
        Core.AutoText = value;
      }
    }

    public object Parent
    {
      get
      {
        // The label's parent is the wrapper of its own trendline, not the series.
        return GetOrCreateExtension<Trendline2>(Core.Trendline);
      }
    }

    public string Text
    {
      get
      {
        // Text is read through the model's HasFlag with the context from Model3; setting it goes
        // to SetText.
        return Core.HasFlag(Model3);
      }
      set
      {
        Core.SetText(value);
      }
    }

    public int Orientation
    {
      get
      {
        // Vertical directions map to fixed angles: Rotate90 reads 90 and Rotate270 reads -90;
        // otherwise the stored rotation is returned.
        if (Core.Direction == TextDirection.Rotate90) return 90;
        else if (Core.Direction == TextDirection.Rotate270) return -90;
        return Core.Rotation;
      }
      set
      {
        // Rotation is stored only while the direction is horizontal; otherwise the value is
        // dropped without error. Example: on a horizontal label, Orientation = 90 stores rotation
        // 90, and Direction then reads Rotate90.
        if (Core.Direction == TextDirection.Horizontal)
        {
          Core.Rotation = value;
        }
      }
    }

    public TextDirection Direction
    {
      get
      {
        // A horizontal label rotated by exactly 90 or -90 is reported as Rotate90 or Rotate270;
        // any other angle keeps Horizontal.
        if (Core.Direction == TextDirection.Horizontal)
        {
          if (Core.Rotation == 90) return TextDirection.Rotate90;
          else if (Core.Rotation == -90) return TextDirection.Rotate270;
        }
        return Core.Direction;
      }
      set
      {
        Core.Direction = value;
      }
    }

    /// <summary>
    /// Font comes from the model's Font and Format from its Format5; NumberFormat is passed through
    /// both ways.
    /// </summary>
    public override IFontFormat Font
    {
      get { return Core.Font; }
    }

    public override IChartFormat Format => Core.Format5;

    public override string NumberFormat
    {
      get
      {
        return Core.NumberFormat;
      }
      set
      {
        Core.NumberFormat = value;
      }
    }

    /// <summary>
    /// NumberFormatLinked, TextFrame, Position, Separator and the Show flags are not backed by a
    /// trendline label, so both get and set throw.
    /// </summary>
    public override bool NumberFormatLinked
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public ITextFrame TextFrame
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override DataLabelPosition Position
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override string Separator
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowBubbleSize
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowCategoryName
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowLegendKey
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowPercentage
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowSeriesName
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public override bool ShowValue
    {
      get => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
      set => throw new NotSupportedException(Excel.Resources.TrendlineMessages.TrendLineDataLabelNotSupported);
    }

    public void Delete()
    {
      Core.Delete();
    }
  }


  /// <summary>
  /// Public trendline wrapper over a Trendline model; most members read and write the model
  /// directly.
  /// </summary>
  internal class Trendline2 : ExtensionFactory, ITrendline
  {
    private Trendline Core
    {
      get => owner as Trendline;
      set => owner = value;
    }

    public int Index => Core.Index;

    public double Backward
    {
      get => Core.Backward;
      set => Core.Backward = value;
    }

    public bool DisplayEquation
    {
      get => Core.DisplayEquation;
      set => Core.DisplayEquation = value;
    }

    public bool DisplayRSquared
    {
      get => Core.DisplayRSquared;
      set => Core.DisplayRSquared = value;
    }

    public IChartFormat Format => Core.Format4;

    public double Forward
    {
      get => Core.Forward;
      set => Core.Forward = value;
    }

    public double Intercept
    {
      get => Core.Intercept;
      set => Core.Intercept = value;
    }

    public int Order
    {
      get => Core.Order;
      set
      {
        // Order must be 2 through 6 inclusive: 2 and 6 pass, while 1 or 7 throws
        // ArgumentOutOfRangeException and leaves the model unchanged.
        if (value < 2 || value > 6)
        {
          throw new ArgumentOutOfRangeException(Excel.Resources.TrendlineMessages.TrendlineOrderOutOfRange);
        }

        Core.Order = value;
      }
    }

    /// <summary>
    /// Parent is the Series wrapper of the model's Owner.
    /// </summary>
    public ISeries Parent => GetOrCreateExtension<Series>(Core.Owner);

    public string Name
    {
      get => Core.Name;
      set => Core.Name = value;
    }

    public int Period
    {
      get => Core.Period;
      set => Core.Period = value;
    }

    public TrendlineType Type
    {
      get => Core.Type;
      set => Core.Type = value;
    }

    /// <summary>
    /// The label is wrapped as DataLabel3 from the model's Label.
    /// </summary>
    public IDataLabel DataLabel => GetOrCreateExtension<DataLabel3>(Core.Label);

    public bool NameIsAuto
    {
      get => Core.NameIsAuto;
      set => Core.NameIsAuto = value;
    }

    /// <summary>
    /// Clearing formats maps to the model's RefreshFormat.
    /// </summary>
    public void ClearFormats()
    {
      Core.RefreshFormat();
    }

    public void Delete()
    {
      Core.Delete();
    }
  }

  /// <summary>
  /// Wraps a TrendlineCollection; Add creates a model trendline and returns its wrapper, and
  /// enumeration wraps each model item as Trendline2.
  /// </summary>
  internal class Trendlines : ExtensionFactory, ITrendlines
  {
    private TrendlineCollection Core
    {
      get => owner as TrendlineCollection;
      set => owner = value;
    }

    public int Count => Core.Count;

    public ISeries Parent => GetOrCreateExtension<Series>(Core.Owner);

    public ITrendline Add()
    {
      return GetOrCreateExtension<Trendline2>(Core.Add());
    }

    public IEnumerator<ITrendline> GetEnumerator()
    {
      // Disposed in a using block, as in the series enumerator, so an early exit from a foreach
      // releases the model enumerator.
      using (var trendlineEnumerator = Core.GetEnumerator())
      {
        while (trendlineEnumerator.MoveNext())
        {
          yield return GetOrCreateExtension<Trendline2>(trendlineEnumerator.Current);
        }
      }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    public ITrendline this[int index] => GetOrCreateExtension<Trendline2>(Core[index]);
  }

  /// <summary>
  /// Public error bar over an ErrorBarModel; Direction is read-only, Type maps to the model's
  /// Include and ValueType to its ErrorType.
  /// </summary>
  internal class ErrorBar : ExtensionFactory, IErrorBar
  {
    private ErrorBarModel Core => owner as ErrorBarModel;

    public IChartFormat Format => Core.Format6;

    /// <summary>
    /// The parent series wraps the model's Context.
    /// </summary>
    public ISeries Parent => GetOrCreateExtension<Series>(Core.Context);

    public void ClearFormats()
    {
      Core.ResetFormat();
    }

    public void Delete()
    {
      Core.Delete();
    }

    public ErrorBarDirection Direction => Core.Direction;

    public ErrorBarInclude Type
    {
      get => Core.Include;
      set => Core.Include = value;
    }

    public ErrorBarType ValueType
    {
      get => Core.ErrorType;
      set => Core.ErrorType = value;
    }

    public double Amount
    {
      get => Core.Amount;
      set => Core.Amount = value;
    }

    /// <summary>
    /// Plus and Minus read and write the model's PlusFormula and MinusFormula strings.
    /// </summary>
    public string Plus
    {
      get => Core.PlusFormula;
      set => Core.PlusFormula = value;
    }

    public string Minus
    {
      get => Core.MinusFormula;
      set => Core.MinusFormula = value;
    }

    public EndStyleCap EndStyle
    {
      get => Core.EndStyle;
      set => Core.EndStyle = value;
    }
  }


  /// <summary>
  /// Wraps a ChartShape model as a shape of kind Chart; unlike the other shape wrappers here, its
  /// type comes from the model rather than a fixed value.
  /// </summary>
  internal class ChartShape2 : ShapeBase2
  {
    internal ChartShape Core
    {
      get => owner as ChartShape;
      set => owner = value;
    }

    public override IChart Chart => GetOrCreateExtension<ChartImpl>(Core.Extension);

    public override bool HasChart => Core.HasChart;

    /// <summary>
    /// Fill, line and picture format are returned from the chart shape model directly rather than
    /// through a wrapper.
    /// </summary>
    public override IFillFormat Fill => Core.Fill;
    public override ILineFormat Line => Core.Line;

    public override IPictureFormat PictureFormat => Core.PictureFormat;

    public override ShapeType Type => Core.Type;
    public override IShape Duplicate()
    {
      return GetOrCreateExtension<ChartShape2>(Core.Duplicate());
    }

    public override ShapeKind Kind => ShapeKind.Chart;
  }
}
