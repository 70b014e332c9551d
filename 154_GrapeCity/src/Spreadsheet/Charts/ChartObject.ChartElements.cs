/*
 * Shows, hides and restyles the parts of a chart: axis lines, title, legend, axes, data table and
 * bar shape, plus floor and wall wrappers that exist only for 3D charts. Changing the chart style
 * or color works in two passes over the same elements. First each element's formatting is cleared
 * back to the style defaults, or only the values that match them are stripped. Then the style is
 * applied to the chart frame, title, plot area, legend, floor and walls in turn. Static helpers
 * fit shape properties to the fill and line slots an element supports.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartObject : GraphicObject, IChartObject
    {
        #region ISheet

        /// <summary>
        /// Shows or hides an axis line by changing only the brush of its pen; a null or invisible
        /// axis is left alone. Showing does something only while the pen's brush is Brush.Empty,
        /// and hiding only while it is not.
        /// </summary>
        internal void ShowAxisLine(Axis axis, ChartElement axisType, bool show)
        {
            if (axis != null && axis.Visible)
            {
                if (show)
                {
                    if (axis.ShapeProperties?._lineProperties is Pen pen && pen.Brush == Brush.Empty)
                    {
                        ShapeProperties spPr = axis.ShapeProperties;
                        // NoFillNoLine is compared by reference as a shared instance, so it is
                        // cloned and assigned back before any edit, leaving other holders of that
                        // instance untouched.
                        if (spPr == ShapeProperties.NoFillNoLine)
                        {
                            spPr = spPr.Clone(false);
                            axis.ShapeProperties = spPr;
                        }
                        // The color comes from the chart style's default shape properties for this
                        // axis element under the workbook theme; if that default has no line
                        // brush, the line stays hidden.
                        if (Style.GetChartElementSpPr(axisType, Worksheet.Workbook.Theme, true) is ShapeProperties spPr2
                            && spPr2._lineProperties?.Brush is Brush brush2)
                        {
                            // A NoPen line is a shared instance, so it is replaced as a whole
                            // rather than edited. Otherwise only the brush is copied into the
                            // existing pen. The style pen is cloned or shared depending on its IsMutable
                            // flag.
                            if (spPr._lineProperties == Pen.NoPen)
                            {
                                if (spPr2._lineProperties.IsMutable)
                                    spPr._lineProperties = spPr2._lineProperties.Clone();
                                else
                                    spPr._lineProperties = spPr2._lineProperties;
                            }
                            else
                                spPr._lineProperties.Brush = brush2;
                        }
                    }
                }
                else
                {
                    // Hiding edits the existing pen in place, setting its brush to Brush.Empty
                    // instead of removing the pen.
                    if (axis.ShapeProperties?._lineProperties is Pen pen && pen.Brush != Brush.Empty)
                    {
                        ShapeProperties spPr = axis.ShapeProperties;
                        pen.Brush = Brush.Empty;
                    }
                }
            }
        }

        #endregion

        #region IChart

        /// <summary>
        /// Shows the chart title, creating it if it does not exist.
        /// </summary>
        /// <param name="workbook"></param>
        internal void ShowChartTitle(Workbook workbook)
        {
            // Clearing autoTitleDeleted lets IChart.ChartTitle return a wrapper again; an existing
            // title is kept as it is.
            autoTitleDeleted = false;
            if (_title == null)
            {
                Title title = CreateTitle();
                title.Initialize(workbook, this);
                _title = title;
            }
        }

        /// <summary>
        /// Shows a legend for the chart. If the legend exists, its position is updated.
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="resetOverlay"></param>
        internal void ShowLegend(Workbook workbook, bool resetOverlay = true)
        {
            // A new legend is created and initialized; for an existing one, Overlay is turned off
            // only when resetOverlay is true.
            if (_legend == null)
            {
                Legend legend = CreateLegend();
                legend.Initialize(workbook, this);
                _legend = legend;
            }
            else if (resetOverlay)
            {
                _legend.Overlay = false;
            }

            // The chart style is applied on every call, to both a new and an existing legend.
            _legend.ApplyChartStyle(this);
        }

        /// <summary>
        /// Hide the chart legend
        /// </summary>
        internal void HideLegend()
        {
            // With the legend gone, IChart.Legend returns null and the style clear and apply
            // passes skip it.
            _legend = null;
        }

        // 1. PlotArea.GetAxisCount
        // 2. PlotArea.GetAxisByIndex
        // 3. PlotArea.GetChartFromAxis
        internal Axis GetAxis(AxisType type, AxisGroup group)
        {
            // Axes are scanned in plot area order, and only those that pass the type filter count.
            // The first match is the primary axis and the second is the secondary one. isSecondary
            // records that the first match was skipped. Example: for axes [cat, val, cat2, val2]
            // with Value and Secondary, val sets the flag, cat2 fails the filter, and val2 is
            // returned. A secondary request with only one match returns null.
            bool isSecondary = false;
            PlotArea plotArea = this.PlotArea;
            for (int i = 0, n = plotArea.GetAxisCount(); i < n; i++)
            {
                Axis axis = plotArea.GetAxisByIndex(i);
                Chart chart = plotArea.GetChartFromAxis(axis);
                // Category axes are chosen by asking the owning chart group. Series axes need only
                // the SeriesAxis type. Value axes must implement IValueAxis and pass the group's
                // check. Any other AxisType never matches.
                switch (type)
                {
                    case AxisType.Category:
                        if (!chart.IsShownInCategoryAxis(plotArea, axis))
                            continue;
                        break;
                    case AxisType.Series:
                        if (!(axis is SeriesAxis))
                            continue;
                        break;
                    case AxisType.Value:
                        IValueAxis valueaAxis = axis as IValueAxis;
                        if (valueaAxis == null || !chart.IsShownInValueAxis(valueaAxis))
                            continue;
                        break;
                    default:
                        continue;
                }
                if (group == AxisGroup.Primary || isSecondary)
                {
                    return axis;
                }
                else
                {
                    isSecondary = true;
                }
            }
            return null;
        }

        /// <summary>
        /// Acts only on an axis that exists and is marked deleted, so a repaint happens only when
        /// something changes.
        /// </summary>
        void IChart.ShowAxis(AxisType a, AxisGroup b)
        {
            Axis axis = GetAxis(a, b);
            if (axis != null && axis.Deleted)
            {
                axis.Deleted = false;
                // A non-primary axis gets a fresh default position, using the ReverseOrder of the
                // axis it crosses (looked up by CrossAx). Its crossing is reset to Maximum with
                // CrossesAt cleared to NaN.
                if (!_plotArea.IsPrimaryAxis(axis))
                {
                    Axis mainAxis = _plotArea.GetAxis(axis.CrossAx);
                    axis.Position = _plotArea.GetChartFromAxis(axis).GetDefaultAxisPosition(a, false, mainAxis.ReverseOrder);
                    axis.CrossesAt = double.NaN;
                    axis.Crosses = Crosses.Maximum;
                }
                Repaint();
            }
        }

        /// <summary>
        /// Overridable gate for data tables; the base chart allows them.
        /// </summary>
        private protected virtual bool IsSupportDataTable()
        {
            return true;
        }

        void IChart.ShowDataTable()
        {
            // The chart type and the plot area must both allow a data table; otherwise nothing
            // changes and nothing is repainted.
            if (IsSupportDataTable() && _plotArea.CanPaintDataTable())
            {
                _plotArea.ShowDataTable(this);
                Repaint();
            }
        }

        /// <summary>
        /// The interface methods use the worksheet's workbook and repaint, while the internal
        /// overloads they call do not.
        /// </summary>
        void IChart.ShowLegend()
        {
            ShowLegend(Worksheet.Workbook);
            Repaint();
        }

        void IChart.ShowTitle()
        {
            ShowChartTitle(Worksheet.Workbook);
            Repaint();
        }

        /// <summary>
        /// Each access builds a new wrapper over this chart.
        /// </summary>
        IAxes IChart.Axes => new AxesImpl(this);
        IFloor IChart.Floor
        {
            get
            {
                // Floor and wall wrappers exist only when view3D is set, so a 2D chart returns
                // null. Walls passes true for both constructor flags, while BackWall and SideWall
                // each pass true for only one.
                if (view3D == null)
                    return null;

                return new FloorImpl(this);
            }
        }

        IWalls IChart.Walls
        {
            get
            {
                if (view3D == null)
                    return null;

                return new WallsImpl(this, true, true);
            }
        }

        IWalls IChart.BackWall
        {
            get
            {
                if (view3D == null)
                    return null;

                return new WallsImpl(this, true, false);
            }
        }

        IWalls IChart.SideWall
        {
            get
            {
                if (view3D == null)
                    return null;

                return new WallsImpl(this, false, true);
            }
        }

        BarShape IChart.BarShape
        {
            // The bar shape is reported only when the plot area holds exactly one chart group and
            // it is a Bar3DChart; otherwise the getter returns Unspecified and the setter does
            // nothing.
            get => _plotArea.ChartCount == 1 && _plotArea.GetChart(0) is Bar3DChart bar3DChart
                ? bar3DChart.BarShape : BarShape.Unspecified;
            set
            {
                if (_plotArea.ChartCount == 1 && _plotArea.GetChart(0) is Bar3DChart bar3DChart)
                {
                    bar3DChart.BarShape = value;
                    // Each series' own BarShape is reset to Unspecified, so the group value is the
                    // only one left set.
                    for (int i = 0, n = bar3DChart.Count; i < n; i++)
                        bar3DChart.GetGenericSeries(i).BarShape = BarShape.Unspecified;

                    Repaint();
                }
            }
        }

        /// <summary>
        /// The chart itself serves as the chart group collection, and its count is the number of
        /// groups in the plot area.
        /// </summary>
        IChartGroups IChart.ChartGroups => this;
        int IChartGroups.Count => _plotArea.ChartCount;

        IDataTable IChart.DataTable => _plotArea.DataTable == null ? null : new DataTableImpl(this);

        ILegend IChart.Legend => _legend == null ? null : new LegendImpl(this);

        /// <summary>
        /// No title wrapper is returned when the automatic title was deleted or no title exists.
        /// </summary>
        IChartTitle IChart.ChartTitle => autoTitleDeleted || Title == null ? null : new ChartTitleImpl(this);

        int IChart.ChartColor
        {
            get => ColorStyle.Id;
            set
            {
                // ReplaceChartStyleColor runs while the previous color style is still in
                // appliedColorStyle; the new one is set only afterwards.
                ReplaceChartStyleColor();
                appliedColorStyle = ColorStyle.Create(value);
                Repaint();
            }
        }

        BuiltInChartStyles IChart.ChartStyle
        {
            get => (BuiltInChartStyles)Style.Id;
            set
            {
                // The outgoing style is captured and custom values that match it are stripped
                // (keepCustomSettingsOnly true) before appliedStyle changes. The outgoing style is
                // then handed to ApplyChartStyle, which passes it on to ApplyChartStyleLayout.
                ChartStyle ctStyle = Style;
                ClearToMatchStyle(true);
                appliedStyle = ChartStyle.Create((int)value);
                ApplyChartStyle(ctStyle);

                Repaint();
            }
        }

        void IChart.ClearToMatchStyle()
        {
            // A full reset replaces element formatting with the style defaults. Then every series'
            // data labels that carry a text document get the default body properties.
            ClearToMatchStyle(false);

            for (int i1 = _plotArea.ChartCount, i = 0; i < i1; i++)
            {
                Chart c = _plotArea.GetChart(i);
                for (int j1 = c.Count, j = 0; j < j1; j++)
                {
                    Series s = c[j];
                    DataLabels dLbls = s.DataLabels;
                    if (dLbls is DataLabels { TextDocument: { } td })
                    {
                        var bodyPr = td.BodyProperties;
                        if (bodyPr != null)
                        {
                            DataLabels.ApplyDefaultBodyPr(bodyPr);
                        }
                    }
                }
            }

            Repaint();
        }

        /// <summary>
        /// Visits the frame, title, plot area, legend, floor, back wall and side wall in that
        /// order, skipping any element that is absent.
        /// </summary>
        internal void ClearToMatchStyle(bool keepCustomSettingsOnly)
        {
            // keepCustomSettingsOnly: True: for ChartStyle , False: for ClearToMatchStyle
            ChartStyle oldStyle = appliedStyle;
            Theme theme = Worksheet.Workbook.Theme;
            PlotArea plotArea = _plotArea;

            ((GraphicFrame)_parent).ClearToMatchStyle(this, keepCustomSettingsOnly);
            if (_title != null)
                _title.ClearToMatchStyle(this, ChartElement.Title, keepCustomSettingsOnly);
            _plotArea.ClearToMatchStyle(this, keepCustomSettingsOnly);
            if (_legend != null)
                _legend.ClearToMatchStyle(this, keepCustomSettingsOnly);
            if (_floor != null)
                _floor.ClearToMatchStyle(this, keepCustomSettingsOnly);
            if (_backWall != null)
                _backWall.ClearToMatchStyle(this, keepCustomSettingsOnly);
            if (_sideWall != null)
                _sideWall.ClearToMatchStyle(this, keepCustomSettingsOnly);
        }

        /// <summary>
        /// Overridable; by default it forwards to the chart frame and then the plot area.
        /// </summary>
        private protected virtual void ReplaceChartStyleColor()
        {
            ((GraphicFrame)_parent).ReplaceChartStyleColor(this);
            _plotArea.ReplaceChartStyleColor(this);
        }

        #region Chart SpPr Utility

        internal virtual ShapeProperties ClearToMatchStyle(ShapeProperties spPr, ChartElement element, bool keepCustomSettingsOnly, bool returnNullIfMatch = true, Chart chart = null, bool acceptRGB = false)
        {
            // Looks up the style default for the element, optionally for one chart group, and
            // delegates to the overload below.
            ShapeProperties defaultSpPr = GetChartElementSpPr(element, chart);
            return ClearToMatchStyle(spPr, defaultSpPr, keepCustomSettingsOnly, returnNullIfMatch, acceptRGB);
        }

        internal ShapeProperties ClearToMatchStyle(ShapeProperties spPr, ShapeProperties defaultSpPr, bool keepCustomSettingsOnly, bool returnNullIfMatch = true, bool acceptRGB = false)
        {
            // When keeping custom settings, null input stays null, and values equal to the default
            // are removed; if everything matches, the result can be null when returnNullIfMatch is
            // set. Otherwise the default itself replaces the input, after Immune is called on it,
            // and a null default yields null.
            if (keepCustomSettingsOnly)
            {
                if (spPr != null)
                    spPr = spPr.RemoveSimilarData(this, defaultSpPr, returnNullIfMatch, acceptRGB);
                else
                    return null;
            }
            else
            {
                defaultSpPr?.Immune();
                spPr = defaultSpPr;
            }
            return spPr;
        }

        internal static (bool fill, bool line) GetSupportedChartElementStyles(ChartElement element)
        {
            // The nine line-type elements listed support only a line; every other element supports
            // both fill and line.
            switch (element)
            {
                case ChartElement.DataPointLine:
                case ChartElement.DataPointWireframe:
                case ChartElement.DropLine:
                case ChartElement.GridlineMajor:
                case ChartElement.GridlineMinor:
                case ChartElement.HiLoLine:
                case ChartElement.LeaderLine:
                case ChartElement.SeriesLine:
                case ChartElement.Trendline:
                    return (false, true);
            }
            return (true, true);
        }

        /// <summary>
        /// Fills each supported slot that is missing with an explicit none value (Brush.Empty fill,
        /// Pen.NoPen line) and clears unsupported slots. Shape properties that are not Mutable are
        /// cloned before the first change, so the returned object may differ from the one passed
        /// in.
        /// </summary>
        internal static ShapeProperties AutoFillSpPr(ShapeProperties spPr, bool supportFill, bool supportLine)
        {
            if (spPr != null)
            {
                if (supportFill)
                {
                    if (spPr._fill == null)
                    {
                        if (!spPr.Mutable)
                            spPr = spPr.Clone(true);
                        spPr._fill = Brush.Empty;
                    }
                }
                else if (spPr._fill != null)
                {
                    if (!spPr.Mutable)
                        spPr = spPr.Clone(true);
                    spPr._fill = null;
                }

                if (supportLine)
                {
                    Pen line = spPr._lineProperties;
                    if (line == null)
                    {
                        if (!spPr.Mutable)
                            spPr = spPr.Clone(true);
                        spPr._lineProperties = Pen.NoPen;
                    }
                    else if (line.Brush == null)
                    {
                        // When the pen exists but has no brush, its brush is set to Brush.Empty.
                        // If the shape properties are mutable but the pen is not, a clone of the
                        // pen replaces it first.
                        if (!spPr.Mutable)
                            spPr = spPr.Clone(true);
                        else if (!line.IsMutable)
                            line = (spPr._lineProperties = line.Clone(false, false, true));
                        line.Brush = Brush.Empty;
                    }
                }
                else if (spPr._lineProperties != null)
                {
                    if (!spPr.Mutable)
                        spPr = spPr.Clone(true);
                    spPr._lineProperties = null;
                }
            }
            else
            {
                // For null input, fill plus line returns the shared NoFillNoLine instance, and a
                // single supported slot returns new properties with just that slot set. Supporting
                // neither returns null.
                if (supportFill)
                {
                    if (supportLine)
                        return ShapeProperties.NoFillNoLine;
                    else
                        return new ShapeProperties(false) { _fill = Brush.Empty };
                }
                else if (supportLine)
                    return new ShapeProperties(false) { _lineProperties = Pen.NoPen };
            }
            return spPr;
        }

        internal virtual TextDocument ClearToMatchStyle(TextDocument txPr, ChartElement element, bool keepCustomSettingsOnly)
        {
            // When keeping custom settings, the text document is merged against the style's text
            // document for the element, and the result has EditInPlace turned off. A full reset
            // returns the style's text document instead.
            if (keepCustomSettingsOnly)
            {
                if (txPr != null)
                {
                    var compareTo = GetChartElementTextDocument(element);
                    txPr = txPr.MergeWith(this, compareTo, keepCustomSettingsOnly);
                    if (txPr != null)
                    {
                        txPr.EditInPlace = false;
                    }
                }
                else
                    return null;
            }
            else
            {
                txPr = GetChartElementTextDocument(element);
            }
            return txPr;
        }

        internal ShapeProperties ApplyChartStyle(ShapeProperties spPr, ChartElement element, Chart chart = null)
        {
            // The current spPr is only passed into the lookup; the caller always gets back the
            // style default, after Immune is called on it.
            ShapeProperties defaultSpPr = GetChartElementSpPr(element, chart, spPr);
            defaultSpPr.Immune();
            return defaultSpPr;
        }

        internal virtual ShapeProperties GetAppliedChartStyleGraphicFrame()
        {
            // Same as ApplyChartStyle, for the chart area, using the frame's current shape
            // properties.
            ShapeProperties defaultSpPr = GetChartElementSpPr(ChartElement.ChartArea, null, ((GraphicFrame)_parent).ShapeProperties);
            defaultSpPr.Immune();
            return defaultSpPr;
        }
        internal void ApplyChartStyle(ChartStyle oldStyle = null)
        {
            ChartStyle ctStyle = appliedStyle;
            Theme theme = Worksheet.Workbook.Theme;
            PlotArea plotArea = _plotArea;

            ((GraphicFrame)_parent).ApplyChartStyle(this);
            ApplyChartStyleLayout(oldStyle);
            if (_title != null)
                _title.ApplyChartStyle(this, ChartElement.Title);
            _plotArea.ApplyChartStyle(this);
            if (_legend != null)
                _legend.ApplyChartStyle(this);
            if (_floor != null)
                _floor.ApplyChartStyle(this);
            if (_backWall != null)
                _backWall.ApplyChartStyle(this);
            if (_sideWall != null)
                _sideWall.ApplyChartStyle(this);
        }
        #endregion

        private void SetLegendPosition(Position value, bool resetOverlay = true, bool resetLayout = true)
        {
            // Requires an existing legend. resetLayout drops any manual legend layout, and
            // resetOverlay turns overlay off.
            _legend.Position = value;
            if (resetOverlay)
                _legend.Overlay = false;
            if (resetLayout)
                _legend._layout = null;
        }

        private void ApplyGapWidthAndOverlap(bool applyToAll)
        {
            // Gap width and overlap come from the current style, and only the values it supplies
            // are written to every chart group. Gap width goes through SetGapWidth with this
            // chart, while overlap is set directly.
            Style.GetGapWidthAndOverlap(applyToAll, out int? gapWidth, out int? overlap);
            if (gapWidth.HasValue || overlap.HasValue)
            {
                PlotArea plotArea = _plotArea;
                for (int i1 = plotArea.ChartCount, i = 0; i < i1; i++)
                {
                    Chart chart = plotArea.GetChart(i);
                    if (gapWidth.HasValue)
                        chart.SetGapWidth(this, (int)gapWidth);
                    if (overlap.HasValue)
                        chart.Overlap = (int)overlap;
                }
            }
        }
        #endregion
    }
}
