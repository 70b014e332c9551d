/*
 * Plain holder classes model chart settings as a tree of nullable references. Leaf holders wrap
 * one value in a get/set property. Facade classes such as ChartDetailSettings,
 * ChartSeriesSettings, ChartDetailedSettings, ChartStyleSettings and ChartMarkerOptions expose the
 * members of inner holders as if they were their own. Each facade getter reads through the
 * null-conditional operator, so it yields null until a setter has created the inner holder; each
 * facade setter creates that holder on first use and then stores the value. No member validates
 * its input, setters may run in any order, and reading never allocates.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wraps a single IntegerValue. It has no defaults beyond the field's own and does no checking.
    /// </summary>
    internal class ChartBorderHolder
    {
        private IntegerValue _border;
        public IntegerValue Border
        {
            get { return _border; }
            set { _border = value; }
        }
    }
    /// <summary>
    /// Backing store for the Title, DataRange and Legend of ChartDetailSettings. That facade
    /// creates one the first time any of those three is set.
    /// </summary>
    internal class ChartCoreSettings
    {
        private AxisContainer _title;
        private ChartPlotLinks _dataRange;
        private ExtensionList _legend;
        public AxisContainer Title
        {
            get {return _title; }
            set {_title = value; }
        }
        public ChartPlotLinks DataRange
        {
            get {return _dataRange; }
            set {_dataRange = value; }
        }
        public ExtensionList Legend
        {
            get {return _legend; }
            set {_legend = value; }
        }
    }
    /// <summary>
    /// Facade over two lazily created parts: Title, DataRange and Legend live in a
    /// ChartCoreSettings, while PrimarySeries, SecondarySeries, Marker and TextStyle live in a
    /// ChartAxisData. Example: on a new instance Title reads null. After Title = t, a
    /// ChartCoreSettings exists and Title returns t, but DataRange still reads null, and so does
    /// PrimarySeries, because the ChartAxisData was never created.
    /// </summary>
    internal class ChartDetailSettings
    {
        /// <summary>
        /// Null until a Title, DataRange or Legend setter runs; each of the three getters then
        /// treats null as "unset".
        /// </summary>
        private ChartCoreSettings _coreSettings;
        /// <summary>
        /// Null until one of the four series or style setters runs; those properties map to
        /// PrimaryAxis, SecondaryAxis, AxisStyle and TextFormat of ChartAxisData, in that order.
        /// </summary>
        private ChartAxisData _axisData;
        public AxisContainer Title
        {
            // Returns null without allocating when no core settings exist yet.
            get {return _coreSettings?.Title; }
            set
            {
                // The holder is created before the store, so even assigning null allocates it; the
                // other two core members still read null until they are set.
                if (_coreSettings == null) _coreSettings = new ChartCoreSettings();
                _coreSettings.Title = value;
            }
        }
        public ChartPlotLinks DataRange
        {
            get {return _coreSettings?.DataRange; }
            set
            {
                if (_coreSettings == null) _coreSettings = new ChartCoreSettings();
                _coreSettings.DataRange = value;
            }
        }
        public ExtensionList Legend
        {
            get {return _coreSettings?.Legend; }
            set
            {
                if (_coreSettings == null) _coreSettings = new ChartCoreSettings();
                _coreSettings.Legend = value;
            }
        }
        /// <summary>
        /// Stored as ChartAxisData.PrimaryAxis, so code that reads ChartAxisData directly must use
        /// that member name, not PrimarySeries.
        /// </summary>
        public SeriesValues PrimarySeries
        {
            get {return _axisData?.PrimaryAxis; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.PrimaryAxis = value;
            }
        }
        public SeriesValues SecondarySeries
        {
            get {return _axisData?.SecondaryAxis; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.SecondaryAxis = value;
            }
        }
        /// <summary>
        /// Marker is kept in the axis data's AxisStyle; the facade name and the backing member
        /// differ.
        /// </summary>
        public AxisHolder Marker
        {
            get {return _axisData?.AxisStyle; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.AxisStyle = value;
            }
        }
        /// <summary>
        /// Stored as ChartAxisData.TextFormat, in the same holder as the two series values and
        /// Marker.
        /// </summary>
        public ShapeStyleSet TextStyle
        {
            get {return _axisData?.TextFormat; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.TextFormat = value;
            }
        }
    }
    /// <summary>
    /// Shared backing holder for ShapeProperties, Items and Labels in both ChartSeriesSettings and
    /// ChartSeriesOptions2.
    /// </summary>
    internal class ChartSeriesGroup
    {
        private RefText _shapeProperties;
        /// <summary>
        /// Keeps the list reference exactly as assigned, with no copy, so changes made through the
        /// underlying list by whoever owns it show up in Items.
        /// </summary>
        private IReadOnlyList<ChartDetailSettings> _items;
        private ChartLabelCollection _labels;
        /// <summary>
        /// Stores whatever RefText is given, including null.
        /// </summary>
        public RefText ShapeProperties
        {
            get {return _shapeProperties; }
            set {_shapeProperties = value; }
        }
        public IReadOnlyList<ChartDetailSettings> Items
        {
            get {return _items; }
            set {_items = value; }
        }
        public ChartLabelCollection Labels
        {
            get {return _labels; }
            set {_labels = value; }
        }
    }
    /// <summary>
    /// Facade that splits series data over two lazily created holders. Values and Legend go to a
    /// ChartLegendModel as its Entries and Text. ShapeProperties, Items and Labels go to a
    /// ChartSeriesGroup.
    /// </summary>
    internal class ChartSeriesSettings
    {
        /// <summary>
        /// Null until Values or Legend is set.
        /// </summary>
        private ChartLegendModel _legendModel;
        /// <summary>
        /// Null until ShapeProperties, Items or Labels is set.
        /// </summary>
        private ChartSeriesGroup _seriesGroup;
        /// <summary>
        /// Reads the legend model's Entries. It is null both when no legend model exists and when
        /// one exists but Entries was never set, so callers cannot tell those cases apart here and
        /// must check for null before iterating.
        /// </summary>
        public IReadOnlyList<SeriesValues> Values
        {
            get {return _legendModel?.Entries; }
            set
            {
                if (_legendModel == null) _legendModel = new ChartLegendModel();
                _legendModel.Entries = value;
            }
        }
        /// <summary>
        /// Legend maps to the legend model's Text member, not to a member named Legend.
        /// </summary>
        public ExtensionList Legend
        {
            get {return _legendModel?.Text; }
            set
            {
                if (_legendModel == null) _legendModel = new ChartLegendModel();
                _legendModel.Text = value;
            }
        }
        /// <summary>
        /// ShapeProperties, Items and Labels share one ChartSeriesGroup; setting any of them
        /// creates it for all three, and the other two still read null until assigned.
        /// </summary>
        public RefText ShapeProperties
        {
            get {return _seriesGroup?.ShapeProperties; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.ShapeProperties = value;
            }
        }
        /// <summary>
        /// Each item is a ChartDetailSettings, whose own parts are in turn created only when set.
        /// </summary>
        public IReadOnlyList<ChartDetailSettings> Items
        {
            get {return _seriesGroup?.Items; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.Items = value;
            }
        }
        /// <summary>
        /// Returns the group's ChartLabelCollection, which may itself hold a null Items list.
        /// </summary>
        public ChartLabelCollection Labels
        {
            get {return _seriesGroup?.Labels; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.Labels = value;
            }
        }
    }
    /// <summary>
    /// Pairs a series value set with a text style for one entry of ChartLabelCollection.
    /// </summary>
    internal class ChartLabelItem
    {
        private SeriesValues _series;
        private ShapeStyleSet _textStyle;
        public SeriesValues Series
        {
            get {return _series; }
            set {_series = value; }
        }
        public ShapeStyleSet TextStyle
        {
            get {return _textStyle; }
            set {_textStyle = value; }
        }
    }
    /// <summary>
    /// Wraps a read-only list of ChartLabelItem. An unset collection reads Items as null, not as
    /// empty, so callers iterating it must check for null first.
    /// </summary>
    internal class ChartLabelCollection
    {
        private IReadOnlyList<ChartLabelItem> _items;
        public IReadOnlyList<ChartLabelItem> Items
        {
            get {return _items; }
            set {_items = value; }
        }
    }
    /// <summary>
    /// Has the same member layout and lazy-holder behaviour as ChartSeriesSettings, with its own
    /// ChartLegendModel and ChartSeriesGroup. The two types are not related by inheritance, so one
    /// cannot be passed where the other is expected.
    /// </summary>
    internal class ChartSeriesOptions2
    {
        private ChartLegendModel _legendModel;
        private ChartSeriesGroup _seriesGroup;
        /// <summary>
        /// Values maps to the legend model's Entries and reads null until that model exists and
        /// Entries is assigned.
        /// </summary>
        public IReadOnlyList<SeriesValues> Values
        {
            get {return _legendModel?.Entries; }
            set
            {
                if (_legendModel == null) _legendModel = new ChartLegendModel();
                _legendModel.Entries = value;
            }
        }
        /// <summary>
        /// Stored as the legend model's Text.
        /// </summary>
        public ExtensionList Legend
        {
            get {return _legendModel?.Text; }
            set
            {
                if (_legendModel == null) _legendModel = new ChartLegendModel();
                _legendModel.Text = value;
            }
        }
        /// <summary>
        /// Setting ShapeProperties, Items or Labels creates the shared ChartSeriesGroup that the
        /// other two use.
        /// </summary>
        public RefText ShapeProperties
        {
            get {return _seriesGroup?.ShapeProperties; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.ShapeProperties = value;
            }
        }
        public IReadOnlyList<ChartDetailSettings> Items
        {
            get {return _seriesGroup?.Items; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.Items = value;
            }
        }
        public ChartLabelCollection Labels
        {
            get {return _seriesGroup?.Labels; }
            set
            {
                if (_seriesGroup == null) _seriesGroup = new ChartSeriesGroup();
                _seriesGroup.Labels = value;
            }
        }
    }
    /// <summary>
    /// Flat holder of ten independent settings that serves as the first backing part of
    /// ChartDetailedSettings. Unlike the facades it stores fields directly and allocates nothing,
    /// so every property reads null until assigned.
    /// </summary>
    internal class ChartFullSettings
    {
        private RefText _shapeProperties;
        /// <summary>
        /// List of ChartBackdropModel stored by reference as assigned.
        /// </summary>
        private IReadOnlyList<ChartBackdropModel> _seriesItems;
        private ChartOptions _dataLabels;
        /// <summary>
        /// List of ChartModel3 stored by reference, like SeriesItems.
        /// </summary>
        private IReadOnlyList<ChartModel3> _pointData;
        private SeriesModelList _trendline;
        private AxisContainer _title;
        /// <summary>
        /// CategoryRange and ValueRange share a type but are separate fields; assigning the same
        /// ChartPlotLinks instance to both makes them share that one object.
        /// </summary>
        private ChartPlotLinks _categoryRange;
        private ChartPlotLinks _valueRange;
        /// <summary>
        /// Outline and ShapeProperties are both RefText but are stored and read independently.
        /// </summary>
        private RefText _outline;
        private ExtensionList _legend;
        public RefText ShapeProperties
        {
            get {return _shapeProperties; }
            set {_shapeProperties = value; }
        }
        public IReadOnlyList<ChartBackdropModel> SeriesItems
        {
            get {return _seriesItems; }
            set {_seriesItems = value; }
        }
        public ChartOptions DataLabels
        {
            get {return _dataLabels; }
            set {_dataLabels = value; }
        }
        public IReadOnlyList<ChartModel3> PointData
        {
            get {return _pointData; }
            set {_pointData = value; }
        }
        public SeriesModelList Trendline
        {
            get { return _trendline; }
            set { _trendline = value; }
        }
        public AxisContainer Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public ChartPlotLinks CategoryRange
        {
            get { return _categoryRange; }
            set { _categoryRange = value; }
        }
        public ChartPlotLinks ValueRange
        {
            get { return _valueRange; }
            set { _valueRange = value; }
        }
        public RefText Outline
        {
            get { return _outline; }
            set { _outline = value; }
        }
        public ExtensionList Legend
        {
            get { return _legend; }
            set { _legend = value; }
        }
    }
    /// <summary>
    /// Facade combining a ChartFullSettings (ten settings) with a ChartAxisData (four series and
    /// style settings), each allocated on the first set of one of its members. The axis-data part
    /// maps PrimarySeries, SecondarySeries, Marker and TextStyle to PrimaryAxis, SecondaryAxis,
    /// AxisStyle and TextFormat, as ChartDetailSettings does. Example: setting only Trendline
    /// creates the ChartFullSettings, while PrimarySeries still reads null.
    /// </summary>
    internal class ChartDetailedSettings
    {
        /// <summary>
        /// Null until any of the ten full-settings setters runs.
        /// </summary>
        private ChartFullSettings _fullSettings;
        /// <summary>
        /// Null until one of the four axis-data setters runs; it is independent of the full
        /// settings.
        /// </summary>
        private ChartAxisData _axisData;
        public RefText ShapeProperties
        {
            // Returns null without allocating when the full settings do not exist yet.
            get {return _fullSettings?.ShapeProperties; }
            set
            {
                // The holder is created before the store, so assigning null still allocates it and
                // leaves the other nine members reading null.
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.ShapeProperties = value;
            }
        }
        public IReadOnlyList<ChartBackdropModel> SeriesItems
        {
            get {return _fullSettings?.SeriesItems; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.SeriesItems = value;
            }
        }
        public ChartOptions DataLabels
        {
            get {return _fullSettings?.DataLabels; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.DataLabels = value;
            }
        }
        /// <summary>
        /// Point data list, passed through to the full settings by reference.
        /// </summary>
        public IReadOnlyList<ChartModel3> PointData
        {
            get {return _fullSettings?.PointData; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.PointData = value;
            }
        }
        public SeriesModelList Trendline
        {
            get {return _fullSettings?.Trendline; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.Trendline = value;
            }
        }
        public AxisContainer Title
        {
            get {return _fullSettings?.Title; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.Title = value;
            }
        }
        public ChartPlotLinks CategoryRange
        {
            get {return _fullSettings?.CategoryRange; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.CategoryRange = value;
            }
        }
        public ChartPlotLinks ValueRange
        {
            get {return _fullSettings?.ValueRange; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.ValueRange = value;
            }
        }
        public RefText Outline
        {
            get {return _fullSettings?.Outline; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.Outline = value;
            }
        }
        public ExtensionList Legend
        {
            get {return _fullSettings?.Legend; }
            set
            {
                if (_fullSettings == null) _fullSettings = new ChartFullSettings();
                _fullSettings.Legend = value;
            }
        }
        /// <summary>
        /// The axis-data part starts here. Setting Title or any other full-settings member does not
        /// create it.
        /// </summary>
        public SeriesValues PrimarySeries
        {
            get {return _axisData?.PrimaryAxis; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.PrimaryAxis = value;
            }
        }
        public SeriesValues SecondarySeries
        {
            get {return _axisData?.SecondaryAxis; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.SecondaryAxis = value;
            }
        }
        /// <summary>
        /// Kept in the axis data's AxisStyle.
        /// </summary>
        public AxisHolder Marker
        {
            get {return _axisData?.AxisStyle; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.AxisStyle = value;
            }
        }
        public ShapeStyleSet TextStyle
        {
            get {return _axisData?.TextFormat; }
            set
            {
                if (_axisData == null) _axisData = new ChartAxisData();
                _axisData.TextFormat = value;
            }
        }
    }
    /// <summary>
    /// Flat holder that groups chart-wide settings with a list of ChartDetailedSettings. Its Axis
    /// and Caption are small holders the caller must create and assign, because nothing here
    /// allocates them.
    /// </summary>
    internal class ChartExtendedSettings
    {
        private RefText _shapeProperties;
        /// <summary>
        /// Each ChartDetailedSettings in the list builds its own inner parts lazily. This holder
        /// only keeps the list reference.
        /// </summary>
        private IReadOnlyList<ChartDetailedSettings> _detailedItems;
        private ChartOptions _dataLabels;
        private RefText _outline;
        /// <summary>
        /// Axis wraps only an IntegerValue Format, so a ChartAxisHolder must be assigned here
        /// before Axis.Format can be read or written.
        /// </summary>
        private ChartAxisHolder _axis;
        private RefText _lineShape;
        /// <summary>
        /// Caption is a holder around one string. Reading Caption.Text while Caption is unset
        /// dereferences null.
        /// </summary>
        private ChartCaptionHolder _caption;
        /// <summary>
        /// Stored by reference as assigned; null and empty lists are kept as given.
        /// </summary>
        private IReadOnlyList<SeriesValues> _values;
        private ExtensionList _legend;
        public RefText ShapeProperties
        {
            get {return _shapeProperties; }
            set {_shapeProperties = value; }
        }
        public IReadOnlyList<ChartDetailedSettings> DetailedItems
        {
            get {return _detailedItems; }
            set {_detailedItems = value; }
        }
        public ChartOptions DataLabels
        {
            get {return _dataLabels; }
            set {_dataLabels = value; }
        }
        public RefText Outline
        {
            get { return _outline; }
            set { _outline = value; }
        }
        public ChartAxisHolder Axis
        {
            get { return _axis; }
            set { _axis = value; }
        }
        public RefText LineShape
        {
            get { return _lineShape; }
            set { _lineShape = value; }
        }
        public ChartCaptionHolder Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }
        public IReadOnlyList<SeriesValues> Values
        {
            get { return _values; }
            set { _values = value; }
        }
        public ExtensionList Legend
        {
            get { return _legend; }
            set { _legend = value; }
        }
    }
    /// <summary>
    /// Wraps one IntegerValue under the name Format and is used as the Axis of
    /// ChartExtendedSettings.
    /// </summary>
    internal class ChartAxisHolder
    {
        private IntegerValue _format;
        public IntegerValue Format
        {
            get {return _format; }
            set {_format = value; }
        }
    }
    /// <summary>
    /// Holds caption text as a raw string, keeping any value including null or empty.
    /// </summary>
    internal class ChartCaptionHolder
    {
        private string _text;
        public string Text
        {
            get {return _text; }
            set {_text = value; }
        }
    }
    /// <summary>
    /// Facade whose members map onto three lazily created holders: most go to a ChartStyleSet,
    /// PlotArea to a ChartAnnotationHolder and LegendOptions to a ChartNoteHolder. Many facade
    /// names differ from the backing member they use, so code that reads ChartStyleSet directly
    /// must follow the mapping in each accessor. Example: after Gridlines = t, Gridlines returns t,
    /// the set's TextStyle holds t, and PlotArea still reads null because no annotation holder
    /// exists.
    /// </summary>
    internal class ChartStyleSettings
    {
        /// <summary>
        /// Shared by the fourteen properties from Series through Marker; setting any one of them
        /// creates it, and the rest still read null until assigned.
        /// </summary>
        private ChartStyleSet _styleSet;
        /// <summary>
        /// Created only by the PlotArea setter.
        /// </summary>
        private ChartAnnotationHolder _annotationHolder;
        /// <summary>
        /// Created only by the LegendOptions setter.
        /// </summary>
        private ChartNoteHolder _noteHolder;
        /// <summary>
        /// Series is stored as the style set's Theme.
        /// </summary>
        public SeriesValues Series
        {
            get {return _styleSet?.Theme; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Theme = value;
            }
        }
        /// <summary>
        /// AxisSettings holds a ChartShapeStyle, kept in the style set's Palette.
        /// </summary>
        public ChartShapeStyle AxisSettings
        {
            get {return _styleSet?.Palette; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Palette = value;
            }
        }
        /// <summary>
        /// Kept in the style set's Stroke.
        /// </summary>
        public RefText ShapeProperties
        {
            get {return _styleSet?.Stroke; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Stroke = value;
            }
        }
        /// <summary>
        /// Trendline holds a ChartSeriesNameHolder, kept in the style set's Gradient.
        /// </summary>
        public ChartSeriesNameHolder Trendline
        {
            get {return _styleSet?.Gradient; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Gradient = value;
            }
        }
        /// <summary>
        /// TitleFont and LabelFont share the ChartReference type but use separate slots,
        /// HeaderStyle and FooterStyle, so setting one leaves the other unchanged.
        /// </summary>
        public ChartReference TitleFont
        {
            get {return _styleSet?.HeaderStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.HeaderStyle = value;
            }
        }
        public ChartReference LabelFont
        {
            get {return _styleSet?.FooterStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.FooterStyle = value;
            }
        }
        /// <summary>
        /// Kept in the style set's Format.
        /// </summary>
        public AxisGroup2 Orientation
        {
            get {return _styleSet?.Format; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Format = value;
            }
        }
        /// <summary>
        /// Gridlines holds a TextValue, kept in the style set's TextStyle.
        /// </summary>
        public TextValue Gridlines
        {
            get {return _styleSet?.TextStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.TextStyle = value;
            }
        }
        /// <summary>
        /// Scale and Crossing are both ChartAxisLabel values, stored in AxisStyle and
        /// SecondaryAxisStyle respectively.
        /// </summary>
        public ChartAxisLabel Scale
        {
            get {return _styleSet?.AxisStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.AxisStyle = value;
            }
        }
        public ChartAxisLabel Crossing
        {
            get {return _styleSet?.SecondaryAxisStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.SecondaryAxisStyle = value;
            }
        }
        /// <summary>
        /// Format holds a ChartFormatCodeHolder, kept in the style set's GridStyle.
        /// </summary>
        public ChartFormatCodeHolder Format
        {
            get {return _styleSet?.GridStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.GridStyle = value;
            }
        }
        /// <summary>
        /// This TextStyle maps to the style set's SymbolStyle, not to the style set's own
        /// TextStyle, which backs Gridlines.
        /// </summary>
        public ShapeStyleSet TextStyle
        {
            get {return _styleSet?.SymbolStyle; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.SymbolStyle = value;
            }
        }
        /// <summary>
        /// Hyperlink holds DocumentStyles, kept in the style set's Background.
        /// </summary>
        public DocumentStyles Hyperlink
        {
            get {return _styleSet?.Background; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Background = value;
            }
        }
        /// <summary>
        /// Marker and Series share the SeriesValues type but occupy separate slots, Extra and
        /// Theme.
        /// </summary>
        public SeriesValues Marker
        {
            get {return _styleSet?.Extra; }
            set
            {
                if (_styleSet == null) _styleSet = new ChartStyleSet();
                _styleSet.Extra = value;
            }
        }
        /// <summary>
        /// PlotArea uses its own holder, so setting it never creates the style set, and the other
        /// way round.
        /// </summary>
        public ChartPlotAreaName PlotArea
        {
            get {return _annotationHolder?.Annotation; }
            set
            {
                if (_annotationHolder == null) _annotationHolder = new ChartAnnotationHolder();
                _annotationHolder.Annotation = value;
            }
        }
        /// <summary>
        /// LegendOptions maps to the note holder's Note.
        /// </summary>
        public MarkerHolder LegendOptions
        {
            get {return _noteHolder?.Note; }
            set
            {
                if (_noteHolder == null) _noteHolder = new ChartNoteHolder();
                _noteHolder.Note = value;
            }
        }
    }
    /// <summary>
    /// Holds five parts of a shape style. ChartStyleSettings exposes an instance as AxisSettings
    /// through the style set's Palette. Color and Shadow share the MarkerHolder type but are
    /// separate fields.
    /// </summary>
    internal class ChartShapeStyle
    {
        private ChartFillHolder _fill;
        private ChartLineStyleHolder _border;
        private MarkerHolder _color;
        private MarkerHolder _shadow;
        private ExtensionList _offset;
        public ChartFillHolder Fill
        {
            get { return _fill; }
            set { _fill = value; }
        }
        public ChartLineStyleHolder Border
        {
            get { return _border; }
            set { _border = value; }
        }
        public MarkerHolder Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public MarkerHolder Shadow
        {
            get { return _shadow; }
            set { _shadow = value; }
        }
        public ExtensionList Offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
    }
    /// <summary>
    /// Wraps one DoubleOrTextValue as the fill format.
    /// </summary>
    internal class ChartFillHolder
    {
        private DoubleOrTextValue _fillFormat;
        public DoubleOrTextValue FillFormat
        {
            get {return _fillFormat; }
            set {_fillFormat = value; }
        }
    }
    /// <summary>
    /// Keeps a line style as a raw string with no parsing, so any text or null is kept.
    /// </summary>
    internal class ChartLineStyleHolder
    {
        private string _lineStyle;
        public string LineStyle
        {
            get {return _lineStyle; }
            set {_lineStyle = value; }
        }
    }
    /// <summary>
    /// Holds a name string, used as the Trendline value of ChartStyleSettings.
    /// </summary>
    internal class ChartSeriesNameHolder
    {
        private string _name;
        public string Name
        {
            get {return _name; }
            set {_name = value; }
        }
    }
    /// <summary>
    /// Holds label text, used for both Scale and Crossing in ChartStyleSettings.
    /// </summary>
    internal class ChartAxisLabel
    {
        private string _text;
        public string Text
        {
            get {return _text; }
            set {_text = value; }
        }
    }
    /// <summary>
    /// Holds a format code string as given, without checking its syntax.
    /// </summary>
    internal class ChartFormatCodeHolder
    {
        private string _code;
        public string Code
        {
            get {return _code; }
            set {_code = value; }
        }
    }
    /// <summary>
    /// Holds the name used as the PlotArea value of ChartStyleSettings.
    /// </summary>
    internal class ChartPlotAreaName
    {
        private string _name;
        public string Name
        {
            get {return _name; }
            set {_name = value; }
        }
    }
    internal class ChartDisplayText
    {
        private string _text;
        public string Text
        {
            get {return _text; }
            set {_text = value; }
        }
    }
    /// <summary>
    /// Wraps one DoubleOrTextValue as a gradient.
    /// </summary>
    internal class ChartGradientHolder
    {
        private DoubleOrTextValue _gradient;
        public DoubleOrTextValue Gradient
        {
            get {return _gradient; }
            set {_gradient = value; }
        }
    }
    /// <summary>
    /// Backing holder for the Marker and Legend of ChartMarkerOptions; it is created when either of
    /// them is first set.
    /// </summary>
    internal class ChartMarkerGroup
    {
        private ChartMarkerDetails _marker;
        private ExtensionList _legend;
        public ChartMarkerDetails Marker
        {
            get {return _marker; }
            set {_marker = value; }
        }
        public ExtensionList Legend
        {
            get {return _legend; }
            set {_legend = value; }
        }
    }
    /// <summary>
    /// Backing holder for the Color of ChartMarkerOptions.
    /// </summary>
    internal class ChartColorHolder
    {
        private MarkerHolder _color;
        public MarkerHolder Color
        {
            get {return _color; }
            set {_color = value; }
        }
    }
    /// <summary>
    /// Backing holder for the FontName of ChartMarkerOptions. The name itself sits in a further
    /// ChartFontNameHolder, so reading it takes two hops.
    /// </summary>
    internal class ChartFontHolder
    {
        private ChartFontNameHolder _fontName;
        public ChartFontNameHolder FontName
        {
            get {return _fontName; }
            set {_fontName = value; }
        }
    }
    /// <summary>
    /// Facade over three independent holders, each created on the first set of one of its members:
    /// ChartMarkerGroup for Marker and Legend, ChartColorHolder for Color, and ChartFontHolder for
    /// FontName. Example: setting FontName creates only the font holder, so Marker, Legend and
    /// Color still read null.
    /// </summary>
    internal class ChartMarkerOptions
    {
        private ChartMarkerGroup _markerGroup;
        private ChartColorHolder _colorHolder;
        private ChartFontHolder _fontHolder;
        /// <summary>
        /// Returns the group's ChartMarkerDetails, whose four parts may each still be null.
        /// </summary>
        public ChartMarkerDetails Marker
        {
            get {return _markerGroup?.Marker; }
            set
            {
                if (_markerGroup == null) _markerGroup = new ChartMarkerGroup();
                _markerGroup.Marker = value;
            }
        }
        public ExtensionList Legend
        {
            get {return _markerGroup?.Legend; }
            set
            {
                if (_markerGroup == null) _markerGroup = new ChartMarkerGroup();
                _markerGroup.Legend = value;
            }
        }
        /// <summary>
        /// Setting Color does not create the marker group or the font holder.
        /// </summary>
        public MarkerHolder Color
        {
            get {return _colorHolder?.Color; }
            set
            {
                if (_colorHolder == null) _colorHolder = new ChartColorHolder();
                _colorHolder.Color = value;
            }
        }
        /// <summary>
        /// Returns a ChartFontNameHolder rather than a string, so reading the actual name needs
        /// FontName?.Name.
        /// </summary>
        public ChartFontNameHolder FontName
        {
            get {return _fontHolder?.FontName; }
            set
            {
                if (_fontHolder == null) _fontHolder = new ChartFontHolder();
                _fontHolder.FontName = value;
            }
        }
    }
    /// <summary>
    /// Holds a font name string as given.
    /// </summary>
    internal class ChartFontNameHolder
    {
        private string _name;
        public string Name
        {
            get {return _name; }
            set {_name = value; }
        }
    }
    /// <summary>
    /// Flat holder of four marker-related parts, none of which is allocated here.
    /// </summary>
    internal class ChartMarkerDetails
    {
        private TrendLineGroup _dataTable;
        private SeriesLinkSet _textFormat;
        private ShapeStyleSet _textStyle;
        private DocumentStyles _hyperlink;
        public TrendLineGroup DataTable
        {
            get {return _dataTable; }
            set {_dataTable = value; }
        }
        public SeriesLinkSet TextFormat
        {
            get {return _textFormat; }
            set {_textFormat = value; }
        }
        public ShapeStyleSet TextStyle
        {
            get {return _textStyle; }
            set {_textStyle = value; }
        }
        public DocumentStyles Hyperlink
        {
            get {return _hyperlink; }
            set {_hyperlink = value; }
        }
    }
    /// <summary>
    /// Holds title text as a raw string.
    /// </summary>
    internal class ChartTitleTextHolder
    {
        private string _text;
        public string Text
        {
            get {return _text; }
            set {_text = value; }
        }
    }
    /// <summary>
    /// Wraps one IntegerValue under the name Outline.
    /// </summary>
    internal class ChartOutlineHolder
    {
        private IntegerValue _outline;
        public IntegerValue Outline
        {
            get {return _outline; }
            set {_outline = value; }
        }
    }
    /// <summary>
    /// Wraps one IntegerValue under the name Shadow.
    /// </summary>
    internal class ChartShadowHolder
    {
        private IntegerValue _shadow;
        public IntegerValue Shadow
        {
            get {return _shadow; }
            set {_shadow = value; }
        }
    }
    /// <summary>
    /// Holds subtitle text as a raw string.
    /// </summary>
    internal class ChartSubtitleHolder
    {
        private string _text;
        public string Text
        {
            get {return _text; }
            set {_text = value; }
        }
    }
    /// <summary>
    /// Pairs one SeriesValues with one ExtensionList legend. Both are independent and may be null.
    /// </summary>
    internal class ChartSeriesLegendPair
    {
        private SeriesValues _series;
        private ExtensionList _legend;
        public SeriesValues Series
        {
            get {return _series; }
            set {_series = value; }
        }
        public ExtensionList Legend
        {
            get {return _legend; }
            set {_legend = value; }
        }
    }
    /// <summary>
    /// Wraps a single RefText as a shape.
    /// </summary>
    internal class ChartShapeHolder
    {
        private RefText _shape;
        public RefText Shape
        {
            get {return _shape; }
            set {_shape = value; }
        }
    }
    /// <summary>
    /// Wraps a single DocumentStyles value under the name Hyperlink.
    /// </summary>
    internal class ChartHyperlinkHolder
    {
        private DocumentStyles _hyperlink;
        public DocumentStyles Hyperlink
        {
            get {return _hyperlink; }
            set {_hyperlink = value; }
        }
    }
}
