/*
 * Writes PDF content-stream operators that fill a rectangle, a rounded rectangle or an ellipse
 * into a StringBuilder supplied by the caller. Each element stores its geometry in page units that
 * Render multiplies by 72 and flips against context.PageHeight, because PDF's origin is at the
 * bottom left. The shared PdfRenderContext remembers the last fill color written, so a color
 * operator is written only when the color changes, and the context is updated afterwards. Write
 * and Read store the fields in one fixed order, and the derived shapes append their own fields
 * after the base fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// Fills with a solid color, or with an entry of context.PatternCache when patternIndex is not
	/// -1. m_scale multiplies every coordinate before the conversion to points.
	/// </summary>
	internal class PdfFillRect : PdfElement, 
		IPdfElementWithFillColor,
		IPdfColoredRect
	{
		protected Color m_color;
		protected float m_x;
		protected float m_y;
		protected float m_width;
		protected float m_height;
		protected float m_scale;
		/// <summary>
		/// -1 means a solid fill. Any other value indexes context.PatternCache and names the
		/// resources /P{n} and /Cs{n}, where n = index + 1.
		/// </summary>
		protected int  patternIndex;

		public PdfFillRect(Color color, float x, float y, float width, float height, float scale)
		{
			patternIndex = -1;
			m_color = color;
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
			m_scale = scale;
		}

		public PdfFillRect(int patternIndex, Color color, float x, float y, float width, float height, float scale)
		{
			this.patternIndex = patternIndex;
			m_color = color;
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
			m_scale = scale;
		}

		/// <summary>
		/// This constructor is neccessary for serialization (internal use only)
		/// </summary>
		public PdfFillRect()
		{
		}
		/// <summary>
		/// Name of a graphics-state resource, written with the gs operator before the fill color.
		/// Null or empty writes nothing.
		/// </summary>
		public string FillGState { get; set; }

		Color IPdfElementWithFillColor.FillColor
		{
			get { return m_color; }
		}

		/// <summary>
		/// These explicit interface members return the stored values without m_scale or the factor
		/// of 72.
		/// </summary>
		Color IPdfColoredRect.FillColor { get { return m_color; } }
		float IPdfColoredRect.X { get { return m_x; } }
		float IPdfColoredRect.Y { get { return m_y; } }
		float IPdfColoredRect.Width { get { return m_width; } }
		float IPdfColoredRect.Height { get { return m_height; } }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (patternIndex != -1)
			{
				// A monochrome pattern needs its own color space /Cs{n} and color components
				// before the pattern name. A colored pattern only selects the /Pattern color
				// space.
				if ( context.PatternCache[patternIndex].MonoChrome )
				{
					sb.AppendFormat(__invCulture, "\r\n/Cs{0} cs\r\n", patternIndex + 1);
					if (!string.IsNullOrEmpty(FillGState))
					{
						sb.AppendFormat("{0} gs\r\n", FillGState);
					}
					sb.Append(PdfUtil.ColorToPS(m_color));
					sb.AppendFormat(__invCulture, " /P{0} scn\r\n", ( patternIndex + 1 ) );
				}
				else
				{
					sb.AppendFormat ( __invCulture, " /Pattern cs /P{0} scn\r\n", ( patternIndex + 1 ) );
				}
				
				// With x=1, y=0.5, width=2, height=1, scale=1 and PageHeight=11, this writes "72
				// 684 144 72 re f ", because (11 - 0.5 - 1) * 72 = 684. This path leaves
				// context.FillColor unchanged.
				sb.AppendFormat(__invCulture, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} re f ", m_x * 72.0f * m_scale, (context.PageHeight - m_y * m_scale - m_height * m_scale) * 72.0f, m_width * 72.0f * m_scale, m_height * 72.0f * m_scale);
				return;
			}

			// Transparent, zero-alpha and empty colors produce no output at all.
			if (m_color != Color.Transparent && m_color.A != 0 && m_color != Color.Empty)
			{
				// Skipping a repeated color relies on context.FillColor matching what the stream
				// last set. FillGState is written only together with a color change.
				if (context.FillColor != m_color)
				{
					if (!string.IsNullOrEmpty(FillGState))
					{
						sb.AppendFormat("{0} gs\r\n", FillGState);
					}
					sb.Append(PdfUtil.FillColorToPS(m_color));
					context.FillColor = m_color;
				}

				// Bottom edge of the rectangle, measured from the bottom of the page.
				float yp = context.PageHeight - m_y * m_scale - m_height * m_scale;
				
				sb.Append(string.Join(" ", new string[] { ( m_x * 72f * m_scale ).ToString ( "0.####", __invCulture ) ,
													 ( yp * 72f ).ToString ( "0.####", __invCulture ) , 
													 ( m_width * 72f * m_scale ).ToString ( "0.####", __invCulture ) , 
													 ( m_height * 72f * m_scale ).ToString ( "0.####", __invCulture ) , 
													 "re f "}));
			}
		}

		public int PatternIndex
		{
			get { return patternIndex; }
		}
		/// <summary>
		/// The field order here must match Read exactly. A null FillGState is stored as empty, so
		/// it reads back as an empty string.
		/// </summary>
		internal override void Write(System.IO.BinaryWriter writer)
		{
			writer.Write(m_color.ToArgb());
			writer.Write(m_x);
			writer.Write(m_y);
			writer.Write(m_width);
			writer.Write(m_height);
			writer.Write(m_scale);
			writer.Write(patternIndex);
			writer.Write(FillGState ?? string.Empty);
		}

		internal override void Read(System.IO.BinaryReader reader)
		{
			m_color = Color.FromArgb(reader.ReadInt32());
			m_x = reader.ReadSingle();
			m_y = reader.ReadSingle();
			m_width = reader.ReadSingle();
			m_height = reader.ReadSingle();
			m_scale = reader.ReadSingle();
			patternIndex = reader.ReadInt32();
			FillGState = reader.ReadString();
		}

		/// <summary>
		/// Only PDF/UA output requires this element to appear in the structure tree.
		/// </summary>
		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return !isPdfUa;
		}

		private static readonly System.IFormatProvider __invCulture = PdfElement.__invFmt;
	}

	/// <summary>
	/// Always built with scale 1, and its Render ignores both m_scale and the pattern path. The
	/// outline is four straight edges joined by four cubic Bézier corners.
	/// </summary>
	internal sealed class PdfFillRoundRect : PdfFillRect
	{
		private float m_r1;
		private float m_r2;

		public PdfFillRoundRect(Color color, float x, float y, float width, float height, float r1, float r2)
			: base(color, x, y, width, height, 1.0f)
		{
			m_r1 = r1;
			m_r2 = r2;
		}

		/// <summary>
		/// This constructor is neccessary for serialization (internal use only)
		/// </summary>
		public PdfFillRoundRect()
		{
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (context.FillColor != m_color)
			{
				if (!string.IsNullOrEmpty(FillGState))
				{
					sb.AppendFormat("{0} gs\r\n", FillGState);
				}
				sb.Append(PdfUtil.FillColorToPS(m_color));
				context.FillColor = m_color;
			}

			float x = m_x * 72.0f;
			// y is the top edge in points, so the shape extends downward by subtraction.
			float y = (context.PageHeight - m_y) * 72.0f;
			float width = m_width * 72.0f;
			float height = m_height * 72.0f;
			// r (horizontal) and r1 (vertical) are half of m_r1 and m_r2, converted to points. For
			// example, m_r1 = 0.25 gives r = 9. Each corner curve places its control points at
			// half of these radii from the corner.
			float r = m_r1 * 72.0f / 2f;
			float r1 = m_r2 * 72.0f / 2f;

			// The path starts on the top edge just past the top-left corner and runs clockwise:
			// top, right, bottom, left. Each c operator draws one corner, and f fills the path
			// using the nonzero rule.
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} m ", x + r, y);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} l\r\n", x + width - r, y);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x + width - r / 2, y, x + width, y - r1 / 2, x + width, y - r1);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} l\r\n", x + width, y - (height - r1));
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x + width, y - (height - r1 / 2), x + width - r / 2, y - height, x + width - r, y - height);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} l\r\n", x + r, y - height);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x + r / 2, y - height, x, y - (height - r1 / 2), x, y - (height - r1));
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} l\r\n", x, y - r1);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x, y - r1 / 2, x + r / 2, y, x + r, y);
			sb.Append("f\r\n");
		}

		#region Serialization

		internal override void Write(System.IO.BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(m_r1);
			writer.Write(m_r2);
		}

		internal override void Read(System.IO.BinaryReader reader)
		{
			base.Read(reader);
			m_r1 = reader.ReadSingle();
			m_r2 = reader.ReadSingle();
		}

		#endregion
	}

	/// <summary>
	/// Fills an ellipse inscribed in the stored box, using four cubic Bézier quarter arcs. Always
	/// built with scale 1.
	/// </summary>
	internal sealed class PdfFillEllipse : PdfFillRect
	{
		public PdfFillEllipse(Color color, float x, float y, float width, float height)
			: base(color, x, y, width, height, 1.0f)
		{
		}

		/// <summary>
		/// This constructor is neccessary for serialization (internal use only)
		/// </summary>
		public PdfFillEllipse()
		{
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (context.FillColor != m_color)
			{
				if (!string.IsNullOrEmpty(FillGState))
				{
					sb.AppendFormat("{0} gs\r\n", FillGState);
				}
				sb.Append(PdfUtil.FillColorToPS(m_color));
				context.FillColor = m_color;
			}

			float x = m_x * 72.0f;
			float y = (context.PageHeight - m_y) * 72.0f;
			float width = m_width * 72.0f;
			float height = m_height * 72.0f;

			float centreX = x + width / 2.0f;
			float centreY = y - height / 2.0f;
			// 0.2761423749154 is half of the usual Bézier circle constant (about 0.5523), so NuX
			// equals that constant times the horizontal radius width / 2. For example, width 144
			// gives NuX ≈ 39.76. NuY is negative, so centreY - NuY lies above the centre.
			float NuX = (float)(width * 0.2761423749154);
			float NuY = (float)(-height * 0.2761423749154);
			// Starts at the left midpoint, then draws arcs to the top, the right, the bottom and
			// back to the left.
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} m\r\n", x, centreY);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x, centreY - NuY, centreX - NuX, y, centreX, y);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c\r\n", centreX + NuX, y, x + width, centreY - NuY, x + width, centreY);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", x + width, centreY + NuY, centreX + NuX, y - height, centreX, y - height);
			sb.AppendFormat(__invFmt, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ", centreX - NuX, y - height, x, centreY + NuY, x, centreY);
			sb.Append("f\r\n");
		}
	}
}
