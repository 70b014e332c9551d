/*
 * Holds a rectangle border as a line style and a color for each of four sides, kept in two
 * four-slot arrays indexed top, left, right, bottom, plus a shadow flag. Per-side and all-side
 * properties edit those arrays and raise PropertyChanged, while Read/Write and ReadXml/WriteXml
 * carry the same state through a binary stream and through XML attributes. Drawing maps each
 * side's style through two parallel tables, one for line width (divided by the page scale) and one
 * for GDI+ dash style. It then draws to a Graphics, draws with caller-given per-side widths
 * through the horizontal and vertical helpers, or records BorderLine objects in a list. The margin
 * and Inflate members reuse the width table to shrink a content rectangle by the border's
 * thickness.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.Document.Support;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Internal;
using ColorHelper = DataDynamics.Utility.DrawingUtility;
using XMLHelper = DataDynamics.Utility.XmlUtility;


namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Summary description for Border.
	/// </summary>
	[TypeConverter(typeof(BorderTypeConverter))]
	public class Border
	{
		/// <summary>
		/// Draws two black offset lines on the right and bottom when set; saved by Read/Write but
		/// not by the XML methods, and not checked by IsEmpty.
		/// </summary>
		private bool m_bShadow = false;

        /// <summary>
        /// Read-only snapshot of per-side widths returned by Margins and MarginsInPoints; the
        /// values are fixed at construction and only this assembly can create one.
        /// </summary>
        public class BorderMargins
        {
            /// <summary>
            /// Takes values in left, top, right, bottom order, which differs from the top, left,
            /// right, bottom order of the side arrays.
            /// </summary>
            internal BorderMargins(int argLeft, int argTop, int argRight, int argBottom)
            {
                m_left = argLeft;
                m_top = argTop;
                m_right = argRight;
                m_bottom = argBottom;
            }

            private readonly int m_left;
            private readonly int m_top;
            private readonly int m_right;
            private readonly int m_bottom;

            public int Left
            {
                get { return m_left; }
            }
            public int Top
            {
                get { return m_top; }
            }
            public int Right
            {
                get { return m_right; }
            }
            public int Bottom
            {
                get { return m_bottom; }
            }
        }

        /// <summary>
        /// Array containing thickness of border line styles.
        /// </summary>
        private static readonly BorderThickness[] m_btThickness =
        {
            BorderThickness.None, //BorderLineStyle.None, No pen needed
            /* BorderLineStyle.Solid */ BorderThickness.Solid,
            /* BorderLineStyle.Dashed */ BorderThickness.Solid,
            /* BorderLineStyle.Dotted */ BorderThickness.Solid,
            /* BorderLineStyle.DashDot */ BorderThickness.Solid,
            /* BorderLineStyle.DashDotDot */ BorderThickness.Solid,
            /* BorderLineStyle.Double */ BorderThickness.Solid,
            /* BorderLineStyle.ThickSolid */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ThickDashed */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ThickDotted */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ThickDashDot */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ThickDashDotDot */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ThickDouble */ BorderThickness.ThickSolid,
            /* BorderLineStyle.ExtraThickSolid */ BorderThickness.ExtraThickSolid,
            /* BorderLineStyle.Single */ BorderThickness.Solid
        };

		/// <summary>
		/// Parallel to the thickness table and indexed by a style's integer value, so both tables
		/// must keep the same order and length; Double and ThickDouble map to Solid because the
		/// second line of a double border is drawn as a separate stroke.
		/// </summary>
		internal static DashStyle[] m_bPenStyle = new DashStyle[]
            {      
                DashStyle.Solid /* BorderLineStyle.None */,						
                DashStyle.Solid /* BorderLineStyle.Solid */,						
                DashStyle.Dash /* BorderLineStyle.Dashed */,
                DashStyle.Dot  /* BorderLineStyle.Dotted */,
                DashStyle.DashDot /* BorderLineStyle.DashDot */,
                DashStyle.DashDotDot /* BorderLineStyle.DashDotDot */,
                DashStyle.Solid /* BorderLineStyle.Double */,						
                DashStyle.Solid /* BorderLineStyle.ThickSolid */,
                DashStyle.Dash /* BorderLineStyle.ThickDashed */,
                DashStyle.Dot  /* BorderLineStyle.ThickDotted */,
                DashStyle.DashDot /* BorderLineStyle.ThickDashDot */,
                DashStyle.DashDotDot /* BorderLineStyle.ThickDashDotDot */,
                DashStyle.Solid /* BorderLineStyle.ThickDouble */,						
                DashStyle.Solid /* BorderLineStyle.ExtraThickSolid */,
                DashStyle.Solid
            };

		/// <summary>
		/// Shadow width and offsets, divided by the Graphics page scale before use; with page scale
		/// 2 the 3-point width becomes a 1.5-unit pen.
		/// </summary>
		private const float _shadowLineWidth = 3f;
		private const float _rightShadowXOffset = 1.5f; // points
		private const float _rightShadowTopOffset = 3f; // points
		private const float _rightShadowBottomOffset = 1.5f; // points	
		private const float _bottomShadowYOffset = 1.5f; // points
		private const float _bottomShadowLeftOffset = 3f; // points
		private const float _bottomShadowRightOffset = 1.5f; // points						

		/// <summary>
		/// Looks up the style's thickness, takes its integer value and divides by the page scale as
		/// a float, so a thickness whose integer value is N gives N / pageScale; a style outside
		/// the table throws IndexOutOfRangeException.
		/// </summary>
		internal static float GetBorderLineWidth(BorderLineStyle borderLineStyle, float pageScale)
		{
			return (int)m_btThickness[(int)borderLineStyle] / pageScale;
		}

		/// <summary>
		/// Raised by every property setter that has a subscriber, even when the new value equals
		/// the old one.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// 0 - top
		/// 1 - left
		/// 2 - right
		/// 3 - bottom
		/// </summary>
		readonly BorderLineStyle[] m_lsSides = new BorderLineStyle[4];
		/// <summary>
		/// 0 - top
		/// 1 - left
		/// 2 - right
		/// 3 - bottom
		/// </summary>
		readonly Color[] m_crSides = new[]
										{
											Color.Black, Color.Black,
											Color.Black, Color.Black
										};
 
		/// <summary>
		/// Constructor.
		/// </summary>
		public Border()
		{
		}

        /// <summary>
        /// Returns the same four report lines as ToString, one per array slot, each ending in CRLF.
        /// </summary>
        public string[] ToStrings()
        {
            var values = new string[4];

            // Sides are listed left, top, right, bottom, so array slots 1, 0, 2, 3 are read;
            // round-tripping through ToArgb drops any color name so named colors print as ARGB
            // values.
            values[0] = new StringBuilder().AppendFormat("Colors, Left {0} Top {1} Right {2} Bottom {3}\r\n",
                Color.FromArgb(m_crSides[1].ToArgb()), Color.FromArgb(m_crSides[0].ToArgb()),
                Color.FromArgb(m_crSides[2].ToArgb()), Color.FromArgb(m_crSides[3].ToArgb())).ToString();

            values[1] = new StringBuilder().AppendFormat("Border Styles, Left {0} Top {1} Right {2} Bottom {3}\r\n",
                m_lsSides[1], m_lsSides[0], m_lsSides[2], m_lsSides[3]).ToString();

            values[2] = new StringBuilder().AppendFormat("Rectangle, Left {0} Top {1} Right {2} Bottom {3}\r\n",
            m_lsSides[1], m_lsSides[0], m_lsSides[2], m_lsSides[3]).ToString();

            // Pen width comes from the top style only and uses the shared reference Graphics' page
            // scale, not that of any target device.
            float penWidth = GetBorderLineWidth(m_lsSides[0], SafeGraphics.ReferenceGraphics.PageScale);
            values[3] = new StringBuilder().AppendFormat("Pen Width {0}\r\n", penWidth).ToString();

            return values;
        }

        /// <summary>
        /// Builds one CRLF-separated string with the same content and slot order as ToStrings.
        /// </summary>
        public override string ToString()
        {
            var strBorder = new StringBuilder().AppendFormat("Colors, Left {0} Top {1} Right {2} Bottom {3}\r\n",
                Color.FromArgb(m_crSides[1].ToArgb()), Color.FromArgb(m_crSides[0].ToArgb()),
                Color.FromArgb(m_crSides[2].ToArgb()), Color.FromArgb(m_crSides[3].ToArgb()));

            strBorder.AppendFormat("Border Styles, Left {0} Top {1} Right {2} Bottom {3}\r\n",
                                   m_lsSides[1], m_lsSides[0], m_lsSides[2], m_lsSides[3]);

            strBorder.AppendFormat("Rectangle, Left {0} Top {1} Right {2} Bottom {3}\r\n",
                m_lsSides[1], m_lsSides[0], m_lsSides[2], m_lsSides[3]);

            float penWidth = GetBorderLineWidth(m_lsSides[0], SafeGraphics.ReferenceGraphics.PageScale);
            strBorder.AppendFormat("Pen Width {0}\r\n", penWidth);

            return strBorder.ToString();
        }

		#region properties

		/// <summary>
		/// Returns the live array, not a copy; writing into it changes this border directly and
		/// raises no PropertyChanged.
		/// </summary>
		[Browsable(false)]
		public BorderLineStyle[] LineStyleOfEdges
		{
			get
			{
				return m_lsSides;
			}
		}

		/// <summary>
		/// Index follows the array order (0 top, 1 left, 2 right, 3 bottom); any index outside 0 to
		/// 3 throws IndexOutOfRangeException.
		/// </summary>
		[Browsable(false)]
		public Color ColorOfEdges(int index)
		{
			return m_crSides[index];
		}

		/// <summary>
		/// Slot 0 of the color array; each per-side color and style property below follows the same
		/// pattern of storing into its slot and then notifying.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]
		public Color TopColor
		{
			get
			{
				return m_crSides[0];
			}
			set
			{
                // The comparison only guards the store; the event below fires whether or not the
                // value changed.
                bool bValue = m_crSides[0] != value;                
                if (bValue)
                {
                    m_crSides[0] = value;
                }

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("TopColor"));
			}
		}

		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]
		public Color BottomColor
		{
			get
			{
				return m_crSides[3];
			}
			set
			{
                bool bValue = m_crSides[3] != value;
                if (bValue)
                {
                    m_crSides[3] = value;
                }

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("BottomColor"));
			}
		}

		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]
		public Color LeftColor
		{
			get
			{
				return m_crSides[1];
			}
			set
			{
                bool bValue = m_crSides[1] != value;
                if (bValue)
                {
                    m_crSides[1] = value;
                }
				
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("LeftColor"));
			}
		}

		[DefaultValue(typeof(Color), "Black")]
		[Category("Appearance")]
		public Color RightColor
		{
			get
			{
				return m_crSides[2];
			}
			set
			{
                bool bValue = m_crSides[2] != value;
                if (bValue)
                {
                    m_crSides[2] = value;
                }
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("RightColor"));
			}
		}

		/// <summary>
		/// Getter reports only the right-side color, while the setter writes all four sides and
		/// raises a single "Color" notification rather than one per side.
		/// </summary>
		[DefaultValue(typeof(Color), "Black")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		public Color Color
		{
			get
			{
				return m_crSides[2];
			}
			set
			{
                bool bValue = m_crSides[2] != value;                
                if (bValue)
                {
                    m_crSides[2] = value;
                }
                
                bValue = m_crSides[0] != value;
                if (bValue)
                {
                    m_crSides[0] = value;
                }

                bValue = m_crSides[3] != value;
                if (bValue)
                {
                    m_crSides[3] = value;
                }

                bValue = m_crSides[1] != value;
                if (bValue)
                {
                    m_crSides[1] = value;
                }
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Color"));
			}
		}

		[DefaultValue(typeof(BorderLineStyle), "None")]
		[Category("Appearance")]
		public BorderLineStyle TopStyle
		{
			get
			{
				return m_lsSides[0];
			}
			set
			{
                bool bValue = m_lsSides[0] != value;
                if (bValue)
                {
                    m_lsSides[0] = value;
                }
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("TopStyle"));
			}
		}

		[DefaultValue(typeof(BorderLineStyle), "None")]
		[Category("Appearance")]
		public BorderLineStyle BottomStyle
		{
			get
			{
				return m_lsSides[3];
			}
			set
			{
                bool bValue = m_lsSides[3] != value;
                if (bValue)
                {
                    m_lsSides[3] = value;
                }

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("BottomStyle"));
			}
		}

		[DefaultValue(typeof(BorderLineStyle), "None")]
		[Category("Appearance")]
		public BorderLineStyle LeftStyle
		{
			get
			{
				return m_lsSides[1];
			}
			set
			{
                bool bValue = m_lsSides[1] != value;
                if (bValue)
                {
                    m_lsSides[1] = value;
                }
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("LeftStyle"));
			}
		}

		[DefaultValue(typeof(BorderLineStyle), "None")]
		[Category("Appearance")]
		public BorderLineStyle RightStyle
		{
			get
			{
				return m_lsSides[2];
			}
			set
			{
                bool bValue = m_lsSides[2] != value;
                if (bValue)
                {
                    m_lsSides[2] = value;
                }

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("RightStyle"));
			}
		}

		/// <summary>
		/// Like Color, the getter reports the right side's style and the setter applies one style
		/// to all four sides with a single "Style" notification.
		/// </summary>
		[DefaultValue(typeof(BorderLineStyle), "None")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Appearance")]
		public BorderLineStyle Style
		{
			get
			{
				return m_lsSides[2];
			}
			set
			{
                bool bValue = m_lsSides[2] != value;
                if (bValue)
                {
                    m_lsSides[2] = value;
                }

                bValue = m_lsSides[0] != value;
                if (bValue)
                {
                    m_lsSides[0] = value;
                }

                bValue = m_lsSides[3] != value;
                if (bValue)
                {
                    m_lsSides[3] = value;
                }

                bValue = m_lsSides[1] != value;
                if (bValue)
                {
                    m_lsSides[1] = value;
                }
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Style"));
			}
		}

		[DefaultValue(false)]
		[Category("Appearance")]
		public bool Shadow
		{
			get
			{
				return m_bShadow;
			}
			set
			{
				bool bValue = m_bShadow != value;
				if (bValue)
				{
					m_bShadow = value;
				}
				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("Shadow"));
			}
		}

		#endregion		

		/// <summary>
		/// Truncates the width toward zero using the reference Graphics' page scale; with a page
		/// scale of 1 the result is the table thickness's integer value.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public static int GetBorderThickness(BorderLineStyle borderLineStyle)
		{
			return (int)GetBorderLineWidth(borderLineStyle, SafeGraphics.ReferenceGraphics.PageScale);
		}

		/// <summary>
		/// Field order and sizes must match Write for the same fileVersion, since nothing in the
		/// stream marks which layout follows.
		/// </summary>
		public void Read(BinaryReader reader, short fileVersion)
		{
			// Version 3 and later stores styles as 16-bit values and colors as full ARGB integers.
			if (fileVersion >= 3)
			{
				for (var ii = 0; ii < m_lsSides.Length; ii++)
				{
					m_lsSides[ii] = (BorderLineStyle)reader.ReadUInt16();
				}
				// Colors are read in slot order top, left, right, bottom, matching Write.
				var crSide1 = reader.ReadInt32();
				var crSide2 = reader.ReadInt32();
				var crSide3 = reader.ReadInt32();
				var crSide4 = reader.ReadInt32();
				m_crSides[0] = (Color.FromArgb(crSide1));
				m_crSides[1] = (Color.FromArgb(crSide2));
				m_crSides[2] = (Color.FromArgb(crSide3));
				m_crSides[3] = (Color.FromArgb(crSide4));
			}
			else
			{
				// read padding.
				reader.ReadUInt16();
				// Older layout: a two-byte pad precedes the styles, and each style takes four
				// bytes.
				for (var ii = 0; ii < m_lsSides.Length; ii++)
					m_lsSides[ii] = (BorderLineStyle)reader.ReadInt32();
				var crSide1 = reader.ReadInt32();
				var crSide2 = reader.ReadInt32();
				var crSide3 = reader.ReadInt32();
				var crSide4 = reader.ReadInt32();
				// Colors are packed red in the low byte, green in the next, blue in the third,
				// with no alpha; for 0x00336699 this gives R 0x99, G 0x66, B 0x33, and FromArgb
				// makes the result fully opaque.
				m_crSides[0] = (Color.FromArgb((byte)crSide1, (byte)((short)crSide1 >> 8), (byte)(crSide1 >> 16)));
				m_crSides[1] = (Color.FromArgb((byte)crSide2, (byte)((short)crSide2 >> 8), (byte)(crSide2 >> 16)));
				m_crSides[2] = (Color.FromArgb((byte)crSide3, (byte)((short)crSide3 >> 8), (byte)(crSide3 >> 16)));
				m_crSides[3] = (Color.FromArgb((byte)crSide4, (byte)((short)crSide4 >> 8), (byte)(crSide4 >> 16)));
			}

			// Newer layout stores the shadow as one byte; older layouts use a 16-bit flag where
			// any nonzero value means true, followed by a 16-bit pad.
			if (fileVersion >= 3)
				m_bShadow = reader.ReadBoolean();
			else
			{
				m_bShadow = reader.ReadInt16() != 0 ? true : false;
				// read padding.
				reader.ReadInt16();
			}
		}

		/// <summary>
		/// Copies style, color and shadow into an existing border's arrays without going through
		/// the properties, so the target raises no PropertyChanged; the target must not be null.
		/// </summary>
		public void CopyTo(Border border)
		{
			m_lsSides.CopyTo(border.m_lsSides, 0);
			m_crSides.CopyTo(border.m_crSides, 0);
			border.m_bShadow = m_bShadow;
		}

		/// <summary>
		/// The array copies already carry every value, so the property assignments that follow
		/// store nothing new; the clone starts with no PropertyChanged subscribers.
		/// </summary>
		public Border Clone()
		{
			var border = new Border();
			m_crSides.CopyTo(border.m_crSides, 0);
			m_lsSides.CopyTo(border.m_lsSides, 0);
			border.TopColor = TopColor;
			border.LeftColor = LeftColor;
			border.BottomColor = BottomColor;
			border.RightColor = RightColor;
			border.TopStyle = TopStyle;
			border.LeftStyle = LeftStyle;
			border.BottomStyle = BottomStyle;
			border.RightStyle = RightStyle;
			border.Shadow = m_bShadow;
			return border;
		}

		/// <summary>
		/// Mirror of Read; the chosen fileVersion decides both the layout and whether alpha is
		/// kept.
		/// </summary>
		public void Write(BinaryWriter writer, short fileVersion)
		{
			if (fileVersion >= 3)
			{
				// Styles are written as Int16, which fills the same two bytes Read takes back as
				// UInt16.
				for (short ii = 0; ii < m_lsSides.Length; ii++)
					writer.Write((short)m_lsSides[ii]);
				writer.Write(m_crSides[0].ToArgb());
				writer.Write(m_crSides[1].ToArgb());
				writer.Write(m_crSides[2].ToArgb());
				writer.Write(m_crSides[3].ToArgb());
				writer.Write(m_bShadow);
			}
			else
			{
				// padding
				writer.Write((short)0);
				for (var ii = 0; ii < m_lsSides.Length; ii++)
					writer.Write((int)m_lsSides[ii]);

				// Old-layout colors keep only red, green and blue, so alpha is lost and Read
				// brings them back fully opaque.
				var crSide = m_crSides[0].R + (m_crSides[0].G << 8) + (m_crSides[0].B << 16);
				writer.Write(crSide);
				crSide = m_crSides[1].R + (m_crSides[1].G << 8) + (m_crSides[1].B << 16);
				writer.Write(crSide);
				crSide = m_crSides[2].R + (m_crSides[2].G << 8) + (m_crSides[2].B << 16);
				writer.Write(crSide);
				crSide = m_crSides[3].R + (m_crSides[3].G << 8) + (m_crSides[3].B << 16);
				writer.Write(crSide);
				// Shadow as a 16-bit flag of 1 or 0 followed by a 16-bit zero pad, the four bytes
				// Read consumes for older versions.
				if (m_bShadow)
				{
					writer.Write((short)1);
					writer.Write((short)0);
				}
				else
				{
					writer.Write((short)0);
					writer.Write((short)0);
				}
			}
		}

		/// <summary>
		/// Reads each side only when its style attribute exists; sides without one keep their
		/// current style and color, and every assignment goes through the properties, so
		/// PropertyChanged fires per side read.
		/// </summary>
		public void ReadXml(XmlNode controlNode)
		{
			XmlNode attribute = controlNode.Attributes.GetNamedItem("BorderLeftStyle");
			if (attribute != null)
			{
				// int.Parse throws on non-numeric text; the byte cast keeps only the low eight
				// bits, so 257 becomes style 1.
				LeftStyle = (BorderLineStyle)(byte)(int.Parse(attribute.Value));

				// A result of -1 sets black, the same default WriteXml relies on when it omits a
				// black color.
				int iColor = XMLHelper.GetNamedItem(controlNode, "BorderLeftColor");
				if (-1 == iColor)
				{
					LeftColor = Color.Black;
				}
				else
				{
					LeftColor = ColorHelper.RGBIntToColor(iColor);
				}
			}

			attribute = controlNode.Attributes.GetNamedItem("BorderTopStyle");
			if (attribute != null)
			{
				TopStyle = (BorderLineStyle)(byte)(int.Parse(attribute.Value));

				int iColor = XMLHelper.GetNamedItem(controlNode, "BorderTopColor");
				if (-1 == iColor)
				{
					TopColor = Color.Black;
				}
				else
				{
					TopColor = ColorHelper.RGBIntToColor(iColor);
				}
			}
			attribute = controlNode.Attributes.GetNamedItem("BorderRightStyle");
			if (attribute != null)
			{
				RightStyle = (BorderLineStyle)(byte)(int.Parse(attribute.Value));

				int iColor = XMLHelper.GetNamedItem(controlNode, "BorderRightColor");
				if (-1 == iColor)
				{
					RightColor = Color.Black;
				}
				else
				{
					RightColor = ColorHelper.RGBIntToColor(iColor);
				}
			}
			attribute = controlNode.Attributes.GetNamedItem("BorderBottomStyle");
			if (attribute != null)
			{
				BottomStyle = (BorderLineStyle)(byte)(int.Parse(attribute.Value));

				int iColor = XMLHelper.GetNamedItem(controlNode, "BorderBottomColor");
				if (-1 == iColor)
				{
					BottomColor = Color.Black;
				}
				else
				{
					BottomColor = ColorHelper.RGBIntToColor(iColor);
				}
			}			
		}

		/// <summary>
		/// Writes only sides whose style is not zero, and a color only when it differs from
		/// Color.Black; a non-black color on a style-zero side is therefore not saved.
		/// </summary>
		public void WriteXml(XmlElement controlNode)
		{
			if ((byte)LeftStyle != 0)
			{
				XMLHelper.WriteI4Attr(controlNode, "BorderLeftStyle", (byte)LeftStyle);
				// Color.Black compares by named state as well as value, so a black built with
				// FromArgb is not equal here and gets written.
				if (LeftColor != Color.Black)
					XMLHelper.WriteI4Attr(controlNode, "BorderLeftColor", ColorHelper.ColorToRGBInt(LeftColor));
			}
			if ((byte)TopStyle != 0)
			{
				XMLHelper.WriteI4Attr(controlNode, "BorderTopStyle", (byte)TopStyle);
				if (TopColor != Color.Black)
					XMLHelper.WriteI4Attr(controlNode, "BorderTopColor", ColorHelper.ColorToRGBInt(TopColor));
			}
			if ((byte)RightStyle != 0)
			{
				XMLHelper.WriteI4Attr(controlNode, "BorderRightStyle", (byte)RightStyle);
				if (RightColor != Color.Black)
					XMLHelper.WriteI4Attr(controlNode, "BorderRightColor", ColorHelper.ColorToRGBInt(RightColor));
			}
			if ((byte)BottomStyle != 0)
			{
				XMLHelper.WriteI4Attr(controlNode, "BorderBottomStyle", (byte)BottomStyle);
				if (BottomColor != Color.Black)
					XMLHelper.WriteI4Attr(controlNode, "BorderBottomColor", ColorHelper.ColorToRGBInt(BottomColor));
			}
		}

		/// <summary>
		/// Maps the edge's style through the dash table; edge uses array order and must be 0 to 3.
		/// </summary>
		public DashStyle PenStyle(int edge)
		{
			return m_bPenStyle[(int)m_lsSides[edge]];
		}

		/// <summary>
		/// Same as the three-argument overload with printing false, so the rectangle is scaled by
		/// the device DPI.
		/// </summary>
		public void Render(Graphics graphics, RectangleF border)
		{
			Render(graphics, border, false);
		}

		/// <summary>
		/// Draws sides in the order top, left, bottom, right, then the shadow; later strokes paint
		/// over earlier ones at the corners.
		/// </summary>
		public void Render(Graphics graphics, RectangleF border, bool printing)
		{
			float pageScale = graphics.PageScale;
			SmoothingMode smoothingMode = graphics.SmoothingMode;

			var borderRect = border;
			var pageUnit = graphics.PageUnit;
			// Treats the input as inches: 100 units per inch when printing, otherwise the device
			// DPI, so a 1.5-inch X at 96 DPI becomes 144.
			if (printing)
			{
				borderRect.X *= 100;
				borderRect.Y *= 100;
				borderRect.Width *= 100;
				borderRect.Height *= 100;
			}
			else
			{
				borderRect.X *= graphics.DpiX;
				borderRect.Y *= graphics.DpiY;
				borderRect.Width *= graphics.DpiX;
				borderRect.Height *= graphics.DpiY;
			}

			RectangleF rectInflate = RectangleF.Empty;
			float inflateValue = 0.0f;

			// Top
			if ((byte)m_lsSides[0] != 0)
			{
				Pen drawPen;
				// An empty color with Solid style falls back to a default black pen; any other
				// color, including empty with a non-solid style, is used as stored along with the
				// table's dash style.
				if (m_crSides[0] == Color.Empty && m_lsSides[0] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[0]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[0]];
				}

				// Dotted lines are drawn with anti-aliasing and the caller's smoothing mode is put
				// back after this side.
				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// Width is set after the pen is built, so both branches above get the style's
				// table width.
				drawPen.Width = GetBorderLineWidth(m_lsSides[0], pageScale);
				// Square caps extend each end by half the width so adjoining sides meet at the
				// corners.
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);
				graphics.DrawLine(drawPen,
								  borderRect.X,
								  borderRect.Y,
								  borderRect.Right,
								  borderRect.Y);

				var style = m_lsSides[0];
				// Double styles add a second line on the rectangle grown by twice the pen width on
				// every side; with width 1 the outer line sits 2 units outside the first and is 4
				// units longer.
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflateValue = 2f * drawPen.Width;
					rectInflate.Inflate(inflateValue, inflateValue);

					graphics.DrawLine(drawPen,
									  rectInflate.X,
									  rectInflate.Y,
									  rectInflate.Right,
									  rectInflate.Y);
				}


				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;
				drawPen.Dispose();
			}

			// Left
			if ((byte)m_lsSides[1] != 0)
			{
				Pen drawPen;
				if (m_crSides[1] == Color.Empty && m_lsSides[1] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[1]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[1]];
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				drawPen.Width = GetBorderLineWidth(m_lsSides[1], pageScale);
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);
				graphics.DrawLine(drawPen,
								  borderRect.X,
								  borderRect.Y,
								  borderRect.X,
								  borderRect.Bottom);

				var style = m_lsSides[1];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflateValue = 2f * drawPen.Width;
					rectInflate.Inflate(inflateValue, inflateValue);

					graphics.DrawLine(drawPen,
									  rectInflate.X,
									  rectInflate.Y,
									  rectInflate.X,
									  rectInflate.Bottom);
				}


				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;
				drawPen.Dispose();
			}

			// Bottom
			if ((byte)m_lsSides[3] != 0)
			{
				Pen drawPen;
				if (m_crSides[3] == Color.Empty && m_lsSides[3] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[3]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[3]];
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				drawPen.Width = GetBorderLineWidth(m_lsSides[3], pageScale);
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);

				// Pulls the right end in by one unit when a right side exists and is thinner than
				// the bottom; the != test adds nothing once > holds.
				float adjustX = 0.0f;
				if ((byte)m_lsSides[2] != 0 && drawPen.Width != GetBorderLineWidth(m_lsSides[2], pageScale) && drawPen.Width > GetBorderLineWidth(m_lsSides[2], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				// Moves the left end one unit further left when a left side exists and is thinner
				// than the bottom.
				if ((byte)m_lsSides[1] != 0 && drawPen.Width > GetBorderLineWidth(m_lsSides[1], pageScale))
					adjustY = -1.0f;

				graphics.DrawLine(drawPen,
								  borderRect.X + adjustY,
								  borderRect.Bottom,
								  borderRect.Right + adjustX,
								  borderRect.Bottom);
				
				var style = m_lsSides[3];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflateValue = 2f * drawPen.Width;
					rectInflate.Inflate(inflateValue, inflateValue);

					graphics.DrawLine(drawPen,
									  rectInflate.X + adjustY,
									  rectInflate.Bottom,
									  rectInflate.Right + adjustX,
									  rectInflate.Bottom);
				}


				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;
				drawPen.Dispose();
			}

			// Right
			if ((byte)m_lsSides[2] != 0)
			{
				Pen drawPen;
				if (m_crSides[2] == Color.Empty && m_lsSides[2] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[2]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[2]];
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				drawPen.Width = GetBorderLineWidth(m_lsSides[2], pageScale);
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);

				// Both conditions on this side set adjustX, which moves the lower end up by one
				// unit; adjustY stays zero, so the upper end is not moved.
				float adjustX = 0.0f;
				if ((byte)m_lsSides[3] != 0 && drawPen.Width != GetBorderLineWidth(m_lsSides[3], pageScale) && drawPen.Width > GetBorderLineWidth(m_lsSides[3], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				if ((byte)m_lsSides[0] != 0 && drawPen.Width > GetBorderLineWidth(m_lsSides[0], pageScale))
					adjustX = -1.0f;

				graphics.DrawLine(drawPen,
								  borderRect.Right,
								  borderRect.Y + adjustY,
								  borderRect.Right,
								  borderRect.Bottom + adjustX);
				
				var style = m_lsSides[2];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflateValue = 2f * drawPen.Width;
					rectInflate.Inflate(inflateValue, inflateValue);

					graphics.DrawLine(drawPen,
									  rectInflate.Right,
									  rectInflate.Y + adjustY,
									  rectInflate.Right,
									  rectInflate.Bottom + adjustX);
				}


				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;
				drawPen.Dispose();
			}

			// The shadow uses a fixed black pen whatever the side colors, and positions come from
			// GetShadowLinePosition in the same scaled units as the sides.
			if(m_bShadow)
			{
				Pen drawPen = new Pen(Brushes.Black, _shadowLineWidth/pageScale);
				drawPen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
				PointF shadowStart;
				PointF shadowEnd;
				GetShadowLinePosition(BorderEdges.Right, borderRect, pageScale, out shadowStart, out shadowEnd);
				graphics.DrawLine( drawPen, shadowStart, shadowEnd );
				GetShadowLinePosition(BorderEdges.Bottom, borderRect, pageScale, out shadowStart, out shadowEnd);
				graphics.DrawLine( drawPen, shadowStart, shadowEnd );

				drawPen.Dispose();
			}

			// Puts back the page unit read on entry unless it was Pixel.
			if (pageUnit != GraphicsUnit.Pixel)
				graphics.PageUnit = pageUnit;
		}

		/// <summary>
		/// Returns the start and end of the shadow line. Units are PageUnit
		/// </summary>
		/// <param name="shadowStart">Always left/top regardless of the pageUnit orientation.</param>
		/// <param name="shadowEnd">Always right/bottom regardless of the pageUnit orientation.</param>
		private void GetShadowLinePosition( BorderEdges borderEdges, RectangleF borderRect, float pageScale, out PointF shadowStart, out PointF shadowEnd )
		{
			// Only Right and Bottom are accepted; any other edge throws ArgumentException.
			if (borderEdges != BorderEdges.Right && borderEdges != BorderEdges.Bottom)
				throw new ArgumentException("Shadow only shows on right and bottom side.");

			var style = m_lsSides[(int)borderEdges];
			// For a double edge the rectangle is grown by twice that edge's width so the shadow
			// sits outside the outer line; borderRect is a value copy, so the caller's rectangle
			// is unchanged.
			if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
			{
				float inflateValue = 2f * GetBorderLineWidth(style, pageScale);
				borderRect.Inflate(inflateValue, inflateValue);
			}

			// With page scale 1 and rectangle (0,0,100,50), the right shadow runs from (101.5,3)
			// to (101.5,51.5) and the bottom one from (3,51.5) to (101.5,51.5), meeting at the
			// corner.
			if( borderEdges == BorderEdges.Right )
			{
				float shadowOffset = _rightShadowXOffset/pageScale;
				float right = borderRect.Right + shadowOffset;
				shadowStart = new PointF(right, borderRect.Y + _rightShadowTopOffset/pageScale);
				shadowEnd = new PointF(right, borderRect.Bottom + _rightShadowBottomOffset/pageScale);
			}
			else
			{
				float shadowOffset = _bottomShadowYOffset/pageScale;
				float bottom = borderRect.Bottom + shadowOffset;
				shadowStart = new PointF( borderRect.X + _bottomShadowLeftOffset/pageScale, bottom );
				shadowEnd = new PointF( borderRect.Right + _bottomShadowRightOffset/pageScale, bottom );
			}
		}

		/// <summary>
		/// Renders only the horizontal part of the border, hence ignoring any 
		/// vertical border associated with the given edge
		/// </summary>
		private void RenderHorizontalBorder(Graphics graphics, SmoothingMode smoothingMode, float penWidth, PointF X1, PointF X2, BorderEdges borderEdge)
		{
			// Draws the top or bottom edge between the two points using the Y of the first point
			// only; nothing is drawn when that edge's style is zero.
			float pageScale = graphics.PageScale;
			if ((byte)m_lsSides[(int)borderEdge] != 0)
			{
				Pen drawPen;
				if (m_crSides[(int)borderEdge] == Color.Empty && m_lsSides[(int)borderEdge] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[(int)borderEdge]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[(int)borderEdge]];
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				// A width of zero or less means use the style's table width; a positive value is
				// divided by the page scale, so 2 at page scale 2 gives 1.
				penWidth = penWidth <= 0.0f ? GetBorderLineWidth(m_lsSides[(int)borderEdge], pageScale) : penWidth / pageScale;
				drawPen.Width = penWidth;
				// Inset alignment keeps the stroke inside the line's path instead of centered on
				// it.
				drawPen.Alignment = PenAlignment.Inset;
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);

				// Here the left-side shift is +1, moving the start inward, where the Render
				// overload moves it outward by 1.
				float adjustX = 0.0f;
				if ((byte)m_lsSides[2] != 0 && drawPen.Width != GetBorderLineWidth(m_lsSides[2], pageScale) && drawPen.Width > GetBorderLineWidth(m_lsSides[2], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				if ((byte)m_lsSides[1] != 0 && drawPen.Width > GetBorderLineWidth(m_lsSides[1], pageScale))
					adjustY = 1.0f;

				//make sure the border line is inside the clipping rectangle for the graphics object
				Region prevRegion = graphics.Clip;
				var clipBounds = graphics.ClipBounds;

				// When a bottom edge lies less than one unit above the clip's bottom, the clip is
				// grown by one unit up and down so the stroke is not cut; with clip bottom 100.4
				// and line Y 100 it becomes 101.4.
				if (borderEdge == BorderEdges.Bottom)
				{
					if (graphics.ClipBounds.Bottom > X1.Y)
					{
						if (graphics.ClipBounds.Bottom - X1.Y < 1)
						{
							clipBounds.Inflate(0, 1);
							graphics.Clip = new Region(clipBounds);
						}
					}
				}
				
				// The saved Region is put back after both strokes so the grown clip does not leak
				// to later drawing.
				graphics.DrawLine(drawPen, X1.X + adjustY, X1.Y, X2.X + adjustX, X1.Y);

				var style = m_lsSides[(int)borderEdge];
				// The second line moves outward by twice the width (up for Top, down for Bottom)
				// and is extended by the same amount at each end; X1 and X2 are copies, so the
				// caller's points are untouched.
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					if (borderEdge == BorderEdges.Top)
						X1.Y -= 2f * drawPen.Width;
					else
						X1.Y += 2f * drawPen.Width;
					X1.X -= 2f * drawPen.Width;
					X2.X += 2f * drawPen.Width;					
					graphics.DrawLine(drawPen, X1.X + adjustY, X1.Y, X2.X + adjustX, X1.Y);
				}

				//restore the clipping region
				graphics.Clip = prevRegion;

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;
				drawPen.Dispose();
			}

		}

		/// <summary>
		/// Renders only the vertical part of the border, hence ignoring any 
		/// horizontal border associated with the given edge
		/// </summary>
		private void RenderVerticalBorder(Graphics graphics, SmoothingMode smoothingMode, float penWidth, PointF Y1, PointF Y2, BorderEdges borderEdge)
		{
			// Vertical counterpart of RenderHorizontalBorder using the X of the first point; its
			// end adjustments look at the bottom and top styles whichever side is drawn, and it
			// does not alter the clip.
			float pageScale = graphics.PageScale;
			if ((byte)m_lsSides[(int)borderEdge] != 0)
			{
				Pen drawPen;
				if (m_crSides[(int)borderEdge] == Color.Empty && m_lsSides[(int)borderEdge] == BorderLineStyle.Solid)
					drawPen = new Pen(Color.Black);
				else
				{
					drawPen = new Pen(m_crSides[(int)borderEdge]);
					drawPen.DashStyle = m_bPenStyle[(int)m_lsSides[(int)borderEdge]];
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = SmoothingMode.AntiAlias;

				penWidth = penWidth <= 0.0f ? GetBorderLineWidth(m_lsSides[(int)borderEdge], pageScale) : penWidth / pageScale;
				drawPen.Width = penWidth;
				drawPen.Alignment = PenAlignment.Inset;
				drawPen.SetLineCap(LineCap.Square,
								   LineCap.Square,
								   DashCap.Flat);

				// adjustX shortens the lower end by one unit when a bottom edge is thinner;
				// adjustY moves the upper end down by one when a top edge is thinner.
				float adjustX = 0.0f;
				if ((byte)m_lsSides[3] != 0 && drawPen.Width != GetBorderLineWidth(m_lsSides[3], pageScale) && drawPen.Width > GetBorderLineWidth(m_lsSides[3], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				if ((byte)m_lsSides[0] != 0 && drawPen.Width > GetBorderLineWidth(m_lsSides[0], pageScale))
					adjustY = 1.0f;

				graphics.DrawLine(drawPen, Y1.X, Y1.Y + adjustY, Y1.X, Y2.Y + adjustX);
				
				var style = m_lsSides[(int)borderEdge];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					// The outer line moves left for Left and right otherwise, and is lengthened by
					// twice the width at both ends.
					if (borderEdge == BorderEdges.Left)
						Y1.X -= 2f * drawPen.Width;
					else
						Y1.X += 2f * drawPen.Width;
					Y1.Y -= 2f * drawPen.Width;
					Y2.Y += 2f * drawPen.Width;					
					graphics.DrawLine(drawPen, Y1.X, Y1.Y + adjustY, Y1.X, Y2.Y + adjustX);
				}

				if (drawPen.DashStyle == DashStyle.Dot)
					graphics.SmoothingMode = smoothingMode;

				drawPen.Dispose();
			}
		}

		/// <summary>
		/// Same scaling and shadow as the simpler overload, but each side's pen width can be given;
		/// pass zero or less for a side to use its style's width.
		/// </summary>
		public void Render(Graphics graphics, RectangleF border, float penWidthT, float penWidthL, float penWidthB, float penWidthR, bool printing)
		{
			float pageScale = graphics.PageScale;
			SmoothingMode smoothingMode = graphics.SmoothingMode;

			var borderRect = border;
			var pageUnit = graphics.PageUnit;
			if (printing)
			{
				borderRect.X *= 100;
				borderRect.Y *= 100;
				borderRect.Width *= 100;
				borderRect.Height *= 100;
			}
			else
			{
				borderRect.X *= graphics.DpiX;
				borderRect.Y *= graphics.DpiY;
				borderRect.Width *= graphics.DpiX;
				borderRect.Height *= graphics.DpiY;
			}

			// adjustY is zero, so the subtractions below leave the bottom coordinate as is.
			float adjustY = 0;
			PointF X1 = new PointF(borderRect.X, borderRect.Y);
			PointF X2 = new PointF(borderRect.Right, borderRect.Y);
			// Both horizontal edges are drawn before both vertical edges, so vertical strokes
			// paint over the corners.
			RenderHorizontalBorder(graphics, smoothingMode, penWidthT, X1, X2, BorderEdges.Top);

			X1 = new PointF(borderRect.X, borderRect.Bottom - adjustY);
			X2 = new PointF(borderRect.Right, borderRect.Bottom - adjustY);
			RenderHorizontalBorder(graphics, smoothingMode, penWidthB, X1, X2, BorderEdges.Bottom);

			PointF Y1 = new PointF(borderRect.X, borderRect.Y);
			PointF Y2 = new PointF(borderRect.X, borderRect.Bottom - adjustY);
			RenderVerticalBorder(graphics, smoothingMode, penWidthL, Y1, Y2, BorderEdges.Left);

			Y1 = new PointF(borderRect.Right, borderRect.Y);
			Y2 = new PointF(borderRect.Right, borderRect.Bottom - adjustY);
			RenderVerticalBorder(graphics, smoothingMode, penWidthR, Y1, Y2, BorderEdges.Right);

			// The shadow uses the style-based offsets and ignores the per-side widths passed in.
			if (m_bShadow)
			{
				Pen drawPen = new Pen(Brushes.Black, _shadowLineWidth / pageScale);
				drawPen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
				PointF shadowStart;
				PointF shadowEnd;
				GetShadowLinePosition(BorderEdges.Right, borderRect, pageScale, out shadowStart, out shadowEnd);
				graphics.DrawLine(drawPen, shadowStart, shadowEnd);
				GetShadowLinePosition(BorderEdges.Bottom, borderRect, pageScale, out shadowStart, out shadowEnd);
				graphics.DrawLine(drawPen, shadowStart, shadowEnd);

				drawPen.Dispose();
			}

			if (pageUnit != GraphicsUnit.Pixel)
				graphics.PageUnit = pageUnit;
		}

		/// <summary>
		/// Produces BorderLine records instead of drawing, appending to the given list in the order
		/// top, left, bottom, right, shadow; each double side adds two entries.
		/// </summary>
		public void Render(ArrayList borderLines, RectangleF border, float dpiX, float dpiY, float pageScale)
		{
			var ptBorder1 = PointF.Empty;
			var ptBorder2 = PointF.Empty;
			var drawColour = Color.Black;
			var thickness = 0.2f;
			var dashStyle = DashStyle.Solid;
			BorderLine borderLine;

			var borderRect = RectangleF.Empty;
			// Scaling by DPI and dividing back when building points returns coordinates in the
			// input units, while the ±1 adjustments act in scaled units, so at 96 DPI a shift of
			// -1 becomes -1/96.
			borderRect.X = dpiX * border.X;
			borderRect.Y = dpiY * border.Y;
			borderRect.Width = dpiX * border.Width;
			borderRect.Height = dpiY * border.Height;

			var rectInflate = RectangleF.Empty;
			var inflationValue = 0f;

			// Top
			if ((byte)m_lsSides[0] != 0)
			{
				if (m_crSides[0] == Color.Empty && m_lsSides[0] == BorderLineStyle.Solid)
					drawColour = Color.Black;
				else
				{
					drawColour = m_crSides[0];
					dashStyle = m_bPenStyle[(int)m_lsSides[0]];
				}

				thickness = GetBorderLineWidth(m_lsSides[0], pageScale);

				ptBorder1.X = borderRect.X / dpiX;
				ptBorder1.Y = borderRect.Y / dpiY;
				ptBorder2.X = borderRect.Right / dpiX;
				ptBorder2.Y = borderRect.Y / dpiY;

				// Horizontal line thickness is divided by dpiY and vertical thickness by dpiX,
				// turning the scaled width into input units.
				borderLine = new BorderLine(dashStyle, thickness / dpiY, drawColour, ptBorder1, ptBorder2);
				borderLines.Add(borderLine);

				var style = m_lsSides[0];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflationValue = 2f * thickness;
					rectInflate.Inflate(inflationValue, inflationValue);

					ptBorder1.X = rectInflate.X / dpiX;
					ptBorder1.Y = rectInflate.Y / dpiY;
					ptBorder2.X = rectInflate.Right / dpiX;
					ptBorder2.Y = rectInflate.Y / dpiY;

					borderLine = new BorderLine(dashStyle, thickness / dpiY, drawColour, ptBorder1, ptBorder2);
					borderLines.Add(borderLine);
				}
            }

			// Left
			if ((byte)m_lsSides[1] != 0)
			{
				if (m_crSides[1] == Color.Empty && m_lsSides[1] == BorderLineStyle.Solid)
					drawColour = Color.Black;
				else
				{
					drawColour = m_crSides[1];
					dashStyle = m_bPenStyle[(int)m_lsSides[1]];
				}

				thickness = GetBorderLineWidth(m_lsSides[1], pageScale);

				ptBorder1.X = borderRect.X / dpiX;
				ptBorder1.Y = borderRect.Y / dpiY;
				ptBorder2.X = borderRect.X / dpiX;
				ptBorder2.Y = borderRect.Bottom / dpiY;

				borderLine = new BorderLine(dashStyle, thickness / dpiX, drawColour, ptBorder1, ptBorder2);
				borderLines.Add(borderLine);

				var style = m_lsSides[1];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflationValue = 2f * thickness;
					rectInflate.Inflate(inflationValue, inflationValue);

					ptBorder1.X = rectInflate.X / dpiX;
					ptBorder1.Y = rectInflate.Y / dpiY;
					ptBorder2.X = rectInflate.X / dpiX;
					ptBorder2.Y = rectInflate.Bottom / dpiY;

					borderLine = new BorderLine(dashStyle, thickness / dpiX, drawColour, ptBorder1, ptBorder2);
					borderLines.Add(borderLine);
				}
            }

			// Bottom
			if ((byte)m_lsSides[3] != 0)
			{
				if (m_crSides[3] == Color.Empty && m_lsSides[3] == BorderLineStyle.Solid)
					drawColour = Color.Black;
				else
				{
					drawColour = m_crSides[3];
					dashStyle = m_bPenStyle[(int)m_lsSides[3]];
				}

				thickness = GetBorderLineWidth(m_lsSides[3], pageScale);

                float adjustX = 0.0f;
				// Same end adjustments as the drawing overload, applied before dividing by DPI.
				if ((byte)m_lsSides[2] != 0 && thickness != GetBorderLineWidth(m_lsSides[2], pageScale) && thickness > GetBorderLineWidth(m_lsSides[2], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				if ((byte)m_lsSides[1] != 0 && thickness > GetBorderLineWidth(m_lsSides[1], pageScale))
					adjustY = -1.0f;

				ptBorder1.X = (borderRect.X + adjustY) / dpiX;
				ptBorder1.Y = borderRect.Bottom / dpiY;
				ptBorder2.X = (borderRect.Right + adjustX) / dpiX;
				ptBorder2.Y = borderRect.Bottom / dpiY;

				borderLine = new BorderLine(dashStyle, thickness / dpiY, drawColour, ptBorder1, ptBorder2);
				borderLines.Add(borderLine);

				var style = m_lsSides[3];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflationValue = 2f * thickness;
					rectInflate.Inflate(inflationValue, inflationValue);

					ptBorder1.X = (rectInflate.X + adjustY) / dpiX;
					ptBorder1.Y = rectInflate.Bottom / dpiY;
					ptBorder2.X = (rectInflate.Right + adjustX) / dpiX;
					ptBorder2.Y = rectInflate.Bottom / dpiY;

					borderLine = new BorderLine(dashStyle, thickness / dpiY, drawColour, ptBorder1, ptBorder2);
					borderLines.Add(borderLine);
				}
            }

			// Right
			if ((byte)m_lsSides[2] != 0)
			{
				if (m_crSides[2] == Color.Empty && m_lsSides[2] == BorderLineStyle.Solid)
					drawColour = Color.Black;
				else
				{
					drawColour = m_crSides[2];
					dashStyle = m_bPenStyle[(int)m_lsSides[2]];
				}

				thickness = GetBorderLineWidth(m_lsSides[2], pageScale);

                float adjustX = 0.0f;
				if ((byte)m_lsSides[3] != 0 && thickness != GetBorderLineWidth(m_lsSides[3], pageScale) && thickness > GetBorderLineWidth(m_lsSides[3], pageScale))
					adjustX = -1.0f;
				float adjustY = 0.0f;
				if ((byte)m_lsSides[0] != 0 && thickness > GetBorderLineWidth(m_lsSides[0], pageScale))
					adjustX = -1.0f;

				// Either condition above sets adjustX, which shortens the lower end; adjustY stays
				// zero.
				ptBorder1.X = borderRect.Right / dpiX;
				ptBorder1.Y = (borderRect.Y + adjustY) / dpiY;
				ptBorder2.X = borderRect.Right / dpiX;
				ptBorder2.Y = (borderRect.Bottom + adjustX) / dpiY;

				borderLine = new BorderLine(dashStyle, thickness / dpiX, drawColour, ptBorder1, ptBorder2);
				borderLines.Add(borderLine);

				var style = m_lsSides[2];
				if (style == BorderLineStyle.Double || style == BorderLineStyle.ThickDouble)
				{
					rectInflate = borderRect;
					inflationValue = 2f * thickness;
					rectInflate.Inflate(inflationValue, inflationValue);

					ptBorder1.X = rectInflate.Right / dpiX;
					ptBorder1.Y = (rectInflate.Y + adjustY) / dpiX;
					ptBorder2.X = rectInflate.Right / dpiX;
					ptBorder2.Y = (rectInflate.Bottom + adjustX) / dpiX;

					borderLine = new BorderLine(dashStyle, thickness / dpiX, drawColour, ptBorder1, ptBorder2);
					borderLines.Add(borderLine);
				}
            }

			// Shadow coordinates and thickness are divided by dpiX and use the shared shadow
			// offsets.
			if (m_bShadow)
			{
				drawColour = Color.Black;

				thickness = _shadowLineWidth/pageScale;

				GetShadowLinePosition(BorderEdges.Right, borderRect, pageScale, out ptBorder1, out ptBorder2);

				borderLine = new BorderLine(dashStyle, thickness/dpiX, drawColour,
					new PointF(ptBorder1.X/dpiX, ptBorder1.Y/dpiX), new PointF(ptBorder2.X/dpiX, ptBorder2.Y/dpiX));
				borderLines.Add(borderLine);

				GetShadowLinePosition(BorderEdges.Bottom, borderRect, pageScale, out ptBorder1, out ptBorder2);

				borderLine = new BorderLine(dashStyle, thickness/dpiX, drawColour,
					new PointF(ptBorder1.X/dpiX, ptBorder1.Y/dpiX), new PointF(ptBorder2.X/dpiX, ptBorder2.Y/dpiX));
				borderLines.Add(borderLine);
			}
		}

		#region Margins

        /// <summary>
        /// Truncates each side's width to int using the reference Graphics' page scale, so a width
        /// of 1.5 gives 1.
        /// </summary>
        [Browsable(false)]
        public BorderMargins Margins
        {
            get
            {
                float pageScale = SafeGraphics.ReferenceGraphics.PageScale;
                int left = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Left], pageScale);
                int top = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Top], pageScale);
                int right = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Right], pageScale);
                int bottom = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Bottom], pageScale);
                return new BorderMargins(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Get the border margins in points
        /// </summary>
        [Browsable(false)]
        public BorderMargins MarginsInPoints(float dpiX, float dpiY)
        {
            // Starts from the same truncated widths as Margins, then scales each by dpi/72 and
            // rounds half up; with 96 DPI a width of 2 gives 2.67 + 0.5, truncated to 3.
            float pageScale = SafeGraphics.ReferenceGraphics.PageScale;
            int left = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Left], pageScale);
            int top = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Top], pageScale);
            int right = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Right], pageScale);
            int bottom = (int)GetBorderLineWidth(m_lsSides[(int)BorderEdges.Bottom], pageScale);
            return new BorderMargins((int)(left * dpiX/72 + 0.5f),
                (int)(top * dpiY/72 + 0.5f),
                (int)(right * dpiX/72 + 0.5f),
                (int)(bottom * dpiY/72 + 0.5f));
        }

		/// <summary>
		/// Make the rectangle smaller.
		/// </summary>
		public RectangleF Inflate(RectangleF bounds)
		{
			// Despite the name, moves the origin in and reduces the size by the margins:
			// (0,0,100,50) with all margins 1 becomes (1,1,98,48); large margins can leave a
			// negative width or height.
			var margins = Margins;
			bounds.X += margins.Left;
			bounds.Width -= margins.Left + margins.Right;
			bounds.Y += margins.Top;
			bounds.Height -= margins.Top + margins.Bottom;
			return bounds;
		}

		/// <summary>
		/// Make the rectangle smaller.
		/// </summary>
		public RectangleF Inflate(RectangleF bounds, float percentage)
		{
			// Scales each margin by the factor before shrinking; a margin of 2 with 0.5 moves the
			// edge by 1.
			var margins = Margins;
			bounds.X += margins.Left * percentage;
			bounds.Width -= (margins.Left + margins.Right) * percentage;
			bounds.Y += margins.Top * percentage;
			bounds.Height -= (margins.Top + margins.Bottom) * percentage;
			return bounds;
		}

		/// <summary>
		/// Make the rectangle smaller. Input and output rectangle are in inches.
		/// </summary>
		public RectangleF InflateInches(Graphics graphics, RectangleF inchBounds)
		{
			// Converts the integer margins to inches by dividing by the Graphics DPI; a margin of
			// 2 at 96 DPI shrinks each side by about 0.021 inch.
			var margins = Margins;
			inchBounds.X += margins.Left / graphics.DpiX;
			inchBounds.Width -= (margins.Left + margins.Right) / graphics.DpiX;
			inchBounds.Y += margins.Top / graphics.DpiY;
			inchBounds.Height -= (margins.Top + margins.Bottom) / graphics.DpiY;
			return inchBounds;
		}

		#endregion Margins

		#region IsEmpty
		/// <summary>
		/// True only when every style is None and every color equals Color.Black; the shadow flag
		/// is not checked.
		/// </summary>
		public bool IsEmpty()
		{
			// Color equality includes named state, so a black made with FromArgb, as Read
			// produces, makes this return false.
			if (TopStyle != BorderLineStyle.None ||
				BottomStyle != BorderLineStyle.None ||
				LeftStyle != BorderLineStyle.None ||
				RightStyle != BorderLineStyle.None ||
				TopColor != Color.Black ||
				BottomColor != Color.Black ||
				LeftColor != Color.Black ||
				RightColor != Color.Black)
			{
				return false;
			}
			return true;
		}
		#endregion IsEmpty
	}
}
