/*
 * Turns shapes, lines, images, link annotations and coordinate transforms into PDF content-stream
 * operators. Positions are given in inches, measured down from the top of the page, and each
 * Render converts them to points (times 72) with y flipped against context.PageHeight. Every
 * Render appends to a shared StringBuilder and reads and updates the shared PdfRenderContext,
 * which remembers the current stroke color, line style, width and fill color so settings that are
 * already in effect are not written again. Each element saves its fields with Write and restores
 * them with Read, and the two must use the same field order; subclasses write their base fields
 * first.
 */
namespace DataDynamics.JaldaFen.PdfEngine
{
	using System;
	using System.IO;
	using System.Text;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using GrapeCity.QuaveRen.Export.Pdf.AR;
	using PDFRender = GrapeCity.QuaveRen.Export.Pdf.AR.PDFRender;
	using GrapeCity.QuaveRen.Export.Pdf.Enums;

	/// <summary>
	/// Stroked rectangle. It is also the base of the rounded and elliptical outlines, which reuse
	/// its position fields and CreatePrefix.
	/// </summary>
	internal class PdfRect :
		PdfElement,
		IPdfElementWithStrokeColor
	{
		/// <summary>
		/// Stroke color. CreatePrefix compares it with context.StrokeColor to decide whether color
		/// operators are needed.
		/// </summary>
		protected Color penColor;
		protected DashStyle m_style; //pen style
		protected float m_thickness; //pen thickness
		/// <summary>
		/// Top-left corner in inches, with y measured downward from the top of the page; each
		/// Render flips y using context.PageHeight.
		/// </summary>
		protected float m_x;
		protected float m_y;
		protected float m_width;
		protected float m_height;

		public PdfRect(Color penColor, float x, float y, float width, float height, DashStyle style, float thickness)
		{
			this.penColor = penColor;
			m_x = x;
			m_y = y;
			m_width = width;
			m_height = height;
			m_style = style;
			m_thickness = thickness;
		}

		/// <summary>
		/// Leaves every field at its default so that Read can fill the element from a stream.
		/// </summary>
		public PdfRect()
		{ }

		/// <summary>
		/// Name of a graphics-state resource. It is emitted with the "gs" operator just before the
		/// stroke color, and only when the color changes.
		/// </summary>
		public string StrokeGState { get; set; }

		Color IPdfElementWithStrokeColor.StrokeColor
		{
			get { return penColor; }
		}

		/// <summary>
		/// Builds the operators that set stroke color, dash style and width, and records the new
		/// values in the context so later elements can skip them. For example, if
		/// context.StrokeColor already equals penColor, no color operator and no "gs" are written.
		/// </summary>
		public string CreatePrefix(PdfRenderContext context)
		{
			StringBuilder sb = new StringBuilder();
			if (penColor != context.StrokeColor)
			{
				if (!string.IsNullOrEmpty(StrokeGState))
				{
					sb.AppendFormat("{0} gs\r\n", StrokeGState);
				}
				sb.Append(PdfUtil.StrokeColorToPS(penColor));
				context.StrokeColor = penColor;
			}
			// Style and width are written whenever either differs from the context, and also for
			// any non-solid style even if it already matches. A solid style with an unchanged
			// width writes nothing. The width is in points, so a thickness of 0.01 inch gives
			// "0.72 w".
			if (m_style != context.LineStyle || m_thickness != context.StrokeWidth || m_style != DashStyle.Solid)
			{
				sb.Append(PdfUtil.LineStyleToPS(m_style, m_thickness));
				sb.Append(" ");
				context.LineStyle = m_style;
				context.StrokeWidth = m_thickness;
				sb.AppendFormat(InvSrc, "{0:0.#####} w\r\n", m_thickness * 72f);
			}
			else if (m_thickness != context.StrokeWidth)
			{
				sb.AppendFormat(InvSrc, "{0:0.#####} w\r\n", m_thickness * 72f);
				context.StrokeWidth = m_thickness;
			}
			return sb.ToString();
		}

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			string prefix = CreatePrefix(context);
			// "re" takes the bottom-left corner plus size, and "s" closes and strokes the path.
			// The prefix fills placeholder {0}. Example: PageHeight 11, m_y 1 and m_height 2 give
			// a y of (11-1-2)*72 = 576.
			sb.AppendFormat(InvSrc, "{0:0.####} {1:0.####} {2:0.####} {3:0.####} {4:0.####} re s ",
				prefix,
				m_x * 72,
				(context.PageHeight - m_y - m_height) * 72,
			  m_width * 72,
			  m_height * 72
			);
		}

		#region Load/Save state
		/// <summary>
		/// The field order here must match Read. A null StrokeGState is stored as an empty string,
		/// which CreatePrefix treats the same as null.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			writer.Write(penColor.ToArgb());
			writer.Write(m_x);
			writer.Write(m_y);
			writer.Write(m_width);
			writer.Write(m_height);
			writer.Write((int)m_style);
			writer.Write(m_thickness);
			writer.Write(StrokeGState ?? string.Empty);
		}

		internal override void Read(BinaryReader reader)
		{
			penColor = Color.FromArgb(reader.ReadInt32());
			m_x = reader.ReadSingle();
			m_y = reader.ReadSingle();
			m_width = reader.ReadSingle();
			m_height = reader.ReadSingle();
			m_style = (DashStyle)reader.ReadInt32();
			m_thickness = reader.ReadSingle();
			StrokeGState = reader.ReadString();
		}
		#endregion

		/// <summary>
		/// Outside PDF/UA output the element may be left out of the structure tree; under PDF/UA it
		/// may not.
		/// </summary>
		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return !isPdfUa;
		}
	}

	/// <summary>
	/// Rectangle whose four corners all share one pair of radii. Unlike the Ex variants, the radii
	/// are not clamped to the rectangle's size.
	/// </summary>
	internal sealed class PdfRoundRect :
		PdfRect
	{
		float m_r1;
		float m_r2;

		public PdfRoundRect(Color color, float x, float y, float width, float height, float r1, float r2,
			DashStyle style, float thickness)
			: base(color, x, y, width, height, style, thickness)
		{
			m_r1 = r1;
			m_r2 = r2;
		}

		public PdfRoundRect()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			sb.Append(CreatePrefix(context));
			float x = m_x * 72;
			// y is the top edge in PDF coordinates. rx and ry are half of m_r1 and m_r2 after
			// conversion to points.
			float y = (context.PageHeight - m_y) * 72;
			float w = m_width * 72;
			float h = m_height * 72;
			float rx = m_r1 * 72 / 2;
			float ry = m_r2 * 72 / 2;

			// The path starts on the top edge just right of the top-left corner and runs clockwise
			// through each edge and corner. Each corner curve places its control points half a
			// radius in from the curve's end points. The closing "s" closes the path and strokes
			// it.
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} m ", x + rx, y);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x + w - rx, y);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w - rx / 2, y, x + w, y - ry / 2, x + w, y - ry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + w, y - (h - ry));
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w, y - (h - ry / 2), x + w - rx / 2, y - h, x + w - rx, y - h);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + rx, y - h);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + rx / 2, y - h, x, y - (h - ry /2), x, y - (h - ry));
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x, y - ry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x, y - ry / 2, x + rx / 2, y, x + rx, y);
			sb.Append("s\r\n");
		}

		#region Load/Save state
		/// <summary>
		/// The two radii follow the base fields, in the same order that Read expects.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(m_r1);
			writer.Write(m_r2);
		}

		internal override void Read(BinaryReader reader)
		{
			base.Read(reader);
			m_r1 = reader.ReadSingle();
			m_r2 = reader.ReadSingle();
		}
		#endregion
	}

	/// <summary>
	/// Stroked rectangle whose corners each have their own horizontal and vertical radius. The tl,
	/// tr, br and bl pairs shape the top-left, top-right, bottom-right and bottom-left corners, as
	/// the drawing code uses them.
	/// </summary>
	internal sealed class PdfRoundRectEx :
		PdfRect
	{
		#region Fields

		private float _tlhRadius;
		private float _tlwRadius;
		private float _trhRadius;
		private float _trwRadius;
		private float _brhRadius;
		private float _brwRadius;
		private float _blhRadius;
		private float _blwRadius;

		#endregion

		public PdfRoundRectEx(Color color, float x, float y, float width, float height, DashStyle style, float thickness,
			float tlhRadius, float tlwRadius, float trhRadius, float trwRadius,
			float brhRadius, float brwRadius, float blhRadius, float blwRadius)
			: base(color, x, y, width, height, style, thickness)
		{
			_tlhRadius = tlhRadius;
			_tlwRadius = tlwRadius;
			_trhRadius = trhRadius;
			_trwRadius = trwRadius;
			_brhRadius = brhRadius;
			_brwRadius = brwRadius;
			_blhRadius = blhRadius;
			_blwRadius = blwRadius;
		}

		public PdfRoundRectEx()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			sb.Append(CreatePrefix(context));
			float x = m_x * 72;
			float y = (context.PageHeight - m_y) * 72;
			float w = m_width * 72;
			float h = m_height * 72;
			// Each radius is halved, converted to points, and then capped at half the height or
			// width, so curves from opposite corners cannot cross. Example: h = 72 and _tlhRadius
			// = 4 give 4*72/2 = 144, which is capped to 36.
			float tlry = Math.Min(_tlhRadius * 72 / 2, h / 2);
			float tlrx = Math.Min(_tlwRadius * 72 / 2, w / 2);
			float trry = Math.Min(_trhRadius * 72 / 2, h / 2);
			float trrx = Math.Min(_trwRadius * 72 / 2, w / 2);
			float brry = Math.Min(_brhRadius * 72 / 2, h / 2);
			float brrx = Math.Min(_brwRadius * 72 / 2, w / 2);
			float blry = Math.Min(_blhRadius * 72 / 2, h / 2);
			float blrx = Math.Min(_blwRadius * 72 / 2, w / 2);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} m ", x + tlrx, y);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x + w - trrx, y);

			// In each corner curve the first control point is the curve's start and the second is
			// the sharp corner itself, which pulls the curve toward the corner.
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w - trrx, y, x + w, y, x + w, y - trry);
			// The right edge ends brry above the bottom, where the bottom-right curve begins.
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + w, y - h + brry);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w, y - h + brry, x + w, y - h, x + w - brrx, y - h);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + blrx, y - h);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + blrx, y - h, x, y - h, x, y - h + blry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x, y - tlry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x, y - tlry, x, y, x + tlrx, y);
			sb.Append("s\r\n");
		}

		#region Load/Save state
		/// <summary>
		/// The eight radii follow the base fields, in the same order that Read expects.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(_tlhRadius);
			writer.Write(_tlwRadius);
			writer.Write(_trhRadius);
			writer.Write(_trwRadius);
			writer.Write(_brhRadius);
			writer.Write(_brwRadius);
			writer.Write(_blhRadius);
			writer.Write(_blwRadius);
		}

		internal override void Read(BinaryReader reader)
		{
			base.Read(reader);
			_tlhRadius = reader.ReadSingle();
			_tlwRadius = reader.ReadSingle();
			_trhRadius = reader.ReadSingle();
			_trwRadius = reader.ReadSingle();
			_brhRadius = reader.ReadSingle();
			_brwRadius = reader.ReadSingle();
			_blhRadius = reader.ReadSingle();
			_blwRadius = reader.ReadSingle();
		}
		#endregion
	}

	/// <summary>
	/// Filled counterpart of PdfRoundRectEx. It uses the same clamped corner path, but fills it and
	/// draws no stroke. m_color and FillGState come from the base class.
	/// </summary>
	internal sealed class PdfFillRoundRectEx :
		PdfFillRect
	{
		#region Fields

		private float _tlhRadius;
		private float _tlwRadius;
		private float _trhRadius;
		private float _trwRadius;
		private float _brhRadius;
		private float _brwRadius;
		private float _blhRadius;
		private float _blwRadius;

		#endregion

		public PdfFillRoundRectEx(Color color, float x, float y, float width, float height,
			float tlhRadius, float tlwRadius, float trhRadius, float trwRadius,
			float brhRadius, float brwRadius, float blhRadius, float blwRadius)
			: base(color, x, y, width, height, 1)
		{
			_tlhRadius = tlhRadius;
			_tlwRadius = tlwRadius;
			_trhRadius = trhRadius;
			_trwRadius = trwRadius;
			_brhRadius = brhRadius;
			_brwRadius = brwRadius;
			_blhRadius = blhRadius;
			_blwRadius = blwRadius;
		}

		public PdfFillRoundRectEx()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			// Fill color and its graphics state are written only when the color differs from
			// context.FillColor, and the context is then updated.
			if (context.FillColor != m_color)
			{
				if (!string.IsNullOrEmpty(FillGState))
				{
					sb.AppendFormat("{0} gs\r\n", FillGState);
				}
				sb.Append(PdfUtil.FillColorToPS(m_color));
				context.FillColor = m_color;
			}

			float x = m_x * 72;
			float y = (context.PageHeight - m_y) * 72;
			float w = m_width * 72;
			float h = m_height * 72;
			float tlry = Math.Min(_tlhRadius * 72 / 2, h / 2);
			float tlrx = Math.Min(_tlwRadius * 72 / 2, w / 2);
			float trry = Math.Min(_trhRadius * 72 / 2, h / 2);
			float trrx = Math.Min(_trwRadius * 72 / 2, w / 2);
			float brry = Math.Min(_brhRadius * 72 / 2, h / 2);
			float brrx = Math.Min(_brwRadius * 72 / 2, w / 2);
			float blry = Math.Min(_blhRadius * 72 / 2, h / 2);
			float blrx = Math.Min(_blwRadius * 72 / 2, w / 2);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} m ", x + tlrx, y);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x + w - trrx, y);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w - trrx, y, x + w, y, x + w, y - trry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + w, y - h + brry);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w, y - h + brry, x + w, y - h, x + w - brrx, y - h);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n",
			  x + blrx, y - h);

			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + blrx, y - h, x, y - h, x, y - h + blry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l\r\n", x, y - tlry);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x, y - tlry, x, y, x + tlrx, y);
			// "f" fills the path with the nonzero winding rule; a filled path needs no explicit
			// close.
			sb.Append("f\r\n");
		}

		#region Load/Save state
		internal override void Write(BinaryWriter writer)
		{
			base.Write(writer);
			writer.Write(_tlhRadius);
			writer.Write(_tlwRadius);
			writer.Write(_trhRadius);
			writer.Write(_trwRadius);
			writer.Write(_brhRadius);
			writer.Write(_brwRadius);
			writer.Write(_blhRadius);
			writer.Write(_blwRadius);
		}

		internal override void Read(BinaryReader reader)
		{
			base.Read(reader);
			_tlhRadius = reader.ReadSingle();
			_tlwRadius = reader.ReadSingle();
			_trhRadius = reader.ReadSingle();
			_trwRadius = reader.ReadSingle();
			_brhRadius = reader.ReadSingle();
			_brwRadius = reader.ReadSingle();
			_blhRadius = reader.ReadSingle();
			_blwRadius = reader.ReadSingle();
		}
		#endregion
	}

	/// <summary>
	/// Stroked ellipse inscribed in the rectangle, built from four cubic Bézier curves.
	/// </summary>
	internal sealed class PdfEllipse :
		PdfRect
	{
		public PdfEllipse(Color penColor, float x, float y, float width, float height, DashStyle style, float thickness)
			:
			base(penColor, x, y, width, height, style, thickness)
		{ }

		public PdfEllipse()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			sb.Append(CreatePrefix(context));
			float x = m_x * 72;
			float y = (context.PageHeight - m_y) * 72;
			float w = m_width * 72;
			float h = m_height * 72;
			float cx = x + w / 2;
			float cy = y - h / 2;
			// 0.2761423749154 is half of about 0.5523, the usual factor for approximating a
			// quarter circle with one cubic curve. Multiplying by the full width therefore gives
			// that factor times the semi-axis. rcpy is negative, so cy - rcpy lies above the
			// center.
			float rcpx = (float)(w * 0.2761423749154);
			float rcpy = (float)(-h * 0.2761423749154);
			// The path starts at the middle of the left side and goes through the top, right and
			// bottom points before returning, and "s" closes and strokes it.
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} m\r\n", x, cy);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x, cy - rcpy, cx - rcpx, y, cx, y);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c\r\n",
			  cx + rcpx, y, x + w, cy - rcpy, x + w, cy);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  x + w, cy + rcpy, cx + rcpx, y - h, cx, y - h);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} {2:0.##} {3:0.##} {4:0.##} {5:0.##} c ",
			  cx - rcpx, y - h, x, cy + rcpy, x, cy);
			sb.Append("s\r\n");
		}
	}

	/// <summary>
	/// Single stroked line segment. It caches color, style and width in the context the same way
	/// CreatePrefix does, but also passes m_isMetafileLine to LineStyleToPS.
	/// </summary>
	internal sealed class PdfLine :
		PdfElement,
		IPdfElementWithStrokeColor
	{
		private float m_x1;
		private float m_y1;
		private float m_x2;
		private float m_y2;
		private float m_thickness;
		private Color m_color;
		private DashStyle m_style;
		private bool m_isMetafileLine;

		public PdfLine(Color color, float x1, float y1, float x2, float y2, DashStyle style, float thickness)
		{
			m_x1 = x1;
			m_y1 = y1;
			m_x2 = x2;
			m_y2 = y2;
			m_thickness = thickness;
			m_color = color;
			m_style = style;
		}

		public PdfLine(Color color, float x1, float y1, float x2, float y2, DashStyle style, float thickness, bool isMetafileLine)
			:this(color, x1, y1, x2, y2, style, thickness)
		{
			m_isMetafileLine = isMetafileLine;
		}

		public PdfLine()
		{ }

		public string StrokeGState { get; set; }

		Color IPdfElementWithStrokeColor.StrokeColor
		{
			get { return m_color; }
		}


		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (m_color != context.StrokeColor)
			{
				if (!string.IsNullOrEmpty(StrokeGState))
				{
					sb.AppendFormat("{0} gs\r\n", StrokeGState);
				}
				sb.Append(PdfUtil.StrokeColorToPS(m_color));
				context.StrokeColor = m_color;
			}

			if (m_style != context.LineStyle || m_thickness != context.StrokeWidth || m_style != DashStyle.Solid)
			{
				sb.Append(PdfUtil.LineStyleToPS(m_style, m_thickness, m_isMetafileLine));
				sb.Append(" ");
				context.LineStyle = m_style;
				context.StrokeWidth = m_thickness;
				sb.AppendFormat(InvSrc, "{0:0.#####} w\r\n", m_thickness * 72f);
			}
			else if (m_thickness != context.StrokeWidth)
			{
				sb.AppendFormat(InvSrc, "{0:0.#####} w\r\n", m_thickness * 72f);
				context.StrokeWidth = m_thickness;
			}

			float x1 = m_x1 * 72;
			float y1 = (context.PageHeight - m_y1) * 72;
			float x2 = m_x2 * 72;
			float y2 = (context.PageHeight - m_y2) * 72;
			// "m" moves to the first point, "l" adds the segment and "S" strokes it without
			// closing.
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} m ", x1, y1);
			sb.AppendFormat(InvSrc, "{0:0.##} {1:0.##} l S ", x2, y2);
		}

		#region Load/Save state
		/// <summary>
		/// The field order here must match Read. A null StrokeGState is stored as empty.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			writer.Write(m_x1);
			writer.Write(m_y1);
			writer.Write(m_x2);
			writer.Write(m_y2);
			writer.Write(m_thickness);
			writer.Write(m_color.ToArgb());
			writer.Write((int)m_style);
			writer.Write(StrokeGState ?? string.Empty);
		}

		internal override void Read(BinaryReader reader)
		{
			m_x1 = reader.ReadSingle();
			m_y1 = reader.ReadSingle();
			m_x2 = reader.ReadSingle();
			m_y2 = reader.ReadSingle();
			m_thickness = reader.ReadSingle();
			m_color = Color.FromArgb(reader.ReadInt32());
			m_style = (DashStyle)reader.ReadInt32();
			StrokeGState = reader.ReadString();
		}
		#endregion

		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return !isPdfUa;
		}
	}

	/// <summary>
	/// Draws an image XObject, referenced by name, scaled into a rectangle on the page.
	/// </summary>
	internal sealed class PdfImage :
		PdfElement
	{
		private RectangleF m_rect;
		//The image
		public Image Image;
		private int cacheImageIndex;

		public bool IsIndexed = false;

		//PDF object identifier
		public int PdfObjectId = -1;
		//PDF object identifier for palette
		public int PalettePdfObjectId = -1;

		/// <summary>
		/// Width and height must be positive; zero would make the scaling matrix below degenerate.
		/// </summary>
		public PdfImage(int imageIndex, RectangleF rectangle)
		{
			if (rectangle.Width <= 0)
			{
				throw new ArgumentOutOfRangeException("rectangle.Width", rectangle.Width, "value must be greater than zero");
			}
			if (rectangle.Height <= 0)
			{
				throw new ArgumentOutOfRangeException("rectangle.Height", rectangle.Height, "value must be greater than zero");
			}

			cacheImageIndex = imageIndex;
			m_rect = rectangle;
		}

		public PdfImage()
		{
		}

		/// <summary>
		/// PDF name of the image
		/// </summary>
		public string Name
		{
			// The name is built from PdfObjectId, so with the default -1 it is "/im-1".
			get { return string.Format(InvSrc, "/im{0}", PdfObjectId); }
		}

		#region Rendering
		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			// y is the bottom edge in PDF coordinates. Example: Bottom 3 on a page of height 11
			// gives (11-3)*72 = 576.
			float x = m_rect.Left * 72;
			float y = (context.PageHeight - m_rect.Bottom) * 72;
			float w = m_rect.Width * 72;
			float h = m_rect.Height * 72;
			// An image occupies the unit square, so cm scales it to w by h and moves it to (x, y).
			// "q" and "Q" save and restore the graphics state, so this matrix does not affect
			// later elements.
			sb.AppendFormat(InvSrc, "q {0:0.##} 0 0 {1:0.##} {2:0.##} {3:0.##} cm {4} Do Q\r\n",
			  w, h, x, y, Name);
		}
		#endregion

		public int CacheImageIndex
		{
			get { return cacheImageIndex; }
		}

		#region Load/Save state
		/// <summary>
		/// The field order here must match Read.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			writer.Write(m_rect.X);
			writer.Write(m_rect.Y);
			writer.Write(m_rect.Width);
			writer.Write(m_rect.Height);
			writer.Write(cacheImageIndex);
			writer.Write(PdfObjectId);
			writer.Write(PalettePdfObjectId);
		}

		internal override void Read(BinaryReader reader)
		{
			m_rect = RectangleF.Empty;
			m_rect.X = reader.ReadSingle();
			m_rect.Y = reader.ReadSingle();
			m_rect.Width = reader.ReadSingle();
			m_rect.Height = reader.ReadSingle();
			cacheImageIndex = reader.ReadInt32();
			PdfObjectId = reader.ReadInt32();
			PalettePdfObjectId = reader.ReadInt32();
		}
		#endregion

		/// <summary>
		/// Images are never left out of the structure tree, whatever the output mode.
		/// </summary>
		public override bool CanBeMissedInStructTree(bool isPdfUa)
		{
			return false;
		}
	}

	/// <summary>
	/// Link annotation. Render writes no content and only stamps the current page id into the
	/// structure reference. The link dictionary itself comes from WriteAnnotationDef.
	/// </summary>
	internal sealed class PdfAnnotation :
		PdfElement
	{
		private const int TAB_TO_SPACECOUNT = 4;
		private const string TocScheme = "toc://";
		private const float PointsPerInch = 72f;
		/// <summary>
		/// May be null; in that case no page id, annotation id or /StructParent is set.
		/// </summary>
		private readonly PDFRender.PdfObjectReference _objr;
		private RectangleF m_rect;
		private string m_URI;
		private int m_pageIndex;

		public PdfAnnotation(PDFRender.PdfObjectReference objr, RectangleF rect, string uri, int pageIndex)
		{
			_objr = objr;
			m_rect = rect;
			m_URI = uri;
			m_pageIndex = pageIndex;
		}

		public PdfAnnotation()
		{ }

		#region Rendering
		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			if (_objr != null)
			{
				_objr.PageId = context.CurrentPageId;
			}
		}

		public void SetAnnotationId(int annotId)
		{
			if (_objr != null)
			{
				_objr.AnnotId = annotId;
			}
		}

		public void WriteAnnotationDef(PdfStreamWriter writer, PdfRenderContext context, Func<int, int> GetPageID)
		{
			// Despite their names, x holds the PDF vertical coordinate of the top edge and y the
			// horizontal left edge, and /Rect and /XYZ below use them that way.
			float x = (context.PageHeight - m_rect.Top) * 72;
			float y = m_rect.Left * 72;
			if (m_URI.StartsWith(TocScheme, StringComparison.InvariantCultureIgnoreCase))
			{
				if (m_pageIndex < 0)
				{
					return;
				}

				// The /F flag is 0 for PDF 1.6 output and 4, the Print flag, otherwise.
				writer.Write("<</Type /Annot /F {0} /Subtype /Link /A ", context.Version == PdfVersion.Pdf16 ? 0 : 4);
				// /XYZ gives left, top and zoom; a zoom of 0 keeps the viewer's current zoom. The
				// top comes from the bookmark whose text follows the scheme prefix.
				writer.Write("<</D [{0} 0 R /XYZ {1:0.##} {2:0.##} 0] /S /GoTo>>",
					GetPageID(m_pageIndex),
					y, 
					GetGoToYPosition(m_URI.Remove(0, TocScheme.Length), context.Bookmarks, context.PageHeight));
			}
			else
			{
				writer.Write("<</Type /Annot /Subtype /Link /A ");
				writer.Write("<</URI (");
				// After escaping, the text is passed through ASCII encoding, which turns any
				// non-ASCII character into '?'.
				string pdfText = TranslatePDFText(m_URI);
				byte[] bytes = Encoding.ASCII.GetBytes(pdfText);
				char[] chars = Encoding.ASCII.GetChars(bytes);
				writer.Write(new string(chars));
				writer.Write(") /S /URI>>");

			}
			if (_objr != null)
			{
				var elem = (PDFRender.PdfStructureElement)_objr.Parent;
				// /StructParent is written only when it is greater than zero.
				if (elem.StructParent > 0)
				{
					writer.Write(" /StructParent {0}", elem.StructParent);
				}
			}
			// /Rect is left, top, right, bottom. Example: Left 1, Top 1, Width 2, Height 0.5 on a
			// page of height 11 give [72 720 216 684].
			writer.Write(" /Rect [{0:0.##} {1:0.##} {2:0.##} {3:0.##}] /Border [0 0 0] >>\r\n",
				y,
				x,
				m_rect.Right * PointsPerInch,
				x - m_rect.Height * PointsPerInch
				);
		}

		/// <summary>
		/// Finds the first bookmark whose Text exactly matches, and returns its position as a PDF y
		/// value. With no match the offset is 0, so the link targets the top of the page. Example:
		/// page height 11 and offset 2 give (11-2)*72 = 648.
		/// </summary>
		private static float GetGoToYPosition(string bookmarkTextToSearch, PdfBookmarks bookmarks, float pageHeight)
		{
			PdfBookmarks.Bookmark bookmark = null;
			for (int i = 0, cnt = bookmarks.Count; i < cnt; i++)
			{
				if (bookmarkTextToSearch == bookmarks[i].Text)
				{
					bookmark = bookmarks[i];
					break;
				}
			}

			float offset = bookmark != null ? bookmark.Offset : 0;
			return (pageHeight - offset) * PointsPerInch;
  		}

		/// <summary>
		/// Escapes text for a PDF literal string: each parenthesis or backslash gets a preceding
		/// backslash, and each tab becomes four spaces. For example, "a(b" becomes "a\(b".
		/// </summary>
		private static string TranslatePDFText(string text)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];

				switch (c)
				{
					case '\t':
						sb.Append(' ', TAB_TO_SPACECOUNT);
						break;
					case '(':
					case ')':
					case '\\':
						sb.Append('\\');
						sb.Append(c);
						break;
					default:
						sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}

		#endregion

		#region Load/Save state
		/// <summary>
		/// Stores the rectangle, then the page index, then the URI, in the same order that Read
		/// expects.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			writer.Write(m_rect.X);
			writer.Write(m_rect.Y);
			writer.Write(m_rect.Width);
			writer.Write(m_rect.Height);

			writer.Write(m_pageIndex);
			writer.Write(m_URI);
		}

		internal override void Read(BinaryReader reader)
		{
			m_rect = RectangleF.Empty;
			m_rect.X = reader.ReadSingle();
			m_rect.Y = reader.ReadSingle();
			m_rect.Width = reader.ReadSingle();
			m_rect.Height = reader.ReadSingle();
			m_pageIndex = reader.ReadInt32();
			// Interning makes equal URIs read from the stream share one string instance.
			m_URI = string.Intern(reader.ReadString());
		}
		#endregion
	}

	/// <summary>
	/// Rotates the coordinate system about its current origin and records the angle in the context.
	/// </summary>
	internal sealed class PdfRotate :
		PdfElement
	{
		float angle;
		public PdfRotate(float angle)
		{
			this.angle = angle;
		}

		public PdfRotate()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			context.Angle = angle;
			// create the rotation matrix
			double radians = angle / 180.0 * Math.PI;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);

			// The matrix is cos, sin, -sin, cos with no translation. For 90 degrees this prints "0
			// 1 -1 0 0 0 cm", because the tiny cosine rounds to 0 with three decimals.
			sb.AppendFormat(InvSrc, "{0:0.###} {1:0.###} {2:0.###} {3:0.###} {4:0.###} {5:0.###} cm ",
			  cos, sin, -sin, cos, (float)0, (float)0);
		}

		#region Load/Save state
		internal override void Write(BinaryWriter writer)
		{
			writer.Write(angle);
		}

		internal override void Read(BinaryReader reader)
		{
			angle = reader.ReadSingle();
		}
		#endregion
	}

	/// <summary>
	/// Concatenates a System.Drawing matrix onto the current transform.
	/// </summary>
	internal sealed class PdfModifyTransform :
		PdfElement
	{
		Matrix matrix;
		public PdfModifyTransform(Matrix matrix)
		{
			this.matrix = matrix;
		}

		public PdfModifyTransform()
		{ }

		public override void Render(PdfRenderContext context, StringBuilder sb)
		{
			// Elements holds m11, m12, m21, m22, dx, dy, which map in order onto PDF's a b c d e
			// f. The values are emitted as they are, without the inch-to-point scaling or the y
			// flip.
			float[] array = matrix.Elements;
			sb.AppendFormat(InvSrc, "{0:0.###} {1:0.###} {2:0.###} {3:0.###} {4:0.###} {5:0.###} cm ",
			  array[0], array[1], array[2], array[3], array[4], array[5]);
		}

		#region Load/Save state
		/// <summary>
		/// Writes the element count and then each element. Read rebuilds the matrix from the first
		/// six values.
		/// </summary>
		internal override void Write(BinaryWriter writer)
		{
			float[] array = matrix.Elements;
			int len = array.Length;
			writer.Write(len);
			for (int i = 0; i < len; i++)
			{
				writer.Write(array[i]);
			}
		}

		internal override void Read(BinaryReader reader)
		{
			int count = reader.ReadInt32();
			float[] array = new float[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = reader.ReadSingle();
			}
			matrix = new Matrix(array[0], array[1], array[2], array[3], array[4], array[5]);
		}
		#endregion
	}


}
