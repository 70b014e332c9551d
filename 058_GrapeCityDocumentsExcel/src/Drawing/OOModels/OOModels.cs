/*
 * Defines mutable data holders that are built with a parameterless constructor, filled through
 * get/set properties, and mostly copied through a Clone method. Each Clone starts from
 * MemberwiseClone, which copies every field as it stands. It then replaces selected non-null
 * reference fields and lists with freshly cloned objects, so those parts of a copy can be edited
 * without touching the source. Clones nest: ShapeProperties reaches DrawingModelCollections, and
 * ExtensionContainer reaches ExtensionContent, ExtensionPart, ExtensionList and ExtensionEntry.
 * Small wrapper types carry implicit conversions so plain values can be assigned to them, and
 * BoolFlag also records whether its value was ever assigned.
 */
using System.Collections.Generic;
using System;
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    /// <summary>
    /// Groups twenty-eight typed lists with a NamedColor and a flag that records whether that color
    /// was assigned. ShapeProperties exposes an instance through ThreeD and copies it with the
    /// Clone below.
    /// </summary>
    internal class DrawingModelCollections
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can Add straight away. A list only
        /// becomes null when a setter assigns null, and Clone then keeps that null in the copy.
        /// </summary>
        public DrawingModelCollections()
        {
            _shapeEntries = new List<OoSettingGroupC>();
            _groupEntries = new List<OoSettingGroupC>();
            _chartEntries = new List<OoEmptyModelA>();
            _textEntries = new List<OoEmptyModelB>();
            _fillEntries = new List<OoEmptyModelC>();
            _frameEntries = new List<OoSettingGroupC>();
            _pathEntries = new List<OoSettingGroupA>();
            _guideEntries = new List<OoSettingGroupB>();
            _layerEntries = new List<OoIntSettingB>();
            _altPathEntries = new List<OoSettingGroupA>();
            _hyperlinkEntries = new List<OoIntSettingA>();
            _lineSegments = new List<OoIntSettingC>();
            _arcSegments = new List<OoIntSettingC>();
            _curveSegments = new List<OoIntSettingC>();
            _cubicSegments = new List<OoIntSettingC>();
            _quadSegments = new List<OoIntSettingC>();
            _closeSegments = new List<OoIntSettingC>();
            _moveSegments = new List<OoIntSettingC>();
            _startSegments = new List<OoIntSettingC>();
            _endSegments = new List<OoIntSettingC>();
            _leftSegments = new List<OoIntSettingC>();
            _rightSegments = new List<OoIntSettingC>();
            _topSegments = new List<OoIntSettingC>();
            _bottomSegments = new List<OoIntSettingC>();
            _innerSegments = new List<OoIntSettingC>();
            _outerSegments = new List<OoIntSettingC>();
            _effectEntries = new List<OoEmptyModelD>();
            _imageEntries = new List<OoEmptyModelE>();
        }

        /// <summary>
        /// MemberwiseClone first copies every field, including _themeSettings and _themeSet, which
        /// get no further treatment. Each non-null list is then swapped for a new list holding each
        /// element's own Clone, in the same order because foreach walks a List by index. Adding,
        /// removing or editing entries in the copy therefore leaves the source lists and their
        /// entries unchanged.
        /// </summary>
        public DrawingModelCollections Clone()
        {
            DrawingModelCollections o = (DrawingModelCollections)MemberwiseClone();
            // A null list is skipped, so the copy keeps the null reference that MemberwiseClone
            // carried over. Each element is dereferenced to call Clone, so a list that holds a
            // null element makes this method throw NullReferenceException.
            if (this._shapeEntries != null)
            {
                o._shapeEntries = new List<OoSettingGroupC>();
                foreach (OoSettingGroupC i in this._shapeEntries)
                {
                    o._shapeEntries.Add(i.Clone());
                }
            }
            if (this._groupEntries != null)
            {
                o._groupEntries = new List<OoSettingGroupC>();
                foreach (OoSettingGroupC i in this._groupEntries)
                {
                    o._groupEntries.Add(i.Clone());
                }
            }
            if (this._chartEntries != null)
            {
                o._chartEntries = new List<OoEmptyModelA>();
                foreach (OoEmptyModelA i in this._chartEntries)
                {
                    o._chartEntries.Add(i.Clone());
                }
            }
            if (this._textEntries != null)
            {
                o._textEntries = new List<OoEmptyModelB>();
                foreach (OoEmptyModelB i in this._textEntries)
                {
                    o._textEntries.Add(i.Clone());
                }
            }
            if (this._fillEntries != null)
            {
                o._fillEntries = new List<OoEmptyModelC>();
                foreach (OoEmptyModelC i in this._fillEntries)
                {
                    o._fillEntries.Add(i.Clone());
                }
            }
            if (this._frameEntries != null)
            {
                o._frameEntries = new List<OoSettingGroupC>();
                foreach (OoSettingGroupC i in this._frameEntries)
                {
                    o._frameEntries.Add(i.Clone());
                }
            }
            if (this._pathEntries != null)
            {
                o._pathEntries = new List<OoSettingGroupA>();
                foreach (OoSettingGroupA i in this._pathEntries)
                {
                    o._pathEntries.Add(i.Clone());
                }
            }
            if (this._guideEntries != null)
            {
                o._guideEntries = new List<OoSettingGroupB>();
                foreach (OoSettingGroupB i in this._guideEntries)
                {
                    o._guideEntries.Add(i.Clone());
                }
            }
            if (this._layerEntries != null)
            {
                o._layerEntries = new List<OoIntSettingB>();
                foreach (OoIntSettingB i in this._layerEntries)
                {
                    o._layerEntries.Add(i.Clone());
                }
            }
            if (this._altPathEntries != null)
            {
                o._altPathEntries = new List<OoSettingGroupA>();
                foreach (OoSettingGroupA i in this._altPathEntries)
                {
                    o._altPathEntries.Add(i.Clone());
                }
            }
            if (this._hyperlinkEntries != null)
            {
                o._hyperlinkEntries = new List<OoIntSettingA>();
                foreach (OoIntSettingA i in this._hyperlinkEntries)
                {
                    o._hyperlinkEntries.Add(i.Clone());
                }
            }
            // The fifteen OoIntSettingC lists go through CloneSettings, which gives the same
            // null-keeping, element-by-element copy as the inline loops above.
            o._lineSegments = CloneSettings(this._lineSegments);
            o._arcSegments = CloneSettings(this._arcSegments);
            o._curveSegments = CloneSettings(this._curveSegments);
            o._cubicSegments = CloneSettings(this._cubicSegments);
            o._quadSegments = CloneSettings(this._quadSegments);
            o._closeSegments = CloneSettings(this._closeSegments);
            o._moveSegments = CloneSettings(this._moveSegments);
            o._startSegments = CloneSettings(this._startSegments);
            o._endSegments = CloneSettings(this._endSegments);
            o._leftSegments = CloneSettings(this._leftSegments);
            o._rightSegments = CloneSettings(this._rightSegments);
            o._topSegments = CloneSettings(this._topSegments);
            o._bottomSegments = CloneSettings(this._bottomSegments);
            o._innerSegments = CloneSettings(this._innerSegments);
            o._outerSegments = CloneSettings(this._outerSegments);
            // The last two lists use inline loops again because their element types are not
            // OoIntSettingC, the only element type CloneSettings accepts.
            if (this._effectEntries != null)
            {
                o._effectEntries = new List<OoEmptyModelD>();
                foreach (OoEmptyModelD i in this._effectEntries)
                {
                    o._effectEntries.Add(i.Clone());
                }
            }
            if (this._imageEntries != null)
            {
                o._imageEntries = new List<OoEmptyModelE>();
                foreach (OoEmptyModelE i in this._imageEntries)
                {
                    o._imageEntries.Add(i.Clone());
                }
            }
            return o;
        }

        /// <summary>
        /// Returns null for a null source and a new empty list for an empty one. Otherwise it
        /// returns a list of the same length holding each element's Clone in order. For example, a
        /// source with three entries yields a fresh three-entry list whose items are distinct
        /// objects from the source items.
        /// </summary>
        private static List<OoIntSettingC> CloneSettings(List<OoIntSettingC> source)
        {
            if (source == null)
            {
                return null;
            }
            List<OoIntSettingC> result = new List<OoIntSettingC>();
            foreach (OoIntSettingC i in source)
            {
                result.Add(i.Clone());
            }
            return result;
        }

        public List<OoSettingGroupC> ShapeEntries { get => _shapeEntries; set => _shapeEntries = value; }
        public List<OoSettingGroupC> GroupEntries { get => _groupEntries; set => _groupEntries = value; }
        public List<OoEmptyModelA> ChartEntries { get => _chartEntries; set => _chartEntries = value; }
        public List<OoEmptyModelB> TextEntries { get => _textEntries; set => _textEntries = value; }
        public List<OoEmptyModelC> FillEntries { get => _fillEntries; set => _fillEntries = value; }
        public List<OoSettingGroupC> FrameEntries { get => _frameEntries; set => _frameEntries = value; }
        public List<OoSettingGroupA> PathEntries { get => _pathEntries; set => _pathEntries = value; }
        public List<OoSettingGroupB> GuideEntries { get => _guideEntries; set => _guideEntries = value; }
        public List<OoIntSettingB> LayerEntries { get => _layerEntries; set => _layerEntries = value; }
        public List<OoSettingGroupA> AltPathEntries { get => _altPathEntries; set => _altPathEntries = value; }
        public List<OoIntSettingA> HyperlinkEntries { get => _hyperlinkEntries; set => _hyperlinkEntries = value; }
        public List<OoIntSettingC> LineSegments { get => _lineSegments; set => _lineSegments = value; }
        public List<OoIntSettingC> ArcSegments { get => _arcSegments; set => _arcSegments = value; }
        public List<OoIntSettingC> CurveSegments { get => _curveSegments; set => _curveSegments = value; }
        public List<OoIntSettingC> CubicSegments { get => _cubicSegments; set => _cubicSegments = value; }
        public List<OoIntSettingC> QuadSegments { get => _quadSegments; set => _quadSegments = value; }
        public List<OoIntSettingC> CloseSegments { get => _closeSegments; set => _closeSegments = value; }
        public List<OoIntSettingC> MoveSegments { get => _moveSegments; set => _moveSegments = value; }
        public List<OoIntSettingC> StartSegments { get => _startSegments; set => _startSegments = value; }
        public List<OoIntSettingC> EndSegments { get => _endSegments; set => _endSegments = value; }
        public List<OoIntSettingC> LeftSegments { get => _leftSegments; set => _leftSegments = value; }
        public List<OoIntSettingC> RightSegments { get => _rightSegments; set => _rightSegments = value; }
        public List<OoIntSettingC> TopSegments { get => _topSegments; set => _topSegments = value; }
        public List<OoIntSettingC> BottomSegments { get => _bottomSegments; set => _bottomSegments = value; }
        public List<OoIntSettingC> InnerSegments { get => _innerSegments; set => _innerSegments = value; }
        public List<OoIntSettingC> OuterSegments { get => _outerSegments; set => _outerSegments = value; }
        public List<OoEmptyModelD> EffectEntries { get => _effectEntries; set => _effectEntries = value; }
        public List<OoEmptyModelE> ImageEntries { get => _imageEntries; set => _imageEntries = value; }
        /// <summary>
        /// The setter also sets _themeSet to true, even when the value assigned is null, so
        /// ThemeSet tells "assigned" apart from "never assigned". Because ThemeSet has its own
        /// setter, the flag can be cleared again without touching the stored color.
        /// </summary>
        public NamedColor ThemeSettings { get => _themeSettings; set { _themeSettings = value; _themeSet = true; } }
        public bool ThemeSet { get => _themeSet; set => _themeSet = value; }
        private List<OoSettingGroupC> _shapeEntries;
        private List<OoSettingGroupC> _groupEntries;
        private List<OoEmptyModelA> _chartEntries;
        private List<OoEmptyModelB> _textEntries;
        private List<OoEmptyModelC> _fillEntries;
        private List<OoSettingGroupC> _frameEntries;
        private List<OoSettingGroupA> _pathEntries;
        private List<OoSettingGroupB> _guideEntries;
        private List<OoIntSettingB> _layerEntries;
        private List<OoSettingGroupA> _altPathEntries;
        private List<OoIntSettingA> _hyperlinkEntries;
        private List<OoIntSettingC> _lineSegments;
        private List<OoIntSettingC> _arcSegments;
        private List<OoIntSettingC> _curveSegments;
        private List<OoIntSettingC> _cubicSegments;
        private List<OoIntSettingC> _quadSegments;
        private List<OoIntSettingC> _closeSegments;
        private List<OoIntSettingC> _moveSegments;
        private List<OoIntSettingC> _startSegments;
        private List<OoIntSettingC> _endSegments;
        private List<OoIntSettingC> _leftSegments;
        private List<OoIntSettingC> _rightSegments;
        private List<OoIntSettingC> _topSegments;
        private List<OoIntSettingC> _bottomSegments;
        private List<OoIntSettingC> _innerSegments;
        private List<OoIntSettingC> _outerSegments;
        private List<OoEmptyModelD> _effectEntries;
        private List<OoEmptyModelE> _imageEntries;
        private NamedColor _themeSettings;
        private bool _themeSet;
    }

    /// <summary>
    /// Wraps one list of OoModelBase items. The constructor makes the list empty, and Clone
    /// rebuilds it so the copy owns separate item objects.
    /// </summary>
    internal class ShapeItemList
    {
        public ShapeItemList()
        {
            _items = new List<OoModelBase>();
        }

        /// <summary>
        /// Each item is copied through its own Clone, in list order. A null list stays null in the
        /// copy, and a null item would throw when its Clone is called.
        /// </summary>
        public ShapeItemList Clone()
        {
            ShapeItemList o = (ShapeItemList)MemberwiseClone();
            if (this._items != null)
            {
                o._items = new List<OoModelBase>();
                foreach (OoModelBase i in this._items)
                {
                    o._items.Add(i.Clone());
                }
            }
            return o;
        }

        public List<OoModelBase> Items { get => _items; set => _items = value; }
        private List<OoModelBase> _items;
    }

    /// <summary>
    /// Holds two OoLongRangeA references that stay null until they are set. This class defines no
    /// Clone of its own.
    /// </summary>
    internal class ConnectorEnds
    {
        public ConnectorEnds()
        {
        }

        public OoLongRangeA Start { get => _start; set => _start = value; }
        public OoLongRangeA End { get => _end; set => _end = value; }
        private OoLongRangeA _start;
        private OoLongRangeA _end;
    }

    /// <summary>
    /// Describes one end setting as a head style, a tail style, a size and two enable flags.
    /// </summary>
    internal class LineEndSettings
    {
        /// <summary>
        /// DefaultValueAttribute only describes a default to designers and serializers and never
        /// sets a field. The constructor therefore writes the same values the attributes declare,
        /// and also sets Size to zero, which has no attribute.
        /// </summary>
        public LineEndSettings()
        {
            _size = 0;
            _headEnabled = false;
            _tailEnabled = false;
        }

        /// <summary>
        /// HeadStyle and TailStyle each get their own clone when non-null. Size and the two flags
        /// are value types, so MemberwiseClone already gives the copy independent values.
        /// </summary>
        public LineEndSettings Clone()
        {
            LineEndSettings o = (LineEndSettings)MemberwiseClone();
            if (_headStyle != null)
            {
                o._headStyle = _headStyle.Clone();
            }
            if (_tailStyle != null)
            {
                o._tailStyle = _tailStyle.Clone();
            }
            return o;
        }

        public OoLongRangeB HeadStyle { get => _headStyle; set => _headStyle = value; }
        public OoLongRangeC TailStyle { get => _tailStyle; set => _tailStyle = value; }
        public int Size { get => _size; set => _size = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool HeadEnabled { get => _headEnabled; set => _headEnabled = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool TailEnabled { get => _tailEnabled; set => _tailEnabled = value; }
        private OoLongRangeB _headStyle;
        private OoLongRangeC _tailStyle;
        private int _size;
        private bool _headEnabled;
        private bool _tailEnabled;
    }

    /// <summary>
    /// Holds head and tail references for both the start and the end, together with a weight and
    /// one enable flag for each end.
    /// </summary>
    internal class LineEndPair
    {
        public LineEndPair()
        {
            // Set here to match the DefaultValue attributes on Weight, StartEnabled and
            // EndEnabled, since those attributes alone would not initialize anything.
            _weight = 0;
            _startEnabled = false;
            _endEnabled = false;
        }

        /// <summary>
        /// Each of the four references is checked and cloned on its own. For example, a pair with
        /// only EndTail set yields a copy with three null references and one newly cloned EndTail.
        /// </summary>
        public LineEndPair Clone()
        {
            LineEndPair o = (LineEndPair)MemberwiseClone();
            if (_startHead != null)
            {
                o._startHead = _startHead.Clone();
            }
            if (_startTail != null)
            {
                o._startTail = _startTail.Clone();
            }
            if (_endHead != null)
            {
                o._endHead = _endHead.Clone();
            }
            if (_endTail != null)
            {
                o._endTail = _endTail.Clone();
            }
            return o;
        }

        public OoLongRangeB StartHead { get => _startHead; set => _startHead = value; }
        public OoLongRangeC StartTail { get => _startTail; set => _startTail = value; }
        public OoLongRangeB EndHead { get => _endHead; set => _endHead = value; }
        public OoLongRangeC EndTail { get => _endTail; set => _endTail = value; }
        [System.ComponentModel.DefaultValue(0)]
        public int Weight { get => _weight; set => _weight = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool StartEnabled { get => _startEnabled; set => _startEnabled = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool EndEnabled { get => _endEnabled; set => _endEnabled = value; }
        private OoLongRangeB _startHead;
        private OoLongRangeC _startTail;
        private OoLongRangeB _endHead;
        private OoLongRangeC _endTail;
        private int _weight;
        private bool _startEnabled;
        private bool _endEnabled;
    }

    /// <summary>
    /// Holds only long fields, so MemberwiseClone alone produces a copy that shares nothing with
    /// the source.
    /// </summary>
    internal class LongTriple
    {
        public LongTriple()
        {
        }

        public LongTriple Clone()
        {
            LongTriple o = (LongTriple)MemberwiseClone();
            return o;
        }

        public long Primary { get => _primary; set => _primary = value; }
        public long Secondary { get => _secondary; set => _secondary = value; }
        public long Tertiary { get => _tertiary; set => _tertiary = value; }
        private long _primary;
        private long _secondary;
        private long _tertiary;
    }

    /// <summary>
    /// Has the same three long fields and the same value-only Clone as LongTriple, but it is a
    /// separate type, so an instance of one cannot be assigned where the other is expected.
    /// </summary>
    internal class LongTriple2
    {
        public LongTriple2()
        {
        }

        public LongTriple2 Clone()
        {
            LongTriple2 o = (LongTriple2)MemberwiseClone();
            return o;
        }

        public long Primary { get => _primary; set => _primary = value; }
        public long Secondary { get => _secondary; set => _secondary = value; }
        public long Tertiary { get => _tertiary; set => _tertiary = value; }
        private long _primary;
        private long _secondary;
        private long _tertiary;
    }

    /// <summary>
    /// Has the same shape as LongTriple with int fields; its Clone is again a complete copy through
    /// MemberwiseClone.
    /// </summary>
    internal class IntTriple
    {
        public IntTriple()
        {
        }

        public IntTriple Clone()
        {
            IntTriple o = (IntTriple)MemberwiseClone();
            return o;
        }

        public int Primary { get => _primary; set => _primary = value; }
        public int Secondary { get => _secondary; set => _secondary = value; }
        public int Tertiary { get => _tertiary; set => _tertiary = value; }
        private int _primary;
        private int _secondary;
        private int _tertiary;
    }

    /// <summary>
    /// Holds one OoIntSettingD for each of the four edges.
    /// </summary>
    internal class EdgeValues
    {
        public EdgeValues()
        {
        }

        /// <summary>
        /// Each edge starts as its own new OoIntSettingD. The copy gets its own clone of each
        /// non-null edge.
        /// </summary>
        public EdgeValues Clone()
        {
            EdgeValues o = (EdgeValues)MemberwiseClone();
            if (_left != null)
            {
                o._left = _left.Clone();
            }
            if (_top != null)
            {
                o._top = _top.Clone();
            }
            if (_right != null)
            {
                o._right = _right.Clone();
            }
            if (_bottom != null)
            {
                o._bottom = _bottom.Clone();
            }
            return o;
        }

        /// <summary>
        /// The setters accept null. Clone skips a null edge, so the copy keeps null there instead
        /// of getting a new object.
        /// </summary>
        [System.ComponentModel.DefaultValue(0)]
        public OoIntSettingD Left { get => _left; set => _left = value; }
        [System.ComponentModel.DefaultValue(0)]
        public OoIntSettingD Top { get => _top; set => _top = value; }
        [System.ComponentModel.DefaultValue(0)]
        public OoIntSettingD Right { get => _right; set => _right = value; }
        [System.ComponentModel.DefaultValue(0)]
        public OoIntSettingD Bottom { get => _bottom; set => _bottom = value; }
        /// <summary>
        /// Each initializer creates its own object. Changing a member of Left on one instance
        /// therefore never shows up in Top, or in the edges of any other EdgeValues.
        /// </summary>
        private OoIntSettingD _left = new OoIntSettingD();
        private OoIntSettingD _top = new OoIntSettingD();
        private OoIntSettingD _right = new OoIntSettingD();
        private OoIntSettingD _bottom = new OoIntSettingD();
    }

    /// <summary>
    /// Bundles six parts: Fill, Line, Shadow, Glow, SoftEdge and ThreeD. It satisfies IShapeEffects
    /// by handing out a full Clone.
    /// </summary>
    internal class ShapeProperties : IShapeEffects
    {
        public ShapeProperties()
        {
        }

        /// <summary>
        /// Every non-null part is replaced in the copy. Glow and SoftEdge go through DeepClone
        /// while the others use Clone. ThreeD goes through DrawingModelCollections.Clone, so its
        /// twenty-eight lists are rebuilt element by element as well.
        /// </summary>
        public ShapeProperties Clone()
        {
            ShapeProperties o = (ShapeProperties)MemberwiseClone();
            if (_fill != null)
            {
                o._fill = _fill.Clone();
            }
            if (_line != null)
            {
                o._line = _line.Clone();
            }
            if (_shadow != null)
            {
                o._shadow = _shadow.Clone();
            }
            if (_glow != null)
            {
                o._glow = _glow.DeepClone();
            }
            if (_softEdge != null)
            {
                o._softEdge = _softEdge.DeepClone();
            }
            if (_threeD != null)
            {
                o._threeD = _threeD.Clone();
            }
            return o;
        }

        /// <summary>
        /// As an explicit interface implementation, Copy is reachable only through an IShapeEffects
        /// reference. It returns the same copy as Clone, typed as the interface.
        /// </summary>
        IShapeEffects IShapeEffects.Copy()
        {
            return Clone();
        }

        public OoDrawingModel Fill { get => _fill; set => _fill = value; }
        public SheetDrawingModel Line { get => _line; set => _line = value; }
        public SheetDrawingInfo Shadow { get => _shadow; set => _shadow = value; }
        public DrawingContainer Glow { get => _glow; set => _glow = value; }
        public DrawingContainerLite SoftEdge { get => _softEdge; set => _softEdge = value; }
        public DrawingModelCollections ThreeD { get => _threeD; set => _threeD = value; }
        private OoDrawingModel _fill;
        private SheetDrawingModel _line;
        private SheetDrawingInfo _shadow;
        private DrawingContainer _glow;
        private DrawingContainerLite _softEdge;
        private DrawingModelCollections _threeD;
    }

    /// <summary>
    /// Holds six lists, one for each of five part types plus DrawingModelCollections, and all of
    /// them are created empty. This class defines no Clone.
    /// </summary>
    internal class ShapeListSet
    {
        public ShapeListSet()
        {
            _shapeStyles = new List<OoDrawingModel>();
            _bodyStyles = new List<SheetDrawingModel>();
            _textStyles = new List<SheetDrawingInfo>();
            _lineStyles = new List<DrawingContainer>();
            _frameStyles = new List<DrawingContainerLite>();
            _drawingModels = new List<DrawingModelCollections>();
        }

        public List<OoDrawingModel> ShapeStyles { get => _shapeStyles; set => _shapeStyles = value; }
        public List<SheetDrawingModel> BodyStyles { get => _bodyStyles; set => _bodyStyles = value; }
        public List<SheetDrawingInfo> TextStyles { get => _textStyles; set => _textStyles = value; }
        public List<DrawingContainer> LineStyles { get => _lineStyles; set => _lineStyles = value; }
        public List<DrawingContainerLite> FrameStyles { get => _frameStyles; set => _frameStyles = value; }
        public List<DrawingModelCollections> DrawingModels { get => _drawingModels; set => _drawingModels = value; }
        private List<OoDrawingModel> _shapeStyles;
        private List<SheetDrawingModel> _bodyStyles;
        private List<SheetDrawingInfo> _textStyles;
        private List<DrawingContainer> _lineStyles;
        private List<DrawingContainerLite> _frameStyles;
        private List<DrawingModelCollections> _drawingModels;
    }

    /// <summary>
    /// Only strings and a bool are stored, and strings are immutable. After MemberwiseClone,
    /// reassigning a field on the copy therefore never affects the source.
    /// </summary>
    internal class TextSettings
    {
        /// <summary>
        /// Text is left null while AltText starts as an empty string, so the two can differ on a
        /// fresh instance. Visible is set to false to match its DefaultValue attribute.
        /// </summary>
        public TextSettings()
        {
            _altText = "";
            _visible = false;
        }

        public TextSettings Clone()
        {
            TextSettings o = (TextSettings)MemberwiseClone();
            return o;
        }

        public string Text { get => _text; set => _text = value; }
        [System.ComponentModel.DefaultValue("")]
        public string AltText { get => _altText; set => _altText = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool Visible { get => _visible; set => _visible = value; }
        private string _text;
        private string _altText;
        private bool _visible;
    }

    /// <summary>
    /// Combines a TextSettings, a ShapeItemList, several strings and three flags.
    /// </summary>
    internal class TextBodyProperties
    {
        /// <summary>
        /// Every string but Name starts empty, and Name stays null. Alternate starts empty even
        /// though it has no DefaultValue attribute. Wrap is the only flag that starts true,
        /// matching its attribute.
        /// </summary>
        public TextBodyProperties()
        {
            _caption = "";
            _description = "";
            _hint = "";
            _tooltip = "";
            _wrap = true;
            _autoFit = false;
            _locked = false;
            _alternate = "";
        }

        /// <summary>
        /// The two reference parts, TextSettings and ItemList, get their own clones when non-null.
        /// The strings and flags need nothing more than MemberwiseClone.
        /// </summary>
        public TextBodyProperties Clone()
        {
            TextBodyProperties o = (TextBodyProperties)MemberwiseClone();
            if (_textSettings != null)
            {
                o._textSettings = _textSettings.Clone();
            }
            if (_itemList != null)
            {
                o._itemList = _itemList.Clone();
            }
            return o;
        }

        public TextSettings TextSettings { get => _textSettings; set => _textSettings = value; }
        public ShapeItemList ItemList { get => _itemList; set => _itemList = value; }
        public string Name { get => _name; set => _name = value; }
        [System.ComponentModel.DefaultValue("")]
        public string Caption { get => _caption; set => _caption = value; }
        [System.ComponentModel.DefaultValue("")]
        public string Description { get => _description; set => _description = value; }
        [System.ComponentModel.DefaultValue("")]
        public string Hint { get => _hint; set => _hint = value; }
        [System.ComponentModel.DefaultValue("")]
        public string Tooltip { get => _tooltip; set => _tooltip = value; }
        [System.ComponentModel.DefaultValue(true)]
        public bool Wrap { get => _wrap; set => _wrap = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoFit { get => _autoFit; set => _autoFit = value; }
        [System.ComponentModel.DefaultValue(false)]
        public bool Locked { get => _locked; set => _locked = value; }
        public string Alternate { get => _alternate; set => _alternate = value; }
        private TextSettings _textSettings;
        private ShapeItemList _itemList;
        private string _name;
        private string _caption;
        private string _description;
        private string _hint;
        private string _tooltip;
        private bool _wrap;
        private bool _autoFit;
        private bool _locked;
        private string _alternate;
    }

    /// <summary>
    /// Pairs a bool with a second bool that records whether the value was ever assigned. A fresh
    /// instance reads Value false and IsSet false.
    /// </summary>
    internal class BoolFlag
    {
        public BoolFlag()
        {
        }

        public BoolFlag Clone()
        {
            BoolFlag o = (BoolFlag)MemberwiseClone();
            return o;
        }

        /// <summary>
        /// Any write to Value sets IsSet, even writing false over false. IsSet can be cleared on
        /// its own afterwards, which leaves Value as it was.
        /// </summary>
        public bool Value { get => _value; set { _value = value; this.IsSet = true; } }
        public bool IsSet { get => _isSet; set => _isSet = value; }
        /// <summary>
        /// The conversion goes through the Value setter, so assigning a bool literal produces a
        /// flag that counts as set. For example, BoolFlag f = false gives Value false and IsSet
        /// true, unlike new BoolFlag(), where IsSet is false.
        /// </summary>
        public static implicit operator BoolFlag(bool b) => new BoolFlag() { Value = b };
        private bool _value;
        private bool _isSet;
    }

    /// <summary>
    /// Wraps a double so a plain number can be assigned where a DoubleValue is expected. Number
    /// reads 0 on a fresh instance.
    /// </summary>
    internal class DoubleValue
    {
        public DoubleValue()
        {
        }

        public DoubleValue Clone()
        {
            DoubleValue o = (DoubleValue)MemberwiseClone();
            return o;
        }

        public double Number { get; set; }
        public static implicit operator DoubleValue(double d) => new DoubleValue() { Number = d };
    }

    internal class UIntValue
    {
        public UIntValue()
        {
        }

        public UIntValue Clone()
        {
            UIntValue o = (UIntValue)MemberwiseClone();
            return o;
        }

        /// <summary>
        /// Index reads 0 until it is set.
        /// </summary>
        public uint Index { get; set; }
        /// <summary>
        /// The conversion casts int to uint. In an unchecked context a negative int wraps, so -1
        /// becomes 4294967295. With overflow checking enabled, the same cast throws
        /// OverflowException instead.
        /// </summary>
        public static implicit operator UIntValue(int i) => new UIntValue() { Index = (uint)i };
    }

    /// <summary>
    /// Wraps an int in Count. The implicit conversion copies the int unchanged, negatives included.
    /// </summary>
    internal class IntValue
    {
        public IntValue()
        {
        }

        public IntValue Clone()
        {
            IntValue o = (IntValue)MemberwiseClone();
            return o;
        }

        public int Count { get; set; }
        public static implicit operator IntValue(int i) => new IntValue() { Count = i };
    }

    /// <summary>
    /// Wraps a nullable string. Unlike TextValue, it has no implicit conversion, so instances must
    /// be built explicitly.
    /// </summary>
    internal class StringValue
    {
        public StringValue()
        {
        }

        public StringValue Clone()
        {
            StringValue o = (StringValue)MemberwiseClone();
            return o;
        }

        public string Name { get; set; }
    }

    /// <summary>
    /// Holds a flag, an untyped payload, a GUID string and two further references.
    /// </summary>
    internal class ExtensionEntry
    {
        public ExtensionEntry()
        {
            // Every new entry starts with this fixed GUID string, and the Guid setter can replace
            // it.
            _guid = "{56B9EC1D-385E-4148-901F-78D8002777C0}";
        }

        /// <summary>
        /// Clone is shallow: every field, the references included, is copied only by
        /// MemberwiseClone. The copy's Flag is the same BoolFlag object as the source's, so setting
        /// clone.Flag.Value also changes the source. Assigning a new BoolFlag to clone.Flag leaves
        /// the source alone.
        /// </summary>
        public ExtensionEntry Clone()
        {
            ExtensionEntry o = (ExtensionEntry)MemberwiseClone();
            return o;
        }

        public BoolFlag Flag { get => _flag; set => _flag = value; }
        public object Payload { get => _payload; set => _payload = value; }
        public string Guid { get => _guid; set => _guid = value; }
        public FlagSet ColorValue { get => _colorValue; set => _colorValue = value; }
        public BoolHolder AlignmentValue { get => _alignmentValue; set => _alignmentValue = value; }
        private object _payload;
        private string _guid;
        private FlagSet _colorValue;
        private BoolHolder _alignmentValue;
        private BoolFlag _flag;
    }

    /// <summary>
    /// Holds a list of ExtensionEntry plus a Locked flag. The list starts empty.
    /// </summary>
    internal class ExtensionList
    {
        public ExtensionList()
        {
            _entries = new List<ExtensionEntry>();
        }

        /// <summary>
        /// The list is rebuilt with each entry's Clone, in order. Because ExtensionEntry.Clone is
        /// shallow, the new entries still share their Flag and Payload objects with the source
        /// entries.
        /// </summary>
        public ExtensionList Clone()
        {
            ExtensionList o = (ExtensionList)MemberwiseClone();
            if (this._entries != null)
            {
                o._entries = new List<ExtensionEntry>();
                foreach (ExtensionEntry i in this._entries)
                {
                    o._entries.Add(i.Clone());
                }
            }
            return o;
        }

        public List<ExtensionEntry> Entries { get => _entries; set => _entries = value; }
        public bool Locked { get => _locked; set => _locked = value; }
        private List<ExtensionEntry> _entries;
        private bool _locked;
    }

    /// <summary>
    /// Holds a single ChartOptions3 reference that stays null until set. This class defines no
    /// Clone.
    /// </summary>
    internal class ReferenceHolder
    {
        public ReferenceHolder()
        {
        }

        public ChartOptions3 Reference { get => _reference; set => _reference = value; }
        private ChartOptions3 _reference;
    }

    internal class FlagHolder
    {
        public FlagHolder()
        {
        }

        public BoolFlag Flag { get => _flag; set => _flag = value; }
        /// <summary>
        /// The initializer goes through BoolFlag's implicit conversion, so each new FlagHolder gets
        /// its own BoolFlag with Value false and IsSet true.
        /// </summary>
        private BoolFlag _flag = false;
    }

    internal class NamedRef
    {
        public NamedRef()
        {
        }

        /// <summary>
        /// Only strings and a uint are stored, so MemberwiseClone gives a copy whose fields can all
        /// be reassigned independently.
        /// </summary>
        public NamedRef Clone()
        {
            NamedRef o = (NamedRef)MemberwiseClone();
            return o;
        }

        public string Title { get => _title; set => _title = value; }
        public uint Code { get => _code; set => _code = value; }
        public string Note { get => _note; set => _note = value; }
        private string _title;
        private uint _code;
        private string _note;
    }

    /// <summary>
    /// Combines a key, a UIntValue index, a list of NamedRef and an ExtensionList. NamedRefs starts
    /// empty, while Index and ExtensionList start null.
    /// </summary>
    internal class ExtensionPart
    {
        public ExtensionPart()
        {
            _namedRefs = new List<NamedRef>();
        }

        /// <summary>
        /// Index, each NamedRef and the ExtensionList are cloned when non-null. Key is a string, so
        /// MemberwiseClone covers it.
        /// </summary>
        public ExtensionPart Clone()
        {
            ExtensionPart o = (ExtensionPart)MemberwiseClone();
            if (_index != null)
            {
                o._index = _index.Clone();
            }
            if (this._namedRefs != null)
            {
                o._namedRefs = new List<NamedRef>();
                foreach (NamedRef i in this._namedRefs)
                {
                    o._namedRefs.Add(i.Clone());
                }
            }
            if (_extensionList != null)
            {
                o._extensionList = _extensionList.Clone();
            }
            return o;
        }

        public string Key { get => _key; set => _key = value; }
        public UIntValue Index { get => _index; set => _index = value; }
        public List<NamedRef> NamedRefs { get => _namedRefs; set => _namedRefs = value; }
        public ExtensionList ExtensionList { get => _extensionList; set => _extensionList = value; }
        private string _key;
        private UIntValue _index;
        private List<NamedRef> _namedRefs;
        private ExtensionList _extensionList;
    }

    /// <summary>
    /// Holds an identifier, an enabled flag, an ExtensionPart and an ExtensionList. Both references
    /// stay null until set.
    /// </summary>
    internal class ExtensionContent
    {
        public ExtensionContent()
        {
        }

        /// <summary>
        /// The part and the list are cloned separately. Any entries inside the ExtensionList still
        /// follow ExtensionEntry's shallow copy.
        /// </summary>
        public ExtensionContent Clone()
        {
            ExtensionContent o = (ExtensionContent)MemberwiseClone();
            if (_extensionPart != null)
            {
                o._extensionPart = _extensionPart.Clone();
            }
            if (_extensionItems != null)
            {
                o._extensionItems = _extensionItems.Clone();
            }
            return o;
        }

        public string Identifier { get => _identifier; set => _identifier = value; }
        public bool Enabled { get => _enabled; set => _enabled = value; }
        public ExtensionPart ExtensionPart { get => _extensionPart; set => _extensionPart = value; }
        public ExtensionList ExtensionItems { get => _extensionItems; set => _extensionItems = value; }
        private string _identifier;
        private bool _enabled;
        private ExtensionPart _extensionPart;
        private ExtensionList _extensionItems;
    }

    /// <summary>
    /// Pairs an ExtensionContent with an ExtensionPart.
    /// </summary>
    internal class ExtensionContainer
    {
        public ExtensionContainer()
        {
        }

        /// <summary>
        /// Content and Extension are cloned independently. If Extension and Content.ExtensionPart
        /// refer to the same ExtensionPart, the copy ends up with two separate ExtensionPart
        /// objects rather than one shared one.
        /// </summary>
        public ExtensionContainer Clone()
        {
            ExtensionContainer o = (ExtensionContainer)MemberwiseClone();
            if (_content != null)
            {
                o._content = _content.Clone();
            }
            if (_extension != null)
            {
                o._extension = _extension.Clone();
            }
            return o;
        }

        public ExtensionContent Content { get => _content; set => _content = value; }
        public ExtensionPart Extension { get => _extension; set => _extension = value; }
        private ExtensionContent _content;
        private ExtensionPart _extension;
    }

    internal class NamedValue
    {
        public NamedValue()
        {
        }

        public NamedValue Clone()
        {
            NamedValue o = (NamedValue)MemberwiseClone();
            return o;
        }

        /// <summary>
        /// A name and a uint value. Both are immutable or value-typed, so MemberwiseClone gives a
        /// full copy.
        /// </summary>
        public string Name { get => _name; set => _name = value; }
        public uint Value { get => _value; set => _value = value; }
        private string _name;
        private uint _value;
    }

    /// <summary>
    /// Holds an optional UIntValue index, a list of NamedValue that starts empty, and an optional
    /// ExtensionList.
    /// </summary>
    internal class NamedValueSet
    {
        public NamedValueSet()
        {
            _values = new List<NamedValue>();
        }

        /// <summary>
        /// The index, each value and the extension list are cloned when non-null. A NamedValue that
        /// appears twice in the list becomes two distinct objects in the copy.
        /// </summary>
        public NamedValueSet Clone()
        {
            NamedValueSet o = (NamedValueSet)MemberwiseClone();
            if (_index != null)
            {
                o._index = _index.Clone();
            }
            if (this._values != null)
            {
                o._values = new List<NamedValue>();
                foreach (NamedValue i in this._values)
                {
                    o._values.Add(i.Clone());
                }
            }
            if (_extensions != null)
            {
                o._extensions = _extensions.Clone();
            }
            return o;
        }

        public UIntValue Index { get => _index; set => _index = value; }
        public List<NamedValue> Values { get => _values; set => _values = value; }
        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
        private UIntValue _index;
        private List<NamedValue> _values;
        private ExtensionList _extensions;
    }

    /// <summary>
    /// Holds a title, a NamedValueSet and an ExtensionList. Clone copies the two references through
    /// their own Clone methods.
    /// </summary>
    internal class ExtensionGroup
    {
        public ExtensionGroup()
        {
        }

        public ExtensionGroup Clone()
        {
            ExtensionGroup o = (ExtensionGroup)MemberwiseClone();
            if (_data != null)
            {
                o._data = _data.Clone();
            }
            if (_extensions != null)
            {
                o._extensions = _extensions.Clone();
            }
            return o;
        }

        public string Title { get => _title; set => _title = value; }
        public NamedValueSet Data { get => _data; set => _data = value; }
        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
        private string _title;
        private NamedValueSet _data;
        private ExtensionList _extensions;
    }

    /// <summary>
    /// Holds an ExtensionGroup, a ShapeContainer named Font and an ExternalReference named Layout.
    /// </summary>
    internal class GroupedExtension
    {
        public GroupedExtension()
        {
        }

        /// <summary>
        /// Group and Font get their own clones when non-null. Layout receives no Clone call and is
        /// carried over only by MemberwiseClone.
        /// </summary>
        public GroupedExtension Clone()
        {
            GroupedExtension o = (GroupedExtension)MemberwiseClone();
            if (_group != null)
            {
                o._group = _group.Clone();
            }
            if (_font != null)
            {
                o._font = _font.Clone();
            }
            return o;
        }

        public ExtensionGroup Group { get => _group; set => _group = value; }
        public ShapeContainer Font { get => _font; set => _font = value; }
        public ExternalReference Layout { get => _layout; set => _layout = value; }
        private ExtensionGroup _group;
        private ShapeContainer _font;
        private ExternalReference _layout;
    }

    /// <summary>
    /// Wraps a string so string values can be assigned directly. Converting a null string still
    /// yields a non-null TextValue whose Text is null.
    /// </summary>
    internal class TextValue
    {
        public TextValue()
        {
        }

        public TextValue Clone()
        {
            TextValue o = (TextValue)MemberwiseClone();
            return o;
        }

        public string Text { get; set; }
        public static implicit operator TextValue(string v) => new TextValue() { Text = v };
    }

    /// <summary>
    /// Holds only a list of NamedValue, created empty. Unlike NamedValueSet, it has no index, no
    /// extensions and no Clone.
    /// </summary>
    internal class NamedValueList
    {
        public NamedValueList()
        {
            _values = new List<NamedValue>();
        }

        public List<NamedValue> Values { get => _values; set => _values = value; }
        private List<NamedValue> _values;
    }

    /// <summary>
    /// Nests NamedValueSet instances under an optional index and an optional ExtensionList. The
    /// list of groups starts empty.
    /// </summary>
    internal class NamedValueGroupSet
    {
        public NamedValueGroupSet()
        {
            _groups = new List<NamedValueSet>();
        }

        /// <summary>
        /// Each group is copied through NamedValueSet.Clone, which in turn rebuilds that group's
        /// own values and extensions. The copy therefore shares no NamedValueSet or NamedValue
        /// objects with the source.
        /// </summary>
        public NamedValueGroupSet Clone()
        {
            NamedValueGroupSet o = (NamedValueGroupSet)MemberwiseClone();
            if (_index != null)
            {
                o._index = _index.Clone();
            }
            if (this._groups != null)
            {
                o._groups = new List<NamedValueSet>();
                foreach (NamedValueSet i in this._groups)
                {
                    o._groups.Add(i.Clone());
                }
            }
            if (_extensions != null)
            {
                o._extensions = _extensions.Clone();
            }
            return o;
        }

        public UIntValue Index { get => _index; set => _index = value; }
        public List<NamedValueSet> Groups { get => _groups; set => _groups = value; }
        public ExtensionList Extensions { get => _extensions; set => _extensions = value; }
        private UIntValue _index;
        private List<NamedValueSet> _groups;
        private ExtensionList _extensions;
    }
}
