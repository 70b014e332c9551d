/*
 * Models and paints a horizontal scroll bar over a numeric range: Value is the left edge of the
 * thumb and ThumbEnd its right edge. Draw paints the step buttons, the thumb and the track pages,
 * registering a mouse handler right after each piece. Those handlers call Scroll, or for the thumb
 * compute a new Value from the mouse position. Both paths snap Value to StepSize multiples
 * measured from minimum. Every real change raises ValueChanged. SetRange and ClampValue keep
 * PageSize and Value inside the range.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class ScrollBar
	{
		public ScrollBar()
		{
			this.leftStepHandler = new LeftStepHandler(this);
			this.rightStepHandler = new RightStepHandler(this);
			this.pageLeftHandler = new PageLeftHandler(this);
			this.pageRightHandler = new PageRightHandler(this);
			this.thumbDragHandler = new ThumbDragHandler(this);
		}

		#region fields and their accessors

		private double minimum;

		private double maximum;

		private double value;

		private double pageSize;

		private double stepSize;

		private bool visible;

		private bool enabled;

		private PageLeftHandler pageLeftHandler;

		private PageRightHandler pageRightHandler;

		private LeftStepHandler leftStepHandler;

		private RightStepHandler rightStepHandler;

		private ThumbDragHandler thumbDragHandler;

		private Color trackColor = Color.FromArgb(172, 168, 153);

		private Color buttonColor = Color.FromArgb(236, 233, 216);

		private Color borderColor = Color.Black;

		/// <summary>
		/// Sets the side of the square step buttons and the thumb height; 0 hides the bar through
		/// Visible.
		/// </summary>
		private int buttonSize = 10; // scroll area height

		public double Value // page left
		{
			get
			{
				return this.value;
			}

			set
			{
				// NaN differs from itself, so the second test keeps a NaN-to-NaN assignment from
				// raising the event.
				bool flag = this.value != value && (!double.IsNaN(this.value) || !double.IsNaN(value));
				this.value = value;
				if (flag && this.ValueChanged != null)
				{
					this.ValueChanged(this, new ValueChangedEventArgs(this.Value));
				}
			}
		}

		public double PageSize // page width
		{
			get
			{
				return this.pageSize;
			}

			set
			{
				// Stored as a magnitude, so -5 becomes 5.
				this.pageSize = Math.Abs(value);
			}
		}

		public double ThumbEnd // page right
		{
			get { return this.value + this.pageSize; }
		}

		public double StepSize // step width
		{
			get
			{
				return this.stepSize;
			}

			set
			{
				// Stored as a magnitude; a step of 0 makes the snapping in Scroll and dragging
				// produce NaN.
				this.stepSize = Math.Abs(value);
			}
		}

		public bool Visible // theScrollBar visibility
		{
			get
			{
				// All three conditions must hold: Enabled, the visible flag, and a positive
				// ButtonSize.
				return this.Enabled && this.visible && this.ButtonSize > 0;
			}

			set { this.visible = value; }
		}

		public bool Enabled // scrolling enabled flag
		{
			get { return this.enabled; }
			set { this.enabled = value; }
		}

		public Color TrackColor
		{
			get { return this.trackColor; }
			set { this.trackColor = value; }
		}

		public Color ButtonColor
		{
			get { return this.buttonColor; }
			set { this.buttonColor = value; }
		}

		public Color BorderColor
		{
			get { return this.borderColor; }
			set { this.borderColor = value; }
		}

		public int ButtonSize
		{
			get { return this.buttonSize; }
			set { this.buttonSize = Math.Max(0,value); }
		}

		#endregion

		#region event & event args

		internal class ValueChangedEventArgs : EventArgs
		{
			public double Value
			{
				get
				{
					return this.value;
				}
			}

			#region fields and their accessors

			private double value;

			#endregion

			private ValueChangedEventArgs()
			{
			}

			internal ValueChangedEventArgs(double value)
			{
				this.value = value;
			}
		}

		#endregion

		public event ValueChangedHandler ValueChanged;

		#region gui custom defined nested types

		internal delegate void ValueChangedHandler(object sender, ValueChangedEventArgs e);

		/// <summary>
		/// These values are bit flags tested by Scroll: Step and Left are both 0, so a plain Left
		/// is a one-step move left, and Page | Right (3) is a page right.
		/// </summary>
		internal enum ScrollCmd
		{
			Step = 0,

			Left = 0,

			Right = 1,

			Page = 2
		}

		/// <summary>
		/// DrawButton picks the glyph from this: arrows for Left and Right, a grip for Thumb, and a
		/// horizontal bar for Command.
		/// </summary>
		internal enum ButtonType
		{
			Command = 0,

			Left = 2,

			Right = 3,

			Thumb = 1
		}

		#endregion

		#region mouse handlers

		/// <summary>
		/// Only mouse down must be handled by every subclass; move and up are virtual for the thumb
		/// drag, and the other events are ignored.
		/// </summary>
		private abstract class ScrollMouseHandler : IMouseHandler
		{
			protected ScrollBar scrollBar;

			private ScrollMouseHandler()
			{
			}

			public ScrollMouseHandler(ScrollBar scrollBar)
			{
				this.scrollBar = scrollBar;
			}

			public virtual void OnMouseMove(GraphMouseEventArgs e)
			{
			}

			public void OnMouseEnter(GraphMouseEventArgs e)
			{
			}

			public void OnMouseHover(GraphMouseEventArgs e)
			{
			}

			public void OnMouseLeave(GraphMouseEventArgs e)
			{
			}

			public virtual void OnMouseUp(GraphMouseEventArgs e)
			{
			}

			public void OnMouseWheel(GraphMouseEventArgs e)
			{
			}

			public abstract void OnMouseDown(GraphMouseEventArgs e);
		}

		private class PageLeftHandler : ScrollMouseHandler
		{
			public PageLeftHandler(ScrollBar scrollBar)
				: base(scrollBar)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				this.scrollBar.Scroll(ScrollCmd.Page);
			}
		}

		private class PageRightHandler : ScrollMouseHandler
		{
			public PageRightHandler(ScrollBar scrollBar)
				: base(scrollBar)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				this.scrollBar.Scroll(ScrollCmd.Page | ScrollCmd.Right);
			}
		}

		private class LeftStepHandler : ScrollMouseHandler
		{
			public LeftStepHandler(ScrollBar scrollBar)
				: base(scrollBar)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				this.scrollBar.Scroll(ScrollCmd.Left);
			}
		}

		private class RightStepHandler : ScrollMouseHandler
		{
			public RightStepHandler(ScrollBar scrollBar)
				: base(scrollBar)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				this.scrollBar.Scroll(ScrollCmd.Right);
			}
		}

		private class ThumbDragHandler : ScrollMouseHandler
		{
			public ThumbDragHandler(ScrollBar scrollBar)
				: base(scrollBar)
			{
			}
			#region fields and their accessors

			private bool dragging;

			#endregion

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				// Dragging starts only on a left-button press; a press with any other button ends
				// it.
				this.dragging = e.IsLeftMouseButton;
			}

			public override void OnMouseMove(GraphMouseEventArgs e)
			{
				if (this.dragging)
				{
					// Trace with minimum 0, maximum 100, PageSize 20 and Value 30: X = 50 gives 20
					// * 100 / 20 + 0 - 10 = 90, which the next line clamps to 80.
					double num = ((e.UserPoint.X - this.scrollBar.Value) * (this.scrollBar.maximum - this.scrollBar.minimum)) / this.scrollBar.PageSize
						+ this.scrollBar.minimum - this.scrollBar.PageSize / 2.0;
					// The thumb is kept between minimum and maximum less one page.
					num = Math.Max(this.scrollBar.minimum, Math.Min(num, this.scrollBar.maximum - this.scrollBar.PageSize));
					// IEEERemainder rounds to the nearest step, so with step 5, 82 becomes 80 and
					// 83 gives -2 and becomes 85.
					double num2 = Math.IEEERemainder(num - this.scrollBar.minimum, this.scrollBar.StepSize);
					if (num2 > this.scrollBar.StepSize / 2.0)
					{
						num += this.scrollBar.StepSize;
					}
					num -= num2;
					if (this.scrollBar.Value != num)
					{
						this.scrollBar.Value = num;
					}
				}
			}

			public override void OnMouseUp(GraphMouseEventArgs e)
			{
				this.dragging = false;
			}
		}

		#endregion

		public void Draw(ChartRendererBase renderer, RectangleF bounds, IPointTransformer transformer) // Scroll bar
		{
			// Nothing is drawn or registered for empty bounds or a bar that is not Visible.
			if (bounds.Width <= 0 || bounds.Height <= 0 || !this.Visible)
			{
				return;
			}

			Line line = new Line(this.borderColor, 1);

			Backdrop trackBackdrop = new Backdrop(this.trackColor);

			// Buttons appear only when the width is more than three button sizes; at width 100 and
			// size 10 they take 0-10 and 90-100, leaving a track of 80 from 10.
			if (bounds.Width > this.ButtonSize * 3)
			{
				RectangleF rect = bounds;
				rect.Width = rect.Height = this.ButtonSize;

				// Each clickable piece is drawn between OnFlush and OnRegisterMouseHandler, so
				// each handler follows its own drawing.
				renderer.OnFlush();
				this.DrawButton(renderer, rect, ScrollBar.ButtonType.Left);
				renderer.OnRegisterMouseHandler(this.leftStepHandler);

				rect.X = bounds.Right - rect.Width;

				renderer.OnFlush();
				this.DrawButton(renderer, rect, ScrollBar.ButtonType.Right);
				renderer.OnRegisterMouseHandler(this.rightStepHandler);

				// skip scroll buttons
				bounds.Width -= this.ButtonSize*2;
				bounds.X += this.ButtonSize;
			}

			// An empty range draws no thumb or track pages.
			double num = Math.Max(0d, Math.Abs(this.minimum - this.maximum));
			if(num > 0)
			{
				RectangleF rect = bounds;
				// Trace with track 80, range 100, PageSize 20 and Value 30: the thumb is 16 wide
				// and starts 24 past the track start.
				rect.Width = bounds.Width * (float)(this.PageSize / num);
				rect.X += bounds.Width * (float)((this.Value - this.minimum) / num);
				rect.Height = this.ButtonSize;

				renderer.OnFlush();
				this.DrawButton(renderer, rect, ScrollBar.ButtonType.Thumb);

				// The thumb handler is registered with the transformer, which it needs for the
				// UserPoint it reads while dragging.
				DrawParams args = new DrawParams(-1, transformer);
				renderer.OnRegisterMouseHandler(this.thumbDragHandler, args);

				// Track pages are drawn and made clickable only where they have a width, on either
				// side of the thumb.
				if (rect.X > bounds.X)
				{
					RectangleShape leftPage = new RectangleShape(line, trackBackdrop, bounds.X, bounds.Y, rect.X - bounds.X, bounds.Height);

					renderer.OnFlush();
					renderer.DrawItem(leftPage);
					renderer.OnRegisterMouseHandler(this.pageLeftHandler);
				}

				if (rect.Right < bounds.Right)
				{
					RectangleShape rightPage = new RectangleShape(line, trackBackdrop, rect.Right, bounds.Y, bounds.Right - rect.Right, bounds.Height);

					renderer.OnFlush();
					renderer.DrawItem(rightPage);
					renderer.OnRegisterMouseHandler(this.pageRightHandler);
				}
			}
		}

		// internals
		private void DrawButton(ChartRendererBase renderer, RectangleF bounds, ButtonType type)
		{
			Line line = new Line(this.borderColor, 1);

			RectangleShape button = new RectangleShape(line, new Backdrop(this.buttonColor), bounds.X, bounds.Y, bounds.Width, bounds.Height);

			renderer.DrawItem(button);

			// Glyphs are drawn only when buttons are larger than 6.
			if (this.buttonSize > 6)
			{
				// left and right triangle
				if (type == ButtonType.Left)
				{
					// num is the half-width of the arrow; a 20-wide button gives floor(floor(16 /
					// 2) / 2) = 4, so the arrow is 8 wide and 16 tall.
					float num = (float)Math.Floor(Math.Floor((bounds.Width - 4f)/2)/2);
					Polyline triangle = new Polyline(new PointF[]
						{
							new PointF(bounds.X+bounds.Width/2f+num, bounds.Y+bounds.Height/2f-2f*num),
							new PointF(bounds.X+bounds.Width/2f-num, bounds.Y+bounds.Height/2f),
							new PointF(bounds.X+bounds.Width/2f+num, bounds.Y+bounds.Height/2f+2f*num)
						});
					triangle.Line = line;
					renderer.DrawItem(triangle);
				}
				else if(type ==ButtonType.Right)
				{
					var num = (float)Math.Floor(Math.Floor((bounds.Width - 4f) / 2) / 2);
					Polyline triangle = new Polyline(line, new PointF[]
					{
						new PointF(bounds.X + bounds.Width / 2f - num, bounds.Y + bounds.Height / 2f - 2f * num),
						new PointF(bounds.X + bounds.Width / 2f + num, bounds.Y + bounds.Height / 2f),
						new PointF(bounds.X + bounds.Width / 2f - num, bounds.Y + bounds.Height / 2f + 2f * num)
					});
					renderer.DrawItem(triangle);
				}
				else if(type == ButtonType.Thumb)
				{
					Polyline grip = new Polyline(line, PointF.Empty, PointF.Empty);
					for (int n = 0; n < 3; ++n)
					{
						grip.Points = new PointF[] {
						new PointF(bounds.X + bounds.Width/2f + 3*(n - 1), bounds.Y + 3f),
						new PointF(bounds.X + bounds.Width/2f + 3*(n - 1), bounds.Bottom - 3f) };
						renderer.DrawItem(grip);
					}
				}
				else
				{
					Polyline bar = new Polyline(line,
						new PointF(bounds.X + 3f, bounds.Y + bounds.Height / 2f),
						new PointF(bounds.Right - 3f, bounds.Y + bounds.Height / 2f));
					renderer.DrawItem(bar);
				}
			}
		}

		/// <summary>
		/// The order of the arguments does not matter; the smaller becomes minimum.
		/// </summary>
		public void SetRange(double first, double second)
		{
			this.minimum = Math.Min(first, second);
			this.maximum = Math.Max(first, second);
		}

		/// <summary>
		/// When enabled, PageSize is capped at the range and Value is clamped to [minimum, maximum
		/// - PageSize]. Trace with range 0-100, page 150 and value 120: page becomes 100, then
		/// value becomes 0. When disabled, the page covers the whole range and Value is minimum.
		/// </summary>
		public void ClampValue()
		{
			double num = Math.Max(0.0, Math.Abs(this.minimum - this.maximum));
			if (this.Enabled)
			{
				this.PageSize = Math.Min(num, this.PageSize);
				this.Value = Math.Max(this.Value, this.minimum);
				this.Value = Math.Min(this.Value, this.maximum - this.PageSize);
			}
			else
			{
				this.PageSize = num;
				this.Value = this.minimum;
			}
		}

		/// <summary>
		/// A disabled bar ignores commands. Value can be assigned twice, once to move and once to
		/// snap, so one call can raise ValueChanged twice.
		/// </summary>
		public void Scroll(ScrollCmd command)
		{
			if (!this.Enabled)
			{
				return;
			}
			// The Page bit chooses a page-sized move; otherwise the move is one step.
			double num = ((command & ScrollCmd.Page) != 0) ? this.PageSize : this.StepSize;
			if ((command & ScrollCmd.Right) != 0)
			{
				this.Value = Math.Min(this.Value + num, this.maximum - this.PageSize);
			}
			else
			{
				this.Value = Math.Max(this.Value - num, this.minimum);
			}
			// The snap is measured from minimum; with StepSize 0 the remainder is NaN, so Value
			// becomes NaN.
			double num2 = Math.IEEERemainder(this.Value - this.minimum, this.StepSize);
			if (num2 > this.StepSize / 2.0)
			{
				this.Value += this.StepSize;
			}
			this.Value -= num2;
		}
	}
}
