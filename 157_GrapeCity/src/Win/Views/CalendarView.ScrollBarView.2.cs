/*
 * Lays out and drives the calendar's scroll bar: the page, arrow and "current" buttons plus two
 * optional zoom buttons along one axis. ResetLayout sizes and places every button, and
 * InnerRectangle returns the space left between them. Page clicks move Data.Value by a step that
 * depends on the parent CalendarView, clamp it and raise OnScroll before storing it. Hovering a
 * button sets an _isIn… flag and starts the shared _tipTimer, whose ticks first show a popup
 * tooltip and then hide it. While the thumb is dragged, OnScroll rewrites the open tooltip's text
 * with the header for the target position.
 */
#pragma warning disable 1591

using System;
using System.Windows.Forms;
using System.Drawing;
namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Drawing;
    using GrapeCity.Win.Calendar;
	internal partial class CalendarView
	{
		internal partial class ScrollBarView : GrapeCity.Win.Views.ScrollBarView
		{
			protected override Rectangle InnerRectangle
			{
				get
				{
					// Starts from the full client area and removes the buttons at both ends, so
					// the result is the free track between them; it matches the placement made in
					// ResetLayout.
					var innerRectangle = ClientRectangle;

					if (this.Data.Type == ScrollBarType.Horizontal)
					{
						// In ScrollBar style only the start arrow sits before the track, while the
						// end arrow, start page, current and end page buttons are stacked at the
						// far end, so only the start arrow width is added to the offset.
						if (this.Data.Style == ScrollBarStyle.ScrollBar)
						{
							innerRectangle.Offset(this.StartArrowView.Width, 0);
							innerRectangle.Width -= this.StartArrowView.Width + this.StartPageView.Width + this.EndPageView.Width + this.EndArrowView.Width + this.CurrentView.Width;
						}
						else
						{
							// In the other style the start page and start arrow both come first
							// and the current button is hidden, so its size is not subtracted.
							innerRectangle.Offset(this.StartPageView.Width + this.StartArrowView.Width, 0);
							innerRectangle.Width -= this.StartArrowView.Width + this.StartPageView.Width + this.EndArrowView.Width + this.EndPageView.Width;
						}
					}
					else
					{
						if (this.Data.Style == ScrollBarStyle.ScrollBar)
						{
							innerRectangle.Offset(0, this.StartArrowView.Height);
							innerRectangle.Height -= this.StartArrowView.Height + this.StartPageView.Height + this.EndPageView.Height + this.EndArrowView.Height + this.CurrentView.Height;
						}
						else
						{
							innerRectangle.Offset(0, this.StartArrowView.Height + this.StartPageView.Height);
							innerRectangle.Height -= this.StartArrowView.Height + this.StartPageView.Height + this.EndArrowView.Height + this.EndPageView.Height;
						}
					}

					// Zoom buttons sit before every other button, so the track moves further along
					// the axis and shrinks by both of their sizes.
					if (this.Data.ShowZoomButton)
					{
					    if (this.Data.Type == ScrollBarType.Horizontal)
				        {
                            innerRectangle.Offset(ZoomInView.Width + ZoomOutView.Width, 0);
                            innerRectangle.Width -= this.ZoomInView.Width + this.ZoomOutView.Width;
					    }
					    else
		                {
                            innerRectangle.Offset(0, ZoomInView.Height + ZoomOutView.Height);
                            innerRectangle.Height -= this.ZoomInView.Height + this.ZoomOutView.Height;
					    }
					}
				    return innerRectangle;
				}
			}

			private ButtonView ZoomInView
			{
				get
				{
					// Created on first use, so the three handlers are attached exactly once.
					if (this._zoomInView == null)
					{
						this._zoomInView = this.CreateZoomInView();
						this._zoomInView.Click += new EventHandler(this.OnZoomInView_Click);
						this._zoomInView.MouseEnter += new EventHandler(this.OnZoomInView_MouseEnter);
						this._zoomInView.MouseLeave += new EventHandler(this.OnZoomInView_MouseLeave);
					}
					return this._zoomInView;
				}
			}

			private void OnZoomInView_MouseLeave(object sender, EventArgs e)
			{
				// Clears the flag that GetToolTipString reads and stops the timer, so a tooltip
				// that is pending or shown goes away when the pointer leaves.
				this._isInZoomInView = false;
				this.DestoryCalendarToolTip();
				this._tipTimer.Enabled = false;
			}

			private void OnZoomInView_MouseEnter(object sender, EventArgs e)
			{
				// A tooltip is only scheduled when no mouse button is pressed, so entering the
				// button during a drag shows nothing.
				if (Control.MouseButtons == MouseButtons.None)
				{
					this._isInZoomInView = true;
					// The first tick comes after 500 ms and shows the tooltip; TipTimerTick then
					// lengthens the interval so that the next tick hides it.
					this._tipTimer.Interval = 500;
					this._tipTimer.Enabled = true;
				}
			}

			private void OnZoomInView_Click(object sender, EventArgs e)
			{
				if (ZoomInButtonClick != null)
				{
					ZoomInButtonClick(this, e);
				}
			}

			/// <summary>
			/// Virtual, so a derived view can supply another button; the returned button is the one
			/// that gets the zoom-in handlers.
			/// </summary>
			protected virtual ButtonView CreateZoomInView()
			{
				return new ButtonView(
					ButtonSymbols.ArrowUnderline |
					ButtonSymbols.Dot |
					ButtonSymbols.Up);
			}

			private ButtonView ZoomOutView
			{
				get
				{
					// Created on first use like ZoomInView, so the handlers are attached only
					// once.
					if (_zoomOutView == null)
					{
						_zoomOutView = CreateZoomOutView();
						_zoomOutView.Click += new EventHandler(OnZoomOutView_Click);
						_zoomOutView.MouseEnter += new EventHandler(this.OnZoomOutView_MouseEnter);
						_zoomOutView.MouseLeave += new EventHandler(this.OnZoomOutView_MouseLeave);
					}
					return _zoomOutView;
				}
			}

			private void OnZoomOutView_MouseLeave(object sender, EventArgs e)
			{
				this._isInZoomOutView = false;
				this.DestoryCalendarToolTip();
				this._tipTimer.Enabled = false;
			}

			private void OnZoomOutView_MouseEnter(object sender, EventArgs e)
			{
				if (Control.MouseButtons == MouseButtons.None)
				{
					this._isInZoomOutView = true;
					this._tipTimer.Interval = 500;
					this._tipTimer.Enabled = true;
				}
			}

			private void OnZoomOutView_Click(object sender, EventArgs e)
			{
				if (ZoomOutButtonClick != null)
				{
					ZoomOutButtonClick(this, e);
				}
			}

			protected virtual ButtonView CreateZoomOutView()
			{
				return new ButtonView(
					ButtonSymbols.ArrowDoubleUnderline |
					ButtonSymbols.Dot |
					ButtonSymbols.Up |
					ButtonSymbols.Right);
			}
			/// <summary>
			/// Sizes every button first and then positions it, because several locations are
			/// computed from the Right, Bottom or Left of a button that has just been placed.
			/// </summary>
			protected override void ResetLayout()
			{
				if (this.Data.Type == ScrollBarType.Horizontal)
				{
					// Every button takes the full cross-axis size of the bar and ArrowButtonWidth
					// along it.
					this.StartPageView.Height =
						this.EndPageView.Height =
						this.StartArrowView.Height =
						this.EndArrowView.Height =
						this.CurrentView.Height = this.ClientRectangle.Height;

					this.StartPageView.Width =
						this.EndPageView.Width =
						this.StartArrowView.Width =
						this.EndArrowView.Width =
						this.CurrentView.Width = this.ArrowButtonWidth;

					if (!this.Data.ShowZoomButton)
					{
						// Without zoom buttons there are five slots. If the bar is shorter than
						// five system arrow widths, each slot gets an equal fifth, so a client
						// width of 50 gives each button 10.
						if (this.ClientRectangle.Width < SystemInformation.HorizontalScrollBarArrowWidth * 5)
							this.StartPageView.Width =
								this.EndPageView.Width =
								this.StartArrowView.Width =
								this.EndArrowView.Width =
								this.CurrentView.Width = this.ClientRectangle.Width / 5;
					}
					else
					{
						// With zoom buttons there are seven slots, divided the same way, so a
						// width of 70 gives each button 10; both zoom buttons then copy the start
						// page size.
						if (this.ClientRectangle.Width < SystemInformation.HorizontalScrollBarArrowWidth * 7)
							this.StartPageView.Width =
								this.EndPageView.Width =
								this.StartArrowView.Width =
								this.EndArrowView.Width =
								this.CurrentView.Width = this.ClientRectangle.Width / 7;
						ZoomInView.Size = ZoomOutView.Size = StartPageView.Size;
					}
				}
				else
				{
					// The vertical branch mirrors the horizontal one, with height as the main
					// axis.
					this.StartPageView.Width =
						this.EndPageView.Width =
						this.StartArrowView.Width =
						this.EndArrowView.Width =
						this.CurrentView.Width = this.ClientRectangle.Width;

					this.StartPageView.Height =
						this.EndPageView.Height =
						this.StartArrowView.Height =
						this.EndArrowView.Height =
						this.CurrentView.Height = this.ArrowButtonHeight;
					if (!this.Data.ShowZoomButton)
					{
						if (this.ClientRectangle.Height < SystemInformation.VerticalScrollBarArrowHeight * 5)
							this.StartPageView.Height =
								this.EndPageView.Height =
								this.StartArrowView.Height =
								this.EndArrowView.Height =
								this.CurrentView.Height = this.ClientRectangle.Height / 5;
					}
					else
					{
						if (this.ClientRectangle.Height < SystemInformation.VerticalScrollBarArrowHeight * 7)
							this.StartPageView.Height =
								this.EndPageView.Height =
								this.StartArrowView.Height =
								this.EndArrowView.Height =
								this.CurrentView.Height = this.ClientRectangle.Height / 7;
						ZoomInView.Size = ZoomOutView.Size = StartPageView.Size;
					}
				}

				// ScrollBar style, horizontal: zoom in, zoom out and start arrow on the left; end
				// arrow, start page, current and end page packed against the right edge.
				if (this.Data.Style == ScrollBarStyle.ScrollBar)
				{
					CurrentView.Visible = true;
					if (this.Data.Type == ScrollBarType.Horizontal)
					{
				        if (this.Data.ShowZoomButton)
				        {
				            ZoomInView.Visible = true;
				            ZoomOutView.Visible = true;
				            ZoomInView.Location = new Point(0, 0);
				            ZoomOutView.Location = new Point(ZoomInView.Right, 0);
				            StartArrowView.Location = new Point(ZoomOutView.Right, 0);
				        }
				        else
				        {
				            ZoomInView.Visible = false;
				            ZoomOutView.Visible = false;
				            StartArrowView.Location = new Point(0, 0);
				        }
	                    // Placement goes right to left from the end page, because each button's
	                    // position comes from the Left of the button placed before it.
	                    EndPageView.Location = new Point(ClientRectangle.Right - EndPageView.Width, 0);
						CurrentView.Location = new Point(EndPageView.Left - CurrentView.Width, 0);
						StartPageView.Location = new Point(CurrentView.Left - StartPageView.Width, 0);
						EndArrowView.Location = new Point(StartPageView.Left - EndArrowView.Width, 0);
					}
					else
					{
		                if (this.Data.ShowZoomButton)
		                {
		                    ZoomInView.Visible = true;
		                    ZoomOutView.Visible = true;
		                    ZoomInView.Location = new Point(0, 0);
		                    ZoomOutView.Location = new Point(0, ZoomInView.Bottom);
		                    StartArrowView.Location = new Point(0, ZoomOutView.Bottom);
		                }
		                else
		                {
		                    ZoomInView.Visible = false;
		                    ZoomOutView.Visible = false;
		                    StartArrowView.Location = new Point(0, 0);
		                }
						EndPageView.Location = new Point(0, ClientRectangle.Bottom - EndPageView.Height);
						CurrentView.Location = new Point(0, EndPageView.Top - CurrentView.Height);
						StartPageView.Location =  new Point(0, CurrentView.Top - StartPageView.Height);
						EndArrowView.Location = new Point(0, StartPageView.Top - EndArrowView.Height);
					}
				}
				else
				{
                    // In the other style the current button is hidden and the order becomes start
                    // page and start arrow on the left, and end arrow and end page on the right.
                    CurrentView.Visible = false;
					if (this.Data.Type == ScrollBarType.Horizontal)
					{
					    if (this.Data.ShowZoomButton)
					    {
					        ZoomInView.Visible = true;
					        ZoomOutView.Visible = true;
					        ZoomInView.Location = new Point(0, 0);
					        ZoomOutView.Location = new Point(ZoomInView.Right, 0);
					        StartPageView.Location = new Point(ZoomOutView.Right, 0);
					    }
					    else
					    {
					        ZoomInView.Visible = false;
					        ZoomOutView.Visible = false;
                            StartPageView.Location = new Point(0, 0);
					    }
                        StartArrowView.Location = new Point(StartPageView.Right, 0);
						EndPageView.Location = new Point(ClientRectangle.Right - EndPageView.Width, 0);
						EndArrowView.Location = new Point(EndPageView.Left - EndArrowView.Width, 0);
					}
					else
					{
			            if (this.Data.ShowZoomButton)
			            {
			                ZoomInView.Visible = true;
			                ZoomOutView.Visible = true;
			                ZoomInView.Location = new Point(0, 0);
			                ZoomOutView.Location = new Point(0, ZoomInView.Bottom);
			                StartPageView.Location = new Point(0, ZoomOutView.Bottom);
			            }
			            else
			            {
			                ZoomInView.Visible = false;
			                ZoomOutView.Visible = false;
			                StartPageView.Location = new Point(0, 0);

			            }
						StartArrowView.Location =  new Point(0, StartPageView.Bottom);
						EndPageView.Location = new Point(0, ClientRectangle.Bottom - EndPageView.Height);
						EndArrowView.Location = new Point(0, EndPageView.Top - EndArrowView.Height);
					}
				}
			}

			protected virtual void OnStyleChanged(System.EventArgs e)
			{
				if (StyleChanged != null) StyleChanged(this, e);
			}

			protected virtual void OnCurrentButtonClick(System.EventArgs e)
			{
				if (CurrentButtonClick != null) CurrentButtonClick(this, e);
			}

			/// <summary>
			/// Same scrolling rule as OnMouseWheel, exposed so that child buttons can forward their
			/// wheel events to the bar.
			/// </summary>
			public void ButtonMouseWheel(object sender, MouseEventArgs e)
			{
				// Wheel input is ignored while the left button is held down.
				if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
				{
					// A positive delta scrolls back. With Ctrl held the calendar moves 12 months;
					// otherwise it moves by the MonthDatas scroll rate, always at month level.
					if (Parent != null && Parent is CalendarView)
					{
						if (UnsafeNativeMethods.KeyState(Keys.Control))
							((CalendarView)Parent).Scroll(e.Delta > 0 ? -12 : 12, CalendarUnitView.ScrollLevel.Month, true, false);
						else
							((CalendarView)Parent).Scroll(e.Delta > 0 ? -((CalendarView)Parent).Data.MonthDatas.InternalScrollRate : ((CalendarView)Parent).Data.MonthDatas.InternalScrollRate, CalendarUnitView.ScrollLevel.Month, true, false);
					}
				}
			}

			protected override void OnMouseWheel(MouseEventArgs e)
			{
				if ((e.Button & MouseButtons.Left) != MouseButtons.Left)
				{
					if (Parent != null && Parent is CalendarView)
					{
						if (UnsafeNativeMethods.KeyState(Keys.Control))
							((CalendarView)Parent).Scroll(e.Delta > 0 ? -12 : 12, CalendarUnitView.ScrollLevel.Month, true, false);
						else
							((CalendarView)Parent).Scroll(e.Delta > 0 ? -((CalendarView)Parent).Data.MonthDatas.InternalScrollRate : ((CalendarView)Parent).Data.MonthDatas.InternalScrollRate, CalendarUnitView.ScrollLevel.Month, true, false);
					}
				}
				// The base handler runs whether or not the calendar was scrolled.
				base.OnMouseWheel(e);
			}

			public void CurrentViewClick(object sender, EventArgs e)
			{
				OnCurrentButtonClick(e);
			}

			public void CurrentViewMouseEnter(object sender, EventArgs e)
			{
				if (Control.MouseButtons == MouseButtons.None)
				{
					this._isInCurrentView = true;
					this._tipTimer.Interval = 500; // 500 ms
					this._tipTimer.Enabled = true;
				}
			}

			public void CurrentViewMouseLeave(object sender, EventArgs e)
			{
				this._isInCurrentView = false;
				this.DestoryCalendarToolTip();
				this._tipTimer.Enabled = false;
			}

			/// <summary>
			/// The step is 12 by default. It becomes 1 for a MonthDay calendar showing a 12-month
			/// grid that does not start in January, where one unit is one whole view, and 10 for
			/// any other calendar type.
			/// </summary>
			public void StartPageViewClick(object sender, EventArgs e)
			{
				int num = 12;
				int num2;

				if (Parent != null && Parent is CalendarView)
				{
					var cal = (CalendarView)Parent;
					if (cal.Data.CalendarType == CalendarType.MonthDay)
					{
						if ((cal.Data.CalendarDimensions.Width * cal.Data.CalendarDimensions.Height == 12) && cal.Data.FirstMonthInView != Months.January)
							num = 1;
					}
					else
					{
						num = 10;
					}
				}
				// The new value is clamped to the range Minimum to Maximum. With Value 5, a step
				// of 12 and Minimum 0, -7 becomes 0; if Value is already 0, no event is raised.
				num2 = this.Data.Value - num;
				if (num2 > this.Data.Maximum)
					num2 = this.Data.Maximum;
				if (num2 < this.Data.Minimum)
					num2 = this.Data.Minimum;
				if (this.Data.Value != num2)
				{
					// OnScroll is raised before Data.Value changes, so handlers see the target in
					// NewValue while the old value is still stored.
					OnScroll(new ScrollEventArgs(ScrollEventType.LargeDecrement, num2));
					this.Data.Value = num2;
				}
			}

			public void StartPageViewMouseEnter(object sender, EventArgs e)
			{
				if (Control.MouseButtons == MouseButtons.None)
				{
					this._isInStartPageView = true;
					this._tipTimer.Interval = 500; // 500 ms
					this._tipTimer.Enabled = true;
				}
			}

			public void StartPageViewMouseLeave(object sender, EventArgs e)
			{
				this._isInStartPageView = false;
				this.DestoryCalendarToolTip();
				this._tipTimer.Enabled = false;
			}

			/// <summary>
			/// The mirror of StartPageViewClick: the same step rules, added instead of subtracted,
			/// and reported as LargeIncrement.
			/// </summary>
			public void EndPageViewClick(object sender, EventArgs e)
			{
				int num = 12;
				int num2;

				if (Parent != null && Parent is CalendarView)
				{
					var cal = (CalendarView)Parent;
					if (cal.Data.CalendarType == CalendarType.MonthDay)
					{
						if ((cal.Data.CalendarDimensions.Width * cal.Data.CalendarDimensions.Height == 12) && cal.Data.FirstMonthInView != Months.January)
							num = 1;
					}
					else
					{
						num = 10;
					}
				}
				num2 = Data.Value + num;
				if (num2 > Data.Maximum)
					num2 = Data.Maximum;
				if (num2 < Data.Minimum)
					num2 = Data.Minimum;
				if (Data.Value != num2)
				{
					OnScroll(new ScrollEventArgs(ScrollEventType.LargeIncrement, num2));
					Data.Value = num2;
				}
			}

			public void EndPageViewMouseEnter(object sender, EventArgs e)
			{
				if (Control.MouseButtons == MouseButtons.None)
				{
					this._isInEndPageView = true;
					this._tipTimer.Interval = 500; // 500 ms
					this._tipTimer.Enabled = true;
				}
			}

			public void EndPageViewMouseLeave(object sender, EventArgs e)
			{
				this._isInEndPageView = false;
				this.DestoryCalendarToolTip();
				this._tipTimer.Enabled = false;
			}

			/// <summary>
			/// Flags are checked in a fixed order: current, zoom in, zoom out, start page, end
			/// page. The page buttons name a year for MonthDay calendars and a decade otherwise,
			/// and give an empty string when the parent is not a CalendarView.
			/// </summary>
			private string GetToolTipString()
			{
				var str = string.Empty;
				if (this._isInCurrentView)
				{
					str = SR.GetString("ToolTip.Today");
				}
				else if (this._isInZoomInView)
				{
					str = SR.GetString("ToolTip.ZoomIn");
				}
				else if (this._isInZoomOutView)
				{
					str = SR.GetString("ToolTip.ZoomOut");
				}
				else if (this._isInStartPageView)
				{
					if (Parent is CalendarView)
					{
						var calendarView = Parent as CalendarView;
						str = calendarView.Data.CalendarType == CalendarType.MonthDay ?
							SR.GetString("ToolTip.PreviousYear") : SR.GetString("ToolTip.PreviousDecade");
					}
				}
				else if (this._isInEndPageView)
				{
					if (Parent is CalendarView)
					{
						var calendarView = Parent as CalendarView;
						str = calendarView.Data.CalendarType == CalendarType.MonthDay ?
							SR.GetString("ToolTip.NextYear") : SR.GetString("ToolTip.NextDecade");
					}
				}
				return str;
			}

			/// <summary>
			/// Each tick toggles the tooltip. If one is showing, it is destroyed and the timer
			/// stops; otherwise, if the pointer is still on a tracked button, the tooltip is shown
			/// and the next tick comes 5000 ms later to hide it.
			/// </summary>
			public void TipTimerTick(object sender , EventArgs e)
			{
				if (this._calendarToolTip != null)
				{
					this.DestoryCalendarToolTip();
					this._tipTimer.Enabled = false;
				}
				else
				{
					if (this._isInCurrentView || this._isInEndPageView || this._isInStartPageView || this._isInZoomInView || this._isInZoomOutView)
					{
						var tipString = this.GetToolTipString();
						var font = new Font32(SystemInfo.SystemTipFont);
						var textSize = MonthView.MonthData.Graphics32.MeasureStringSingleLine(tipString, font);
						font.Dispose();
						// The measured text gets 8 pixels of padding on each axis, and the tip is
						// placed 22 pixels below the pointer.
						var tipSize = new Size(textSize.Width + 6 + 2, textSize.Height + 6 + 2);
						var tipPoint = new Point(Control.MousePosition.X, Control.MousePosition.Y + 22);
						this.ShowCalendarToolTip(tipPoint, tipSize, tipString, this.Handle);
						this._tipTimer.Interval = 5000;
					}
				}
			}

			/// <summary>
			/// Returns early without creating anything while the parent calendar has Redraw off, so
			/// _calendarToolTip stays null and the next tick tries again.
			/// </summary>
			private void ShowCalendarToolTip(Point location, Size size, string displayText, IntPtr parent)
			{
				var control = Parent;
				if (control is CalendarView)
				{
					if ((control as CalendarView).Redraw == false)
					{
						return;
					}
				}

				// The position is passed through MonthView.AdjustTipLocation before the window is
				// built from it.
				location = MonthView.AdjustTipLocation(location , size);
				this._calendarToolTip = new CalendarToolTip(displayText , size);
				var hWnd_parent = parent;
				var createParams = new CreateParams();
				// A topmost popup window owned by this bar's handle, with the given position and
				// size.
				createParams.ExStyle = (int)(WS_EX.TOPMOST);
				createParams.Style = unchecked((int)(WS.POPUP));
				createParams.Parent = hWnd_parent;
				createParams.X = location.X;
				createParams.Y = location.Y;
				createParams.Width = size.Width;
				createParams.Height = size.Height;

				this._calendarToolTip.CreateHandle(createParams);
				// An insert-after value of -1 is the Win32 topmost slot. The flags keep the size
				// and position already set and show the window without activating it, so keyboard
				// focus stays where it was.
				UnsafeNativeMethods.SetWindowPos(this._calendarToolTip.Handle , new IntPtr(-1) , 0 , 0 , 0 , 0, SWP.SWP_NOSIZE | SWP.SWP_NOMOVE | SWP.SWP_NOACTIVATE | SWP.SWP_SHOWWINDOW);
			}

			private void DestoryCalendarToolTip()
			{
				// Null-checked, so every mouse-leave handler can call it whether or not a tooltip
				// exists; clearing the field lets TipTimerTick show one again.
				if (this._calendarToolTip != null)
				{
					this._calendarToolTip.Destory();
					this._calendarToolTip = null;
				}
			}

			protected bool ShowScrollTip
			{
				get
				{
					// True only when the parent CalendarView enables scroll tips and either the
					// container is not a CalendarContainer or its form is the active form.
					if (Parent != null && Parent is CalendarView && ((CalendarView)Parent).Data.ShowScrollTip)
					{
						if (Container != null && Container is CalendarContainer)
						{
							var container = (CalendarContainer)Container;
							var form = container.Form;
							if (form != null && form == Form.ActiveForm)
								return true;
						}
						else
							return true;
					}
					return false;
				}
			}
			protected override void OnScroll(ScrollEventArgs e)
			{
				// Only while the thumb is dragged and a tooltip is already open; the text then
				// follows the thumb before the base handler runs.
				if (e.Type == ScrollEventType.ThumbTrack && Parent != null && Parent is CalendarView && this._calendarToolTip != null)
				{
					var cal = (CalendarView)Parent;
					if (cal.Data.CalendarType == CalendarType.MonthDay)
					{
						int year, month;
						// When one scroll unit is a whole year (12 months starting after January),
						// the start year drops by one if MinDate's month is before the first shown
						// month. For example, MinDate month 3 with a first month of 4, and
						// NewValue 2, gives MinDate's year + 1 and month 4.
						if (cal.Data.MonthDatas.Count == 12 && cal.Data.FirstMonthInView != Months.January)
						{
							var minYear = cal.Data.MinDate.Month >= (int)cal.Data.FirstMonthInView ? cal.Data.MinDate.Year : cal.Data.MinDate.Year - 1;
							year = minYear + e.NewValue;
							month = (int)cal.Data.FirstMonthInView;
						}
						else
						{
							// Otherwise each scroll unit is one month added to MinDate.
							var dt = cal.Data.MinDate.AddMonths(e.NewValue);
							year = dt.Year;
							month = dt.Month;
						}
						_calendarToolTip.Text = MonthView.MonthData.GetHeaderStr(cal.Data.UseHeaderFormat , cal.Data.HeaderFormat , year , month , cal.Data.CalendarYear , cal.Data.FirstFiscalMonth);
					}
					else
					{
						var startDate = new DateTime();
						var fiscalStartMonth = 1;
						// A fiscal calendar starts its year at FirstFiscalMonth, or at April when
						// that is zero; the top year drops by one when MinDate falls before that
						// month.
						if (cal.Data.CalendarYear == CalendarYear.Fiscal)
						{
							fiscalStartMonth = (int)((int)cal.Data.FirstFiscalMonth == 0 ? Months.April : cal.Data.FirstFiscalMonth);
						}
						var topYear = cal.Data.MinDate.Year;
						var nowMonth = cal.Data.MinDate.Month;
						if (nowMonth < fiscalStartMonth)
						{
							topYear--;
						}

						// A year of 0 cannot be built as a DateTime, so that case passes
						// DateTime.MinValue with the flag false instead of January 1 of the year.
						if (topYear + e.NewValue == 0)
						{
							this._calendarToolTip.Text = cal.Data.YearDatas[0].GetHeaderString(DateTime.MinValue , false);
						}
						else
						{
							startDate = new DateTime(topYear + e.NewValue, 1, 1);
							this._calendarToolTip.Text = cal.Data.YearDatas[0].GetHeaderString(startDate, true);
						}
					}
				}
				base.OnScroll(e);
			}
		}
	}
}
#pragma warning restore 1591
