/*
 * Defines chart formatting containers built from small single-field holder classes.
 * SeriesFormatSet2 and ChartPartSet2 expose each part as a property whose holder is created on the
 * first set and read through a null-conditional, so an unset part reads as null without allocating
 * anything. SeriesGroup and AxisGroup4 pair one primary entry with a read-only list of the same
 * element type, and LegendData and TextHolder are plain field bags. The holder classes themselves
 * only store and return one reference, with no checks or copying, and they are reached through the
 * lazy setters rather than created by callers up front.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    using GradientFill = GrapeCity.Documents.Excel.AutoIo.Drawing.GradientFill; // Excel.GradientFill is another class of this name
    using PatternFill = GrapeCity.Documents.Excel.AutoIo.Drawing.PatternFill; // Excel.PatternFill is another class of this name
    using ShapeInfo = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeInfo; // Excel.ShapeInfo is another class of this name
    /// <summary>
    /// Each of the five properties owns its own holder, so setting one never creates or changes
    /// another's. Several store into a holder member with a different name, such as LineFormat into
    /// ShapeEffectHolder.Effect and MarkerFormat into ShapeTextBodyHolder.TextBody.
    /// </summary>
    internal class SeriesFormatSet2
    {
        ShapeOutlineHolder _dataFormat;
        /// <summary>
        /// The getter yields null while _dataFormat is null. The setter creates the holder first,
        /// even when value is null, then stores value, so the holder is never discarded once made.
        /// </summary>
        public ShapeInfo DataFormat { get => _dataFormat?.Outline; set {if (_dataFormat == null) _dataFormat= new ShapeOutlineHolder(); _dataFormat.Outline = value; }}

        ShapeFillHolder _pointFormat;
        public GradientFill PointFormat { get => _pointFormat?.Fill; set { if (_pointFormat == null) _pointFormat = new ShapeFillHolder(); _pointFormat.Fill = value; } }

        ShapeEffectHolder _lineFormat;
        public PatternFill LineFormat { get => _lineFormat?.Effect; set { if (_lineFormat == null) _lineFormat = new ShapeEffectHolder(); _lineFormat.Effect = value; } }

        ShapeTextFormatHolder _areaFormat;
        /// <summary>
        /// AreaFormat is typed TextureFill and is stored in ShapeTextFormatHolder.TextFormat.
        /// </summary>
        public TextureFill AreaFormat { get => _areaFormat?.TextFormat; set { if (_areaFormat == null) _areaFormat = new ShapeTextFormatHolder(); _areaFormat.TextFormat = value; } }

        ShapeTextBodyHolder _markerFormat;
        public ShapeDetails MarkerFormat { get => _markerFormat?.TextBody; set { if (_markerFormat == null) _markerFormat = new ShapeTextBodyHolder(); _markerFormat.TextBody = value; } }
    }

    /// <summary>
    /// Primary and Series are independent fields: nothing here requires Primary to be an element of
    /// Series, and either can be null.
    /// </summary>
    internal class SeriesGroup
    {
        private ChartAreaData _primary;
        public ChartAreaData Primary { get => _primary; set => _primary = value; }

        private IReadOnlyList<ChartAreaData> _series;
        public IReadOnlyList<ChartAreaData> Series { get => _series; set => _series = value; }
    }

    /// <summary>
    /// Same shape as SeriesGroup, for ChartLayoutData: a separate Primary plus an Items list,
    /// neither checked against the other.
    /// </summary>
    internal class AxisGroup4
    {
        private ChartLayoutData _primary;
        public ChartLayoutData Primary { get => _primary; set => _primary = value; }

        private IReadOnlyList<ChartLayoutData> _items;
        public IReadOnlyList<ChartLayoutData> Items { get => _items; set => _items = value; }
    }

    /// <summary>
    /// SeriesGroupHolder and AxisGroupHolder each wrap a single group reference with no lazy
    /// creation, so Group stays null until assigned.
    /// </summary>
    internal class SeriesGroupHolder
    {
        SeriesGroup _group;
        public SeriesGroup Group { get => _group; set => _group = value; }
    }

    internal class AxisGroupHolder
    {
        AxisGroup4 _group;
        public AxisGroup4 Group { get => _group; set => _group = value; }
    }

    /// <summary>
    /// Wraps a ChartGroupContainer, the same type that ChartPartSet2.Layout reaches through
    /// ChartLayoutHolder.
    /// </summary>
    internal class LayoutHolder
    {
        ChartGroupContainer _layout;
        public ChartGroupContainer Layout { get => _layout; set => _layout = value; }
    }

    /// <summary>
    /// TitleHolder2 stores a LineChartCollection reference as given. Nothing creates it
    /// automatically.
    /// </summary>
    internal class TitleHolder2
    {
        LineChartCollection _title;
        public LineChartCollection Title { get => _title; set => _title = value; }
    }

    /// <summary>
    /// Entries and EntryList use different holder types and are set separately. Format and Text are
    /// stored directly rather than through holders, so all four start null.
    /// </summary>
    internal class LegendData
    {
        TextValueHolder _entries;
        public TextValueHolder Entries { get => _entries; set => _entries = value; }

        TextStyleHolder _entryList;
        public TextStyleHolder EntryList { get => _entryList; set => _entryList = value; }

        Drawing.ShapeStyleSet _format;
        public Drawing.ShapeStyleSet Format { get => _format; set => _format = value; }

        ExtensionList _text;
        public ExtensionList Text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// A single ExtensionList field, the same type that LegendData.Text uses.
    /// </summary>
    internal class TextHolder
    {
        ExtensionList _text;
        public ExtensionList Text { get => _text; set => _text = value; }
    }

    /// <summary>
    /// Every property here has its own private holder field, created by its setter on first
    /// assignment. A getter returns null both when the holder was never created and when it exists
    /// but holds null, so callers cannot tell the two apart. Example: on a new instance Glow
    /// returns null; after Glow = x, _glow is a GlowHolder and Glow returns x; after Glow = null,
    /// the GlowHolder stays and Glow returns null again.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ChartPartSet2
    {
        PlotAreaHolder _plotArea;
        public TrendLineGroup PlotArea { get => _plotArea?.PlotArea; set { if (_plotArea == null) _plotArea = new PlotAreaHolder(); _plotArea.PlotArea = value; } }
        ChartAreaHolder _chartArea;
        public ChartWrapperData ChartArea { get => _chartArea?.ChartArea; set { if (_chartArea == null) _chartArea = new ChartAreaHolder(); _chartArea.ChartArea = value; } }
        ChartLayoutHolder _layout;
        /// <summary>
        /// Layout goes through ChartLayoutHolder.ChartLayout, not through LayoutHolder.
        /// </summary>
        public ChartGroupContainer Layout { get => _layout?.ChartLayout; set { if (_layout == null) _layout = new ChartLayoutHolder(); _layout.ChartLayout = value; } }
        AxisHolder3 _axis;
        public ChartPlotView Axis { get => _axis?.Axis; set { if (_axis == null) _axis = new AxisHolder3(); _axis.Axis = value; } }
        GridlinesHolder _gridlines;
        public ChartSeriesView Gridlines { get => _gridlines?.Gridlines; set { if (_gridlines == null) _gridlines = new GridlinesHolder(); _gridlines.Gridlines = value; } }
        SeriesHolder2 _series;
        public ChartAreaData Series { get => _series?.Series; set { if (_series == null) _series = new SeriesHolder2(); _series.Series = value; } }
        DataLabelsHolder _dataLabels;
        public ChartGroupData2 DataLabels { get => _dataLabels?.DataLabels; set { if (_dataLabels == null) _dataLabels = new DataLabelsHolder(); _dataLabels.DataLabels = value; } }
        CategoryHolder _category;
        public ChartLayoutData Category { get => _category?.Category; set { if (_category == null) _category = new CategoryHolder(); _category.Category = value; } }
        TrendlineHolder _trendline;
        public AxisModelAccessor Trendline { get => _trendline?.Trendline; set { if (_trendline == null) _trendline = new TrendlineHolder(); _trendline.Trendline = value; } }
        ErrorBarsHolder _errorBars;
        public LegendAccessor ErrorBars { get => _errorBars?.ErrorBars; set { if (_errorBars == null) _errorBars = new ErrorBarsHolder(); _errorBars.ErrorBars = value; } }
        MarkerHolder2 _marker;
        public PlotAreaAccessor Marker { get => _marker?.Marker; set { if (_marker == null) _marker = new MarkerHolder2(); _marker.Marker = value; } }
        FillHolder _fill;
        public SeriesGroupAccessor Fill { get => _fill?.Fill; set { if (_fill == null) _fill = new FillHolder(); _fill.Fill = value; } }
        BorderHolder2 _frame;
        /// <summary>
        /// Frame is stored in BorderHolder2.Border. It is unrelated to this class's own Border
        /// property, which lives in ChartTextData.Font.
        /// </summary>
        public MarkerAccessor Frame { get => _frame?.Border; set { if (_frame == null) _frame = new BorderHolder2(); _frame.Border = value; } }
        ShadowHolder _shadow;
        public DataAccessor Shadow { get => _shadow?.Shadow; set { if (_shadow == null) _shadow = new ShadowHolder(); _shadow.Shadow = value; } }
        GlowHolder _glow;
        /// <summary>
        /// Glow, Effect and Scene are typed ChartSeriesSettings, ChartSeriesOptions2 and
        /// ChartExtendedSettings respectively.
        /// </summary>
        public ChartSeriesSettings Glow { get => _glow?.Glow; set { if (_glow == null) _glow = new GlowHolder(); _glow.Glow = value; } }
        EffectHolder _effect;
        public ChartSeriesOptions2 Effect { get => _effect?.Effect; set { if (_effect == null) _effect = new EffectHolder(); _effect.Effect = value; } }
        SceneHolder _scene;
        public ChartExtendedSettings Scene { get => _scene?.Scene; set { if (_scene == null) _scene = new SceneHolder(); _scene.Scene = value; } }

        CaptionHolder _caption;
        public CategoryAxisModel Caption { get => _caption?.Caption; set { if (_caption == null) _caption = new CaptionHolder(); _caption.Caption = value; } }

        OutlineHolder2 _outline;
        public ChartModel2 Outline { get => _outline?.Outline; set { if (_outline == null) _outline = new OutlineHolder2(); _outline.Outline = value; } }

        TextFrameHolder _textFrame;
        public DateAxisModel TextFrame { get => _textFrame?.TextFrame; set { if (_textFrame == null) _textFrame = new TextFrameHolder(); _textFrame.TextFrame = value; } }

        ChartContextHolder _highlight;
        /// <summary>
        /// Highlight reads and writes ChartContextHolder.CurrentChart.
        /// </summary>
        public SeriesAxisModel Highlight { get => _highlight?.CurrentChart; set { if (_highlight == null) _highlight = new ChartContextHolder(); _highlight.CurrentChart = value; } }

        ChartTextData _border;
        /// <summary>
        /// Border goes through ChartTextData's Font member, which is created on first set like the
        /// holders above.
        /// </summary>
        public Drawing.ShapeStyleSet Border { get => _border?.Font; set { if (_border == null) _border = new ChartTextData(); _border.Font = value; } }

        ChartLayoutHolder2 _label;
        /// <summary>
        /// Label goes through ChartLayoutHolder2.CurrentLayout.
        /// </summary>
        public ExtensionList Label { get => _label?.CurrentLayout; set { if (_label == null) _label = new ChartLayoutHolder2(); _label.CurrentLayout = value; } }
    }

    /// <summary>
    /// The holder classes from here down each store one reference in a private field and return it
    /// unchanged. They do no lazy creation themselves; ChartPartSet2's setters supply that.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class PlotAreaHolder
    {
        TrendLineGroup _plotArea;

        public TrendLineGroup PlotArea { get => _plotArea; set => _plotArea = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ChartAreaHolder
    {
        ChartWrapperData _chartArea;

        public ChartWrapperData ChartArea { get => _chartArea; set => _chartArea = value;
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ChartLayoutHolder
    {
        ChartGroupContainer _chartLayout;

        public ChartGroupContainer ChartLayout { get => _chartLayout; set => _chartLayout = value; }
    }

    /// <summary>
    /// AxisHolder3.Axis is what ChartPartSet2.Axis returns, typed ChartPlotView.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class AxisHolder3
    {
        ChartPlotView _axis;

        public ChartPlotView Axis { get => _axis; set => _axis = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class GridlinesHolder
    {
        ChartSeriesView _gridlines;

        public ChartSeriesView Gridlines { get => _gridlines; set => _gridlines = value; }
    }

    /// <summary>
    /// SeriesHolder2 stores the ChartAreaData returned by ChartPartSet2.Series, the same element
    /// type that SeriesGroup uses.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class SeriesHolder2
    {
        ChartAreaData _series;

        public ChartAreaData Series { get => _series; set => _series = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class DataLabelsHolder
    {
        ChartGroupData2 _dataLabels;

        public ChartGroupData2 DataLabels { get => _dataLabels; set => _dataLabels = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class CategoryHolder
    {
        /// <summary>
        /// CategoryHolder stores ChartLayoutData, the element type of AxisGroup4's Primary and
        /// Items.
        /// </summary>
        ChartLayoutData _category;

        public ChartLayoutData Category { get => _category; set => _category = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class TrendlineHolder
    {
        AxisModelAccessor _trendline;

        public AxisModelAccessor Trendline { get => _trendline; set => _trendline = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ErrorBarsHolder
    {
        /// <summary>
        /// ErrorBarsHolder backs ChartPartSet2.ErrorBars, typed LegendAccessor.
        /// </summary>
        LegendAccessor _errorBars;

        public LegendAccessor ErrorBars { get => _errorBars; set => _errorBars = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class MarkerHolder2
    {
        /// <summary>
        /// MarkerHolder2 backs ChartPartSet2.Marker, typed PlotAreaAccessor.
        /// </summary>
        PlotAreaAccessor _marker;

        public PlotAreaAccessor Marker { get => _marker; set => _marker = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class FillHolder
    {
        SeriesGroupAccessor _fill;

        public SeriesGroupAccessor Fill { get => _fill; set => _fill = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class BorderHolder2
    {
        /// <summary>
        /// BorderHolder2 backs ChartPartSet2.Frame, not its Border property.
        /// </summary>
        MarkerAccessor _border;

        public MarkerAccessor Border { get => _border; set => _border = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class ShadowHolder
    {
        DataAccessor _shadow;

        public DataAccessor Shadow { get => _shadow; set => _shadow = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class GlowHolder
    {
        /// <summary>
        /// GlowHolder backs ChartPartSet2.Glow, the member traced in the example on that class.
        /// </summary>
        ChartSeriesSettings _glow;

        public ChartSeriesSettings Glow { get => _glow; set => _glow = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class EffectHolder
    {
        ChartSeriesOptions2 _effect;

        public ChartSeriesOptions2 Effect { get => _effect; set => _effect = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class SceneHolder
    {
        /// <summary>
        /// SceneHolder backs ChartPartSet2.Scene.
        /// </summary>
        ChartExtendedSettings _scene;

        public ChartExtendedSettings Scene { get => _scene; set => _scene = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class CaptionHolder
    {
        /// <summary>
        /// CaptionHolder backs ChartPartSet2.Caption with a CategoryAxisModel.
        /// </summary>
        CategoryAxisModel _caption;

        public CategoryAxisModel Caption { get => _caption; set => _caption = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class OutlineHolder2
    {
        ChartModel2 _outline;

        public ChartModel2 Outline { get => _outline; set => _outline = value; }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Naming", "CA1724")]
    internal class TextFrameHolder
    {
        /// <summary>
        /// TextFrameHolder backs ChartPartSet2.TextFrame. Like every holder here, it keeps null if
        /// null is assigned.
        /// </summary>
        DateAxisModel _textFrame;

        public DateAxisModel TextFrame { get => _textFrame; set => _textFrame = value; }
    }
}
