namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
	using GrapeCity.Win.Views;
	using CalendarView = GrapeCity.Win.Views.CalendarView;

	/// <summary>
	/// The calendar a date editor drops down, and its settings. The settings live in the calendar
	/// itself (built on first use and kept), so the editor shows whatever was set before it opens.
	/// The DEFAULT_ values are the settings a new drop-down calendar starts with; the cell type's
	/// DropDownCalendarInfo compares with them to know what to keep.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class DropDownCalendar
	{
		/// <summary>A calendar as it is built, the source of the default styles.</summary>
		private static readonly CalendarData Prototype = new CalendarView(true).Data;

		internal static readonly DateTime DEFAULT_MIN_DATE = DateTime.MinValue;
		internal static readonly DateTime DEFAULT_MAX_DATE = DateTime.MaxValue;
		internal static readonly Color DEFAULT_BACK_COLOR = SystemColors.Window;
		internal static readonly Color DEFAULT_SINGLE_BORDER_COLOR = SystemColors.WindowFrame;
		internal static readonly Color DEFAULT_TODAY_MARK_COLOR = Color.Brown;
		internal static readonly Size DEFAULT_CALENDAR_DIMENSIONS = new Size(1, 1);
		internal static readonly Size DEFAULT_INNER_SPACE = Size.Empty;
		internal static readonly Padding DEFAULT_CALENDAR_MARGINS = Padding.Empty;
		internal static readonly Padding DEFAULT_MONTH_MARGINS = new Padding(8, 0, 8, 0);
		internal static readonly Style DEFAULT_CONTROL_STYLE = (Style)Prototype.ControlStyle.Clone();
		internal static readonly Style DEFAULT_ITEM_STYLE = (Style)Prototype.ItemStyle.Clone();
		internal static readonly Style DEFAULT_HEADER_STYLE = (Style)Prototype.HeaderStyle.Clone();
		internal static readonly Style DEFAULT_TITLE_STYLE = (Style)Prototype.TitleStyle.Clone();
		internal static readonly Style DEFAULT_WEEK_NUMBER_STYLE = (Style)Prototype.WeekIndexStyle.Clone();
		internal static readonly Style DEFAULT_LEGEND_STYLE = Prototype.LegendStyle == null ? new Style() : (Style)Prototype.LegendStyle.Clone();
		internal static readonly SubStyle DEFAULT_SELECTION_STYLE = (SubStyle)Prototype.SelectionStyle.Clone();
		internal static readonly SubStyle DEFAULT_TRAILING_STYLE = (SubStyle)Prototype.TrailingStyle.Clone();
		internal static readonly WeekdaysStyle DEFAULT_WEEK_DAYS = (WeekdaysStyle)Prototype.Weekdays.Clone();
		internal static readonly YearMonthFormat DEFAULT_YEAR_MONTH_FORMAT = (YearMonthFormat)Prototype.YearMonthFormat.Clone();
		internal static readonly Grid DEFAULT_LINES = (Grid)Prototype.Lines.Clone();

		/// <summary>The earliest date a calendar takes.</summary>
		private static readonly DateTime MINDATE = DateTime.MinValue;

		/// <summary>A swipe must move this far to turn the calendar.</summary>
		private const int PanDistance = 30;

		private readonly DateView _owner;
		private CalendarView _calendarView;
		private Font _font;
		private Cursor _cursor;
		private Point? _panStart;

		public event EventHandler CalendarTypeChanging;
		public event EventHandler CalendarTypeChanged;
		public event EventHandler CalendarDimensionsChanging;
		public event EventHandler CalendarDimensionsChanged;

		internal DropDownCalendar(DateView owner)
		{
			this._owner = owner;
		}

		/// <summary>The calendar of the drop-down.</summary>
		internal CalendarView CalendarView
		{
			get { return this.GetCalendarView(); }
		}

		/// <summary>The calendar, built with the drop-down's starting settings on first use.</summary>
		internal CalendarView GetCalendarView()
		{
			if (this._calendarView == null)
			{
				this._calendarView = new CalendarView(true);
				CalendarData data = this._calendarView.Data;
				data.CalendarDimensions = DEFAULT_CALENDAR_DIMENSIONS;
				data.BorderStyle = BorderStyle.FixedSingle;
				data.MonthMargins = DEFAULT_MONTH_MARGINS;
				data.ShowNavigator = CalendarNavigators.Outlook;
			}
			return this._calendarView;
		}

		/// <summary>The calendar to show in the drop-down (the kept one, with the drop-down font).</summary>
		internal CalendarView CreateCalendarView()
		{
			CalendarView view = this.GetCalendarView();
			view.Data.Font = this.Font;
			return view;
		}

		/// <summary>The size the calendar wants.</summary>
		internal Size PreferredSize
		{
			get { return this.GetCalendarView().Data.PreferredSize; }
		}

		/// <summary>Puts a date into MinDate..MaxDate.</summary>
		internal void AdustDateAccordingToMinAndMaxDate(ref DateTime? date)
		{
			if (!date.HasValue)
			{
				return;
			}
			DateTime? min = this.MinDate;
			DateTime? max = this.MaxDate;
			if (min.HasValue && date.Value < min.Value)
			{
				date = min;
			}
			else if (max.HasValue && date.Value > max.Value)
			{
				date = max;
			}
		}

		/// <summary>Starts a swipe on the calendar.</summary>
		internal void PanBegain(Point point)
		{
			this._panStart = point;
		}

		/// <summary>Ends a swipe: a long enough swipe to the left shows the next months, to the right the previous.</summary>
		internal void PanEnd(Point point)
		{
			if (!this._panStart.HasValue)
			{
				return;
			}
			int dx = point.X - this._panStart.Value.X;
			this._panStart = null;
			if (Math.Abs(dx) < PanDistance || this._calendarView == null)
			{
				return;
			}
			CalendarUnitView.ScrollLevel level = this.CalendarType == CalendarType.YearMonth ? CalendarUnitView.ScrollLevel.Year : CalendarUnitView.ScrollLevel.Month;
			this._calendarView.Scroll(dx < 0 ? 1 : -1, level, true, false);
		}

		public Color BackColor
		{
			get { return this.CalendarView.Data.BackColor; }
			set { this.CalendarView.Data.BackColor = value.IsEmpty ? DEFAULT_BACK_COLOR : value; }
		}

		public Image BackgroundImage
		{
			get { return this.CalendarView.Data.BackgroundImage; }
			set { this.CalendarView.Data.BackgroundImage = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ImageRender.NormalizeMultipleFrameImage(value); }
		}

		public ImageLayout BackgroundImageLayout
		{
			get { return this.CalendarView.Data.BackgroundImageLayout; }
			set { this.CalendarView.Data.BackgroundImageLayout = value; }
		}

		/// <summary>The calendar's font; by default the date editor's.</summary>
		public Font Font
		{
			get { return this._font ?? (this._owner != null ? this._owner.Font : Control.DefaultFont); }
			set
			{
				this._font = value;
				if (this._calendarView != null)
				{
					this._calendarView.Data.Font = this.Font;
				}
			}
		}

		internal bool ShouldSerializeFont()
		{
			return this._font != null;
		}

		internal void ResetFont()
		{
			this.Font = null;
		}

		public Cursor Cursor
		{
			get { return this._cursor ?? Cursors.Default; }
			set { this._cursor = value; }
		}

		[DefaultValue(CalendarType.MonthDay)]
		public CalendarType CalendarType
		{
			get { return this.CalendarView.Data.CalendarType; }
			set
			{
				if (!Enum.IsDefined(typeof(CalendarType), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarType));
				}
				if (this.CalendarView.Data.CalendarType != value)
				{
					this.CalendarTypeChanging?.Invoke(this, EventArgs.Empty);
					this.CalendarView.Data.CalendarType = value;
					this.CalendarTypeChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public Size CalendarDimensions
		{
			get { return this.CalendarView.Data.CalendarDimensions; }
			set
			{
				// Each side at least 1, and no more than 12 months at once.
				if (value.Height < 1 || value.Width < 1 || value.Height * value.Width > 12)
				{
					throw new ArgumentException(SR.GetString("InvalidArgument", "CalendarDimensions", value));
				}
				if (value != this.CalendarView.Data.CalendarDimensions)
				{
					this.CalendarDimensionsChanging?.Invoke(this, EventArgs.Empty);
					this.CalendarView.Data.CalendarDimensions = value;
					this.CalendarDimensionsChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		[DefaultValue(true)]
		public bool EnableScrollAnimation
		{
			get { return this.CalendarView.Data.EnableScrollAnimation; }
			set { this.CalendarView.Data.EnableScrollAnimation = value; }
		}

		[DefaultValue(false)]
		public bool EnableTouchZoom
		{
			get { return this.CalendarView.Data.EnableTouchZoom; }
			set { this.CalendarView.Data.EnableTouchZoom = value; }
		}

		/// <summary>Whether the mouse wheel turns the calendar.</summary>
		[DefaultValue(true)]
		public bool NavigateOnWheel
		{
			get { return this.CalendarView.ScrollOnMouseWheel; }
			set { this.CalendarView.ScrollOnMouseWheel = value; }
		}

		public string[] ActiveHolidayStyles
		{
			get { return this.CalendarView.Data.ActiveHolidayStyles; }
			
			set { this.CalendarView.Data.ActiveHolidayStyles = value; }
		}

		public AllowSelection AllowSelection
		{
			get { return this.CalendarView.Data.AllowSelection; }

			set
			{
				if (!Enum.IsDefined(typeof(AllowSelection), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));
				}
				if (this.CalendarView.Data.AllowSelection != value)
				{
					this.CalendarView.Data.AllowSelection = value;
				}

			}
		}

		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return this.CalendarView.Data.BorderStyle; }
			
			set 
			{ 
				if (!Enum.IsDefined(typeof(System.Windows.Forms.BorderStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.BorderStyle));
				}
				if (this.CalendarView.Data.BorderStyle != value)
				{
					this.CalendarView.Data.BorderStyle = value; 
				}
			}
		}

		public System.Windows.Forms.Padding CalendarMargins
		{
			get	{ return this.CalendarView.Data.CalendarMargins; }

			set
			{
				if (!this.CalendarView.Data.CalendarMargins.Equals(value))
				{
					this.CalendarView.Data.CalendarMargins = value; 
				}
			}
		}

		public CalendarYear CalendarYear
		{
			get { return this.CalendarView.Data.CalendarYear; }

			set
			{
				if (!Enum.IsDefined(typeof(CalendarYear), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));
				}
				if (this.CalendarView.Data.CalendarYear != value)
				{
					this.CalendarView.Data.CalendarYear = value;
					// A change of calendar year repaints the control at once. The other appearance
					// setters leave repainting to the view.
					this.CalendarView.Refresh();
				}
			}

		}

		public Style ControlStyle
		{
			get { return this.CalendarView.Data.ControlStyle; }
			set{ this.CalendarView.Data.ControlStyle = value; }
		}

		public EmptyRows EmptyRows
		{
			get { return this.CalendarView.Data.EmptyRows; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(EmptyRows), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(EmptyRows));
				}
				if (this.CalendarView.Data.EmptyRows != value)
				{
					this.CalendarView.Data.EmptyRows = value;
				}
			}

		}

		public DayOfWeek FirstDayOfWeek
		{
			get { return this.CalendarView.Data.FirstDayOfWeek; }
			
			set
			{
				if (!Enum.IsDefined(typeof(DayOfWeek), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeek));
				}
				if (this.CalendarView.Data.FirstDayOfWeek != value)
				{
					this.CalendarView.Data.FirstDayOfWeek = value;
				}
			}
		}

		public Months FirstFiscalMonth
		{
			get { return this.CalendarView.Data.FirstFiscalMonth; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (value != this.CalendarView.Data.FirstFiscalMonth)
				{
					this.CalendarView.Data.FirstFiscalMonth = value;
				}
			}
		}

		public Months FirstMonthInView
		{
			get { return this.CalendarView.Data.FirstMonthInView; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (this.CalendarView.Data.FirstMonthInView != value)
				{
					this.CalendarView.Data.FirstMonthInView = value;
				}
			}
		}

		public System.Windows.Forms.FlatStyle FlatStyle
		{
			get { return this.CalendarView.Data.FlatStyle; }
			
			set
			{
				if (!Enum.IsDefined(typeof(System.Windows.Forms.FlatStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.FlatStyle));
				}
				this.CalendarView.Data.FlatStyle = value;
			}
		}

		public DateTime? FocusDate
		{
			get { return this.CalendarView.Data.FocusDate; }
			
			set 
			{ 
				// Null is rejected, although the getter can still return null from the view data.
				if (!value.HasValue)
					throw new ArgumentNullException("value");
	
					DateTime val = value.Value;

				if (this.CalendarView.Data.FocusDate != val)
				{
					this.CalendarView.Data.FocusDate = val;
				}
			}
		}

		public FocusRectangle FocusRectangle
		{
			get { return this.CalendarView.Data.FocusRectangle; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(FocusRectangle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));
				}
				if (this.CalendarView.Data.FocusRectangle != value)
				{
					this.CalendarView.Data.FocusRectangle = value;
				}
			}

		}

		public string HeaderFormat
		{
			get { return this.CalendarView.Data.HeaderFormat; }
			
			set 
			{ 
				if (this.CalendarView.Data.HeaderFormat != value)
				{
					this.CalendarView.Data.HeaderFormat = value;
				}
			}
		}

		public int HeaderHeight
		{
			get { return this.CalendarView.Data.HeaderHeight; }

			set 
			{ 
				// Zero is allowed. Only negative heights throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (this.CalendarView.Data.HeaderHeight != value)
				{
					this.CalendarView.Data.HeaderHeight = value; 
				}
			}
		}

		public Style HeaderStyle
		{
			get { return this.CalendarView.Data.HeaderStyle; }
			set{ this.CalendarView.Data.HeaderStyle = value; }
		}

		public HolidayStyleCollection HolidayStyles
		{
			get { return this.CalendarView.Data.HolidayStyles; }
			set{ this.CalendarView.Data.HolidayStyles = value; }
		}

		public System.Windows.Forms.Padding InnerMargins
		{
			get { return this.CalendarView.Data.MonthMargins; }
			
			set
			{
				if (!this.CalendarView.Data.MonthMargins.Equals(value))
				{
					this.CalendarView.Data.MonthMargins = value; 
				}
			}
		}

		public Size InnerSpace
		{
			get { return this.CalendarView.Data.InnerSpace; }
			
			set 
			{ 
				// Both width and height must be zero or more. Zero removes the spacing.
				if (value.Width < 0 || value.Height < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (!this.CalendarView.Data.InnerSpace.Equals(value))
				{
					this.CalendarView.Data.InnerSpace = value; 
				}
			}

		}

		public Style ItemStyle
		{
			get { return this.CalendarView.Data.ItemStyle; }
			set{ this.CalendarView.Data.ItemStyle = value; }
		}

		public Style LegendStyle
		{
			get { return this.CalendarView.Data.LegendStyle; }
			set{ this.CalendarView.Data.LegendStyle = value; }
		}

		public Grid Lines
		{
			get { return this.CalendarView.Data.Lines; }
			set{ this.CalendarView.Data.Lines = value; }
		}

		public DateTime? MaxDate
		{
			get { return this.CalendarView.Data.MaxDate; }
			
			set 
			{ 
				// A null maximum is rejected here, even though the property type allows null.
				if (!value.HasValue)
					throw new ArgumentNullException("value");

					DateTime val = value.Value;

				// The lifted comparison with a null MinDate yields false, so no range check
				// against MinDate happens then. Because MinDate may not exceed MaxDate and vice
				// versa, shifting the range later needs MaxDate set first, and shifting it earlier
				// needs MinDate set first. For example, moving from 2000–2010 to 2020–2030 by
				// setting MinDate = 2020 first throws.
				if (val < MINDATE 
					|| (value < MinDate))
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (this.CalendarView.Data.MaxDate != val)
				{
					this.CalendarView.Data.MaxDate = val; 
				}

			}
		}

		public DateTime? MinDate
		{
			get { return this.CalendarView.Data.MinDate; }
			
			set 
			{ 
				if (!value.HasValue)
					throw new ArgumentNullException("value");

					DateTime val = value.Value;

				// MinDate must not be later than the current MaxDate. A null MaxDate makes the
				// comparison false and skips this check.
				if (val < MINDATE || (value > MaxDate))
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (this.CalendarView.Data.MinDate != val)
				{
					this.CalendarView.Data.MinDate = val; 
				}

			}
		}

		public NavigatorOrientation NavigatorOrientation
		{
			get { return this.CalendarView.Data.NavigatorOrientation; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(NavigatorOrientation), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(NavigatorOrientation));
				}
				if (this.CalendarView.Data.NavigatorOrientation != value)
				{
					this.CalendarView.Data.NavigatorOrientation = value;
				}
			}

		}

		public string OverrideTipText
		{
			get { return this.CalendarView.Data.OverrideTipText; }
			
			set 
			{ 
				if (value != this.CalendarView.Data.OverrideTipText)
				{
					this.CalendarView.Data.OverrideTipText = value; 
				}
			}

		}

		public int ScrollRate
		{
			get { return this.CalendarView.Data.ScrollRate; }

			set 
			{ 
				// Zero is accepted. Only negative rates throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}
				if (this.CalendarView.Data.ScrollRate != value)
				{
					this.CalendarView.Data.ScrollRate = value; 
				}
			}

		}

		public ScrollTipAlignment ScrollTipAlign
		{
			get { return this.CalendarView.Data.ScrollTipAlign; }
			
			set 
			{ 
				if (!Enum.IsDefined(typeof(ScrollTipAlignment), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(ScrollTipAlignment));
				}
				if (this.CalendarView.Data.ScrollTipAlign != value)
				{
					this.CalendarView.Data.ScrollTipAlign = value;
				}
			}
		}

		public DateTime? SelectedDate
		{
			get { return this.CalendarView.Data.SelectedDate; }

			set
			{
				// The nullable comparison treats null and a date as different, so clearing the
				// selection to null still reaches the view. Equal values are skipped, which keeps
				// SelectedDateChanged from firing when nothing changed.
				if (this.CalendarView.Data.SelectedDate != value)
				{
					this.CalendarView.Data.SelectedDate = value;
				}
			}
		}

		public SubStyle SelectionStyle
		{
			get{ return this.CalendarView.Data.SelectionStyle; }
			set{ this.CalendarView.Data.SelectionStyle = value; }
		}

		public bool ShowHeader
		{
			get { return this.CalendarView.Data.ShowHeader; }
			
			set 
			{ 
				if (this.CalendarView.Data.ShowHeader != value)
				{
					this.CalendarView.Data.ShowHeader = value;
				}
			}

		}

		public CalendarNavigators ShowNavigator
		{
			get { return this.CalendarView.Data.ShowNavigator; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(CalendarNavigators), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarNavigators));
				}
				if (this.CalendarView.Data.ShowNavigator != value)
				{
					this.CalendarView.Data.ShowNavigator = value;
				}
			}

		}

		public bool ShowScrollTip
		{
			get { return this.CalendarView.Data.ShowScrollTip; }
			
			set 
			{ 
				if (this.CalendarView.Data.ShowScrollTip != value)
				{
					this.CalendarView.Data.ShowScrollTip = value;
				}
			}

		}

		public bool ShowToday
		{
			get { return this.CalendarView.Data.ShowToday; }
			set { this.CalendarView.Data.ShowToday = value; }
		}

		public bool ShowTodayMark
		{
			get { return this.CalendarView.Data.ShowTodayMark; }
			set { this.CalendarView.Data.ShowTodayMark = value; }
		}

		public bool ShowTrailing
		{
			get { return this.CalendarView.Data.ShowTrailing; }
			
			set 
			{ 
				if (this.CalendarView.Data.ShowTrailing != value)
				{
					this.CalendarView.Data.ShowTrailing = value;
				}
			}

		}

		public bool ShowWeekNumber
		{
			get { return this.CalendarView.Data.ShowWeekNumber; }
			set { this.CalendarView.Data.ShowWeekNumber = value; }
		}

		public bool ShowZoomButton
		{
			get { return this.CalendarView.Data.ShowZoomButton; }
			set { this.CalendarView.Data.ShowZoomButton = value; }
		}

		public Color SingleBorderColor
		{
			get { return this.CalendarView.Data.SingleBorderColor; }
			set { this.CalendarView.Data.SingleBorderColor = value; }
		}

		public int TipInterval
		{
			get { return this.CalendarView.Data.TipInterval; }
			
			set 
			{ 
				// Zero is accepted. Only negative intervals throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}
				if (value != this.CalendarView.Data.TipInterval)
				{
					this.CalendarView.Data.TipInterval = value; 
				}
			}
		}

		public Style TitleStyle
		{
			get { return this.CalendarView.Data.TitleStyle; }
			set{ this.CalendarView.Data.TitleStyle = value; }
		}

		public Image TodayImage
		{
			get { return this.CalendarView.Data.TodayImage; }
			set { this.CalendarView.Data.TodayImage = value; }
		}

		public Color TodayMarkColor
		{
			get { return this.CalendarView.Data.TodayMarkColor; }
			set { this.CalendarView.Data.TodayMarkColor = value; }
		}

		public SubStyle TrailingStyle
		{
			get { return this.CalendarView.Data.TrailingStyle; }
			set{ this.CalendarView.Data.TrailingStyle = value; }
		}

		public bool UseControlStyle
		{
			get { return this.CalendarView.Data.UseControlStyle; }
			
			set 
			{ 
				if (this.CalendarView.Data.UseControlStyle != value)
				{
					this.CalendarView.Data.UseControlStyle = value;
				}
			}

		}

		public bool UseHeaderFormat
		{
			get { return this.CalendarView.Data.UseHeaderFormat; }
			
			set 
			{ 
				if (this.CalendarView.Data.UseHeaderFormat != value)
				{
					this.CalendarView.Data.UseHeaderFormat = value;
				}
			}
		}

		public WeekdaysStyle Weekdays
		{
			get {return this.CalendarView.Data.Weekdays;}
			set {this.CalendarView.Data.Weekdays = value; }
		}

		/// <summary>Switches the calendar between days and months, as a pinch on the drop-down does.</summary>
		public bool Zoom(CalendarType calendarType)
		{
			return this.CalendarView.Zoom(calendarType);
		}

		public Style WeekNumberStyle
		{
			get { return this.CalendarView.Data.WeekIndexStyle; }
			set{ this.CalendarView.Data.WeekIndexStyle = value; }
		}

		public YearMonthFormat YearMonthFormat
		{
			get { return this.CalendarView.Data.YearMonthFormat; }
			set { this.CalendarView.Data.YearMonthFormat = value; }
		}
		#region Reset and ShouldSerialize

		internal void ResetActiveHolidayStyles() { this.ActiveHolidayStyles = new string[0]; }
		internal void ResetCalendarDimensions() { this.CalendarDimensions = DEFAULT_CALENDAR_DIMENSIONS; }
		internal void ResetCalendarMargins() { this.CalendarMargins = DEFAULT_CALENDAR_MARGINS; }
		internal void ResetControlStyle() { this.ControlStyle = (Style)DEFAULT_CONTROL_STYLE.Clone(); }
		internal void ResetHeaderStyle() { this.HeaderStyle = (Style)DEFAULT_HEADER_STYLE.Clone(); }
		internal void ResetInnerMargins() { this.InnerMargins = DEFAULT_MONTH_MARGINS; }
		internal void ResetInnerSpace() { this.InnerSpace = DEFAULT_INNER_SPACE; }
		internal void ResetItemStyle() { this.ItemStyle = (Style)DEFAULT_ITEM_STYLE.Clone(); }
		internal void ResetLegendStyle() { this.LegendStyle = (Style)DEFAULT_LEGEND_STYLE.Clone(); }
		internal void ResetLines() { this.Lines = (Grid)DEFAULT_LINES.Clone(); }
		internal void ResetMaxDate() { this.MaxDate = DEFAULT_MAX_DATE; }
		internal void ResetMinDate() { this.MinDate = DEFAULT_MIN_DATE; }
		internal void ResetSelectionStyle() { this.SelectionStyle = (SubStyle)DEFAULT_SELECTION_STYLE.Clone(); }
		internal void ResetTitleStyle() { this.TitleStyle = (Style)DEFAULT_TITLE_STYLE.Clone(); }
		internal void ResetTodayImage() { this.TodayImage = TodayLegend.DefaultTodayImage; }
		internal void ResetTodayMarkColor() { this.TodayMarkColor = DEFAULT_TODAY_MARK_COLOR; }
		internal void ResetTrailingStyle() { this.TrailingStyle = (SubStyle)DEFAULT_TRAILING_STYLE.Clone(); }
		internal void ResetWeekdays() { this.Weekdays = (WeekdaysStyle)DEFAULT_WEEK_DAYS.Clone(); }
		internal void ResetWeekNumberStyle() { this.WeekNumberStyle = (Style)DEFAULT_WEEK_NUMBER_STYLE.Clone(); }
		internal void ResetYearMonthFormat() { this.YearMonthFormat = (YearMonthFormat)DEFAULT_YEAR_MONTH_FORMAT.Clone(); }

		/// <summary>Whether any setting differs from a new drop-down calendar's.</summary>
		internal bool ShouldSerializeSelf()
		{
			return this.ShouldSerializeFont()
				|| this._cursor != null
				|| this.CalendarDimensions != DEFAULT_CALENDAR_DIMENSIONS
				|| !this.CalendarMargins.Equals(DEFAULT_CALENDAR_MARGINS)
				|| !this.InnerMargins.Equals(DEFAULT_MONTH_MARGINS)
				|| this.InnerSpace != DEFAULT_INNER_SPACE
				|| this.BackColor != DEFAULT_BACK_COLOR
				|| this.SingleBorderColor != DEFAULT_SINGLE_BORDER_COLOR
				|| this.TodayMarkColor != DEFAULT_TODAY_MARK_COLOR
				|| this.CalendarType != CalendarType.MonthDay
				|| !this.ControlStyle.Equals(DEFAULT_CONTROL_STYLE)
				|| !this.ItemStyle.Equals(DEFAULT_ITEM_STYLE)
				|| !this.HeaderStyle.Equals(DEFAULT_HEADER_STYLE)
				|| !this.TitleStyle.Equals(DEFAULT_TITLE_STYLE)
				|| (this.SelectionStyle != null && !this.SelectionStyle.Equals(DEFAULT_SELECTION_STYLE))
				|| (this.TrailingStyle != null && !this.TrailingStyle.Equals(DEFAULT_TRAILING_STYLE));
		}

		/// <summary>Puts every setting back to a new drop-down calendar's.</summary>
		internal void ResetSelf()
		{
			this._font = null;
			this._cursor = null;
			this.CalendarType = CalendarType.MonthDay;
			this.ResetCalendarDimensions();
			this.ResetCalendarMargins();
			this.ResetInnerMargins();
			this.ResetInnerSpace();
			this.BackColor = DEFAULT_BACK_COLOR;
			this.SingleBorderColor = DEFAULT_SINGLE_BORDER_COLOR;
			this.ResetTodayMarkColor();
			this.ResetControlStyle();
			this.ResetItemStyle();
			this.ResetHeaderStyle();
			this.ResetTitleStyle();
			this.ResetSelectionStyle();
			this.ResetTrailingStyle();
			this.ResetWeekdays();
			this.ResetWeekNumberStyle();
			this.ResetLegendStyle();
			this.ResetYearMonthFormat();
			this.ResetLines();
		}

		#endregion
	}
}
