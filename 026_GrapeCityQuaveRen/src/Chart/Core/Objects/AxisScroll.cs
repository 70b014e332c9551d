/*
 * A horizontal scrollbar drawn on a chart axis that holds a visible window (ScrollPos, ScrollLen)
 * inside a range set by SetRange. Draw lays out two arrow buttons, a thumb and the page areas on
 * either side of it. Each part is registered with its own handler, so a mouse press calls Scroll
 * or drives a thumb drag. Each of these paths clamps the window into the range, snaps it to the
 * ScrollStepSize grid and assigns ScrollPos, whose setter raises PositionChanged. Validate re-fits
 * the window after the range changes, and it resets the window to the whole range when scrolling
 * is disabled.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using System.Windows.Forms;
using ShapeBackdrop = GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using Rectangle = GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	internal class AxisScroll
	{
		internal class PostionChangedEventArgs : EventArgs
		{
			private double newPosition;
			#region Properties

			public double NewPosition
			{
				get { return newPosition; }
			}

			#endregion

			private PostionChangedEventArgs()
			{}

			internal PostionChangedEventArgs(double newPosition)
			{
				this.newPosition = newPosition;
			}
		}

		internal enum ButtonType
		{
			Command,
			Thumb,
			Left,
			Right
		}

		/// <summary>
		/// Used as bit flags: Right (1) and Page (2) can be combined. Left and Step are 0, so a
		/// command without the Right bit moves left, and one without the Page bit moves by a single
		/// step.
		/// </summary>
		internal enum ScrollCmd
		{
			Step = 0,
			Left = 0,
			Right = 1,
			Page = 2
		}

		/// <summary>
		/// Base for the scrollbar's mouse handlers. Every mouse member is a no-op except
		/// OnMouseDown, which each part overrides to run its scroll command.
		/// </summary>
		private abstract class ScrollHandler : IMouseHandler
		{
			protected AxisScroll parent;
			public abstract void OnMouseDown(GraphMouseEventArgs e);
			private ScrollHandler()
			{}

			public ScrollHandler(AxisScroll parent)
			{
				this.parent = parent;
			}

			public virtual void OnMouseMove(GraphMouseEventArgs e)
			{}

			public void OnMouseEnter(GraphMouseEventArgs e)
			{}

			public void OnMouseHover(GraphMouseEventArgs e)
			{}

			public void OnMouseLeave(GraphMouseEventArgs e)
			{}

			public virtual void OnMouseUp(GraphMouseEventArgs e)
			{}

			public void OnMouseWheel(GraphMouseEventArgs e)
			{}
		}

		private class PageLeftScrollHandler : ScrollHandler
		{
			public PageLeftScrollHandler(AxisScroll parent) : base(parent)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				parent.Scroll(ScrollCmd.Page);
			}
		}

		private class PageRightScrollHandler : ScrollHandler
		{
			public PageRightScrollHandler(AxisScroll parent) : base(parent)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				// Combining the flags gives 3, which Scroll reads as a one-page move to the right.
				parent.Scroll(ScrollCmd.Right | ScrollCmd.Page);
			}
		}

		private class LeftScrollHandler : ScrollHandler
		{
			public LeftScrollHandler(AxisScroll parent) : base(parent)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				parent.Scroll(ScrollCmd.Left);
			}
		}

		private class RightScrollHandler : ScrollHandler
		{
			public RightScrollHandler(AxisScroll parent) : base(parent)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				parent.Scroll(ScrollCmd.Right);
			}
		}

		private class DragScrollHandler : ScrollHandler
		{
			/// <summary>
			/// Set only by a left-button press on the thumb and cleared on mouse up, so moves with
			/// any other button are ignored.
			/// </summary>
			bool inDragMode;
			public DragScrollHandler(AxisScroll parent) : base(parent)
			{
			}

			public override void OnMouseDown(GraphMouseEventArgs e)
			{
				if(e.Button == MouseButtons.Left)
				{
					inDragMode = true;
				}
				else
				{
					inDragMode = false;
				}
			}

			public override void OnMouseMove(GraphMouseEventArgs e)
			{
				if(inDragMode)
				{
					// Maps the pointer's X to a window start in range units, offset back by half
					// the window length so the pointer sits near the thumb's middle.
					double pos = (e.UserX - parent.ScrollPos)*(parent.rangeMax - parent.rangeMin)/parent.ScrollLen + parent.rangeMin - parent.ScrollLen/2;
					// Clamped to the lower bound, then to rangeMax - ScrollLen so the window ends
					// inside the range.
					pos = Math.Max(parent.rangeMin, pos);
					pos = Math.Min(pos, parent.rangeMax - parent.ScrollLen);

					// Snaps the position to a multiple of ScrollStepSize counted from rangeMin.
					// For example, with rangeMin 0 and step 1, a position of 2.3 leaves 0.3 and
					// becomes 2.0, and 2.7 leaves -0.3 and becomes 3.0.
					double step = Math.IEEERemainder(pos - parent.rangeMin, parent.ScrollStepSize);
					if (step > parent.ScrollStepSize / 2)
					{
						pos += parent.ScrollStepSize;
					}
					pos -= step;

					// Assigns only on a real change, so a plain mouse move that lands on the same
					// snapped position raises no PositionChanged.
					if(parent.ScrollPos != pos)
					{
						parent.ScrollPos = pos;
					}
				}
			}

			public override void OnMouseUp(GraphMouseEventArgs e)
			{
				inDragMode = false;
			}
		}
		double rangeMin;
		double rangeMax;
		double scrollPos;
		double scrollLen;
		double scrollStepSize;
		bool visible;
		bool enabled;
		PageLeftScrollHandler pageLeftScrollHandler;
		PageRightScrollHandler pageRightScrollHandler;
		LeftScrollHandler leftScrollHandler;
		RightScrollHandler rightScrollHandler;
		DragScrollHandler dragScrollHandler;

		/// <summary>
		/// Default colors follow the system control palette.
		/// </summary>
		Color backColor = Color.FromKnownColor(KnownColor.ControlDark);
		Color buttonColor = Color.FromKnownColor(KnownColor.Control);
		Color outlineColor = Color.FromKnownColor(KnownColor.WindowFrame);

		/// <summary>
		/// Thickness of the bar, which is also the side of each square arrow button and the thumb
		/// height. The setter keeps it at zero or more.
		/// </summary>
		int width = 10;
		#region Properties
		/// <summary>
		/// Sets start of visible portion of the scrollbar
		/// </summary>
		public double ScrollPos
		{
			get { return scrollPos; }
			set
			{
				// NaN never equals NaN, so without the NaN test, writing NaN over a NaN position
				// would count as a change and raise the event.
				bool posChanged = scrollPos != value && (!double.IsNaN(scrollPos) || !double.IsNaN(value));
				scrollPos = value;
				if(posChanged && PositionChanged != null)
				{
					PositionChanged(this, new PostionChangedEventArgs(ScrollPos));
				}
			}
		}
		/// <summary>
		/// The length of the visible portion of the scrollbar
		/// </summary>
		public double ScrollLen
		{
			get { return scrollLen; }
			// Stored as an absolute value, so a negative length is taken as its magnitude.
			set { scrollLen = Math.Abs(value); }
		}
		/// <summary>
		/// The end point of the visible portion of the scrollbar
		/// </summary>
		public double ScrollEnd
		{
			get { return scrollPos + scrollLen; }
		}
		/// <summary>
		/// Step size (for up/down and left/right buttons
		/// </summary>
		public double ScrollStepSize
		{
			get { return scrollStepSize; }
			set { scrollStepSize = Math.Abs(value); }
		}
		/// <summary>
		/// Determines if the scrollbar will be visible
		/// </summary>
		public bool Visible
		{
			// Reports false whenever scrolling is disabled or the width is zero, whatever the
			// visible flag holds.
			get { return Enabled && visible && Width > 0; }
			set { visible = value; }
		}
		/// <summary>
		/// Determines if user can scroll (by buttons or with mouse) a portion of chart outside upper and lower bounds of the scrollbar
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set { enabled = value; }
		}
		/// <summary>
		/// Background color of scrollbar (inbetween up/down or left/right buttons).
		/// </summary>
		public Color BackColor
		{
			get { return backColor; }
			set { backColor = value; }
		}
		/// <summary>
		/// Color of the scrollbar buttons
		/// </summary>
		public Color ButtonColor
		{
			get { return buttonColor; }
			set { buttonColor = value; }
		}
		/// <summary>
		/// Color of the outline
		/// </summary>
		public Color OutlineColor
		{
			get { return outlineColor; }
			set { outlineColor = value; }
		}
		/// <summary>
		/// Scrollbar's width
		/// </summary>
		public int Width
		{
			get { return width; }
			set { width = Math.Max(0, value); }
		}
		#endregion

		/// <summary>
		/// One handler is created for each part of the bar and reused on every Draw.
		/// </summary>
		public AxisScroll()
		{
			leftScrollHandler = new LeftScrollHandler(this);
			rightScrollHandler = new RightScrollHandler(this);
			pageLeftScrollHandler = new PageLeftScrollHandler(this);
			pageRightScrollHandler = new PageRightScrollHandler(this);
			dragScrollHandler = new DragScrollHandler(this);
		}

		public void Draw(Device device, RectangleF rect, IDrawCoordReverser coordReverser)
		{
			// Nothing is drawn or registered for an empty rectangle or a hidden bar, so no part of
			// it can take mouse input.
			if(!(rect.Width > 0 && rect.Height > 0 && Visible))
			{
				return;
			}
			Line outline = new Line(outlineColor, 1);
			ShapeBackdrop buttonBackdrop = new ShapeBackdrop(backColor);
			// Arrow buttons are drawn only when the rectangle is wider than three button widths.
			// The track then shrinks by one button on each side, so the thumb and page areas lie
			// between the buttons.
			if(rect.Width > Width*3)
			{
				RectangleF buttonRect = rect;
				buttonRect.Width = buttonRect.Height = Width;
				// Each RegisteredDrawStart and RegisteredDrawEnd pair wraps the drawing of one
				// part and passes the handler meant for that part.
				device.RegisteredDrawStart();
				drawButton(device, buttonRect, ButtonType.Left);
				device.RegisteredDrawEnd(leftScrollHandler);
				buttonRect.X = rect.Right - buttonRect.Width;
				device.RegisteredDrawStart();
				drawButton(device, buttonRect, ButtonType.Right);
				device.RegisteredDrawEnd(rightScrollHandler);
				rect.Width -= Width*2;
				rect.X += Width;
			}
			double scrollableRange = Math.Max(0, Math.Abs(rangeMin - rangeMax));
			if(scrollableRange > 0)
			{
				RectangleF thumbRect = rect;
				// Thumb size and offset are proportional to the range. For example, with a
				// 100-unit track, range 0 to 200, ScrollLen 50 and ScrollPos 100, the thumb is 25
				// units wide and starts 50 units into the track.
				thumbRect.Width = rect.Width*(float)(ScrollLen/scrollableRange);
				thumbRect.X += rect.Width*(float)((ScrollPos - rangeMin)/scrollableRange);
				thumbRect.Height = Width;
				device.RegisteredDrawStart();
				drawButton(device, thumbRect, ButtonType.Thumb);
				// The thumb is registered with draw parameters that carry the coordinate reverser.
				// This lets the drag handler read pointer positions as UserX values on the axis.
				DrawParams drawParam = new DrawParams(-1, coordReverser);
				device.RegisteredDrawEnd(dragScrollHandler, drawParam);
				// The page areas fill the track on either side of the thumb and are drawn only
				// when that gap has width.
				if(thumbRect.X > rect.X)
				{
					Rectangle pageLeftRect = new Rectangle(outline, buttonBackdrop, rect.X, rect.Y, thumbRect.X-rect.X, rect.Height);
					device.RegisteredDrawStart();
					device.Draw(pageLeftRect);
					device.RegisteredDrawEnd(pageLeftScrollHandler);

				}
				if(thumbRect.Right < rect.Right)
				{
					Rectangle pageRightRect = new Rectangle(outline, buttonBackdrop, thumbRect.Right, rect.Y, rect.Right-thumbRect.Right, rect.Height);
					device.RegisteredDrawStart();
					device.Draw(pageRightRect);
					device.RegisteredDrawEnd(pageRightScrollHandler);
				}

			}

		}
		private void drawButton(Device device, RectangleF rect, ButtonType type)
		{
			Line outline = new Line(outlineColor, 1);
			Rectangle buttonRect = new Rectangle(outline, new ShapeBackdrop(buttonColor), rect.X, rect.Y, rect.Width, rect.Height);
			device.Draw(buttonRect);
			// Marks are drawn only when the bar's width field is above 6, so thin bars show plain
			// rectangles.
			if(width > 6)
			{
				if(type == ButtonType.Command)
				{
					Polyline hMark = new Polyline(outline, new PointF(rect.X + 3, rect.Y + rect.Height/2), new PointF(rect.Right - 3, rect.Y + rect.Height/2));
					device.Draw(hMark);
				}
				else if(type == ButtonType.Thumb)
				{
					Polyline vMarks = new Polyline(outline, PointF.Empty, PointF.Empty);
					for(int i=0;i<3;i++)
					{
						// Three vertical grip lines are drawn 3 units apart around the thumb's
						// center, inset 3 units from the top and bottom.
						vMarks.Points = new PointF[]{new PointF(rect.X + rect.Width/2 + 3*(i-1), rect.Y+3), new PointF(rect.X+rect.Width/2+3*(i-1), rect.Bottom-3)};
						device.Draw(vMarks);
					}
				}
				else if(type == ButtonType.Left)
				{
					// Sets the arrow's half-size from the button width. A 10-unit button gives
					// floor(floor(6 / 2) / 2) = 1, so the chevron spans 2 units across and 4 units
					// down.
					float halfWidth = (float)Math.Floor(Math.Floor((rect.Width-4)/2)/2);
					Polyline markLeft = new Polyline(new PointF[]{
																	 new PointF(rect.X + rect.Width/2 + halfWidth, rect.Y + rect.Height/2 - 2*halfWidth),
																	 new PointF(rect.X + rect.Width/2 - halfWidth, rect.Y + rect.Height/2),
																	 new PointF(rect.X + rect.Width/2 + halfWidth, rect.Y + rect.Height/2 + 2*halfWidth)
																 });
					markLeft.LineStyle = outline;
					device.Draw(markLeft);
				}
				else if(type == ButtonType.Right)
				{
					float halfWidth = (float)Math.Floor(Math.Floor((rect.Width - 4)/2)/2);
					Polyline markRight = new Polyline(outline, new PointF[]{
																			   new PointF(rect.X + rect.Width/2 - halfWidth, rect.Y + rect.Height/2 - 2*halfWidth),
																			   new PointF(rect.X + rect.Width/2 + halfWidth, rect.Y + rect.Height/2),
																			   new PointF(rect.X + rect.Width/2 - halfWidth, rect.Y + rect.Height/2 + 2*halfWidth)
																		   });
					device.Draw(markRight);
				}
			}
		}
		/// <summary>
		/// Set range of total scrollable region of the scrollbar.
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		public void SetRange(double min, double max)
		{
			// Min and max are put in order, so the arguments may be passed either way round.
			rangeMin = Math.Min(min, max);
			rangeMax = Math.Max(min, max);
		}
		/// <summary>
		/// Validation is necessary because, for example, when user rescales the axis and the back box of the axis, becomes smaller. In that case the scrollbar can come below scrolling range
		/// </summary>
		public void Validate()
		{
			double range = Math.Max(0, Math.Abs(rangeMin - rangeMax));
			if(Enabled)
			{
				// Shrinks the window to fit the range first, then clamps its start so the window
				// ends inside the range. For example, with range 0 to 10, ScrollLen 15 and
				// ScrollPos 4, the length becomes 10 and the position becomes 0.
				ScrollLen = Math.Min(range, ScrollLen);
				ScrollPos = Math.Max(ScrollPos, rangeMin);
				ScrollPos = Math.Min(ScrollPos, rangeMax - ScrollLen);
			}
			else
			{
				// A disabled bar always shows the whole range.
				ScrollLen = range;
				ScrollPos = rangeMin;
			}
		}
		/// <summary>
		/// Allows to scroll the scrollbar one step or one page to the right or left side
		/// </summary>
		/// <param name="cmd"></param>
		public void Scroll(ScrollCmd cmd)
		{
			if(!Enabled)
			{
				return;
			}
			// A page move shifts the window by its own length, and a step move shifts it by
			// ScrollStepSize.
			double range = ((cmd & ScrollCmd.Page) != 0) ? ScrollLen : ScrollStepSize;
			if((cmd & ScrollCmd.Right) != 0)
			{
				// Moving right stops where the window's end meets rangeMax, and moving left stops
				// at rangeMin.
				ScrollPos = Math.Min(ScrollPos + range, rangeMax - ScrollLen);
			}
			else
			{
				ScrollPos = Math.Max(ScrollPos - range, rangeMin);
			}
			// The result is snapped to the step grid in the same way as a drag. Each assignment to
			// ScrollPos can raise PositionChanged, so one command may raise it more than once.
			double step = Math.IEEERemainder(ScrollPos - rangeMin, ScrollStepSize);
			if (step > ScrollStepSize / 2)
			{
				ScrollPos += ScrollStepSize;
			}
			ScrollPos -= step;
		}
		#region Events
		internal delegate void PositionChangedEventHandler(object source, PostionChangedEventArgs e);
		public event PositionChangedEventHandler PositionChanged;
		#endregion
	}
}
