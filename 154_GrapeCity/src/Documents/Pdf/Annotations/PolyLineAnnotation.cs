/*
 * Draws an open polyline annotation into its normal appearance form (ClearAppearance) or directly
 * onto page graphics (OnDraw). ClearAppearance finds the bounding box of the vertices, widens it
 * around each end that has a line-ending style, and pads it by half the line width. It stores that
 * box as the rect, then draws the points shifted so the box's corner is the form origin. The start
 * and end styles use line-ending indexes 0 and 1, and changing either one invalidates the
 * appearance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Annotations
{
	internal class PolyLineAnnotation : PolygonAnnotationBase
	{
		const LineEndingStyle c_defaultLineEndStyle = LineEndingStyle.None;
		const LineEndingStyle c_defaultLineStartStyle = LineEndingStyle.None;
		internal PolyLineAnnotation(IPdfDict a) : base(a)
		{
		}

		public PolyLineAnnotation() : base(PdfName.Std.PolyLine)
		{
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData a)
		{
			return new PolyLineAnnotation((IPdfDict) null);
		}
		
		internal override void ClearAppearance()
		{
			float opacity;
			float borderWidth;
			Color color;
			// TryGetStyle fails when opacity, width or color would make nothing visible, and then
			// no appearance is built.
			if (!this.TryGetStyle(out opacity, out borderWidth, out color))
				return;
			IReadOnlyList<PointF> points = this.Points;
			// At least two points are needed to draw a line segment.
			if (points == null || points.Count <= 1)
				return;
			LineEndingStyle start = this.LineStartStyle;
			LineEndingStyle end = this.LineEndStyle;
			// The extremes start inverted so the first point sets all four edges.
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;
			foreach (PointF point in points)
				PointsExtend(ref left, ref top, ref right, ref bottom, point);
			// ScaleSize of the line width gives the half-size of the square reserved around a
			// decorated end point.
			float lineEndSize = DocumentUtilities.ScaleSize(borderWidth);
			if (start != LineEndingStyle.None)
			{
				// Each corner of a square of side 2 × lineEndSize centred on the first point is
				// added to the bounds, so the start decoration fits inside the rect.
				PointF whyAddThis = points[0];
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X - lineEndSize, whyAddThis.Y - lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X + lineEndSize, whyAddThis.Y - lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X + lineEndSize, whyAddThis.Y + lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X - lineEndSize, whyAddThis.Y + lineEndSize));
			}
			if (end != LineEndingStyle.None)
			{
				// The same square is added around the last point for the end decoration.
				PointF whyAddThis = points[points.Count - 1];
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X - lineEndSize, whyAddThis.Y - lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X + lineEndSize, whyAddThis.Y - lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X + lineEndSize, whyAddThis.Y + lineEndSize));
				PointsExtend(ref left, ref top, ref right, ref bottom, new PointF(whyAddThis.X - lineEndSize, whyAddThis.Y + lineEndSize));
			}
			// The variable is reused for half the width because the stroke extends that far past
			// the centre line. Example: points (10,20) and (50,60) with width 2 and no endings
			// give the box 10..50 × 20..60, padded to 9..51 × 19..61.
			lineEndSize = borderWidth / 2;
			left -= lineEndSize;
			top -= lineEndSize;
			right += lineEndSize;
			bottom += lineEndSize;

			// The padded box becomes the annotation rect, so the form created next matches it.
			SetRectRaw(RectangleF.FromLTRB(left, top, right, bottom));

			var fxo = GetNormalAppearance();
			if (fxo == null)
			{
				fxo = CreateFormXObjectForRect();
				SetNormalAppearance(fxo);
			}
			else
				fxo.SetContent(null, false);
			// Points are shifted by -left and -top into form coordinates; with the example above,
			// (10,20) becomes (1,1).
			var pointOffestTemp = new PointF[points.Count];
			for (int i = 0; i < points.Count; i++)
			{
				var point = points[i];
				pointOffestTemp[i] = new PointF(point.X - left, point.Y - top);
			}
			var fillColor = this.FillColor;
			// Opacity is folded into the fill color only when it is visible, so a transparent fill
			// stays transparent.
			if (ColorVisibilityExtensions.IsVisible(fillColor))
				fillColor = DocumentUtilities.WithAlpha(opacity, fillColor);
			// The dash pattern is passed through DivideValues with the border width before
			// drawing.
			GcGraphicsExt.DrawPdfLine(fxo.Graphics, pointOffestTemp, borderWidth, color, DocumentUtilities.DivideValues(LineDashPattern, borderWidth), start, end, fillColor);

			// Widens the running bounds to include p.
			void PointsExtend(ref float l, ref float t, ref float r, ref float b, PointF p)
			{
				l = Math.Min(l, p.X);
				t = Math.Min(t, p.Y);
				r = Math.Max(r, p.X);
				b = Math.Max(b, p.Y);
			}
		}

		internal override void OnDraw(Page page, GcGraphics g, System.Numerics.Matrix3x2 matrix, System.Numerics.Matrix3x2 pageMatrix)
		{
			float opacity;
			float borderWidth;
			Color color;
			if (!TryGetStyle(out opacity, out borderWidth, out color))
				return;
			// OnDraw uses the vertices from GetVertices, then flips them for the page, instead of
			// the Points view used by ClearAppearance.
			var points = GetVertices();
			if (points == null || points.Length == 0)
				return;
			LineEndingStyle lineStartStyle = LineStartStyle;
			LineEndingStyle lineEndStyle = LineEndStyle;
			Color fillColor = FillColor;
			if (ColorVisibilityExtensions.IsVisible(fillColor))
				fillColor = DocumentUtilities.WithAlpha(opacity, fillColor);

			// The caller's matrix is combined with the current transform for the drawing and the
			// original transform is restored afterwards.
			var m = g.GetTransformInternal();
			g.SetTransformInternal(System.Numerics.Matrix3x2.Multiply(matrix, m));
			DocumentUtilities.FlipPointsForPage(page, points);
			GcGraphicsExt.DrawPdfLine(g, points, borderWidth, color, DocumentUtilities.DivideValues(LineDashPattern, borderWidth), lineStartStyle, lineEndStyle, fillColor);
			g.SetTransformInternal(m);
		}

		/// <summary>
		/// 设置起始点的线条样式
		/// </summary>
		public LineEndingStyle LineStartStyle
		{
			get
			{
				// Index 0 holds the start style and index 1 the end style.
				return GetLineEndingStyle(0);
			}
			set
			{
				if (SetLineEndingStyle(0, value))
					InvalidateAppearance();
			}
		}

		/// <summary>
		/// 设置终止点的线条样式
		/// </summary>
		public LineEndingStyle LineEndStyle
		{
			get
			{
				return GetLineEndingStyle(1);
			}
			set
			{
				if (SetLineEndingStyle(1, value))
					InvalidateAppearance();
			}
		}

		/// <summary>
		/// 线条两端线条样式选择使用线条的内部颜色值.对于ClosedArrow样式，为填充内部；对于Rhomb 菱形内部颜色
		/// </summary>
		public Color LineEndingsFillColor
		{
			get
			{
				// LineEndingsFillColor is the same IC value as FillColor, so setting either
				// invalidates the appearance.
				return FillColor;
			}
			set
			{
				FillColor = value;
			}
		}
	}
}
