/*
 * Models a chart marker, made of a symbol, a size in points and shape properties, with OpenXML
 * import and export and painting into a DataPointShape. Paint resolves an Automatic symbol from
 * the series index, builds styled shape properties in GetShapeStyle (style defaults, caller
 * properties, then vary-color), and picks a shape for each symbol; Plus, Star and X are drawn as
 * free-form line paths. NoMarker is a shared instance that Import returns for a plain "none"
 * marker and that Clone returns unchanged, so holders must not mutate it. ClearToMatchStyle and
 * ApplyChartStyle move values between the marker and the chart style's MarkerLayout, using
 * Series.AutoMarkerStyle and size 0 to mean "take it from the style". BubbleMarker paints ellipse
 * shapes from its own properties, and MarkerLayout is the style-part form, stored as attributes.
 */
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class Marker : IChartFormatOwner
    {
        /// <summary>
        /// Assigned by the parameterless constructor and by Import when no size element is present.
        /// </summary>
        internal const int DEFAULT_SIZE = 5/*pt*/;
        /// <summary>
        /// Export omits the size element for smaller values, including the size 0 that means
        /// automatic.
        /// </summary>
        internal const int MINIMUM_SIZE = 2/*pt*/;

        /// <summary>
        /// Shared sentinel compared by reference in Clone and in DataPoint.MutableMarker; any
        /// change to it would affect every holder.
        /// </summary>
        internal static Marker NoMarker = new Marker();
        /// <summary>
        /// Cycle used for Automatic symbols: the series index modulo the nine entries picks one, so
        /// series 0 and series 9 both get Diamond.
        /// </summary>
        internal static MarkerStyle[] AutoMarkerStyleArr =
            new[]
            {
                MarkerStyle.Diamond,
                MarkerStyle.Square,
                MarkerStyle.Triangle,
                MarkerStyle.X,
                MarkerStyle.Star,
                MarkerStyle.Circle,
                MarkerStyle.Plus,
                MarkerStyle.Dot,
                MarkerStyle.Dash
            };

        private int _size;
        private MarkerStyle _symbol;
        private ShapeProperties _spPr;

        public Marker()
        {
            _size = DEFAULT_SIZE;
        }

        public Marker(MarkerStyle symbol, ShapeProperties spPr) : this()
        {
            _symbol = symbol;
            _spPr = spPr;
        }

        /// <summary>
        /// Unlike the public constructors, this one does not chain to the parameterless one, so the
        /// size comes only from the argument. It may be 0, which GetPaintingMarkerSize treats as
        /// automatic.
        /// </summary>
        internal Marker(MarkerStyle symbol, ShapeProperties spPr, int size)
        {
            _symbol = symbol;
            _size = size;
            _spPr = spPr;
        }

        /// <summary>
        /// With symbol None, this returns the current properties, which may be null, without
        /// creating any. Otherwise it creates and stores properties on first use so callers can
        /// edit them in place.
        /// </summary>
        internal ShapeProperties MutableShapeProperties => _symbol == MarkerStyle.None
            ? _spPr
            : _spPr ?? (_spPr = new ShapeProperties(false));

        internal int Size { get => _size; set => _size = value; }
        internal MarkerStyle Symbol { get=>_symbol; set => _symbol = value; }

        /// <summary>
        /// Markers have no parent format owner and carry no text, so the text members of the
        /// interface return null or do nothing.
        /// </summary>
        public IChartFormatOwner Parent
            => null;

        public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
            => chartObject.Style.GetChartElementSpPr(ChartElement.DataPointMarker, theme);


        public ShapeProperties ShapeProperties { get => _spPr; set => _spPr = value; }

        public TextDocument TextDocument { get => null; set { } }

        public bool CanChangeShapeType => false;

        void IChartFormatOwner.ChangeShapeType(AutoShapeType type) 
        {}

        public void SetText(string text, ChartObject chartObject)
        { }

        /// <summary>
        /// Every shape in Paint and BuildCustomShape is created through this overridable factory,
        /// so BubbleMarker can substitute its ellipse shape type.
        /// </summary>
        internal virtual DataPointShape CreateDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, ChartElement element= ChartElement.DataPointMarker, int catIndex = -1)
            => new DataPointShape(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, element);

        /// <summary>
        /// With usingTransparentRect, a transparent rectangle is produced and no style is resolved.
        /// Otherwise the styled properties, adjusted for zoom, are combined with the shape chosen
        /// for the resolved symbol. Every branch ends in InitializeShape.
        /// </summary>
        internal DataPointShape Paint(ChartPaintingContext context, int chartIndex, int seriesIndex, int dataPointIndex, Size size, bool usingTransparentRect, double zoomScale, ShapeProperties shapeSpPr = null, int catIndex = -1, bool replaceSpPr = false)
        {
            DataPointShape shape;
            if (usingTransparentRect)
                shape = CreateDataPointShape(ShapeProperties.Transparent, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex,ChartElement.DataPointMarker, catIndex);
            else
            {
                var sp = GetShapeStyle(context, chartIndex, seriesIndex, dataPointIndex, shapeSpPr, replaceSpPr);
                // Line settings are adjusted by zoomScale before any shape is built from them.
                sp = ShapeProperties.GetLineAdjustedSpPr(sp, zoomScale);
                // Only Automatic is resolved per series; any other stored symbol is used directly.
                var markerStyle = _symbol == MarkerStyle.Automatic
                    ? GetMarkerStyle(seriesIndex)
                    : _symbol;
                switch (markerStyle)
                {
                case MarkerStyle.Circle:
                    shape = CreateDataPointShape(sp, AutoShapeType.Ellipse, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                case MarkerStyle.Square:
                    shape = CreateDataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                case MarkerStyle.Triangle:
                    shape = CreateDataPointShape(sp, AutoShapeType.Triangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                case MarkerStyle.Dash:
                    shape = CreateDataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    // Dash is a rectangle one third as tall; a 9 by 9 size becomes 9 by 3 before
                    // InitializeShape applies it.
                    size.Height /= 3;
                    break;
                case MarkerStyle.Diamond:
                    shape = CreateDataPointShape(sp, AutoShapeType.Diamond, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                case MarkerStyle.Dot:
                    shape = CreateDataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    // Dot is a small bar: a 10 by 10 size becomes 5 by 2.
                    size.Width *= 0.5;
                    size.Height *= 0.2;
                    break;
                case MarkerStyle.Picture:
                    shape = CreateDataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                case MarkerStyle.Plus:
                case MarkerStyle.Star:
                case MarkerStyle.X:
                    // These symbols are drawn as lines only, through free-form paths rather than a
                    // built-in shape.
                    shape = BuildCustomShape(context, markerStyle, chartIndex, seriesIndex, dataPointIndex, sp, size, catIndex);
                    break;
                default:
                    // Any other symbol, such as None, paints as a transparent rectangle.
                    shape = CreateDataPointShape(ShapeProperties.Transparent, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
                    break;
                }
            }
            // Runs after the switch so that the Dash and Dot size changes take effect.
            InitializeShape(shape, size);
            return shape;
        }

        /// <summary>
        /// Math.DivRem gives the position in the cycle: with nine styles, series index 10 gives
        /// remainder 1, which is Square.
        /// </summary>
        internal static MarkerStyle GetMarkerStyle(int seriesIndex)
        {
            int len = AutoMarkerStyleArr.Length;
            int remainder;
            Math.DivRem(seriesIndex, len, out remainder);
            return AutoMarkerStyleArr[remainder];
        }

        /// <summary>
        /// Plus, Star and X are stroke-only symbols; the static GetDefaultSpPr clears the fill for
        /// them.
        /// </summary>
        internal static bool IsFillAvailable(MarkerStyle markerStyle)
        {
            switch (markerStyle)
            {
                case MarkerStyle.Plus:
                case MarkerStyle.Star:
                case MarkerStyle.X:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Gets the chart style's marker properties for the chart at chartIndex, passing the
        /// marker's own properties along. BubbleMarker overrides this to return only its own
        /// properties.
        /// </summary>
        private protected virtual ShapeProperties GetDefaultSpPr(ChartObject chartObject, int chartIndex)
            => chartObject.GetChartElementSpPr(ChartElement.DataPointMarker, chartObject.PlotArea.GetChart(chartIndex), _spPr);

        /// <summary>
        /// The defaults are cloned so the style's copy is not changed. With replaceSpPr the
        /// caller's properties replace the defaults outright; otherwise they are composited with
        /// the defaults. Finally the vary-color indices from the chart select the color-style
        /// color.
        /// </summary>
        private protected ShapeProperties GetShapeStyle(ChartPaintingContext context, int chartIndex, int seriesIndex, int dataPointIndex, ShapeProperties shapeSpPr, bool replaceSpPr = false)
        {
            var chartObject = context.ChartObject;
            var colorStyle = chartObject.ColorStyle;
            var spPr = GetDefaultSpPr(chartObject, chartIndex);
            var result = spPr.Clone(false);
            if (shapeSpPr != null)
                result = replaceSpPr
                    ? shapeSpPr
                    : shapeSpPr.Composite(result);
            var chart = chartObject.PlotArea.GetChart(chartIndex);
            int dataIndex, index;
            (dataIndex, index) = chart.GetVaryColor(chartObject, seriesIndex, dataPointIndex);
            return result.ApplyChartStyleColor(colorStyle, dataIndex, index);
        }

        /// <summary>
        /// Clears adjust handles, adjust values and connection sites, locks rotation, moving and
        /// sizing, and places the shape at the origin with the given size; this method does not set
        /// any other position.
        /// </summary>
        internal void InitializeShape(Shape shape, Size size)
        {
            shape._shapeProperties._adjustHandles.Clear();
            shape._shapeProperties._adjustValues.Clear();
            shape._shapeProperties._connectionSites.Clear();
            shape.CanRotate = false;
            shape.CanMove = Moving.None;
            shape.CanSize = Sizing.None;
            shape.BoundsCore = new Rectangle((Point)default, size);
        }

        DataPointShape BuildCustomShape(ChartPaintingContext context, 
                                        MarkerStyle markerStyle,
                                        int chartIndex,
                                        int seriesIndex,
                                        int dataPointIndex,
                                        ShapeProperties shapeProperties,
                                        Size size,
                                        int catIndex = -1)
        {
            // Non-mutable properties are cloned first so the calls below do not change the
            // caller's copy.
            var sp = shapeProperties.Mutable
                ?  shapeProperties
                : shapeProperties.Clone();
            Shape.GetBuiltinShapeProperties((AutoShapeType)5, sp, true);
            WorksheetDrawing.GenerateDefaultStyle(ref sp._shapeStyle, true, true, true, true);
            var shape = CreateDataPointShape(sp, AutoShapeType.Rectangle, chartIndex, seriesIndex, dataPointIndex, ChartElement.DataPointMarker, catIndex);
            var bounds = new Rectangle(default(Point), size);
            // The builder covers the marker bounds with a unit scale. The first path is built from
            // the shape itself, and the symbol's lines are added as later paths.
            var freeFormBuilder = FreeFormBuilder.Create(context.Worksheet, bounds, new Size(1, 1));
            freeFormBuilder.AddPath(true, true);
            freeFormBuilder.BuildPath(shape, bounds, false);
            if (markerStyle == MarkerStyle.X ||
                markerStyle == MarkerStyle.Plus ||
                markerStyle== MarkerStyle.Star)
            {
                // Turning off the stroke on the first node of the first path leaves only the added
                // line paths stroked.
                FreeFormNode node = freeFormBuilder.GetNode(0, 0);
                node._isStrokeAvailable = false;
                freeFormBuilder.UpdateNode(0, 0, node);
            }
            // X and Star get two diagonals: bottom-right to top-left, then bottom-left to
            // top-right. Each line is its own path so they are stroked separately.
            if (markerStyle == MarkerStyle.X || markerStyle == MarkerStyle.Star)
            {
                freeFormBuilder.AddPath(true, true);
                // The first node of each path is flagged as the start of a path and of a segment,
                // with the stroke on; the second node ends the line.
                FreeFormNode node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.Right, bounds.Bottom))
                {
                    _isbeginningOfPath = true,
                    _isbeginningOfSegment = true,
                    _isStrokeAvailable = true
                };
                freeFormBuilder.AddNode(ref node);
                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.X, bounds.Y));
                freeFormBuilder.AddNode(ref node);
                freeFormBuilder.AddPath(true, true);
                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.X, bounds.Bottom))
                {
                    _isbeginningOfPath = true,
                    _isbeginningOfSegment = true,
                    _isStrokeAvailable = true
                };
                freeFormBuilder.AddNode(ref node);
                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.Right, bounds.Y));
                freeFormBuilder.AddNode(ref node);
            }
            // Star and Plus add a vertical line through the center; with bounds 0,0,10,10 it runs
            // from (5,0) to (5,10), so Star ends up with three lines.
            if (markerStyle==MarkerStyle.Star||
                markerStyle==MarkerStyle.Plus)
            {
                freeFormBuilder.AddPath(true, true);
                FreeFormNode node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.X+bounds.Width/2,bounds.Y))
                {
                    _isbeginningOfPath = true,
                    _isbeginningOfSegment = true,
                    _isStrokeAvailable = true
                };
                freeFormBuilder.AddNode(ref node);
                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.X + bounds.Width / 2, bounds.Bottom));
                freeFormBuilder.AddNode(ref node);
            }
            // Plus adds the horizontal center line, from (0,5) to (10,5) for 10 by 10 bounds.
            if (markerStyle == MarkerStyle.Plus)
            {
                freeFormBuilder.AddPath(true, true);
                FreeFormNode node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.X, bounds.Y + bounds.Height / 2))
                {
                    _isbeginningOfPath = true,
                    _isbeginningOfSegment = true,
                    _isStrokeAvailable = true
                };
                freeFormBuilder.AddNode(ref node);
                node = new FreeFormNode(EditingType.Corner, SegmentType.Line, new Point(bounds.Right, bounds.Y + bounds.Height / 2));
                freeFormBuilder.AddNode(ref node);
            }
            // ModifyShape takes a Shape by ref, so the DataPointShape is passed through a
            // Shape-typed local; the method returns the original reference.
            Shape _shape = shape;
            freeFormBuilder.ModifyShape(ref _shape, false);
            return shape;
        }

        /// <summary>
        /// An empty element gives a new default Marker, not NoMarker. A missing symbol element
        /// means Automatic, and reading stops at the first EndElement, which must be the marker's
        /// own end tag.
        /// </summary>
        internal static Marker Import(XmlReader reader, PackagePart packagePart, ImportContext context)
        {
            if (reader.IsEmptyElement)
                return new Marker();
            var symbol = MarkerStyle.Automatic;
            int size = DEFAULT_SIZE;
            ShapeProperties spPr = null;
            bool endReached = false;
            while (!endReached && reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.EndElement:
                        endReached = true;
                        break;
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case OpenXmlElements.size:
                                size = reader.GetValAttributeAsInt();
                                break;
                            case OpenXmlElements.spPr:
                                spPr = new ShapeProperties(false);
                                spPr.Import(reader, packagePart, context, null);
                                break;
                            case OpenXmlElements.symbol:
                                symbol = reader.ReadMarkerStyle();
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                }
            }
            // Only symbol None with the default size and no properties collapses to the shared
            // NoMarker; symbol None with size 7 gets its own instance.
            if (symbol == MarkerStyle.None
                && size == Marker.DEFAULT_SIZE
                && spPr == null)
            {
                return Marker.NoMarker;
            }
            return new Marker(symbol, spPr, size);
        }

        /// <summary>
        /// The symbol is written only when UnparseMarkerStyle returns text. The size is written
        /// only for a visible symbol with size 2 or more, so an automatic size of 0 is never
        /// written.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = OpenXmlPrefix.Chart)
        {
            writer.WriteStartElement(prefix, OpenXmlElements.marker, null);
            var unparsed = _symbol.UnparseMarkerStyle();
            if (!string.IsNullOrEmpty(unparsed))
                OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.symbol, unparsed, prefix);
            if (_symbol != MarkerStyle.None && _size >= MINIMUM_SIZE)
                OpenXmlHelper.WritePropertyWithVal(writer, OpenXmlElements.size, _size, prefix);
            int rId = 0;
            if (_spPr != null)
            {
                // A blip id is requested from the context before the properties are exported and
                // is passed to them by ref.
                rId = context.RequestExportedBlipId();
                _spPr.Export(writer, packagePart, context, ref rId, parent, false, OpenXmlElements.spPr, prefix);
            }
            writer.WriteEndElement();
        }

        internal bool HasLineSettings()
            => _spPr != null && _spPr._lineProperties != null;

        /// <summary>
        /// NoMarker returns itself to keep the sentinel's identity. Other markers get a copy whose
        /// shape properties keep the source's Mutable setting.
        /// </summary>
        internal Marker Clone()
        {
            if ((object)this == NoMarker)
                return this;
            var newObj = new Marker();
            newObj._size = _size;
            newObj._symbol = _symbol;
            newObj._spPr = _spPr?.Clone(_spPr.Mutable);
            return newObj;
        }



        public SchemeColor GetAutoColor(ChartObject chartObject)
            => SchemeColor.Default;

        public TextDocument GetAutoTextDocument(ChartObject chartObject)
            => null;

        public void OnUpdatedText()
        { }

        /// <summary>
        /// None markers are left untouched. With keepCustomSettingsOnly, values that equal the
        /// style are reset to automatic, and properties matching the style defaults plus the vary
        /// color are removed. Otherwise the style's layout and default properties overwrite
        /// everything.
        /// </summary>
        internal void ClearToMatchStyle(ChartObject chartObject, Chart chart, Series series, bool keepCustomSettingsOnly, int dataPointIndex =-1)
        {
            if (_symbol == MarkerStyle.None)
                return;

            if (keepCustomSettingsOnly)
            {
                var layout = chartObject.Style.MarkerLayout;
                // An Automatic layout symbol still counts as a match when this marker's symbol is
                // the one the series' position would get automatically; for example, series index
                // 2 gives Triangle.
                if (_symbol == layout._symbol ||
                    (layout._symbol == MarkerStyle.Automatic && _symbol == GetMarkerStyle(chart.GetSeriesIndex(series))))
                {
                    // The values are reset only when both symbol and size match; a matching symbol
                    // with a custom size is kept as is.
                    if (_size == layout._size)
                    {
                        _symbol = Series.AutoMarkerStyle;
                        _size = 0;
                    }
                }
                if(_spPr!=null)
                {
                    var (index1, index2) = chart.GetVaryColor(chartObject, series, dataPointIndex);
                    _spPr = _spPr.RemoveSimilarData(chartObject, chartObject.GetChartElementSpPr(ChartElement.DataPointMarker)
                                , chartObject.ColorStyle.GetSchemeColor(index1, index2));
                }

            }
            else
            {
                var layout = chartObject.Style.MarkerLayout;
                _symbol = layout._symbol;
                _size = layout._size;
                _spPr = chartObject.GetChartElementSpPr(ChartElement.DataPointMarker);
            }
        }

        /// <summary>
        /// Reverses the clearing: an auto symbol and a size of 0 are filled in from the style
        /// layout. For visible symbols the style defaults are then composited with the marker's own
        /// properties, and the result, after Immune, replaces them.
        /// </summary>
        internal void ApplyChartStyle(ChartObject chartObject, Chart chart)
        {
            var layout = chartObject.Style.MarkerLayout;
            if (Symbol == Series.AutoMarkerStyle)
            {
                Symbol = layout._symbol;
            }
            if (Size == 0)
            {
                Size = layout._size;
            }

            if (Symbol != MarkerStyle.None)
            {
                var spPr = GetDefaultSpPr(chartObject, chart, Symbol);
                if (spPr != null)
                {
                    if (ShapeProperties != null)
                        spPr = spPr.Composite(ShapeProperties);
                    spPr.Immune();
                    ShapeProperties = spPr;
                }
            }
        }

        /// <summary>
        /// Returns null when the style has no marker properties. For the stroke-only symbols the
        /// returned properties have their fill set to empty.
        /// </summary>
        internal static ShapeProperties GetDefaultSpPr(ChartObject chartObject, Chart chart, MarkerStyle markerStyle)
        {
            var spPr = chartObject.GetChartElementSpPr(ChartElement.DataPointMarker, chart);
            if (spPr != null && !Marker.IsFillAvailable(markerStyle))
                spPr._fill = Brush.Empty;
            return spPr;
        }

        /// <summary>
        /// A non-zero size is explicit; 0 means the style's automatic size for this chart.
        /// </summary>
        internal virtual int GetPaintingMarkerSize(ChartObject chartObject, Chart chart)
        {
            if (_size != 0)
                return _size;
            return chartObject.Style.GetAutomaticMarkerSize(chart);
        }
    }

    /// <summary>
    /// Bubble markers paint ellipse-specific shapes and use their own properties as the defaults
    /// instead of the chart style. Size is returned unchanged, even when it is 0.
    /// </summary>
    internal class BubbleMarker : Marker
    {
        internal BubbleMarker(MarkerStyle symbol, ShapeProperties spPr, int size) : base(symbol, spPr, size)
        {
        }

        internal override DataPointShape CreateDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, ChartElement element = ChartElement.DataPointMarker, int catIndex = -1)
            => new EllipseDataPointShape(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, element);

        private protected override ShapeProperties GetDefaultSpPr(ChartObject chartObject, int chartIndex)
            => ShapeProperties;

        internal override int GetPaintingMarkerSize(ChartObject chartObject, Chart chart)
            => Size;
    }

    /// <summary>
    /// Marker defaults from the chart style part. NoMarker has symbol None and size 0, so its
    /// Export writes nothing.
    /// </summary>
    internal struct MarkerLayout
    {
        internal static MarkerLayout NoMarker = new MarkerLayout { _symbol = MarkerStyle.None };
        internal MarkerStyle _symbol;
        internal byte _size;

        /// <summary>
        /// The element is written when the symbol is not None or a size is set. The symbol
        /// attribute is omitted for Automatic and the size for 0, so Automatic with size 7 writes
        /// an element with only size="7".
        /// </summary>
        internal void Export(XmlWriter writer, string name)
        {
            if (_symbol != MarkerStyle.None || _size != 0)
            {
                writer.WriteStartElement(OpenXmlPrefix.ChartStyle, name, null);
                if (_symbol != MarkerStyle.Automatic)
                    writer.WriteAttributeString(OpenXmlAttributes.symbol,
                        _symbol.UnparseMarkerStyle());
                if(_size!=0)
                    writer.WriteAttributeString(OpenXmlAttributes.size, _size.ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Reads only the attributes and skips any children; isEmptyElement is taken before moving
        /// to the attributes. byte.Parse throws on a non-numeric size or one above 255.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case OpenXmlAttributes.symbol:
                            _symbol = reader.Value.ParseMarkerStyle();
                            break;
                        case OpenXmlAttributes.size:
                            _size = byte.Parse(reader.Value);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
            if (!isEmptyElement)
                OpenXmlHelper.IgnoreReadingElement(reader);
        }
    }
}
