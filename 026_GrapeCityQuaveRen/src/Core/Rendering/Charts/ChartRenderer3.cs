/*
 * Lays out and draws renko bricks for the first series in the filtered collection. PrepareData
 * runs BuildBricks over the series values with the style's box size and keeps the brick
 * descriptors and per-value brick counts. Draw then maps each descriptor from brick units to world
 * coordinates through the layer axes, creates one shape per brick and places one marker per
 * contributing data index. DrawBricks reads the descriptors that PrepareData stored, so
 * PrepareData has to run first. Subclasses change the brick shape through CreateBrick and can set
 * sortByDepth to draw bricks in observer order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class ChartRenderer3 : ChartSeriesBase2
	{
		/// <summary>
		/// Horizontal gap on each side of a brick, in column units, so a brick is 1 - 2*0.1 = 0.8
		/// columns wide.
		/// </summary>
		private const float BrickMargin = 0.1f;
		/// <summary>
		/// Brick count above which BuildBricks enlarges the box size.
		/// </summary>
		private const int MaxBrickCount = 1000;

		/// <summary>
		/// Number of bricks each data value produced, indexed like the series; it is 0 wherever a
		/// value made no brick, including index 0.
		/// </summary>
		private double[] tickSteps;
		/// <summary>
		/// When true, bricks are collected and sorted before drawing instead of being drawn in
		/// build order.
		/// </summary>
		protected bool sortByDepth;
		private IList<BrickDescriptor> brickDescriptors;
		#region Public Properties

		public double[] TickSteps
		{
			get
			{
				return tickSteps;
			}
		}
		#endregion Public Properties

		/// <summary>
		/// First series view of the filtered collection, or null when the collection is empty.
		/// </summary>
		private SeriesView2 FirstSeriesView
		{
			get
			{
				SeriesView2 view = null;

				foreach (object item in GetFilteredSeriesColl())
				{
					view = (SeriesView2)item;
					break;
				}

				return view;
			}
		}

		public override bool IsAxisRanged
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Reports one value per point, at index 0 for both Value and YValue; any other request
		/// gets -1.
		/// </summary>
		public override int SeriesIndex(SeriesIndexes idx)
		{
			int result = -1;
			switch (idx)
			{
				case SeriesIndexes.Count:
					return 1;
				case SeriesIndexes.Value:
				case SeriesIndexes.YValue:
					return 0;
				default:
					return result;
			}
		}

		#region Public Methods

		public override void Draw(ProjectedDeviceBase device)
		{
			DrawSeries(device, Layer);
		}

		/// <summary>
		/// Builds brick rectangles in a space where x is the column number and y is the data value,
		/// using two passes. The first pass only counts bricks, so the box size can be scaled up
		/// when the total exceeds MaxBrickCount; the second lays out bricks with the final size.
		/// Fewer than two values yields null outputs.
		/// </summary>
		internal static void BuildBricks(SeriesValues dataProvider, float boxSize, out IList<BrickDescriptor> shapesDesc, out double[] tickSteps)
		{
			if (dataProvider == null || dataProvider.Count < 2)
			{
				tickSteps = null;
				shapesDesc = null;
				return;
			}

			tickSteps = new double[dataProvider.Count];
			shapesDesc = new List<BrickDescriptor>();

			ShapeSeriesBase.Direction direction;
			int totalBricks = 0;
			double low = dataProvider[0];
			double high = dataProvider[0];

			for (int i = 1; i < dataProvider.Count; i++)
			{
				double value = dataProvider[i];
				// A new brick needs a move of at least one box past the current brick's top or
				// bottom, and smaller moves are skipped. With box size 1, start 10 and value 13.5,
				// high becomes 13.5 - 0.5 = 13, giving round(3/1) = 3 up bricks.
				if (value >= high + boxSize)
				{
					direction = ShapeSeriesBase.Direction.Uptrend;
					low = high;
					high = value - (value - high) % boxSize;
				}
				else if (value <= low - boxSize)
				{
					direction = ShapeSeriesBase.Direction.Downtrend;
					high = low;
					low = value + (low - value) % boxSize;
				}
				else continue;
				int brickCount = (int)Math.Round((high - low) / boxSize);
				totalBricks += brickCount;
				// Only the last brick is kept as the reference range, so a reversal must clear a
				// full box past its opposite edge.
				if (direction == ShapeSeriesBase.Direction.Uptrend)
				{
					low = high - boxSize;
				}
				else
				{
					high = low + boxSize;
				}
			}

			// For example, 2500 counted bricks scale the box size by 2.5.
			if (totalBricks > MaxBrickCount)
			{
				// The box size grows by the excess ratio, so roughly MaxBrickCount bricks remain.
				boxSize *= (float)totalBricks / MaxBrickCount;
			}

			// The second pass restarts from the first value and repeats the same trend rules with
			// the possibly enlarged box size.
			low = dataProvider[0];
			high = dataProvider[0];
			int index = 1;
			int column = 0;

			for (; index < dataProvider.Count; index++)
			{
				double value = dataProvider[index];
				if (value >= high + boxSize)
				{
					direction = ShapeSeriesBase.Direction.Uptrend;
					low = high;
					high = value - (value - high) % boxSize;
				}
				else if (value <= low - boxSize)
				{
					direction = ShapeSeriesBase.Direction.Downtrend;
					high = low;
					low = value + (low - value) % boxSize;
				}
				else continue;

				int brickCount = (int)Math.Round((high - low) / boxSize);
				tickSteps[index] = brickCount;
				float brickWidth = 1f;
				float brickHeight = boxSize;
				for (int w = 0; w < brickCount; w++)
				{
					// Up bricks stack upward from low, while for down bricks w = 0 gives the top
					// brick. Each value's run starts at the current column, and the column then
					// advances by the brick count.
					RectangleF bounds = new RectangleF(column + w * brickWidth + BrickMargin, (float)low + (direction == ShapeSeriesBase.Direction.Uptrend ? w : brickCount - w - 1) * brickHeight, brickWidth - 2 * BrickMargin, brickHeight);
					BrickDescriptor descriptor = new BrickDescriptor(bounds, direction, index);
					shapesDesc.Add(descriptor);
				}

				if (direction == ShapeSeriesBase.Direction.Uptrend)
				{
					low = high - boxSize;
				}
				else
				{
					high = low + boxSize;
				}

				column += brickCount;
			}
		}

		public void PrepareData()
		{
			SeriesView2 view = FirstSeriesView;
			if (view == null)
			{
				return;
			}

			RenkoSeriesStyle style = view.Style as RenkoSeriesStyle;

			// Stores the descriptors and tick steps in fields for later drawing.
			BuildBricks(view.Series, style.BoxSize, out brickDescriptors, out tickSteps);
		}

		public void AdjustRange(ref int startPoint, ref int pointCount)
		{
			// Sets the point count to 0 and leaves the start point unchanged.
			pointCount = 0;
		}

		protected void DrawSeries(ProjectedDeviceBase device, ChartLayer2 chartLayer)
		{
			SeriesView2 view = FirstSeriesView;
			if (view == null)
			{
				return;
			}

			SeriesValues values = view.Series;
			if (values == null || values.Count < 2)
			{
				return;
			}

			int count = values.Count;
			if (count >= 2)
			{
				SetPointRange(1, count);
				DrawBricks(device, view);
				DrawMarkers(device, chartLayer);
			}
		}

		private void DrawBricks(ProjectedDeviceBase device, SeriesView2 seriesView)
		{
			RenkoSeriesStyle style = (RenkoSeriesStyle)seriesView.Style;

			ChartAxis2 axisX = Layer.AxisX;
			AxisTickOptions majorTick = Layer.AxisX.MajorTick;

			double firstTick;
			int tickIndex;
			axisX.GetFirstTick(majorTick, out firstTick, out tickIndex);

			// Columns are placed from half a unit before the first major tick.
			firstTick -= 0.5;
			System.Collections.ArrayList shapes = new System.Collections.ArrayList();
			int lastDataIndex = -1;
			for (int i = 0; i < brickDescriptors.Count; i++)
			{
				BrickDescriptor descriptor = brickDescriptors[i];
				// Maps the brick's left and right edges and its bottom and top values through the
				// axes; width and height come from differences of the mapped edges rather than
				// from mapping the sizes.
				float x = Layer.AxisX.ToWorldFromValue(firstTick + descriptor.Bounds.X, false);
				float y = Layer.AxisY.ToWorldFromValue(descriptor.Bounds.Y);
				float width = Layer.AxisX.ToWorldFromValue(firstTick + descriptor.Bounds.X + descriptor.Bounds.Width, false) - x;
				float height = Layer.AxisY.ToWorldFromValue(descriptor.Bounds.Y + descriptor.Bounds.Height) - y;
				RectangleF bounds = new RectangleF(
					x,
					y,
					width,
					height);
				ChartShape shape = CreateBrick(bounds, descriptor.Direction, style);
				if (shape != null)
				{
					shape.MouseHandler = seriesView.ControlMouseHandler;
					shape.ItemIndex = descriptor.DataIndex;
					if (sortByDepth)
					{
						shapes.Add(shape);
					}
				}

				PointF markerPoint = new PointF(x + bounds.Width / 2f, y + bounds.Height);
				// A data index can own several consecutive bricks, and only its first brick places
				// the marker, at that brick's horizontal center.
				if (lastDataIndex != descriptor.DataIndex)
				{
					PlaceMarker(0, descriptor.DataIndex, markerPoint);
				}

				lastDataIndex = descriptor.DataIndex;

				if (!sortByDepth && shape != null)
				{
					shape.Draw(device);
				}
			}

			if (sortByDepth)
			{
				// Orders the shapes with ObserverXComparer for this device, then draws them all.
				shapes.Sort(new ShapeSeriesBase.ObserverXComparer(device));
				foreach (ChartShape shape in shapes)
				{
					shape.Draw(device);
				}
			}
		}

		protected virtual ChartShape CreateBrick(RectangleF bounds, ShapeSeriesBase.Direction direction, RenkoSeriesStyle style)
		{
			Backdrop2 backdrop;
			switch (direction)
			{
				case ShapeSeriesBase.Direction.Downtrend:
					backdrop = style.BoxDownswingBackdrop;
					break;
				default:
					backdrop = style.BoxUpswingBackdrop;
					break;
			}

			// Without a style backdrop, up bricks fall back to blue and down bricks to coral.
			if (backdrop == null)
			{
				backdrop = direction != ShapeSeriesBase.Direction.Downtrend ? new Backdrop2(Color.Blue) : new Backdrop2(Color.Coral);
			}

			return new RectangleShape2(style.Line, backdrop, bounds);
		}
		#endregion Public Methods


		#region Internal Data Types

		/// <summary>
		/// One brick in column and value units, with its trend and the index of the data value that
		/// produced it.
		/// </summary>
		internal struct BrickDescriptor
		{
			public RectangleF Bounds;
			public ShapeSeriesBase.Direction Direction;
			public int DataIndex;


			public BrickDescriptor(RectangleF bounds, ShapeSeriesBase.Direction direction, int dataIndex)
			{
				Bounds = bounds;
				Direction = direction;
				DataIndex = dataIndex;
			}
		}
		#endregion Internal Data Types
	}
}
