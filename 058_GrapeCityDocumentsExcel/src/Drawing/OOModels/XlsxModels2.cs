/*
 * Adds more chart, series and line-format models in the same style: mutable fields behind get/set
 * properties and Clone methods that start from MemberwiseClone and then copy nested objects and
 * lists. ValueTracker, BorderOptions and FormatHolder pair a value with a flag that its setter
 * raises, so a caller can tell an assigned value from the preset one. CloneableBase supplies a
 * shallow Clone for CellTextStyle, OptionalExtension and DataSeries2, and SeriesEntry clones its
 * items through it. ChartModel gathers name/value lists, style lists, font settings and series
 * entries, and ChartOptions3 sits on top, cloning ChartModel, PlotOptions, ChartSeriesOptions3,
 * ChartStyle, ShapeObject and more in one pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    #region MarkerStyle2

    /// <summary>
    /// Holds only a LinkTarget and defines no Clone; assigning Link stores the instance without
    /// copying it.
    /// </summary>
    class MarkerStyle2
    {
        private LinkTarget _link;

        public LinkTarget Link
        {
            get
            {
                return _link;
            }
            set
            {
                _link = value;
            }
        }
    }
    #endregion MarkerStyle2

    #region LabelStyle

    /// <summary>
    /// Same layout as MarkerStyle2, with the same sharing on assignment.
    /// </summary>
    class LabelStyle
    {
        private LinkTarget _link;

        public LinkTarget Link
        {
            get
            {
                return _link;
            }
            set
            {
                _link = value;
            }
        }
    }
    #endregion LabelStyle

    #region CellTextStyle

    /// <summary>
    /// Inherits the shallow CloneableBase.Clone. Since all four fields are strings, that shallow
    /// copy is already independent. The inherited method returns CloneableBase, so callers must
    /// cast the result back to CellTextStyle.
    /// </summary>
    class CellTextStyle : CloneableBase
    {
        private string _fontName;
        private string _fontSize;
        private string _fontColor;
        private string _fontStyle;

        public string FontName
        {
            get
            {
                return _fontName;
            }
            set
            {
                _fontName = value;
            }
        }

        public string FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
            }
        }

        public string FontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                _fontColor = value;
            }
        }

        public string FontStyle
        {
            get
            {
                return _fontStyle;
            }
            set
            {
                _fontStyle = value;
            }
        }
    }
    #endregion CellTextStyle

    #region ColorList

    /// <summary>
    /// Starts with an empty LinkTarget list and has no Clone, so any copy shares the list unless a
    /// caller rebuilds it.
    /// </summary>
    class ColorList
    {
        private List<LinkTarget> _colors;

        public ColorList()
        {
            _colors = new List<LinkTarget>();
        }

        public List<LinkTarget> Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                _colors = value;
            }
        }
    }
    #endregion ColorList

    #region PaletteList

    /// <summary>
    /// Same layout as ColorList. The constructor ensures Colors is non-null until a caller assigns
    /// null.
    /// </summary>
    class PaletteList
    {
        private List<LinkTarget> _colors;

        public PaletteList()
        {
            _colors = new List<LinkTarget>();
        }

        public List<LinkTarget> Colors
        {
            get
            {
                return _colors;
            }
            set
            {
                _colors = value;
            }
        }
    }
    #endregion PaletteList

    #region OptionalExtension

    /// <summary>
    /// Declares no members of its own. As a CloneableBase it can be stored in SeriesEntry.Items,
    /// whose element type is CloneableBase, and cloned there.
    /// </summary>
    class OptionalExtension : CloneableBase
    {
    }
    #endregion OptionalExtension

    #region DataSeries2

    /// <summary>
    /// Clone comes from CloneableBase and is shallow, so a cloned DataSeries2 shares its Values
    /// list with the original; a LinkTarget added through one instance shows up in the other.
    /// </summary>
    class DataSeries2 : CloneableBase
    {
        private PathSegmentType _range;

        public List<LinkTarget> Values
        {
            get
            {
                return _values;
            }
            set
            {
                _values = value;
            }
        }

        public PathSegmentType Range
        {
            get
            {
                return _range;
            }
            set
            {
                _range = value;
            }
        }

        /// <summary>
        /// Initialized where it is declared, so Values is an empty list rather than null on a new
        /// instance.
        /// </summary>
        private List<LinkTarget> _values = new List<LinkTarget>();
    }
    #endregion DataSeries2

    #region CloneableBase

    /// <summary>
    /// MemberwiseClone creates an object of the runtime type, so calling Clone on a DataSeries2
    /// held as CloneableBase still yields a DataSeries2. The method is not virtual, so a subclass
    /// cannot make this call copy more deeply.
    /// </summary>
    class CloneableBase
    {
        public CloneableBase Clone()
        {
            return (CloneableBase)MemberwiseClone();
        }
    }
    #endregion CloneableBase

    #region SeriesEntry

    /// <summary>
    /// Holds a list of CloneableBase items together with an offset, a length, a kind and two flags
    /// whose constructor values match their DefaultValue attributes.
    /// </summary>
    class SeriesEntry
    {
        private List<CloneableBase> _items;
        private long _offset;
        private long _length;
        private ColorModification _kind;
        private bool _isVisible;
        private bool _isLocked;

        /// <summary>
        /// Each assignment matches the DefaultValue attribute of its property (0, 0, Normal2, true,
        /// true), so a fresh entry compares equal to those defaults.
        /// </summary>
        public SeriesEntry()
        {
            _items = new List<CloneableBase>();
            _offset = 0L;
            _length = 0L;
            _kind = ColorModification.Normal2;
            // The bool default is false, so both flags must be set here to start at true as their
            // attributes state.
            _isVisible = true;
            _isLocked = true;
        }

        public SeriesEntry Clone()
        {
            // The item list is replaced with a new one, but each item goes through the shallow
            // CloneableBase.Clone. As a result, a DataSeries2 item in the copy is a new object
            // that still shares the original's Values list.
            var cln = (SeriesEntry)MemberwiseClone();
            if (_items != null)
            {
                cln._items = new List<CloneableBase>();
                // Order is preserved, and a null item throws NullReferenceException here.
                foreach (var _it in _items)
                    cln._items.Add(_it.Clone());
            }
            return cln;
        }

        public List<CloneableBase> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        /// <summary>
        /// This attribute form converts the string "0" to long, so the recorded default has the
        /// property's own type, 0L.
        /// </summary>
        [DefaultValue(typeof(long), "0")]
        public long Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        [DefaultValue(typeof(long), "0")]
        public long Length
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }

        [DefaultValue(ColorModification.Normal2)]
        public ColorModification Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                _kind = value;
            }
        }

        [DefaultValue(true)]
        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
            }
        }

        [DefaultValue(true)]
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                _isLocked = value;
            }
        }
    }
    #endregion SeriesEntry

    #region SeriesList

    /// <summary>
    /// Starts with an empty entry list and has no Clone. ChartModel keeps its own
    /// List&lt;SeriesEntry&gt; rather than a SeriesList.
    /// </summary>
    class SeriesList
    {
        private List<SeriesEntry> _entries;

        public SeriesList()
        {
            _entries = new List<SeriesEntry>();
        }

        public List<SeriesEntry> Entries
        {
            get
            {
                return _entries;
            }
            set
            {
                _entries = value;
            }
        }
    }
    #endregion SeriesList

    #region PlotOptions

    /// <summary>
    /// Pairs a NameValueList with a Range value and has no constructor, so Items starts null. Clone
    /// copies the list through NameValueList.Clone and takes Range from the memberwise copy.
    /// </summary>
    class PlotOptions
    {
        private NameValueList _items;
        private AutoShapeType2 _range;

        public PlotOptions Clone()
        {
            var cln = (PlotOptions)MemberwiseClone();
            if (_items != null)
                cln._items = _items.Clone();

            return cln;
        }

        public NameValueList Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public AutoShapeType2 Range
        {
            get
            {
                return _range;
            }
            set
            {
                _range = value;
            }
        }
    }
    #endregion PlotOptions

    #region FormatOptions

    /// <summary>
    /// Same layout as PlotOptions, with a TextWarpShape as Range; its Clone follows the same steps.
    /// </summary>
    class FormatOptions
    {
        private NameValueList _items;
        private TextWarpShape _range;

        public NameValueList Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public TextWarpShape Range
        {
            get
            {
                return _range;
            }
            set
            {
                _range = value;
            }
        }

        public FormatOptions Clone()
        {
            var cln = (FormatOptions)MemberwiseClone();
            if (_items != null)
                cln._items = _items.Clone();

            return cln;
        }
    }
    #endregion FormatOptions

    #region ChartModel

    /// <summary>
    /// Only Entries is created by the constructor. Items, SecondaryItems, PlotDetails,
    /// LegendDetails and TitleText stay null until assigned, and Clone keeps those nulls.
    /// </summary>
    class ChartModel
    {
        private NameValueList _items;
        private NameValueList _secondaryItems;
        private StyleList _plotDetails;
        private StyleSet _legendDetails;
        private FontSettings _titleText;
        private List<SeriesEntry> _entries;

        public ChartModel()
        {
            _entries = new List<SeriesEntry>();
        }

        public ChartModel Clone()
        {
            // Each of the five object fields is cloned through its own Clone, which copies nested
            // lists and styles too. Only the contents of SeriesEntry items stay shallow, because
            // SeriesEntry.Clone uses CloneableBase.Clone.
            var cln = (ChartModel)MemberwiseClone();
            if (_items != null)
                cln._items = _items.Clone();
            if (_secondaryItems != null)
                cln._secondaryItems = _secondaryItems.Clone();
            if (_plotDetails != null)
                cln._plotDetails = _plotDetails.Clone();
            if (_legendDetails != null)
                cln._legendDetails = _legendDetails.Clone();
            if (_titleText != null)
                cln._titleText = _titleText.Clone();
            if (_entries != null)
            {
                cln._entries = new List<SeriesEntry>();
                // Example: two entries, the first holding one DataSeries2, give a new two-entry
                // list. In it, the first entry holds a new DataSeries2 whose Values list is the
                // original's.
                foreach (var _e in _entries)
                    cln._entries.Add(_e.Clone());
            }
            return cln;
        }

        public NameValueList Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public NameValueList SecondaryItems
        {
            get
            {
                return _secondaryItems;
            }
            set
            {
                _secondaryItems = value;
            }
        }

        public StyleList PlotDetails
        {
            get
            {
                return _plotDetails;
            }
            set
            {
                _plotDetails = value;
            }
        }

        public StyleSet LegendDetails
        {
            get
            {
                return _legendDetails;
            }
            set
            {
                _legendDetails = value;
            }
        }

        public FontSettings TitleText
        {
            get
            {
                return _titleText;
            }
            set
            {
                _titleText = value;
            }
        }

        public List<SeriesEntry> Entries
        {
            get
            {
                return _entries;
            }
            set
            {
                _entries = value;
            }
        }
    }
    #endregion ChartModel

    #region ValueTracker

    /// <summary>
    /// Three values, each paired with a flag that its setter raises, so a reader can tell an
    /// assigned value from the preset. The flags can also be set or cleared directly through their
    /// own properties.
    /// </summary>
    class ValueTracker
    {
        private LineEndType _value;
        private bool _isValueSet;
        private LineEndSize _mode;
        private bool _isModeSet;
        private LineEndLength _kind;
        private bool _isKindSet;

        public ValueTracker()
        {
            // Mode and Kind start at Medium2 while their flags stay false. Example: a new tracker
            // reads Mode as Medium2 with IsModeSet false; after Mode = Medium2 the value is
            // unchanged but IsModeSet becomes true.
            _mode = LineEndSize.Medium2;
            _kind = LineEndLength.Medium2;
        }

        public ValueTracker Clone()
        {
            return (ValueTracker)MemberwiseClone();
        }

        public LineEndType Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                // Assigning the same value as before still marks it set. Clearing IsValueSet
                // afterwards leaves the stored value in place.
                _isValueSet = true;
            }
        }

        public bool IsValueSet
        {
            get
            {
                return _isValueSet;
            }
            set
            {
                _isValueSet = value;
            }
        }

        public LineEndSize Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
                _isModeSet = true;
            }
        }

        public bool IsModeSet
        {
            get
            {
                return _isModeSet;
            }
            set
            {
                _isModeSet = value;
            }
        }

        public LineEndLength Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                _kind = value;
                _isKindSet = true;
            }
        }

        public bool IsKindSet
        {
            get
            {
                return _isKindSet;
            }
            set
            {
                _isKindSet = value;
            }
        }
    }
    #endregion ValueTracker

    #region MarkerOptions2

    /// <summary>
    /// Has no fields, so Clone just returns a new empty instance of the same runtime type.
    /// </summary>
    class MarkerOptions2
    {
        public MarkerOptions2 Clone()
        {
            return (MarkerOptions2)MemberwiseClone();
        }
    }
    #endregion MarkerOptions2

    #region DataOptions

    /// <summary>
    /// Same empty layout as MarkerOptions2, with a Clone that works the same way.
    /// </summary>
    class DataOptions
    {
        public DataOptions Clone()
        {
            return (DataOptions)MemberwiseClone();
        }
    }
    #endregion DataOptions

    #region BorderOptions

    /// <summary>
    /// Border is created where it is declared, so it has a value from the start, yet IsSet stays
    /// false until the setter runs. IsSet therefore reports an assignment, not whether a value is
    /// present.
    /// </summary>
    class BorderOptions
    {
        private bool _isSet;

        public OoIntSettingD Border
        {
            get
            {
                return _border;
            }
            set
            {
                _border = value;
                _isSet = true;
            }
        }

        public bool IsSet
        {
            get
            {
                return _isSet;
            }
            set
            {
                _isSet = value;
            }
        }

        public BorderOptions Clone()
        {
            return (BorderOptions)MemberwiseClone();
        }

        private OoIntSettingD _border = new OoIntSettingD();
    }
    #endregion BorderOptions

    #region FormatHolder

    /// <summary>
    /// Wraps a LineDashStyle2 with an IsSet flag that the Format setter raises.
    /// </summary>
    class FormatHolder
    {
        private LineDashStyle2 _format;
        private bool _isSet;

        public LineDashStyle2 Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
                _isSet = true;
            }
        }

        public bool IsSet
        {
            get
            {
                return _isSet;
            }
            set
            {
                _isSet = value;
            }
        }

        /// <summary>
        /// Lets a bare LineDashStyle2 be assigned wherever a FormatHolder is expected, such as
        /// ChartSeriesOptions3.LineOptions. The initializer goes through the Format setter, so the
        /// result always has IsSet true.
        /// </summary>
        public static implicit operator FormatHolder(LineDashStyle2 style)
        {
            return new FormatHolder() { Format = style };
        }

        public FormatHolder Clone()
        {
            return (FormatHolder)MemberwiseClone();
        }
    }
    #endregion FormatHolder

    #region RangePair

    /// <summary>
    /// Both members are created where they are declared, so First and Second each hold a value on a
    /// new pair. Unlike BorderOptions, this class has no flag recording assignment.
    /// </summary>
    class RangePair
    {
        public OoIntSettingD First
        {
            get
            {
                return _first;
            }
            set
            {
                _first = value;
            }
        }

        public OoIntSettingD Second
        {
            get
            {
                return _second;
            }
            set
            {
                _second = value;
            }
        }

        public RangePair Clone()
        {
            return (RangePair)MemberwiseClone();
        }

        private OoIntSettingD _first = new OoIntSettingD();
        private OoIntSettingD _second = new OoIntSettingD();
    }
    #endregion RangePair

    #region RangeList

    /// <summary>
    /// Same pattern as NameValueList: it starts empty, carries IsEnabled, and Clone rebuilds the
    /// list by cloning each RangePair in order. A null pair would throw during Clone.
    /// </summary>
    class RangeList
    {
        private List<RangePair> _ranges;
        private bool _isEnabled;

        public RangeList()
        {
            _ranges = new List<RangePair>();
        }

        public RangeList Clone()
        {
            var cln = (RangeList)MemberwiseClone();
            if (_ranges != null)
            {
                cln._ranges = new List<RangePair>();
                foreach (var _r in _ranges)
                    cln._ranges.Add(_r.Clone());
            }
            return cln;
        }

        public List<RangePair> Ranges
        {
            get
            {
                return _ranges;
            }
            set
            {
                _ranges = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
            }
        }
    }
    #endregion RangeList

    #region ChartSeriesOptions3

    /// <summary>
    /// Collects line, fill, border and label settings for a series together with two value
    /// trackers. Clone copies the twelve object fields and leaves Kind, Mode, AxisKind and
    /// SeriesIndex to the memberwise copy.
    /// </summary>
    class ChartSeriesOptions3
    {
        private ChartPlotArea _title;
        private ChartFloor _plotArea;
        private ChartDataSeries _legend;
        private ChartAxisLink _axis;
        private FormatHolder _lineOptions;
        private RangeList _fillOptions;
        private DataOptions _markerOptions;
        private MarkerOptions2 _dataOptions;
        private BorderOptions _borderOptions;
        private ValueTracker _valueTrackerA;
        private ValueTracker _valueTrackerB;
        private ShapeItemList _dataLabels;
        /// <summary>
        /// Nullable and starts null, so an unset Kind reads as null rather than as any
        /// LineCapStyle2 member.
        /// </summary>
        private LineCapStyle2? _kind;
        private LineCompoundType _mode;
        private PenAlignment _axisKind;
        private long _seriesIndex = -1L;

        public ChartSeriesOptions3()
        {
            _seriesIndex = -1L;
            // Presets Mode and AxisKind to the same members their DefaultValue attributes name.
            _mode = LineCompoundType.Single2;
            _axisKind = PenAlignment.Center2;
        }

        public ChartSeriesOptions3 Clone()
        {
            // The memberwise copy carries Kind, Mode, AxisKind and SeriesIndex. The lines below
            // replace each non-null object field with its own copy.
            var cln = (ChartSeriesOptions3)MemberwiseClone();
            if (_title != null)
                cln._title = _title.Clone();
            if (_plotArea != null)
                cln._plotArea = _plotArea.Clone();
            if (_legend != null)
                cln._legend = _legend.Clone();
            if (_axis != null)
                cln._axis = _axis.Clone();
            if (_lineOptions != null)
                cln._lineOptions = _lineOptions.Clone();
            if (_fillOptions != null)
                cln._fillOptions = _fillOptions.Clone();
            if (_markerOptions != null)
                cln._markerOptions = _markerOptions.Clone();
            if (_dataOptions != null)
                cln._dataOptions = _dataOptions.Clone();
            if (_borderOptions != null)
                cln._borderOptions = _borderOptions.Clone();
            if (_valueTrackerA != null)
                cln._valueTrackerA = _valueTrackerA.Clone();
            if (_valueTrackerB != null)
                cln._valueTrackerB = _valueTrackerB.Clone();
            if (_dataLabels != null)
                cln._dataLabels = _dataLabels.Clone();

            return cln;
        }

        public ChartPlotArea Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        public ChartFloor PlotArea
        {
            get
            {
                return _plotArea;
            }
            set
            {
                _plotArea = value;
            }
        }

        public ChartDataSeries Legend
        {
            get
            {
                return _legend;
            }
            set
            {
                _legend = value;
            }
        }

        public ChartAxisLink Axis
        {
            get
            {
                return _axis;
            }
            set
            {
                _axis = value;
            }
        }

        public FormatHolder LineOptions
        {
            get
            {
                return _lineOptions;
            }
            set
            {
                _lineOptions = value;
            }
        }

        public RangeList FillOptions
        {
            get
            {
                return _fillOptions;
            }
            set
            {
                _fillOptions = value;
            }
        }

        public DataOptions MarkerOptions
        {
            get
            {
                return _markerOptions;
            }
            set
            {
                _markerOptions = value;
            }
        }

        public MarkerOptions2 DataOptions
        {
            get
            {
                return _dataOptions;
            }
            set
            {
                _dataOptions = value;
            }
        }

        public BorderOptions BorderOptions
        {
            get
            {
                return _borderOptions;
            }
            set
            {
                _borderOptions = value;
            }
        }

        public ValueTracker ValueTrackerA
        {
            get
            {
                return _valueTrackerA;
            }
            set
            {
                _valueTrackerA = value;
            }
        }

        public ValueTracker ValueTrackerB
        {
            get
            {
                return _valueTrackerB;
            }
            set
            {
                _valueTrackerB = value;
            }
        }

        public ShapeItemList DataLabels
        {
            get
            {
                return _dataLabels;
            }
            set
            {
                _dataLabels = value;
            }
        }

        [DefaultValue(0)]
        public long SeriesIndex
        {
            get
            {
                return _seriesIndex;
            }
            set
            {
                _seriesIndex = value;
            }
        }

        [DefaultValue(LineCapStyle2.Flat2)]
        public LineCapStyle2? Kind
        {
            get
            {
                return _kind;
            }
            set
            {
                _kind = value;
            }
        }

        [DefaultValue(LineCompoundType.Single2)]
        public LineCompoundType Mode
        {
            get
            {
                return _mode;
            }
            set
            {
                _mode = value;
            }
        }

        [DefaultValue(PenAlignment.Center2)]
        public PenAlignment AxisKind
        {
            get
            {
                return _axisKind;
            }
            set
            {
                _axisKind = value;
            }
        }
    }
    #endregion ChartSeriesOptions3

    #region ChartOptions3

    /// <summary>
    /// Top of the chart option graph. Among other parts it holds a ChartModel, PlotOptions, a
    /// ChartSeriesOptions3, a ChartStyle and a ShapeObject, and it implements IFormatHolder.
    /// </summary>
    class ChartOptions3 : IFormatHolder
    {
        private LineEndSettings _title;
        private ChartModel _chartModel;
        private PlotOptions _plotOptions;
        private ChartPlotArea _legendOptions;
        private ChartFloor _lineFormat;
        private ChartDataSeries _shadowFormat;
        private ChartDataPoint _format;
        private ChartAxisLink _glowFormat;
        private ChartScatterElement _reflectionFormat;
        private ChartSeriesOptions3 _softEdgeFormat;
        private ChartStyle _seriesOptions;
        private ShapeObject _styleOptions;
        private ChartSeriesOptions2 _shapeObject;
        private ShapeEffectOptions _layoutOptions;
        private ShapeItemList _anchorOptions;
        private ColorMode _colorMode;

        public ChartOptions3()
        {
            // Presets ColorMode to clr, matching the DefaultValue attribute on the property.
            _colorMode = ColorMode.clr;
        }

        public ChartOptions3 Clone()
        {
            // Fifteen reference fields are replaced when non-null, two of them through DeepClone,
            // and ColorMode comes from the memberwise copy. Cloning StyleOptions runs the full
            // ShapeObject.Clone, including its parent and group recursion.
            var cln = (ChartOptions3)MemberwiseClone();
            if (_title != null)
                cln._title = _title.Clone();
            // ChartModel.Clone copies its lists and series entries in turn, so entries can be
            // added to or removed from the copy's list without touching the original's.
            if (_chartModel != null)
                cln._chartModel = _chartModel.Clone();
            if (_plotOptions != null)
                cln._plotOptions = _plotOptions.Clone();
            if (_legendOptions != null)
                cln._legendOptions = _legendOptions.Clone();
            if (_lineFormat != null)
                cln._lineFormat = _lineFormat.Clone();
            if (_shadowFormat != null)
                cln._shadowFormat = _shadowFormat.Clone();
            if (_format != null)
                cln._format = _format.Clone();
            if (_glowFormat != null)
                cln._glowFormat = _glowFormat.Clone();
            if (_reflectionFormat != null)
                cln._reflectionFormat = _reflectionFormat.Clone();
            if (_softEdgeFormat != null)
                cln._softEdgeFormat = _softEdgeFormat.Clone();
            if (_seriesOptions != null)
                cln._seriesOptions = _seriesOptions.Clone();
            if (_styleOptions != null)
                cln._styleOptions = _styleOptions.Clone();
            if (_shapeObject != null)
                cln._shapeObject = _shapeObject.DeepClone();
            if (_layoutOptions != null)
                cln._layoutOptions = _layoutOptions.DeepClone();
            if (_anchorOptions != null)
                cln._anchorOptions = _anchorOptions.Clone();

            // Example: an instance with only ChartModel and ColorMode set gives a copy with a new
            // ChartModel, the same ColorMode and fourteen null reference fields.
            return cln;
        }

        public LineEndSettings Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        public ChartModel ChartModel
        {
            get
            {
                return _chartModel;
            }
            set
            {
                _chartModel = value;
            }
        }

        public PlotOptions PlotOptions
        {
            get
            {
                return _plotOptions;
            }
            set
            {
                _plotOptions = value;
            }
        }

        public ChartPlotArea LegendOptions
        {
            get
            {
                return _legendOptions;
            }
            set
            {
                _legendOptions = value;
            }
        }

        public ChartFloor LineFormat
        {
            get
            {
                return _lineFormat;
            }
            set
            {
                _lineFormat = value;
            }
        }

        public ChartDataSeries ShadowFormat
        {
            get
            {
                return _shadowFormat;
            }
            set
            {
                _shadowFormat = value;
            }
        }

        public ChartDataPoint Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        public ChartAxisLink GlowFormat
        {
            get
            {
                return _glowFormat;
            }
            set
            {
                _glowFormat = value;
            }
        }

        public ChartScatterElement ReflectionFormat
        {
            get
            {
                return _reflectionFormat;
            }
            set
            {
                _reflectionFormat = value;
            }
        }

        public ChartSeriesOptions3 SoftEdgeFormat
        {
            get
            {
                return _softEdgeFormat;
            }
            set
            {
                _softEdgeFormat = value;
            }
        }

        public ChartStyle SeriesOptions
        {
            get
            {
                return _seriesOptions;
            }
            set
            {
                _seriesOptions = value;
            }
        }

        public ShapeObject StyleOptions
        {
            get
            {
                return _styleOptions;
            }
            set
            {
                _styleOptions = value;
            }
        }

        public ChartSeriesOptions2 ShapeObject
        {
            get
            {
                return _shapeObject;
            }
            set
            {
                _shapeObject = value;
            }
        }

        public ShapeEffectOptions LayoutOptions
        {
            get
            {
                return _layoutOptions;
            }
            set
            {
                _layoutOptions = value;
            }
        }

        public ShapeItemList AnchorOptions
        {
            get
            {
                return _anchorOptions;
            }
            set
            {
                _anchorOptions = value;
            }
        }

        [DefaultValue(ColorMode.clr)]
        public ColorMode ColorMode
        {
            get
            {
                return _colorMode;
            }
            set
            {
                _colorMode = value;
            }
        }
    }
    #endregion ChartOptions3
}
