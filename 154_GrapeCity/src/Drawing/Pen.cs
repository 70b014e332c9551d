using System;
using System.Xml;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// A line's format (DrawingML ln, CT_LineProperties): fill, width in pixels, dash, compound
    /// style, alignment, cap, join and arrowheads. A value counts as given only once it is set
    /// (<see cref="IsSet"/>); <see cref="NoPen"/> is the line that isn't drawn (noFill).
    /// </summary>
    public class Pen
    {
        /// <summary>The values a pen can give.</summary>
        [Flags]
        public enum Attributes
        {
            None = 0,
            Brush = 1,
            Width = 2,
            DashStyle = 4,
            Style = 8,
            Alignment = 16,
            LineCap = 32,
            LineJoin = 64,
            MiterLimit = 128,
            LineEndHead = 256,
            LineEndTail = 512,
        }

        private static readonly string[] DashNames =
        {
            "solid", "dot", "dash", "lgDash", "dashDot", "lgDashDot", "lgDashDotDot", "sysDash", "sysDot", "sysDashDot", "sysDashDotDot",
        };
        private static readonly string[] CompoundNames = { "sng", "dbl", "thickThin", "thinThick", "tri" };
        private static readonly string[] CapNames = { "rnd", "sq", "flat" };
        private static readonly string[] AlignmentNames = { "ctr", "in" };

        /// <summary>The line that isn't drawn.</summary>
        public static readonly Pen NoPen = new Pen(Brush.Empty, 0.0);

        private Attributes _set;
        private Brush _brush;
        private double _width;
        private DashStyle _dashStyle;
        private LineStyle _style;
        private PenAlignment _alignment;
        private LineCap _lineCap;
        private LineJoin _lineJoin;
        private double _miterLimit;
        private CustomLineEnd _lineEndHead;
        private CustomLineEnd _lineEndTail;
        private bool _visible = true;
        private bool _mutable;

        /// <summary>One a:ds of a custom dash: the dash and the space after it, in line widths (d and sp / 100000).</summary>
        internal struct DashStop
        {
            internal float DashLength;
            internal float SpaceLength;
        }

        /// <summary>The stops of the custom dash (a:custDash) a Custom dash style draws; null without one.</summary>
        internal DashStop[] DashPattern;

        public Pen()
        {
        }

        /// <summary>
        /// A new pen that sets nothing: every value comes from the style or theme under it.
        /// </summary>
        internal static Pen CreateDefault() => new Pen();

        /// <summary>A new pen of the width (pixels, as Width) and nothing else set; a chart style then gives its brush.</summary>
        internal static Pen m_d(double width) => new Pen { Width = width };

        public Pen(Brush brush, double width)
        {
            Brush = brush;
            Width = width;
        }

        public Pen(SchemeColor color, double width)
            : this(new SolidColorBrush(color), width)
        {
        }

        public Pen(Pen pen)
        {
            if (pen != null)
                CopyFrom(pen);
        }

        public Brush Brush { get => _brush; set { _brush = value; Mark(Attributes.Brush, value != null); } }
        /// <summary>Width in pixels.</summary>
        public double Width { get => _width; set { _width = value; _set |= Attributes.Width; } }
        public DashStyle DashStyle { get => _dashStyle; set { _dashStyle = value; _set |= Attributes.DashStyle; } }
        /// <summary>Compound line (single, double, thick-thin ...).</summary>
        public LineStyle Style { get => _style; set { _style = value; _set |= Attributes.Style; } }
        public PenAlignment Alignment { get => _alignment; set { _alignment = value; _set |= Attributes.Alignment; } }
        public LineCap LineCap { get => _lineCap; set { _lineCap = value; _set |= Attributes.LineCap; } }
        public LineJoin LineJoin { get => _lineJoin; set { _lineJoin = value; _set |= Attributes.LineJoin; } }
        /// <summary>Miter limit of a miter join, as a multiple of the width.</summary>
        public double MiterLimit { get => _miterLimit; set { _miterLimit = value; _set |= Attributes.MiterLimit; } }
        public CustomLineEnd LineEndHead { get => _lineEndHead; set { _lineEndHead = value; _set |= Attributes.LineEndHead; } }
        public CustomLineEnd LineEndTail { get => _lineEndTail; set { _lineEndTail = value; _set |= Attributes.LineEndTail; } }
        public bool Visible { get => _visible; set => _visible = value; }

        public bool IsSet(Attributes attribute) => (_set & attribute) == attribute;

        /// <summary>
        /// Whether the pen may be changed in place. Shared pens (theme and style lines) are not:
        /// their users change a clone (ShapeProperties.GetMutableLineProperties).
        /// </summary>
        internal bool IsMutable => _mutable;

        /// <summary>A pen that gives nothing.</summary>
        public bool IsEmpty() => _set == Attributes.None;

        /// <summary>Whether the line isn't drawn (its fill is no fill).</summary>
        public bool IsNoLine() => ReferenceEquals(_brush, Brush.Empty);

        /// <summary>Whether the line shows nothing: hidden, or its fill is no fill.</summary>
        internal bool IsTransparent() => !_visible || IsNoLine();

        /// <summary>
        /// A new pen with the values this pen and <paramref name="pen"/> both give alike (lines
        /// formatted together: a border of several owners, both walls); a value they differ in, or
        /// one of them leaves unset, stays unset.
        /// </summary>
        internal Pen GetCommon(Pen pen)
        {
            var result = new Pen();
            result._visible = _visible || pen._visible; // hidden only when both are
            if (IsSet(Attributes.Brush) && pen.IsSet(Attributes.Brush) && _brush.Equals(pen._brush)) result.Brush = _brush;
            if (IsSet(Attributes.Width) && pen.IsSet(Attributes.Width) && _width == pen._width) result.Width = _width;
            if (IsSet(Attributes.DashStyle) && pen.IsSet(Attributes.DashStyle) && _dashStyle == pen._dashStyle) result.DashStyle = _dashStyle;
            if (IsSet(Attributes.Style) && pen.IsSet(Attributes.Style) && _style == pen._style) result.Style = _style;
            if (IsSet(Attributes.Alignment) && pen.IsSet(Attributes.Alignment) && _alignment == pen._alignment) result.Alignment = _alignment;
            if (IsSet(Attributes.LineCap) && pen.IsSet(Attributes.LineCap) && _lineCap == pen._lineCap) result.LineCap = _lineCap;
            if (IsSet(Attributes.LineJoin) && pen.IsSet(Attributes.LineJoin) && _lineJoin == pen._lineJoin) result.LineJoin = _lineJoin;
            if (IsSet(Attributes.MiterLimit) && pen.IsSet(Attributes.MiterLimit) && _miterLimit == pen._miterLimit) result.MiterLimit = _miterLimit;
            if (IsSet(Attributes.LineEndHead) && pen.IsSet(Attributes.LineEndHead) && Equals(_lineEndHead, pen._lineEndHead)) result.LineEndHead = _lineEndHead;
            if (IsSet(Attributes.LineEndTail) && pen.IsSet(Attributes.LineEndTail) && Equals(_lineEndTail, pen._lineEndTail)) result.LineEndTail = _lineEndTail;
            return result;
        }

        private void Mark(Attributes attribute, bool set)
        {
            if (set)
                _set |= attribute;
            else
                _set &= ~attribute;
        }

        private void CopyFrom(Pen pen)
        {
            _set = pen._set;
            _brush = pen._brush;
            _width = pen._width;
            _dashStyle = pen._dashStyle;
            _style = pen._style;
            _alignment = pen._alignment;
            _lineCap = pen._lineCap;
            _lineJoin = pen._lineJoin;
            _miterLimit = pen._miterLimit;
            _lineEndHead = pen._lineEndHead;
            _lineEndTail = pen._lineEndTail;
            _visible = pen._visible;
            DashPattern = pen.DashPattern;
        }

        public Pen Clone() => new Pen(this);

        /// <summary>
        /// A copy with its own brush when cloneBrush is set (CellNote names the flag), that may be
        /// changed in place when mutable is true (the copies of mutable shape properties). No
        /// caller shows what the second flag selects (every caller passes false): it changes
        /// nothing here.
        /// </summary>
        internal Pen Clone(bool cloneBrush = false, bool flag2 = false, bool mutable = false)
        {
            var result = new Pen(this);
            if (cloneBrush && _brush != null)
                result._brush = _brush.Clone();
            result._mutable = mutable;
            return result;
        }

        /// <summary>Makes the attribute unset again (a pattern fill drops the dash style).</summary>
        internal void Unset(Attributes attribute)
        {
            _set &= ~attribute;
        }

        /// <summary>
        /// Gives the pen the width a new line has (1 pixel, as the line format's new pen): a
        /// visible line without width would not show.
        /// </summary>
        internal void SetDefaultWidth()
        {
            Width = 1;
        }

        /// <summary>A new pen: this pen's values over <paramref name="pen"/>'s.</summary>
        public Pen Merge(Pen pen)
        {
            var result = new Pen(this);
            if (pen == null)
                return result;
            foreach (Attributes attribute in Enum.GetValues(typeof(Attributes)))
            {
                if (attribute == Attributes.None || result.IsSet(attribute) || !pen.IsSet(attribute))
                    continue;
                switch (attribute)
                {
                    case Attributes.Brush: result.Brush = pen._brush; break;
                    case Attributes.Width: result.Width = pen._width; break;
                    case Attributes.DashStyle: result.DashStyle = pen._dashStyle; result.DashPattern = pen.DashPattern; break;
                    case Attributes.Style: result.Style = pen._style; break;
                    case Attributes.Alignment: result.Alignment = pen._alignment; break;
                    case Attributes.LineCap: result.LineCap = pen._lineCap; break;
                    case Attributes.LineJoin: result.LineJoin = pen._lineJoin; break;
                    case Attributes.MiterLimit: result.MiterLimit = pen._miterLimit; break;
                    case Attributes.LineEndHead: result.LineEndHead = pen._lineEndHead; break;
                    case Attributes.LineEndTail: result.LineEndTail = pen._lineEndTail; break;
                }
            }
            return result;
        }

        /// <summary>
        /// The pen with the values <paramref name="autoPen"/> gives alike taken out (a chart part's
        /// line against its style's automatic line; style colours compared resolved by
        /// <paramref name="colorStyle"/> and <paramref name="varyColor"/>): this pen when none is, null
        /// when every one is.
        /// </summary>
        internal Pen m_q(Pen autoPen, GrapeCity.Spreadsheet.Charts.ColorStyle colorStyle, SchemeColor varyColor)
        {
            var result = new Pen(this);
            if (IsSet(Attributes.Brush) && autoPen.IsSet(Attributes.Brush) && _brush != null && _brush.Equals(autoPen._brush, colorStyle, varyColor)) result.Unset(Attributes.Brush);
            if (IsSet(Attributes.Width) && autoPen.IsSet(Attributes.Width) && _width == autoPen._width) result.Unset(Attributes.Width);
            if (IsSet(Attributes.DashStyle) && autoPen.IsSet(Attributes.DashStyle) && _dashStyle == autoPen._dashStyle) result.Unset(Attributes.DashStyle);
            if (IsSet(Attributes.Style) && autoPen.IsSet(Attributes.Style) && _style == autoPen._style) result.Unset(Attributes.Style);
            if (IsSet(Attributes.Alignment) && autoPen.IsSet(Attributes.Alignment) && _alignment == autoPen._alignment) result.Unset(Attributes.Alignment);
            if (IsSet(Attributes.LineCap) && autoPen.IsSet(Attributes.LineCap) && _lineCap == autoPen._lineCap) result.Unset(Attributes.LineCap);
            if (IsSet(Attributes.LineJoin) && autoPen.IsSet(Attributes.LineJoin) && _lineJoin == autoPen._lineJoin) result.Unset(Attributes.LineJoin);
            if (IsSet(Attributes.MiterLimit) && autoPen.IsSet(Attributes.MiterLimit) && _miterLimit == autoPen._miterLimit) result.Unset(Attributes.MiterLimit);
            if (IsSet(Attributes.LineEndHead) && autoPen.IsSet(Attributes.LineEndHead) && Equals(_lineEndHead, autoPen._lineEndHead)) result.Unset(Attributes.LineEndHead);
            if (IsSet(Attributes.LineEndTail) && autoPen.IsSet(Attributes.LineEndTail) && Equals(_lineEndTail, autoPen._lineEndTail)) result.Unset(Attributes.LineEndTail);
            if (result._set == _set)
                return this;
            return result.IsEmpty() ? null : result;
        }

        /// <summary>
        /// A new pen: this pen's values over the binding <paramref name="pen"/>'s (Merge).
        /// <paramref name="autoColor"/> is not read: the one caller passes the default colour and
        /// shows no use of it.
        /// </summary>
        internal Pen m_h(Pen pen, ref SchemeColor autoColor)
        {
            return Merge(pen);
        }

        /// <summary>Reads the ln element the reader is on; leaves the reader on its end.</summary>
        internal void Import(XmlReader reader, UnitConverter unitConverter)
        {
            string value;
            if ((value = reader.GetAttribute("w")) != null)
                Width = unitConverter.EmusToPixelsFP(long.Parse(value, SpreadsheetHelper.InvariantCultureInfo));
            if ((value = reader.GetAttribute("cap")) != null && Array.IndexOf(CapNames, value) >= 0)
                LineCap = (LineCap)Array.IndexOf(CapNames, value);
            if ((value = reader.GetAttribute("cmpd")) != null && Array.IndexOf(CompoundNames, value) >= 0)
                Style = (LineStyle)Array.IndexOf(CompoundNames, value);
            if ((value = reader.GetAttribute("algn")) != null && Array.IndexOf(AlignmentNames, value) >= 0)
                Alignment = (PenAlignment)Array.IndexOf(AlignmentNames, value);
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.EndElement)
                    return;
                if (reader.NodeType != XmlNodeType.Element)
                    continue;
                switch (reader.LocalName)
                {
                    case "noFill":
                        Brush = Brush.Empty;
                        break;
                    case "solidFill":
                        var fill = new SolidColorBrush();
                        fill.ReadFromXml(reader);
                        Brush = fill;
                        continue;
                    case "prstDash":
                        int dash = Array.IndexOf(DashNames, reader.GetAttribute("val"));
                        if (dash >= 0)
                            DashStyle = (DashStyle)dash;
                        break;
                    case "custDash":
                        DashPattern = ReadCustomDash(reader);
                        DashStyle = DashStyle.Custom;
                        continue;
                    case "round":
                        LineJoin = LineJoin.Round;
                        break;
                    case "bevel":
                        LineJoin = LineJoin.Bevel;
                        break;
                    case "miter":
                        LineJoin = LineJoin.Miter;
                        if ((value = reader.GetAttribute("lim")) != null)
                            MiterLimit = int.Parse(value, SpreadsheetHelper.InvariantCultureInfo) / 100000.0;
                        break;
                    case "headEnd":
                        var head = new CustomLineEnd();
                        head.ReadFromXml(reader);
                        LineEndHead = head;
                        break;
                    case "tailEnd":
                        var tail = new CustomLineEnd();
                        tail.ReadFromXml(reader);
                        LineEndTail = tail;
                        break;
                }
                reader.IgnoreReadingElement();
            }
        }

        /// <summary>Reads the a:ds stops of the a:custDash the reader is on; leaves the reader on its end.</summary>
        private static DashStop[] ReadCustomDash(XmlReader reader)
        {
            var stops = new System.Collections.Generic.List<DashStop>();
            if (reader.IsEmptyElement)
                return stops.ToArray();
            int depth = reader.Depth;
            while (reader.Read() && reader.Depth > depth)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "ds")
                {
                    stops.Add(new DashStop
                    {
                        DashLength = int.Parse(reader.GetAttribute("d") ?? "0", SpreadsheetHelper.InvariantCultureInfo) / 100000f,
                        SpaceLength = int.Parse(reader.GetAttribute("sp") ?? "0", SpreadsheetHelper.InvariantCultureInfo) / 100000f,
                    });
                }
            }
            return stops.ToArray();
        }

        /// <summary>
        /// Writes the pen as &lt;prefix:localName&gt; (in namespace ns when given) with the values it
        /// gives; forced writes the fill even of a line that is not visible (the hidden line).
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart part, ExportContext context, bool v8Scope, ref int drawingIdCounter, string prefix = "a", string localName = "ln", bool forced = false, string ns = null)
        {
            writer.WriteStartElement(prefix, localName, ns);
            // An element in its own namespace (a14:hiddenLine) holds DrawingML main children.
            var tag = ns == null ? prefix : "a";
            if (IsSet(Attributes.Width))
                writer.WriteAttributeString("w", context.UnitConverter.PixelsToEmus(_width).ToString(SpreadsheetHelper.InvariantCultureInfo));
            if (IsSet(Attributes.LineCap))
                writer.WriteAttributeString("cap", CapNames[(int)_lineCap]);
            if (IsSet(Attributes.Style))
                writer.WriteAttributeString("cmpd", CompoundNames[(int)_style]);
            if (IsSet(Attributes.Alignment) && (int)_alignment < AlignmentNames.Length)
                writer.WriteAttributeString("algn", AlignmentNames[(int)_alignment]);
            _brush?.WriteXml(writer, part, context, v8Scope, ref drawingIdCounter, tag, forced);
            if (IsSet(Attributes.DashStyle) && (int)_dashStyle < DashNames.Length)
            {
                writer.WriteStartElement(tag, "prstDash", null);
                writer.WriteAttributeString("val", DashNames[(int)_dashStyle]);
                writer.WriteEndElement();
            }
            else if (IsSet(Attributes.DashStyle) && _dashStyle == DashStyle.Custom && DashPattern != null)
            {
                writer.WriteStartElement(tag, "custDash", null);
                foreach (var stop in DashPattern)
                {
                    writer.WriteStartElement(tag, "ds", null);
                    writer.WriteAttributeString("d", ((int)Math.Round(stop.DashLength * 100000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
                    writer.WriteAttributeString("sp", ((int)Math.Round(stop.SpaceLength * 100000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (IsSet(Attributes.LineJoin))
            {
                writer.WriteStartElement(tag, _lineJoin == LineJoin.Round ? "round" : _lineJoin == LineJoin.Bevel ? "bevel" : "miter", null);
                if (_lineJoin == LineJoin.Miter && IsSet(Attributes.MiterLimit))
                    writer.WriteAttributeString("lim", ((int)Math.Round(_miterLimit * 100000.0)).ToString(SpreadsheetHelper.InvariantCultureInfo));
                writer.WriteEndElement();
            }
            if (IsSet(Attributes.LineEndHead))
                _lineEndHead.WriteXml(writer, tag, "headEnd");
            if (IsSet(Attributes.LineEndTail))
                _lineEndTail.WriteXml(writer, tag, "tailEnd");
            writer.WriteEndElement();
        }
    }
}
