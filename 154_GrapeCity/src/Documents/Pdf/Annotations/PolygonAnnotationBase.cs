/*
 * Shared base for polygon and polyline annotations. It keeps their vertices in the Vertices entry
 * and uses bit 32 of m_PdfFlags to mark points as top-left based. Points reads and writes the
 * rotated view, while PdfPoints and GetVertices use the reversed view; SaveRectAndRd rotates the
 * stored array for the page when the rect is saved. TryGetStyle is the gate both drawing paths
 * use: it resolves opacity, width and color, or reports that nothing would be visible.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal abstract class PolygonAnnotationBase : MarkupAnnotation
	{

		internal PolygonAnnotationBase(IPdfDict obj)
			: base(obj)
		{
		}

		private protected PolygonAnnotationBase(PdfName type)
			: base(type)
		{
			// Shape annotations replace the transparent markup default with black.
			SetColor(Color.Black);
			// The Border array [0 0 2] gives new shapes a stroke width of 2 with no corner
			// rounding.
			m_PdfObject.Set(PdfName.Std.Border, new PdfArray(PdfNumber.Std.V0, PdfNumber.Std.V0, PdfNumber.Std.V2));
			// Only new annotations set the flag; wrappers over an existing dictionary keep
			// whatever m_PdfFlags holds.
			this.TopLeftPoints = true;
		}

		private protected const int c_flgTopLeftPoints = 32;
		private protected const int c_flgMax = 32;

		internal bool TopLeftPoints
		{
			get
			{
				return BitFlags.IsSet(m_PdfFlags, c_flgTopLeftPoints);
			}
			set
			{
				BitFlags.Set(ref m_PdfFlags, c_flgTopLeftPoints, value);
			}
		}

		private protected override void SaveRectAndRd()
		{
			base.SaveRectAndRd();
			// After the base saves Rect and RD, the vertex array is rotated for the page and the
			// flag in m_PdfFlags is updated by reference.
			IPdfDictExt.RotatePointArray(m_PdfObject, PdfName.Std.Vertices, ref m_PdfFlags, c_flgTopLeftPoints, this.Page);
		}

		private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
		{
			base.CopyFromForMerge(src, data);
			var srcAnnotation = src as PolygonAnnotationBase;
			// The flag is copied so the merged copy reads its vertices in the same orientation as
			// the source.
			if (srcAnnotation != null)
				TopLeftPoints = srcAnnotation.TopLeftPoints;
		}

		private protected PointF[] GetVertices()
		{
			return IPdfDictExt.GetPointArrayReversed(m_PdfObject, PdfName.Std.Vertices, m_PdfFlags, c_flgTopLeftPoints, this.Page);
		}

		internal static readonly Color DefaultFillColor = Color.Transparent;

		private protected bool TryGetStyle(out float opacity, out float borderWidth, out Color color)
		{
			// Outputs are cleared first so every early return leaves defined values.
			borderWidth = 0;
			color = new Color();
			opacity = Opacity;
			// Each check returns false at the first sign of invisibility: opacity at or below
			// zero, then a width at or below zero, then an invisible color. Example: opacity 0.5,
			// width 2 and black give true with black carrying the 0.5 alpha.
			if (FloatCompare.LessOrEqual(opacity, 0f))
				return false;
			borderWidth = LineWidth;
			if (borderWidth <= 0)
				return false;
			color = Color;
			if (!ColorVisibilityExtensions.IsVisible(color))
				return false;
			color = DocumentUtilities.WithAlpha(opacity, color);
			return true;
		}

		/// <summary>
		/// 多边形形内部颜色值。
		/// </summary>
		public Color FillColor
		{
			get
			{
				return m_PdfObject.GetColor(PdfName.Std.IC, DefaultFillColor);
			}
			set
			{
				// Unchanged values skip both the write and the appearance invalidation.
				if (this.FillColor == value)
					return;
				// DefaultFillColor is passed to SetColor as the default for IC.
				m_PdfObject.SetColor(PdfName.Std.IC, value, DefaultFillColor);
				InvalidateAppearance();
			}
		}

		/// <summary>
		/// 包含折线端点的PDF用户空间中的点的向量
		/// </summary>
		public IReadOnlyList<PointF> Points
		{
			get
			{
				return IPdfDictExt.GetPointArrayRotated(m_PdfObject, PdfName.Std.Vertices, m_PdfFlags, c_flgTopLeftPoints, this.Page);
			}
			set
			{
				// Rotated points are written and the appearance invalidated, so the next
				// ClearAppearance recomputes the rect.
				IPdfDictExt.SetPointArrayRotated(m_PdfObject, PdfName.Std.Vertices, value, ref m_PdfFlags, c_flgTopLeftPoints);
				InvalidateAppearance();
			}
		}

		public IReadOnlyList<PointF> PdfPoints
		{
			get
			{
				return GetVertices();
			}
			set
			{
				// Same as Points, but written through the reversed conversion that GetVertices
				// reads back.
				IPdfDictExt.SetPointArrayReversed(m_PdfObject, PdfName.Std.Vertices, value, ref m_PdfFlags, c_flgTopLeftPoints);
				InvalidateAppearance();
			}
		}

		/// <summary>
		/// 设置在绘制标注时使用的边框宽度
		/// </summary>
		public float LineWidth
		{
			get
			{
				return BorderInfo.Width ;
			}
			set
			{
				this.BorderInfo.Width = value;
			}
		}

		/// <summary>
		/// 标注Pdf边框的绘制线条类型
		/// </summary>
		public float[] LineDashPattern
		{
			get
			{
				return this.BorderInfo.DashPattern;
			}
			set
			{
				this.BorderInfo.DashPattern = value;
				// A null or empty pattern switches the border style to Solid, and any other
				// pattern switches it to Dashed.
				this.BorderInfo.Style = (value == null || value.Length == 0) ? BorderStyle.Solid : BorderStyle.Dashed;
			}
		}
	}
}
