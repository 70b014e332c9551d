/*
 * Holds a four-sided border (a line style and color per edge plus a shadow flag) and turns it into
 * drawable line segments, margins and serialized forms. Every per-side value lives in two
 * four-slot arrays indexed top 0, left 1, right 2, bottom 3. The typed properties, the binary
 * Read/Write pair, the XML pair and rendering all go through those same slots. Render scales the
 * bounds to device units and emits one BorderLine per visible edge (two for double styles), then
 * two shadow lines, appending them to the caller's list. Line widths come from a static
 * style-to-thickness table divided by the page scale, and the margin and inset helpers reuse that
 * width truncated to whole units.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Drawing.Drawing2D;
using ComponentModel = System.ComponentModel;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// The public setters raise PropertyChanged after each assignment, while Read and CopyTo write
    /// the backing arrays directly and raise nothing.
    /// </summary>
    [ComponentModel.TypeConverter(typeof(BorderConverter))]
    public class Border
    {
        /// <summary>
        /// Shadow pen width before scaling; DrawShadow divides it by the page scale and then by
        /// dpiX.
        /// </summary>
        public const float ShadowLineWidth = 3;
        /// <summary>
        /// Maps a BorderLineStyle, cast to int, to a BorderThickness whose integer value is the
        /// line width before page scaling. It has 15 entries, so a style value outside 0 to 14
        /// throws IndexOutOfRangeException in GetBorderLineWidth.
        /// </summary>
        static readonly BorderThickness[] m_btThickness = new BorderThickness[]
        {
            BorderThickness.None,
            BorderThickness.Solid, BorderThickness.Solid, BorderThickness.Solid, BorderThickness.Solid, BorderThickness.Solid, BorderThickness.Solid,
            BorderThickness.ThickSolid, BorderThickness.ThickSolid, BorderThickness.ThickSolid, BorderThickness.ThickSolid, BorderThickness.ThickSolid, BorderThickness.ThickSolid,
            BorderThickness.ExtraThickSolid, BorderThickness.Solid,
        };

        /// <summary>
        /// Parallel to the thickness table: the same style index picks the dash pattern that
        /// PenStyle hands to each BorderLine, and it also has 15 entries.
        /// </summary>
        internal static DashStyle[] m_bPenStyle = new DashStyle[]
		{ 
			DashStyle.Solid, DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot, 
			DashStyle.Solid, DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot,
			DashStyle.Solid , DashStyle.Solid, DashStyle.Solid 
		};

        /// <summary>
        /// Width of a line of the given style in page units: the thickness as an integer divided by
        /// pageScale, so a thickness of 3 at pageScale 1.5 gives 2. This is float division, so a
        /// pageScale of zero gives infinity or NaN rather than an exception.
        /// </summary>
        public static float GetBorderLineWidth(BorderLineStyle borderLineStyle, float pageScale)
        {
            return ((int)m_btThickness[(int)borderLineStyle]) / pageScale;
        }
        /// <summary>
        /// Offsets used by GetShadowLinePosition, each divided by pageScale. The right shadow sits
        /// 1.5 past the right edge and runs from 3 below the top to 1.5 below the bottom; the
        /// bottom shadow mirrors this horizontally.
        /// </summary>
        private const float _rightShadowXOffset = 1.5f;
        private const float _rightShadowTopOffset = 3f;
        private const float _rightShadowBottomOffset = 1.5f;
        private const float _bottomShadowYOffset = 1.5f;
        private const float _bottomShadowLeftOffset = 3f;
        private const float _bottomShadowRightOffset = 1.5f;

        /// <summary>
        /// Backing delegate for PropertyChanged; it stays null until a handler is added, which is
        /// why every setter checks it before invoking.
        /// </summary>
        private ComponentModel.PropertyChangedEventHandler propertyChangedHandler;
        public event ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChangedHandler = (ComponentModel.PropertyChangedEventHandler)Delegate.Combine(propertyChangedHandler, value); }
            remove { propertyChangedHandler = (ComponentModel.PropertyChangedEventHandler)Delegate.Remove(propertyChangedHandler, value); }
        }

        /// <summary>
        /// Per-edge line styles in slot order top 0, left 1, right 2, bottom 3. Readonly only fixes
        /// the array reference, so Read, CopyTo and callers of LineStyleOfEdges overwrite the slots
        /// in place.
        /// </summary>
        readonly BorderLineStyle[] m_lsSides = new BorderLineStyle[4];
        /// <summary>
        /// Per-edge colors in the same slot order, starting black on every side; black is also the
        /// value that WriteXml omits and that IsEmpty expects.
        /// </summary>
        readonly Color[] m_crSides = new Color[] { Color.Black, Color.Black, Color.Black, Color.Black };
        /// <summary>
        /// Shadow flag; when it is true, Render appends right and bottom shadow lines after the
        /// edges.
        /// </summary>
        private bool m_bShadow;

        public Border()
        {
        }

        /// <summary>
        /// Lists colors and styles in left, top, right, bottom order, so slot 1 is printed before
        /// slot 0. Rebuilding each color from ToArgb drops any known-color name, so the text shows
        /// the raw A, R, G and B components.
        /// </summary>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder("");
            result.AppendFormat("Colors, Left {0} Top {1} Right {2} Bottom {3}\r\n", Color.FromArgb(m_crSides[1].ToArgb()),
                              Color.FromArgb(m_crSides[0].ToArgb()),
                              Color.FromArgb(m_crSides[2].ToArgb()),
                              Color.FromArgb(m_crSides[3].ToArgb()));
            result.AppendFormat("Border Styles, Left {0} Top {1} Right {2} Bottom {3}\r\n", m_lsSides[1],
                              m_lsSides[0],
                              m_lsSides[2],
                              m_lsSides[3]);
            result.AppendFormat("Rectangle, Left {0} Top {1} Right {2} Bottom {3}\r\n", m_lsSides[1],
                              m_lsSides[0],
                              m_lsSides[2],
                              m_lsSides[3]);
            return result.ToString();
        }

        /// <summary>
        /// Returns the live style array, not a copy: writing an element changes this border
        /// immediately and raises no PropertyChanged.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public BorderLineStyle[] LineStyleOfEdges
        {
            [SuppressMessage("Microsoft.Design", "CA1024")]
            get { return m_lsSides; }
        }

        /// <summary>
        /// Index follows the slot order top 0, left 1, right 2, bottom 3; anything outside 0 to 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public Color ColorOfEdges(int index)
        {
            return this.m_crSides[index];
        }

        /// <summary>
        /// The two array copies already duplicate every color and style. The property assignments
        /// that follow write the same values again and raise PropertyChanged on the new instance,
        /// which has no handlers yet. Handlers attached to this border are not carried over.
        /// </summary>
        public Border Clone()
        {
            Border _new = new Border();
            m_crSides.CopyTo(_new.m_crSides, 0);
            m_lsSides.CopyTo(_new.m_lsSides, 0);
            _new.TopColor = this.TopColor;
            _new.LeftColor = this.LeftColor;
            _new.BottomColor = this.BottomColor;
            _new.RightColor = this.RightColor;
            _new.TopStyle = this.TopStyle;
            _new.LeftStyle = this.LeftStyle;
            _new.BottomStyle = this.BottomStyle;
            _new.RightStyle = this.RightStyle;
            _new.Shadow = this.m_bShadow;
            return _new;
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color TopColor
        {
            get { return m_crSides[0]; }
            // Top edge is slot 0. The setter raises PropertyChanged on every assignment, even when
            // the value equals the current one, because only the store sits inside the comparison.
            set
            {
                if (m_crSides[0] != value)
                {
                    m_crSides[0] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("TopColor"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color BottomColor
        {
            get { return m_crSides[3]; }
            // Bottom edge is slot 3; the notification rule is the same as for TopColor.
            set
            {
                if (m_crSides[3] != value)
                {
                    m_crSides[3] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("BottomColor"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color LeftColor
        {
            get { return m_crSides[1]; }
            // Left edge is slot 1; the notification rule is the same as for TopColor.
            set
            {
                if (m_crSides[1] != value)
                {
                    m_crSides[1] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("LeftColor"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(Color), "Black")]
        public Color RightColor
        {
            get { return m_crSides[2]; }
            // Right edge is slot 2; the notification rule is the same as for TopColor.
            set
            {
                if (m_crSides[2] != value)
                {
                    m_crSides[2] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("RightColor"));
            }
        }

        /// <summary>
        /// Sets all four edge colors at once but reads back only the right edge (slot 2), so after
        /// sides are set individually the getter reflects RightColor alone. Hidden from designer
        /// serialization, so a designer persists only the per-side colors.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(Color), "Black")]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Color Color
        {
            get { return m_crSides[2]; }
            set
            {
                if (m_crSides[1] != value)
                {
                    m_crSides[1] = value;
                }
                if (m_crSides[2] != value)
                {
                    m_crSides[2] = value;
                }
                if (m_crSides[0] != value)
                {
                    m_crSides[0] = value;
                }
                if (m_crSides[3] != value)
                {
                    m_crSides[3] = value;
                }
                // One event named Color fires for the whole set, not one event per side.
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("Color"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(BorderLineStyle), "None")]
        public BorderLineStyle TopStyle
        {
            get { return m_lsSides[0]; }
            // Top edge is slot 0; the event fires even when the style is unchanged.
            set
            {
                if (m_lsSides[0] != value)
                {
                    m_lsSides[0] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("TopStyle"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(BorderLineStyle), "None")]
        public BorderLineStyle BottomStyle
        {
            get { return m_lsSides[3]; }
            // Bottom edge is slot 3; the event fires even when the style is unchanged.
            set
            {
                if (m_lsSides[3] != value)
                {
                    m_lsSides[3] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("BottomStyle"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(BorderLineStyle), "None")]
        public BorderLineStyle LeftStyle
        {
            get { return m_lsSides[1]; }
            // Left edge is slot 1; the event fires even when the style is unchanged.
            set
            {
                if (m_lsSides[1] != value)
                {
                    m_lsSides[1] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("LeftStyle"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(BorderLineStyle), "None")]
        public BorderLineStyle RightStyle
        {
            get { return m_lsSides[2]; }
            // Right edge is slot 2; the event fires even when the style is unchanged.
            set
            {
                if (m_lsSides[2] != value)
                {
                    m_lsSides[2] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("RightStyle"));
            }
        }

        /// <summary>
        /// Like Color: the setter writes all four styles, and the getter returns the right edge's
        /// style only.
        /// </summary>
        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(typeof(BorderLineStyle), "None")]
        [ComponentModel.DesignerSerializationVisibility(ComponentModel.DesignerSerializationVisibility.Hidden)]
        public BorderLineStyle Style
        {
            get { return m_lsSides[2]; }
            set
            {
                if (m_lsSides[1] != value)
                {
                    m_lsSides[1] = value;
                }
                if (m_lsSides[2] != value)
                {
                    m_lsSides[2] = value;
                }
                if (m_lsSides[0] != value)
                {
                    m_lsSides[0] = value;
                }
                if (m_lsSides[3] != value)
                {
                    m_lsSides[3] = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("Style"));
            }
        }

        [ComponentModel.Category("Appearance")]
        [ComponentModel.DefaultValue(false)]
        public bool Shadow
        {
            get { return m_bShadow; }
            // Raises PropertyChanged on every set, even when the flag is unchanged.
            set
            {
                if (m_bShadow != value)
                {
                    m_bShadow = value;
                }
                if (propertyChangedHandler != null) propertyChangedHandler(this, new ComponentModel.PropertyChangedEventArgs("Shadow"));
            }
        }

        /// <summary>
        /// Reads the layout that Write produces for the same fileVersion; using the other branch
        /// leaves the stream position wrong. Versions below 3 take 38 bytes: a skipped 16-bit
        /// field, four 32-bit styles, four RGB colors, a 16-bit shadow flag and a trailing skipped
        /// 16-bit field. Version 3 and later take 25 bytes: four 16-bit styles, four 32-bit ARGB
        /// colors and a one-byte boolean.
        /// </summary>
        public void Read(BinaryReader reader, short fileVersion)
        {
            if (fileVersion < 3)
            {
                reader.ReadUInt16();
                m_lsSides[0] = (BorderLineStyle)reader.ReadInt32();
                m_lsSides[1] = (BorderLineStyle)reader.ReadInt32();
                m_lsSides[2] = (BorderLineStyle)reader.ReadInt32();
                m_lsSides[3] = (BorderLineStyle)reader.ReadInt32();
            }
            else
            {
                m_lsSides[0] = (BorderLineStyle)reader.ReadInt16();
                m_lsSides[1] = (BorderLineStyle)reader.ReadInt16();
                m_lsSides[2] = (BorderLineStyle)reader.ReadInt16();
                m_lsSides[3] = (BorderLineStyle)reader.ReadInt16();
            }
            // Colors are read in top, left, right, bottom order, matching slots 0, 1, 2, 3.
            int crTop = reader.ReadInt32();
            int crLeft = reader.ReadInt32();
            int crRight = reader.ReadInt32();
            int crBottom = reader.ReadInt32();

            if (fileVersion < 3)
            {
                // The old format packs red in the low byte, green in the next byte and blue in the
                // third, ignoring the top byte: 0x00332211 gives R 0x11, G 0x22, B 0x33. The
                // three-argument FromArgb makes the color fully opaque.
                m_crSides[0] = Color.FromArgb(((byte)(crTop)), ((byte)(((short)(crTop)) >> 8)), (byte)(crTop >> 0x10));
                m_crSides[1] = Color.FromArgb((byte)(crLeft), (byte)(((short)(crLeft)) >> 8), (byte)(crLeft >> 0x10));
                m_crSides[2] = Color.FromArgb((byte)(crRight), (byte)(((short)(crRight)) >> 8), (byte)(crRight >> 0x10));
                m_crSides[3] = Color.FromArgb((byte)(crBottom), (byte)(((short)(crBottom)) >> 8), (byte)(crBottom >> 0x10));
            }
            else
            {
                m_crSides[0] = Color.FromArgb(crTop);
                m_crSides[1] = Color.FromArgb(crLeft);
                m_crSides[2] = Color.FromArgb(crRight);
                m_crSides[3] = Color.FromArgb(crBottom);
            }
            if (fileVersion < 3)
            {
                // Any nonzero 16-bit value counts as a shadow. The next 16-bit field is read only
                // to consume the trailing zero that Write emits.
                m_bShadow = reader.ReadInt16() != 0;
                reader.ReadInt16();
            }
            else
            {
                m_bShadow = reader.ReadBoolean();
            }
        }

        /// <summary>
        /// Copies styles, colors and the shadow flag into an existing border by direct field
        /// access, so the target's PropertyChanged does not fire. A null border throws
        /// NullReferenceException.
        /// </summary>
        public void CopyTo(Border border)
        {
            m_lsSides.CopyTo(border.m_lsSides, 0);
            m_crSides.CopyTo(border.m_crSides, 0);
            border.m_bShadow = this.m_bShadow;
        }

        /// <summary>
        /// Mirror of Read: the fileVersion branch decides the field sizes and must match the one
        /// Read later uses.
        /// </summary>
        public void Write(BinaryWriter writer, short fileVersion)
        {
            if (fileVersion < 3)
            {
                // Zero, written as the leading and trailing 16-bit filler that Read skips.
                int num = 0;
                writer.Write((short)num);
                writer.Write((int)m_lsSides[0]);
                writer.Write((int)m_lsSides[1]);
                writer.Write((int)m_lsSides[2]);
                writer.Write((int)m_lsSides[3]);

                // Packs R + G<<8 + B<<16 and drops alpha, so a translucent color reads back opaque
                // from the old format; red 0x11, green 0x22 and blue 0x33 give 0x332211.
                int rgb = m_crSides[0].R + (m_crSides[0].G << 8) + (m_crSides[0].B << 0x10);
                writer.Write(rgb);
                rgb = m_crSides[1].R + (m_crSides[1].G << 8) + (m_crSides[1].B << 0x10);
                writer.Write(rgb);
                rgb = m_crSides[2].R + (m_crSides[2].G << 8) + (m_crSides[2].B << 0x10);
                writer.Write(rgb);
                rgb = m_crSides[3].R + (m_crSides[3].G << 8) + (m_crSides[3].B << 0x10);
                writer.Write(rgb);
                writer.Write((short)(m_bShadow ? 1 : 0));
                writer.Write((short)num);
            }
            else
            {
                // Styles are narrowed to 16 bits here, against 32 bits in the old branch.
                writer.Write((short)m_lsSides[0]);
                writer.Write((short)m_lsSides[1]);
                writer.Write((short)m_lsSides[2]);
                writer.Write((short)m_lsSides[3]);

                // ToArgb keeps alpha, so this format round-trips the full color.
                writer.Write(m_crSides[0].ToArgb());
                writer.Write(m_crSides[1].ToArgb());
                writer.Write(m_crSides[2].ToArgb());
                writer.Write(m_crSides[3].ToArgb());
                // BinaryWriter stores a bool as one byte, which Read takes back with ReadBoolean.
                writer.Write(m_bShadow);
            }
        }

        /// <summary>
        /// Updates only the sides whose style attribute exists (left, top, right, bottom in turn);
        /// other sides keep their current values. The style is parsed as a decimal integer, so a
        /// non-numeric value throws FormatException. Values go through the public setters, so
        /// PropertyChanged fires for each style and each color that is set.
        /// </summary>
        public void ReadXml(XmlNode controlNode)
        {
            int num = 0;
            XmlNode node = controlNode.Attributes.GetNamedItem("BorderLeftStyle");
            if (node != null)
            {
                this.LeftStyle = (BorderLineStyle)int.Parse(node.Value);
                num = XmlAttributeHelper.hx(controlNode, "BorderLeftColor");
                // A -1 from the helper means no color was stored, which pairs with WriteXml
                // leaving black out; black is restored in that case.
                if (-1 == num)
                {
                    this.LeftColor = Color.Black;
                }
                else
                {
                    this.LeftColor = RgbColorConverter.RGBIntToColor(num);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderTopStyle");
            if (node != null)
            {
                this.TopStyle = (BorderLineStyle)int.Parse(node.Value);
                num = XmlAttributeHelper.hx(controlNode, "BorderTopColor");
                if (-1 == num)
                {
                    this.TopColor = Color.Black;
                }
                else
                {
                    this.TopColor = RgbColorConverter.RGBIntToColor(num);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderRightStyle");
            if (node != null)
            {
                this.RightStyle = (BorderLineStyle)int.Parse(node.Value);
                num = XmlAttributeHelper.hx(controlNode, "BorderRightColor");
                if (-1 == num)
                {
                    this.RightColor = Color.Black;
                }
                else
                {
                    this.RightColor = RgbColorConverter.RGBIntToColor(num);
                }
            }
            node = controlNode.Attributes.GetNamedItem("BorderBottomStyle");
            if (node != null)
            {
                this.BottomStyle = (BorderLineStyle)int.Parse(node.Value);
                num = XmlAttributeHelper.hx(controlNode, "BorderBottomColor");
                if (-1 == num)
                {
                    this.BottomColor = Color.Black;
                }
                else
                {
                    this.BottomColor = RgbColorConverter.RGBIntToColor(num);
                }
            }
        }

        /// <summary>
        /// Writes a side only when its style is not None, and writes its color only when that color
        /// is not Black; ReadXml restores black for a missing color. A side whose style is None
        /// loses its color in this form. Attributes already on controlNode for sides skipped here
        /// are left in place.
        /// </summary>
        public void WriteXml(XmlElement controlNode)
        {
            if (this.LeftStyle != BorderLineStyle.None)
            {
                XmlAttributeHelper.hy(controlNode, "BorderLeftStyle", (int)this.LeftStyle);
                // != compares the known-color identity as well as the value, so a black built from
                // ARGB values differs from Color.Black and is written.
                if (this.LeftColor != Color.Black)
                {
                    XmlAttributeHelper.hy(controlNode, "BorderLeftColor", RgbColorConverter.ColorToRGBInt(this.LeftColor));
                }
            }
            if (this.TopStyle != BorderLineStyle.None)
            {
                XmlAttributeHelper.hy(controlNode, "BorderTopStyle", (int)this.TopStyle);
                if (this.TopColor != Color.Black)
                {
                    XmlAttributeHelper.hy(controlNode, "BorderTopColor", RgbColorConverter.ColorToRGBInt(this.TopColor));
                }
            }
            if (this.RightStyle != BorderLineStyle.None)
            {
                XmlAttributeHelper.hy(controlNode, "BorderRightStyle", (int)this.RightStyle);
                if (this.RightColor != Color.Black)
                {
                    XmlAttributeHelper.hy(controlNode, "BorderRightColor", RgbColorConverter.ColorToRGBInt(this.RightColor));
                }
            }
            if (this.BottomStyle != BorderLineStyle.None)
            {
                XmlAttributeHelper.hy(controlNode, "BorderBottomStyle", (int)this.BottomStyle);
                if (this.BottomColor != Color.Black)
                {
                    XmlAttributeHelper.hy(controlNode, "BorderBottomColor", RgbColorConverter.ColorToRGBInt(this.BottomColor));
                }
            }
        }
        /// <summary>
        /// Dash pattern for the edge's current style; edge uses slot order top 0, left 1, right 2,
        /// bottom 3.
        /// </summary>
        public DashStyle PenStyle(int edge)
        {
            return m_bPenStyle[(int)m_lsSides[edge]];
        }

        /// <summary>
        /// Computes one shadow segment beside the right or bottom edge of borderRect, offset by
        /// fixed amounts divided by pageScale; any other edge throws ArgumentException. With
        /// pageScale 1 and a rectangle at (0,0) of size 100 by 50, the right shadow runs from
        /// (101.5,3) to (101.5,51.5) and the bottom shadow runs from (3,51.5) to (101.5,51.5).
        /// </summary>
        public void GetShadowLinePosition(BorderEdges borderEdges, RectangleF borderRect, float pageScale, out PointF shadowStart, out PointF shadowEnd)
        {
            if (borderEdges != BorderEdges.Right && borderEdges != BorderEdges.Bottom)
            {
                throw new System.ArgumentException("Shadow only shows on right and bottom side.");
            }

            // The edge enum value indexes the style array directly. For double styles, the
            // rectangle is first grown on every side by twice the width of the right edge's style
            // (slot 2), which moves the shadow out past the outer line that RenderBorderEdge adds.
            BorderLineStyle lineStyle = m_lsSides[(int)borderEdges];
            if (lineStyle == BorderLineStyle.Double || lineStyle == BorderLineStyle.ThickDouble)
            {
                float lineWidth = (2 * GetBorderLineWidth(m_lsSides[2], pageScale));
                borderRect.Inflate(lineWidth, lineWidth);
            }

            if (borderEdges == BorderEdges.Right)
            {
                float x = borderRect.Right + (_rightShadowXOffset / pageScale);
                shadowStart = new PointF(x, borderRect.Y + (_rightShadowTopOffset / pageScale));
                shadowEnd = new PointF(x, borderRect.Bottom + (_rightShadowBottomOffset / pageScale));
            }
            else
            {
                float y = borderRect.Bottom + (_bottomShadowYOffset / pageScale);
                shadowStart = new PointF(borderRect.X + (_bottomShadowLeftOffset / pageScale), y);
                shadowEnd = new PointF(borderRect.Right + (_bottomShadowRightOffset / pageScale), y);
            }
        }
        /// <summary>
        /// Multiplies bounds by dpiX horizontally and by dpiY vertically, position and size alike,
        /// to get rcDraw. Each edge and the shadow divide back, so the emitted lines are in the
        /// same units as bounds. Lines are appended in the order top, left, bottom, right, then the
        /// right and bottom shadows, and the list is not cleared first.
        /// </summary>
        public void Render(ArrayList borderLines, RectangleF bounds, float dpiX, float dpiY, float pageScale)
        {
            RectangleF rcDraw = bounds.TransformRectangle(sx => sx * dpiX, sy => sy * dpiY);
            // Each call passes two selectors that pick the edge's end points, so they can be
            // reapplied to the grown rectangle for a double line. With bounds at (1,1) of size 2
            // by 1 at 96 dpi, rcDraw is (96,96) of size 192 by 96, and the top edge runs from
            // (1,1) to (3,1).
            RenderBorderEdge(borderLines, BorderEdges.Top, rcDraw,
                rect => new PointF(rect.X, rect.Y), rect => new PointF(rect.Right, rect.Y), dpiX, dpiY, pageScale);
            RenderBorderEdge(borderLines, BorderEdges.Left, rcDraw,
                rect => new PointF(rect.X, rect.Y), rect => new PointF(rect.X, rect.Bottom), dpiX, dpiY, pageScale);
            RenderBorderEdge(borderLines, BorderEdges.Bottom, rcDraw,
                rect => new PointF(rect.X, rect.Bottom), rect => new PointF(rect.Right, rect.Bottom), dpiX, dpiY, pageScale);
            RenderBorderEdge(borderLines, BorderEdges.Right, rcDraw,
                rect => new PointF(rect.Right, rect.Y), rect => new PointF(rect.Right, rect.Bottom), dpiX, dpiY, pageScale);

            if (Shadow)
            {
                // Both shadow lines use the right edge's dash pattern.
                DrawShadow(borderLines, rcDraw, dpiX, dpiY, pageScale, PenStyle((int)BorderEdges.Right));
            }
        }

        private void RenderBorderEdge(ArrayList borderLines, BorderEdges borderEdge, RectangleF rcDraw,
            Func<RectangleF, PointF> getStartPoint, Func<RectangleF, PointF> getEndPoint, float dpiX, float dpiY, float pageScale)
        {
            //Draw Edge
            BorderLineStyle borderLineStyle = LineStyleOfEdges[(int)borderEdge];
            // A None style adds nothing. Any other style adds one line, and Double and ThickDouble
            // add a second.
            if (borderLineStyle == BorderLineStyle.None)
            {
                return;
            }

            // An empty color on a solid edge falls back to a black solid pen; an empty color on
            // any other style is passed on unchanged.
            bool useDefaultColorANDSolidLine = this.ColorOfEdges((int)borderEdge) == Color.Empty && borderLineStyle == BorderLineStyle.Solid;
            var penColor = useDefaultColorANDSolidLine ? System.Drawing.Color.Black : this.ColorOfEdges((int)borderEdge);
            var penDashStyle = useDefaultColorANDSolidLine ? DashStyle.Solid : this.PenStyle((int)borderEdge);
            // Width from the style table divided by pageScale; the BorderLine receives it further
            // divided by dpiY.
            float penWidth = Border.GetBorderLineWidth(borderLineStyle, pageScale);

            // Undoes Render's dpi scaling so the endpoints come out in the caller's units.
            RectangleF lineRect = rcDraw.TransformRectangle(x => x / dpiX, y => y / dpiY);

            PointF startPoint = getStartPoint(lineRect);
            PointF endPoint = getEndPoint(lineRect);

            BorderLine borderLine = new BorderLine(penDashStyle, penWidth / dpiY, penColor, startPoint, endPoint);
            borderLines.Add(borderLine);

            // The second line lies outside the first: rcDraw, still in device units, grows by 2 *
            // penWidth on every side before the selectors are reapplied.
            if (borderLineStyle == BorderLineStyle.Double || borderLineStyle == BorderLineStyle.ThickDouble)
            {
                var innerRect = rcDraw;
                float doubleLineWidth = 2 * penWidth;
                innerRect.Inflate(doubleLineWidth, doubleLineWidth);

                lineRect = innerRect.TransformRectangle(x => x / dpiX, y => y / dpiY);

                startPoint = getStartPoint(lineRect);
                endPoint = getEndPoint(lineRect);

                borderLine = new BorderLine(penDashStyle, penWidth / dpiY, penColor, startPoint, endPoint);
                borderLines.Add(borderLine);
            }
        }

        private void DrawShadow(ArrayList borderLines, RectangleF rcDraw, float dpiX, float dpiY, float pageScale, DashStyle style)
        {
            Color penColor = Color.Black;

            // The pen width is ShadowLineWidth / pageScale, then divided by dpiX for the
            // BorderLine. Positions come from GetShadowLinePosition on the device-unit rectangle
            // and are scaled back by dividing by dpiX.
            float penWidth = ShadowLineWidth / pageScale;
            PointF rightShadowStart, rightShadowEnd;
            GetShadowLinePosition(BorderEdges.Right, rcDraw, pageScale, out rightShadowStart, out rightShadowEnd);
            var borderLine = new BorderLine(style, penWidth / dpiX, penColor,
                new PointF(rightShadowStart.X / dpiX, rightShadowStart.Y / dpiX),
                new PointF(rightShadowEnd.X / dpiX, rightShadowEnd.Y / dpiX));
            borderLines.Add(borderLine);

            PointF bottomShadowStart, bottomShadowEnd;
            GetShadowLinePosition(BorderEdges.Bottom, rcDraw, pageScale, out bottomShadowStart, out bottomShadowEnd);
            borderLine = new BorderLine(style, penWidth / dpiX, penColor,
                new PointF(bottomShadowStart.X / dpiX, bottomShadowStart.Y / dpiX),
                new PointF(bottomShadowEnd.X / dpiX, bottomShadowEnd.Y / dpiX));
            borderLines.Add(borderLine);
        }

        public BorderMargins GetMargins(float pageScale)
        {
            // Each side's width is truncated to an int, so a width of 2.7 gives 2 and any width
            // below 1 gives 0.
            int left = (int)GetBorderLineWidth(m_lsSides[1], pageScale);
            int top = (int)GetBorderLineWidth(m_lsSides[0], pageScale);
            int right = (int)GetBorderLineWidth(m_lsSides[2], pageScale);
            int bottom = (int)GetBorderLineWidth(m_lsSides[3], pageScale);
            return new BorderMargins(left, top, right, bottom);
        }

        /// <summary>
        /// Scales each whole-unit margin by dpi / 72 and rounds half up: a margin of 3 at 96 dpi
        /// gives 4 + 0.5, truncated to 4.
        /// </summary>
        [ComponentModel.Browsable(false)]
        public BorderMargins MarginsInPoints(float pageScale, float dpiX, float dpiY)
        {
            var margins = GetMargins(pageScale);
            return new BorderMargins(
                (int)(margins.Left * dpiX / 72f + 0.5f),
                (int)(margins.Top * dpiY / 72f + 0.5f),
                (int)(margins.Right * dpiX / 72f + 0.5f),
                (int)(margins.Bottom * dpiY / 72f + 0.5f));
        }

        /// <summary>
        /// Insets bounds: it moves the origin in by the left and top margins and shrinks the size
        /// by both opposite margins. Margins of 2 on every side turn (0,0) of size 100 by 50 into
        /// (2,2) of size 96 by 46. The size goes negative when the margins exceed it.
        /// </summary>
        public RectangleF Inflate(float pageScale, RectangleF bounds)
        {
            BorderMargins margins = GetMargins(pageScale);
            bounds.X += margins.Left;
            bounds.Width -= margins.Left + margins.Right;
            bounds.Y += margins.Top;
            bounds.Height -= margins.Top + margins.Bottom;
            return bounds;
        }

        /// <summary>
        /// The same inset, scaled by percentage as a fraction: with 0.5 and margins of 2, the
        /// origin moves in by 1 and each dimension shrinks by 2.
        /// </summary>
        public RectangleF Inflate(float pageScale, RectangleF bounds, float percentage)
        {
            var margin = GetMargins(pageScale);
            bounds.X += margin.Left * percentage;
            bounds.Width -= (margin.Left + margin.Right) * percentage;
            bounds.Y += margin.Top * percentage;
            bounds.Height -= (margin.Top + margin.Bottom) * percentage;
            return bounds;
        }

        /// <summary>
        /// Inset for bounds in inches: each whole-unit margin is divided by the device dpi, so a
        /// margin of 3 at 96 dpi moves the left edge in by 0.03125 inch.
        /// </summary>
        public RectangleF InflateInches(DeviceInfo graphics, RectangleF inchBounds)
        {
            BorderMargins margin = GetMargins(graphics.PageScale);
            inchBounds.X += margin.Left / graphics.DpiX;
            inchBounds.Width -= (margin.Left + margin.Right) / graphics.DpiX;
            inchBounds.Y += margin.Top / graphics.DpiY;
            inchBounds.Height -= (margin.Top + margin.Bottom) / graphics.DpiY;
            return inchBounds;
        }

        /// <summary>
        /// True only when every style is None and every color equals Color.Black. Shadow does not
        /// affect the result, and equality includes the known-color identity, as in WriteXml.
        /// </summary>
        public bool IsEmpty()
        {
            return this.TopStyle == BorderLineStyle.None &&
                this.BottomStyle == BorderLineStyle.None &&
                this.LeftStyle == BorderLineStyle.None &&
                this.RightStyle == BorderLineStyle.None &&
                this.TopColor == Color.Black &&
                this.BottomColor == Color.Black &&
                this.LeftColor == Color.Black &&
                this.RightColor == Color.Black;
        }

        /// <summary>
        /// Immutable per-side margins in whole units; the constructor is internal, so code outside
        /// this assembly cannot create instances.
        /// </summary>
        public class BorderMargins
        {
            internal BorderMargins(int argLeft, int argTop, int argRight, int argBottom)
            {
                this.Left = argLeft;
                this.Top = argTop;
                this.Right = argRight;
                this.Bottom = argBottom;
            }
            public int Left { get; }
            public int Top { get; }
            public int Right { get; }
            public int Bottom { get; }
        }
    }
}
