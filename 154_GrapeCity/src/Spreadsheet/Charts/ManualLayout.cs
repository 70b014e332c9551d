/*
 * Stores a chart element's manual layout. It keeps x, y, width and height as fractions of a parent
 * rectangle, each paired with a mode saying whether it is an edge position or a size, plus an
 * optional layout target. NaN marks an unset value, and a layout with every value unset and no
 * target counts as empty. CreateFromRect turns a rectangle into fractions, Calculate turns the
 * fractions back into a rectangle, and Offset, Adjust and Composite edit the fractions in place.
 * Import and Export read and write the layout markup, and Export writes only values that differ
 * from their defaults.
 */
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class ManualLayout
    {
        /// <summary>
        /// Marks the layout target as unset; IsEmpty and Export both compare against this value.
        /// </summary>
        internal const LayoutTarget UNSPECIFIED_LAYOUT_TARGET = (LayoutTarget)(-1);

        private LayoutTarget _layoutTarget;
        /// <summary>
        /// The modes decide how each fraction is read. In Edge mode, _w and _h are the right and
        /// bottom edges rather than sizes, and Move replaces an Edge x or y instead of shifting it.
        /// </summary>
        internal LayoutMode _xMode, _yMode, _wMode, _hMode;
        /// <summary>
        /// _x and _w are fractions of the parent's width, _y and _h fractions of its height; NaN
        /// means unset.
        /// </summary>
        internal double _x, _y, _w, _h;

        /// <summary>
        /// x and y are always Edge fractions of the parent. w and h are width and height fractions
        /// in Factor mode, or right and bottom fractions in Edge mode. Example: a 200 by 100 parent
        /// and a rect at 50,20 sized 100 by 40 give x 0.25 and y 0.2, with w 0.5 and h 0.4 in
        /// Factor mode, or w 0.75 and h 0.6 in Edge mode.
        /// </summary>
        internal static ManualLayout CreateFromRect(Rectangle rect, Rectangle parentRect, LayoutMode sizeMode = LayoutMode.Factor, LayoutTarget layoutTarget = UNSPECIFIED_LAYOUT_TARGET)
        {
            return new ManualLayout
            {
                _layoutTarget = layoutTarget,
                _xMode = LayoutMode.Edge,
                _yMode = LayoutMode.Edge,
                _wMode = sizeMode,
                _hMode = sizeMode,
                _x = rect.X / parentRect.Width,
                _w = (sizeMode == LayoutMode.Edge ? rect.Right : rect.Width) / parentRect.Width,
                _y = rect.Y / parentRect.Height,
                _h = (sizeMode == LayoutMode.Edge ? rect.Bottom : rect.Height) / parentRect.Height
            };
        }

        public ManualLayout()
        {
            // NaN marks each value unset, while the modes keep their enum default.
            _x = _y = _w = _h = double.NaN;
            _layoutTarget = UNSPECIFIED_LAYOUT_TARGET;
        }

        internal bool IsEmpty()
        {
            return _layoutTarget == UNSPECIFIED_LAYOUT_TARGET && double.IsNaN(_x) && double.IsNaN(_y) && double.IsNaN(_w) && double.IsNaN(_h);
        }

        internal LayoutTarget LayoutTarget { get => _layoutTarget; set => _layoutTarget = value; }

        /// <summary>
        /// Positions are fractions of the passed rectangle's size, measured from zero rather than
        /// from that rectangle's own left and top. Example: with a 200 by 100 rectangle, _x 0.25
        /// and a Factor _w of 0.5 give left 50 and width 100, while an Edge _w of 0.75 gives right
        /// 150.
        /// </summary>
        public Rectangle Calculate(Rectangle rect)
        {
            double pw = rect.Width, ph = rect.Height;
            rect.left = _x * pw;
            rect.top = _y * ph;
            // When _x is unset, left is NaN, so the size is stored straight into the right edge
            // rather than as a width measured from left.
            if (_wMode == LayoutMode.Edge || double.IsNaN(rect.left))
                rect.right = _w * pw;
            else
                rect.Width = _w * pw;
            if (_hMode == LayoutMode.Edge || double.IsNaN(rect.top))
                rect.bottom = _h * ph;
            else
                rect.Height = _h * ph;
            return rect;
        }

        /// <summary>
        /// Mirrors the choice made in Calculate: it returns the width when the size was stored as a
        /// width, and the right edge otherwise.
        /// </summary>
        internal double GetWidth(ref Rectangle rect)
        {
            return _wMode != LayoutMode.Edge && !double.IsNaN(rect.left) ? rect.Width : rect.right;
        }

        internal double GetHeight(ref Rectangle rect)
        {
            return _hMode != LayoutMode.Edge && !double.IsNaN(rect.top) ? rect.Height : rect.bottom;
        }

        /// <summary>
        /// Edge-mode sizes are edge positions, so they move with the offset; Factor sizes are
        /// lengths and stay as they are. Unset NaN values remain NaN.
        /// </summary>
        internal void Offset(double offsetX, double offsetY)
        {
            _x += offsetX;
            _y += offsetY;
            if (_wMode == LayoutMode.Edge) _w += offsetX;
            if (_hMode == LayoutMode.Edge) _h += offsetY;
        }

        /// <summary>
        /// Anchors that move the left or top edge also shrink a Factor size by the same amount, so
        /// the opposite edge stays where it was; Edge sizes are absolute positions and need no
        /// change. Example: Left with horizontal -0.1 on _x 0.25 and a Factor _w of 0.5 gives _x
        /// 0.15 and _w 0.6, which keeps the right edge at 0.75.
        /// </summary>
        internal void Adjust(ResizeAnchor resizeAnchor, double horizontal, double vertical)
        {
            switch (resizeAnchor)
            {
                case ResizeAnchor.TopLeft:
                    _x += horizontal; _y += vertical;
                    if (_hMode != LayoutMode.Edge) _h -= vertical;
                    if (_wMode != LayoutMode.Edge) _w -= horizontal;
                    break;
                case ResizeAnchor.Top:
                    _y += vertical;
                    if (_hMode != LayoutMode.Edge) _h -= vertical;
                    break;
                case ResizeAnchor.TopRight:
                    _w += horizontal; _y += vertical;
                    if (_hMode != LayoutMode.Edge) _h -= vertical;
                    break;
                // Right and bottom anchors change only the size field, and that moves the far edge
                // in either mode.
                case ResizeAnchor.Right:
                    _w += horizontal;
                    break;
                case ResizeAnchor.BottomRight:
                    _w += horizontal; _h += vertical;
                    break;
                case ResizeAnchor.Bottom:
                    _h += vertical;
                    break;
                case ResizeAnchor.BottomLeft:
                    _x += horizontal;
                    if (_wMode != LayoutMode.Edge) _w -= horizontal;
                    _h += vertical;
                    break;
                case ResizeAnchor.Left:
                    _x += horizontal;
                    if (_wMode != LayoutMode.Edge) _w -= horizontal;
                    break;
            }
        }

        /// <summary>
        /// The layout element is always written, while manualLayout goes inside it only when
        /// something is set. Each child is written only when it differs from its default: an Inner
        /// target, an Edge mode or a value that is not NaN.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, string prefix = Consts.c)
        {
            writer.WriteStartElement(prefix, Consts.layout, null);
            if (!IsEmpty())
            {
                writer.WriteStartElement(prefix, Consts.manualLayout, null);
                if (_layoutTarget == LayoutTarget.Inner)
                {
                    writer.WritePropertyWithVal(Consts.layoutTarget, Consts.inner, prefix);
                }
                if (_xMode == LayoutMode.Edge)
                {
                    writer.WritePropertyWithVal(Consts.xMode, Consts.edge, prefix);
                }
                if (_yMode == LayoutMode.Edge)
                {
                    writer.WritePropertyWithVal(Consts.yMode, Consts.edge, prefix);
                }
                if (_wMode == LayoutMode.Edge)
                {
                    writer.WritePropertyWithVal(Consts.wMode, Consts.edge, prefix);
                }
                if (_hMode == LayoutMode.Edge)
                {
                    writer.WritePropertyWithVal(Consts.hMode, Consts.edge, prefix);
                }
                if (!double.IsNaN(_x))
                {
                    writer.WritePropertyWithVal(Consts.x, _x, prefix);
                }
                if (!double.IsNaN(_y))
                {
                    writer.WritePropertyWithVal(Consts.y, _y, prefix);
                }
                if (!double.IsNaN(_w))
                {
                    writer.WritePropertyWithVal(Consts.w, _w, prefix);
                }
                if (!double.IsNaN(_h))
                {
                    writer.WritePropertyWithVal(Consts.h, _h, prefix);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads child elements until the first end tag, which closes the element the reader was
        /// on.
        /// </summary>
        internal void Import(XmlReader reader)
        {
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case Consts.layoutTarget:
                                // Only the inner value is recognised; any other value leaves the
                                // target as it was.
                                if (reader.GetAttribute(Consts.val) == Consts.inner) _layoutTarget = LayoutTarget.Inner;
                                break;
                            case Consts.xMode:
                                _xMode = ReadLayoutMode(reader);
                                break;
                            case Consts.yMode:
                                _yMode = ReadLayoutMode(reader);
                                break;
                            case Consts.wMode:
                                _wMode = ReadLayoutMode(reader);
                                break;
                            case Consts.hMode:
                                _hMode = ReadLayoutMode(reader);
                                break;
                            case Consts.x:
                                _x = reader.ReadValAttributeAsDouble();
                                break;
                            case Consts.y:
                                _y = reader.ReadValAttributeAsDouble();
                                break;
                            case Consts.w:
                                _w = reader.ReadValAttributeAsDouble();
                                break;
                            case Consts.h:
                                _h = reader.ReadValAttributeAsDouble();
                                break;
                            default:
                                reader.IgnoreReadingElement();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return;
                }
            }
        }

        /// <summary>
        /// Any value other than edge, including a missing attribute, reads as Factor.
        /// </summary>
        private LayoutMode ReadLayoutMode(XmlReader reader)
        {
            return reader.GetAttribute(Consts.val) == Consts.edge ? LayoutMode.Edge : LayoutMode.Factor;
        }

        /// <summary>
        /// Takes only the values that are set in layout. Modes and target are not copied, so this
        /// layout keeps its own.
        /// </summary>
        internal void Composite(ManualLayout layout)
        {
            if (!double.IsNaN(layout._x)) _x = layout._x;
            if (!double.IsNaN(layout._y)) _y = layout._y;
            if (!double.IsNaN(layout._w)) _w = layout._w;
            if (!double.IsNaN(layout._h)) _h = layout._h;
        }

        internal ManualLayout Clone()
        {
            var result = new ManualLayout();
            result._layoutTarget = _layoutTarget;
            result._xMode = _xMode;
            result._yMode = _yMode;
            result._wMode = _wMode;
            result._hMode = _hMode;
            result._x = _x;
            result._w = _w;
            result._y = _y;
            result._h = _h;
            return result;
        }

        /// <summary>
        /// Places the layout inside parentRect and then moves point using the resulting top-left
        /// corner.
        /// </summary>
        internal Point Move(Point point, Rectangle parentRect)
        {
            Rectangle rect = Calculate(parentRect);
            return Move(point, rect.Location);
        }

        /// <summary>
        /// In Edge mode the coordinate moves to the translated value; in Factor mode the translated
        /// value is added as an offset. Example: point (5,5) with translated (30,40), x in Edge
        /// mode and y in Factor mode, gives (30,45).
        /// </summary>
        internal Point Move(Point point, Point translatedPoint)
        {
            if (_xMode == LayoutMode.Edge)
                point.X = translatedPoint.X;
            else
                point.X += translatedPoint.X;
            if (_yMode == LayoutMode.Edge)
                point.Y = translatedPoint.Y;
            else
                point.Y += translatedPoint.Y;
            return point;
        }
    }
}
