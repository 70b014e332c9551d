/*
 * Draws the first visible series as a flat funnel. By default, and for the YIsHeight shape, slice
 * heights follow the values and the slices widen from a fixed neck. For any other FunnelSettings
 * shape, bands are drawn whose edge widths follow consecutive values. Each draw method stacks
 * slices from _funnelTop and builds a render item per slice through the overridable CreateSlice.
 * It passes the list to the overridable SortSlices, renders it, then draws the collected labels
 * and connectors on top. Each FunnelSlice reads the neck state that the draw method leaves in
 * _top, _bottom and _funnelTop while it renders, so slices must be rendered only after that method
 * has set it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>Draws a funnel series as flat slices together with their labels.</summary>
	internal class FunnelRenderer : FunnelRendererBase
	{
		/// <summary>
		/// Neck width: a fraction of the unit funnel width while DrawVerticalFunnel lays slices
		/// out, then rescaled to pixels before the slices render; zero for the horizontal layout.
		/// </summary>
		private float _top;

		/// <summary>
		/// Neck height: in value units (part of the value total r) during layout, then rescaled to
		/// pixels, so _funnelTop plus it is the pixel Y where the neck ends.
		/// </summary>
		private float _bottom;

		/// <summary>
		/// Pixel Y where slice stacking starts; slices compare their rectangle with this plus
		/// CurrentInsetY to find the neck.
		/// </summary>
		protected float _funnelTop;

		/// <summary>Creates a new instance of the type.</summary>
		public FunnelRenderer(SeriesLayer engine)
			: base(engine)
		{
		}

		protected float CurrentInsetX
		{
			get
			{
				return _top;
			}
		}

		protected float CurrentInsetY
		{
			get
			{
				return _bottom;
			}
		}

		/// <summary>Draws the series.</summary>
		protected override void DrawFunnel(ChartRendererBase g, SeriesLayer engine, PointF center, float width, float height, LegendItem3 series)
		{
			// Defaults that are not FunnelSettings, or the YIsHeight shape, select the vertical
			// layout; any other shape selects the horizontal one.
			FunnelSettings impl = series.Defaults as FunnelSettings;
			if (impl != null && impl.Shape != FunnelStyle.YIsHeight) this.DrawHorizontalFunnel(g, engine, center, width, height, series);
			else this.DrawVerticalFunnel(g, engine, center, width, height, series);
		}

		/// <summary>Gets a list of styles of standard legend markers for a series with specified options.</summary>
		/// <param name="a">defines a series.</param>
		public override LegendMarker[] GetLegendMarkers(LegendItem3 a)
		{
			if ((a.Defaults as FunnelSettings).Shape == FunnelStyle.YIsHeight)
			{
				a.IsSelected = false;
			}
			return this.CollectLegendMarkers(a, StdLegendMarkers.Bar);
		}

		protected void DrawVerticalFunnel(ChartRendererBase g, SeriesLayer engine, PointF center, float width, float height, LegendItem3 series)
		{
			double r;
			FunnelRenderer.SliceInfo[] categories = this.GetSlices(series, out r);
			int nCategories = categories.Length;
			// GetSlices yields each present point with its value raised to the minimum slice
			// height, and r as their total; nothing is drawn when no point is present or the total
			// is not positive.
			if (nCategories <= 0 || r <= 0) return;
			if (series.Defaults == null && !series.Settings.HasStyles) return;
			FunnelSettings funnelStyle = series.Defaults as FunnelSettings;
			float min = 0;
			float min2 = 0;
			float neckGap = 0;
			if (funnelStyle != null)
			{
				// NeckWidth and NeckHeight are percentages capped at 50, so the neck takes at most
				// half the width and half the value total.
				min = System.Math.Min(funnelStyle.NeckWidth, 50f) / 100f;
				min2 = System.Math.Min(funnelStyle.NeckHeight, 50f) / 100f;
				// Gap as a fraction of the total, limited by integer division to (100 - n) / (n -
				// 1) percent: for 5 slices at most 95 / 4 = 23 percent; a single slice gets no
				// gap.
				neckGap = nCategories > 1 ? System.Math.Min(funnelStyle.Thickness, (100 - nCategories) / (nCategories - 1)) / 100f : 0;
			}
			ArrayList tops3DObjs = new ArrayList(nCategories);
			ArrayList _shapeLabels = new ArrayList();
			float maxValue = 1;
			float fullHeight = (float)r;
			float maxValuePixels = width / maxValue;
			float fullHeightPixels = height / fullHeight;
			this._top = min * maxValue;
			this._bottom = min2 * fullHeight;
			this._funnelTop = center.Y;
			float startY = 0;
			// Stacks slices from last to first starting at startY 0. Heights shrink by (1 - (n -
			// 1) * gap) and each step adds r * gap, so heights plus gaps fill exactly r. Example:
			// values 70 and 30 (r 100), gap 0.1, neck 0.2 by 20: the 70 slice spans 0 to 63 with
			// widths 0.2 to 0.63 (Topfract about 0.32), and the 30 slice spans 73 to 100 with
			// widths 0.73 to 1.0.
			for (int i = nCategories - 1; i >= 0; --i)
			{
				int valueIndex = categories[i].index;
				float categoryValueHeight = (float)(categories[i].IsEmpty ? float.Epsilon : categories[i].Value) * (1 - (nCategories - 1) * neckGap);
				// Width grows linearly from the neck width at neck height to the full width 1 at
				// r; when the neck height reaches r the slope is set to 10000 instead, avoiding a
				// zero or negative divisor.
				float topWidth = fullHeight - CurrentInsetY > 0 ? (maxValue - CurrentInsetX) / (fullHeight - CurrentInsetY) : 10000.0f;
				// Width at the slice's far edge (startY plus its height); an edge still inside the
				// neck keeps only the neck width.
				float currTopWidth = (startY + categoryValueHeight) <= CurrentInsetY ? 0 : (startY + categoryValueHeight - CurrentInsetY) * topWidth;
				currTopWidth = CurrentInsetX + currTopWidth;
				// Ratio of the width at startY to the width at the far edge; the small addend
				// keeps a zero far width from dividing by zero.
				float Topfract = (((startY <= CurrentInsetY) ? 0 : (startY - CurrentInsetY) * topWidth) + CurrentInsetX) / (currTopWidth + 0.00001f);
				RectangleF rect = new RectangleF(center.X - width / 2 + maxValuePixels * (maxValue - currTopWidth) / 2, center.Y + fullHeightPixels * startY, maxValuePixels * currTopWidth, fullHeightPixels * categoryValueHeight);
				// Passes 1 as the far-edge width and Topfract as the near-edge width, both
				// fractions of the rectangle width.
				RenderItem impl = CreateSlice(rect, 1, Topfract, valueIndex, series);
				if (impl != null)
					tops3DObjs.Add(impl);
				if (series.Appearance != null && series.Appearance.Label != null && series.Appearance.Label.Format.Length > 0)
					_shapeLabels.AddRange(this.BuildVerticalLabels(center, rect, Topfract, width, series, funnelStyle, valueIndex, engine));
				startY = startY + categoryValueHeight + (float)r * neckGap;
			}
			// Converts the neck to pixels only after the loop, which needs layout units, and
			// before rendering, where FunnelSlice compares it with pixel rectangles.
			_top *= maxValuePixels;
			_bottom *= fullHeightPixels;
			SortSlices(tops3DObjs, g);
			foreach (RenderItem el3d in tops3DObjs) el3d.Render(g);
			if (_shapeLabels.Count > 0) g.DrawItems(_shapeLabels);
		}
		protected void DrawHorizontalFunnel(ChartRendererBase g, SeriesLayer engine, PointF center, float width, float height, LegendItem3 series)
		{
			double r;
			FunnelRenderer.SliceInfo[] categories = this.GetSlices(series, out r);
			int nCategories = categories.Length;
			// Needs at least two slices, since each band spans two neighbouring values.
			if (nCategories <= 1 || r <= 0) return;
			if (series.Defaults == null && !series.Settings.HasStyles) return;
			double maxValueR = double.MinValue;
			for (int i = 0; i < nCategories; ++i)
			{
				maxValueR = System.Math.Max(maxValueR, categories[i].Value);
			}
			FunnelSettings funnelStyle = series.Defaults as FunnelSettings;
			float neckGap = 0;
			if (funnelStyle != null)
			{
				neckGap = System.Math.Min(funnelStyle.Thickness, (100 - nCategories) / (nCategories - 1)) / 100f;
			}
			ArrayList er3dObjs = new ArrayList(nCategories);
			ArrayList reassignedConeObj = new ArrayList();
			// Widths are fractions of the largest value, and there are n - 1 bands of unit layout
			// height, one for each pair of neighbouring values.
			float maxValue = (float)maxValueR;
			float fullHeight = nCategories - 1;
			float maxValuePixels = width / maxValue;
			float fullHeightPixels = height / fullHeight;
			// With both insets zero, neckBottom in FunnelSlice equals _funnelTop, so slices
			// starting at or after it are drawn as plain trapezoids.
			this._top = 0;
			this._bottom = 0;
			this._funnelTop = center.Y;
			float startY = 0;
			// Band i has the width of value i at its far edge and of value i + 1 at startY.
			// Example: values 50 then 100 give one band with topW 0.5 at the far edge and botW 1.0
			// at startY.
			for (int i = nCategories - 2; i >= 0; --i)
			{
				int valueIndex = categories[i].index; // index in the format descriptor
				int valueIndexNext = categories[i + 1].index;
				double curValue = categories[i].IsEmpty ? double.Epsilon : categories[i].Value;
				double nextValue = categories[i + 1].IsEmpty ? double.Epsilon : categories[i + 1].Value;
				float curViewHeight = 1 - (nCategories - 2) * neckGap;
				float curValueWidth = maxValue;
				float topW = (float)(curValue / maxValue);
				float botW = (float)(nextValue / maxValue);
				RectangleF rect = new RectangleF(center.X - width / 2, center.Y + fullHeightPixels * startY, maxValuePixels * curValueWidth, fullHeightPixels * curViewHeight);
				RenderItem impl = CreateSlice(rect, topW, botW, valueIndex, series);
				if (impl != null)
					er3dObjs.Add(impl);
				if (series.Appearance != null && series.Appearance.Label != null && series.Appearance.Label.Format.Length > 0)
				{
					// Each band labels value i at its far edge (offset rect.Height); the first
					// band handled, i = n - 2, also labels value n - 1 at its startY edge (offset
					// 0), so each value gets one label.
					reassignedConeObj.AddRange(this.BuildHorizontalLabels(center, rect, topW, rect.Height, width, series, funnelStyle, valueIndex, engine));
					if (i == (nCategories - 2))
					{
						reassignedConeObj.AddRange(this.BuildHorizontalLabels(center, rect, botW, 0, width, series, funnelStyle, valueIndexNext, engine));
					}
				}
				startY += curViewHeight + (nCategories - 1) * neckGap;
			}
			SortSlices(er3dObjs, g);
			foreach (RenderItem el3d in er3dObjs) el3d.Render(g);
			if (reassignedConeObj.Count > 0) g.DrawItems(reassignedConeObj);
		}
		/// <summary>
		/// The width parameter receives the near-edge fraction Topfract and maxValuePixels the
		/// funnel area width; a point without its own marker uses the series appearance.
		/// </summary>
		protected ArrayList BuildVerticalLabels(PointF topCenter, RectangleF size3d, float width, float maxValuePixels, LegendItem3 series, FunnelSettings funnelStyle, int currCategoryIndex, SeriesLayer engine)
		{
			ArrayList dataSurfaces = new ArrayList();
			DataPointMarker annotationStyle = series.Settings[currCategoryIndex].Marker;
			if (annotationStyle == null)
				annotationStyle = series.Appearance;
			PointF textLoc;
			TextAnchor textAnchor;
			if (funnelStyle.ShowLabels)
			{
				PointF[] signPostPoints = new PointF[2];
				if (funnelStyle.LabelPlacement == LabelsPlacement.Right)
				{
					// The connector starts 3 pixels outside the midpoint of the slanted right
					// edge, which runs from (1 + Tf) / 2 of the width to the full width and so
					// averages (3 + Tf) / 4. It ends at the area's right border, where the text
					// begins.
					signPostPoints[0] = new PointF(
						size3d.X + size3d.Width * (3 + width) / 4 + 3,
						size3d.Y + size3d.Height / 2);
					signPostPoints[1] = new PointF(
						topCenter.X + maxValuePixels / 2,
						signPostPoints[0].Y);
					textAnchor = TextAnchor.MiddleLeft;
					textLoc = signPostPoints[1];
				}
				else
				{
					// Mirrors the right case: the left edge averages (1 - Tf) / 4 of the width,
					// and the text ends at the area's left border.
					signPostPoints[1] = new PointF(
						size3d.X + size3d.Width * (1 - width) / 4 - 3,
						size3d.Y + size3d.Height / 2);
					signPostPoints[0] = new PointF(
						topCenter.X - maxValuePixels / 2,
						signPostPoints[1].Y);
					textAnchor = TextAnchor.MiddleRight;
					textLoc = signPostPoints[0];
				}
				Polyline signPost = new Polyline(signPostPoints);
				if (funnelStyle.Connector == null) signPost.Line = new Line(annotationStyle.Label.Text.Color);
				else signPost.Line = funnelStyle.Connector;
				dataSurfaces.Add(signPost);
			}
			else
			{
				textLoc = new PointF(topCenter.X, size3d.Y + size3d.Height / 2);
				textAnchor = TextAnchor.Center;
			}
			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = textAnchor;
			textStyle.Color = annotationStyle.Label.Text.Color;
			textStyle.Font = annotationStyle.Label.Text.Font;
			textStyle.Angle = annotationStyle.Label.Text.Angle;
			string label = engine.FormatLabel(series, currCategoryIndex, annotationStyle.Label.Format);
			TextShape label3d = new TextShape(textStyle, textLoc, label);
			label3d.Backdrop = annotationStyle.Label.Fill.Backdrop;
			label3d.Line = annotationStyle.Label.Border;
			dataSurfaces.Add(label3d);
			return dataSurfaces;
		}
		/// <summary>
		/// Like the vertical labels, but the anchor lies on a band edge: neckHeight is its offset
		/// from the band's y, and width is that edge's value fraction, so the connector starts 3
		/// pixels beyond half that width from topCenter.X.
		/// </summary>
		protected ArrayList BuildHorizontalLabels(PointF topCenter, RectangleF size3d, float width, float neckHeight, float maxValuePixels, LegendItem3 series, FunnelSettings funnelStyle, int currCategoryIndex, SeriesLayer engine)
		{
			ArrayList dataSurfaces = new ArrayList();
			DataPointMarker annotationStyle = series.Settings[currCategoryIndex].Marker;
			if (annotationStyle == null)
				annotationStyle = series.Appearance;
			PointF textLoc;
			TextAnchor textAnchor;
			if (funnelStyle.ShowLabels)
			{
				PointF[] signPostPoints = new PointF[2];
				if (funnelStyle.LabelPlacement == LabelsPlacement.Right)
				{
					signPostPoints[0] = new PointF(
						topCenter.X + size3d.Width * width / 2 + 3,
						size3d.Y + neckHeight);
					signPostPoints[1] = new PointF(
						topCenter.X + maxValuePixels / 2,
						signPostPoints[0].Y);
					textAnchor = TextAnchor.MiddleLeft;
					textLoc = signPostPoints[1];
				}
				else
				{
					signPostPoints[1] = new PointF(
						topCenter.X - size3d.Width * width / 2 - 3,
						size3d.Y + neckHeight);
					signPostPoints[0] = new PointF(
						topCenter.X - maxValuePixels / 2,
						signPostPoints[1].Y);
					textAnchor = TextAnchor.MiddleRight;
					textLoc = signPostPoints[0];
				}
				Polyline signPost = new Polyline(signPostPoints);
				if (funnelStyle.Connector == null) signPost.Line = new Line(annotationStyle.Label.Text.Color);
				else signPost.Line = funnelStyle.Connector;
				dataSurfaces.Add(signPost);
			}
			else
			{
				textLoc = new PointF(topCenter.X, size3d.Y + neckHeight);
				textAnchor = TextAnchor.Center;
			}
			TextStyle textStyle = new TextStyle();
			textStyle.Anchor = textAnchor;
			textStyle.Color = annotationStyle.Label.Text.Color;
			textStyle.Font = annotationStyle.Label.Text.Font;
			textStyle.Angle = annotationStyle.Label.Text.Angle;
			string label = engine.FormatLabel(series, currCategoryIndex, annotationStyle.Label.Format);
			TextShape label3d = new TextShape(textStyle, textLoc, label);
			label3d.Backdrop = annotationStyle.Label.Fill.Backdrop;
			label3d.Line = annotationStyle.Label.Border;
			dataSurfaces.Add(label3d);
			return dataSurfaces;
		}

		protected virtual RenderItem CreateSlice(RectangleF rect, float width, float height, int index, LegendItem3 series)
		{
			return new FunnelSlice(rect, width, height, this, index, series.MouseHandler)
			{
				FillBackdrop = series.GetBackdrop(index, rect, false),
				OutlineLine = series.GetLine(index)
			};
		}

		/// <summary>
		/// Keeps creation order; overridable to change the drawing order.
		/// </summary>
		protected virtual void SortSlices(ArrayList surf3Ds, ChartRendererBase g)
		{
		}

		private class FunnelSlice : RenderItem
		{
			private RectangleF _rect;

			private float _topWidth;

			private float _bottomWidth;

			private FunnelRenderer _funnel;

#pragma warning disable
			private Line _borderLine;		
#pragma warning restore

#pragma warning disable
			private Backdrop _backdrop;		
#pragma warning restore

			public Backdrop FillBackdrop
			{
				get
				{
					return _backdrop;
				}
				set
				{
					_backdrop = value;
				}
			}

			public Line OutlineLine
			{
				get
				{
					return _borderLine;
				}
				set
				{
					_borderLine = value;
				}
			}

			public FunnelSlice(RectangleF rect, float topWidth, float bottomWidth, FunnelRenderer funnel, int i, IMouseHandler forChart)
				: base(i, forChart)
			{
				_rect = rect;
				_topWidth = topWidth;
				_bottomWidth = bottomWidth;
				_funnel = funnel;
			}

			protected override void DrawContent(ChartRendererBase g)
			{
				float x = _rect.X;
				float y = _rect.Y;
				float width = _rect.Width;
				float height = _rect.Height;
				float neckBottom = _funnel._funnelTop + _funnel.CurrentInsetY;
				float neckWidth = _funnel.CurrentInsetX;
				PointF[] points;
				// A slice wholly past the neck is a trapezoid from the near-edge fraction at y to
				// the far-edge fraction at y + height. A slice wholly within the neck is a
				// neck-wide rectangle. One crossing neckBottom is a hexagon, neck-wide until
				// neckBottom and then widening to the full rectangle width.
				if (neckBottom <= y)
				{
					points =
						new PointF[]{
						new PointF(x + width* (1 - _bottomWidth) / 2, y),
						new PointF(x + width* (1 - _topWidth) / 2, y + height),
						new PointF(x + width* (1 + _topWidth) / 2, y + height),
						new PointF(x + width* (1 + _bottomWidth) / 2, y)						
					};
				}
				else	if (neckBottom >= (y + height)) 
				{
					points =
						new PointF[]{
						new PointF (x + (width - neckWidth) / 2, y),
						new PointF (x + (width - neckWidth) / 2, y + height),
						new PointF (x + (width + neckWidth) / 2, y + height),
						new PointF (x + (width + neckWidth) / 2, y)
					};
				}
				else
				{
					points =
						new PointF[]{
						new PointF (x + (width - neckWidth) / 2, y),
						new PointF (x + (width - neckWidth) / 2, neckBottom),
						new PointF (x, y + height),
						new PointF (x + width, y + height),
						new PointF (x + (width + neckWidth) / 2, neckBottom),
						new PointF (x + (width + neckWidth) / 2, y)
					};
				}
				if (FillBackdrop != null && !FillBackdrop.IsEmpty)
					g.FillPolygon(FillBackdrop, points);
				if (OutlineLine != null)
					g.DrawPolyline(OutlineLine, points, true);
			}
		}
	}
}
