/*
 * Holds shape, chart-style, text-style and name/value data as mutable objects whose fields sit
 * behind plain get/set properties with no validation. Most classes have a Clone that first makes a
 * MemberwiseClone and then replaces the nested objects and lists it names with fresh copies, so
 * editing the copy leaves the original unchanged. ShapeObject is the hub. Its Clone walks into
 * ShapeText2, ShapeStyle3, ShapeEffects, ShapeGroup and ShapeReference2, and the last two clone
 * their own ShapeObject in turn. Constructors preset only a few fields, such as an empty list or
 * one enum value; every other reference starts null until a caller assigns it.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    #region ShapeStyle3

    /// <summary>
    /// Holds six format objects, and any of them may be null. Clone copies only the ones that are
    /// present. Setters store the given instance without copying, so a caller that keeps a
    /// reference to an assigned object can still change this style afterwards.
    /// </summary>
    class ShapeStyle3
    {
        private ChartPlotArea _fillFormat;
        private ChartFloor _lineFormat;
        private ChartDataSeries _shadowFormat;
        private ChartDataPoint _glowFormat;
        private ChartAxisLink _reflectionFormat;
        private ChartScatterElement _softEdgeFormat;

        public ShapeStyle3 Clone()
        {
            // At this point the copy still shares all six format objects with the original,
            // because MemberwiseClone copies references. The null-guarded lines below break that
            // sharing one field at a time.
            var cln = (ShapeStyle3)MemberwiseClone();
            // A null field is skipped because the memberwise copy already holds null there.
            // Calling Clone on it would throw NullReferenceException.
            if (_fillFormat != null)
                cln._fillFormat = _fillFormat.Clone();
            if (_lineFormat != null)
                cln._lineFormat = _lineFormat.Clone();
            if (_shadowFormat != null)
                cln._shadowFormat = _shadowFormat.Clone();
            if (_glowFormat != null)
                cln._glowFormat = _glowFormat.Clone();
            if (_reflectionFormat != null)
                cln._reflectionFormat = _reflectionFormat.Clone();
            if (_softEdgeFormat != null)
                cln._softEdgeFormat = _softEdgeFormat.Clone();

            // Example: an original with only FillFormat and GlowFormat set gives a copy with two
            // new objects in those fields and null in the other four.
            return cln;
        }

        public ChartPlotArea FillFormat
        {
            get
            {
                return _fillFormat;
            }
            set
            {
                _fillFormat = value;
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

        public ChartDataPoint GlowFormat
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

        public ChartAxisLink ReflectionFormat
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

        public ChartScatterElement SoftEdgeFormat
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
    }
    #endregion ShapeStyle3

    #region ShapeEffects

    /// <summary>
    /// Has the same six format fields as ShapeStyle3, plus Transform3D. ChartStyle stores one of
    /// these as its PlotArea, so this Clone also runs whenever a ChartStyle is cloned.
    /// </summary>
    class ShapeEffects
    {
        private ChartPlotArea _fillFormat;
        private ChartFloor _lineFormat;
        private ChartDataSeries _shadowFormat;
        private ChartDataPoint _glowFormat;
        private ChartAxisLink _reflectionFormat;
        private ChartScatterElement _softEdgeFormat;
        /// <summary>
        /// No line in Clone copies this field explicitly; it reaches the copy only through the
        /// memberwise step.
        /// </summary>
        private BlendMode _transform3D;

        public ShapeEffects Clone()
        {
            // Starting from a full memberwise copy carries Transform3D over without a separate
            // line. The guarded lines then replace the six format references.
            var cln = (ShapeEffects)MemberwiseClone();
            if (_fillFormat != null)
                cln._fillFormat = _fillFormat.Clone();
            if (_lineFormat != null)
                cln._lineFormat = _lineFormat.Clone();
            if (_shadowFormat != null)
                cln._shadowFormat = _shadowFormat.Clone();
            if (_glowFormat != null)
                cln._glowFormat = _glowFormat.Clone();
            if (_reflectionFormat != null)
                cln._reflectionFormat = _reflectionFormat.Clone();
            if (_softEdgeFormat != null)
                cln._softEdgeFormat = _softEdgeFormat.Clone();

            // Example: an instance whose only assigned member is Transform3D gives a copy with the
            // same Transform3D and six null format fields.
            return cln;
        }

        public ChartPlotArea FillFormat
        {
            get
            {
                return _fillFormat;
            }
            set
            {
                _fillFormat = value;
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

        public ChartDataPoint GlowFormat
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

        public ChartAxisLink ReflectionFormat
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

        public ChartScatterElement SoftEdgeFormat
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

        public BlendMode Transform3D
        {
            get
            {
                return _transform3D;
            }
            set
            {
                _transform3D = value;
            }
        }
    }
    #endregion ShapeEffects

    #region ShapeText2

    /// <summary>
    /// Wraps one string. .NET strings cannot change, so sharing the reference in a memberwise copy
    /// cannot let one copy alter the other's text.
    /// </summary>
    class ShapeText2
    {
        private string _text;

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public ShapeText2 Clone()
        {
            return (ShapeText2)MemberwiseClone();
        }
    }
    #endregion ShapeText2

    #region ShapeObject

    /// <summary>
    /// Node of the shape tree. Parent points upward, and Group and SmartArt each hold a further
    /// ShapeObject. The remaining fields hold formatting and content parts, and all of them start
    /// null except DefaultKind.
    /// </summary>
    class ShapeObject
    {
        /// <summary>
        /// Clone copies the parent as well, so a cloned shape points at its own copy of the parent
        /// rather than at the original's. That parent copy in turn clones its own Parent, Group and
        /// other parts.
        /// </summary>
        private ShapeObject _parent;
        private ShapeText2 _text;
        private ShapeSizeLimit _style;
        private ShapeSnapshot _fillFormat;
        private ShapeBookmark _lineFormat;
        private ShapeEffectSet _shadowFormat;
        private ShapeGroup _group;
        private ShapeRenderOptions _picture;
        private ShapeTimeOffset _chart;
        private ShapeIndex _table;
        private ShapeGroupData _comment;
        private ShapeReference2 _smartArt;
        private ScaleOptions2 _hyperlink;
        private BorderSet _markerStyle;
        private ChartAreaFormat _borderStyle;
        private ShapeFormat _fontStyle;
        private ShapeStyle3 _shapeStyle;
        private ShapeEffects _shapeEffects;
        private TextFormat2 _textStyle;
        private PlaceholderOptions _paragraphStyle;
        private ErrorBarOptions2 _listStyle;
        private ChartSeriesFormat _layoutStyle;
        private PaddingOptions _anchorStyle;
        private ChartPlotOptions _widthStyle;
        private ChartLegendOptions2 _heightStyle;
        private ChartTextOptions _positionStyle;
        private RangeSpacing _extensionStyle;
        private PositionOffset _extensionData;
        private BorderSpacing _extensionList;
        private ChartGridOptions _extension;
        private HierarchyLayout _defaultKind;
        /// <summary>
        /// The only string field. Clone leaves the reference shared, which is enough because the
        /// text itself cannot be modified.
        /// </summary>
        private string _description;

        public ShapeObject()
        {
            // Without this line the field would hold the enum's zero value, which need not be sib.
            _defaultKind = HierarchyLayout.sib;
        }

        public ShapeObject Clone()
        {
            // One memberwise copy is followed by 30 null-guarded replacements. Eight of them call
            // DeepClone and the rest call Clone; DefaultKind and Description travel with the
            // memberwise copy alone.
            var cln = (ShapeObject)MemberwiseClone();
            // Parent, Group and SmartArt all lead back into ShapeObject.Clone, so the copy reaches
            // as deep as the parent chain and group nesting go. Those links must form a tree with
            // no path back to an object already being copied, because each level calls Clone
            // again.
            if (_parent != null)
                cln._parent = _parent.Clone();
            if (_text != null)
                cln._text = _text.Clone();
            if (_style != null)
                cln._style = _style.DeepClone();
            if (_fillFormat != null)
                cln._fillFormat = _fillFormat.DeepClone();
            if (_lineFormat != null)
                cln._lineFormat = _lineFormat.DeepClone();
            if (_shadowFormat != null)
                cln._shadowFormat = _shadowFormat.DeepClone();
            // ShapeGroup.Clone clones its own ShapeObject, so a grouped child shape is copied
            // through this same method.
            if (_group != null)
                cln._group = _group.Clone();
            if (_picture != null)
                cln._picture = _picture.DeepClone();
            if (_chart != null)
                cln._chart = _chart.DeepClone();
            if (_table != null)
                cln._table = _table.DeepClone();
            if (_comment != null)
                cln._comment = _comment.DeepClone();
            // ShapeReference2.Clone also copies its ShapeObject, which gives a second path of
            // recursion besides Group.
            if (_smartArt != null)
                cln._smartArt = _smartArt.Clone();
            if (_hyperlink != null)
                cln._hyperlink = _hyperlink.Clone();
            if (_markerStyle != null)
                cln._markerStyle = _markerStyle.Clone();
            if (_borderStyle != null)
                cln._borderStyle = _borderStyle.Clone();
            if (_fontStyle != null)
                cln._fontStyle = _fontStyle.Clone();
            if (_shapeStyle != null)
                cln._shapeStyle = _shapeStyle.Clone();
            if (_shapeEffects != null)
                cln._shapeEffects = _shapeEffects.Clone();
            if (_textStyle != null)
                cln._textStyle = _textStyle.Clone();
            if (_paragraphStyle != null)
                cln._paragraphStyle = _paragraphStyle.Clone();
            if (_listStyle != null)
                cln._listStyle = _listStyle.Clone();
            if (_layoutStyle != null)
                cln._layoutStyle = _layoutStyle.Clone();
            if (_anchorStyle != null)
                cln._anchorStyle = _anchorStyle.Clone();
            if (_widthStyle != null)
                cln._widthStyle = _widthStyle.Clone();
            if (_heightStyle != null)
                cln._heightStyle = _heightStyle.Clone();
            if (_positionStyle != null)
                cln._positionStyle = _positionStyle.Clone();
            if (_extensionStyle != null)
                cln._extensionStyle = _extensionStyle.Clone();
            if (_extensionData != null)
                cln._extensionData = _extensionData.Clone();
            if (_extensionList != null)
                cln._extensionList = _extensionList.Clone();
            if (_extension != null)
                cln._extension = _extension.Clone();

            // Example: a shape with only Text and ShapeStyle set gives a copy where Text and
            // ShapeStyle are new objects, the other 28 references are null, and DefaultKind equals
            // the original's.
            return cln;
        }

        /// <summary>
        /// The setter only stores the reference; nothing on the parent object is updated or told
        /// about this shape.
        /// </summary>
        public ShapeObject Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        public ShapeText2 Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }

        public ShapeSizeLimit Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        public ShapeSnapshot FillFormat
        {
            get
            {
                return _fillFormat;
            }
            set
            {
                _fillFormat = value;
            }
        }

        public ShapeBookmark LineFormat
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

        public ShapeEffectSet ShadowFormat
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

        /// <summary>
        /// Assigning a ShapeGroup shares that instance with the caller. The group's inner shape is
        /// copied only when this shape is cloned.
        /// </summary>
        public ShapeGroup Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
            }
        }

        public ShapeRenderOptions Picture
        {
            get
            {
                return _picture;
            }
            set
            {
                _picture = value;
            }
        }

        public ShapeTimeOffset Chart
        {
            get
            {
                return _chart;
            }
            set
            {
                _chart = value;
            }
        }

        public ShapeIndex Table
        {
            get
            {
                return _table;
            }
            set
            {
                _table = value;
            }
        }

        public ShapeGroupData Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                _comment = value;
            }
        }

        public ShapeReference2 SmartArt
        {
            get
            {
                return _smartArt;
            }
            set
            {
                _smartArt = value;
            }
        }

        public ScaleOptions2 Hyperlink
        {
            get
            {
                return _hyperlink;
            }
            set
            {
                _hyperlink = value;
            }
        }

        public BorderSet MarkerStyle
        {
            get
            {
                return _markerStyle;
            }
            set
            {
                _markerStyle = value;
            }
        }

        public ChartAreaFormat BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
            }
        }

        public ShapeFormat FontStyle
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

        public ShapeStyle3 ShapeStyle
        {
            get
            {
                return _shapeStyle;
            }
            set
            {
                _shapeStyle = value;
            }
        }

        public ShapeEffects ShapeEffects
        {
            get
            {
                return _shapeEffects;
            }
            set
            {
                _shapeEffects = value;
            }
        }

        public TextFormat2 TextStyle
        {
            get
            {
                return _textStyle;
            }
            set
            {
                _textStyle = value;
            }
        }

        public PlaceholderOptions ParagraphStyle
        {
            get
            {
                return _paragraphStyle;
            }
            set
            {
                _paragraphStyle = value;
            }
        }

        public ErrorBarOptions2 ListStyle
        {
            get
            {
                return _listStyle;
            }
            set
            {
                _listStyle = value;
            }
        }

        public ChartSeriesFormat LayoutStyle
        {
            get
            {
                return _layoutStyle;
            }
            set
            {
                _layoutStyle = value;
            }
        }

        public PaddingOptions AnchorStyle
        {
            get
            {
                return _anchorStyle;
            }
            set
            {
                _anchorStyle = value;
            }
        }

        public ChartPlotOptions WidthStyle
        {
            get
            {
                return _widthStyle;
            }
            set
            {
                _widthStyle = value;
            }
        }

        public ChartLegendOptions2 HeightStyle
        {
            get
            {
                return _heightStyle;
            }
            set
            {
                _heightStyle = value;
            }
        }

        public ChartTextOptions PositionStyle
        {
            get
            {
                return _positionStyle;
            }
            set
            {
                _positionStyle = value;
            }
        }

        public RangeSpacing ExtensionStyle
        {
            get
            {
                return _extensionStyle;
            }
            set
            {
                _extensionStyle = value;
            }
        }

        public PositionOffset ExtensionData
        {
            get
            {
                return _extensionData;
            }
            set
            {
                _extensionData = value;
            }
        }

        public BorderSpacing ExtensionList
        {
            get
            {
                return _extensionList;
            }
            set
            {
                _extensionList = value;
            }
        }

        public ChartGridOptions Extension
        {
            get
            {
                return _extension;
            }
            set
            {
                _extension = value;
            }
        }

        /// <summary>
        /// The attribute lets code that reads DefaultValue treat sib as the unset state. It
        /// matches the value the constructor assigns.
        /// </summary>
        [DefaultValue(HierarchyLayout.sib)]
        public HierarchyLayout DefaultKind
        {
            get
            {
                return _defaultKind;
            }
            set
            {
                _defaultKind = value;
            }
        }

        /// <summary>
        /// Null by default; Clone passes the same string reference to the copy.
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
    }
    #endregion ShapeObject

    #region ShapeGroup

    /// <summary>
    /// Wraps one ShapeObject. This Clone and ShapeObject.Clone call each other, so copying either
    /// one copies the whole nested tree beneath it.
    /// </summary>
    class ShapeGroup
    {
        private ShapeObject _shapeObject;

        public ShapeObject ShapeObject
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

        public ShapeGroup Clone()
        {
            // A memberwise copy is enough for the wrapper itself. The inner shape is then
            // replaced, so edits to the copy's shape leave the original's shape untouched.
            var cln = (ShapeGroup)MemberwiseClone();
            if (_shapeObject != null)
                cln._shapeObject = _shapeObject.Clone();

            return cln;
        }
    }
    #endregion ShapeGroup

    #region ShapeReference2

    /// <summary>
    /// Pairs a ShapeObject with a Transform value. Only the shape is cloned explicitly; Transform
    /// comes from the memberwise copy.
    /// </summary>
    class ShapeReference2
    {
        private ShapeObject _shapeObject;
        private BlendMode _transform;

        public ShapeReference2 Clone()
        {
            var cln = (ShapeReference2)MemberwiseClone();
            if (_shapeObject != null)
                cln._shapeObject = _shapeObject.Clone();

            return cln;
        }

        public ShapeObject ShapeObject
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

        public BlendMode Transform
        {
            get
            {
                return _transform;
            }
            set
            {
                _transform = value;
            }
        }
    }
    #endregion ShapeReference2

    #region ChartStyle

    /// <summary>
    /// Collects eight parts for chart elements. Every one of its eight field types also appears as
    /// a field type of ShapeObject, and PlotArea uses ShapeEffects.
    /// </summary>
    class ChartStyle
    {
        private ScaleOptions2 _title;
        private ShapeEffects _plotArea;
        private TextFormat2 _legend;
        private ChartSeriesFormat _axis;
        private ChartPlotOptions _series;
        private ChartLegendOptions2 _dataLabels;
        private ChartTextOptions _gridlines;
        private PositionOffset _markers;

        public ChartStyle Clone()
        {
            // All eight fields are references, so each needs its own null-guarded Clone; no value
            // field depends on the memberwise copy alone.
            var cln = (ChartStyle)MemberwiseClone();
            if (_title != null)
                cln._title = _title.Clone();
            if (_plotArea != null)
                cln._plotArea = _plotArea.Clone();
            if (_legend != null)
                cln._legend = _legend.Clone();
            if (_axis != null)
                cln._axis = _axis.Clone();
            if (_series != null)
                cln._series = _series.Clone();
            if (_dataLabels != null)
                cln._dataLabels = _dataLabels.Clone();
            if (_gridlines != null)
                cln._gridlines = _gridlines.Clone();
            if (_markers != null)
                cln._markers = _markers.Clone();

            // Example: with only Title and Markers set, the copy gets two new objects and six
            // nulls.
            return cln;
        }

        public ScaleOptions2 Title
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

        public ShapeEffects PlotArea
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

        public TextFormat2 Legend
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

        public ChartSeriesFormat Axis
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

        public ChartPlotOptions Series
        {
            get
            {
                return _series;
            }
            set
            {
                _series = value;
            }
        }

        public ChartLegendOptions2 DataLabels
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

        public ChartTextOptions Gridlines
        {
            get
            {
                return _gridlines;
            }
            set
            {
                _gridlines = value;
            }
        }

        public PositionOffset Markers
        {
            get
            {
                return _markers;
            }
            set
            {
                _markers = value;
            }
        }
    }
    #endregion ChartStyle

    #region ChartContainer

    /// <summary>
    /// Holds a ChartStyle and a ShapeObject side by side and defines no Clone. Its setters share
    /// the assigned instances, so a copy has to be built from ChartStyle.Clone and
    /// ShapeObject.Clone separately.
    /// </summary>
    class ChartContainer
    {
        private ChartStyle _chartStyle;
        private ShapeObject _shapeObject;

        public ChartStyle ChartStyle
        {
            get
            {
                return _chartStyle;
            }
            set
            {
                _chartStyle = value;
            }
        }

        public ShapeObject ShapeObject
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
    }
    #endregion ChartContainer

    #region NameValuePair

    /// <summary>
    /// Both members are strings, so the memberwise Clone already gives a fully separate pair.
    /// </summary>
    class NameValuePair
    {
        private string _name;
        private string _value;

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public NameValuePair Clone()
        {
            return (NameValuePair)MemberwiseClone();
        }
    }
    #endregion NameValuePair

    #region NameValueList

    /// <summary>
    /// An ordered list of pairs with an enabled flag. Items is a plain List, so duplicate names and
    /// null entries are accepted on insert, but Clone requires every entry to be non-null.
    /// </summary>
    class NameValueList
    {
        private List<NameValuePair> _items;
        private bool _isEnabled;

        public NameValueList()
        {
            // Starting with an empty list lets callers Add without a null check. The setter can
            // still replace it with null, and Clone keeps that null.
            _items = new List<NameValuePair>();
        }

        public List<NameValuePair> Items
        {
            get
            {
                return _items;
            }
            // Replaces the whole list reference. The incoming list is not copied, so later changes
            // the caller makes to it show up here.
            set
            {
                _items = value;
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

        public NameValueList Clone()
        {
            // The memberwise copy brings IsEnabled and a shared list reference. The block below
            // swaps in a new list, so adding to or removing from the copy does not change the
            // original.
            var cln = (NameValueList)MemberwiseClone();

            if (_items != null)
            {
                cln._items = new List<NameValuePair>();
                // Each pair is cloned in order, so indexes match between original and copy, and a
                // null entry would throw NullReferenceException here. Example: pairs (a,1) and
                // (b,2) give a new list of two new pairs that hold the same strings.
                foreach (var _v in _items)
                    cln._items.Add(_v.Clone());
            }
            return cln;
        }
    }
    #endregion NameValueList

    #region LinkTarget

    /// <summary>
    /// Two strings with no validation; Address is stored exactly as given. TextStyle,
    /// ParagraphStyle and LinkedStyle each hold one of these and clone it.
    /// </summary>
    class LinkTarget
    {
        private string _address;
        private string _displayText;

        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
            }
        }

        public string DisplayText
        {
            get
            {
                return _displayText;
            }
            set
            {
                _displayText = value;
            }
        }

        public LinkTarget Clone()
        {
            return (LinkTarget)MemberwiseClone();
        }
    }
    #endregion LinkTarget

    #region FontSettings

    /// <summary>
    /// Every member is a string, so the memberwise Clone yields a copy that cannot affect the
    /// original.
    /// </summary>
    class FontSettings
    {
        private string _family;
        /// <summary>
        /// Kept as text, so no numeric range or unit is checked; any string, including an empty
        /// one, is stored unchanged.
        /// </summary>
        private string _size;
        private string _color;
        private string _style;

        public string Family
        {
            get
            {
                return _family;
            }
            set
            {
                _family = value;
            }
        }

        public string Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public string Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        public string Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        public FontSettings Clone()
        {
            return (FontSettings)MemberwiseClone();
        }
    }
    #endregion FontSettings

    #region TextStyle

    /// <summary>
    /// Has the same members as ParagraphStyle. Link is the only mutable object, so it is the only
    /// field Clone replaces; the six strings can be shared because they cannot change.
    /// </summary>
    class TextStyle
    {
        private LinkTarget _link;
        private string _fontFamily;
        private string _fontSize;
        private string _fontColor;
        private string _fontStyle;
        private string _alignment;
        private string _spacing;

        public TextStyle Clone()
        {
            // Example: a style with Link null and FontSize set gives a copy with Link still null
            // and the same FontSize string.
            var cln = (TextStyle)MemberwiseClone();
            if (_link != null)
                cln._link = _link.Clone();

            return cln;
        }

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

        public string FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value;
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

        public string Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
            }
        }

        public string Spacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                _spacing = value;
            }
        }
    }
    #endregion TextStyle

    #region ParagraphStyle

    /// <summary>
    /// Field for field the same as TextStyle but a separate type, which is why StyleList keeps the
    /// two kinds in distinct lists. Clone likewise replaces only Link.
    /// </summary>
    class ParagraphStyle
    {
        private LinkTarget _link;
        private string _fontFamily;
        private string _fontSize;
        private string _fontColor;
        private string _fontStyle;
        private string _alignment;
        private string _spacing;

        public ParagraphStyle Clone()
        {
            var cln = (ParagraphStyle)MemberwiseClone();
            if (_link != null)
                cln._link = _link.Clone();

            return cln;
        }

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

        public string FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value;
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

        public string Alignment
        {
            get
            {
                return _alignment;
            }
            set
            {
                _alignment = value;
            }
        }

        public string Spacing
        {
            get
            {
                return _spacing;
            }
            set
            {
                _spacing = value;
            }
        }
    }
    #endregion ParagraphStyle

    #region LinkedStyle

    /// <summary>
    /// A style name paired with a LinkTarget. StyleSet holds a list of these and clones each one.
    /// </summary>
    class LinkedStyle
    {
        private LinkTarget _link;
        private string _name;

        public LinkedStyle Clone()
        {
            var cln = (LinkedStyle)MemberwiseClone();
            if (_link != null)
                cln._link = _link.Clone();

            return cln;
        }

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

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }
    }
    #endregion LinkedStyle

    #region StyleList

    /// <summary>
    /// Unlike StyleSet and NameValueList it has no constructor, so both lists start null until
    /// assigned. Clone keeps a null list null instead of creating an empty one.
    /// </summary>
    class StyleList
    {
        private List<TextStyle> _textStyles;
        private List<ParagraphStyle> _paragraphStyles;

        public StyleList Clone()
        {
            var cln = (StyleList)MemberwiseClone();
            // Each list is rebuilt element by element in order. Example: two TextStyles and a null
            // ParagraphStyles give a copy with a new two-item TextStyles list and ParagraphStyles
            // still null. A null item inside a list would throw at its Clone call.
            if (_textStyles != null)
            {
                cln._textStyles = new List<TextStyle>();
                foreach (var _ts in _textStyles)
                    cln._textStyles.Add(_ts.Clone());
            }
            if (_paragraphStyles != null)
            {
                cln._paragraphStyles = new List<ParagraphStyle>();
                foreach (var _ps in _paragraphStyles)
                    cln._paragraphStyles.Add(_ps.Clone());
            }
            return cln;
        }

        public List<TextStyle> TextStyles
        {
            get
            {
                return _textStyles;
            }
            set
            {
                _textStyles = value;
            }
        }

        public List<ParagraphStyle> ParagraphStyles
        {
            get
            {
                return _paragraphStyles;
            }
            set
            {
                _paragraphStyles = value;
            }
        }
    }
    #endregion StyleList

    #region StyleSet

    /// <summary>
    /// Follows the NameValueList pattern: an empty list at construction, an IsEnabled flag that
    /// starts false, and a Clone that copies each LinkedStyle.
    /// </summary>
    class StyleSet
    {
        private List<LinkedStyle> _linkedStyles;
        private bool _isEnabled;

        public StyleSet()
        {
            _linkedStyles = new List<LinkedStyle>();
        }

        public StyleSet Clone()
        {
            // IsEnabled comes over with the memberwise copy, so only the list needs replacing.
            var cln = (StyleSet)MemberwiseClone();
            if (_linkedStyles != null)
            {
                cln._linkedStyles = new List<LinkedStyle>();
                foreach (var _ls in _linkedStyles)
                    cln._linkedStyles.Add(_ls.Clone());
            }
            return cln;
        }

        public List<LinkedStyle> LinkedStyles
        {
            get
            {
                return _linkedStyles;
            }
            set
            {
                _linkedStyles = value;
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
    #endregion StyleSet

    #region SizePair

    /// <summary>
    /// A plain pair of ints with no checks. Zero and negative sizes are stored as given, and Clone
    /// copies both numbers directly.
    /// </summary>
    class SizePair
    {
        private int _width;
        private int _height;

        public int Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
            }
        }

        public int Height
        {
            get
            {
                return _height;
            }
            set
            {
                _height = value;
            }
        }

        public SizePair Clone()
        {
            return (SizePair)MemberwiseClone();
        }
    }
    #endregion SizePair
}
