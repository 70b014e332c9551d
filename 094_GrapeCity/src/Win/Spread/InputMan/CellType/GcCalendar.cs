using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;

using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Calendar 
	/// </summary>
	[DefaultProperty("SelectedDate"), DefaultEvent("ClickDate"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [System.ComponentModel.DefaultBindingProperty("SelectedDate")]
	internal class GcCalendar : GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase, ISupportInitialize
	{

		/// <summary>
		/// This is the default control size returned by DefaultSize. It is also the starting value
		/// of _cacheSize.
		/// </summary>
		internal static Size DefSize = new Size(180, 180);

		internal static DateTime	MAXDATE		= DateTime.MaxValue;
		internal static DateTime	MINDATE		= DateTime.MinValue;

		private bool _adjustingSize = false;
		private bool _noEvents = false;
		private Views.CalendarView _calendarView = null;

		private bool _setnull = false;
		#region Event

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler AutoSizeChanged;
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event ClickDateEventHandler ClickDate;
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event ClickDateEventHandler DoubleClickDate;
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler SelectedDateChanged;
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler FocusDateChanged;
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event ScrolledEventHandler Scrolled;

		#endregion	//Event

		#region Constructors


		/// <summary>
		/// Shows the splash dialog.
		/// </summary>
		public void AboutBox()
		{
			SplashForm f = new SplashForm();
			((Form)f).ShowDialog();
		}

		/// <summary>
		/// Initializes a instance of <see cref="Calendar"/>.
		/// </summary>
		public GcCalendar(): this(new Views.CalendarView(true))
		{
		}


		private Size _cacheSize = new Size(0, 0);

		/// <summary>
		/// Initializes a instance of <see cref="Calendar"/> with <see cref="Views.CalendarView"/> instance.
		/// </summary>
		/// <param name="calView"></param>
		internal GcCalendar(Views.CalendarView calView) 
		{
			InitializeComponent(calView);
		}


		#endregion


		void InitializeComponent(Views.CalendarView calView)
		{
			_calendarView = calView;

			DataBindings.CollectionChanged += new CollectionChangeEventHandler(this.DataBindingCollectionChanged);

			#region Set Control Styles

			SetStyle(ControlStyles.Opaque, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);


			#endregion //SetStyle

			((IElement)this).Children.Add(calView);


			_calendarView.Scrolled += new ScrolledEventHandler(this.OnInnerScrolled);
			_calendarView.Data.FocusDateChanged += new EventHandler(this.OnInnerFocusDateChanged);
			_calendarView.Data.SelectedDateChanged += new EventHandler(this.OnInnerSelectedDateChanged);

			_calendarView.Data.FlatStyle = System.Windows.Forms.FlatStyle.Standard;


			_calendarView.ClickDate +=new ClickDateEventHandler(this.OnInnerClickDate);
			_calendarView.DoubleClickDate += new ClickDateEventHandler(this.OnInnerDoubleClickDate);

			this.BackColor = _calendarView.Data.BackColor = SystemColors.Window;
			this.ForeColor = _calendarView.Data.ForeColor = SystemColors.ControlText;

			_cacheSize = this.Size;

			_calendarView.Size = this.Size;
		}
		
		#region Data Binding

		private void DataBindingCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			switch (e.Action)
			{
				case CollectionChangeAction.Add:
					((Binding)e.Element).Format += new ConvertEventHandler(this.DateTime2DateTimeEx);
					((Binding)e.Element).Parse += new ConvertEventHandler(this.DateTimeEx2DateTime);
					break;
				case CollectionChangeAction.Remove:
					// イベント削除
					((Binding)e.Element).Format -= new ConvertEventHandler(this.DateTime2DateTimeEx);
					((Binding)e.Element).Parse -= new ConvertEventHandler(this.DateTimeEx2DateTime);
					break;
			}
		}


		private void DateTime2DateTimeEx(object sender, ConvertEventArgs cevent)
		{
			if (sender is Binding)
			{
				Binding bind = (Binding)sender;
				if (cevent.DesiredType == (typeof(DateTime)))
				{
					// When a bound data source holds DBNull for SelectedDate, the value is turned
					// into DateTime.MinValue. This only happens when the binding asks for a
					// DateTime. Other properties, and other target types, pass DBNull through
					// unchanged.
					if (cevent.Value == System.DBNull.Value && bind.PropertyName == "SelectedDate") {
						_setnull = true;
						cevent.Value = DateTime.MinValue;
						return;
					}
					if (cevent.Value is DateTime)
						cevent.Value = (DateTime)cevent.Value;
				}
			}
		}

		#endregion	// Data Binding


		public DateTime? DateFromPoint(int x, int y)
		{
			return DateFromPoint(new Point(x, y));
		}

		public DateTime? DateFromPoint(Point point)
		{
			return _calendarView.DateFromPoint(point);
		}

		public DateTime[] GetDatesInView(PickDays type)
		{
			DateTime first;
			DateTime last;

			_calendarView.GetDatesInView(out first, out last, type);
			
			// TimeSpan.Days counts whole days, so the list includes both ends. For example, first
			// = Mar 1 and last = Mar 31 give Days 30, so 31 dates. Each date keeps first's time of
			// day. If last falls on the next day at an earlier clock time, the partial day is
			// dropped. If last is more than a day before first, the negative length makes the
			// array allocation throw.
			TimeSpan span = (last - first);
			int days = span.Days + 1;

			DateTime[] dates = new DateTime[days];
			for (int i = 0; i < days; i++)
				dates[i] = first.AddDays(i);

			return dates;
			
		}

		public DateTime[] GetDatesInView()
		{
			// NormalDay is used as the default pick type.
			return GetDatesInView(PickDays.NormalDay);
		}

		public DayOfWeek DayOfWeekFromPoint(int x, int y)
		{
			return DayOfWeekFromPoint(new Point(x, y));
		}

		public DayOfWeek DayOfWeekFromPoint(Point point)
		{
			return _calendarView.DayOfWeekFromPoint(point);
		}

		#region ISupportInitialize Member

		void ISupportInitialize.EndInit()
		{
			_noEvents = false;
		}

		void ISupportInitialize.BeginInit()
		{
			// While initializing, the public events (click, date, scroll, size, text, font,
			// AutoSize) are suppressed. There is no nesting count, so the first EndInit turns
			// events back on. Events suppressed in between are not replayed.
			_noEvents = true;
		}

		#endregion
		#region turn off some Escape related events & Enter related





		/// <summary>
		/// Marks the specified key as an input key.
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool IsInputKey(System.Windows.Forms.Keys keyData)
		{
			// Masking with KeyCode ignores modifiers, so Shift+Escape counts as Escape too. When
			// the hosting form has a CancelButton, Escape is left to the form. Otherwise the
			// calendar takes it as input. These checks are only made when Container is set.
			if ((keyData & Keys.KeyCode) == Keys.Escape && Container !=null)
			{
				if (((Control) Container).FindForm()!=null &&
					((Control) Container).FindForm().CancelButton!=null)
					return false;
			}

			// Enter goes to the form's AcceptButton when one exists. Otherwise the calendar keeps
			// it.
			if ((keyData & Keys.KeyCode) == Keys.Enter && Container !=null)
			{
				if (((Control) Container).FindForm()!=null &&
					((Control) Container).FindForm().AcceptButton!=null)
					return false;
			}


			// Tab is never an input key, so focus navigation between controls keeps working.
			if ((keyData & Keys.KeyCode) == Keys.Tab)
				return false;

			return true;
		}


		/// <summary>
		/// Marks the specified key as an InputChar key.
		/// </summary>
		/// <param name="charCode"></param>
		/// <returns></returns>
		protected override bool IsInputChar(char charCode)
		{
			// This mirrors IsInputKey for character messages, so ESC is not consumed when a
			// CancelButton exists.
			if (charCode == 27 && Container !=null)	// ESC 
			{
				if (((Control) Container).FindForm()!=null &&
					((Control) Container).FindForm().CancelButton!=null)
					return false;
			}

			// Both CR (13) and LF (10) count as Enter here. They are left to the AcceptButton when
			// one exists.
			if ((charCode == 13 || charCode == 10) && Container !=null)
			{
				if (((Control) Container).FindForm()!=null &&
					((Control) Container).FindForm().AcceptButton!=null)
					return false;
			}


			if (charCode == 9)	// Tab
				return false;

			return true;

		}
		#endregion	//turn off some Escape related events


		/// <summary>
		/// Loads predefined calendar-design into the calendar.
		/// </summary>
		/// <param name="template"></param>
		[Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
		public void LoadTemplate(Templates template)
		{
			_calendarView.Data.LoadTemplate(template);
		}

		#region Adjust DateTime Data


		private void DateTimeEx2DateTime(object sender, ConvertEventArgs cevent)
		{
			if (sender is Binding && cevent.Value is DateTime)
				cevent.Value = (DateTime)cevent.Value;
		}


		#endregion	// Adjust DateTime Data

		/// <summary>
		///  Change CalendarDimensions with specified <see cref="CalendarType"/>.
		/// </summary>
		/// <returns></returns>
		/// <param name="calendarType"></param>
		public bool Zoom(CalendarType calendarType)
		{
			return _calendarView.Zoom(calendarType);
		}

		#region Property

		/// <summary>
		/// Gets or sets calendar-size. 
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Size CalendarDimensions
		{
			get	{ return _calendarView.Data.CalendarDimensions; }

			set
			{
				// Each side must be at least 1, and no more than 12 months may be shown at once.
				// For example, 3×4 = 12 is accepted, while 4×4 = 16 throws.
				if (value.Height < 1 || value.Width < 1 || value.Height * value.Width > 12)
					throw new System.ArgumentException("Invlaid value.");

				if (value != _calendarView.Data.CalendarDimensions)
					_calendarView.Data.CalendarDimensions = value;
			}
				
		}

		[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
		public new Size Size
		{
			get
			{
				return base.Size;
			}

			set
			{
				if (base.Size != value)
				{
					base.Size = value;
				}
				// _cacheSize remembers the last size set by the user rather than by AutoSize, so
				// turning AutoSize off can restore it. This property hides Control.Size with new.
				// A set made through a Control or base-type reference bypasses this code and is
				// not cached.
				if (!_adjustingSize)
				{
					_cacheSize = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets list of StyleNames of holiday to display.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public string[] ActiveHolidayStyles
		{
			get { return _calendarView.Data.ActiveHolidayStyles; }
			
			set { _calendarView.Data.ActiveHolidayStyles = value; }
		}

		/// <summary>
		/// Gets or sets the selection type for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(AllowSelection.Anyday)]
		public AllowSelection AllowSelection
		{
			get { return _calendarView.Data.AllowSelection; }

			set
			{
				if (!Enum.IsDefined(typeof(AllowSelection), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));
				}
				if (_calendarView.Data.AllowSelection != value)
				{
					_calendarView.Data.AllowSelection = value;
				}

			}
		}


		/// <summary>
		/// Determines whether the Size of <see cref="Calendar"/> is automatically resized to display its entire content.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(false)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }

			// Steps happen in this order. base.AutoSize changes first. Turning it off restores the
			// cached user size; when nothing was cached (Size.Empty), the current size is kept.
			// Turning it on applies the preferred size with _adjustingSize raised, so the
			// preferred size never overwrites the cached user size. AutoSizeChanged is raised only
			// when the value actually changes.
			set
			{
				if (base.AutoSize != value)
				{
					base.AutoSize = value;
					if (!value && _cacheSize != Size.Empty)
					{
						this.Size = _cacheSize;
					}
					if (value)
					{
						_adjustingSize = true;
						this.Size = _calendarView.Data.PreferredSize;
						_adjustingSize = false;
					}

					OnAutoSizeChanged(this, EventArgs.Empty);
				}
			}
		}


		/// <summary>
		/// Gets or sets calendar's back color. 
		/// </summary>
		public override Color BackColor
		{
			get { return base.BackColor; }
			
			set
			{
				// base is set first, then the view data. base then takes back whatever value the
				// data ended up holding, so the control and the view report the same color.
				base.BackColor = value;
				_calendarView.Data.BackColor = value;
				base.BackColor = _calendarView.Data.BackColor;
			}
		}


		/// <summary>
		/// Gets or sets the background image displayed in the calendar.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public override System.Drawing.Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			
			set
			{
				// The normalized image is stored on both the control and the view data, so both
				// hold the same object.
				value = ImageRender.NormalizeMultipleFrameImage(value);

				base.BackgroundImage = value;
				_calendarView.Data.BackgroundImage = value; 
			}
		}


		/// <summary>
		/// Gets or sets the background image layout used for the calendar.
		/// </summary>
		public override System.Windows.Forms.ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			
			set
			{
				base.BackgroundImageLayout = value;
				_calendarView.Data.BackgroundImageLayout = value;
			}
		}

		/// <summary>
		/// Gets or sets the border for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(System.Windows.Forms.BorderStyle.Fixed3D)]
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return _calendarView.Data.BorderStyle; }
			
			set 
			{ 
				if (!Enum.IsDefined(typeof(System.Windows.Forms.BorderStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.BorderStyle));
				}
				if (_calendarView.Data.BorderStyle != value)
				{
					_calendarView.Data.BorderStyle = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the margin to arrange calendars.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public System.Windows.Forms.Padding CalendarMargins
		{
			get	{ return _calendarView.Data.CalendarMargins; }

			set
			{
				if (!_calendarView.Data.CalendarMargins.Equals(value))
				{
					_calendarView.Data.CalendarMargins = value; 
				}
			}
		}


		/// <summary>
		/// Gets or sets type of calendar.
		/// </summary>
		[DefaultValue(CalendarType.MonthDay)]
		public CalendarType CalendarType
		{
			get { return _calendarView.Data.CalendarType; }
			set { _calendarView.Data.CalendarType = value; }
		}

		/// <summary>
		/// Gets or sets year of calendar.
		/// </summary>
		[DefaultValue(CalendarYear.Normal), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public CalendarYear CalendarYear
		{
			get { return _calendarView.Data.CalendarYear; }

			set
			{
				if (!Enum.IsDefined(typeof(CalendarYear), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));
				}
				if (_calendarView.Data.CalendarYear != value)
				{
					_calendarView.Data.CalendarYear = value;
					// A change of calendar year repaints the control at once. The other appearance
					// setters leave repainting to the view.
					this.Refresh();
				}
			}

		}


		/// <summary>
		/// Gets or sets the style for the entire <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Style ControlStyle
		{
			get { return _calendarView.Data.ControlStyle; }
			set{ _calendarView.Data.ControlStyle = value; }
		}


		[DefaultValue(true)]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool ShowContextMenu
		{
			get { return _calendarView.Data.ShowContextMenu; }

			set 
			{ 
				if (_calendarView.Data.ShowContextMenu != value)
				{
					_calendarView.Data.ShowContextMenu = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the shortcut menu for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public override ContextMenuStrip ContextMenuStrip
		{
			get { return base.ContextMenuStrip; }
			
			set
			{
				base.ContextMenuStrip = value;
				// The same strip is given to the child view, so right-clicks on the view open it
				// too.
				_calendarView.ContextMenuStrip = value; 
			}
		}

		
		protected override Size DefaultSize
		{
			get { return DefSize; }
		}

		/// <summary>
		/// Gets or sets value for the appearance of filling blank rows in calendar.
		/// </summary>
		[DefaultValue(EmptyRows.StartEmpty), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public EmptyRows EmptyRows
		{
			get { return _calendarView.Data.EmptyRows; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(EmptyRows), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(EmptyRows));
				}
				if (_calendarView.Data.EmptyRows != value)
				{
					_calendarView.Data.EmptyRows = value;
				}
			}

		}


		/// <summary>
		/// Gets or sets value whether calendar is allowed to enable.
		/// </summary>
		[DefaultValue(true), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public new bool Enabled
		{
			get { return base.Enabled; }
			set
			{
				// Enabled is set on the child view and the control together. This hides
				// Control.Enabled, so a set through a Control reference does not reach the view.
				_calendarView.Enabled = base.Enabled = value; 
			}
		}


		/// <summary>
		/// Gets or sets calendar's rendering value.
		/// </summary>
		[DefaultValue(System.Windows.Forms.FlatStyle.Standard)]
		public System.Windows.Forms.FlatStyle FlatStyle
		{
			get { return _calendarView.Data.FlatStyle; }
			
			set
			{
				if (!Enum.IsDefined(typeof(System.Windows.Forms.FlatStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(System.Windows.Forms.FlatStyle));
				}
				_calendarView.Data.FlatStyle = value;
			}
		}


		/// <summary>
		/// Gets or sets the day on which <see cref="Calendar"/> begins week.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(DayOfWeek.NotSet)]
		public DayOfWeek FirstDayOfWeek
		{
			get { return _calendarView.Data.FirstDayOfWeek; }
			
			set
			{
				if (!Enum.IsDefined(typeof(DayOfWeek), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeek));
				}
				if (_calendarView.Data.FirstDayOfWeek != value)
				{
					_calendarView.Data.FirstDayOfWeek = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets first month of fiscal year.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(Months.Default)]
		public Months FirstFiscalMonth
		{
			get { return _calendarView.Data.FirstFiscalMonth; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (value != _calendarView.Data.FirstFiscalMonth)
				{
					_calendarView.Data.FirstFiscalMonth = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the first month to be displayed.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(Months.Default)]
		public Months FirstMonthInView
		{
			get { return _calendarView.Data.FirstMonthInView; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (_calendarView.Data.FirstMonthInView != value)
				{
					_calendarView.Data.FirstMonthInView = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the date to start scrolling.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
		public DateTime? FocusDate
		{
			get { return _calendarView.Data.FocusDate; }
			
			set 
			{ 
				// Null is rejected, although the getter can still return null from the view data.
				if (!value.HasValue)
					throw new ArgumentNullException("value");
	
					DateTime val = value.Value;

				if (_calendarView.Data.FocusDate != val)
				{
					_calendarView.Data.FocusDate = val;
				}
			}
		}




		/// <summary>
		/// Gets or sets how FocusRectangle is displayed when <see cref="Calendar"/> has focus.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(FocusRectangle.Normal)]
		public FocusRectangle FocusRectangle
		{
			get { return _calendarView.Data.FocusRectangle; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(FocusRectangle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));
				}
				if (_calendarView.Data.FocusRectangle != value)
				{
					_calendarView.Data.FocusRectangle = value;
				}
			}

		}

		/// <summary>
		/// Gets or sets the font of the text displayed by the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public override Font Font
		{
			get { return base.Font; }

			set
			{
				base.Font = value;
				_calendarView.Data.Font = value;
			}
		}

		/// <summary>
		/// Gets or sets the foreground color of <see cref="Calendar"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }

			set
			{
				base.ForeColor = _calendarView.Data.ForeColor = value; 
			}
		}


		/// <summary>
		/// Gets or sets calendar's string format for header.
		/// </summary>
		[DefaultValue("MMMM yyy"), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public string HeaderFormat
		{
			get { return _calendarView.Data.HeaderFormat; }
			
			set 
			{ 
				if (_calendarView.Data.HeaderFormat != value)
				{
					_calendarView.Data.HeaderFormat = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the height of the header of <see cref="Calendar"/>.
		/// </summary>
		[DefaultValue(0), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public int HeaderHeight
		{
			get { return _calendarView.Data.HeaderHeight; }

			set 
			{ 
				// Zero is allowed. Only negative heights throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (_calendarView.Data.HeaderHeight != value)
				{
					_calendarView.Data.HeaderHeight = value; 
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the style for the header of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Style HeaderStyle
		{
			get { return _calendarView.Data.HeaderStyle; }
			set{ _calendarView.Data.HeaderStyle = value; }
		}


		/// <summary>
		/// Gets a <see cref="HolidayStyleCollection"/> that represents a group of <see cref="Holiday styles"/> for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public HolidayStyleCollection HolidayStyles
		{
			get { return _calendarView.Data.HolidayStyles; }
			set{ _calendarView.Data.HolidayStyles = value; }
		}


		/// <summary>
		/// Gets or sets the margin inside <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public System.Windows.Forms.Padding InnerMargins
		{
			get { return _calendarView.Data.MonthMargins; }
			
			set
			{
				if (!_calendarView.Data.MonthMargins.Equals(value))
				{
					_calendarView.Data.MonthMargins = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the blank space between items themselves for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Size InnerSpace
		{
			get { return _calendarView.Data.InnerSpace; }
			
			set 
			{ 
				// Both width and height must be zero or more. Zero removes the spacing.
				if (value.Width < 0 || value.Height < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}

				if (!_calendarView.Data.InnerSpace.Equals(value))
				{
					_calendarView.Data.InnerSpace = value; 
				}
			}

		}

		/// <summary>
		/// Gets or sets the style for items of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Style ItemStyle
		{
			get { return _calendarView.Data.ItemStyle; }
			set{ _calendarView.Data.ItemStyle = value; }
		}

		/// <summary>
		/// Gets or sets the style for legends of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Style LegendStyle
		{
			get { return _calendarView.Data.LegendStyle; }
			set{ _calendarView.Data.LegendStyle = value; }
		}


		/// <summary>
		/// Gets or sets how grid-lines will be displayed for the <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Grid Lines
		{
			get { return _calendarView.Data.Lines; }
			set{ _calendarView.Data.Lines = value; }
		}



		/// <summary>
		/// Gets or sets the maximum available <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public DateTime? MaxDate
		{
			get { return _calendarView.Data.MaxDate; }
			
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

				if (_calendarView.Data.MaxDate != val)
				{
					_calendarView.Data.MaxDate = val; 
				}

			}
		}


		/// <summary>
		/// Gets or sets the minimum available <see cref="Calendar"/>. 
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public DateTime? MinDate
		{
			get { return _calendarView.Data.MinDate; }
			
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

				if (_calendarView.Data.MinDate != val)
				{
					_calendarView.Data.MinDate = val; 
				}

			}
		}

		/// <summary>
		/// Gets or sets where the <see cref="Calendar"/> inserts navigators.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DefaultValue(NavigatorOrientation.Right)]
		public NavigatorOrientation NavigatorOrientation
		{
			get { return _calendarView.Data.NavigatorOrientation; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(NavigatorOrientation), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(NavigatorOrientation));
				}
				if (_calendarView.Data.NavigatorOrientation != value)
				{
					_calendarView.Data.NavigatorOrientation = value;
				}
			}

		}


		/// <summary>
		/// Gets or sets text for override tooltip of <see cref="Calendar"/>.
		/// </summary>
		[DefaultValue(""), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public string OverrideTipText
		{
			get { return _calendarView.Data.OverrideTipText; }
			
			set 
			{ 
				if (value != _calendarView.Data.OverrideTipText)
				{
					_calendarView.Data.OverrideTipText = value; 
				}
			}

		}


		[DefaultValue(true), Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public bool Redraw
		{
			get { return _calendarView.Redraw; }

			// Redraw only acts on a change. Switching it back on forces a full refresh of the view
			// to show changes made while drawing was off.
			set 
			{ 
				if (value != _calendarView.Redraw)
				{
					_calendarView.Redraw = value;
					if (value)
					{
						_calendarView.Refresh(true);
					}
				}
			}

		}

		
		public void ScrollYear(int yearOffset)
		{
			_calendarView.ScrollYear(yearOffset);
		}

		public void ScrollMonth(int monthOffset)
		{
			_calendarView.ScrollMonth(monthOffset);
		}

		/// <summary>
		/// Gets or sets scrolling rate of <see cref="Calendar"/>.
		/// </summary>
		[DefaultValue(1), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public int ScrollRate
		{
			get { return _calendarView.Data.ScrollRate; }

			set 
			{ 
				// Zero is accepted. Only negative rates throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}
				if (_calendarView.Data.ScrollRate != value)
				{
					_calendarView.Data.ScrollRate = value; 
				}
			}

		}

		/// <summary>
		/// Gets or sets alignment of the scroll-tip.
		/// </summary>
		[DefaultValue(ScrollTipAlignment.Default), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public ScrollTipAlignment ScrollTipAlign
		{
			get { return _calendarView.Data.ScrollTipAlign; }
			
			set 
			{ 
				if (!Enum.IsDefined(typeof(ScrollTipAlignment), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(ScrollTipAlignment));
				}
				if (_calendarView.Data.ScrollTipAlign != value)
				{
					_calendarView.Data.ScrollTipAlign = value;
				}
			}
		}
		

		/// <summary>
		/// Gets or sets the selected date of <see cref="Calendar"/>.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Bindable(true)]
		public DateTime? SelectedDate
		{
			get { return _calendarView.Data.SelectedDate; }

			set
			{
				if (_setnull)
				{
					if (value == DateTime.MinValue)
					{
						_setnull = false;
						value = null;
					}
				}
				// The nullable comparison treats null and a date as different, so clearing the
				// selection to null still reaches the view. Equal values are skipped, which keeps
				// SelectedDateChanged from firing when nothing changed.
				if (_calendarView.Data.SelectedDate != value)
				{
					_calendarView.Data.SelectedDate = value;
				}
			}
		}


		/// <summary>
		/// Gets or sets the style for the selected dates of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public SubStyle SelectionStyle
		{
			get{ return _calendarView.Data.SelectionStyle; }
			set{ _calendarView.Data.SelectionStyle = value; }
		}


		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> displays header.
		/// </summary>
		[DefaultValue(true), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool ShowHeader
		{
			get { return _calendarView.Data.ShowHeader; }
			
			set 
			{ 
				if (_calendarView.Data.ShowHeader != value)
				{
					_calendarView.Data.ShowHeader = value;
				}
			}

		}

		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> displays today's date.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowToday
		{
			get { return _calendarView.Data.ShowToday; }
			set { _calendarView.Data.ShowToday = value; }
		}

		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> displays today mark.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowTodayMark
		{
			get { return _calendarView.Data.ShowTodayMark; }
			set { _calendarView.Data.ShowTodayMark = value; }
		}


		/// <summary>
		/// Gets or sets how the <see cref="Calendar"/> displays navigations.
		/// </summary>
		[DefaultValue(CalendarNavigators.Outlook), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public CalendarNavigators ShowNavigator
		{
			get { return _calendarView.Data.ShowNavigator; }

			set 
			{ 
				if (!Enum.IsDefined(typeof(CalendarNavigators), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarNavigators));
				}
				if (_calendarView.Data.ShowNavigator != value)
				{
					_calendarView.Data.ShowNavigator = value;
				}
			}

		}


		[DefaultValue(true), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool ShowScrollTip
		{
			get { return _calendarView.Data.ShowScrollTip; }
			
			set 
			{ 
				if (_calendarView.Data.ShowScrollTip != value)
				{
					_calendarView.Data.ShowScrollTip = value;
				}
			}

		}

		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> display trailings.
		/// </summary>
		[DefaultValue(true), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool ShowTrailing
		{
			get { return _calendarView.Data.ShowTrailing; }
			
			set 
			{ 
				if (_calendarView.Data.ShowTrailing != value)
				{
					_calendarView.Data.ShowTrailing = value;
				}
			}

		}


		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> displays week-number.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowWeekNumber
		{
			get { return _calendarView.Data.ShowWeekNumber; }
			set { _calendarView.Data.ShowWeekNumber = value; }
		}


		/// <summary>
		/// Gets or sets if the <see cref="Calendar"/> displays zoom-button.
		/// </summary>
		[DefaultValue(false)]
		public bool ShowZoomButton
		{
			get { return _calendarView.Data.ShowZoomButton; }
			set { _calendarView.Data.ShowZoomButton = value; }
		}

		/// <summary>
		/// Gets or sets a single border-color of <see cref="Calendar"/>.
		/// </summary>
		public Color SingleBorderColor
		{
			get { return _calendarView.Data.SingleBorderColor; }
			set { _calendarView.Data.SingleBorderColor = value; }
		}

		/// <summary>
		/// Gets a <see cref="StyleCollection"/> that represents a group of styles for the <see cref="Calendar"/>.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public StyleCollection Styles
		{
			get { return _calendarView.Data.Styles; }
			set{ _calendarView.Data.Styles = value; }
		}


		/// <summary>
		/// Gets a <see cref="SubStyleCollection"/> that represents a group of stlyes for <see cref="Calendar"/> items.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Always)]
		public SubStyleCollection SubStyles
		{
			get { return _calendarView.Data.SubStyles; }
			set{ _calendarView.Data.SubStyles = value; }
		}


		/// <summary>
		/// Gets or set interval time of the tip-window of <see cref="Calendar"/>.
		/// </summary>
		[DefaultValue(500), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public int TipInterval
		{
			get { return _calendarView.Data.TipInterval; }
			
			set 
			{ 
				// Zero is accepted. Only negative intervals throw.
				if (value < 0)
				{
					throw new System.ArgumentException("Invalid value.");
				}
				if (value != _calendarView.Data.TipInterval)
				{
					_calendarView.Data.TipInterval = value; 
				}
			}
		}

		/// <summary>
		/// Gets or sets the style for the title of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public Style TitleStyle
		{
			get { return _calendarView.Data.TitleStyle; }
			set{ _calendarView.Data.TitleStyle = value; }
		}


		/// <summary>
		/// Gets or sets the style for trailings of <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public SubStyle TrailingStyle
		{
			get { return _calendarView.Data.TrailingStyle; }
			set{ _calendarView.Data.TrailingStyle = value; }
		}


		/// <summary>
		/// gets or sets the image of today's content.
		/// </summary>
		public Image TodayImage
		{
			get { return _calendarView.Data.TodayImage; }
			set { _calendarView.Data.TodayImage = value; }
		}


		/// <summary>
		/// gets or sets a color of mark for today's date.
		/// </summary>
		public Color TodayMarkColor
		{
			get { return _calendarView.Data.TodayMarkColor; }
			set { _calendarView.Data.TodayMarkColor = value; }
		}


		/// <summary>
		/// Gets or sets whether <see cref="Calendar"/> uses UI.
		/// </summary>
		[DefaultValue(false), Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public bool UseControlStyle
		{
			get { return _calendarView.Data.UseControlStyle; }
			
			set 
			{ 
				if (_calendarView.Data.UseControlStyle != value)
				{
					_calendarView.Data.UseControlStyle = value;
				}
			}

		}

		/// <summary>
		/// Gets or sets whether the <see cref="Calendar"/> uses format of header.
		/// </summary>
		[DefaultValue(false)]
		public bool UseHeaderFormat
		{
			get { return _calendarView.Data.UseHeaderFormat; }
			
			set 
			{ 
				if (_calendarView.Data.UseHeaderFormat != value)
				{
					_calendarView.Data.UseHeaderFormat = value;
				}
			}
		}



		[TypeConverter(typeof(ExpandableObjectConverter)), EditorBrowsable(EditorBrowsableState.Always)]
		public WeekdaysStyle Weekdays
		{
			get {return _calendarView.Data.Weekdays;}
			set {_calendarView.Data.Weekdays = value; }
		}

		/// <summary>
		/// Gets or sets the style of week-number in <see cref="Calendar"/>.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public Style WeekNumberStyle
		{
			get { return _calendarView.Data.WeekIndexStyle; }
			set{ _calendarView.Data.WeekIndexStyle = value; }
		}

		/// <summary>
		/// Gets or sets the unique format of year and month in <see cref="Calendar"/>.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public YearMonthFormat YearMonthFormat
		{
			get { return _calendarView.Data.YearMonthFormat; }
			set { _calendarView.Data.YearMonthFormat = value; }
		}


		#endregion	// Property


		#region OnMethod


		protected override void OnSizeChanged(EventArgs e)
		{
			// With AutoSize on, the control ignores the requested size and takes the view's
			// preferred size. Setting this.Size here re-enters OnSizeChanged. The nested call sees
			// the same size, so no further SizeChanged is raised and the recursion stops. The
			// previous flag is saved and restored so the nested call cannot clear an outer
			// caller's _adjustingSize.
			if (AutoSize)
			{
				bool prevAdjusting = _adjustingSize;
				_adjustingSize = true;
				this.Size = _calendarView.Size = _calendarView.Data.PreferredSize;
				_adjustingSize = prevAdjusting;
			}
			else
			{
				_calendarView.Size = this.Size;
			}
			// The view is resized even during BeginInit/EndInit. Only the public SizeChanged
			// notification is held back.
			if (_noEvents) 
				return;

			base.OnSizeChanged(e);
		}


		protected void OnInnerScrolled(object sender, ScrolledEventArgs e)
		{
			OnScrolled(e);
		}

		/// <summary>
		/// This is raised through OnInnerScrolled, which relays the view's Scrolled event with the
		/// view's own event args.
		/// </summary>
		protected virtual void OnScrolled(ScrolledEventArgs e)
		{
			if (_noEvents) 
				return;

			if (Scrolled != null)
				Scrolled(this, e);
		}


		protected void OnInnerFocusDateChanged(object sender, EventArgs e)
		{
			OnFocusDateChanged(e);
		}


		protected void OnInnerSelectedDateChanged(object sender, EventArgs e)
		{
			OnSelectedDateChanged(e);
		}


		protected void OnInnerClickDate(object sender, ClickDateEventArgs e)
		{
			OnClickDate(e);
		}



		protected virtual void OnClickDate(ClickDateEventArgs e)
		{
			if (_noEvents) 
				return;

			if (ClickDate != null)
			{
				ClickDate(this, e);
			}
		}


		/// <summary>
		/// The sender is passed through unchanged. The AutoSize setter passes this control as the
		/// sender.
		/// </summary>
		protected void OnAutoSizeChanged(Object sender, EventArgs e)
		{
			if (_noEvents) 
				return;

			if (this.AutoSizeChanged != null)
			{
				AutoSizeChanged(sender, e);
			}
		}



		protected override void OnClick(EventArgs e)
		{
			if (_noEvents) 
				return;

			base.OnClick(e);
		}

		private void OnInnerDoubleClickDate(object sender, ClickDateEventArgs e)
		{
			OnDoubleClickDate(e);
		}


		protected virtual void OnDoubleClickDate(ClickDateEventArgs e)
		{
			if (_noEvents) 
				return;

			if (DoubleClickDate != null)
			{
				DoubleClickDate(this, e);
			}
		}


		protected virtual void OnSelectedDateChanged(System.EventArgs e)
		{
			if (_noEvents) 
				return;

			if (SelectedDateChanged !=null)
				SelectedDateChanged(this, e);
		}
		protected virtual void OnFocusDateChanged(EventArgs e)
		{
			if (_noEvents) 
				return;

			if (FocusDateChanged != null)
				FocusDateChanged(this, e);
		}


		protected override void OnFontChanged(System.EventArgs e)
		{
			// The view is laid out again before the suppression check, so font changes during
			// initialization still update the layout.
			_calendarView.PerformLayout();
			if (_noEvents) 
				return;

			base.OnFontChanged(e);
		}


		protected override void OnGotFocus(EventArgs e)
		{
			// The view is refreshed on both focus gain and loss so that its focus rectangle is
			// drawn or removed.
			_calendarView.Refresh(true);
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			_calendarView.Refresh(true);
			base.OnLostFocus(e);
		}


		protected override void OnTextChanged(EventArgs e)
		{
			if (_noEvents) 
				return;

			base.OnTextChanged(e);

		}


		#endregion



	}



}
