/*
 * Exposes chart, axis, title, conditional-format, page-break and hyperlink objects as thin
 * wrappers over implementation objects. Each wrapper holds one implementation reference and
 * forwards property reads and writes to it without caching. Child objects such as borders, fonts,
 * interiors, titles and axes are built as new wrappers on every access, so two reads give distinct
 * wrapper instances over the same underlying object. The integer indexers here take 1-based
 * positions and subtract one before reaching the 0-based implementation lists, and each enumerator
 * wraps an inner enumerator and converts its Current into the matching wrapper. Titles and
 * gridlines keep a back reference to their owner because their Delete works by clearing a Has flag
 * on that owner.
 */
namespace GrapeCity.SharpCells {
  /// <summary>
  /// Enumerable view over a chart's implementation axes collection; nothing is stored besides the
  /// implementation reference, so Count and lookups always reflect the current chart.
  /// </summary>
  class Axes : System.Collections.IEnumerable {
    private GrapeCity.SharpCells.Implementation.Charts.Axes impl;
    internal Axes(GrapeCity.SharpCells.Implementation.Charts.Axes impl) {
      this.impl = impl;
    }

    public long Count
    {
      get { return impl.Count; }            
    }

    /// <summary>
    /// Looks an axis up by both type and group and wraps the result in a new Axis on each call, so
    /// comparing two reads by reference gives false even for the same axis.
    /// </summary>
    public Axis this[AxisType type, AxisGroup axisGroup] {
      get { return new Axis(this.impl[type, axisGroup]); }
    }

    public Axis this[AxisType type] {
      get { return new Axis(impl[type]); }
    }

    /// <summary>
    /// Hands out a wrapping enumerator, so foreach over this collection yields Axis wrappers rather
    /// than implementation axes.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator() {
      return new AxisEnumerator(impl.GetEnumerator());
    }

    /// <summary>
    /// Forwards MoveNext and Reset unchanged and converts only when Current is read, so a new
    /// wrapper is built on each read of Current.
    /// </summary>
    class AxisEnumerator : System.Collections.IEnumerator {
      System.Collections.IEnumerator enumerator;

      public AxisEnumerator(System.Collections.IEnumerator enumerator) {
        this.enumerator = enumerator;
      }

      #region IEnumerator Members

      public void Reset() {
        enumerator.Reset();
      }

      public object Current
      {
        get
        {
          // Uses an "as" conversion, so an element that is not an implementation Axis becomes a
          // wrapper around null instead of raising a cast exception here.
          return new Axis(this.enumerator.Current as GrapeCity.SharpCells.Implementation.Charts.Axis);
        }
      }

      public bool MoveNext() {
        return enumerator.MoveNext();
      }

      #endregion
    }
  }

  /// <summary>
  /// Wraps one implementation axis; setters write straight through, so a change is visible at once
  /// to every other wrapper over the same axis.
  /// </summary>
  class Axis {
    GrapeCity.SharpCells.Implementation.Charts.Axis impl;

    internal Axis(GrapeCity.SharpCells.Implementation.Charts.Axis impl) {
      this.impl = impl;
    }

    public bool AxisBetweenCategories
    {
      get { return impl.AxisBetweenCategories; }
      set { impl.AxisBetweenCategories = value; }
    }

    public AxisGroup AxisGroup
    {
      get { return impl.AxisGroup; }
    }

    /// <summary>
    /// Passes this axis as the owner so that AxisTitle.Delete can clear HasTitle on it.
    /// </summary>
    public AxisTitle AxisTitle
    {
      get { return new AxisTitle(impl.AxisTitle, this); }
    }

    public bool BaseUnitIsAuto
    {
      get { return impl.BaseUnitIsAuto; }
      set { impl.BaseUnitIsAuto = value; }
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    /// <summary>
    /// Category names are not kept on the axis itself: both accessors go through a Chart wrapper
    /// over the axis's chart and use the X values of its first series. SeriesCollection(1) is
    /// 1-based and reaches implementation index 0, so setting this on any axis of a chart changes
    /// that first series.
    /// </summary>
    public object CategoryNames
    {
      get
      { 
        return new Chart(impl.Chart).SeriesCollection(1).XValues;
      }

      set
      {
        new Chart(impl.Chart).SeriesCollection(1).XValues = value;
      }
    }

    public CategoryType CategoryType
    {
      get { return impl.CategoryType; }
      set { impl.CategoryType = value; }
    }

    public AxisCrosses Crosses
    {
      get { return impl.Crosses; }
      set { impl.Crosses = value; }
    }

    public double CrossesAt
    {
      get { return impl.CrossesAt; }
      set { impl.CrossesAt = value; }
    }

    public bool HasMajorGridlines
    {
      get { return impl.HasMajorGridlines; }
      set { impl.HasMajorGridlines = value; }
    }

    /// <summary>
    /// This is the name Gridlines.Delete sets for minor gridlines; it reads and writes the
    /// implementation's HasMinorGridlines.
    /// </summary>
    public bool HasMinorGridLines
    {
      get { return impl.HasMinorGridlines; }
      set { impl.HasMinorGridlines = value; }
    }

    public bool HasTitle
    {
      get { return impl.HasTitle; }
      set { impl.HasTitle = value; }
    }

    public Gridlines MajorGridlines
    {
      // The true flag marks these as major gridlines, which tells Gridlines.Delete to clear
      // HasMajorGridlines on this axis.
      get { return new Gridlines(impl.MajorGridlines, this, true); }
    }

    public TickMark MajorTickMark
    {
      get { return impl.MajorTickMark; }
      set { impl.MajorTickMark = value; }
    }

    public double MajorUnit
    {
      get { return impl.MajorUnit; }
      set { impl.MajorUnit = value; }
    }

    public bool MajorUnitIsAuto
    {
      get { return impl.MajorUnitIsAuto; }
      set { impl.MajorUnitIsAuto = value; }
    }

    public double MaximumScale
    {
      get { return impl.MaximumScale; }
      set { impl.MaximumScale = value; }
    }

    public bool MaximumScaleIsAuto
    {
      get { return impl.MaximumScaleIsAuto; }
      set { impl.MaximumScaleIsAuto = value; }
    }

    public double MinimumScale
    {
      get { return impl.MinimumScale; }
      set { impl.MinimumScale = value; }
    }

    public bool MinimumScaleIsAuto
    {
      get { return impl.MinimumScaleIsAuto; }
      set { impl.MinimumScaleIsAuto = value; }
    }

    public Gridlines MinorGridlines
    {
      // The false flag marks these as minor gridlines, so their Delete clears HasMinorGridLines
      // instead.
      get { return new Gridlines(impl.MinorGridlines, this, false); }
    }

    public TickMark MinorTickMark
    {
      get { return impl.MinorTickMark; }
      set { impl.MinorTickMark = value; }
    }

    public double MinorUnit
    {
      get { return impl.MinorUnit; }
      set { impl.MinorUnit = value; }
    }

    public bool MinorUnitIsAuto
    {
      get { return impl.MinorUnitIsAuto; }
      set { impl.MinorUnitIsAuto = value; }
    }

    public bool ReversePlotOrder
    {
      get { return impl.ReversePlotOrder; }
      set { impl.ReversePlotOrder = value; }
    }

    public ScaleType ScaleType
    {
      get { return impl.ScaleType; }
      set { impl.ScaleType = value; }
    }

    public TickLabelPosition TickLabelPosition
    {
      get { return impl.TickLabelPosition; }
      set { impl.TickLabelPosition = value; }
    }

    public long TickLabelSpacing
    {
      get { return impl.TickLabelSpacing; }
      set { impl.TickLabelSpacing = value; }
    }

    public long TickMarkSpacing
    {
      get { return impl.TickMarkSpacing; }
      set { impl.TickMarkSpacing = value; }
    }

    public AxisType Type
    {
      get { return impl.Type; }
      set { impl.Type = value; }
    }
  }

  /// <summary>
  /// Wraps an axis title and keeps the owning Axis wrapper so Delete can reach it.
  /// </summary>
  class AxisTitle {
    GrapeCity.SharpCells.Implementation.Charts.AxisTitle impl;
    Axis axis;

    internal AxisTitle(GrapeCity.SharpCells.Implementation.Charts.AxisTitle impl, Axis axis) {
      this.impl = impl;
      this.axis = axis;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public string Caption
    {
      get { return impl.Caption; }
      set { impl.Caption = value; }
    }

    public Font Font
    {
      get { return new Font(impl.Font); }
    }

    public HAlign HorizontalAlignment
    {
      get { return impl.HorizontalAlignment; }
      set { impl.HorizontalAlignment = value; }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }

    public int Orientation
    {
      get { return impl.Orientation; }
      set { impl.Orientation = value; }
    }

    public bool Shadow
    {
      get { return impl.Shadow; }
      set { impl.Shadow = value; }
    }

    public string Text
    {
      get { return impl.Text; }
      set { impl.Text = value; }
    }

    public VAlign VerticalAlignment
    {
      get { return impl.VerticalAlignment; }
      set { impl.VerticalAlignment = value; }
    }

    /// <summary>
    /// Removes nothing itself: it sets HasTitle to false on the owning axis, and this wrapper keeps
    /// its implementation reference afterward.
    /// </summary>
    public void Delete() {
      axis.HasTitle = false;
    }
  }

  /// <summary>
  /// Holds the built-in style display names and maps a name to the implementation's built-in style
  /// value.
  /// </summary>
  class BuiltInStyles {
    public BuiltInStyles() { }

    /// <summary>
    /// Matches the exact, case-sensitive display name; null and any unrecognised text fall to the
    /// default and give Normal. For example, "Comma [0]" gives Comma0, while "comma" gives Normal.
    /// </summary>
    internal static Implementation.BuiltInStyle DefineStyle(string name) {
      switch (name)
      {
        case "Comma": return Implementation.BuiltInStyle.Comma;
        case "Comma [0]": return Implementation.BuiltInStyle.Comma0;
        case "Currency [0]": return Implementation.BuiltInStyle.Currency0;
        case "Currency": return Implementation.BuiltInStyle.Currency;
        case "Normal": return Implementation.BuiltInStyle.Normal;
        case "Percent": return Implementation.BuiltInStyle.Percent;
        case "Hyperlink": return Implementation.BuiltInStyle.Hyperlink;
        case "FollowedHyperlink": return Implementation.BuiltInStyle.FollowedHyperlink;
        default: return Implementation.BuiltInStyle.Normal;
      }
    }

    /// <summary>
    /// These strings are the same text as the case labels in DefineStyle, so passing one of them
    /// maps to its matching style; Hyperlink and FollowedHyperlink have cases above but no field
    /// here.
    /// </summary>
    public static string Comma = "Comma";
    public static string Comma0 = "Comma [0]";
    public static string Currency = "Currency";
    public static string Currency0 = "Currency [0]";
    public static string Normal = "Normal";
    public static string Percent = "Percent";
  }

  /// <summary>
  /// Treats a chart as a sheet: the same implementation object goes to the Sheet base and is also
  /// kept here with its chart type for the chart-only members.
  /// </summary>
  class Chart : Sheet {
    GrapeCity.SharpCells.Implementation.Charts.ChartData chartImpl;

    internal Chart(GrapeCity.SharpCells.Implementation.Charts.ChartData impl) : base(impl) {
      this.chartImpl = impl;
    }

    public Walls Walls
    {
      get { return new Walls(chartImpl.Walls); }
    }

    public bool Visible
    {
      // Only SheetVisible reads as true, and any other visibility value reads as false. Setting
      // false always writes SheetHidden.
      get { return chartImpl.Visible == SheetVisibility.SheetVisible ? true : false; }
      set
      {
        if (value)
          chartImpl.Visible = SheetVisibility.SheetVisible;
        else
          chartImpl.Visible = SheetVisibility.SheetHidden;
      }
    }

    public bool AutoScaling
    {
      get { return chartImpl.AutoScaling; }
      set { chartImpl.AutoScaling = value; }
    }

    public ChartArea ChartArea
    {
      get { return new ChartArea(chartImpl.ChartArea); }
    }

    public ChartTitle ChartTitle
    {
      // Passes this chart as the owner so that ChartTitle.Delete can clear HasTitle on it.
      get { return new ChartTitle(chartImpl.ChartTitle, this); }
    }

    public ChartType ChartType
    {
      get { return chartImpl.ChartType; }
      set { chartImpl.ChartType = value; }
    }

    public long DepthPercent
    {
      get { return chartImpl.DepthPercent; }
      set { chartImpl.DepthPercent = value; }
    }

    public GrapeCity.SharpCells.Common.DisplayBlanksAs DisplayBlanksAs
    {
      get { return chartImpl.DisplayBlanksAs; }
      set { chartImpl.DisplayBlanksAs = value; }
    }

    public long Elevation
    {
      get { return chartImpl.Elevation; }
      set { chartImpl.Elevation = value; }
    }

    public Floor Floor
    {
      get { return new Floor(chartImpl.Floor); }
    }

    public long GapDepth
    {
      get { return chartImpl.GapDepth; }
      set { chartImpl.GapDepth = value; }
    }

    public bool HasAxis
    {
      get { return chartImpl.HasAxis; }
      set { chartImpl.HasAxis = value; }
    }

    public bool HasLegend
    {
      get { return chartImpl.HasLegend; }
      set { chartImpl.HasLegend = value; }
    }

    public bool HasTitle
    {
      get { return chartImpl.HasTitle; }
      set { chartImpl.HasTitle = value; }
    }

    public long HeightPercent
    {
      get { return chartImpl.HeightPercent; }
      set { chartImpl.HeightPercent = value; }
    }

    public long Index
    {
      get { return chartImpl.Index; }
    }

    public Legend Legend
    {
      get { return new Legend(chartImpl.Legend); }
    }

    public PageSetup PageSetup
    {
      get { return new PageSetup(chartImpl.PageSetup); }
    }

    public long Perspective
    {
      get { return chartImpl.Perspective; }
      set { chartImpl.Perspective = value; }
    }

    public PlotArea PlotArea
    {
      get { return new PlotArea(chartImpl.PlotArea); }
    }

    public bool RightAngleAxes
    {
      get { return chartImpl.RightAngleAxes; }
    }

    public float Rotation
    {
      get { return chartImpl.Rotation; }
    }

    /// <summary>
    /// The three Axes overloads that take a type and/or group return a single wrapped Axis, while
    /// the parameterless overload returns the whole Axes collection.
    /// </summary>
    public Axis Axes(AxisType type, AxisGroup axisGroup) {
      return new Axis(chartImpl.Axes(type, axisGroup));
    }

    public Axis Axes(AxisType type) {
      return new Axis(chartImpl.Axes(type));
    }

    public Axis Axes(AxisGroup axisGroup) {
      return new Axis(chartImpl.Axes(axisGroup));
    }

    public Axes Axes() {
      return new Axes(chartImpl.Axes());
    }

    /// <summary>
    /// Deletes the chart sheet.
    /// </summary>
    public void Delete() {
      // Asks the owning workbook to drop this chart's data; this wrapper still refers to the
      // removed implementation object afterward.
      chartImpl.Workbook.DeleteChart(chartImpl);
    }

    /// <summary>
    /// Takes a 1-based position, so SeriesCollection(1) reaches implementation index 0;
    /// Axis.CategoryNames relies on this.
    /// </summary>
    public Series SeriesCollection(int index) {
      return new Series(chartImpl.SeriesCollection(index - 1));
    }

    public SeriesCollection SeriesCollection() {
      return new SeriesCollection(chartImpl.SeriesCollection());
    }

    /// <summary>
    /// Returns the implementation's result for the given password unchanged.
    /// </summary>
    public bool Unprotect(string password) {
      return chartImpl.Unprotect(password);
    }

    public int BubbleScale
    {
      get { return chartImpl.BubbleScale; }
      set { chartImpl.BubbleScale = value; }
    }

    public int DoughnutHoleSize
    {
      get { return chartImpl.DoughnutHoleSize; }
      set { chartImpl.DoughnutHoleSize = value; }
    }

    public DownBars DownBars
    {
      get { return new DownBars(chartImpl.DownBars); }
    }

    public DropLines DropLines
    {
      get { return new DropLines(chartImpl.DropLines); }
    }

    public int FirstSliceAngle
    {
      get { return chartImpl.FirstSliceAngle; }
      set { chartImpl.FirstSliceAngle = value; }
    }

    public int GapWidth
    {
      get { return chartImpl.GapWidth; }
      set { chartImpl.GapWidth = value; }
    }

    public bool HasDropLines
    {
      get { return chartImpl.HasDropLines; }
      set { chartImpl.HasDropLines = value; }
    }

    public bool HasHiLoLines
    {
      get { return chartImpl.HasHiLoLines; }
      set { chartImpl.HasHiLoLines = value; }
    }

    public bool HasRadarAxisLabels
    {
      get { return chartImpl.HasRadarAxisLabels; }
      set { chartImpl.HasRadarAxisLabels = value; }
    }

    public bool HasSeriesLines
    {
      get { return chartImpl.HasSeriesLines; }
      set { chartImpl.HasSeriesLines = value; }
    }

    public bool HasUpDownBars
    {
      get { return chartImpl.HasUpDownBars; }
      set { chartImpl.HasUpDownBars = value; }
    }

    public HiLoLines HiLoLines
    {
      get { return new HiLoLines(chartImpl.HiLoLines); }
    }

    public int Overlap
    {
      get { return chartImpl.Overlap; }
      set { chartImpl.Overlap = value; }
    }

    public SeriesLines SeriesLines
    {
      get { return new SeriesLines(chartImpl.SeriesLines); }
    }

    public bool ShowNegativeBubbles
    {
      get { return chartImpl.ShowNegativeBubbles; }
      set { chartImpl.ShowNegativeBubbles = value; }
    }

    public SizeRepresents SizeRepresents
    {
      get { return chartImpl.SizeRepresents; }
      set { chartImpl.SizeRepresents = value; }
    }

    public UpBars UpBars
    {
      get { return new UpBars(chartImpl.UpBars); }
    }

    public bool VaryByCategories
    {
      get { return chartImpl.VaryByCategories; }
      set { chartImpl.VaryByCategories = value; }
    }
  }

  /// <summary>
  /// Wraps the chart area; each of Border, Font and Interior returns a new wrapper on every read.
  /// </summary>
  class ChartArea {
    GrapeCity.SharpCells.Implementation.Charts.ChartArea impl;

    internal ChartArea(GrapeCity.SharpCells.Implementation.Charts.ChartArea impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public Font Font
    {
      get { return new Font(impl.Font); }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }

    public bool Shadow
    {
      get { return impl.Shadow; }
      set { impl.Shadow = value; }
    }
  }

  /// <summary>
  /// Workbook-level chart collection that reads workbook.Charts on every call instead of keeping a
  /// list, so Count and the indexers see additions and deletions at once.
  /// </summary>
  sealed class Charts : System.Collections.IEnumerable {
    private GrapeCity.SharpCells.Implementation.WorkbookData workbook;

    /// <summary>
    /// Converts each element with a direct cast to ChartData, so an element of another type raises
    /// InvalidCastException when Current is read.
    /// </summary>
    class ChartsEnumerator : System.Collections.IEnumerator {
      System.Collections.IEnumerator cde;

      public ChartsEnumerator(System.Collections.IEnumerator enumerator) {
        this.cde = enumerator;
      }

      public bool MoveNext() {
        return ((System.Collections.IEnumerator)cde).MoveNext();
      }

      public void Reset() {
        cde.Reset();
      }

      public object Current
      {
        get
        {
          return new Chart((GrapeCity.SharpCells.Implementation.Charts.ChartData)this.cde.Current);
        }
      }
    }

    internal Charts(GrapeCity.SharpCells.Implementation.WorkbookData workbook) {
      this.workbook = workbook;
    }

    /// <summary>
    /// Explicit interface implementation: it is reached through IEnumerable, which is what foreach
    /// uses on this class.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new ChartsEnumerator(workbook.Charts.GetEnumerator());
    }

    public int Count
    {
      get { return workbook.Charts.Count; }
    }

    /// <summary>
    /// 1-based: Charts[1] wraps workbook.Charts[0].
    /// </summary>
    public Chart this[int index] {
      get { return new Chart(this.workbook.Charts[index - 1]); }
    }

    /// <summary>
    /// Looks the chart up by name through the workbook and wraps whatever that lookup returns.
    /// </summary>
    public Chart this[string name] {
      get { return new Chart(this.workbook.GetChart(name)); }
    }

    /// <summary>
    /// Reports one shared visibility when every chart agrees and Undefined otherwise. For example,
    /// two visible charts and one hidden chart give Undefined. The first chart is read before the
    /// loop, so this needs at least one chart.
    /// </summary>
    public SheetVisibility Visible
    {
      get
      {
        SheetVisibility s = workbook.Charts[0].Visible;
        bool b = true;
        foreach (GrapeCity.SharpCells.Implementation.Charts.ChartData cd in workbook.Charts)
        {
          if (cd.Visible != s)
          {
            b = false;
            break;
          }
        }
        if (b) return s;
        else return SheetVisibility.Undefined;
      }
      // Writes the same visibility to every chart, which makes the getter return that value
      // afterward.
      set
      {
        foreach (GrapeCity.SharpCells.Implementation.Charts.ChartData cd in workbook.Charts)
        {
          cd.Visible = value;
        }
      }
    }

    public Chart Add(object before, object after, object count) {
      return new Chart(workbook.AddChart());
    }

    public Chart Add() {
      // Adds a chart to the workbook and wraps the new chart data.
      return new Chart(workbook.AddChart());
    }

    /// <summary>
    /// Deletes every chart, last first.
    /// </summary>
    public void Delete() {
      // Walks down from Count so each removal shifts only charts already handled. With three
      // charts it deletes this[3], this[2], then this[1]. Going forward would skip every other
      // chart as the list shrinks.
      for (int i = Count; i >= 1; i--)
        this[i].Delete();
    }
  }

  /// <summary>
  /// Wraps a chart title and keeps the owning Chart wrapper so Delete can reach it.
  /// </summary>
  class ChartTitle {
    GrapeCity.SharpCells.Implementation.Charts.ChartTitle impl;
    Chart chart;

    internal ChartTitle(GrapeCity.SharpCells.Implementation.Charts.ChartTitle impl, Chart chart) {
      this.impl = impl;
      this.chart = chart;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public string Caption
    {
      get { return impl.Caption; }
      set { impl.Caption = value; }
    }

    public Font Font
    {
      get { return new Font(impl.Font); }
    }

    public HAlign HorizontalAlignment
    {
      get { return impl.HorizontalAlignment; }
      set { impl.HorizontalAlignment = value; }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }

    public int Orientation
    {
      get { return impl.Orientation; }
      set { impl.Orientation = value; }
    }

    public bool Shadow
    {
      get { return impl.Shadow; }
      set { impl.Shadow = value; }
    }

    /// <summary>
    /// Typed as object so that a Range can be assigned to link the title to a cell, while any other
    /// value is stored as its string form.
    /// </summary>
    public object Text
    {
      get {
        // When a cell reference is present, the getter reads that cell again and stores its
        // current value as text before returning. Reading therefore updates impl.Text and follows
        // later changes to the cell.
        if (impl.TextReference!=null)
        {
          // Substring(1) drops the leading character of the stored reference text, which is the
          // "=" that the setter puts in front of the address before parsing.
          Range r = new Range(MSApi.Range.Parse(impl.Workbook, impl.TextReference.ToString().Substring(1), GrapeCity.SharpCells.Implementation.CellReference.Cell.TopLeft));
          impl.Text = System.Convert.ToString(r.Value);
        }

        return impl.Text; 
      }
      set 
      {
        // For a Range, the current value is copied as text and the title is also linked by an
        // absolute A1 address, built with the sheet-qualifying flag relative to that worksheet's
        // A1. The address gets an "=" prefix so it can be parsed as a formula.
        if (value is Range)
        {
          Range r = (Range)value;
          impl.Text = System.Convert.ToString(r.Value);
          impl.TextReference = GrapeCity.SharpCells.Implementation.Formula.Parse("=" + r.Address(true, true, ReferenceStyle.A1, true, r.Worksheet.Range["A1"]), r.Worksheet.wsImpl.Workbook, r.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
        }
        else
          impl.Text = value.ToString();          
      }
    }

    public VAlign VerticalAlignment
    {
      get { return impl.VerticalAlignment; }
      set { impl.VerticalAlignment = value; }
    }

    /// <summary>
    /// Clears HasTitle on the owning chart rather than removing the title object itself.
    /// </summary>
    public void Delete() {
      chart.HasTitle = false;
    }
  }

  /// <summary>
  /// Holds a single shared numeric constant; the private constructor keeps the class from being
  /// created.
  /// </summary>
  sealed class Constants {
    public const int Undefined = -4142;
    Constants() { }
  }

  /// <summary>
  /// Wraps the down bars of a chart; each of Border and Interior returns a new wrapper on every
  /// read.
  /// </summary>
  class DownBars {
    GrapeCity.SharpCells.Implementation.Charts.DownBars impl;

    internal DownBars(GrapeCity.SharpCells.Implementation.Charts.DownBars impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }
  }

  class DropLines {
    GrapeCity.SharpCells.Implementation.Charts.DropLines impl;

    internal DropLines(GrapeCity.SharpCells.Implementation.Charts.DropLines impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public string Name
    {
      get { return impl.Name; }
    }
  }

  /// <summary>
  /// Integer orientation constants for int-typed members such as AxisTitle.Orientation and
  /// ChartTitle.Orientation; the private constructor keeps the class from being created.
  /// </summary>
  sealed class Orientation {
    public const int Downward = -4170;
    public const int Upward = -4171;
    public const int Horizontal = -4128;
    public const int Vertical = -4166;
    Orientation() { }
  }

  class Floor {
    GrapeCity.SharpCells.Implementation.Charts.Floor impl;

    internal Floor(GrapeCity.SharpCells.Implementation.Charts.Floor impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }

    /// <summary>
    /// Forwards to the implementation floor; the wrapper holds no formatting state of its own to
    /// reset.
    /// </summary>
    public void ClearFormats() {
      impl.ClearFormats();
    }
  }

  /// <summary>
  /// Wraps one conditional format. Its formulas, type and operator are read-only here and can only
  /// be changed together through Modify.
  /// </summary>
  class FormatCondition {
    private MSApi.FormatCondition impl;

    internal FormatCondition(MSApi.FormatCondition impl) {
      this.impl = impl;
    }

    public Borders Borders
    {
      get { return new Borders(impl.Borders); }
    }

    public Font Font
    {
      get { return new Font(impl.Font); }
    }

    public string Formula1
    {
      get { return impl.Formula1; }
    }

    public string Formula2
    {
      get { return impl.Formula2; }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public FormatConditionType Type
    {
      get { return impl.Type; }
    }

    public FormatConditionOperator Operator
    {
      get { return impl.Operator; }
    }

    /// <summary>
    /// Passes all four values in one call, so changing only one formula still needs the current
    /// type, operator and other formula to be passed back.
    /// </summary>
    public void Modify(FormatConditionType t, FormatConditionOperator o, string formula1, string formula2) {
      impl.Modify(t, o, formula1, formula2);
    }
  }

  /// <summary>
  /// Wraps the conditional formats of a range; Count and lookups go to the implementation each
  /// time.
  /// </summary>
  class FormatConditions : System.Collections.IEnumerable {
    private MSApi.FormatConditions impl;

    internal FormatConditions(MSApi.FormatConditions impl) {
      this.impl = impl;
    }

    public void Delete(int index) {
      impl.Delete(index);
    }

    public void Delete() {
      impl.Delete();
    }

    /// <summary>
    /// Creates the condition in the implementation collection and returns a wrapper around the new
    /// entry.
    /// </summary>
    public FormatCondition Add(FormatConditionType conditionType, FormatConditionOperator conditionOperator, string formula1, string formula2) {
      return new FormatCondition(this.impl.Add(conditionType, conditionOperator, formula1, formula2));
    }

    /// <summary>
    /// 1-based: this[1] wraps implementation index 0.
    /// </summary>
    public FormatCondition this[int index] {
      get { return new FormatCondition(impl[index - 1]); }
    }

    public int Count
    {
      get { return impl.Count; }
    }

    #region IEnumerable Members
    /// <summary>
    /// Forwards to the public GetEnumerator, so foreach and direct calls both get the same kind of
    /// wrapping enumerator.
    /// </summary>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public System.Collections.IEnumerator GetEnumerator() {
      return new Enumerator(impl.GetEnumerator());
    }

    #endregion

    class Enumerator : System.Collections.IEnumerator {
      private readonly System.Collections.IEnumerator parent;
      public Enumerator(System.Collections.IEnumerator parent) {
        this.parent = parent;
      }

      #region IEnumerator Members

      public void Reset() {
        parent.Reset();
      }

      public object Current
      {
        get
        {
          // Direct cast: an element that is not an MSApi.FormatCondition raises
          // InvalidCastException here.
          return new FormatCondition((MSApi.FormatCondition)this.parent.Current);
        }
      }

      public bool MoveNext() {
        return parent.MoveNext();
      }

      #endregion
    }
  }

  /// <summary>
  /// Wraps one set of gridlines. The owning axis and the isMajor flag are what Delete needs to
  /// switch the right gridlines off.
  /// </summary>
  class Gridlines {
    GrapeCity.SharpCells.Implementation.Charts.Gridlines gridlines;
    Axis axis;
    bool isMajor;

    internal Gridlines(GrapeCity.SharpCells.Implementation.Charts.Gridlines impl, Axis axis, bool isMajor) {
      this.gridlines = impl;
      this.isMajor = isMajor;
      this.axis = axis;
    }

    public Border Border
    {
      get { return new Border(gridlines.Border); }
    }

    public string Name
    {
      get { return gridlines.Name; }
    }

    /// <summary>
    /// Clears a flag on the owning axis instead of touching the gridlines object. For example,
    /// Delete on Axis.MinorGridlines sets HasMinorGridLines to false.
    /// </summary>
    public void Delete() {
      if (isMajor)
        axis.HasMajorGridlines = false;
      else
        axis.HasMinorGridLines = false;
    }
  }

  class HiLoLines {
    GrapeCity.SharpCells.Implementation.Charts.HiLoLines impl;

    internal HiLoLines(GrapeCity.SharpCells.Implementation.Charts.HiLoLines impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public string Name
    {
      get { return impl.Name; }
    }
  }

  /// <summary>
  /// Wraps a single horizontal page break; Location builds a new Range wrapper on each read.
  /// </summary>
  sealed class HPageBreak {
    private MSApi.HPageBreak impl;

    internal HPageBreak(MSApi.HPageBreak impl) {
      this.impl = impl;
    }

    public PageBreakExtent Extent
    {
      get { return impl.Extent; }
    }

    public Range Location
    {
      get { return new Range(impl.Location); }
    }

    public PageBreak Type
    {
      get { return impl.Type; }
      set { impl.Type = value; }
    }

    /// <summary>
    /// Forwards removal to the implementation break; this wrapper still holds its reference
    /// afterward.
    /// </summary>
    public void Delete() {
      impl.Delete();
    }
  }

  /// <summary>
  /// Horizontal page-break collection over one or more sheets, backed by an implementation object
  /// built from a sheet list.
  /// </summary>
  sealed class HPageBreaks : System.Collections.IEnumerable {
    private MSApi.HPageBreaks impl;

    /// <summary>
    /// Puts a single worksheet into a one-element list so that one implementation constructor
    /// serves both the single-sheet and multi-sheet cases.
    /// </summary>
    internal HPageBreaks(GrapeCity.SharpCells.Implementation.WorksheetData wsd) {
      this.impl = new MSApi.HPageBreaks(new System.Collections.Generic.List<Implementation.SheetData>() { wsd });
    }

    internal HPageBreaks(System.Collections.Generic.IList<GrapeCity.SharpCells.Implementation.SheetData> sheets) {
      this.impl = new MSApi.HPageBreaks(sheets);
    }

    public int Count
    {
      get { return impl.Count; }
    }

    public HPageBreak this[int index] {
      // 1-based: this[1] wraps implementation index 0.
      get { return new HPageBreak(impl[index - 1]); }
    }

    /// <summary>
    /// Passes the implementation range behind the given Range and wraps the break that comes back.
    /// </summary>
    public HPageBreak Add(Range before) {
      return new HPageBreak(this.impl.Add(before.impl));
    }

    #region IEnumerable Members

    class Enumerator : System.Collections.IEnumerator {
      private System.Collections.IEnumerator parent;

      public Enumerator(System.Collections.IEnumerator parent) {
        this.parent = parent;
      }

      #region IEnumerator Members

      public void Reset() {
        parent.Reset();
      }

      public object Current
      {
        get { return new HPageBreak((MSApi.HPageBreak)parent.Current); }
      }

      public bool MoveNext() {
        return parent.MoveNext();
      }

      #endregion
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new Enumerator(this.impl.GetEnumerator());
    }

    #endregion
  }

  /// <summary>
  /// Hyperlink collection scoped either to a whole worksheet or to a range. The hyperlinks field is
  /// the list being viewed, while additions and removals always go to the worksheet's own hyperlink
  /// list.
  /// </summary>
  sealed class Hyperlinks : System.Collections.IEnumerable {
    System.Collections.IList hyperlinks;
    private GrapeCity.SharpCells.Implementation.WorkbookData workbook;
    private GrapeCity.SharpCells.Implementation.WorksheetData worksheet;

    internal Hyperlinks(GrapeCity.SharpCells.Implementation.WorksheetData worksheet) {
      this.workbook = worksheet.Workbook;
      this.hyperlinks = worksheet.Hyperlinks;
      this.worksheet = worksheet;
    }

    /// <summary>
    /// Stays null for the worksheet-scoped constructor; Remove uses it to decide which source to
    /// read the viewed list from again.
    /// </summary>
    Range range;
    internal Hyperlinks(Range range) {
      this.range = range;      
      this.worksheet = range.Worksheet.wsImpl;
      this.workbook = worksheet.Workbook;
      // The viewed list comes from the range's implementation at construction time, and Remove
      // reads it again after each removal.
      this.hyperlinks = range.impl.Hyperlinks;
    }

    public int Count
    {
      get { return hyperlinks.Count; }
    }

    public Hyperlink this[int index] {
      // 1-based with a direct cast: this[1] is hyperlinks[0] converted to an implementation
      // Hyperlink.
      get { return new Hyperlink((GrapeCity.SharpCells.Implementation.Hyperlink)hyperlinks[index - 1]); }
    }

    public Hyperlink Add(Range anchor, string address, string subAddress, string screenTip, string textToDisplay) {
      return Add(anchor.impl, address, subAddress, screenTip, textToDisplay);
    }

    /// <summary>
    /// Applies the built-in Hyperlink style by default; the six-argument overload lets a caller
    /// skip it.
    /// </summary>
    internal Hyperlink Add(MSApi.Range anchor, string address, string subAddress, string screenTip, string textToDisplay) {
      return Add(anchor, address, subAddress, screenTip, textToDisplay, true);
    }

    /// <summary>
    /// Builds a reference spanning the whole anchor, where the last cell is the start plus the size
    /// minus one. An anchor at row 2, column 3 with height 2 and width 3 covers rows 2 to 3 and
    /// columns 3 to 5. The new link is then filled in and appended.
    /// </summary>
    internal Hyperlink Add(MSApi.Range anchor, string address, string subAddress, string screenTip, string textToDisplay, bool withHyperlinkStyle) {
      var anchorReference = new Implementation.CellReference();
      anchorReference.Cell1.Row.Index = anchor.Row;
      anchorReference.Cell1.Col.Index = anchor.Column;
      anchorReference.Cell2.Row.Index = anchor.Row + anchor.Height - 1;
      anchorReference.Cell2.Col.Index = anchor.Column + anchor.Width - 1;
      Implementation.Hyperlink hyplink = new Implementation.Hyperlink(this.worksheet, anchorReference);
      hyplink.Address = address;
      hyplink.SubAddress = subAddress;
      hyplink.ScreenTip = screenTip;
      hyplink.TextToDisplay = textToDisplay;
      // Overwrites the anchor's cell value with the display text, so any earlier content of the
      // anchor is replaced.
      anchor.Value = textToDisplay;
      if (withHyperlinkStyle)
      {
        // Needs a "Hyperlink" entry in the workbook's style table; its style record becomes the
        // anchor's parent style.
        anchor.SetParent(this.workbook.StyleTable["Hyperlink"].StyleXf);
      }

      // Always appends to the worksheet's list, even when this collection is scoped to a range.
      worksheet.Hyperlinks.Add(hyplink);
      return new Hyperlink(hyplink);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new Enumerator(hyperlinks.GetEnumerator());
    }

    /// <summary>
    /// Removes the link from the worksheet's list, then reads the viewed list again from its
    /// source, the worksheet or the range, so Count and the indexer see the removal.
    /// </summary>
    internal void Remove(Hyperlink hyperlink) {
      worksheet.Hyperlinks.Remove(hyperlink.impl);
      if (range==null)
        hyperlinks = worksheet.Hyperlinks;
      else
        hyperlinks = range.impl.Hyperlinks;
    }

    /// <summary>
    /// Converts each element with a direct cast to an implementation Hyperlink and builds a new
    /// wrapper on each read of Current.
    /// </summary>
    class Enumerator : System.Collections.IEnumerator {
      private System.Collections.IEnumerator parentEnumerator;
      public Enumerator(System.Collections.IEnumerator parentEnumerator) {
        this.parentEnumerator = parentEnumerator;
      }

      public void Reset() {
        parentEnumerator.Reset();
      }

      public object Current
      {
        get { return new Hyperlink((GrapeCity.SharpCells.Implementation.Hyperlink)parentEnumerator.Current); }
      }

      public bool MoveNext() {
        return parentEnumerator.MoveNext();
      }
    }
  }

  /// <summary>
  /// Wraps a chart legend; each of Border, Font and Interior returns a new wrapper on every read.
  /// </summary>
  class Legend {
    GrapeCity.SharpCells.Implementation.Charts.Legend impl;

    internal Legend(GrapeCity.SharpCells.Implementation.Charts.Legend impl) {
      this.impl = impl;
    }

    public Border Border
    {
      get { return new Border(impl.Border); }
    }

    public Font Font
    {
      get { return new Font(impl.Font); }
    }

    public Interior Interior
    {
      get { return new Interior(impl.Interior); }
    }

    public string Name
    {
      get { return impl.Name; }
    }

    public LegendPosition Position
    {
      get { return impl.Position; }
      set { impl.Position = value; }
    }

    public bool Shadow
    {
      get { return impl.Shadow; }
      set { impl.Shadow = value; }
    }

    /// <summary>
    /// Forwards to the implementation legend; this wrapper keeps no state that needs clearing.
    /// </summary>
    public void Clear() {
      impl.Clear();
    }
  }
}
