	/// <summary>
	/// Holds an elliptical pie wedge as a center, half-axes, start angle and sweep, with an
	/// optional stroke. Outline finds the wedge's bounding box without sampling the curve. It
	/// starts from the center, adds the arc's start and end points and each axis extreme the sweep
	/// passes, then widens the box by the stroke.
	/// </summary>
	internal sealed class PieShape2 : Shape
	{
		private double halfWidth;
		private double halfHeight;
		private double startAngle;
		private double sweepAngle;
		private CanvasPoint center;

		public PieShape2(Bounds bounds, double startAngle, double sweepAngle) : this(bounds, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		public PieShape2(Bounds bounds, double startAngle, double sweepAngle, StrokeWidthBase stroke) : this(new CanvasPoint((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0), bounds.Size.Width / 2.0, bounds.Size.Height / 2.0, startAngle, sweepAngle, stroke)
		{
		}

		public PieShape2(CanvasPoint center, double halfWidth, double halfHeight, double startAngle, double sweepAngle) : this(center, halfWidth, halfHeight, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		public PieShape2(CanvasPoint center, double halfWidth, double halfHeight, double startAngle, double sweepAngle, StrokeWidthBase stroke) : base(stroke)
		{
			this.center = center;
			this.halfWidth = halfWidth;
			this.halfHeight = halfHeight;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		public double HalfWidth
		{
			get { return halfWidth; }
			set { halfWidth = value; }
		}

		public double HalfHeight
		{
			get { return halfHeight; }
			set { halfHeight = value; }
		}

		public double StartAngle
		{
			get { return startAngle; }
			set { startAngle = value; }
		}

		public double SweepAngle
		{
			get { return sweepAngle; }
			set { sweepAngle = value; }
		}

		public CanvasPoint Center
		{
			get { return center; }
			set { center = value; }
		}

		public override Bounds Outline
		{
			get
			{
				// Slot pairs hold the extremes in order +X, +Y, -X, -Y; an arc end may overwrite
				// the odd slot of a pair while the even slot keeps the extreme.
				CanvasPoint[] array = new CanvasPoint[8] { new CanvasPoint(center.X + halfWidth, center.Y), new CanvasPoint(center.X + halfWidth, center.Y), new CanvasPoint(center.X, center.Y + halfHeight), new CanvasPoint(center.X, center.Y + halfHeight), new CanvasPoint(center.X - halfWidth, center.Y), new CanvasPoint(center.X - halfWidth, center.Y), new CanvasPoint(center.X, center.Y - halfHeight), new CanvasPoint(center.X, center.Y - halfHeight) };
				double start = startAngle;
				double sweep = sweepAngle;
				// A negative sweep becomes the same wedge with a positive one: start 100, sweep
				// -30 becomes start 70, sweep 30.
				if (sweep < 0.0)
				{
					start += sweep;
					sweep = -sweep;
				}
				// Maps an angle to the odd slot of its quadrant, folding negatives into 0 to 359:
				// start 80 gives slot 1 and end 100 gives slot 3, so the walk 1, 2, 3 takes in the
				// +Y extreme.
				int startIndex = ((int)start % 360 + 360) % 360 / 90 * 2 + 1;
				int endIndex = ((int)(start + sweep) % 360 + 360) % 360 / 90 * 2 + 1;
				// In one quadrant a short wedge steps one slot on, while a wide one steps back to
				// an even slot so the walk wraps past every slot; start 300, sweep 20 gives 7 then
				// 8, folded to 0.
				if (startIndex == endIndex)
				{
					endIndex += sweep < 180.0 ? 1 : -1;
					if (endIndex >= array.Length)
					{
						endIndex = 0;
					}
				}
				ArcPath arc = new ArcPath(center, halfWidth, halfHeight, start, sweep);
				array[startIndex] = arc.StartPoint;
				// A wrapping wedge already spans every extreme, so its end point must not replace one.
				if (sweep < 180.0 || endIndex % 2 == 1)
				{
					array[endIndex] = arc.EndPoint;
				}
				// A pie wedge always includes its center.
				double left = center.X;
				double right = center.X;
				double top = center.Y;
				double bottom = center.Y;
				int index = startIndex;
				int current;
				do
				{
					// current keeps the wrapped index, so the loop can stop on endIndex.
					if (index >= array.Length)
					{
						index %= array.Length;
					}
					if (left > array[index].X)
					{
						left = array[index].X;
					}
					if (right < array[index].X)
					{
						right = array[index].X;
					}
					if (top > array[index].Y)
					{
						top = array[index].Y;
					}
					if (bottom < array[index].Y)
					{
						bottom = array[index].Y;
					}
					current = index;
					index = current + 1;
				}
				while (current != endIndex);
				return StrokeWidthBase.Expand(base.Stroke, Bounds.FromEdges(left, top, right, bottom));
			}
		}

		public override bool IsClosed
		{
			get { return true; }
		}

		public PieShape2(double x, double y, double width, double height, double startAngle, double sweepAngle) : this(x, y, width, height, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		public PieShape2(double x, double y, double width, double height, double startAngle, double sweepAngle, StrokeWidthBase stroke) : base(stroke)
		{
			center = new CanvasPoint(x + width / 2.0, y + height / 2.0);
			halfWidth = width / 2.0;
			halfHeight = height / 2.0;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		public PieShape2 Duplicate()
		{
			// The cast throws InvalidCastException if Clone returns anything but a PieShape2.
			return (PieShape2)((System.ICloneable)this).Clone();
		}
	}
