/*
 * Draws a closed polygon annotation, either into its normal appearance form or directly onto page
 * graphics. ClearAppearance takes the bounding box of the vertices and pads it by the width effect
 * of the border and BorderEffect. It stores that box as the rect, then draws with offsets that
 * move the box's corner to the form origin. OnDraw draws the page-flipped vertices under the
 * caller's matrix with no offset.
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
	internal class PolygonAnnotation : PolygonAnnotationBase
	{
		/// <summary>
		/// Created on first access to BorderEffect and reused afterwards.
		/// </summary>
		private BorderEffect m_borderEffect;
		internal PolygonAnnotation(IPdfDict a) : base(a)
		{
		}

		public PolygonAnnotation() : base(PdfName.Std.Polygon)
		{
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData a)
		{
			return new PolygonAnnotation((IPdfDict) null);
		}
		
		internal override void ClearAppearance()
		{
			float opacity;
			float borderWidth;
			Color color;
			if (!this.TryGetStyle(out opacity, out borderWidth, out color))
				return;
			IReadOnlyList<PointF> points = this.Points;
			// Fewer than two points leaves the appearance untouched.
			if (points == null || points.Count <= 1)
				return;
			float left = float.MaxValue;
			float top = float.MaxValue;
			float right = float.MinValue;
			float bottom = float.MinValue;
			foreach (PointF point in points)
			{
				left = Math.Min(left, point.X);
				top = Math.Min(top, point.Y);
				right = Math.Max(right, point.X);
				bottom = Math.Max(bottom, point.Y);
			}
			// The padding comes from GetWidthEffect, which takes both the line width and the
			// border effect, instead of the polyline's half width.
			var bwEffect = BorderEffect.GetWidthEffect(borderWidth, this.BorderEffect);
			left -= bwEffect;
			top -= bwEffect;
			right += bwEffect;
			bottom += bwEffect;

			// The padded box becomes the rect before the form is created, so the form is sized to
			// it.
			SetRectRaw(RectangleF.FromLTRB(left, top, right, bottom));

			var fxo = GetNormalAppearance();
			if (fxo == null)
			{
				fxo = CreateFormXObjectForRect();
				SetNormalAppearance(fxo);
			}
			else
				fxo.SetContent(null, false);
			var fillColor = this.FillColor;
			if (ColorVisibilityExtensions.IsVisible(fillColor))
				fillColor = DocumentUtilities.WithAlpha(opacity, fillColor);
			// Instead of copying the points, -left and -top are passed as offsets so the drawing
			// lands inside the form.
			GcGraphicsExt.DrawBorderPolyline(fxo.Graphics, points, -left, -top, color, fillColor, borderWidth, LineDashPattern, this.BorderEffect);
		}

		internal override void OnDraw(Page page, GcGraphics g, System.Numerics.Matrix3x2 matrix, System.Numerics.Matrix3x2 pageMatrix)
		{
			float opacity;
			float borderWidth;
			Color color;
			if (!TryGetStyle(out opacity, out borderWidth, out color))
				return;
			var points = GetVertices();
			if (points == null || points.Length == 0)
				return;
			Color fillColor = this.FillColor;
			if (ColorVisibilityExtensions.IsVisible(fillColor))
				fillColor = DocumentUtilities.WithAlpha(opacity, fillColor);
			// The caller's matrix is composed with the current transform and the original
			// transform is restored after drawing.
			var m = g.GetTransformInternal();
			g.SetTransformInternal(System.Numerics.Matrix3x2.Multiply(matrix, m));
			DocumentUtilities.FlipPointsForPage(page, points);
			// Zero offsets because these points are already flipped into page coordinates.
			GcGraphicsExt.DrawBorderPolyline(g, points, 0, 0, color, fillColor, borderWidth, this.LineDashPattern, this.BorderEffect);
			g.SetTransformInternal(m);
		}

		public BorderEffect BorderEffect
		{
			get
			{
				// The BorderEffect wrapper is built lazily over this annotation and then cached in
				// m_borderEffect.
				if (this.m_borderEffect == null)
				{
					this.m_borderEffect = new BorderEffect(this, null);
				}
				return this.m_borderEffect;
			}
		}
	}
}
