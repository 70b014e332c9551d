/*
 * Draws the leader line from a chart data point to its data label as a path. The path runs from
 * AnchorPoint to an edge of LabelRect, optionally ending in a short horizontal run of
 * UNDERLINE_SIZE along that edge. DrawShape traces the path with LineTo. GetSelectionGeometries
 * traces the same points with MoveTo, offset by the shape's location, so selection marks the
 * vertices rather than a stroke. CalculateAnchorPoint picks the side of the data point the line
 * leaves from. LeaderLineLayerShape holds one series' lines and returns them as its selection
 * shapes.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	class LeaderLineShape : ChartElementShape
	{
		/// <summary>
		/// Length of the final horizontal run, and the horizontal distance below which that run is
		/// left out.
		/// </summary>
		const int UNDERLINE_SIZE = 5;

		internal Point AnchorPoint { get; set; }

		internal Rectangle LabelRect { get; set; }

		private int _chartIndex;
		private int _seriesIndex;
		private int _dataPointIndex;
		private bool _preferCenterConnector;

		internal LeaderLineShape() : base(ChartElement.LeaderLine)
		{
			this.AutoShapeType = AutoShapeType.Custom;
		}

		internal LeaderLineShape(ShapeProperties shapeProperties, int chartIndex, int seriesIndex, int dataPointIndex, bool preferCenterConnector) : base(shapeProperties, AutoShapeType.Line, ChartElement.LeaderLine)
		{
			_chartIndex = chartIndex;
			_seriesIndex = seriesIndex;
			_dataPointIndex = dataPointIndex;
			_preferCenterConnector = preferCenterConnector;
		}

		internal int SeriesIndex { get { return _seriesIndex; } }
		internal int DataPointIndex { get { return _dataPointIndex; } }
		internal int ChartIndex { get { return _chartIndex; } }

		private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			var visualShape = base.DrawShape(workbook, drawingContext, shapeSize);
            this.Draw(visualShape);
			return visualShape;
		}

		private void Draw(IVisualShape visualShape, bool drawSelection = false, Point location = new Point())
		{
			Point anchorPoint = this.AnchorPoint;
			anchorPoint.Offset(location);
			Rectangle labelRect = this.LabelRect;
			labelRect.Offset(location);
			var geometry = visualShape.CreateGeometry(true);
			geometry.MoveTo(anchorPoint);

			double x, y;
			double anchorPointX = anchorPoint.X;
			double anchorPointY = anchorPoint.Y;

			// An anchor within the label's horizontal span connects straight up or down to the
			// nearer top or bottom edge.
			bool horizontalConnection = labelRect.X <= anchorPointX && anchorPointX <= labelRect.Right;
			if (horizontalConnection)
			{
				x = anchorPointX;
				y = labelRect.Y > anchorPointY ? labelRect.Y : labelRect.Bottom;
			}
			else if (_preferCenterConnector)
			{
				// Example: label right edge 100 and anchor X 110 attach at the middle of the right
				// edge. An anchor within UNDERLINE_SIZE of either side instead connects to the
				// center of the top or bottom edge.
				if (labelRect.Right + UNDERLINE_SIZE < anchorPointX)
				{
					x = labelRect.Right;
					y = labelRect.CenterY;
				}
				else if (labelRect.X - UNDERLINE_SIZE > anchorPointX)
				{
					x = labelRect.Left;
					y = labelRect.CenterY;
				}
				else
				{
					horizontalConnection = true;
					x = labelRect.CenterX;
					y = labelRect.Bottom < anchorPointY ? labelRect.Bottom : labelRect.Top;
				}
			}
			else
			{
				// Without a center preference, the line goes to the label corner facing the
				// anchor.
				x = labelRect.X > anchorPointX ? labelRect.X : labelRect.Right;
				y = labelRect.Y > anchorPointY ? labelRect.Top : labelRect.Bottom;
			}

			// Example: anchor X 50 and endpoint X 80 give dx 30, so the path passes through X 75
			// before reaching 80. A dx of 5 or less adds no run.
			if (!horizontalConnection)
			{
				var dx = x - anchorPointX;
				if (dx < -UNDERLINE_SIZE)
				{
					if (drawSelection)
						geometry.MoveTo(new Point(x + UNDERLINE_SIZE, y));
					else
						geometry.LineTo(new Point(x + UNDERLINE_SIZE, y));
				}
				else if (dx > UNDERLINE_SIZE)
				{
					if (drawSelection)
						geometry.MoveTo(new Point(x - UNDERLINE_SIZE, y));
					else
						geometry.LineTo(new Point(x - UNDERLINE_SIZE, y));
				}
			}

			if (drawSelection)
				geometry.MoveTo(new Point(x, y));
			else
				geometry.LineTo(new Point(x, y));
		}

		/// <summary>
		/// Tries top center, left middle, right middle and bottom center in that order. A side is
		/// chosen when its point is not strictly inside restrictedRect and the label lies beyond
		/// that side. If none fits, the result is Point.InvalidPoint.
		/// </summary>
		internal static Point CalculateAnchorPoint(Rectangle dataPointRect, Rectangle labelRect, Rectangle restrictedRect)
		{
			double x = dataPointRect.CenterX;
			double y = dataPointRect.Top;
			// top
			if (!restrictedRect.ContainsStrictly(x, y) && labelRect.CenterY < y)
			{
				return new Point(x, y);
			}

			x = dataPointRect.X;
			y = dataPointRect.CenterY;
			// left
			if (!restrictedRect.ContainsStrictly(x, y) && labelRect.Right < dataPointRect.CenterX)
			{
				return new Point(x, y);
			}

			x = dataPointRect.Right;
			// right
			if (!restrictedRect.ContainsStrictly(x, y) && labelRect.X > dataPointRect.CenterX)
			{
				return new Point(x, y);
			}

			x = dataPointRect.CenterX;
			y = dataPointRect.Bottom;
			// bottom
			if (!restrictedRect.ContainsStrictly(x, y) && labelRect.Top > y)
			{
				return new Point(x, y);
			}

			return Point.InvalidPoint;
		}

		public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
		{
			indicatorSize = 2;
			var visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
			this.Draw(visualShape, true, shapeRect.Location);
			return visualShape.GetGeometries();
		}

		private protected override DrawingObject CreateInstance()
		{
			return new LeaderLineShape(_shapeProperties, _chartIndex, _seriesIndex, _dataPointIndex, _preferCenterConnector);
		}

		/// <summary>
		/// Only geometry is copied here; the chart, series and point indices reach the copy through
		/// CreateInstance.
		/// </summary>
		internal override void CopyTo(Shape other, bool direct = false)
		{
			LeaderLineShape left = (LeaderLineShape)other;
			left.AnchorPoint = this.AnchorPoint;
			left.LabelRect = this.LabelRect;
		}
	}

	class LeaderLineLayerShape : ChartElementShape
	{
		private int _seriesIndex;

		internal int SeriesIndex { get { return _seriesIndex; } }

		internal LeaderLineLayerShape(int seriesIndex) : base(ChartElement.LeaderLine)
		{
			_seriesIndex = seriesIndex;
		}

		public override Shape[] GetSelectionShapes()
		{
			return _childShapes.ToArray();
		}
	}
}
