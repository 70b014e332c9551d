/*
 * Replaces the general scroll bar inside the calendar view and adds a scroll tip. When the user
 * starts dragging, the tip shows the month or year that the scroll position stands for. The text
 * and size come from the same header formatting used by the month and year views. The tip is
 * placed inside the view's content area according to the navigator side and the tip alignment
 * setting. It is removed when dragging ends or visibility changes, and every context-menu hook is
 * disabled. The nested data class applies style, orientation, flat style and zoom-button changes
 * to the child button views when attached, then lays out and repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using MC = GrapeCity.Win.Calendar;
using MD = GrapeCity.Win.Drawing;
using MV = GrapeCity.Win.Views;

namespace GrapeCity.Win.Views
{
	partial class CalendarView
	{
		internal partial class ScrollBarView : MV.ScrollBarView
		{
			/// <summary>
			/// No tip appears outside a CalendarView, when scroll tips are turned off, or when the
			/// relevant header or year format is an empty string, because there would be no text to
			/// show.
			/// </summary>
			protected override void OnStartTrack()
			{
				if (this.Parent == null ||
					!(this.Parent is CalendarView) ||
					!this.ShowScrollTip)
					return;



				CalendarView cv = (CalendarView)this.Parent;

				if (cv.Data.UseHeaderFormat && cv.Data.HeaderFormat == String.Empty && cv.Data.CalendarType == MC.CalendarType.MonthDay)
					return;

				if (cv.Data.CalendarType == MC.CalendarType.YearMonth && cv.Data.YearMonthFormat.YearFormat == String.Empty)
					return;

				MD.Font32 font32 = new MD.Font32(Drawing.DC.SystemTipFont);
				Size tipTextSize = Size.Empty;
				String tipText = String.Empty;
				int year, month;

				// In MonthDay mode, the year and month come from the scroll value in one of two
				// ways, chosen by the branch below.
				if (cv.Data.CalendarType == MC.CalendarType.MonthDay)
				{
					// With twelve months shown and a fixed first month, each scroll step is one
					// year. The base year steps back one when MinDate's month comes before
					// FirstMonthInView. For example, with a first-month value of 4 and MinDate in
					// February 2000, the base is 1999, and a scroll value of 3 gives April 2002.
					if (cv.Data.MonthDatas.Count == 12 && cv.Data.FirstMonthInView != GrapeCity.Win.Calendar.Months.Default)
					{
						int year2 = (cv.Data.MinDate.Month >= (int)cv.Data.FirstMonthInView) ? cv.Data.MinDate.Year :
																								cv.Data.MinDate.Year - 1;
						year = year2 + this.Data.Value;
						month = (int)cv.Data.FirstMonthInView;
					}
					else
					{
						// Otherwise each scroll step is one month from MinDate. For example,
						// MinDate 15 January 2000 and a value of 14 give year 2001, month 3.
						DateTime time = cv.Data.MinDate.AddMonths(this.Data.Value);
						year = time.Year;
						month = time.Month;
					}
					tipTextSize = MV.MonthView.MonthData.GetPreferHeaderStringSize(
						cv.Data.UseHeaderFormat,
						cv.Data.HeaderFormat,
						font32);
					tipText = MV.MonthView.MonthData.GetHeaderStr(
						cv.Data.UseHeaderFormat,
						cv.Data.HeaderFormat,
						year,
						month,
						cv.Data.CalendarYear,
						cv.Data.FirstFiscalMonth);

				}
				else
				{
					// In year mode each scroll step is one year. A fiscal calendar starts at
					// FirstFiscalMonth, or at April when that is Default. A MinDate earlier in the
					// year than the first month belongs to the previous fiscal year. For example,
					// with a first-month value of 4 and MinDate in March 2000, the base is 1999
					// and a scroll value of 5 gives 2004.
					int firstMonth = 1;
					if (cv.Data.CalendarYear == MC.CalendarYear.Fiscal)
					{
						firstMonth = (int)(cv.Data.FirstFiscalMonth == MC.Months.Default ? MC.Months.April : cv.Data.FirstFiscalMonth);
					}

					int calculateYear = cv.Data.MinDate.Year;
					int calculateMonth = cv.Data.MinDate.Month;

					if (calculateMonth < firstMonth)
					{
						calculateYear--;
					}
					year = this.Data.Value + calculateYear;
					tipTextSize = MV.YearView.GetPreferHeaderStringSize(
						font32,
						cv.Data.YearMonthFormat.YearFormat);
					DateTime date = DateTime.MinValue;
					// The DateTime constructor rejects years outside 1 to 9999. Such years pass
					// DateTime.MinValue and a false flag, so the header string handles an invalid
					// year.
					if (year > 0 && year < 10000)
					{
						date = new DateTime(year, 1, 1);
					}

					tipText = cv.Data.YearDatas[0].GetHeaderString(date, year > 0 && year < 10000);
				}
				// Padding around the measured text is 6 plus 6 horizontally and 6 plus 2
				// vertically. For example, text measuring 50×13 gives a 62×21 tip.
				const int gapLeft = 6;
				const int gapRight = 2;
				Size gap = new Size(tipTextSize.Width + 6 + gapLeft, tipTextSize.Height + 6 + gapRight);

				// The font is only needed for measuring, so it is released before positioning.
				font32.Dispose();

				// Calculate the client area size.
				int borderSize;
				// FixedSingle counts 1 pixel, Fixed3D 2 and any other border 0. The bevel width
				// counts in absolute value and only when the control style is in use.
				int bevelSize;
				if (cv.Data.UseControlStyle)
				{
					MC.Style style = cv.Data.MonthDatas.GetControlStyle();
					borderSize = style.BorderStyle == BorderStyle.FixedSingle ? 1 :
								(style.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
					bevelSize = (style.Bevel.Width < 0 ? -style.Bevel.Width :
														style.Bevel.Width);
				}
				else
				{
					borderSize = cv.Data.BorderStyle == BorderStyle.FixedSingle ? 1 :
						(cv.Data.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
					bevelSize = 0;
				}
				// Deflates the client area on every side by border plus bevel. For example, a
				// 200×150 client with Fixed3D and bevel width -1 becomes 194×144 at (3,3). The
				// arrow-button strip on the navigator side is then removed, and the tip is placed
				// inside what remains. With the Default alignment the tip centres on the cursor
				// along the scroll axis. BottomRight and Center use the far end and the middle of
				// the content, and any other alignment uses its start. Bottom and Right keep the
				// tip 3 pixels inside the edge nearest the buttons.
				Rectangle rctContent = Rectangle.Inflate(cv.ClientRectangle, -borderSize - bevelSize, -borderSize - bevelSize);

				// Initialize the tip point.
				Point pt = cv.PointScreenToView(Control.MousePosition);

				// Calculate the tip area.
				if (cv.Data.NavigatorOrientation == MC.NavigatorOrientation.Bottom)
				{
					// Calculate the client area.
					rctContent.Height -= MV.ScrollBarView.ArrowButtonHeight;

					// Calculate the tip point.
					if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Default)
						pt = new Point(pt.X - gap.Width / 2, rctContent.Y + rctContent.Height - 3 - gap.Height);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.BottomRight)
						pt = new Point(rctContent.X + rctContent.Width - gap.Width, rctContent.Y + rctContent.Height - 3 - gap.Height);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Center)
						pt = new Point(rctContent.X + rctContent.Width / 2 - gap.Width / 2, rctContent.Y + rctContent.Height - 3 - gap.Height);
					else
						pt = new Point(rctContent.X, rctContent.Y + rctContent.Height - 3 - gap.Height);
				}
				else if (cv.Data.NavigatorOrientation == MC.NavigatorOrientation.Left)
				{
					// Calculate the client area.
					rctContent.X += MV.ScrollBarView.ArrowButtonWidth;
					// With the navigator on the left, the content begins right of the buttons, and
					// the tip sits 3 pixels inside that left edge.
					rctContent.Width -= MV.ScrollBarView.ArrowButtonWidth;

					// Calculate the tip point.
					if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Default)
						pt = new Point(rctContent.X + 3, pt.Y - gap.Height / 2);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.BottomRight)
						pt = new Point(rctContent.X + 3, rctContent.Y + rctContent.Height - gap.Height);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Center)
						pt = new Point(rctContent.X + 3, rctContent.Y + rctContent.Height / 2 - gap.Height / 2);
					else
						pt = new Point(rctContent.X + 3, rctContent.Y);
				}
				else if (cv.Data.NavigatorOrientation == MC.NavigatorOrientation.Right)
				{
					// Calculate the client area.
					rctContent.Width -= MV.ScrollBarView.ArrowButtonWidth;

					// Calculate the tip point.
					if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Default)
						pt = new Point(rctContent.X + rctContent.Width - 3 - gap.Width, pt.Y - gap.Height / 2);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.BottomRight)
						pt = new Point(rctContent.X + rctContent.Width - 3 - gap.Width, rctContent.Y + rctContent.Height - gap.Height);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Center)
						pt = new Point(rctContent.X + rctContent.Width - 3 - gap.Width, rctContent.Y + rctContent.Height / 2 - gap.Height / 2);
					else
						pt = new Point(rctContent.X + rctContent.Width - 3 - gap.Width, rctContent.Y);
				}
				else
				{
					// Calculate the client area.
					rctContent.Y += MV.ScrollBarView.ArrowButtonHeight;
					// Any other navigator side is handled as a button strip along the top. The
					// content begins below it, and the tip sits 3 pixels below that edge.
					rctContent.Height -= MV.ScrollBarView.ArrowButtonHeight;

					// Calculate the tip point.
					if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Default)
						pt = new Point(pt.X - gap.Width / 2, rctContent.Y + 3);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.BottomRight)
						pt = new Point(rctContent.X + rctContent.Width - gap.Width, rctContent.Y + 3);
					else if (cv.Data.ScrollTipAlign == MC.ScrollTipAlignment.Center)
						pt = new Point(rctContent.X + rctContent.Width / 2 - gap.Width / 2, rctContent.Y + 3);
					else
						pt = new Point(rctContent.X, rctContent.Y + 3);
				}

				// Show tip.
				this.ShowCalendarToolTip(cv.PointViewToScreen(pt), gap, tipText, this.Handle);
			}

			/// <summary>
			/// Dragging has ended, so the tip from OnStartTrack is removed.
			/// </summary>
			protected override void OnEndTrack()
			{
				this.DestoryCalendarToolTip();
			}

			/// <summary>
			/// The tip is removed before the base handler runs, so it does not remain visible after
			/// the bar is hidden or shown.
			/// </summary>
			protected override void OnVisibleChanged(EventArgs e)
			{
				this.DestoryCalendarToolTip();
				base.OnVisibleChanged(e);
			}

			/// <summary>
			/// All context-menu overrides return null or false, so right-clicking the scroll bar
			/// shows no menu.
			/// </summary>
			protected override ContextMenuStrip CreateSystemContextMenuStrip
			{
				get
				{
					return null;
				}
			}

			protected override ContextMenuStrip SystemContextMenuStrip
			{
				get
				{
					return null;
				}
			}

			protected override ContextMenuStrip GetContextMenuStrip
			{
				get { return null; }
			}

			protected override bool PopupContextMenuStrip(Point point, ContextMenuStrip menu)
			{
				return false;
			}

			#region Class ScrollBarData

			[Serializable]
			public class ScrollBarData : MV.ScrollBarView.ScrollBarData
			{
				/// <summary>
				/// Initializes a new instance of the <see cref="ScrollBarData"/> class.
				/// </summary>
				public ScrollBarData()
				{ }

				/// <summary>
				/// Defaults to the full scroll bar, which includes the current-position button.
				/// </summary>
				private ScrollBarStyle _style = ScrollBarStyle.ScrollBar;

				/// <summary>
				/// An undefined enum value throws ArgumentException before anything changes. When
				/// attached, the ScrollBar style adds the current-position view and clears
				/// OnlyButtons, and any other style removes that view and sets OnlyButtons. The
				/// child list changes before RefreshLayout, so the layout pass sees the new set of
				/// buttons, and StyleChanged is raised in between.
				/// </summary>
				public ScrollBarStyle Style
				{
					get { return this._style; }
					set
					{
						if (!Enum.IsDefined(typeof(ScrollBarStyle), value))
							throw new ArgumentException();
						if (this._style != value)
						{
							this._style = value;
							if (this.IsAttached)
							{
								ScrollBarView sv = (ScrollBarView)this.View;
								if (this._style == ScrollBarStyle.ScrollBar)
								{
									sv.Childs.Add(sv.CurrentView);
									this.OnlyButtons = false;
								}
								else
								{
									sv.Childs.Remove(sv.CurrentView);
									this.OnlyButtons = true;
								}

								sv.OnStyleChanged(EventArgs.Empty);
							}
							this.RefreshLayout();
							if (this.IsAttached)
								this.View.Refresh(this.View.ClientRectangle, false, true, true);
						}
					}
				}

				/// <summary>
				/// Validation and ordering work as in Style. When attached, each of the five button
				/// views gets a ButtonSymbols flag set for the new orientation. Every vertical set
				/// includes Up, and no horizontal set does.
				/// </summary>
				public override ScrollBarType Type
				{
					get { return base.Type; }
					set
					{
						if (!Enum.IsDefined(typeof(ScrollBarType), value))
							throw new ArgumentException();
						if (base.Type != value)
						{
							base.Type = value;
							if (this.IsAttached)
							{
								ScrollBarView sv = (ScrollBarView)this.View;
								if (this.Type == ScrollBarType.Horizontal)
								{
									sv.StartPageView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.DoubleArrow;
									sv.EndPageView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowDoubleUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowOverline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Right;
									sv.CurrentView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.Dot;
									sv.ZoomInView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ZoomIn;
									sv.ZoomOutView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowDoubleUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Dot |
																		GrapeCity.Win.Drawing.ButtonSymbols.Right;
								}
								else
								{
									sv.StartPageView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowDoubleUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowOverline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Up;
									sv.EndPageView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowDoubleUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.ArrowOverline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Up |
																		GrapeCity.Win.Drawing.ButtonSymbols.Right;
									sv.CurrentView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.Dot |
																		GrapeCity.Win.Drawing.ButtonSymbols.Up;
									sv.ZoomInView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Dot |
																		GrapeCity.Win.Drawing.ButtonSymbols.Up;
									sv.ZoomOutView.Data.ButtonSymbols = GrapeCity.Win.Drawing.ButtonSymbols.ArrowDoubleUnderline |
																		GrapeCity.Win.Drawing.ButtonSymbols.Dot |
																		GrapeCity.Win.Drawing.ButtonSymbols.Up |
																		GrapeCity.Win.Drawing.ButtonSymbols.Right;
								}
							}
							this.RefreshLayout();
							if (this.IsAttached)
								this.View.Refresh(this.View.ClientRectangle, false, true, true);
						}
					}
				}

				/// <summary>
				/// Hides rather than overrides the base property, so this propagation to the five
				/// buttons only runs when the setter is called through this type. Setting the same
				/// value does nothing.
				/// </summary>
				public new System.Windows.Forms.FlatStyle FlatStyle
				{
					get { return base.FlatStyle; }
					set
					{
						if (base.FlatStyle != value)
						{
							base.FlatStyle = value;

							if (this.IsAttached)
							{
								ScrollBarView sv = (ScrollBarView)this.View;
								sv.StartPageView.Data.FlatStyle = value;
								sv.EndPageView.Data.FlatStyle = value;
								sv.CurrentView.Data.FlatStyle = value;
								sv.ZoomInView.Data.FlatStyle = value;
								sv.ZoomOutView.Data.FlatStyle = value;
								View.Refresh();
							}
						}
					}
				}

				private Boolean _showZoomButton = false;

				/// <summary>
				/// When attached, the zoom-in and zoom-out views are added to or removed from the
				/// child list together. The layout pass and refresh run after any change, whether
				/// or not a view is attached.
				/// </summary>
				public Boolean ShowZoomButton
				{
					get { return this._showZoomButton; }
					set
					{
						if (this._showZoomButton != value)
						{
							this._showZoomButton = value;
							if (this.IsAttached)
							{
								ScrollBarView sv = this.View as ScrollBarView;
								if (this._showZoomButton)
								{
									sv.Childs.Add(sv.ZoomInView);
									sv.Childs.Add(sv.ZoomOutView);
								}
								else
								{
									sv.Childs.Remove(sv.ZoomInView);
									sv.Childs.Remove(sv.ZoomOutView);
								}
							}
							this.RefreshLayout();
							this.Refresh();
						}
					}
				}
			}
			#endregion
		}
	}
}
