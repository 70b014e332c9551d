/*
 * Holds the settings of a drop-down calendar cell editor as a serializable property bag and copies
 * them onto a DropDownCalendar when editing begins. Simple values sit in fields with initializers.
 * Style objects, arrays and collections are created on first read, mostly from Clone of the
 * DropDownCalendar static defaults through the virtual GetDefaultValueOf methods. Each
 * ShouldSerialize method compares one property with its default and the matching Reset method
 * restores it; ShouldSerializeSelf and ResetSelf roll these up for the whole object.
 * InitializeEditingControl pushes every value to a calendar, assigning a clone when the value
 * differs from the default and calling the calendar's own Reset otherwise, and Clone returns a
 * copy that owns its own style objects.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	/// <summary>
	/// DropDownCalendarのProperty情報を格納するクラス
	/// </summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.CellTypeExpandableObjectConverter))]
	public class DropDownCalendarInfo
	{
		#region private field

		/// <summary>
		/// Starts null; the ActiveHolidayStyles getter replaces null with an empty array, and only
		/// a list with at least one name is serialized.
		/// </summary>
		private String[] _activeHolidayStyles;
		private AllowSelection _allowSelection;
		private System.Drawing.Image _backgroundImage;
		private System.Windows.Forms.Padding _calendarMargins;
		private CalendarYear _calendarYear;
		/// <summary>
		/// This and the other Style, SubStyle, Grid, WeekdaysStyle and YearMonthFormat fields start
		/// null and are filled on first read of their property, so an untouched instance holds no
		/// style objects until something asks for them.
		/// </summary>
		private Style _controlStyle;
		private EmptyRows _emptyRows;
		private Months _firstFiscalMonth;
		private Months _firstMonthInView;
		private FocusRectangle _focusRectangle;
		private System.Drawing.Font _font;
		private int _headerHeight;
		private Style _headerStyle;
		/// <summary>
		/// Filled with an empty collection on first read; InitializeEditingControl and Clone both
		/// rebuild it entry by entry instead of sharing it.
		/// </summary>
		private HolidayStyleCollection _holidayStyles;
		private System.Drawing.Size _innerSpace;
		private Style _itemStyle;
		private Style _legendStyle;
		private Grid _lines;
		private ScrollTipAlignment _scrollTipAlign;
		private SubStyle _selectionStyle;
		private bool _showToday;
		private bool _showWeekNumber;
		private Style _titleStyle;
		private SubStyle _trailingStyle;
		private bool _useControlStyle;
		private bool _useHeaderFormat;
		private WeekdaysStyle _weekdays;
		private Style _weekNumberStyle;
		private YearMonthFormat _yearMonthFormat;
		/// <summary>
		/// Every value stored through the BackColor setter is either fully opaque or this same
		/// SystemColors.Window, because that setter rejects partly transparent colors and maps
		/// Color.Empty back to Window.
		/// </summary>
		private System.Drawing.Color _backColor = SystemColors.Window;
		private System.Windows.Forms.ImageLayout _backgroundImageLayout = ImageLayout.Tile;
		private System.Windows.Forms.BorderStyle _borderStyle = BorderStyle.FixedSingle;
		/// <summary>
		/// One by one passes the CalendarDimensions check, which requires Width times Height to lie
		/// between 1 and 12.
		/// </summary>
		private System.Drawing.Size _calendarDimensions = new System.Drawing.Size(1, 1);
		private DayOfWeek _firstDayOfWeek = DayOfWeek.NotSet;        
		private System.Windows.Forms.FlatStyle _flatStyle = FlatStyle.Standard;
		/// <summary>
		/// The same literal is the default in ShouldSerializeSelf and ResetSelf; if the three drift
		/// apart, an untouched instance counts as changed.
		/// </summary>
		private String _headerFormat = "MMMM yyy";
		private System.Windows.Forms.Padding _innerMargins = new Padding(8, 0, 8, 0);
		/// <summary>
		/// Both bounds start at the widest DateTime range, so the first assignment to either
		/// property always passes its ordering check against the other bound.
		/// </summary>
		private DateTime? _maxDate = DateTime.MaxValue;
		private DateTime? _minDate = DateTime.MinValue;
		private NavigatorOrientation _navigatorOrientation = NavigatorOrientation.Right;
		private bool _navigateOnWheel = true;
		private bool _enableTouchZoom;
		/// <summary>
		/// Matched by the empty-string comparison in ShouldSerializeSelf and restored by ResetSelf.
		/// </summary>
		private String _overrideTipText = "";
		private int _scrollRate = 1;
		private bool _showHeader = true;
		private CalendarNavigators _showNavigator = CalendarNavigators.Outlook;
		private bool _showScrollTip = true;
		private bool _showTodayMark = true;
		private bool _showTrailing = true;
		private System.Drawing.Color _singleBorderColor = SystemColors.WindowFrame;
		/// <summary>
		/// Milliseconds; the TipInterval setter accepts zero and rejects negatives.
		/// </summary>
		private int _tipInterval = 500;
		/// <summary>
		/// Kept by reference: ShouldSerializeTodayImage treats only this exact Image object as the
		/// default, and ResetTodayImage puts the same object back.
		/// </summary>
		private System.Drawing.Image _todayImage = GrapeCity.Win.Views.TodayLegend.DefaultTodayImage;
		private System.Drawing.Color _todayMarkColor = Color.Brown;

		/// <summary>
		/// InitializeEditingControl passes this to the calendar through the property, as its last
		/// step.
		/// </summary>
		private bool _enableScrollAnimation = true;
		/// <summary>
		/// No initializer; ShouldSerializeSelf and ResetSelf both use CalendarType.MonthDay as the
		/// default value.
		/// </summary>
		private CalendarType _calendarType;
		private bool _showZoomButton = false;

		#endregion

		#region constructor
		/// <summary>
		/// DropDownCalendarInfoクラスのインスタンスを初期化します。
		/// </summary>
		internal DropDownCalendarInfo()
		{			
			// nop
		}
		#endregion
		#region public property
		/// <summary>
		/// 有効な祭日スタイルの名称のリストを設定、または取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.ActiveHolidayStyles")]
        public String[] ActiveHolidayStyles
		{
			// Replaces a null field, whether from construction or from assigning null through the
			// setter, with an empty array, so assigning null reads back as an empty list.
			get
			{
				if (_activeHolidayStyles == null)
				{
					_activeHolidayStyles = new string[0];
				}

				return _activeHolidayStyles;
			}
			set
			{
				_activeHolidayStyles = value;
			}
		}
		/// <summary>
		/// カレンダに表示される日付の範囲と選択できる日付の範囲を指定します。
		/// </summary>
        [SRDescription("DropDownCalendar.AllowSelection")]
		[System.ComponentModel.DefaultValue(AllowSelection.Anyday)]
		public AllowSelection AllowSelection
		{
			get
			{
				return _allowSelection;
			}
			set
			{
				_allowSelection = value;
			}
		}
		/// <summary>
		/// 背景の色を設定または取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.BackColor")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "Window")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				// A nonempty color with alpha below 255 throws ArgumentException, e.g.
				// Color.FromArgb(128, 255, 0, 0); Color.Empty passes here and becomes
				// SystemColors.Window on the next line, so assigning Empty restores the default.
				if (!value.IsEmpty && value.A < 255)
				{
					throw new System.ArgumentException(SR.GetString("ArgumentException.ColorException", "BackColor"));
				}
                if (value.IsEmpty) value = SystemColors.Window;
				_backColor = value;
			}
		}
		/// <summary>
		/// 背景イメージを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.BackgroundImage")]
		[System.ComponentModel.DefaultValue(null)]
		[System.ComponentModel.Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		public System.Drawing.Image BackgroundImage
		{
			get
			{
				return _backgroundImage;
			}
			set
			{
				_backgroundImage = value;
			}
		}
		/// <summary>
		/// 背景イメージのレイアウトを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.BackgroundImageLayout")]
		[System.ComponentModel.DefaultValue(ImageLayout.Tile)]
		public ImageLayout BackgroundImageLayout
		{
			get
			{
				return _backgroundImageLayout;
			}
			set
			{
				_backgroundImageLayout = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダーの枠線スタイルを指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(BorderStyle.FixedSingle)]
        [SRDescription("DropDownCalendar.BorderStyle")]
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				_borderStyle = value;
			}
		}
		/// <summary>
		/// 表示されるカレンダの個数を設定または取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.CalendarDimensions")]
		public System.Drawing.Size CalendarDimensions
		{
			get
			{
				return _calendarDimensions;
			}
			// Worked cases: 3 by 4 gives 12 and is stored; 4 by 4 gives 16 and 0 by 5 gives 0, and
			// both throw ArgumentException, leaving the old value in place.
			set
			{
				// 指定した「value.Width * value.Height」 が、1～12の範囲内にない場合
				if ((value.Width * value.Height) < 1 || (value.Width * value.Height) > 12)
				{
					throw new ArgumentException("Invalid value.");
				}				
				_calendarDimensions = value;
			}
		}
		/// <summary>
		/// カレンダが表示される領域をドロップダウンコントロールに対する相対位置で指定します。 
		/// </summary>
        [SRDescription("DropDownCalendar.CalendarMargins")]
		public System.Windows.Forms.Padding CalendarMargins
		{
			get
			{
				return _calendarMargins;
			}
			set
			{
				_calendarMargins = value;
			}
		}
		/// <summary>
		/// ドロップダウン型カレンダーにより表示されるカレンダーの種類を取得または設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(CalendarType), "MonthDay")]
        [SRDescription("DropDownCalendar.CalendarType")]
		public CalendarType CalendarType
		{
			get{return _calendarType;}
			set{_calendarType = value;}
		}
		/// <summary>
		/// カレンダーの年の表示形式を取得および設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(GrapeCity.Win.Spread.InputMan.CellType.CalendarYear), "Normal")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public CalendarYear CalendarYear
		{
			get
			{
				return _calendarYear;
			}
			set
			{
				_calendarYear = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダーのコントロールスタイルを指定します。
		/// </summary>
        [SRDescription("DropDownCalendar.ControlStyle")]
		public Style ControlStyle
		{
			get
			{
				// The first read stores what GetDefaultValueOfControlStyle returns, a Clone of the
				// shared default rather than the default object itself, so the getter does not
				// return null even after null has been assigned.
				if (_controlStyle == null)
				{
					_controlStyle = this.GetDefaultValueOfControlStyle();
				}

				return _controlStyle;
			}
			set
			{
				_controlStyle = value;
			}
		}
		/// <summary>
		/// カレンダ上で日にちが設定されていない行(空行)の見え方を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(EmptyRows), "StartEmpty")]
        [SRDescription("DropDownCalendar.EmptyRows")]
		public EmptyRows EmptyRows
		{
			get
			{
				return _emptyRows;
			}
			set
			{
				_emptyRows = value;
			}
		}
		/// <summary>
		/// 週の始まりの曜日を設定または取得します。
		/// </summary>
		[System.ComponentModel.DefaultValue(DayOfWeek.NotSet)]
        [SRDescription("DropDownCalendar.FirstDayOfWeek")]
		public DayOfWeek FirstDayOfWeek
		{
			get
			{
				return _firstDayOfWeek;
			}
			set
			{
				_firstDayOfWeek = value;
			}
		}
		/// <summary>
		/// カレンダの年度開始月を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(Months.Default)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.ComponentModel.Browsable(false)]
		public Months FirstFiscalMonth
		{
			get
			{
				return _firstFiscalMonth;
			}
			set
			{
				_firstFiscalMonth = value;
			}
		}
		/// <summary>
		/// カレンダの最初の表示月を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(Months.Default)]
        [SRDescription("DropDownCalendar.FirstMonthInView")]
		public Months FirstMonthInView
		{
			get
			{
				return _firstMonthInView;
			}
			set
			{
				_firstMonthInView = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダーの枠線の様式を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(FlatStyle.Standard)]
        [SRDescription("DropDownCalendar.FlatStyle")]
		public System.Windows.Forms.FlatStyle FlatStyle
		{
			get
			{
				return _flatStyle;
			}
			set
			{
				_flatStyle = value;
			}
		}
		/// <summary>
		/// 日付にフォーカスされた場合の、枠線の動作を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(FocusRectangle), "Normal")]
        [SRDescription("DropDownCalendar.FocusRectangle")]
		public FocusRectangle FocusRectangle
		{
			get
			{
				return _focusRectangle;
			}
			set
			{
				_focusRectangle = value;
			}
		}
		/// <summary>
		/// 現在表示に使われているフォントを取得又は設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.Font")]
		public System.Drawing.Font Font
		{
			get
			{
				return _font;
			}
			set
			{
				_font = value;
			}
		}
		/// <summary>
		/// ドロップダウン型カレンダーのヘッダフォーマットを指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(@"MMMM yyy")]
		[System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.HeaderFormatTypeConverter))]
        [SRDescription("DropDownCalendar.HeaderFormat")]
		public String HeaderFormat
		{
			get
			{
				// A null assigned through the setter reads back here as string.Empty while the
				// field stays null; InitializeEditingControl passes the raw field, so the calendar
				// gets the null rather than the empty string.
				if (_headerFormat == null)
					return string.Empty;
				else
					return _headerFormat;
			}
			set
			{
				_headerFormat = value;
			}
		}
		/// <summary>
		/// 日にちを表示するオブジェクトのヘッダ部の高さを指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(0)]
        [SRDescription("DropDownCalendar.HeaderHeight")]
		public int HeaderHeight
		{
			get
			{
				return _headerHeight;
			}
			// Zero is accepted; for example -1 throws ArgumentOutOfRangeException naming
			// HeaderHeight with 0 as the lower bound, and the stored height is unchanged.
			set
			{
				// 指定した「HeaderHeight」の値が 0以上 の範囲以外の場合
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("HeaderHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "HeaderHeight", value.ToString(), 0));
				}

				_headerHeight = value;
			}
		}
		/// <summary>
		/// ユーザータイプの色変更時に使用する枠線スタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.HeaderStyle")]
		public Style HeaderStyle
		{
			get
			{
				if (_headerStyle == null)
				{
					_headerStyle = this.GetDefaultValueOfHeaderStyle();
				}

				return _headerStyle;
			}
			set
			{
				_headerStyle = value;
			}
		}
		/// <summary>
		/// 祭日スタイルのコレクションオブジェクトを取得します。
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public HolidayStyleCollection HolidayStyles
		{
			// ShouldSerializeHolidayStyles and InitializeEditingControl read through this getter,
			// so they always see a collection even when the field was null.
			get
			{
				if (_holidayStyles == null
					)
				{
					_holidayStyles = new HolidayStyleCollection();
				}
				return _holidayStyles;
			}
			set
			{
				_holidayStyles = value;
			}
		}
		/// <summary>
		/// カレンダ領域内に表示するカレンダのセルエリアと、カレンダ領域の左右上下の辺との間隔を取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.InnerMargins")]
		public System.Windows.Forms.Padding InnerMargins
		{
			get
			{
				return _innerMargins;
			}
			set
			{
				_innerMargins = value;
			}
		}
		/// <summary>
		/// デザイン時に項目に隣接する各項目間の水平方向、垂直方向のスペース(ピクセル単位)を取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.InnerSpace")]
		public System.Drawing.Size InnerSpace
		{
			get
			{
				return _innerSpace;
			}
			set
			{
				_innerSpace = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダのカレンダ各項目のスタイル(文字色、背景色、フォントなど)を指定します。
		/// </summary>
        [SRDescription("DropDownCalendar.ItemStyle")]
		public Style ItemStyle
		{
			get
			{
				if (_itemStyle == null)
				{
					_itemStyle = this.GetDefaultValueOfItemStyle();
				}

				return _itemStyle;
			}
			set
			{
				_itemStyle = value;
			}
		}
		/// <summary>
		/// 予定領域のスタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.LegendStyle")]
		public Style LegendStyle
		{
			get
			{
				if (_legendStyle == null)
				{
					_legendStyle = this.GetDefaultValueOfLegendStyle();
				}

				return _legendStyle;
			}
			set
			{
				_legendStyle = value;
			}
		}
		/// <summary>
		/// カレンダの罫線情報を設定または取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.Lines")]
		public Grid Lines
		{
			get
			{
				if (_lines == null)
				{
					_lines = this.GetDefaultValueOfLines();
				}

				return _lines;
			}
			set
			{
				_lines = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダで扱う日付の上限を指定します。
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.NullableDateTimeConverter))]
        [SRDescription("DropDownCalendar.MaxDate")]
		[System.ComponentModel.Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
		public DateTime? MaxDate
		{
			get
			{
				return _maxDate;
			}
			// Null is rejected outright, and together with the non-null initializer this means
			// MaxDate is never null, so the lifted comparison on the next lines behaves like an
			// ordinary date comparison.
			set
			{
				if (value == null) throw new ArgumentNullException("value");

				// A value one day before MinDate throws; a value equal to MinDate is kept and
				// gives a single-day range. To move the whole range later than the current
				// MaxDate, MaxDate must be set before MinDate.
				if (value < this.MinDate)
				{
					throw new ArgumentOutOfRangeException("MaxDate", 
						SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
									 "MaxDate", value.ToString(), MinDate.ToString()));
				}
				_maxDate = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダで扱う日付の下限を指定します。
		/// </summary>
		[System.ComponentModel.TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.NullableDateTimeConverter))]
        [SRDescription("DropDownCalendar.MinDate")]
		[System.ComponentModel.Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.DateTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
		public DateTime? MinDate
		{
			get
			{
				return _minDate;
			}
			// Mirrors the MaxDate setter: null throws, and a value later than MaxDate throws, so
			// to move the whole range earlier than the current MinDate, MinDate must be set first.
			set
			{
				if (value == null) throw new ArgumentNullException("value");

				if (value > this.MaxDate)
				{
					throw new ArgumentOutOfRangeException("MinDate", 
						SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", 
									 "MinDate", value.ToString(), MaxDate.ToString()));
				}
				_minDate = value;
			}
		}
		/// <summary>
		/// カレンダナビゲータの表示方向を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(NavigatorOrientation), "Right")]
        [SRDescription("DropDownCalendar.NavigatorOrientation")]
		public NavigatorOrientation NavigatorOrientation
		{
			get
			{
				return _navigatorOrientation;
			}
			set
			{
				_navigatorOrientation = value;
			}
		}
		/// <summary>
		/// マウスホイール操作時に、表示されるカレンダを変更するか、表示するスクロールを行うかの設定を取得または設定します。
		/// </summary>
		/// <value>bool値。<br/>
		/// trueを設定した場合：マウスホイールの操作によってカレンダの日にちを移動させます。<br/>
		/// falseを設定した場合：マウスホイールの操作によってカレンダをスクロールさせます。</value>
		[System.ComponentModel.Browsable(true)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
		[System.ComponentModel.DefaultValue(true)]
        [SRDescription("DropDownCalendar.NavigateOnWheel")]
		public bool NavigateOnWheel
		{
			get
			{
				return _navigateOnWheel;
			}
			set
			{
				_navigateOnWheel = value;
			}
		}
        /// <summary>
        /// Windows タッチの「ピンチズーム」操作でカレンダを拡大縮小するかどうかを設定します。
        /// </summary>
        /// <remarks>
        /// 既定は false です。
        /// プロパティを true に設定すると、タッチデバイスで、拡大/縮小操作を行うことでカレンダ表示をズームアウトしカレンダのサイズを変更できるようになります。
        /// <para>例：２"月カレンダを指2本でピンチズーム → 3ヶ月カレンダ → 6ヶ月カレンダ</para>
        /// <para>例：１年間カレンダを指2本でピンチズーム → 半年カレンダ → 四半期カレンダ → 月カレンダ</para>
        /// </remarks>
        [System.ComponentModel.DefaultValue(false)]
        [SRDescription("DropDownCalendar.EnableTouchZoom")]
        public bool EnableTouchZoom
        {
            get { return _enableTouchZoom; }
            set { _enableTouchZoom = value; }
        }
        /// <summary>
        /// 祝日名の取得するオーバーライド用予定セルの名称を指定します。
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [SRDescription("DropDownCalendar.OverrideTipText")]
		public String OverrideTipText
		{
			get
			{
				return _overrideTipText;
			}
			set
			{
				_overrideTipText = value;
			}
		}
		/// <summary>
		/// 1ユーザ操作で、マウスホイールあるいはスクロールボタンをクリックしたときにスクロールする月数を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(1)]
		[SRDescription("DropDownCalendar.ScrollRate")]
		public int ScrollRate
		{
			get
			{
				return _scrollRate;
			}
			// Zero is accepted and stored; only negative values throw, e.g. -2 raises
			// ArgumentOutOfRangeException naming ScrollRate with 0 as the lower bound.
			set
			{
				// 指定した「ScrollRate」の値が 0以上 の範囲以外の場合
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("ScrollRate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ScrollRate", value.ToString(), 0));
				}

				_scrollRate = value;
			}
		}
		/// <summary>
		/// マウス操作でのスクロールに追随して表示されるスクロール位置情報を表示するツールチップの表示位置を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(ScrollTipAlignment.Default)]
        [SRDescription("DropDownCalendar.ScrollTipAlign")]
		public ScrollTipAlignment ScrollTipAlign
		{
			get
			{
				return _scrollTipAlign;
			}
			set
			{
				_scrollTipAlign = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダーの選択された項目を表示するための枠線スタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.SelectionStyle")]
		public SubStyle SelectionStyle
		{
			get
			{				
				// The null-coalescing assignment stores a Clone of
				// DropDownCalendar.DEFAULT_SELECTION_STYLE on first read and returns the stored
				// field on later reads.
				return _selectionStyle ?? ( _selectionStyle = DropDownCalendar.DEFAULT_SELECTION_STYLE.Clone() as SubStyle );
			}
			set
			{
				_selectionStyle = value;
			}
		}
		/// <summary>
		/// カレンダヘッダを表示するか（年月日などを表示するか、しないか）を指定します。 
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
        [SRDescription("DropDownCalendar.ShowHeader")]
		public bool ShowHeader
		{
			get
			{
				return _showHeader;
			}
			set
			{
				_showHeader = value;
			}
		}
		/// <summary>
		/// ドロップダウン型カレンダーのナビゲーション表示方法を指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(CalendarNavigators.Outlook)]
        [SRDescription("DropDownCalendar.ShowNavigator")]
		public CalendarNavigators ShowNavigator
		{
			get
			{
				return _showNavigator;
			}
			set
			{
				_showNavigator = value;
			}
		}
		/// <summary>
		/// ドロップダウンカレンダを使用する際に、表示するスクロールボタンを表示するか表示しないかを指定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
        [SRDescription("DropDownCalendar.ShowScrollTip")]
		public bool ShowScrollTip
		{
			get
			{
				return _showScrollTip;
			}
			set
			{
				_showScrollTip = value;
			}
		}
		/// <summary>
		/// カレンダ上で当日の日付を囲む枠線を表示するか（表示されている状態になるか、されていない状態になるか）指定します。 
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
        [SRDescription("DropDownCalendar.ShowToday")]
		public bool ShowToday
		{
			get
			{
				return _showToday;
			}
			set
			{
				_showToday = value;
			}
		}

		/// <summary>
		/// 当日の日付にある印を表示するかどうかを取得または設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		[SRDescription("DropDownCalendar.ShowTodayMark")]
		public bool ShowTodayMark
		{
			get
			{
				return _showTodayMark;
			}
			set
			{
				_showTodayMark = value;
			}
		}
		/// <summary>
		/// 当月の前後の月の空セルを表示するか、しないかを指定します。
		/// </summary>
        [SRDescription("DropDownCalendar.ShowTrailing")]
		[System.ComponentModel.DefaultValue(true)]
		public bool ShowTrailing
		{
			get
			{
				return _showTrailing;
			}
			set
			{
				_showTrailing = value;
			}
		}
		/// <summary>
		/// カレンダ上で、各１週間単位の行の左端に週番号を表示するか（表示されている状態になるか、されていない状態になるか）指定します。 
		/// </summary>
        [SRDescription("DropDownCalendar.ShowWeekNumber")]
		[System.ComponentModel.DefaultValue(false)]
		public bool ShowWeekNumber
		{
			get
			{
				return _showWeekNumber;
			}
			set
			{
				_showWeekNumber = value;
			}
		}
		/// <summary>
		/// ドロップダウン型カレンダーカレンダー上でボタンで拡大と縮小可能かどうかを設定します。
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		[SRDescription("DropDownCalendar.ShowZoomButton")]
		public bool ShowZoomButton
		{
			get
			{
				return _showZoomButton;
			}
			set
			{
				_showZoomButton = value;
			}
		}
		/// <summary>
		/// 一枚表示においての枠の色を設定または取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.SingleBorderColor")]
		[System.ComponentModel.DefaultValue(typeof(System.Drawing.Color), "WindowFrame")]
		public System.Drawing.Color SingleBorderColor
		{
			get
			{
				return _singleBorderColor;
			}
			// Same rule as BackColor: partly transparent colors throw, and Color.Empty is replaced
			// by SystemColors.WindowFrame, the field's initial value.
			set
			{
				if (!value.IsEmpty && value.A < 255)
				{
					throw new System.ArgumentException(SR.GetString("ArgumentException.ColorException", "SingleBorderColor"));
				}
                if (value.IsEmpty) value = SystemColors.WindowFrame;
				_singleBorderColor = value;
			}
		}
		/// <summary>
		/// ツールチップ表示の起動間隔をミリ秒単位で指定します。
		/// </summary>
        [SRDescription("DropDownCalendar.TipInterval")]
		[System.ComponentModel.DefaultValue(500)]
		public int TipInterval
		{
			get
			{
				return _tipInterval;
			}
			// Zero is accepted; for example -500 throws ArgumentOutOfRangeException and leaves the
			// 500 millisecond default in place.
			set
			{
				// 指定した「TipInterval」の値が 0以上 の範囲以外の場合
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("TipInterval", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "TipInterval", value.ToString(), 0));
				}
				_tipInterval = value;
			}
		}
		/// <summary>
		/// カレンダの上にある年月日を表示する部分のスタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.TitleStyle")]
		public Style TitleStyle
		{
			get
			{
				if (_titleStyle == null)
				{
					_titleStyle = this.GetDefaultValueOfTitleStyle();
				}

				return _titleStyle;
			}
			set
			{
				_titleStyle = value;
			}
		}
		/// <summary>
		/// カレンダ上に当日を表す印が付いているセルの印に表示するイメージを指定します。
		/// </summary>
		[System.ComponentModel.Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [SRDescription("DropDownCalendar.TodayImage")]
		public System.Drawing.Image TodayImage
		{
			get
			{
				return _todayImage;
			}
			set
			{
				_todayImage = value;
			}
		}
		/// <summary>
		/// カレンダ上の当日を表す印の囲み線の色を設定・取得します。 
		/// </summary>
        [SRDescription("DropDownCalendar.TodayMarkColor")]
		public System.Drawing.Color TodayMarkColor
		{
			get
			{
				return _todayMarkColor;
			}
			// Unlike BackColor and SingleBorderColor there is no alpha check here; only
			// Color.Empty is replaced, with DropDownCalendar.DEFAULT_TODAY_MARK_COLOR rather than
			// the field's initial Color.Brown.
			set
			{
				if (value.IsEmpty) value = DropDownCalendar.DEFAULT_TODAY_MARK_COLOR;
				_todayMarkColor = value;
			}
		}
		/// <summary>
		/// 当月の前後の月の空セルのスタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.TrailingStyle")]
		public SubStyle TrailingStyle
		{
			get
			{
				// Lazily stores a Clone of DropDownCalendar.DEFAULT_TRAILING_STYLE, following the
				// same pattern as SelectionStyle.
				return _trailingStyle ?? ( _trailingStyle = DropDownCalendar.DEFAULT_TRAILING_STYLE.Clone() as SubStyle );
			}
			set
			{
				_trailingStyle = value;
			}
		}
		/// <summary>
		/// control styleの設定を使用するかどうかを取得または設定します。
		/// true指定：control styleの設定を使用
		/// false指定：control styleの設定を使用しない
		/// </summary>
        [SRDescription("DropDownCalendar.UseControlStyle")]
		[System.ComponentModel.DefaultValue(false)]
		public bool UseControlStyle
		{
			get
			{
				return _useControlStyle;
			}
			set
			{
				_useControlStyle = value;
			}
		}
		/// <summary>
		/// 現在表示に使われているヘッダフォーマットを取得又は設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.UseHeaderFormat")]
		[System.ComponentModel.DefaultValue(false)]
		public bool UseHeaderFormat
		{
			get
			{
				return _useHeaderFormat;
			}
			set
			{
				_useHeaderFormat = value;
			}
		}

		/// <summary>
		/// 曜日のスタイルを取得または設定します。
		/// </summary>
		[System.ComponentModel.Browsable(false)]
        [SRDescription("DropDownCalendar.Weekdays")]
		public WeekdaysStyle Weekdays
		{
			get
			{
				// Lazily stores a Clone of DropDownCalendar.DEFAULT_WEEK_DAYS on first read;
				// ShouldSerializeWeekdays then compares each day of it against styles it builds
				// itself.
				return _weekdays ?? ( _weekdays = DropDownCalendar.DEFAULT_WEEK_DAYS.Clone() as WeekdaysStyle );
			}
			set
			{
				_weekdays = value;
			}
		}
		/// <summary>
		/// カレンダ上の週番号スタイルを取得または設定します。
		/// </summary>
        [SRDescription("DropDownCalendar.WeekNumberStyle")]
		public Style WeekNumberStyle
		{
			get
			{
				if (_weekNumberStyle == null)
				{
					_weekNumberStyle = this.GetDefaultValueOfWeekNumberStyle();
				}

				return _weekNumberStyle;
			}
			set
			{
				_weekNumberStyle = value;
			}
		}
		/// <summary>
		/// 入力モード時の、年と月の表示・入力フォーマットを設定および取得します。
		/// </summary>
        [SRDescription("DropDownCalendar.YearMonthFormat")]
		public YearMonthFormat YearMonthFormat
		{
			get
			{
				// Lazily stores a Clone of DropDownCalendar.DEFAULT_YEAR_MONTH_FORMAT;
				// ShouldSerializeYearMonthFormat reads through here, so the comparison always has
				// an object to check.
				return _yearMonthFormat ?? ( _yearMonthFormat = DropDownCalendar.DEFAULT_YEAR_MONTH_FORMAT.Clone() as YearMonthFormat );
			}
			set
			{
				_yearMonthFormat = value;
			}
		}
		/// <summary>
		/// ドロップダウンボタンが押下された際にカレンダーを移動するアニメーションを使用するかどうかを取得または設定し、アニメーションを使用できるかどうかを取得します。
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
        [SRDescription("DropDownCalendar.EnableScrollAnimation")]
		public bool EnableScrollAnimation
		{
			get { return _enableScrollAnimation; }
			set { _enableScrollAnimation = value; }
		}
		#endregion

		#region function
		/// <summary>
		/// The ShouldSerialize and Reset methods follow the ShouldSerializeXxx and ResetXxx naming
		/// that component-model designers look up by reflection. Reading ActiveHolidayStyles
		/// replaces a null field with an empty array first, so this returns true exactly when the
		/// list holds at least one name.
		/// </summary>
		internal bool ShouldSerializeActiveHolidayStyles()
		{			
			return ( this.ActiveHolidayStyles == null || this.ActiveHolidayStyles.Length != 0 );
		}

		/// <summary>
		/// An empty array is the state ShouldSerializeActiveHolidayStyles treats as default.
		/// </summary>
		internal void ResetActiveHolidayStyles()
		{			
			this.ActiveHolidayStyles = new string[0];
		}

		/// <summary>
		/// Font has no default object: only a non-null font counts as set, and ResetFont clears the
		/// field to null instead of assigning a font.
		/// </summary>
		internal bool ShouldSerializeFont()
		{
			return (this._font != null) ? true : false;
		}

		internal void ResetFont()
		{
			this._font = null;
		}

		/// <summary>
		/// Compares against DropDownCalendar.DEFAULT_MONTH_MARGINS via Padding.Equals, which
		/// compares all four sides; ResetInnerMargins assigns that same default.
		/// </summary>
		internal bool ShouldSerializeInnerMargins()
		{
			return ( !this.InnerMargins.Equals(DropDownCalendar.DEFAULT_MONTH_MARGINS) );
		}

		internal void ResetInnerMargins()
		{
			this.InnerMargins = DropDownCalendar.DEFAULT_MONTH_MARGINS;
		}

		internal bool ShouldSerializeInnerSpace()
		{
			return (!this.InnerSpace.Equals(DropDownCalendar.DEFAULT_INNER_SPACE));
		}

		internal void ResetInnerSpace()
		{
			this.InnerSpace = DropDownCalendar.DEFAULT_INNER_SPACE;
		}

		/// <summary>
		/// ResetCalendarDimensions goes through the CalendarDimensions setter, so the default it
		/// assigns must also satisfy the product check of 1 to 12.
		/// </summary>
		internal bool ShouldSerializeCalendarDimensions()
		{
			return (!this.CalendarDimensions.Equals(DropDownCalendar.DEFAULT_CALENDAR_DIMENSIONS));
		}
		
		internal void ResetCalendarDimensions()
		{
			this.CalendarDimensions = DropDownCalendar.DEFAULT_CALENDAR_DIMENSIONS;
		}

		internal bool ShouldSerializeCalendarMargins()
		{
			return (!this.CalendarMargins.Equals(DropDownCalendar.DEFAULT_CALENDAR_MARGINS));
		}
		
		internal void ResetCalendarMargins()
		{
			this.CalendarMargins = DropDownCalendar.DEFAULT_CALENDAR_MARGINS;
		}

		/// <summary>
		/// Compares with a fresh default from GetDefaultValueOfControlStyle using Style.Equals, so
		/// whether an edited style that was set back by hand counts as default depends on how
		/// Style.Equals compares its contents.
		/// </summary>
		internal bool ShouldSerializeControlStyle()
		{
			return (this.ControlStyle == null || !this.ControlStyle.Equals(this.GetDefaultValueOfControlStyle())) ? true : false;
		}

		internal void ResetControlStyle()
		{
			this.ControlStyle = this.GetDefaultValueOfControlStyle();
		}

		/// <summary>
		/// Nullable Equals compares the underlying dates, and MinDate is never null, so this is an
		/// ordinary date comparison with DropDownCalendar.DEFAULT_MIN_DATE.
		/// </summary>
		internal bool ShouldSerializeMinDate()
		{
			return (!this.MinDate.Equals(DropDownCalendar.DEFAULT_MIN_DATE));
		}

		/// <summary>
		/// Goes through the MinDate setter, so it throws ArgumentOutOfRangeException if the default
		/// minimum lies after the current MaxDate.
		/// </summary>
		internal void ResetMinDate()
		{
			this.MinDate = DropDownCalendar.DEFAULT_MIN_DATE;
		}

		internal bool ShouldSerializeMaxDate()
		{
			return (!this.MaxDate.Equals(DropDownCalendar.DEFAULT_MAX_DATE));
		}

		/// <summary>
		/// Goes through the MaxDate setter, so it throws if the default maximum lies before the
		/// current MinDate.
		/// </summary>
		internal void ResetMaxDate()
		{
			this.MaxDate = DropDownCalendar.DEFAULT_MAX_DATE;
		}

		internal bool ShouldSerializeHeaderStyle()
		{
			return (this.HeaderStyle == null || !this.HeaderStyle.Equals(this.GetDefaultValueOfHeaderStyle())) ? true : false;
		}
		internal void ResetHeaderStyle()
		{
			this.HeaderStyle = this.GetDefaultValueOfHeaderStyle();
		}
		internal bool ShouldSerializeItemStyle()
		{
			return (this.ItemStyle == null || !this.ItemStyle.Equals(this.GetDefaultValueOfItemStyle())) ? true : false;
		}

		internal void ResetItemStyle()
		{
			this.ItemStyle = this.GetDefaultValueOfItemStyle();
		}

		internal bool ShouldSerializeLegendStyle()
		{
			return (this.LegendStyle == null || !this.LegendStyle.Equals(this.GetDefaultValueOfLegendStyle())) ? true : false;
		}

		internal void ResetLegendStyle()
		{
			this.LegendStyle = this.GetDefaultValueOfLegendStyle();
		}

		/// <summary>
		/// Compares the seven line parts one at a time plus VerticalFlag instead of calling Equals
		/// on the whole Grid; a difference in any single part returns true.
		/// </summary>
		internal bool ShouldSerializeLines()
		{
			Grid lines = this.GetDefaultValueOfLines();
			if (this.Lines == null ||
				!this.Lines.Left.Equals(lines.Left) ||
				!this.Lines.Top.Equals(lines.Top) ||
				!this.Lines.Right.Equals(lines.Right) ||
				!this.Lines.Bottom.Equals(lines.Bottom) ||
				!this.Lines.Horizontal.Equals(lines.Horizontal) ||
				!this.Lines.Vertical.Equals(lines.Vertical) ||
				!this.Lines.Separator.Equals(lines.Separator) ||
				this.Lines.VerticalFlag != lines.VerticalFlag)
			{
				return true;
			}

			return false;
		}

		internal void ResetLines()
		{
			this.Lines = this.GetDefaultValueOfLines();
		}

		/// <summary>
		/// Compares against the shared default directly; no clone is needed because the default is
		/// only read here.
		/// </summary>
		internal bool ShouldSerializeSelectionStyle()
		{
			return (this.SelectionStyle == null || !this.SelectionStyle.Equals(DropDownCalendar.DEFAULT_SELECTION_STYLE)) ? true : false;
		}

		/// <summary>
		/// Assigns a Clone of the shared default, the same kind of object the lazy SelectionStyle
		/// getter creates.
		/// </summary>
		internal void ResetSelectionStyle()
		{
			this.SelectionStyle = DropDownCalendar.DEFAULT_SELECTION_STYLE.Clone() as SubStyle;
		}

		internal bool ShouldSerializeTitleStyle()
		{
			return (this.TitleStyle == null || !this.TitleStyle.Equals(this.GetDefaultValueOfTitleStyle())) ? true : false;
		}		

		internal void ResetTitleStyle()
		{
			this.TitleStyle = this.GetDefaultValueOfTitleStyle();
		}

		/// <summary>
		/// ReferenceEquals means any Image other than the exact default object counts as changed,
		/// even one with identical pixels.
		/// </summary>
		internal bool ShouldSerializeTodayImage()
		{
			return (!ReferenceEquals(this._todayImage, GrapeCity.Win.Views.TodayLegend.DefaultTodayImage));
		}

		internal void ResetTodayImage()
		{
			this._todayImage = GrapeCity.Win.Views.TodayLegend.DefaultTodayImage;
		}

		internal bool ShouldSerializeTodayMarkColor()
		{
			return (!this.TodayMarkColor.Equals(DropDownCalendar.DEFAULT_TODAY_MARK_COLOR));
		}

		internal void ResetTodayMarkColor()
		{
			this.TodayMarkColor = DropDownCalendar.DEFAULT_TODAY_MARK_COLOR;
		}

		internal bool ShouldSerializeTrailingStyle()
		{
			return (this.TrailingStyle == null || !this.TrailingStyle.Equals(DropDownCalendar.DEFAULT_TRAILING_STYLE)) ? true : false;
		}

		internal void ResetTrailingStyle()
		{
			this.TrailingStyle = DropDownCalendar.DEFAULT_TRAILING_STYLE.Clone() as SubStyle;
		}

		/// <summary>
		/// Builds the expected style for each day from
		/// CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames, index 0 for Sunday through 6 for
		/// Saturday. Sunday expects Color.Red, Saturday Color.Blue and the other five
		/// SystemColors.WindowText, all with SystemColors.Window, ReflectTitle.None and
		/// WeekFlags.None. Any null day or mismatch returns true. Because the names come from that
		/// culture, the same Weekdays can compare differently under another culture.
		/// </summary>
		internal bool ShouldSerializeWeekdays()
		{
			if (this.Weekdays == null ||
				this.Weekdays.Sunday == null ||
				!this.Weekdays.Sunday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[0], ReflectTitle.None, new SubStyle(SystemColors.Window, Color.Red, false, false), WeekFlags.None)) ||
				this.Weekdays.Monday == null ||
				!this.Weekdays.Monday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[1], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None)) ||
				this.Weekdays.Tuesday == null ||
				!this.Weekdays.Tuesday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[2], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None)) ||
				this.Weekdays.Wednesday == null ||
				!this.Weekdays.Wednesday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[3], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None)) ||
				this.Weekdays.Thursday == null ||
				!this.Weekdays.Thursday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[4], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None)) ||
				this.Weekdays.Friday == null ||
				!this.Weekdays.Friday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[5], ReflectTitle.None, new SubStyle(SystemColors.Window, SystemColors.WindowText, false, false), WeekFlags.None)) ||
				this.Weekdays.Saturday == null ||
				!this.Weekdays.Saturday.Equals(new DayOfWeekStyle(GrapeCity.Win.Views.CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames[6], ReflectTitle.None, new SubStyle(SystemColors.Window, Color.Blue, false, false), WeekFlags.None)))
			{
				return true;
			}

			return false;
		}

		internal void ResetWeekdays()
		{
			this.Weekdays = DropDownCalendar.DEFAULT_WEEK_DAYS;
		}

		/// <summary>
		/// Same pattern as the other Style checks: a fresh default from the virtual getter,
		/// compared with Style.Equals.
		/// </summary>
		internal bool ShouldSerializeWeekNumberStyle()
		{
			return (this.WeekNumberStyle == null || !this.WeekNumberStyle.Equals(this.GetDefaultValueOfWeekNumberStyle())) ? true : false;
		}


		internal void ResetWeekNumberStyle()
		{
			this.WeekNumberStyle = this.GetDefaultValueOfWeekNumberStyle();
		}

		/// <summary>
		/// Only YearFormat "yyy" and MonthFormat "MMMM" decide the result; other members of
		/// YearMonthFormat are not compared.
		/// </summary>
		internal bool ShouldSerializeYearMonthFormat()
		{
			return (this.YearMonthFormat.YearFormat != "yyy" || this.YearMonthFormat.MonthFormat != "MMMM");
		}

		internal void ResetYearMonthFormat()
		{		
			this.YearMonthFormat = DropDownCalendar.DEFAULT_YEAR_MONTH_FORMAT.Clone() as YearMonthFormat;
		}
		
		/// <summary>
		/// HolidayStyles is created lazily on read, so this returns true exactly when the
		/// collection holds entries.
		/// </summary>
		internal bool ShouldSerializeHolidayStyles()
		{
			return ( this.HolidayStyles == null || this.HolidayStyles.Count != 0 );
		}

		/// <summary>
		/// ORs every per-property check with plain comparisons against literal defaults and stops
		/// at the first difference. The literals here must match the field initializers and
		/// ResetSelf, or an untouched instance would report itself as changed.
		/// </summary>
		internal bool ShouldSerializeSelf()
		{
			return (this.ShouldSerializeActiveHolidayStyles() ||
					this.ShouldSerializeCalendarDimensions() ||
					this.ShouldSerializeCalendarMargins() ||
					this.ShouldSerializeControlStyle() ||
					this.ShouldSerializeItemStyle() ||
					this.ShouldSerializeFont() ||
					this.ShouldSerializeHeaderStyle() ||
					this.ShouldSerializeLines() ||
					this.ShouldSerializeMaxDate() ||
					this.ShouldSerializeMinDate() ||
					this.ShouldSerializeInnerMargins() ||
					this.ShouldSerializeInnerSpace() ||
					this.ShouldSerializeSelectionStyle() ||
					this.ShouldSerializeTitleStyle() ||
					this.ShouldSerializeTodayMarkColor() ||
					this.ShouldSerializeTrailingStyle() ||
					this.ShouldSerializeLegendStyle() ||
					this.ShouldSerializeWeekNumberStyle() ||
					this.ShouldSerializeTodayImage() ||
					this.ShouldSerializeYearMonthFormat() ||
					this.ShouldSerializeWeekdays() ||
					this.ShouldSerializeHolidayStyles() ||
					this.AllowSelection != AllowSelection.Anyday ||
					this.BackColor != DropDownCalendar.DEFAULT_BACK_COLOR ||
					this.BackgroundImage != null ||
					this.BorderStyle != BorderStyle.FixedSingle ||
					this.EmptyRows != EmptyRows.StartEmpty ||
					this.FirstDayOfWeek != DayOfWeek.NotSet ||
					this.FirstFiscalMonth != Months.Default ||
					this.FirstMonthInView != Months.Default ||
					this.FlatStyle != FlatStyle.Standard ||
					this.FocusRectangle != FocusRectangle.Normal ||
					this.HeaderFormat != "MMMM yyy" ||
					this.HeaderHeight != 0 ||
					this.NavigatorOrientation != NavigatorOrientation.Right ||
					this.OverrideTipText != "" ||
					this.ScrollRate != 1 ||
					this.ScrollTipAlign != ScrollTipAlignment.Default ||
					this.ShowHeader != true||
					this.ShowNavigator != CalendarNavigators.Outlook ||
					this.ShowScrollTip != true ||
					this.ShowTodayMark != true ||
					this.ShowTrailing != true ||
					this.SingleBorderColor != DropDownCalendar.DEFAULT_SINGLE_BORDER_COLOR ||
					this.ShowToday != false ||
					this.ShowWeekNumber != false ||
					this.TipInterval != 500 ||
					this.UseControlStyle != false ||
					this.UseHeaderFormat != false ||
					this.CalendarType != CalendarType.MonthDay ||
					this.EnableTouchZoom != false ||
					this.NavigateOnWheel != true ||
					this.ShowZoomButton != false
					);
		}

		/// <summary>
		/// Calls the per-property Reset methods first and then assigns literal defaults through the
		/// setters, so each validating setter checks these defaults too.
		/// </summary>
		internal void ResetSelf()
		{
			this.ResetActiveHolidayStyles();
			this.ResetCalendarDimensions();
			this.ResetCalendarMargins();
			this.ResetControlStyle();
			this.ResetItemStyle();
			this.ResetFont();
			this.ResetHeaderStyle();
			this.ResetLines();
			this.ResetMaxDate();
			this.ResetMinDate();
			this.ResetInnerMargins();
			this.ResetInnerSpace();
			this.ResetSelectionStyle();
			this.ResetTitleStyle();
			this.ResetTodayMarkColor();
			this.ResetTrailingStyle();
			this.ResetLegendStyle();
			this.ResetWeekNumberStyle();
			this.ResetTodayImage();
			this.ResetYearMonthFormat();

            // These literals mirror the comparisons in ShouldSerializeSelf; after this block,
            // those plain comparisons all report the default.
            this.AllowSelection = AllowSelection.Anyday;
            this.BackColor = DropDownCalendar.DEFAULT_BACK_COLOR;
            this.BackgroundImage = null;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.EmptyRows = EmptyRows.StartEmpty;
            this.FirstDayOfWeek = DayOfWeek.NotSet;
            this.FirstFiscalMonth = Months.Default;
            this.FirstMonthInView = Months.Default;
            this.FlatStyle = FlatStyle.Standard;
            this.FocusRectangle = FocusRectangle.Normal;
            this.HeaderFormat = "MMMM yyy";
            this.HeaderHeight = 0;
            this.NavigatorOrientation = NavigatorOrientation.Right;
            this.OverrideTipText = "";
            this.ScrollRate = 1;
            this.ScrollTipAlign = ScrollTipAlignment.Default;
            this.ShowHeader = true;
            this.ShowNavigator = CalendarNavigators.Outlook;
            this.ShowScrollTip = true;
            this.ShowTodayMark = true;
            this.ShowTrailing = true;
            this.SingleBorderColor = DropDownCalendar.DEFAULT_SINGLE_BORDER_COLOR;
            this.ShowToday = false;
            this.ShowWeekNumber = false;
            this.TipInterval = 500;
            this.UseControlStyle = false;
            this.UseHeaderFormat = false;
            this.CalendarType = CalendarType.MonthDay;
            this.EnableTouchZoom = false;
            this.NavigateOnWheel = true;
            this.ShowZoomButton = false;
		}

		/// <summary>
		/// These defaults are virtual, so a derived info class can supply different defaults. The
		/// lazy getters, the ShouldSerialize checks and the Reset methods all pick them up
		/// together. Each call returns a new Clone, so callers may keep or change the result.
		/// </summary>
		internal virtual Style GetDefaultValueOfLegendStyle()
		{
			return DropDownCalendar.DEFAULT_LEGEND_STYLE.Clone() as Style;
		}

		internal virtual Style GetDefaultValueOfWeekNumberStyle()
		{
			return DropDownCalendar.DEFAULT_WEEK_NUMBER_STYLE.Clone() as Style;
		}

		internal virtual Style GetDefaultValueOfControlStyle()
		{
			return DropDownCalendar.DEFAULT_CONTROL_STYLE.Clone() as Style;
		}

		internal virtual Style GetDefaultValueOfItemStyle()
		{
			return DropDownCalendar.DEFAULT_ITEM_STYLE.Clone() as Style;
		}

		internal virtual Style GetDefaultValueOfHeaderStyle()
		{
			return DropDownCalendar.DEFAULT_HEADER_STYLE.Clone() as Style;			
		}

		internal virtual Style GetDefaultValueOfTitleStyle()
		{
			return DropDownCalendar.DEFAULT_TITLE_STYLE.Clone() as Style;
		}

		internal virtual Grid GetDefaultValueOfLines()
		{
			return DropDownCalendar.DEFAULT_LINES.Clone() as Grid;
		}

		/// <summary>
		/// The argument is cast with as: any object other than a DropDownCalendar becomes null, and
		/// the first member access below throws NullReferenceException. Values equal to their
		/// default are not assigned; the calendar's own Reset method is called instead, and
		/// reference-type styles are passed as clones, not as this instance's objects.
		/// </summary>
		internal virtual void InitializeEditingControl(object dropDownCalendarValue)
		{
			DropDownCalendar dropDownCalendar = dropDownCalendarValue as DropDownCalendar;

			// ShouldSerializeActiveHolidayStyles reads the property getter, which has already
			// replaced a null field with an empty array, so the field is non-null when it is
			// cloned on the next line.
			if (this.ShouldSerializeActiveHolidayStyles())
			{
				dropDownCalendar.ActiveHolidayStyles = this._activeHolidayStyles.Clone() as String[];
			}
			else
			{
				dropDownCalendar.ResetActiveHolidayStyles();
			}

			dropDownCalendar.AllowSelection = this._allowSelection;
			dropDownCalendar.BackColor = this._backColor;
			dropDownCalendar.BackgroundImage = this._backgroundImage;
			dropDownCalendar.BackgroundImageLayout = this._backgroundImageLayout;
			dropDownCalendar.BorderStyle = this._borderStyle;

			if (this.ShouldSerializeCalendarDimensions())
			{
				dropDownCalendar.CalendarDimensions = this._calendarDimensions;
			}
			else
			{
				dropDownCalendar.ResetCalendarDimensions();
			}

			if (this.ShouldSerializeCalendarMargins())
			{
				dropDownCalendar.CalendarMargins = this._calendarMargins;
			}
			else
			{
				dropDownCalendar.ResetCalendarMargins();
			}
			dropDownCalendar.CalendarType = this._calendarType;
			dropDownCalendar.CalendarYear = this._calendarYear;

			// Uses the ControlStyle property, not the field, so a style that was never read is
			// created here before being compared and cloned.
			if (this.ShouldSerializeControlStyle())
			{
				dropDownCalendar.ControlStyle = this.ControlStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetControlStyle();
			}

			dropDownCalendar.EmptyRows = this._emptyRows;
			dropDownCalendar.FirstDayOfWeek = this._firstDayOfWeek;
			dropDownCalendar.FirstFiscalMonth = this._firstFiscalMonth;
			dropDownCalendar.FirstMonthInView = this._firstMonthInView;
			dropDownCalendar.FlatStyle = this._flatStyle;
			dropDownCalendar.FocusRectangle = this._focusRectangle;

			if (this.ShouldSerializeFont())
			{
				dropDownCalendar.Font = this._font;
			}
            else
            {
                dropDownCalendar.ResetFont();
            }
			dropDownCalendar.HeaderFormat = this._headerFormat;
			dropDownCalendar.HeaderHeight = this._headerHeight;
			if (this.ShouldSerializeHeaderStyle())
			{
				dropDownCalendar.HeaderStyle = this.HeaderStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetHeaderStyle();
			}

			// A non-empty collection is copied by clearing the calendar's collection and adding
			// each key with a cloned HolidayStyle in index order; an empty one sets the calendar's
			// HolidayStyles to null instead.
			if (this.ShouldSerializeHolidayStyles())
			{
				dropDownCalendar.HolidayStyles.Clear();
				for (int i=0; i<this.HolidayStyles.Count; i++)
				{
					dropDownCalendar.HolidayStyles.Add(this.HolidayStyles.Keys[i], this.HolidayStyles[i].Clone() as HolidayStyle);
				}
			}
			else
			{
				dropDownCalendar.HolidayStyles = null;
			}

			if (this.ShouldSerializeInnerMargins())
			{
				dropDownCalendar.InnerMargins = this._innerMargins;
			}
			else
			{
				dropDownCalendar.ResetInnerMargins();
			}

			if (this.ShouldSerializeInnerSpace())
			{
				dropDownCalendar.InnerSpace = this._innerSpace;
			}
			else
			{
				dropDownCalendar.ResetInnerSpace();
			}

			if (this.ShouldSerializeItemStyle())
			{
				dropDownCalendar.ItemStyle = this.ItemStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetItemStyle();
			}

			if (this.ShouldSerializeLegendStyle())
			{
				dropDownCalendar.LegendStyle = this.LegendStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetLegendStyle();
			}
			if (this.ShouldSerializeLines())
			{
				dropDownCalendar.Lines = this.Lines.Clone() as Grid;
			}
			else
			{
				dropDownCalendar.ResetLines();
			}

			// The order keeps the calendar's minimum at or below its maximum at each step.
			// Calendar range A..B, new range C..D: if A is after D, setting MaxDate first would
			// put the maximum below the current minimum, so MinDate goes first. If C is after B,
			// MaxDate goes first.
			if (dropDownCalendar.MinDate > this._maxDate)
			{
				SetMinDate(dropDownCalendar);
				SetMaxDate(dropDownCalendar);
			}
			else
			{
				SetMaxDate(dropDownCalendar);
				SetMinDate(dropDownCalendar);
			}

			dropDownCalendar.NavigatorOrientation = this._navigatorOrientation;
			dropDownCalendar.NavigateOnWheel = this._navigateOnWheel;
			dropDownCalendar.EnableTouchZoom = this._enableTouchZoom;
			dropDownCalendar.OverrideTipText = this._overrideTipText;
			dropDownCalendar.ScrollRate = this._scrollRate;
			dropDownCalendar.ScrollTipAlign = this._scrollTipAlign;

			// Same clone-or-reset pattern as ControlStyle, using the SubStyle type.
			if (this.ShouldSerializeSelectionStyle())
			{
				dropDownCalendar.SelectionStyle = this.SelectionStyle.Clone() as SubStyle;
			}
			else
			{
				dropDownCalendar.ResetSelectionStyle();
			}

			dropDownCalendar.ShowHeader = this._showHeader;
			dropDownCalendar.ShowNavigator = this._showNavigator;
			dropDownCalendar.ShowScrollTip = this._showScrollTip;
			dropDownCalendar.ShowToday = this._showToday;
			dropDownCalendar.ShowTodayMark = this._showTodayMark;
			dropDownCalendar.ShowTrailing = this._showTrailing;
			dropDownCalendar.ShowWeekNumber = this._showWeekNumber;
			dropDownCalendar.ShowZoomButton = this._showZoomButton;
			dropDownCalendar.SingleBorderColor = this._singleBorderColor;
			dropDownCalendar.TipInterval = this._tipInterval;

			if (this.ShouldSerializeTitleStyle())
			{
				dropDownCalendar.TitleStyle = this.TitleStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetTitleStyle();
			}

			if (this.ShouldSerializeTodayImage())
			{
				dropDownCalendar.TodayImage = this._todayImage;
			}
			else
			{
				dropDownCalendar.ResetTodayImage();
			}

			if (this.ShouldSerializeTodayMarkColor())
			{
				dropDownCalendar.TodayMarkColor = this._todayMarkColor;
			}
			else
			{
				dropDownCalendar.ResetTodayMarkColor();
			}

			if (this.ShouldSerializeTrailingStyle())
			{
				dropDownCalendar.TrailingStyle = this.TrailingStyle.Clone() as SubStyle;
			}
			else
			{
				dropDownCalendar.ResetTrailingStyle();
			}

			dropDownCalendar.UseControlStyle = this._useControlStyle;
			dropDownCalendar.UseHeaderFormat = this._useHeaderFormat;

			if (this.ShouldSerializeWeekdays())
			{
				dropDownCalendar.Weekdays = this.Weekdays.Clone() as WeekdaysStyle;
			}
			else
			{
				dropDownCalendar.ResetWeekdays();
			}

			if (this.ShouldSerializeWeekNumberStyle())
			{
				dropDownCalendar.WeekNumberStyle = this.WeekNumberStyle.Clone() as Style;
			}
			else
			{
				dropDownCalendar.ResetWeekNumberStyle();
			}

			if (this.ShouldSerializeYearMonthFormat())
			{
				dropDownCalendar.YearMonthFormat = this.YearMonthFormat.Clone() as YearMonthFormat;
			}
			else
			{
				dropDownCalendar.ResetYearMonthFormat();
			}
			// Read through the property rather than the field; this is the last step, after all
			// style and range values are in place.
			dropDownCalendar.EnableScrollAnimation = this.EnableScrollAnimation;
		}

		/// <summary>
		/// Assigns the stored maximum only when it differs from DropDownCalendar.DEFAULT_MAX_DATE
		/// and otherwise calls the calendar's ResetMaxDate; the caller decides whether this runs
		/// before or after SetMinDate.
		/// </summary>
		internal void SetMaxDate(DropDownCalendar dropDownCalendar)
		{
			if (this.ShouldSerializeMaxDate())
			{
				dropDownCalendar.MaxDate = this._maxDate;
			}
			else
			{
				dropDownCalendar.ResetMaxDate();
			}
		}

		/// <summary>
		/// Counterpart of SetMaxDate for the lower bound; InitializeEditingControl chooses the call
		/// order from the calendar's current MinDate.
		/// </summary>
		internal void SetMinDate(DropDownCalendar dropDownCalendar)
		{
			if (this.ShouldSerializeMinDate())
			{
				dropDownCalendar.MinDate = this._minDate;
			}
			else
			{
				dropDownCalendar.ResetMinDate();
			}
		}

		/// <summary>
		/// MemberwiseClone copies every field, and then each non-null reference-type style, array
		/// and collection is replaced with its own copy. Null fields stay null, so the clone
		/// creates its own default on first read. BackgroundImage, Font and TodayImage are not
		/// replaced, so the original and the clone hold the same Image and Font objects.
		/// </summary>
		internal object Clone()
		{
			DropDownCalendarInfo clone = base.MemberwiseClone() as DropDownCalendarInfo;

			if (this._activeHolidayStyles != null)
			{
				clone._activeHolidayStyles = this._activeHolidayStyles.Clone() as String[];
			}
            if (this._controlStyle != null)
            {
                clone._controlStyle = this._controlStyle.Clone() as Style;
            }
            if (this._headerStyle != null)
            {
                clone._headerStyle = this._headerStyle.Clone() as Style;
            }
            if (this._itemStyle != null)
            {
                clone._itemStyle = this._itemStyle.Clone() as Style;
            }
            if (this._legendStyle != null)
            {
                clone._legendStyle = this._legendStyle.Clone() as Style;
            }
            if (this._titleStyle != null)
            {
                clone._titleStyle = this._titleStyle.Clone() as Style;
            }
            if (this._weekNumberStyle != null)
            {
                clone._weekNumberStyle = this._weekNumberStyle.Clone() as Style;
            }
			if (this._yearMonthFormat != null)
			{
				clone._yearMonthFormat = this._yearMonthFormat.Clone() as YearMonthFormat;
			}
			if (this._lines != null)
			{
				clone._lines = this._lines.Clone() as Grid;
			}
            if (this._trailingStyle != null)
            {
                clone._trailingStyle = this._trailingStyle.Clone() as SubStyle;
            }
            if (this._selectionStyle != null)
            {
                clone._selectionStyle = this._selectionStyle.Clone() as SubStyle;
            }

			// The collection is rebuilt rather than cloned as a whole: a new
			// HolidayStyleCollection gets each key and a cloned HolidayStyle, in the same index
			// order as the source.
			if (this._holidayStyles != null)
			{
				clone._holidayStyles = new HolidayStyleCollection();
				for (int i=0; i<this._holidayStyles.Count; i++)
				{
					clone._holidayStyles.Add(this._holidayStyles.Keys[i], this._holidayStyles[i].Clone() as HolidayStyle);
				}
			}
			// Copied last, like the other nullable members: left null when this instance never
			// created its Weekdays, and cloned otherwise.
			if (this._weekdays != null)
			{
				clone._weekdays = this._weekdays.Clone() as WeekdaysStyle;
			}

			return clone;
		}
		#endregion
	} // Class_DropDownCalendarInfo
}
