/*
 * Draws the funnel in 3D by keeping FunnelRenderer's layout but turning each slice into a
 * PyramidSlice, a four-sided or round solid picked by the series' BaseShape. Before rendering, the
 * slice list is sorted by depth. Each slice reads the renderer's neck state as it draws and picks
 * a tapered, straight or shoulder shape from where the neck ends relative to its rectangle. Round
 * shoulders are drawn by CylinderSlice, which orders its discs and tubes by TryProjectTriangle
 * tests.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.GDI;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>The type of the implementation that is a drawing engine of a series of the Funnel types in 3D.</summary>
	internal sealed class PyramidRenderer : FunnelRenderer
	{
		/// <summary>
		/// Lower limit, in pixels, for the neck width given to body and shoulder shapes, so a
		/// zero-width neck still produces a shape.
		/// </summary>
		private const float MinNeckWidth = 0.1f;
		/// <summary>Creates a new instance of the type.</summary>
		public PyramidRenderer(SeriesLayer engine)
			: base(engine)
		{
		}
		protected override RenderItem CreateSlice(RectangleF rect, float width, float height, int index, LegendItem3 series)
		{
			PyramidSlice funnel3D = new PyramidSlice(rect, width, height, this, index, series);
			if (funnel3D != null)
			{
				funnel3D.FillBackdrop = series.GetBackdrop(index, rect, false);
				funnel3D.OutlineLine = series.GetLine(index);
			}
			return funnel3D;
		}

		protected override void SortSlices(ArrayList funnelROKDS, ChartRendererBase g)
		{
			funnelROKDS.Sort(new PyramidSlice.DepthComparer(g));
		}

		private class PyramidSlice : RenderItem
		{
			private const int VERTEX_COUNT = 4;
			/// <summary>
			/// Compares only the Y distance of each slice centre from the projection captured at
			/// construction. The farther slice sorts first and is drawn first, so nearer ones paint
			/// over it. Example: distances 10 for x and 40 for y give Sign(40 - 10) = 1, placing y
			/// first.
			/// </summary>
			internal sealed class DepthComparer : IComparer
			{
				private Orientation2 _foreSide;
				public DepthComparer(ChartRendererBase g) { _foreSide = g.GetProjection(); }
				public int Compare(object x, object y)
				{
					if (x == y) return 0;
					PyramidSlice rok3d1 = (PyramidSlice)x;
					PyramidSlice rok3d2 = (PyramidSlice)y;
					double v1 = System.Math.Abs(_foreSide.Y - rok3d1._point.Y);
					return System.Math.Sign(System.Math.Abs(_foreSide.Y - rok3d2._point.Y) - v1);
				}
			}
			private const float DEFAULT_DEPTH = 1;
			private PointF _point;
			private RectangleF _originRect;
			private float _topWidth;
			private float _bottomWidth;
			private PyramidRenderer _funnel3D;
			private float _depth;
			private Line _borderLine;
			private Backdrop _backdrop;
			public Line OutlineLine
			{
				get { return _borderLine; }
				set { _borderLine = value; }
			}
			public Backdrop FillBackdrop
			{
				get { return _backdrop; }
				set { _backdrop = value; }
			}
			public PointF Center
			{
				get { return _point; }
			}
			/// <summary>
			/// SquareBase unless FunnelSettings gives BaseShape; without FunnelSettings _depth
			/// stays 0, and it is the start angle of square shapes.
			/// </summary>
			private BaseStyle _topStyle = BaseStyle.SquareBase;
			public PyramidSlice(RectangleF rect, float topWidth, float bottomWidth, PyramidRenderer funnel3D, int i, LegendItem3 ser)
				: base(i, ser.MouseHandler)
			{
				_originRect = rect;
				_topWidth = topWidth;
				_bottomWidth = bottomWidth;
				_funnel3D = funnel3D;
				// Centre of the layout rectangle, the position DepthComparer measures.
				_point = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
				FunnelSettings impl = ser.Defaults as FunnelSettings;
				if (impl != null)
				{
					_topStyle = impl.BaseShape;
					_depth = impl.Angle;
				}
			}

			protected override void DrawContent(ChartRendererBase g)
			{
				// Edge widths in pixels, despite the names; when both are under a pixel nothing is
				// drawn.
				float topRadius = _topWidth * _originRect.Width;
				float bottomRadius = _bottomWidth * _originRect.Width;
				if (topRadius < 1 && bottomRadius < 1) return;
				float neckBottom = _funnel3D._funnelTop + _funnel3D.CurrentInsetY;
				float neckRadius = System.Math.Max(_funnel3D.CurrentInsetX, MinNeckWidth);
				// The solid is built from its wider end. When the far edge is at least as wide,
				// the frame starts at the far edge with both axes reversed; otherwise it starts at
				// the near edge with the axes kept. Either way bottomTopRatio is at most 1. In the
				// vertical layout the far fraction is 1 and the near one is not larger, so
				// vertical slices take the reversed frame.
				bool isFunnel = topRadius / bottomRadius >= 1;
				Orientation2 refPt0 = g.Origin, refDir = g.XAxis, refUp = g.YAxis;
				RectangleF rect;
				float bottomTopRatio;
				if (isFunnel)
				{
					rect = new RectangleF(-topRadius / 2, 0, topRadius, _originRect.Height);
					bottomTopRatio = bottomRadius / topRadius;

					refPt0 = refPt0 + refDir * (_originRect.X + _originRect.Width / 2) + refUp * (_originRect.Y + _originRect.Height);
				}
				else
				{
					rect = new RectangleF(-bottomRadius / 2, 0, bottomRadius, _originRect.Height);
					bottomTopRatio = topRadius / bottomRadius;

					refPt0 = refPt0 + refDir * (_originRect.X + _originRect.Width / 2) + refUp * _originRect.Y;
				}
				RenderItem shape;
				// Where the neck ends crossing the slice, a shoulder is built with neck width and
				// hole depth neckBottom - y. When the neck ends at or before the slice, the shape
				// tapers by bottomTopRatio; when it ends after it, the shape is untapered.
				if (_originRect.Y < neckBottom && neckBottom < _originRect.Y + _originRect.Height)
				{
					shape = CreateShoulderSlice(rect, neckRadius, neckBottom - _originRect.Y);
				}
				else if (neckBottom <= _originRect.Y)
				{
					shape = CreateNeckSlice(rect, bottomTopRatio);
				}
				else
				{
					shape = CreateBodySlice(rect, neckRadius);
				}
				// The state scope restores the coordinate frame once this slice is drawn.
				using (new ChartRendererBase.StateScope(g))
				{
					if (isFunnel)
						g.SetCoordinates(refPt0, -refDir, -refUp);
					else
						g.SetCoordinates(refPt0, refDir, refUp);
					g.DrawItem(shape);
				}
			}

			/// <summary>
			/// A square base gives a four-sided spike shape turned by the angle setting; any other
			/// base gives a round spike element. Both taper by bottomTopRatio.
			/// </summary>
			protected RenderItem CreateNeckSlice(RectangleF rect, float bottomTopRatio)
			{
				RenderItem surface;
				if (_topStyle == BaseStyle.SquareBase)
				{
					surface = new SpikeShape(OutlineLine, FillBackdrop, rect)
					{
						SpikeLength = bottomTopRatio,
						StartAngle = _depth,
						SpikeCount = VERTEX_COUNT,
						Scale = 1
					};
				}
				else
				{
					surface = new SpikeElement(OutlineLine, FillBackdrop, rect)
					{
						Taper = bottomTopRatio,
						Spread = 1
					};
				}
				return surface;
			}

			protected RenderItem CreateBodySlice(RectangleF rect, float top)
			{
				RenderItem surface;
				if (_topStyle == BaseStyle.SquareBase)
				{
					surface = new SpikeShape(OutlineLine, FillBackdrop, rect)
					{
						SpikeLength = 1,
						StartAngle = this._depth,
						SpikeCount = VERTEX_COUNT,
						Scale = 1
					};
				}
				else
				{
					surface = new SpikeElement(OutlineLine, FillBackdrop, rect)
					{
						Taper = 1,
						Spread = 1
					};
				}
				return surface;
			}

			/// <summary>
			/// A square base scales the top by the neck-to-rectangle width ratio. A round base
			/// needs a positive neck and hole depth for a CylinderSlice; otherwise null is
			/// returned.
			/// </summary>
			protected RenderItem CreateShoulderSlice(RectangleF rect, float top, float holeHeight)
			{
				RenderItem surface;
				if (_topStyle == BaseStyle.SquareBase)
				{
					surface = new SpikeShape(OutlineLine, FillBackdrop, rect)
					{
						SpikeLength = top / rect.Width,
						StartAngle = this._depth,
						SpikeCount = VERTEX_COUNT,
						Scale = 1
					};
				}
				else if (top > 0 && holeHeight > 0)
				{
					surface = new CylinderSlice(OutlineLine, FillBackdrop, rect,
						top, holeHeight);
				}
				else
				{
					surface = null;
				}
				return surface;
			}
		}

		/// <summary>
		/// Round shoulder: an outer disc of the rectangle width, a tube rising to the neck, and a
		/// neck tube of diameter top and depth holeHeight.
		/// </summary>
		private class CylinderSlice : RenderItem
		{
			private RectangleF _rect;
			private float _holeHeight;
			private float _topDiameter;
			Line _line;
			Backdrop _backdrop;
			public CylinderSlice(Line line, Backdrop backdrop, RectangleF rect, float top, float holeHeight)
			{
				// Neck diameter must be positive and at most the rectangle width, and hole depth
				// positive and at most its height, each within 0.001; otherwise ArgumentException
				// is thrown.
				if (top <= 0 || (top - rect.Width) > 0.001f)
				{
					throw new ArgumentException(ResourceStrings.GetString(14533));
				}
				if (holeHeight <= 0 || (holeHeight - rect.Height) > 0.001f)
				{
					throw new ArgumentException(ResourceStrings.GetString(14487));
				}
				_line = line;
				_backdrop = backdrop;
				_rect = rect;
				_topDiameter = top;
				_holeHeight = holeHeight;
			}
			protected override void DrawContent(ChartRendererBase g)
			{
				using (new ChartRendererBase.StateScope(g))
				{
					Orientation2 refDir = g.XAxis, refUp = g.YAxis;
					Orientation2 refPos = -g.Normal;
					// first calculate fixed sized radiuses
					RectangleF topRect = new RectangleF(-_topDiameter / 2, -_topDiameter / 2, _topDiameter, _topDiameter);
					RectangleF botRect = new RectangleF(-_rect.Width / 2, -_rect.Width / 2, _rect.Width, _rect.Width);
					float ratio = (_topDiameter / _rect.Width);
					float height = _rect.Height;
					Orientation2 refPt = g.Origin;
					refPt += refDir * (_rect.X + _rect.Width / 2);
					refPt += refUp * _rect.Y;
					// looks from top or bot: visible ellipses are top and bot (with hole): z order according to the camera position
					int topEllipseZOrder = g.TryProjectTriangle(refPt, refDir, -refPos) ? 3 : 0;
					int botEllipseZOrder = g.TryProjectTriangle(refPt + refUp * height, refDir, refPos) ? 3 : 0;
					bool topIsSecondary = g.TryProjectTriangle(refPt + refUp * (height - _holeHeight), refDir, refPos);
					int topHolZOrder = topIsSecondary ? 1 : 2;
					int botHolZOrder = topIsSecondary ? 2 : 1;
					for (int i = 0; i < 4; i++)
					{
						if (i == topEllipseZOrder)
						{
							g.SetCoordinates(refPt, refDir, -refPos);
							g.DrawBackdropShape(_line, _backdrop, new PointF(0, 0), 0, 0, botRect.Width / 2, botRect.Width / 2, 0, 2 * (float)System.Math.PI, false);
						}
						if (i == botEllipseZOrder && _topDiameter > 1)
						{
							g.SetCoordinates(refPt + refUp * height, refDir, refPos);
							g.DrawBackdropShape(_line, _backdrop, new PointF(0, 0), 0, 0, _topDiameter / 2, _topDiameter / 2, 0, 2 * (float)System.Math.PI, false);
						}
						if (i == topHolZOrder)
						{
							g.SetCoordinates(refPt, refDir, refPos);
							g.DrawGradientShape(null, _backdrop, new PointF(0, 0), botRect, height - _holeHeight, 0, 2 * (float)System.Math.PI, ratio);
						}
						// The neck disc and neck tube are skipped when they are a pixel or less
						// across or deep.
						if (i == botHolZOrder && _holeHeight > 1 && topRect.Width > 1 && topRect.Height > 1)
						{
							g.SetCoordinates(refPt + refUp * (height - _holeHeight), refDir, refPos);
							g.DrawGradientShape(null, _backdrop, new PointF(0, 0), topRect, _holeHeight, 0, 2 * (float)System.Math.PI, 0.99f);
						}
					}
				}
			}
		}
	}
}
