/*
 * Draws a price-change chart in which each data point after the first becomes one box, running
 * from a previous extreme to the new value and coloured by whether the value set a new high.
 * drawSeriesView tracks a running min/max pair, asks CreateLineBox for each shape and records a
 * marker position. It then sorts and draws the shapes and finally shifts the device plane. The 3D
 * subclass swaps the box for a LineBox that draws an extruded bar as deep as it is wide, and
 * passes true to the base constructor.
 */
using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class ThreeLineBreak : PriceChangeFinacialBase, IBarKind
	{
		/// <summary>
		/// Fraction of each point's slot that the box fills; 0.9 leaves a 5% gap on each side.
		/// </summary>
		private float _pointWidth = 0.9f;

		protected ThreeLineBreak(bool sortShapes) : base(sortShapes) { }

		public ThreeLineBreak()
			: this(false)
		{
		}

		public override Items.AbstractLegendItem[] CreateLegendItems(Items.SeriesView seriesView)
		{
			// This chart produces no legend entries.
			return new Items.AbstractLegendItem[0];
		}

		protected override void drawSeriesView(DrawingDevice device, Items.SeriesView seriesView, int seriesNo)
		{
			ISeriesDataProvider data = seriesView.Series;
			int seriesDataIndex = SeriesIndex(SeriesIndexes.DataPointIndex);
			// When a DataPointIndex series exists, it supplies each box's item index; otherwise
			// the data position is used.
			ISeriesDataProvider seriesData = seriesView.SeriesSet.Count > seriesDataIndex ?
				seriesView.SeriesSet[seriesDataIndex] : null;

			ArrayList shapes = new ArrayList();
			float newValue = (float)data[0];
			float minValue = newValue;
			float maxValue = newValue;
			// The first value only seeds the extremes, so boxes start at index 1.
			for (int i = 1; i < data.Count; i++)
			{
				newValue = (float)data[i];
				Direction direction;
				// A new high makes an up box from the old high to the new value; any other value
				// makes a down box from the old low to the new value. Example: 10, 12, 11 gives an
				// up box from 10 to 12, then a down box with max 10 and min 11.
				if (newValue > maxValue)
				{
					direction = Direction.Uptrend;
					minValue = maxValue;
					maxValue = newValue;
				}
				else
				{
					direction = Direction.Downtrend;
					maxValue = minValue;
					minValue = newValue;
				}

				int pointIndex = firstDataItem + i;
				Layer.AxisX.GetPointBounds(pointIndex, out float left, out float right);
				// Centres the box in its slot: left 0, right 100 and point width 0.9 give x = 5
				// and width 90.
				float x = (left + (right - left) * (1 - _pointWidth) / 2);
				float width = (right - left) * _pointWidth;
				float y = Layer.AxisY.ToWorldFromValue(minValue);
				// deltaY can be negative, as in the down case above where minValue ends up larger
				// than maxValue.
				float deltaY = Layer.AxisY.ToWorldFromValue(maxValue) - y;
				RectangleF bounds = new RectangleF(x, y, width, deltaY);

				int index = seriesData != null ? (int)seriesData[i] : i;
				Shape line = CreateLineBox(bounds, direction, seriesView, index);
				if (line != null)
					shapes.Add(line);

				PointF markerPos = new PointF(x + width / 2, y + deltaY / 2);
				// The marker sits at the centre of the box.
				putMarkerPosition(seriesNo, i, markerPos);
			}

			// Shapes are sorted before drawing; the flat and 3D charts pass different flags to the
			// base constructor.
			SortShapes(shapes, device);

			foreach (Shape shape in shapes)
				shape.Draw(device);

			// After drawing, the device plane moves along its Oz axis by half the first point's
			// box width, keeping the same X and Y axes.
			Layer.AxisX.GetPointBounds(firstDataItem, out float leftOffset, out float rightOffset);
			float zShift = (rightOffset - leftOffset) * _pointWidth;
			Vector3d v = device.LastPlaneOrigin + device.LastPlaneOz * zShift / 2;
			device.SetPlane(v, device.LastPlaneOx, device.LastPlaneOy);
		}

		protected virtual Shape CreateLineBox(RectangleF bounds, Direction direction, Items.SeriesView sv, int itemIndex)
		{
			Items.SeriesStyleThreeLineBreak seriesStyle = sv.Style as Items.SeriesStyleThreeLineBreak;
			Items.Backdrop backdrop;
			Graphics.Backdrop fillStyle;
			if (direction == Direction.Downtrend)
			{
				backdrop = seriesStyle.BoxDownswingBackdrop;
				// Without a configured backdrop, down boxes are coral and up boxes are blue.
				fillStyle = backdrop == null ? new Graphics.Backdrop(Color.Coral) : backdrop.GraphicsBackdrop;
			}
			else
			{
				backdrop = seriesStyle.BoxUpswingBackdrop;
				fillStyle = backdrop == null ? new Graphics.Backdrop(Color.Blue) : backdrop.GraphicsBackdrop;
			}

			Shape lineBox = new Graphics.Shapes.Rectangle(seriesStyle.Line, fillStyle, bounds);

			// The rectangle carries the series' mouse handler and this point's item index.
			lineBox.MouseHandler = sv.ControlMouseHandler;
			lineBox.ItemIndex = itemIndex;
			return lineBox;
		}

		public float PointWidth
		{
			get { return _pointWidth; }
			// Clamps to the range 0 to 1, like the stacked bar's point width.
			set { _pointWidth = Math.Min(Math.Max(0, value), 1); }
		}
	}

	internal sealed class ThreeLineBreak3D : ThreeLineBreak
	{
		public ThreeLineBreak3D()
			: base(true)
		{
		}

		protected override Shape CreateLineBox(RectangleF bounds, Direction direction, Items.SeriesView sv, int itemIndex)
		{
			Items.SeriesStyleThreeLineBreak seriesStyle = sv.Style as Items.SeriesStyleThreeLineBreak;
			Items.Backdrop backdrop;
			Graphics.Backdrop fillStyle;
			if (direction == Direction.Downtrend)
			{
				backdrop = seriesStyle.BoxDownswingBackdrop;
				fillStyle = backdrop == null ? new Graphics.Backdrop(Color.Coral) : backdrop.GraphicsBackdrop;
			}
			else
			{
				backdrop = seriesStyle.BoxUpswingBackdrop;
				fillStyle = backdrop == null ? new Graphics.Backdrop(Color.Blue) : backdrop.GraphicsBackdrop;
			}

			LineBox lineBox = new LineBox(bounds, itemIndex, sv);
			lineBox.FillStyle = fillStyle;
			lineBox.LineStyle = seriesStyle.Line;
			return lineBox;
		}

		/// <summary>
		/// A box shape that stores its bounds and a precomputed centre, exposed through ICenter,
		/// and only builds the 3D bar when it is drawn.
		/// </summary>
		private sealed class LineBox : Shape, PriceChangeFinacialBase.ICenter
		{
			private RectangleF bounds;
			private PointF center;

			private Graphics.Line _lineStyle;
			public Graphics.Line LineStyle
			{
				get { return _lineStyle; }
				set { _lineStyle = value; }
			}

			private Graphics.Backdrop _fillStyle;
			public Graphics.Backdrop FillStyle
			{
				get { return _fillStyle; }
				set { _fillStyle = value; }
			}

			public PointF Center
			{
				get { return center; }
			}

			public LineBox(RectangleF bounds, int itemIndex, Items.SeriesView sv)
				: base(itemIndex, sv.ControlMouseHandler)
			{
				this.bounds = bounds;
				center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
			}

			protected override void DrawInternal(DrawingDevice device)
			{
				GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bar bar = new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Bar(_lineStyle, _fillStyle, bounds);
				// Depth equals the box width and OffsetZ is half of it; for example, a width of 90
				// gives depth 90, shifted 45 along Z.
				bar.Depth = bounds.Width;
				bar.OffsetZ = bounds.Width / 2;
				device.Draw(bar);
			}
		}
	}
}
