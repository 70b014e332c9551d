	/// <summary>
	/// Holds an elliptical arc as a center, two half-axes, a start angle and a sweep, plus an
	/// optional stroke handed to the Shape base. Every constructor ends up storing those five
	/// values. Outline rebuilds an ArcPath from the current fields on each read and widens its
	/// bounds by the stroke, so setter changes show at once.
	/// </summary>
	internal sealed class ArcShape2 : Shape
	{
		private double halfWidth;
		private double halfHeight;
		private double startAngle;
		private double sweepAngle;
		private CanvasPoint center;

		public ArcShape2(Bounds bounds, double startAngle, double sweepAngle) : this(bounds, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		/// <summary>
		/// Center is the midpoint of the edges and the half-axes are half the size: Left 10, Right
		/// 50, Top 0, Bottom 20 with a 40 by 20 size gives center (30, 10) and half-axes 20 and 10.
		/// </summary>
		public ArcShape2(Bounds bounds, double startAngle, double sweepAngle, StrokeWidthBase stroke) : this(new CanvasPoint((bounds.Left + bounds.Right) / 2.0, (bounds.Top + bounds.Bottom) / 2.0), bounds.Size.Width / 2.0, bounds.Size.Height / 2.0, startAngle, sweepAngle, stroke)
		{
		}

		public ArcShape2(CanvasPoint center, double halfWidth, double halfHeight, double startAngle, double sweepAngle) : this(center, halfWidth, halfHeight, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		public ArcShape2(CanvasPoint center, double halfWidth, double halfHeight, double startAngle, double sweepAngle, StrokeWidthBase stroke) : base(stroke)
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
				ArcPath arc = new ArcPath(center, halfWidth, halfHeight, startAngle, sweepAngle);
				return StrokeWidthBase.Expand(base.Stroke, arc.Outline);
			}
		}

		public override bool IsClosed
		{
			get { return true; }
		}

		public ArcShape2(double x, double y, double width, double height, double startAngle, double sweepAngle) : this(x, y, width, height, startAngle, sweepAngle, (StrokeWidthBase)null)
		{
		}

		/// <summary>
		/// (x, y) plus half the size gives the center: x 10, y 0, width 40, height 20 give center
		/// (30, 10).
		/// </summary>
		public ArcShape2(double x, double y, double width, double height, double startAngle, double sweepAngle, StrokeWidthBase stroke) : base(stroke)
		{
			center = new CanvasPoint(x + width / 2.0, y + height / 2.0);
			halfWidth = width / 2.0;
			halfHeight = height / 2.0;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		public ArcShape2 Duplicate()
		{
			// The cast throws InvalidCastException if Clone returns anything but an ArcShape2.
			return (ArcShape2)((System.ICloneable)this).Clone();
		}
	}
