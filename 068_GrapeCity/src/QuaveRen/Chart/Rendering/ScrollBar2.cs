/*
 * Models and draws a horizontal scroll bar over a numeric range: minimum and maximum bound a
 * position (Value) and a thumb of ThumbLength, and Increment is the step size. Draw lays out two
 * arrow buttons, the thumb and the page areas on either side, and binds each to one of five mouse
 * handlers built in the constructor. Those handlers call Scroll or set Value, and each change of
 * Value raises PositionChanged. ClampPosition keeps Value and the thumb inside the range given to
 * SetRange.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	using GrapeCity.QuaveRen.Chart.Graphics;
	using System;
	using System.Drawing;

	internal class ScrollBar2
	{
		/// <summary>
		/// Scroll reads bit 2 as page versus step and bit 1 as forward versus back; Back is an
		/// alias for StepBack.
		/// </summary>
		internal enum ScrollCmd
		{
			StepBack = 0,
			StepForward = 1,
			Back = StepBack,
			PageBack = 2,
		}

		/// <summary>
		/// Shared base of the five handlers: it keeps the owning bar, and only OnMouseMove and
		/// OnMouseUp may be overridden beside the required OnMouseDown.
		/// </summary>
		abstract class ScrollHandlerBase : IMouseHandler
		{
			protected ScrollBar2 scrollBar;
			public abstract void OnMouseDown(GraphMouseEventArgs e);
			private ScrollHandlerBase() { }
			public ScrollHandlerBase(ScrollBar2 owner)
			{
				scrollBar = owner;
			}
			public virtual void OnMouseMove(GraphMouseEventArgs e) { }
			public void OnMouseEnter(GraphMouseEventArgs e) { }
			public void OnMouseHover(GraphMouseEventArgs e) { }
			public void OnMouseLeave(GraphMouseEventArgs e) { }
			public virtual void OnMouseUp(GraphMouseEventArgs e) { }
			public void OnMouseWheel(GraphMouseEventArgs e) { }
		}

		private class PageBackHandler : ScrollHandlerBase
		{
			public PageBackHandler(ScrollBar2 owner) : base(owner) { }
			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				scrollBar.Scroll(ScrollCmd.PageBack);
			}
		}

		private class PageForwardHandler : ScrollHandlerBase
		{
			public PageForwardHandler(ScrollBar2 owner) : base(owner) { }
			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				// PageBack | StepForward is 3, which Scroll reads as a page step forward.
				scrollBar.Scroll(ScrollCmd.PageBack | ScrollCmd.StepForward);
			}
		}

		private class StepBackHandler : ScrollHandlerBase
		{
			public StepBackHandler(ScrollBar2 owner) : base(owner) { }
			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				scrollBar.Scroll(ScrollCmd.StepBack);
			}
		}

		private class StepForwardHandler : ScrollHandlerBase
		{
			public StepForwardHandler(ScrollBar2 owner) : base(owner) { }
			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				scrollBar.Scroll(ScrollCmd.StepForward);
			}
		}

		private class ThumbHandler : ScrollHandlerBase
		{
			/// <summary>
			/// True only after a left-button press and until release, so moves after other clicks
			/// are ignored.
			/// </summary>
			private bool isDragging;
			public ThumbHandler(ScrollBar2 owner) : base(owner) { }
			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				isDragging = e.IsLeftMouseButton;
			}
			public override void OnMouseMove(GraphMouseEventArgs e)
			{
				// The loop runs at most once and acts as a block that break can leave.
				while (isDragging)
				{
					PointF point = e.UserPoint;
					// Scales the pointer's distance from Value by range / ThumbLength, adds
					// minimum and subtracts half the thumb length.
					double offset = (point.X - scrollBar.Value) * (scrollBar.maximum - scrollBar.minimum) / scrollBar.ThumbLength + scrollBar.minimum - scrollBar.ThumbLength / 2;
					// Clamped so the thumb stays between minimum and maximum.
					double position = Math.Max(scrollBar.minimum, Math.Min(offset, scrollBar.maximum - scrollBar.ThumbLength));
					// IEEERemainder rounds to the nearest multiple, so subtracting it snaps to the
					// Increment grid from minimum: with minimum 0 and Increment 5, 13 gives -2 and
					// becomes 15, while 12 gives 2 and becomes 10.
					double remainder = Math.IEEERemainder(position - scrollBar.minimum, scrollBar.Increment);
					if (remainder > scrollBar.Increment / 2)
						position += scrollBar.Increment;
					position -= remainder;
					if (scrollBar.Value != position) scrollBar.Value = position;
					break;
				}
			}
			public override void OnMouseUp(GraphMouseEventArgs e)
			{
				isDragging = false;
			}
		}

		internal enum ButtonType
		{
			None = 0,
			Grip = 1,
			ArrowLeft = 2,
			ArrowRight = 3,
		}

		private double minimum;
		private double maximum;
		private double position;
		private double thumbLength;
		private double increment;
		/// <summary>
		/// The bar draws and scrolls only when visible; enabled also gates drawing through
		/// IsEnabled.
		/// </summary>
		private bool enabled = false;
		private bool visible = false;
		private Color borderColor = Color.FromArgb(172, 168, 153);
		private Color backColor = Color.FromArgb(236, 233, 216);
		private Color arrowColor = Color.Black;
		/// <summary>
		/// Side of each square button and the thumb's height; at 6 or less DrawButton draws no
		/// glyphs.
		/// </summary>
		private int buttonSize = 10;
		/// <summary>
		/// Created once per bar and bound to the drawn regions on every Draw.
		/// </summary>
		private ScrollHandlerBase pageBackHandler;
		private ScrollHandlerBase pageForwardHandler;
		private ScrollHandlerBase stepBackHandler;
		private ScrollHandlerBase stepForwardHandler;
		private ScrollHandlerBase thumbHandler;

		public ScrollBar2()
		{
			stepBackHandler = new StepBackHandler(this);
			stepForwardHandler = new StepForwardHandler(this);
			pageBackHandler = new PageBackHandler(this);
			pageForwardHandler = new PageForwardHandler(this);
			thumbHandler = new ThumbHandler(this);
		}

		public double Value
		{
			get
			{
				return position;
			}
			set
			{
				double old = position;
				position = value;
				// NaN never equals itself, so this extra test keeps a NaN-to-NaN assignment from
				// raising PositionChanged.
				if (old != value && !(double.IsNaN(old) && double.IsNaN(value)) && PositionChanged != null)
					PositionChanged(this, new PositionChangedEventArgs(this.Value));
			}
		}
		public double ThumbLength
		{
			get
			{
				return thumbLength;
			}
			set
			{
				// Negative lengths are stored as their magnitude.
				thumbLength = Math.Abs(value);
			}
		}
		public double ThumbEnd
		{
			get
			{
				return position + thumbLength;
			}
		}

		public double Increment
		{
			get
			{
				return increment;
			}
			set
			{
				// Negative steps are stored as their magnitude; with zero, IEEERemainder returns
				// NaN, so the snapping in Scroll and the thumb drag yields NaN.
				increment = Math.Abs(value);
			}
		}

		public bool IsEnabled
		{
			get
			{
				// True only when visible, enabled and ButtonSize is positive; the loop runs at
				// most once.
				while (Visible)
				{
					if (enabled)
						return ButtonSize > 0;
					break;
				}
				return false;
			}
			set
			{
				enabled = value;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		public Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				backColor = value;
			}
		}

		public Color ArrowColor
		{
			get
			{
				return arrowColor;
			}
			set
			{
				arrowColor = value;
			}
		}

		public int ButtonSize
		{
			get
			{
				return buttonSize;
			}
			set
			{
				buttonSize = Math.Max(0, value);
			}
		}
		internal class PositionChangedEventArgs : EventArgs
		{
			private double position;
			private PositionChangedEventArgs() { }
			internal PositionChangedEventArgs(double value)
			{
				position = value;
			}
			public double Position
			{
				get
				{
					return position;
				}
			}
		}
		internal delegate void PositionChangedHandler(object p0, PositionChangedEventArgs p1);

		public event PositionChangedHandler PositionChanged;

		public void Draw(ChartRendererBase renderer, RectangleF bounds, IPointTransformer transformer)
		{
			// Nothing is drawn for an empty rectangle or a disabled bar.
			if (bounds.Width > 0 && bounds.Height > 0 && IsEnabled)
			{
				var line = new Line(arrowColor, 1);
				var backdrop = new Backdrop(borderColor);
				// Arrow buttons appear only when the width exceeds three buttons; then the track
				// shrinks by two buttons, so width 100 and ButtonSize 10 leave an 80-wide track
				// starting 10 in.
				if (bounds.Width > ButtonSize * 3)
				{
					var button = bounds;
					button.Width = button.Height = ButtonSize;
					// Each region follows the same order: ResetViewport, add its items, then
					// DrawWithHandler with that region's handler.
					renderer.ResetViewport();
					DrawButton(renderer, button, ButtonType.ArrowLeft);
					renderer.DrawWithHandler(stepBackHandler);
					button.X = bounds.Right - button.Width;
					renderer.ResetViewport();
					DrawButton(renderer, button, ButtonType.ArrowRight);
					renderer.DrawWithHandler(stepForwardHandler);
					bounds.Width -= ButtonSize * 2;
					bounds.X += ButtonSize;
				}
				// With an empty range there is no thumb or page area to draw.
				var range = Math.Max(0, Math.Abs(minimum - maximum));
				if (range > 0)
				{
					var thumb = bounds;
					// Thumb width and offset are the track width scaled by ThumbLength / range and
					// (Value - minimum) / range: track 80, range 40, ThumbLength 10 and Value 20
					// from minimum 0 give a 20-wide thumb 40 in.
					thumb.Width = bounds.Width * (float)(ThumbLength / range);
					thumb.X += bounds.Width * (float)((Value - minimum) / range);
					thumb.Height = ButtonSize;

					renderer.ResetViewport();
					DrawButton(renderer, thumb, ButtonType.Grip);
					// Only the thumb is drawn with DrawParams carrying the caller's transformer.
					var drawParams = new DrawParams(-1, transformer);
					renderer.DrawWithHandler(thumbHandler, drawParams);
					// The track left of the thumb pages back and the track right of it pages
					// forward; each is drawn only if non-empty.
					if (thumb.X > bounds.X)
					{
						var area = new RectanglePolygon(line, backdrop, bounds.X, bounds.Y, thumb.X - bounds.X, bounds.Height);
						renderer.ResetViewport();
						renderer.AddItem(area);
						renderer.DrawWithHandler(pageBackHandler);
					}
					if (thumb.Right < bounds.Right)
					{
						var area = new RectanglePolygon(line, backdrop, thumb.Right, bounds.Y, bounds.Right - thumb.Right, bounds.Height);
						renderer.ResetViewport();
						renderer.AddItem(area);
						renderer.DrawWithHandler(pageForwardHandler);
					}
				}
			}
		}

		private void DrawButton(ChartRendererBase renderer, RectangleF bounds, ButtonType type)
		{
			var line = new Line(arrowColor, 1);
			var background = new RectanglePolygon(line, new Backdrop(backColor), bounds.X, bounds.Y, bounds.Width, bounds.Height);
			var dash = new FilledPolyline(line, new PointF(bounds.X + 3, bounds.Y + bounds.Height / 2), new PointF(bounds.Right - 3, bounds.Y + bounds.Height / 2));
			renderer.AddItem(background);
			// This tests the bar's buttonSize field, not the width of bounds, so it also governs
			// the thumb's grip.
			if (buttonSize > 6)
			{
				switch (type)
				{
					case ButtonType.None:
						renderer.AddItem(dash);
						break;
					case ButtonType.Grip:
						// One polyline gets new points and is added on each of three passes,
						// giving vertical strokes 3 units left of, at and right of the center,
						// inset 3 from top and bottom.
						var grip = new FilledPolyline(line, default(PointF), default(PointF));
						for (int i = 0; i < 3; i++)
						{
							grip.Points = new PointF[]
							{
								new PointF(bounds.X + bounds.Width / 2 + 3 * (i - 1), bounds.Y + 3),
								new PointF(bounds.X + bounds.Width / 2 + 3 * (i - 1), bounds.Bottom - 3)
							};
							renderer.AddItem(grip);
						}
						break;
					case ButtonType.ArrowLeft:
						{
							// k is a quarter of the width less 4, floored twice: width 10 gives
							// floor(floor(6 / 2) / 2) = 1, so the arrow is 2 wide and 4 tall with
							// its tip at center - k.
							var k = (float)Math.Floor(Math.Floor((bounds.Width - 4) / 2.0) / 2.0);
							var arrow = new FilledPolyline(new PointF[]
							{
								new PointF(bounds.X + bounds.Width / 2 + k, bounds.Y + bounds.Height / 2 - 2 * k),
								new PointF(bounds.X + bounds.Width / 2 - k, bounds.Y + bounds.Height / 2),
								new PointF(bounds.X + bounds.Width / 2 + k, bounds.Y + bounds.Height / 2 + 2 * k)
							});
							arrow.Edge = line;
							renderer.AddItem(arrow);
						}
						break;
					case ButtonType.ArrowRight:
						{
							// Mirror of the left arrow, with the tip at center + k.
							var k = (float)Math.Floor(Math.Floor((bounds.Width - 4) / 2.0) / 2.0);
							var arrow = new FilledPolyline(line, new PointF[]
							{
								new PointF(bounds.X + bounds.Width / 2 - k, bounds.Y + bounds.Height / 2 - 2 * k),
								new PointF(bounds.X + bounds.Width / 2 + k, bounds.Y + bounds.Height / 2),
								new PointF(bounds.X + bounds.Width / 2 - k, bounds.Y + bounds.Height / 2 + 2 * k)
							});
							renderer.AddItem(arrow);
						}
						break;
				}
			}
		}

		public void SetRange(double first, double second)
		{
			// Arguments may come in either order.
			minimum = Math.Min(first, second);
			maximum = Math.Max(first, second);
		}

		public void ClampPosition()
		{
			// When visible, the thumb is cut to the range and Value is held within minimum and
			// maximum - ThumbLength; when hidden, the thumb spans the whole range and Value
			// returns to minimum.
			double range = Math.Max(0, Math.Abs(minimum - maximum));
			double r = range;
			if (Visible)
			{
				ThumbLength = Math.Min(r, ThumbLength);
				Value = Math.Max(Value, minimum);
				Value = Math.Min(Value, maximum - ThumbLength);
			}
			else
			{
				ThumbLength = r;
				Value = minimum;
			}
		}

		public void Scroll(ScrollCmd command)
		{
			// Hidden bars ignore scroll commands.
			if (!Visible)
				return;
			double x;
			// Bit 2 picks a page (ThumbLength) or a step (Increment); bit 1 then picks back or
			// forward, clamped to minimum or maximum - ThumbLength.
			switch ((int)command & 2)
			{
				case 0:
					x = Increment;
					break;
				default:
					x = ThumbLength;
					break;
			}
			switch ((int)command & 1)
			{
				case 0:
					Value = Math.Max(Value - x, minimum);
					break;
				default:
					Value = Math.Min(Value + x, maximum - ThumbLength);
					break;
			}
			// Snaps to the nearest multiple of Increment from minimum, as the thumb drag does;
			// these Value assignments can each raise PositionChanged, so one command may raise it
			// more than once.
			double r = Math.IEEERemainder(Value - minimum, Increment);
			if (r > Increment / 2)
				Value += Increment;
			Value -= r;
		}
	}
}
