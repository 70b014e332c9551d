/*
 * Holds the settings of a calendar control and passes most of them on to two unit collections, one
 * for the month display and one for the year display. Date-related values are routed between the
 * two by CalendarType. Once a CalendarView is assigned through View, setters either relayout
 * through RefreshLayout or repaint the view; while detached, they only store values. The
 * constructor and the style setters subscribe to change events on styles, sub-styles, grid lines
 * and holiday styles, so edits made inside those objects also relayout or repaint. Removing an
 * item from Styles or SubStyles clears the matching style properties, and selection and focus
 * changes from both collections are raised again as this object's own events.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;
	using GrapeCity.Win.Spread.InputMan.CellType;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
	using GrapeCity.Framework.Spread.InputMan.CellType.Views;
	using DayOfWeek = GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek;

	using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;
	using TextEffect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect;
	using Line = GrapeCity.Win.Spread.InputMan.CellType.Line;
	using LineStyle = GrapeCity.Win.Spread.InputMan.CellType.LineStyle;
	/// <summary>
	/// この型は、FarPoint.Win.Spread.CellType.CalendarCellType のコントロール部分のデータを管理します。
	/// </summary>
	internal class CalendarData : IDisposable
	{
		private ScrollTipAlignment _scrollTipAlign;
		/// <summary>
		/// Created lazily by MonthDatas with this instance as owner. The constructor reads
		/// MonthDatas first, so the month collection exists from construction on.
		/// </summary>
		private MonthDataCollection _monthDatas;
		private TodayLegend _todayLegend;

		private bool _showToday;
		private bool _showZoomButton;
		private CalendarType _calendarType;
		/// <summary>
		/// Created lazily by YearDatas, which also wires its selection and focus events. It can
		/// stay null until first read, which is why Dispose checks it.
		/// </summary>
		private YearDataCollection _yearDatas;
		/// <summary>
		/// Null until first read or after null is assigned. The ActiveHolidayStyles getter replaces
		/// null with an empty array, so callers of the getter get an array back.
		/// </summary>
		private string[] _activeHolidayStyles;
		private HolidayStyleCollection _holidayStyles;

		private BorderStyle _borderStyle = BorderStyle.Fixed3D;
		private Padding _calendarMargins = new Padding(0, 0, 0, 0);
		private Size _innerSpace = Size.Empty;
		private NavigatorOrientation _navigatorOrientation = NavigatorOrientation.Right;
		private bool _showScrollTip = true;
		private bool _enableScrollAnimation = true;
		private Color _singleBorderColor = SystemColors.WindowFrame;
		/// <summary>
		/// Default style objects built inline. The constructor subscribes to their PropertyChanged
		/// events, and the style setters move those subscriptions whenever an object is replaced.
		/// </summary>
		private Style _controlStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
		private Style _itemStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
		private Style _headerStyle = new Style(SystemColors.Control, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.ControlDark, BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
		private SubStyle _selectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
		private StyleCollection _styles = new StyleCollection();
		private SubStyleCollection _subStyles = new SubStyleCollection();
		private SubStyle _trailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);

		private ImageLayout _backgroundImageLayout = ImageLayout.Tile;
		private Grid _lines = new Grid();
		private Color _foreColor = SystemColors.WindowText;
		private Image _BackgroundImage;
		// 実際の表示を行うColandarViewオブジェクトへの参照,ObjectModelのViewと
		// 同じSCの名前空間にあるので名前をViewに変えておきます。
		private CalendarView _view;

		private bool _enableTouchZoom;

		/// <summary>
		/// CalendarData クラスの新しいインスタンスを初期化します。
		/// </summary>
		public CalendarData()
		{
			// Reading MonthDatas here creates the month collection. Its focus and selection events
			// go to the same handlers that YearDatas wires on creation, so both collections feed
			// this object's events.
			MonthDatas.FocusDateChanged += new EventHandler(UnitDatasFocusDateChanged);
			MonthDatas.SelectedDateChanged += new EventHandler(UnitDatasSelectedDateChanged);
			// LegendStyle reads through the TodayLegend property, so this check also creates the
			// TodayLegend. A null legend style is left unsubscribed.
			if (LegendStyle != null)
			{
				LegendStyle.PropertyChanged += LegendStylePropertyChanged;
			}
			// Grid line changes relayout through OnLinesPropertyChanged. The Lines setter moves
			// this subscription when the Grid object is replaced.
			_lines.PropertyChanged += new PropertyChangedEventHandler(OnLinesPropertyChanged);
			_styles.CollectionChanged += new CollectionChangeEventHandler(OnStylesCollectionChanged);
			_subStyles.CollectionChanged += new CollectionChangeEventHandler(OnSubStylesCollectionChanged);
			_headerStyle.PropertyChanged += new PropertyChangedEventHandler(OnHeaderStylePropertyChanged);
			_itemStyle.PropertyChanged += new PropertyChangedEventHandler(OnItemStylePropertyChanged);
			_selectionStyle.PropertyChanged += new PropertyChangedEventHandler(OnSelectionStylePropertyChanged);
			_controlStyle.PropertyChanged += ControlStylePropertyChanged;
			_trailingStyle.PropertyChanged += TrailingStylePropertyChanged;
			// _backColor has no initializer, so it is set here. Using DefaultBackColor makes it
			// match what the BackColor setter substitutes for Color.Empty.
			_backColor = DefaultBackColor;
		}

		/// <summary>
		/// Relayed from either unit collection through UnitDatasSelectedDateChanged. It is
		/// suppressed while the attached view has _preventEventsWhenChangeCalendarType set.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler SelectedDateChanged;

		/// <summary>
		/// Relayed from either unit collection through UnitDatasFocusDateChanged, using the same
		/// suppression rule as SelectedDateChanged.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public event EventHandler FocusDateChanged;

		/// <summary>
		/// カレンダーのカレンダータイプを変更途中で使用できる。
		/// </summary>
		internal event EventHandler CalendarTypeChanging;

		/// <summary>
		/// CalendarTypeが変更前に呼び出されます。
		/// </summary>
		/// <param name="e"></param>
		private void OnCalendarTypeChanging(EventArgs e)
		{
			if (CalendarTypeChanging != null)
			{
				CalendarTypeChanging(this, e);
			}
		}

		/// <summary>
		/// カレンダータイプが変更された後に発生します。
		/// </summary>
		internal event EventHandler CalendarTypeChanged;

		/// <summary>
		/// CalendarTypeが変更後に呼び出されます。
		/// </summary>
		/// <param name="e"></param>
		private void OnCalendarTypeChanged(EventArgs e)
		{
			if (CalendarTypeChanged != null)
			{
				CalendarTypeChanged(this, e);
			}
		}

		/// <summary>
		/// 背景イメージのレイアウトを設定または取得します。初期値はImageLayout.Tile。
		/// </summary>
		/// <value>
		/// System.Windows.Forms.ImageLayout列挙値の1つ。
		/// デフォルト値は、System.Windows.Forms.ImageLayout.Tile。
		/// </value>
		public ImageLayout BackgroundImageLayout
		{
			get
			{
				return _backgroundImageLayout;
			}
			set
			{
				// A new layout value only repaints the view. PreferredSize does not read the image
				// layout, so no relayout is requested.
				if (_backgroundImageLayout != value)
				{
					_backgroundImageLayout = value;
					if (IsAttached)
					{
						View.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// カレンダータイプに応じて、強調表示する祝日のスタイル名のリストを取得または設定します。
		/// </summary>
		/// <value>
		/// 強調表示する祝日のスタイル名のリストを表示する、
		/// 文字列の配列。初期値は Empty。
		/// </value>
		public string[] ActiveHolidayStyles
		{
			get
			{
				if (_activeHolidayStyles == null)
				{
					_activeHolidayStyles = new String[0];
				}
				return _activeHolidayStyles;
			}
			set
			{
				// Arrays are compared by reference. Changing elements of the array already
				// assigned does not re-filter or repaint; assigning a different array does.
				if (_activeHolidayStyles != value)
				{
					_activeHolidayStyles = value;
					// FiltrateSelectDate runs on element 0 of both the year and the month
					// collection, before the repaint, so that the selection is re-checked against
					// the new active holiday style names.
					YearDatas[0].FiltrateSelectDate();
					MonthDatas[0].FiltrateSelectDate();
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		/// <summary>
		/// Styles コレクションの一部で、 カレンダーコントロール部分を表現するスタイルを参照します。
		/// </summary>
		/// <value>
		/// GrapeCity.Win.Spread.InputMan.CellType.Stylecell 型のオブジェクト
		/// Styles コレクションの一部で、 カレンダーコントロール部分を表現するスタイルを参照します。
		/// </value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.ControlStyle" />
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.UseControlStyle" />
		/// <seealso cref="FarPoint.Win.Spread.CellType.StyleCollection" />
		public Style ControlStyle
		{
			get
			{
				return _controlStyle;
			}
			set
			{
				// Returns early when both old and new are null, or when both are non-null and
				// compare equal with ==. Reassigning the current style therefore neither
				// resubscribes nor relayouts.
				if (value == null && _controlStyle == null || value != null && _controlStyle != null && _controlStyle == value)
				{
					return;
				}

				// The old style is unsubscribed before the field is replaced, so later edits to a
				// style no longer in use do not relayout this calendar.
				if (_controlStyle != null)
				{
					_controlStyle.PropertyChanged -= ControlStylePropertyChanged;
				}

				_controlStyle = value;

				if (_controlStyle != null)
				{
					_controlStyle.PropertyChanged += ControlStylePropertyChanged;
				}
				// Layout is refreshed only while UseControlStyle is true.
				// ControlStylePropertyChanged applies the same condition to edits made inside the
				// style.
				if (UseControlStyle)
				{
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// Styles コレクションの一部で、 ヘッダを表現するスタイルを参照します。
		/// </summary>
		/// <value>
		/// GrapeCity.Win.Spread.InputMan.CellType.Stylecell 型のオブジェクト
		/// Styles コレクションの一部で、 ヘッダを表現するスタイルを参照します。
		/// </value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.ShowHeader" />
		/// <seealso cref="FarPoint.Win.Spread.CellType.StyleCollection" />
		public Style HeaderStyle
		{
			get
			{
				return _headerStyle;
			}
			set
			{
				if (value == null && _headerStyle == null || value != null && _headerStyle != null && _headerStyle == value)
				{
					return;
				}

				if (_headerStyle != null)
				{
					_headerStyle.PropertyChanged -= OnHeaderStylePropertyChanged;
				}

				_headerStyle = value;

				if (_headerStyle != null)
				{
					_headerStyle.PropertyChanged += OnHeaderStylePropertyChanged;
				}
				// Unlike ControlStyle, a new header style relayouts whenever the guard passes.
				// RefreshLayout itself does nothing while detached.
				RefreshLayout();
			}
		}

		/// <summary>
		/// この型のインスタンスの祝日スタイルのリストを取得または設定します。
		/// </summary>
		/// <value>
		/// 祝日スタイルのリストを表示する、
		/// FarPoint.Win.Spread.CellType.HolidayStyleCollection オブジェクト。
		/// 初期値は空。通常使われるCalendar以外のCalendarTypeは
		/// このコレクション内のスタイル名を強調表示します。
		/// </value>
		public HolidayStyleCollection HolidayStyles
		{
			get
			{
				// Created on first read with four handlers attached. The setter detaches the same
				// four from the previous collection before attaching them to the new one, keeping
				// one subscription set per collection.
				if (_holidayStyles == null)
				{
					_holidayStyles = new HolidayStyleCollection();
					_holidayStyles.CollectionChanged += HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
					_holidayStyles.HolidayStyleSubStylePropertyChanged += HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
				}
				return _holidayStyles;
			}
			set
			{
				// There is no equality guard. Assigning the current collection again detaches and
				// reattaches its handlers and repaints, and assigning null leaves the getter to
				// create a fresh collection on the next read.
				if (_holidayStyles != null)
				{
					_holidayStyles.CollectionChanged -= HolidayStylesCollectionChanged;
					// Removing with a newly created delegate still detaches the earlier
					// subscription, because delegates compare equal when target and method match.
					_holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
					_holidayStyles.HolidayStyleSubStylePropertyChanged -= HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
				}

				_holidayStyles = value;

				if (_holidayStyles != null)
				{
					_holidayStyles.CollectionChanged += HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
					_holidayStyles.HolidayStyleSubStylePropertyChanged += HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
				}

				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		/// <summary>
		/// Styles コレクションの一部で、 項目を表現するスタイルを参照します。
		/// </summary>
		/// <value>
		/// GrapeCity.Win.Spread.InputMan.CellType.Stylecell 型のオブジェクト
		/// Styles コレクションの一部で、 項目を表現するスタイルを参照します。
		/// </value>
		/// <seealso cref="FarPoint.Win.Spread.CellType.StyleCollection" />
		public Style ItemStyle
		{
			get
			{
				return _itemStyle;
			}
			set
			{
				// Same guard and subscription handoff as ControlStyle. An item style change
				// relayouts without checking UseControlStyle.
				if (value == null && _itemStyle == null || value != null && _itemStyle != null && _itemStyle == value)
				{
					return;
				}

				if (_itemStyle != null)
				{
					_itemStyle.PropertyChanged -= OnItemStylePropertyChanged;
				}

				_itemStyle = value;

				if (_itemStyle != null)
				{
					_itemStyle.PropertyChanged += OnItemStylePropertyChanged;
				}
				RefreshLayout();
			}
		}

		/// <summary>
		/// SubStyles コレクションの一部で、 選択された日付を表現するスタイルを参照します。
		/// </summary>
		/// <value>
		/// FarPoint.Win.Spread.CellType.SubStylecell 型のオブジェクト
		/// SubStyles コレクションの一部で、 選択された日付を表現するスタイルを参照します。
		/// </value>
		/// <seealso cref="FarPoint.Win.Spread.InputMan.CellType.CalendarCellTypeBase.AllowSelection" />
		/// <seealso cref="FarPoint.Win.Spread.CellType.SubStyleCollection" />
		public virtual SubStyle SelectionStyle
		{
			get
			{
				return _selectionStyle;
			}
			set
			{
				// Same guard and subscription handoff as the other style setters. Null is
				// accepted, which is how removal from SubStyles clears the selection style.
				if (value == null && _selectionStyle == null || value != null && _selectionStyle != null && _selectionStyle == value)
				{
					return;
				}

				if (_selectionStyle != null)
				{
					_selectionStyle.PropertyChanged -= OnSelectionStylePropertyChanged;
				}

				_selectionStyle = value;

				if (_selectionStyle != null)
				{
					_selectionStyle.PropertyChanged += OnSelectionStylePropertyChanged;
				}
				// A new selection style repaints the client area rather than calling
				// RefreshLayout. OnSelectionStylePropertyChanged does the same for edits made
				// inside the style.
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		/// <summary>
		/// カレンダー描画に使用する Style オブジェクトのコレクションを取得または設定します。
		/// </summary>
		/// <value>
		/// カレンダー描画に使用する FarPoint.Win.Spread.CellType.StyleCollection オブジェクト。
		/// 初期値は `new StyleCollection()`。
		/// </value>
		/// <seealso cref="FarPoint.Win.Spread.CellType.StyleCollection" />
		public virtual StyleCollection Styles
		{
			get
			{
				return _styles;
			}
			set
			{
				// Before the old collection is dropped, ControlStyle, HeaderStyle and ItemStyle
				// are each cleared through their setter if found in it, which also unsubscribes
				// them. There is no equality guard, so reassigning the same collection clears
				// those styles too.
				if (_styles != null)
				{
					if (_styles.IndexOf(ControlStyle) != -1)
					{
						ControlStyle = null;
					}
					if (_styles.IndexOf(HeaderStyle) != -1)
					{
						HeaderStyle = null;
					}
					if (_styles.IndexOf(ItemStyle) != -1)
					{
						ItemStyle = null;
					}
					_styles.CollectionChanged -= OnStylesCollectionChanged;
				}

				// The new collection is not scanned, and no style property is filled from it. Only
				// removals from it are watched from now on.
				_styles = value;

				if (_styles != null)
				{
					_styles.CollectionChanged += OnStylesCollectionChanged;
				}
			}
		}

		/// <summary>
		/// 日付に適用するスタイルのコレクションを取得または設定します。
		/// </summary>
		/// <value>
		/// 日付に適用するスタイルのコレクションを表示する、
		/// FarPoint.Win.Spread.CellType.SubStyleCollection オブジェクト。
		/// 初期値は `new SubStyleCollection()`。
		/// </value>
		/// <seealso cref="SelectionStyle" />
		/// <seealso cref="TrailingStyle" />
		public virtual SubStyleCollection SubStyles
		{
			get
			{
				return _subStyles;
			}
			set
			{
				// Mirrors the Styles setter for sub-styles. SelectionStyle, TrailingStyle and any
				// holiday style sub-style found in the outgoing collection are set to null before
				// the collection is replaced.
				if (_subStyles != null)
				{
					if (_subStyles.IndexOf(SelectionStyle) != -1)
					{
						SelectionStyle = null;
					}
					if (_subStyles.IndexOf(TrailingStyle) != -1)
					{
						TrailingStyle = null;
					}
					// Reading HolidayStyles here creates an empty holiday collection if none
					// existed yet; the loop then has nothing to visit.
					if (HolidayStyles != null)
					{
						for (int i = 0; i < HolidayStyles.Count; i++)
						{
							if (_subStyles.IndexOf(HolidayStyles[i].SubStyle) != -1)
							{
								HolidayStyles[i].SubStyle = null;
							}
						}
					}
					_subStyles.CollectionChanged -= OnSubStylesCollectionChanged;
				}

				_subStyles = value;

				if (_subStyles != null)
				{
					_subStyles.CollectionChanged += OnSubStylesCollectionChanged;
				}
			}
		}

		/// <summary>
		/// 表示可能な日付がまだ残っているかどうかを示す trailing の部分を表現する
		/// FarPoint.Win.Spread.CellType.SubStylecell 型のオブジェクトを参照します。
		/// </summary>
		/// <value>
		/// 表示可能な日付がまだ残っているかどうかを示す trailing 部分を表現する
		/// FarPoint.Win.Spread.CellType.SubStylecell 型のオブジェクト。
		/// </value>
		/// <seealso cref="FarPoint.Win.Spread.CellType.SubStyleCollection" />
		/// <seealso cref="SubStyles" />
		/// <seealso cref="SelectionStyle" />
		public SubStyle TrailingStyle
		{
			get
			{
				return _trailingStyle;
			}
			set
			{
				// Same guard and subscription handoff as SelectionStyle. Null is allowed and is
				// set when the trailing sub-style is removed from SubStyles.
				if (value == null && _trailingStyle == null || value != null && _trailingStyle != null && _trailingStyle == value)
				{
					return;
				}

				if (_trailingStyle != null)
				{
					_trailingStyle.PropertyChanged -= TrailingStylePropertyChanged;
				}

				_trailingStyle = value;

				if (_trailingStyle != null)
				{
					_trailingStyle.PropertyChanged += TrailingStylePropertyChanged;
				}
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		/// <summary>
		/// コントロールスタイルを使用するかしないかによって、
		/// カレンダー描画に使用するスタイルを取得または設定します。
		/// </summary>
		/// <value>
		/// 各スタイルを取得します。
		/// </value>
		public bool UseControlStyle
		{
			get
			{
				return _useControlStyle;
			}
			set
			{
				// Draw and PreferredSize both branch on this flag to choose the border, the bevel
				// and the background, so a change relayouts.
				if (value != _useControlStyle)
				{
					_useControlStyle = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// カレンダーデータの年表示の情報です。
		/// </summary>
		/// <value>情報。</value>
		public YearDataCollection YearDatas
		{
			get
			{
				// Unlike the month collection, whose events the constructor wires, the year
				// collection wires itself here on first access. Its focus event is named
				// FocusedDateChanged.
				if (_yearDatas == null)
				{
					_yearDatas = new YearDataCollection(this);
					_yearDatas.SelectedDateChanged += UnitDatasSelectedDateChanged;
					_yearDatas.FocusedDateChanged += UnitDatasFocusDateChanged;
				}
				return _yearDatas;
			}
		}

		/// <summary>
		/// Zoom ボタンを表示するかどうかを取得または設定します。
		/// </summary>
		/// <value>
		/// カレンダーが Zoom ボタンを表示すれば true; カレンダーがZoom ボタンを表示しない場合は false。
		/// 初期値は false。
		/// </value>
		public bool ShowZoomButton
		{
			get
			{
				return _showZoomButton;
			}
			set
			{
				if (_showZoomButton != value)
				{
					_showZoomButton = value;
					// When attached, the scroll bar is updated at once. When detached, OnAttach
					// copies the stored value to the scroll bar once a view is assigned.
					if (IsAttached)
					{
						View.ScrollBar.ShowZoomButton = value;
					}
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// カレンダータイプを取得または設定します。
		/// </summary>
		/// <value>
		/// カレンダータイプ。
		/// </value>
		public virtual CalendarType CalendarType
		{
			get
			{
				// While the view blocks type changes, the getter returns the pending cached type.
				// Callers therefore see the requested type even though _calendarType still holds
				// the old one.
				if (IsAttached && View._preventCalendarTypeChanged)
				{
					return _cachedCalendarType;
				}
				return _calendarType;
			}
			set
			{
				// The comparison is against _calendarType and not the cached value. During a
				// blocked period, setting the same pending type again raises both events again and
				// re-caches it.
				if (_calendarType != value)
				{
					
					// CalendarTypeChanging is raised before either field changes, on both the
					// deferred and the immediate path.
					OnCalendarTypeChanging(EventArgs.Empty);
					if (IsAttached && View._preventCalendarTypeChanged)
					{
						// Deferred path: the value is only cached, and _delayChangeCalendarType is
						// set so that DelayChangeCalendarType can apply it later. The view's
						// OnCalendarTypeChanged is not called now.
						_delayChangeCalendarType = true;
						_cachedCalendarType = value;
					}
					else
					{
						// Immediate path: both fields are updated together, then the parameterless
						// OnCalendarTypeChanged notifies the attached view.
						_calendarType = value;
						_cachedCalendarType = value;
						OnCalendarTypeChanged();
					}
					// CalendarTypeChanged is raised on both paths, including the deferred one,
					// where _calendarType has not yet changed.
					OnCalendarTypeChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Applies a type that was cached while changes were blocked. It must run after the view
		/// clears _preventCalendarTypeChanged; otherwise the setter re-caches the value and the
		/// flag is then cleared, leaving _calendarType unchanged. If the cached type equals the
		/// current one, the setter does nothing and only the flag is cleared.
		/// </summary>
		internal void DelayChangeCalendarType()
		{
			if (_delayChangeCalendarType)
			{
				CalendarType = _cachedCalendarType;
				_delayChangeCalendarType = false;
			}
		}

		/// <summary>
		/// カレンダーデータの月表示の情報です。
		/// </summary>
		/// <value>情報。</value>
		internal MonthDataCollection MonthDatas
		{
			get
			{
				// Created on first access with this instance as owner. The constructor already
				// reads this property, so later reads return the same collection.
				if (_monthDatas == null)
				{
					_monthDatas = new MonthDataCollection(this);
				}
				return _monthDatas;
			}
		}

		/// <summary>
		/// 要求したコンテンツが表示されるために必要な高さと幅。
		/// </summary>
		/// <value>System.Drawing.Size</value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.PreferredSize" />
		[Browsable(false)]
		public Size PreferredSize
		{
			get
			{
				// Width is one unit width per column, plus InnerSpace between columns, plus the
				// left and right margins; height works the same way with rows. Example:
				// CalendarDimensions 2x1, unit 180x150, InnerSpace 5x5 and margins of 1 give cx =
				// 2*180 + 1*5 + 2 = 367 and cy = 1*150 + 0*5 + 2 = 152.
				Size unitPreferredSize = GetUnitPreferredSize();
				//
				//	calculate the preferred width of the calendar
				//
				int cx = CalendarDimensions.Width * unitPreferredSize.Width + (CalendarDimensions.Width - 1) * InnerSpace.Width + CalendarMargins.Left + CalendarMargins.Right;
				//
				//	calculate the preferred height of the calendar
				//
				int cy = CalendarDimensions.Height * unitPreferredSize.Height + (CalendarDimensions.Height - 1) * InnerSpace.Height + CalendarMargins.Top + CalendarMargins.Bottom;
				//add the navigators size to the preferred width of the calendar
				if ((ShowNavigator == CalendarNavigators.Buttons) || (ShowNavigator == CalendarNavigators.ScrollBar))
				{
					//navigator orientation is vertical
					if ((NavigatorOrientation == NavigatorOrientation.Left) || (NavigatorOrientation == NavigatorOrientation.Right))
					{
						// Buttons and ScrollBar navigators add the view's vertical scroll bar
						// width to cx for Left or Right orientation, and the horizontal scroll bar
						// height to cy otherwise. View is read here without an IsAttached check,
						// so an attached view is required when such a navigator is shown.
						cx += ((NavigatorOrientation == NavigatorOrientation.Left) || (NavigatorOrientation == NavigatorOrientation.Right)) ? View.DisplayVerticalScrollBarWidth : View.DisplayHorizontalScrollBarHeight;
					}
					//navigator orientation is horizontal
					else
					{
						cy += ((NavigatorOrientation == NavigatorOrientation.Left) || (NavigatorOrientation == NavigatorOrientation.Right)) ? View.DisplayVerticalScrollBarWidth : View.DisplayHorizontalScrollBarHeight;
					}
				}
				// Under UseControlStyle the border style comes from the month collection's
				// GetControlStyle(); otherwise it comes from the BorderStyle property. Draw makes
				// the same choice, so the two must be kept in step.
				Style dayStyle = MonthDatas.GetControlStyle();
				BorderStyle borderStyle = UseControlStyle ? dayStyle.BorderStyle : BorderStyle;
				// num2 is the border thickness on each side: 2 for Fixed3D, 0 for None and 1 for
				// FixedSingle.
				int num2 = (borderStyle == BorderStyle.Fixed3D) ? 2 : ((borderStyle == BorderStyle.None) ? 0 : 1);
				bool showVisualStyles = IsAttached ? View.IsThemeActived : false;
				// A Fixed3D border drawn as a themed edge counts as 1 instead of 2, matching the
				// inset Draw uses for DrawCustomXpEdges.
				if ((borderStyle == BorderStyle.Fixed3D) && RenderWithXPThemeStyle(showVisualStyles))
				{
					num2 = 1;
				}
				int width = dayStyle.Bevel.Width;
				// num4 is the absolute bevel width, counted only under UseControlStyle; border and
				// bevel are each added on both sides. Example: an unthemed Fixed3D border with a
				// bevel width of -2 adds 2*2 + 2*2 = 8 to both cx and cy.
				int num4 = !UseControlStyle ? 0 : ((width < 0) ? -width : width);
				cx += (2 * num4) + (2 * num2);
				cy += (2 * num4) + (2 * num2);
				// The today legend adds its preferred height and can widen the result. If the
				// legend wants a width of 400 and cx is 367, cx becomes 400.
				if (ShowToday)
				{
					cy += TodayLegend.PreferredHeight;
					int preferredWidth = TodayLegend.PreferredWidth;
					if (cx < preferredWidth)
					{
						cx = preferredWidth;
					}
				}
				return new Size(cx, cy);
			}
		}

		/// <summary>
		/// フォーカスが描画されているかどうかを取得します。
		/// </summary>
		/// <value>
		/// フォーカスが描画されていれば `true`。
		/// フォーカスが描画されていなければ `false`。
		/// </value>
		internal bool DrawFocus
		{
			get
			{
				// False while detached; when attached, it follows the view's Enabled state.
				if (!IsAttached)
				{
					return false;
				}
				return View.Enabled;
			}
		}

		/// <summary>
		/// 背景色を取得または設定します。初期値はSystemColors.Window
		/// </summary>
		/// <value>System.Drawing.Color</value>
		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				// The inequality test runs before Color.Empty is mapped. Assigning Empty while the
				// color is already Window still stores Window and repaints, and the stored color
				// is never Empty.
				if (value != _backColor)
				{
					if (value == Color.Empty) value = DefaultBackColor;
					_backColor = value;
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		Color _backColor;
		/// <summary>
		/// 表示されている項目の前景色を取得または設定します。
		/// </summary>
		/// <value>System.Drawing.Color</value>
		public virtual Color ForeColor
		{
			get
			{
				// An empty stored color reads as Control.DefaultForeColor only while attached; a
				// detached instance returns Color.Empty as it is.
				if ((_foreColor == Color.Empty) && IsAttached)
				{
					return Control.DefaultForeColor;
				}
				return _foreColor;
			}
			set
			{
				if (_foreColor != value)
				{
					_foreColor = value;
					if (IsAttached)
					{
						View.Refresh();
					}
				}
			}
		}

		internal Color DefaultBackColor
		{
			get
			{
				return SystemColors.Window;
			}
		}

		/// <summary>
		/// 背景のイメージを取得または設定します。
		/// </summary>
		/// <value>System.Drawing.Image</value>
		public Image BackgroundImage
		{
			get
			{
				return _BackgroundImage;
			}
			set
			{
				// Both the comparison and the stored value use the result of
				// ImageRender.NormalizeMultipleFrameImage, not the object passed in.
				value = ImageRender.NormalizeMultipleFrameImage(value);
				if (_BackgroundImage != value)
				{
					_BackgroundImage = value;
					if (IsAttached)
					{
						View.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// セル内のテキストのフォントを取得または設定します。
		/// </summary>
		/// <value>System.Drawing.Font。</value>
		public Font Font
		{
			get
			{
				// A null field means the default, so the getter falls back to Control.DefaultFont
				// rather than returning null.
				if (_font != null)
				{
					return _font;
				}
				return Control.DefaultFont;
			}
			set
			{
				// Only a repeated non-null font is ignored. Assigning null while the field is
				// already null passes the guard and relayouts again.
				if ((_font != null) && (_font == value))
				{
					return;
				}

				_font = value;
				if (IsAttached)
				{
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// 選択が許可される日付を指定する値を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.AllowSelection列挙値。</value>
		public AllowSelection AllowSelection
		{
			get
			{
				return MonthDatas.AllowSelection;
			}
			set
			{
				// The getter reads the month collection only; the setter writes both collections
				// so the month and year displays share the rule. Several properties below follow
				// this same read-one, write-both pattern.
				MonthDatas.AllowSelection = value;
				YearDatas.AllowSelection = value;
			}
		}


		/// <summary>
		/// カレンダーの外枠の種類を取得または設定します。
		/// </summary>
		/// <value>System.Windows.Forms.BorderStyle</value>
		public BorderStyle BorderStyle
		{
			get
			{
				return _borderStyle;
			}
			set
			{
				// An undefined value, such as a cast integer, throws InvalidEnumArgumentException
				// before anything changes.
				if (!Enum.IsDefined(typeof(BorderStyle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
				}
				if (value != _borderStyle)
				{
					_borderStyle = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// カレンダーの横幅と高さを取得または設定します。
		/// </summary>
		/// <value>System.Drawing.Size</value>
		public Size CalendarDimensions
		{
			get
			{
				return MonthDatas.CalendarDimensions;
			}
			set
			{
				// Layout is suspended around the two assignments, so both collections take the new
				// dimensions before a single ResumeLayout(true) lays out the view once.
				if (this.IsAttached)
				{
					this.View.SuspendLayout();
				}

				MonthDatas.CalendarDimensions = value;
				YearDatas.CalendarDimensions = value;

				if (this.IsAttached)
				{
					this.View.ResumeLayout(true);
				}
			}
		}

		/// <summary>
		/// カレンダーの上下左右のすべてのマージンを取得または設定します
		/// </summary>
		/// <value>System.Windows.Forms.Padding</value>
		public Padding CalendarMargins
		{
			get
			{
				return _calendarMargins;
			}
			set
			{
				// There is no equality check, so every assignment relayouts, even one with the
				// current margins.
				_calendarMargins = value;
				RefreshLayout();
			}
		}

		/// <summary>
		/// カレンダーとして表示する年を確立する値を取得または設定します。
		/// （年ナビゲーターの年としてみなされます。）
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellTypeCalendarYear列挙値。</value>
		public CalendarYear CalendarYear
		{
			get
			{
				return MonthDatas.CalendarYear;
			}
			set
			{
				MonthDatas.CalendarYear = value;
				YearDatas.CalendarYear = value;
			}
		}

		/// <summary>
		/// カレンダーがスクロールアニメーションを進行させるべきであるかどうかを定義する値を取得または設定します。
		/// </summary>
		/// <value>
		/// カレンダーがスクロールアニメーションを表示するには true。
		/// カレンダーがスクロールアニメーションを表示しないのならば false。
		/// </value>
		public bool EnableScrollAnimation
		{
			get
			{
				return _enableScrollAnimation;
			}
			set
			{
				_enableScrollAnimation = value;
			}
		}

		/// <summary>
		/// カレンダーの空の行の配置を指定する値を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.EmptyRows列挙値。</value>
		public EmptyRows EmptyRows
		{
			get
			{
				return MonthDatas.EmptyRows;
			}
			set
			{
				// Only the month collection receives this value; the year collection is left
				// unchanged.
				MonthDatas.EmptyRows = value;
			}
		}

		/// <summary>
		/// 一週間のはじまりの曜日を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.DayOfWeek列挙値。</value>
		public DayOfWeek FirstDayOfWeek
		{
			get
			{
				return MonthDatas.FirstDayOfWeek;
			}
			set
			{
				MonthDatas.FirstDayOfWeek = value;
			}
		}

		/// <summary>
		/// カレンダーの始まりの月を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.Months</value>
		public Months FirstFiscalMonth
		{
			get
			{
				return MonthDatas.FirstFiscalMonth;
			}
			set
			{
				MonthDatas.FirstFiscalMonth = value;
				YearDatas.FirstFiscalMonth = value;
			}
		}

		/// <summary>
		/// カレンダー表示の最初に表示される月を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.Months</value>
		public Months FirstMonthInView
		{
			get
			{
				// Date-related values route by CalendarType: the Calendar type uses the month
				// collection, and any other type uses YearDatas.Selector. Because the CalendarType
				// getter can return a pending cached type, these calls follow the requested type
				// during a deferred change.
				if (this.CalendarType == CalendarType.Calendar)
				{
					return MonthDatas.FirstMonthInView;
				}
				return YearDatas.Selector.FirstMonthInView;
			}
			set
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					MonthDatas.FirstMonthInView = value;
				}
				else
				{
					YearDatas.Selector.FirstMonthInView = value;
				}
			}
		}

		/// <summary>
		/// 現在フォーカスが当たっている年月日を取得または設定します。
		/// </summary>
		/// <value>DateTime</value>
		public DateTime FocusDate
		{
			get
			{
				// The focus date is read from the collection that matches the current type. The
				// year side reports its selector's FocusedItem.
				if (this.CalendarType == CalendarType.Calendar)
				{
					return MonthDatas.FocusDate;
				}
				return YearDatas.Selector.FocusedItem;
			}
			set
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					MonthDatas.FocusDate = value;
				}
				else
				{
					YearDatas.Selector.FocusedItem = value;
				}
			}
		}

		/// <summary>
		/// フォーカスの矩形領域を描写するかどうかとその矩形領域のタイプを取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.FocusRectangle列挙値。</value>
		public FocusRectangle FocusRectangle
		{
			get
			{
				return MonthDatas.FocusRectangle;
			}
			set
			{
				MonthDatas.FocusRectangle = value;
				YearDatas.FocusRectangle = value;
			}
		}

		/// <summary>
		/// ユーザーによって提供された書式を取得または設定します。
		/// </summary>
		/// <value>任意の有効な文字列。</value>
		public string HeaderFormat
		{
			get
			{
				return MonthDatas.HeaderFormat;
			}
			set
			{
				MonthDatas.HeaderFormat = value;
			}
		}

		/// <summary>
		/// カレンダーのヘッダ領域の高さを取得または設定します。
		/// </summary>
		/// <value>ヘッダ領域の高さ。</value>
		public int HeaderHeight
		{
			get
			{
				return MonthDatas.HeaderHeight;
			}
			set
			{
				MonthDatas.HeaderHeight = value;
				YearDatas.HeaderHeight = value;
			}
		}
	
		/// <summary>
		/// カレンダー上で選択可能な最後の日付を取得または設定します。
		/// </summary>
		/// <value>最後に選択可能な日付、または System.DateTime.MaxValue。</value>
		public DateTime MaxDate
		{
			get
			{
				// Only the collection for the current type is read or written. Limits set under
				// one type are not carried over after CalendarType changes.
				if (this.CalendarType == CalendarType.Calendar)
				{
					return MonthDatas.MaxDate;
				}
				return YearDatas.MaxDate;
			}
			set
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					MonthDatas.MaxDate = value;
				}
				else
				{
					YearDatas.MaxDate = value;
				}
			}
		}

		/// <summary>
		/// カレンダー上で選択可能な最初の日付を取得または設定します。
		/// </summary>
		/// <value>最初に選択可能な日付、または System.DateTime.MinValue。</value>
		public DateTime MinDate
		{
			get
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					return MonthDatas.MinDate;
				}
				return YearDatas.MinDate;
			}
			set
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					MonthDatas.MinDate = value;
				}
				else
				{
					YearDatas.MinDate = value;
				}
			}
		}

		/// <summary>
		/// 単一の月のすべてのマージンを取得または設定します。
		/// </summary>
		/// <value>System.Windows.Forms.Padding</value>
		public Padding MonthMargins
		{
			get
			{
				return MonthDatas.MonthMargins;
			}
			set
			{
				// The year collection receives the same padding, under the name InnerMargins.
				MonthDatas.MonthMargins = value;
				YearDatas.InnerMargins = value;
			}
		}

		/// <summary>
		/// カレンダーコントロール内のそれぞれの月の間の領域のサイズを取得または設定します。
		/// </summary>
		/// <value>System.Drawing.Size</value>
		public Size InnerSpace
		{
			get
			{
				return _innerSpace;
			}
			set
			{
				// InnerSpace is the gap between neighbouring units. PreferredSize counts it once
				// fewer than the number of columns or rows.
				if (_innerSpace != value)
				{
					_innerSpace = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// カレンダーナビゲーターの方向を取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.NavigatorOrientation列挙値。</value>
		public NavigatorOrientation NavigatorOrientation
		{
			get
			{
				return _navigatorOrientation;
			}
			set
			{
				// Validated like BorderStyle. The navigator orientation also decides which scroll
				// bar size PreferredSize adds.
				if (!Enum.IsDefined(typeof(NavigatorOrientation), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(NavigatorOrientation));
				}
				if (_navigatorOrientation != value)
				{
					_navigatorOrientation = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// スクロールバーのデフォルトの ToolTip のテキストを取得または設定します。
		/// (ShowNavigatorプロパティがSpread.Enum.CalendarNavigators.ScollBarの場合)
		/// </summary>
		/// <value>string</value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.ShowNavigator" />
		public string OverrideTipText
		{
			get
			{
				return MonthDatas.OverrideTipText;
			}
			set
			{
				MonthDatas.OverrideTipText = value;
			}
		}

		/// <summary>
		/// ユーザーがスクロールバーのトラックをクリックした時に上/下ボタンをクリックしたら
		/// ユーザーが1年または1ヶ月カレンダーをスクロールするかどうかを定義する値を取得または設定します。
		/// (ShowNavigatorプロパティがSpread.Enum.CalendarNavigators.ScollBarの場合)
		/// </summary>
		/// <value>int</value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.ShowNavigator" />
		public int ScrollRate
		{
			get
			{
				return MonthDatas.ScrollRate;
			}
			set
			{
				// Applied to both collections, while the getter reports the month collection's
				// value.
				MonthDatas.ScrollRate = value;
				YearDatas.ScrollRate = value;
			}
		}

		/// <summary>
		/// 表示されるスクロールチップの垂直位置を取得または設定します。
		/// (ShowNavigatorプロパティがSpread.Enum.CalendarNavigators.ScollBarの場合)
		/// </summary>
		/// <value>ScrollTipAlignment</value>
		/// <seealso cref="GrapeCity.Win.Spread.InputMan.CellType.CalendarCellTypeBase.ShowNavigator" />
		public ScrollTipAlignment ScrollTipAlign
		{
			get
			{
				return _scrollTipAlign;
			}
			set
			{
				// Validated, then stored without any change check or refresh.
				if (!Enum.IsDefined(typeof(ScrollTipAlignment), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(ScrollTipAlignment));
				}
				_scrollTipAlign = value;
			}
		}

		/// <summary>
		/// ユーザーによって選択された、カレンダー上の日付またはnullを取得または設定します。
		/// </summary>
		/// <value>取得または設定。</value>
		public DateTime? SelectedDate
		{
			get
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					return MonthDatas.SelectedDate;
				}
				return YearDatas.Selector.SelectedDate;
			}
			set
			{
				if (this.CalendarType == CalendarType.Calendar)
				{
					MonthDatas.SelectedDate = value;
				}
				else
				{
					YearDatas.Selector.SelectedDate = value;
				}
			}
		}

		/// <summary>
		/// カレンダーのコンテキストメニューを表示するかどうかを取得または設定します。
		/// </summary>
		public bool ShowContextMenu
		{
			get
			{
				return MonthDatas.ShowContextMenu;
			}
			set
			{
				MonthDatas.ShowContextMenu = value;
				YearDatas.ShowContextMenu = value;
			}
		}

		/// <summary>
		/// ヘッダをカレンダー領域に表示するかどうかを取得または設定します。
		/// </summary>
		/// <value>それぞれ月、年ヘッダを表示する場合はtrue。</value>
		public bool ShowHeader
		{
			get
			{
				return MonthDatas.ShowHeader;
			}
			set
			{
				MonthDatas.ShowHeader = value;
				YearDatas.ShowHeader = value;
			}
		}

		/// <summary>
		/// カレンダーに表示するナビゲーションのタイプを取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.CalendarNavigators列挙値。</value>
		public CalendarNavigators ShowNavigator
		{
			get
			{
				return MonthDatas.ShowNavigator;
			}
			set
			{
				MonthDatas.ShowNavigator = value;
				YearDatas.ShowNavigator = value;
			}
		}

		/// <summary>
		/// スクロールがスクロールバーのスライダーで行われる場合に
		/// スクロールチップを表示するべきかどうかを取得または設定します。
		/// </summary>
		/// <value>
		/// カレンダーがスクロールチップを表示すれば true。
		/// カレンダーがスクロールチップを表示しなければ false。デフォルト値は true。
		/// </value>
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
		/// カレンダーが月表示の時、trailing部分を表示すべきかどうかを取得または設定します。
		/// </summary>
		/// <value>最初の月より前と、最後の月の後ろのtrailingエリアを表示する場合はtrue。</value>
		public bool ShowTrailing
		{
			get
			{
				return MonthDatas.ShowTrailing;
			}
			set
			{
				MonthDatas.ShowTrailing = value;
			}
		}

		/// <summary>
		/// スクロールチップの表示間隔を取得または設定します。
		/// </summary>
		/// <value>表示間隔。</value>
		public int TipInterval
		{
			get
			{
				return MonthDatas.TipInterval;
			}
			set
			{
				MonthDatas.TipInterval = value;
				YearDatas.TipInterval = value;
			}
		}

		/// <summary>
		/// 日付に表示するスタイルを取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.Style。</value>
		public Style TitleStyle
		{
			get
			{
				return MonthDatas.TitleStyle;
			}
			set
			{
				MonthDatas.TitleStyle = value;
			}
		}

		/// <summary>
		/// カレンダーの曜日列のスタイルを取得または設定します。
		/// </summary>
		/// <value>FarPoint.Win.Spread.CellType.WeekdaysStyle列挙値。</value>
		public WeekdaysStyle Weekdays
		{
			get
			{
				return MonthDatas.Weekdays;
			}
			set
			{
				MonthDatas.Weekdays = value;
			}
		}

		/// <summary>
		/// 今日の日付にフォーカスが当たったときに月表示で色付きのマーカーを表示するかどうかを指定します。
		/// </summary>
		public bool ShowTodayMark
		{
			get
			{
				return MonthDatas.ShowTodayMark;
			}
			set
			{
				// The legend's image is toggled together with the month collection's mark; the
				// getter reads only the month collection.
				TodayLegend.ShowImage = value;
				MonthDatas.ShowTodayMark = value;
			}
		}

		/// <summary>
		/// 月表示で今日の日付を示すマーカーの色を取得または設定します。
		/// </summary>
		public Color TodayMarkColor
		{
			get
			{
				return MonthDatas.TodayMarkColor;
			}
			set
			{
				MonthDatas.TodayMarkColor = value;
			}
		}

		/// <summary>
		/// 今日の日付を示すマーカーの既定の色を取得します。
		/// </summary>
		internal Color DefaultTodayMarkColor
		{
			get
			{
				return Color.Brown;
			}
		}

		/// <summary>
		/// カレンダーの月ビューのセルの左側に週番号を表示するかどうかを取得または設定します。
		/// 注意：TrailingがShow時はサポートされません。
		/// </summary>
		public bool ShowWeekNumber
		{
			get
			{
				return MonthDatas.ShowWeekNumber;
			}
			set
			{
				MonthDatas.ShowWeekNumber = value;
			}
		}

		/// <summary>
		/// 週番号列の幅を取得または設定します。
		/// </summary>
		internal int WeekIndexWidth
		{
			get
			{
				return MonthDatas.WeekIndexWidth;
			}
			set
			{
				MonthDatas.WeekIndexWidth = value;
			}
		}
		
		/// <summary>
		/// 週番号セルのプロパティを有するスタイルを取得または設定します。
		/// </summary>
		internal Style WeekIndexStyle
		{
			get
			{
				return MonthDatas.WeekIndexStyle;
			}
			set
			{
				MonthDatas.WeekIndexStyle = value;
			}
		}

		/// <summary>
		/// カレンダーコントロールの状態を取得または設定します。
		/// </summary>
		/// <value>System.Windows.Forms.FlatStyle列挙値。</value>
		public FlatStyle FlatStyle
		{
			get
			{
				return MonthDatas.FlatStyle;
			}
			set
			{
				// FlatStyle also drives RenderWithXPThemeStyle, so it decides whether Fixed3D
				// borders are drawn and measured as themed edges.
				if (IsAttached)
				{
					View.ScrollBar.FlatStyle = value;
				}
				MonthDatas.FlatStyle = value;
				YearDatas.FlatStyle = value;
			}
		}

		/// <summary>
		/// 表示する月のヘッダがHeaderFormatプロパティを使用するかどうかを取得または設定します。
		/// </summary>
		/// <value>使用していればtrue。使用していなければfalse。</value>
		public bool UseHeaderFormat
		{
			get
			{
				return MonthDatas.UseHeaderFormat;
			}
			set
			{
				MonthDatas.UseHeaderFormat = value;
			}
		}

		/// <summary>
		/// 枠線色を取得または設定
		/// </summary>
		public Color SingleBorderColor
		{
			get
			{
				// An empty stored color reads as DefaultSingleBorderColor, which derived classes
				// can override.
				if (_singleBorderColor == Color.Empty)
				{
					return DefaultSingleBorderColor;
				}

				return _singleBorderColor;
			}
			set
			{
				// Transparent is rejected with an ArgumentException whose message comes from SR.
				// Empty is accepted and means the default color.
				if (value == Color.Transparent)
				{
					throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "SingleBorderColor"));
				}

				if (_singleBorderColor != value)
				{
					_singleBorderColor = value;

					if (IsAttached)
					{
						View.Refresh();
					}
				}
			}
		}

		/// <summary>
		/// Used by the SingleBorderColor getter when the stored color is Empty.
		/// </summary>
		protected virtual Color DefaultSingleBorderColor
		{
			get
			{
				return SystemColors.WindowFrame;
			}
		}
		
		/// <summary>
		/// 凡例情報を取得
		/// </summary>
		public TodayLegend TodayLegend
		{
			get
			{
				// Created on first access with this instance as owner. The constructor's
				// LegendStyle check already forces it into existence.
				if (_todayLegend == null)
				{
					_todayLegend = new TodayLegend(this);
				}
				return _todayLegend;
			}
		}

		/// <summary>
		/// 本日ラベルを表示するかどうかを取得または設定します。
		/// </summary>
		public bool ShowToday
		{
			get
			{
				return _showToday;
			}
			set
			{
				// Changes PreferredSize height and width and whether Draw paints the legend, so a
				// change relayouts.
				if (_showToday != value)
				{
					_showToday = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// 本日ラベルの前アイコンを取得または設定します。
		/// </summary>
		public Image TodayImage
		{
			get
			{
				return TodayLegend.TodayImage;
			}
			set
			{
				// The image is stored on TodayLegend, and a change relayouts because the legend's
				// preferred size feeds PreferredSize.
				if (TodayLegend.TodayImage != value)
				{
					TodayLegend.TodayImage = value;
					RefreshLayout();
				}
			}
		}

		/// <summary>
		/// 本日ラベルのスタイルを取得または設定します。
		/// </summary>
		public Style LegendStyle
		{
			get
			{
				return TodayLegend.LegendStyle;
			}
			set
			{
				// The style lives on TodayLegend, not in a field of this class. The setter moves
				// the PropertyChanged subscription from the legend's old style to the new one.
				if (value == null && TodayLegend.LegendStyle == null || value != null && TodayLegend.LegendStyle != null && TodayLegend.LegendStyle == value)
				{
					return;
				}

				if (TodayLegend.LegendStyle != null)
				{
					TodayLegend.LegendStyle.PropertyChanged -= LegendStylePropertyChanged;
				}

				TodayLegend.LegendStyle = value;

				if (TodayLegend.LegendStyle != null)
				{
					TodayLegend.LegendStyle.PropertyChanged += LegendStylePropertyChanged;
				}
				RefreshLayout();
			}
		}
		/// <summary>
		/// カレンダーの罫線を取得または設定
		/// </summary>
		public Grid Lines
		{
			get
			{
				return _lines;
			}
			set
			{
				// There is no equality guard, so assigning the same Grid detaches, reattaches and
				// relayouts. Null is allowed, and LoadTemplate creates a new Grid in that case.
				if (_lines != null)
				{
					_lines.PropertyChanged -= new PropertyChangedEventHandler(OnLinesPropertyChanged);
				}

				_lines = value;

				if (_lines != null)
				{
					_lines.PropertyChanged += new PropertyChangedEventHandler(OnLinesPropertyChanged);
				}
				RefreshLayout();
			}
		}

		/// <summary>
		/// 年月表示の方法を取得または設定します。
		/// </summary>
		/// <value>
		/// FarPoint.Win.Spread.CellType.YearMonthFormat列挙値。
		/// デフォルトは、YearMonthFormat.Both。
		/// </value>
		public YearMonthFormat YearMonthFormat
		{
			get
			{
				return YearDatas.YearMonthFormat;
			}
			set
			{
				YearDatas.YearMonthFormat = value;
			}
		}

		/// <summary>
		/// スクロールバーがほかのサブビューからの共有を行っているかどうかに関係なく、
		/// カレンダーがビューに属しているかどうかを取得します。
		/// </summary>
		/// <value>ビューで表示されているカレンダーで true。ビューで表示されていないカレンダーで false。</value>
		[Browsable(false)]
		public bool IsAttached
		{
			get
			{
				// Attachment means only that View is non-null. Setters use this test to decide
				// whether to touch the view.
				return (View != null);
			}
		}

		/// <summary>
		/// CalendarView へのこの CalendarData インスタンスを表示する参照を取得または設定します。
		/// </summary>
		/// <value>ビュー。</value>
		[Browsable(false)]
		public CalendarView View
		{
			get
			{
				return _view;
			}
			set
			{
				// OnDetach runs while _view still refers to the old view, and OnAttach runs after
				// the new one is stored. Assigning the same view runs both.
				if (_view != null)
				{
					OnDetach();
				}
				_view = value;
				if (_view != null)
				{
					OnAttach();
				}
			}
		}

		/// <summary>
		/// カレンダーのレイアウトを更新します。
		/// </summary>
		public void RefreshLayout()
		{
			// Does nothing while detached; stored values are read when the view next measures or
			// paints.
			if (IsAttached)
			{
				View.PerformLayout();
			}
		}

		private void OnLinesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		internal virtual bool RenderWithXPThemeStyle(bool isThemeActived)
		{
			// True only for the Standard or System flat style with theming active. PreferredSize
			// and Draw then treat a Fixed3D border as 1 thick instead of 2.
			return ((FlatStyle == FlatStyle.Standard) || (FlatStyle == FlatStyle.System)) && isThemeActived;
		}
	
		/// <summary>
		/// 要求されたコンテンツが表示されるために必要な高さと幅を返します。
		/// </summary>
		/// <returns>System.Drawing.Size</returns>
		public Size GetUnitPreferredSize()
		{
			// Takes the larger width and the larger height of month unit 0 and year unit 0
			// independently, so one unit size fits either display. Example: month 180x150 and year
			// 200x140 give 200x150.
			Size size = MonthDatas[0].InternalPreferredSize;
			Size size2 = YearDatas[0].InternalPreferredSize;
			if (size.Height < size2.Height)
			{
				size.Height = size2.Height;
			}
			if (size.Width < size2.Width)
			{
				size.Width = size2.Width;
			}
			return size;
		}

		/// <summary>
		/// スタイルコレクションから削除されたスタイルへの参照を解除します。
		/// </summary>
		/// <param name="sender">イベントの発生元</param>
		/// <param name="e">イベントのデータ</param>
		protected void OnStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			//We only need to handle CollectionChangeAction.Remove
			if (e.Action != CollectionChangeAction.Remove)
				return;

			// A removal can carry either one Style or an array of them. Each of the four roles is
			// checked separately, so a style used in several roles is cleared from each.
			if (e.Element is Array)
			{
				// Array elements are expected to be a Style[].
				Style[] styles = (Style[])e.Element;
				//if ControlStyle is being removed from the collection,
				//then ControlStyle must be set to null
				if (Array.IndexOf(styles, ControlStyle) != -1)
					ControlStyle = null;
				//if ItemStyle is being removed from the collection,
				//then ItemStyle must be set to null
				if (Array.IndexOf(styles, ItemStyle) != -1)
					ItemStyle = null;
				//if HeaderStyle is being removed from the collection,
				//then HeaderStyle must be set to null
				if (Array.IndexOf(styles, HeaderStyle) != -1)
					HeaderStyle = null;
				//if TitleStyle is being removed from the collection,
				//then TitleStyle must be set to null
				if (Array.IndexOf(styles, MonthDatas.TitleStyle) != -1)
					MonthDatas.TitleStyle = null;
			}
			else
			{
				//if ControlStyle is being removed from the collection,
				//then ControlStyle must be set to null
				if (e.Element == ControlStyle)
					ControlStyle = null;
				//if ItemStyle is being removed from the collection,
				//then ItemStyle must be set to null
				if (e.Element == ItemStyle)
					ItemStyle = null;
				//if HeaderStyle is being removed from the collection,
				//then HeaderStyle must be set to null
				if (e.Element == HeaderStyle)
					HeaderStyle = null;
				//if TitleStyle is being removed from the collection,
				//then TitleStyle must be set to null
				if (e.Element == MonthDatas.TitleStyle)
					MonthDatas.TitleStyle = null;
			}
		}

		/// <summary>
		/// サブスタイルコレクションから削除されたサブスタイルへの参照を解除します。
		/// </summary>
		/// <param name="sender">イベントの発生元</param>
		/// <param name="e">イベントのデータ</param>
		protected void OnSubStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only removals matter; additions leave existing references alone.
			if (e.Action != CollectionChangeAction.Remove)
				return;

			// Day-of-week sub-styles are read from month unit 0, and each entry whose sub-style
			// was removed is set to null.
			DayOfWeekStyle[] weekdayStyles = MonthDatas[0].InnerDayOfWeekStyles;

			if (e.Element is Array)
			{
				SubStyle[] subStyles = (SubStyle[])e.Element;
				//if one of the SubStyles is being deleted and this instance has that
				//particular SubStyle in its SelectionStyle,then the SelectionStyle
				//needs to be set to null.
				if (Array.IndexOf(subStyles, SelectionStyle) != -1)
					SelectionStyle = null;
				//the same applies to the TrailingStyle, the DayOfWeekStyles
				//and the HolidayStyles.
				if (Array.IndexOf(subStyles, TrailingStyle) != -1)
					TrailingStyle = null;
				for (int i = 0; i < weekdayStyles.Length; i++)
				{
					if (Array.IndexOf(subStyles, weekdayStyles[i].SubStyle) != -1)
						weekdayStyles[i].SubStyle = null;
				}
				// Reading HolidayStyles creates an empty collection if none exists, in which case
				// the loop does nothing.
				for (int i = 0; i < HolidayStyles.Count; i++)
				{
					if (Array.IndexOf(subStyles, HolidayStyles[i].SubStyle) != -1)
						HolidayStyles[i].SubStyle = null;
				}
			}
			else
			{
				//if one of the SubStyles is being deleted and this instance has that
				//particular SubStyle in its SelectionStyle,then the SelectionStyle
				//needs to be set to null.
				if (e.Element == SelectionStyle)
					SelectionStyle = null;
				//the same applies to the TrailingStyle, the DayOfWeekStyles
				//and the HolidayStyles.
				if (e.Element == TrailingStyle)
					TrailingStyle = null;
				for (int i = 0; i < weekdayStyles.Length; i++)
				{
					if (e.Element == weekdayStyles[i].SubStyle)
						weekdayStyles[i].SubStyle = null;
				}
				for (int i = 0; i < HolidayStyles.Count; i++)
				{
					if (e.Element == HolidayStyles[i].SubStyle)
						HolidayStyles[i].SubStyle = null;
				}
			}
		}

		/// <summary>
		/// ヘッダスタイルが変更したら、レイアウトを更新します。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		protected virtual void OnHeaderStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		/// <summary>
		/// アイテムスタイルが変更したら、コントロールを再表示させます
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		protected virtual void OnItemStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		/// <summary>
		/// 選択したスタイルが変更したら、コントロールを再表示させます
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		protected virtual void OnSelectionStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Repaints the client area without a relayout, matching the SelectionStyle setter.
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// 祝日スタイルが削除されたら、選択日付を再評価してコントロールを再表示させます。
		/// </summary>
		/// <param name="sender">イベントの発生元</param>
		/// <param name="e">イベントのデータ</param>
		public void HolidayStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only removals re-run FiltrateSelectDate on unit 0 of both collections and repaint.
			// Additions and other actions do nothing here.
			if (e.Action == CollectionChangeAction.Remove)
			{
				YearDatas[0].FiltrateSelectDate();
				MonthDatas[0].FiltrateSelectDate();
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		/// <summary>
		/// HolidayStyleのスタイルが変更したら、コントロールを再表示させます
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		public void HolidayStylesHolidayStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any property change on a holiday style re-runs FiltrateSelectDate before repainting.
			YearDatas[0].FiltrateSelectDate();
			MonthDatas[0].FiltrateSelectDate();
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// HolidayStyleのサブスタイルが変更したら、コントロールを再表示させます。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		public void HolidayStylesHolidayStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Sub-style edits only repaint; FiltrateSelectDate is not re-run here, unlike in the
			// other holiday handlers.
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// 祝日スタイルコレクションに日付を追加または削除した場合、
		/// 選択日付を再評価してコントロールを再表示させます。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		public void HolidayStylesHolidayStyleHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			YearDatas[0].FiltrateSelectDate();
			MonthDatas[0].FiltrateSelectDate();
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// コントロールスタイルが変更されたら、コントロールを再表示させます
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		public void ControlStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Edits to the control style relayout only while UseControlStyle is on, the same
			// condition the ControlStyle setter uses.
			if (UseControlStyle)
			{
				RefreshLayout();
			}
		}

		/// <summary>
		/// trailingスタイルが変更したら、コントロールを再表示させます
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		private void TrailingStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Edits inside the trailing style relayout, whereas replacing it through the
			// TrailingStyle setter only repaints.
			RefreshLayout();
		}

		bool _useControlStyle;
		/// <summary>
		/// Parameterless overload, called only from the immediate path of the CalendarType setter,
		/// that tells an attached view about the change. It is separate from the event raiser of
		/// the same name.
		/// </summary>
		private void OnCalendarTypeChanged()
		{
			if (IsAttached)
			{
				View.OnCalendarTypeChanged();
			}
		}

		/// <summary>
		/// 凡例スタイルのプロパティが変更した時、レイアウトを更新します。
		/// </summary>
		/// <param name="sender">イベントの発生元。</param>
		/// <param name="e">イベントの情報。</param>
		public void LegendStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		/// <summary>
		/// Null means the font falls back to Control.DefaultFont.
		/// </summary>
		private Font _font;

		/// <summary>
		/// Set when a CalendarType change is deferred and cleared by DelayChangeCalendarType.
		/// </summary>
		bool _delayChangeCalendarType;

		/// <summary>
		/// Holds the latest requested type; the CalendarType getter returns it while the view
		/// blocks changes.
		/// </summary>
		CalendarType _cachedCalendarType;
		/// <summary>
		/// 指定されたデバイスコンテキストにカレンダーの枠線と背景、本日のラベルを描写します。
		/// </summary>
		/// <param name="g32">描画先のグラフィックス。</param>
		/// <param name="rectangle">描画する領域。</param>
		public void Draw(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics g32, Rectangle rectangle)
		{
			// Under UseControlStyle, border, border color, bevel and background come from the
			// month collection's control style. Otherwise they come from BorderStyle,
			// SingleBorderColor, BackColor and a bevel built from BackColor.
			Style style = MonthDatas.GetControlStyle();
			BorderStyle borderStyle = UseControlStyle ? style.BorderStyle : BorderStyle;
			Color borderColor = UseControlStyle ? style.BorderColor : SingleBorderColor;
			Bevel bevel = UseControlStyle ? style.Bevel : new Bevel(BackColor, 0, 25, -25);
			Color backColor = UseControlStyle ? style.BackColor : BackColor;

			// A detached instance draws as unthemed and disabled.
			bool showVisualStyles = IsAttached ? View.IsThemeActived : false;
			bool enabled = IsAttached ? View.Enabled : false;
			//draw borders
			if (borderStyle == BorderStyle.Fixed3D && RenderWithXPThemeStyle(showVisualStyles))
			{
				// Themed Fixed3D borders use CalendarHelper.DrawCustomXpEdges with the enabled
				// state; every other style draws plain edges in the chosen border color.
				CalendarHelper.DrawCustomXpEdges(g32.DeviceContext.Handle, rectangle, enabled);
			}
			else
			{
				CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rectangle, borderStyle, borderColor);
			}
			// decrease client rectangle
			int num = (borderStyle == BorderStyle.Fixed3D) ? 2 : ((borderStyle == BorderStyle.None) ? 0 : 1);
			if ((borderStyle == BorderStyle.Fixed3D) && RenderWithXPThemeStyle(showVisualStyles))
			{
				num = 1;
			}
			// The rectangle shrinks by the border thickness on each side, mirroring PreferredSize,
			// and drawing stops if nothing remains. Example: an unthemed Fixed3D area of 100x50
			// becomes 96x46.
			rectangle.Inflate(-num, -num);
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
				return;

			// The bevel is drawn in the remaining area, then the rectangle shrinks again by the
			// bevel's absolute width, so the fill stays inside the bevel.
			bevel.Draw(g32, rectangle);
			int width = bevel.Width;
			int num3 = (width < 0) ? -width : width;
			rectangle.Inflate(-num3, -num3);
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
				return;
			// The background is filled only under UseControlStyle.
			if (UseControlStyle)
			{
				using (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush brush = new GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush(backColor))
				{
					g32.FillRectangle(brush, rectangle);
				}
			}
			// The legend is drawn last, with g32 but not with the inset rectangle.
			if (ShowToday)
			{
				TodayLegend.Draw(g32);
			}
		}

		[Obsolete]
		/// <summary>
		/// カレンダーの外見をカレンダーテンプレートのタイプを定義する
		/// GrapeCity.Win.Spread.InputMan.CellType.Templates列挙値を用いて変更します。
		/// </summary>
		/// <param name="template">GrapeCity.Win.Spread.InputMan.CellType.Templates列挙値の1つ。</param>
		public void LoadTemplate(Templates template)
		{
			// Each template assigns its full set of properties through their setters, so style
			// subscriptions move to the new objects. The single RefreshLayout at the end also
			// covers setters that do not relayout, such as ScrollRate.
			if (template == Templates.Calendar)
			{
				BackColor = SystemColors.Window;
				BorderStyle = BorderStyle.Fixed3D;
				EmptyRows = EmptyRows.StartEmpty;
				CalendarMargins = new Padding(0, 0, 0, 0);

				// Month margins pass through DpiHelper.Scale, while CalendarMargins and InnerSpace
				// are used as given.
				MonthMargins = DpiHelper.Scale(new Padding(8, 0, 8, 0));
				InnerSpace = new Size(0, 0);
				ScrollRate = 1;
				FocusRectangle = FocusRectangle.Normal;
				AllowSelection = AllowSelection.Anyday;
				ShowNavigator = CalendarNavigators.Outlook;
				ShowHeader = true;
				ShowTrailing = true;
				FirstMonthInView = Months.Default;
				FirstDayOfWeek = DayOfWeek.NotSet;
				HeaderFormat = "MMMM yyy";
				HeaderHeight = 0;
				UseControlStyle = false;
				HeaderStyle = new Style(SystemColors.Control, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.ControlDark, BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
				TitleStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
				ItemStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
				ControlStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
				SelectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
				TrailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);
				// Lines may have been set to null, so a Grid is created before its edges are
				// assigned.
				if (Lines == null)
				{
					Lines = new Grid();
				}
				Lines.Left = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Top = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Right = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Bottom = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Separator = new Line(LineStyle.Single, SystemColors.ControlDark);
				Lines.Horizontal = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Vertical = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.VerticalFlag = VerticalFlags.Both;
			}
			else if (template == Templates.MonthCalendar)
			{
				// Compared with the Calendar template: no outer border, margins of 1, a 5x5 gap
				// between months, ScrollRate 0, a header height from DpiHelper.ScaleY(25), and
				// caption colors for header and selection.
				BackColor = SystemColors.Window;
				BorderStyle = BorderStyle.None;
				EmptyRows = EmptyRows.StartEmpty;
				CalendarMargins = new Padding(1, 1, 1, 1);

				MonthMargins = DpiHelper.Scale(new Padding(5, 0, 5, 0));
				InnerSpace = new Size(5, 5);
				ScrollRate = 0;
				FocusRectangle = FocusRectangle.Normal;
				AllowSelection = AllowSelection.Anyday;
				ShowNavigator = CalendarNavigators.Outlook;
				ShowHeader = true;
				ShowTrailing = true;
				FirstMonthInView = Months.Default;
				FirstDayOfWeek = DayOfWeek.NotSet;
				HeaderFormat = "MMMM yyy";
				HeaderHeight = DpiHelper.ScaleY(25);
				UseControlStyle = false;
				HeaderStyle = new Style(SystemColors.ActiveCaption, new Bevel(SystemColors.ActiveCaption, 0, 25, -25), SystemColors.ControlDark, BorderStyle.None, null, TextEffect.Flat, SystemColors.ActiveCaptionText, AlignHorizontal.Center, AlignVertical.Middle);
				TitleStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.ActiveCaption, AlignHorizontal.Center, AlignVertical.Middle);
				ItemStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
				ControlStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
				SelectionStyle = new SubStyle(SystemColors.ActiveCaption, SystemColors.ActiveCaptionText, false, false);
				TrailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);
				if (Lines == null)
				{
					Lines = new Grid();
				}
				Lines.Left = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.Top = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.Right = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.Bottom = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.Separator = new Line(LineStyle.Single, SystemColors.WindowFrame);
				Lines.Horizontal = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.Vertical = new Line(LineStyle.None, SystemColors.WindowFrame);
				Lines.VerticalFlag = VerticalFlags.Both;
			}
			else if (template == Templates.System)
			{
				// Hides the navigator, header and trailing days, puts all empty rows at the end,
				// and removes month margins and the separator line.
				BackColor = SystemColors.Window;
				BorderStyle = BorderStyle.Fixed3D;
				EmptyRows = EmptyRows.AllAtEnd;
				CalendarMargins = new Padding(0, 0, 0, 0);
				MonthMargins = new Padding(0, 0, 0, 0);
				InnerSpace = new Size(0, 0);
				ScrollRate = 1;
				FocusRectangle = FocusRectangle.Normal;
				AllowSelection = AllowSelection.Anyday;
				ShowNavigator = CalendarNavigators.None;
				ShowHeader = false;
				ShowTrailing = false;
				FirstMonthInView = Months.Default;
				FirstDayOfWeek = DayOfWeek.NotSet;
				HeaderFormat = "MMMM yyy";
				HeaderHeight = 0;
				UseControlStyle = false;
				HeaderStyle = new Style(SystemColors.Control, Bevel.Default, SystemColors.ControlDark, BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
				TitleStyle = new Style(SystemColors.InactiveCaption, new Bevel(SystemColors.InactiveCaption, 0, 25, -25), SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.InactiveCaptionText, AlignHorizontal.Center, AlignVertical.Middle);
				ItemStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
				ControlStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
				SelectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
				TrailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);
				if (Lines == null)
				{
					Lines = new Grid();
				}
				Lines.Left = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Top = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Right = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Bottom = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Separator = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Horizontal = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.Vertical = new Line(LineStyle.None, SystemColors.ControlDark);
				Lines.VerticalFlag = VerticalFlags.Both;
			}
			else
			{
				// Any other value throws before RefreshLayout runs, and before any property has
				// been assigned.
				throw new InvalidEnumArgumentException("template", (int)template, typeof(Templates));
			}
			RefreshLayout();
		}

		/// <summary>
		/// CalendarDataに選択した日付に変更がある場合、SelectedDateChangedイベントがparentに
		/// 伝えられ、発生する
		/// </summary>
		/// <param name="sender">sender（Object型）</param>
		/// <param name="e">EventArgs型</param>
		public void UnitDatasSelectedDateChanged(object sender, EventArgs e)
		{
			// Shared by the month and year collections. The original sender is dropped, and this
			// object becomes the sender.
			OnSelectedDateChanged(e);
		}

		/// <summary>
		/// SelectedDateChanged イベントを発生させます。
		/// </summary>
		protected virtual void OnSelectedDateChanged(EventArgs e)
		{
			if (SelectedDateChanged != null)
			{
				// Suppressed while the attached view has _preventEventsWhenChangeCalendarType set;
				// a detached instance raises the event whenever handlers exist.
				if (!IsAttached || !this.View._preventEventsWhenChangeCalendarType)
				{
					SelectedDateChanged(this, e);
				}
			}
		}

		/// <summary>
		/// CalendarDataにフォーカスの位置に変更がある場合、FocusDateChangedイベントがparentに
		/// 伝えられ、発生する
		/// </summary>
		/// <param name="sender">sender（Object型）</param>
		/// <param name="e">EventArgs型</param>
		public void UnitDatasFocusDateChanged(object sender, EventArgs e)
		{
			OnFocusDateChanged(e);
		}

		/// <summary>
		/// FocusDateChanged イベントを発生させます。
		/// </summary>
		protected virtual void OnFocusDateChanged(EventArgs e)
		{
			if (FocusDateChanged != null)
			{
				// Same suppression rule as OnSelectedDateChanged.
				if (!IsAttached || View == null || !this.View._preventEventsWhenChangeCalendarType)
				{
					FocusDateChanged(this, e);
				}
			}
		}

		/// <summary>
		/// ビューにカレンダーをアタッチします。
		/// </summary>
		protected void OnAttach()
		{
			// The local named View hides the property of the same name. It copies ShowZoomButton,
			// so a value set while detached reaches the scroll bar.
			CalendarView View = this.View;
			if (View != null)
			{
				View.ScrollBar.ShowZoomButton = ShowZoomButton;
			}
		}

		/// <summary>
		/// ビューにカレンダーをデタッチします。
		/// </summary>
		protected void OnDetach()
		{
		}


		/// <summary>
		/// マネージリソースを開放し、任意で非マネージドリソースを開放します。
		/// </summary>
		/// <param name="disposing">マネージおよび非マネージドリソースを開放する場合はtrue。マネージドリソースのみを開放する場合はfalse。</param>
		protected void Dispose(bool disposing)
		{
			// Detaches the handlers this class attached to the unit collections, the legend style,
			// Styles, SubStyles, holiday styles and individual styles, and disposes both unit
			// collections. Lazily created fields are checked for null.
			if (disposing)
			{
				if (_monthDatas != null)
				{
					_monthDatas.FocusDateChanged -= new EventHandler(UnitDatasFocusDateChanged);
					_monthDatas.SelectedDateChanged -= new EventHandler(UnitDatasSelectedDateChanged);
					_monthDatas.Dispose();
				}
				if (_yearDatas != null)
				{
					_yearDatas.FocusedDateChanged -= new EventHandler(UnitDatasFocusDateChanged);
					_yearDatas.SelectedDateChanged -= new EventHandler(UnitDatasSelectedDateChanged);
					_yearDatas.Dispose();
				}
				// Reading LegendStyle goes through TodayLegend and creates it if it does not exist
				// yet.
				if (this.LegendStyle != null)
				{
					this.LegendStyle.PropertyChanged -= LegendStylePropertyChanged;
				}
				if (_styles != null)
				{
					_styles.CollectionChanged -= new CollectionChangeEventHandler(OnStylesCollectionChanged);
				}
				if (_subStyles != null)
				{
					_subStyles.CollectionChanged -= new CollectionChangeEventHandler(OnSubStylesCollectionChanged);
				}
				if (_headerStyle != null)
				{
					_headerStyle.PropertyChanged -= new PropertyChangedEventHandler(OnHeaderStylePropertyChanged);
				}
				if (_itemStyle != null)
				{
					_itemStyle.PropertyChanged -= new PropertyChangedEventHandler(OnItemStylePropertyChanged);
				}
				if (_selectionStyle != null)
				{
					_selectionStyle.PropertyChanged -= new PropertyChangedEventHandler(OnSelectionStylePropertyChanged);
				}
				if (_holidayStyles != null)
				{
					_holidayStyles.CollectionChanged -= HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
					_holidayStyles.HolidayStyleSubStylePropertyChanged -= HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
				}
				if (_trailingStyle != null)
				{
					_trailingStyle.PropertyChanged -= TrailingStylePropertyChanged;
				}
				if (_controlStyle != null)
				{
					_controlStyle.PropertyChanged -= ControlStylePropertyChanged;
				}
			}
		}

		/// <summary>
		/// 指定されたオブジェクトのリソースをすべて解放します。
		/// </summary>
		public void Dispose()
		{
			// Runs the disposing path, then calls GC.SuppressFinalize on this instance.
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// タッチ操作によるズームを有効にするかどうかを取得または設定します。
		/// </summary>
		/// <returns>有効にする場合は true。それ以外の場合は false。</returns>
		public bool EnableTouchZoom
		{
			get
			{
				return _enableTouchZoom;
			}
			set
			{
				_enableTouchZoom = value;
			}
		}
	}
}
