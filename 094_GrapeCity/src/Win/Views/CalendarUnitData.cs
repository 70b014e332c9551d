/*
 * Holds the settings, styles and selection state that drive one calendar drawing surface, and
 * pushes each change to an attached CalendarUnitView as either a repaint or a re-layout. Style
 * objects and collections are watched through change events, so removing a style from its
 * collection clears any property that still points to it. Date selection and focus are handled by
 * a DateSelector that is created on first use; its events redraw the old and new item rectangles
 * and scroll the view. Item geometry, item values and scroll distance come from virtual hooks
 * whose base versions return empty results. The nested HeaderStr parses a header format into typed
 * pieces and renders them, with era data, for a given date.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Win.Value.Date;
using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;

namespace GrapeCity.Win.Views
{
	using TextEffect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect;
	using Line = GrapeCity.Win.Spread.InputMan.CellType.Line;
	using LineStyle = GrapeCity.Win.Spread.InputMan.CellType.LineStyle;
	/// <summary>
	/// Every setter that affects appearance checks IsAttached before touching View, so the object
	/// can be configured with no view attached.
	/// </summary>
	internal class CalendarUnitData : IDateSelectable, IDisposable
	{
		/// <summary>
		/// Raised after each SelectedDateChanged from the selector, whether or not a view is
		/// attached.
		/// </summary>
		public event EventHandler SelectDateChanged;

		public const int UNIT_EXTENDFONTMARGIN = 1;

		public const int DEFAULT_FIRSTFISCALMONTH = 4;

		private CalendarYear _calendarYear;

		private Months _firstFiscalMonth;

		private FocusRectangle _focusRectangle;

		private int _headerHeight;

		private HolidayStyleCollection _holidayStyles;

		private string[] _activeHolidayStyles;

		private AllowSelection _allowSelection;

		private DateSelector _selector;

		private CalendarUnitView _view;

		[NonSerialized]
		private Font _defaultFont;

		/// <summary>
		/// Builder for an explicitly set Font (or one assigned directly); when it is null,
		/// LogicalFont32 falls back to the default builder.
		/// </summary>
		private Gdi.FontBuilder _logicalFont32;

		[NonSerialized]
		private Gdi.FontBuilder _defaultLogicalFont32;

		private Font _font;

		/// <summary>
		/// Default item style with right-aligned text; GetItemStyle's own fallback for a null
		/// ItemStyle centres text instead.
		/// </summary>
		private Style _itemStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);

		/// <summary>
		/// Used by InternalLines only when Lines is set to null; every line is LineStyle.None.
		/// </summary>
		private Grid _defaultLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), VerticalFlags.Both);

		private FlatStyle _flatStyle = FlatStyle.Standard;

		private Style _headerStyle = new Style(SystemColors.Control, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.ControlDark, BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);

		/// <summary>
		/// Padding around the line grid, scaled for DPI when the field is initialised;
		/// PreferredSize adds all four sides.
		/// </summary>
		private Padding _innerMargins = DpiHelper.Scale(new Padding(8, 0, 8, 0));

		private Grid _lines = new Grid();

		private DateTime _maxDate = DateTime.MaxValue;

		private DateTime _minDate = DateTime.MinValue;

		private int _scrollRate = 1;

		private SubStyle _selectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);

		private bool _showContextMenu = true;

		private bool _showHeader = true;

		private StyleCollection _styles = new StyleCollection();

		private SubStyleCollection _subStyles = new SubStyleCollection();

		private int _tipInterval = 500;

		private SubStyle _trailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);

		private DateTime _value = DateTime.Today;

		private Color _backColor = Color.Empty;

		/// <summary>
		/// Inset between a cell's content rectangle and its text, scaled for DPI once at type load;
		/// both the preferred-size maths and DrawStyle use it.
		/// </summary>
		public static int UNIT_MARGIN = DpiHelper.ScaleX(3);

		/// <summary>
		/// Hooks the default style, line and collection objects so that later edits to them trigger
		/// a refresh or relayout; Dispose(bool) removes these same handlers.
		/// </summary>
		public CalendarUnitData()
		{
			_lines.PropertyChanged += OnLinesPropertyChanged;
			_styles.CollectionChanged += OnStylesCollectionChanged;
			_subStyles.CollectionChanged += OnSubStylesCollectionChanged;
			_headerStyle.PropertyChanged += OnHeaderStylePropertyChanged;
			_itemStyle.PropertyChanged += OnItemStylePropertyChanged;
			_selectionStyle.PropertyChanged += OnSelectionStylePropertyChanged;
			_trailingStyle.PropertyChanged += TrailingStylePropertyChanged;
		}

		/// <summary>
		/// Detaches every handler this instance added, including those on the selector and holiday
		/// styles if they were ever created, so those objects stop calling back here. Nothing is
		/// done for a finalizer call (disposing false).
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
			{
				return;
			}
			if (_lines != null)
			{
				_lines.PropertyChanged -= OnLinesPropertyChanged;
			}
			if (_styles != null)
			{
				_styles.CollectionChanged -= OnStylesCollectionChanged;
			}
			if (_subStyles != null)
			{
				_subStyles.CollectionChanged -= OnSubStylesCollectionChanged;
			}
			if (_headerStyle != null)
			{
				_headerStyle.PropertyChanged -= OnHeaderStylePropertyChanged;
			}
			if (_itemStyle != null)
			{
				_itemStyle.PropertyChanged -= OnItemStylePropertyChanged;
			}
			if (_selectionStyle != null)
			{
				_selectionStyle.PropertyChanged -= OnSelectionStylePropertyChanged;
			}
			if (_selector != null)
			{
				_selector.SelectedDateChanged -= OnSelectorSelectedDateChanged;
				_selector.FocusedDateChanged -= OnSelectorFocusedDateChanged;
			}
			if (_holidayStyles != null)
			{
				_holidayStyles.CollectionChanged -= HolidayStylesCollectionChanged;
				_holidayStyles.HolidayStylePropertyChanged -= HolidayStylesHolidayStylePropertyChanged;
				_holidayStyles.HolidayStyleSubStylePropertyChanged -= HolidayStylesHolidayStyleSubStylePropertyChanged;
				_holidayStyles.HolidayStyleHolidaysCollectionChanged -= HolidayStylesHolidayStyleHolidaysCollectionChanged;
			}
			if (_trailingStyle != null)
			{
				_trailingStyle.PropertyChanged -= TrailingStylePropertyChanged;
			}
		}

		public virtual Font Font
		{
			// Fallback order: the explicitly set font, then the attached view's default font, then
			// the Windows Forms default font.
			get
			{
				if (_font != null)
				{
					return _font;
				}
				if (IsAttached)
				{
					return View.DefaultFont;
				}
				return Control.DefaultFont;
			}
			set
			{
				if (_font != null && _font == value)
				{
					return;
				}
				// Each cached GDI font builder is dropped below, so the next LogicalFont32 read
				// rebuilds from the current font; setting null leaves only the fallback path.
				bool changed = _font != value;
				_font = value;
				if (!changed)
				{
					return;
				}
				if (_defaultFont != null)
				{
					_defaultFont = null;
				}
				if (_defaultLogicalFont32 != null)
				{
					_defaultLogicalFont32 = null;
				}
				if (_logicalFont32 != null)
				{
					_logicalFont32 = null;
				}
				if (_font != null)
				{
					// An explicit font gets its own builder straight away, so LogicalFont32
					// returns it without consulting the fallback cache.
					_logicalFont32 = new Gdi.FontBuilder(_font);
				}
				if (IsAttached)
				{
					View.Refresh();
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Gdi.FontBuilder LogicalFont32
		{
			get
			{
				if (_logicalFont32 != null)
				{
					return _logicalFont32;
				}
				// The fallback builder is cached and reused until Font resolves to a different
				// object, for example after the view's default font changes.
				if (_defaultFont == null || _defaultFont != Font)
				{
					_defaultFont = Font;
					_defaultLogicalFont32 = new Gdi.FontBuilder(_defaultFont);
				}
				return _defaultLogicalFont32;
			}
			set
			{
				// An assigned builder takes priority over Font until the Font setter next clears
				// it.
				if (!ReferenceEquals(_logicalFont32, value))
				{
					_logicalFont32 = value;
				}
				if (IsAttached)
				{
					View.Refresh();
				}
			}
		}

		public virtual string[] ActiveHolidayStyles
		{
			get
			{
				// Lazily replaces null with an empty array, so callers such as GetTypeOfDay can
				// read Length without a null check.
				if (_activeHolidayStyles == null)
				{
					_activeHolidayStyles = new string[0];
				}
				return _activeHolidayStyles;
			}
			set
			{
				// Comparison is by array reference: editing elements in place does not re-filter
				// or repaint.
				if (_activeHolidayStyles != value)
				{
					_activeHolidayStyles = value;
					// A different set of active holiday styles can turn the selected date from
					// workday to holiday, so the selection is rechecked against AllowSelection.
					FiltrateSelectDate();
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		[Browsable(false)]
		public bool IsAttached
		{
			get
			{
				return _view != null;
			}
		}

		[Browsable(false)]
		internal CalendarUnitView View
		{
			get
			{
				return _view;
			}
			// Detach runs against the old view before the field changes and attach runs against
			// the new one, so the hooks always see the matching view; assigning the same view
			// again detaches and reattaches it.
			set
			{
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

		protected virtual void OnAttach()
		{
		}

		protected virtual void OnDetach()
		{
		}

		public virtual AllowSelection AllowSelection
		{
			get
			{
				return _allowSelection;
			}
			set
			{
				// Rejects numeric values outside the enum before storing, then re-filters the
				// current selection under the new rule.
				if (!Enum.IsDefined(typeof(AllowSelection), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));
				}
				if (_allowSelection != value)
				{
					_allowSelection = value;
					FiltrateSelectDate();
				}
			}
		}

		public virtual HolidayStyleCollection HolidayStyles
		{
			get
			{
				// Created on first read with all four change handlers attached; note that
				// SubStyles' setter and OnSubStylesCollectionChanged read this property and
				// therefore create it.
				if (_holidayStyles == null)
				{
					_holidayStyles = new HolidayStyleCollection();
					_holidayStyles.CollectionChanged += HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged += HolidayStylesHolidayStylePropertyChanged;
					_holidayStyles.HolidayStyleSubStylePropertyChanged += HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged += HolidayStylesHolidayStyleHolidaysCollectionChanged;
				}
				return _holidayStyles;
			}
			set
			{
				// Handlers move from the old collection to the new one, so edits to a replaced
				// collection no longer reach this instance.
				if (_holidayStyles != null)
				{
					_holidayStyles.CollectionChanged -= HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged -= HolidayStylesHolidayStylePropertyChanged;
					_holidayStyles.HolidayStyleSubStylePropertyChanged -= HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged -= HolidayStylesHolidayStyleHolidaysCollectionChanged;
				}
				_holidayStyles = value;
				if (_holidayStyles != null)
				{
					_holidayStyles.CollectionChanged += HolidayStylesCollectionChanged;
					_holidayStyles.HolidayStylePropertyChanged += HolidayStylesHolidayStylePropertyChanged;
					_holidayStyles.HolidayStyleSubStylePropertyChanged += HolidayStylesHolidayStyleSubStylePropertyChanged;
					_holidayStyles.HolidayStyleHolidaysCollectionChanged += HolidayStylesHolidayStyleHolidaysCollectionChanged;
				}
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		public DateTime FocusedItem
		{
			get
			{
				// Reading or writing focus goes through Selector, which creates the selector on
				// first access.
				return Selector.FocusedItem;
			}
			set
			{
				Selector.FocusedItem = value;
			}
		}

		public virtual DateTime Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Stored without range checks or events; MinDate and MaxDate clamp it when the
				// bounds move past it.
				_value = value;
			}
		}

		public virtual CalendarYear CalendarYear
		{
			get
			{
				return _calendarYear;
			}
			set
			{
				if (!Enum.IsDefined(typeof(CalendarYear), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));
				}
				if (_calendarYear != value)
				{
					_calendarYear = value;
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		internal Grid DefaultLines
		{
			get
			{
				return _defaultLines;
			}
			set
			{
				_defaultLines = value;
			}
		}

		public virtual Months FirstFiscalMonth
		{
			get
			{
				return _firstFiscalMonth;
			}
			set
			{
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (_firstFiscalMonth != value)
				{
					_firstFiscalMonth = value;
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		public virtual FlatStyle FlatStyle
		{
			get
			{
				return _flatStyle;
			}
			set
			{
				if (_flatStyle != value)
				{
					_flatStyle = value;
					if (IsAttached)
					{
						RefreshLayout();
					}
				}
			}
		}

		public virtual FocusRectangle FocusRectangle
		{
			get
			{
				return _focusRectangle;
			}
			set
			{
				if (!Enum.IsDefined(typeof(FocusRectangle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));
				}
				if (_focusRectangle != value)
				{
					_focusRectangle = value;
					if (IsAttached)
					{
						View.Refresh(View.ClientRectangle, false);
					}
				}
			}
		}

		public virtual int HeaderHeight
		{
			get
			{
				return _headerHeight;
			}
			set
			{
				// Negative heights throw; zero is accepted.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("HeaderHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "HeaderHeight", value.ToString(CultureInfo.CurrentCulture), 0 }));
				}
				if (_headerHeight != value)
				{
					_headerHeight = value;
					RefreshLayout();
				}
			}
		}

		public virtual Style HeaderStyle
		{
			get
			{
				return _headerStyle;
			}
			set
			{
				// Returns early when both are null or the same object, so reassigning the current
				// style neither rewires handlers nor relayouts.
				if (value == null && _headerStyle == null || value != null && _headerStyle != null && ReferenceEquals(_headerStyle, value))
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
				// Relayout rather than repaint, because the header style's font, bevel and border
				// feed PreferredHeaderHeight.
				RefreshLayout();
			}
		}

		public virtual Style ItemStyle
		{
			get
			{
				return _itemStyle;
			}
			set
			{
				if (value == null && _itemStyle == null || value != null && _itemStyle != null && ReferenceEquals(_itemStyle, value))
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

		public virtual Grid Lines
		{
			get
			{
				return _lines;
			}
			set
			{
				// Handlers move from the old grid to the new one; null is allowed and makes
				// InternalLines fall back to DefaultLines.
				if (_lines != null)
				{
					_lines.PropertyChanged -= OnLinesPropertyChanged;
				}
				_lines = value;
				if (_lines != null)
				{
					_lines.PropertyChanged += OnLinesPropertyChanged;
				}
				RefreshLayout();
			}
		}

		public virtual Padding InnerMargins
		{
			get
			{
				return _innerMargins;
			}
			set
			{
				if (!_innerMargins.Equals(value))
				{
					_innerMargins = value;
					RefreshLayout();
				}
			}
		}

		protected internal virtual Grid InternalLines
		{
			get
			{
				if (Lines != null)
				{
					return Lines;
				}
				return DefaultLines;
			}
		}

		public virtual DateTime MaxDate
		{
			get
			{
				return _maxDate;
			}
			set
			{
				// A bound below MinDate throws before anything changes. Otherwise the selector
				// gets the new bound, Value is clamped down to it, and a selection beyond it is
				// cleared by FiltrateSelectDate.
				if (value < MinDate)
				{
					throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "MaxDate", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MinDate) }));
				}
				if (_maxDate != value)
				{
					_maxDate = value;
					Selector.MaxDate = value;
					if (Value > MaxDate)
					{
						Value = MaxDate;
					}
					FiltrateSelectDate();
				}
			}
		}

		public virtual DateTime MinDate
		{
			get
			{
				return _minDate;
			}
			set
			{
				// Mirror of MaxDate: a bound above MaxDate throws; otherwise Value is raised to
				// the new bound if it was below, and a selection before it is cleared.
				if (value > MaxDate)
				{
					throw new ArgumentOutOfRangeException("MinDate", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", new object[] { "MinDate", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MaxDate) }));
				}
				if (_minDate != value)
				{
					_minDate = value;
					Selector.MinDate = value;
					if (Value < MinDate)
					{
						Value = MinDate;
					}
					FiltrateSelectDate();
				}
			}
		}

		public virtual Size PreferredItemUnitSize
		{
			get
			{
				// Measures the two-digit string "99" in the item font, then grows it by margins,
				// bevel and border. At a scale where UNIT_MARGIN is 3, with a 14x13 measurement, a
				// bevel width of -2 and a FixedSingle border: 14+8=22 and 13+8=21, plus 4 for the
				// bevel gives 26x25, plus 2 for the border gives 28x27.
				Gdi.Font itemFont32;
				Style itemStyle = GetItemStyle(true, out itemFont32);
				Size size = CalendarHelper.MeasureStringSingleLine("99", itemFont32);
				size.Height += 2 * UNIT_MARGIN + 2;
				size.Width += 2 * UNIT_MARGIN + 2;
				int bevelWidth = itemStyle.Bevel.Width < 0 ? -itemStyle.Bevel.Width : itemStyle.Bevel.Width;
				size.Height += bevelWidth * 2;
				size.Width += bevelWidth * 2;
				int borderWidth = itemStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : itemStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0;
				size.Height += borderWidth;
				size.Width += borderWidth;
				// The GDI font from GetItemStyle belongs to the caller and is released once
				// measuring is done.
				itemFont32.Dispose();
				return size;
			}
		}

		public virtual int PreferredHeaderHeight
		{
			get
			{
				Gdi.Font headerFont32;
				// Requests no GDI font, since only the style's Font and bevel are read; the style
				// is fetched even when the header is hidden, and the hidden case then returns 0.
				Style headerStyle = GetHeaderStyle(false, out headerFont32);
				if (!ShowHeader)
				{
					return 0;
				}
				int borderWidth = headerStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : headerStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0;
				bool isThemeActived = IsAttached && View.IsThemeActived;
				// Fixed3D normally counts 4 pixels (2 per side), but under themed rendering it
				// counts as 2.
				if (headerStyle.BorderStyle == BorderStyle.Fixed3D && RenderWithXPThemeStyle(isThemeActived))
				{
					borderWidth = 2;
				}
				// Text height plus two unit margins plus 2, then twice the absolute bevel width
				// and the border total.
				int height = new FontHeightCache(headerStyle.Font).FontHeightInPixel + 2 * UNIT_MARGIN + 2;
				height += 2 * (headerStyle.Bevel.Width < 0 ? -headerStyle.Bevel.Width : headerStyle.Bevel.Width);
				height += borderWidth;
				return height;
			}
		}

		public virtual Size PreferredSize
		{
			get
			{
				// The grid sizes itself from the preferred cell size; inner margins and the header
				// height are added around it.
				Size linesSize = InternalLines.PreferredSize(Size.Empty, PreferredItemUnitSize, 0);
				return new Size(linesSize.Width + InnerMargins.Left + InnerMargins.Right, linesSize.Height + InnerMargins.Top + InnerMargins.Bottom + PreferredHeaderHeight);
			}
		}

		public virtual int ScrollRate
		{
			get
			{
				return _scrollRate;
			}
			set
			{
				// Zero is accepted; only negatives throw, and no refresh follows.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("ScrollRate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "ScrollRate", value.ToString(CultureInfo.CurrentCulture), 0 }));
				}
				_scrollRate = value;
			}
		}

		internal virtual DateSelector Selector
		{
			get
			{
				// Created on first access through the overridable CreateSelector, with both
				// selector events hooked right away; Dispose(bool) unhooks them only if this
				// happened.
				if (_selector == null)
				{
					_selector = CreateSelector();
					_selector.SelectedDateChanged += OnSelectorSelectedDateChanged;
					_selector.FocusedDateChanged += OnSelectorFocusedDateChanged;
				}
				return _selector;
			}
		}

		public virtual bool DrawFocus
		{
			get
			{
				if (!IsAttached)
				{
					return false;
				}
				// With a Control container the focus cue follows that control's keyboard focus;
				// otherwise it follows whether the view is enabled.
				Control container = View.Container as Control;
				if (container != null)
				{
					return container.Focused;
				}
				return View.Enabled;
			}
		}

		public virtual Grid DisplayedLines
		{
			get
			{
				return InternalLines;
			}
		}

		public virtual SubStyle SelectionStyle
		{
			get
			{
				return _selectionStyle;
			}
			set
			{
				if (value == null && _selectionStyle == null || value != null && _selectionStyle != null && ReferenceEquals(_selectionStyle, value))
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
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		public virtual bool ShowContextMenu
		{
			get
			{
				return _showContextMenu;
			}
			set
			{
				_showContextMenu = value;
			}
		}

		public virtual bool ShowHeader
		{
			get
			{
				return _showHeader;
			}
			set
			{
				if (value != _showHeader)
				{
					_showHeader = value;
					RefreshLayout();
				}
			}
		}

		public virtual StyleCollection Styles
		{
			get
			{
				return _styles;
			}
			// Header and item styles that live in the outgoing collection are set to null first
			// (which unhooks them and relayouts), so no property keeps a style from a collection
			// that is no longer watched.
			set
			{
				if (_styles != null)
				{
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
				_styles = value;
				if (_styles != null)
				{
					_styles.CollectionChanged += OnStylesCollectionChanged;
				}
			}
		}

		public virtual SubStyleCollection SubStyles
		{
			get
			{
				return _subStyles;
			}
			set
			{
				// Same clean-up as Styles, also covering each holiday style's sub-style.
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

		public virtual int TipInterval
		{
			get
			{
				return _tipInterval;
			}
			set
			{
				// Zero is accepted; only negatives throw.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("TipInterval", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "TipInterval", value.ToString(CultureInfo.CurrentCulture), 0 }));
				}
				_tipInterval = value;
			}
		}

		public virtual SubStyle TrailingStyle
		{
			get
			{
				return _trailingStyle;
			}
			set
			{
				if (value == null && _trailingStyle == null || value != null && _trailingStyle != null && ReferenceEquals(_trailingStyle, value))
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

		internal virtual bool RenderWithXPThemeStyle(bool isThemeActived)
		{
			// Themed rendering applies only to the Standard and System flat styles and only when
			// the view reports an active theme.
			return (FlatStyle == FlatStyle.Standard || FlatStyle == FlatStyle.System) & isThemeActived;
		}

		/// <summary>
		/// Checks each active holiday style name in order against HolidayStyles.Keys; names with no
		/// match are skipped. A DayOfWeekHoliday result is taken only while the result is still
		/// Normal, while the other holiday and forced types replace any earlier result. With active
		/// styles A and B, A giving DayOfWeekHoliday and B giving Holiday yields Holiday with style
		/// B; A giving Holiday and B giving DayOfWeekHoliday keeps Holiday from A.
		/// </summary>
		public virtual DayType GetTypeOfDay(DateTime date, ref HolidayStyle holidayStyle, out object holiday)
		{
			holiday = null;
			// holidayStyle is passed by ref and is left as the caller passed it on this early
			// return and whenever nothing matches.
			if (ActiveHolidayStyles.Length == 0 || HolidayStyles.Count == 0)
			{
				return DayType.Normal;
			}
			DayType result = DayType.Normal;
			object currentHoliday = null;
			for (int i = 0; i < ActiveHolidayStyles.Length; i++)
			{
				int index = 0;
				for (; index < HolidayStyles.Count; index++)
				{
					if (ActiveHolidayStyles[i] == HolidayStyles.Keys[index])
					{
						break;
					}
				}
				if (index == HolidayStyles.Count)
				{
					continue;
				}
				DayType dayType;
				if (HolidayStyles[index].Holidays == null)
				{
					dayType = DayType.Normal;
				}
				else
				{
					dayType = HolidayStyles[index].Holidays.GetTypeOfDay(date, out currentHoliday);
				}
				if (dayType == DayType.OverriddenHoliday || dayType == DayType.Holiday || dayType == DayType.ForcedWorkday || dayType == DayType.ForcedHoliday || dayType == DayType.DayOfWeekHoliday && result == DayType.Normal)
				{
					result = dayType;
					// Day-of-week holidays report no style and no holiday object, because they do
					// not come from one listed holiday.
					holidayStyle = result == DayType.DayOfWeekHoliday ? null : HolidayStyles[index];
					holiday = result == DayType.DayOfWeekHoliday ? null : currentHoliday;
				}
			}
			return result;
		}

		/// <summary>
		/// Clears the selector's selected date when it lies outside MinDate..MaxDate, or when its
		/// day type is not allowed by AllowSelection. Holiday mode rejects Normal and ForcedWorkday
		/// days; Workday mode rejects the four holiday types; any other mode keeps the date. With
		/// no selection it does nothing.
		/// </summary>
		public virtual void FiltrateSelectDate()
		{
			DateTime? selectedDate = Selector.SelectedDate;
			if (!selectedDate.HasValue)
			{
				return;
			}
			if (selectedDate.Value < MinDate || selectedDate.Value > MaxDate)
			{
				Selector.SelectedDate = null;
				return;
			}
			HolidayStyle holidayStyle = null;
			object holiday;
			DayType dayType = GetTypeOfDay(selectedDate.Value, ref holidayStyle, out holiday);
			if (AllowSelection == AllowSelection.Holiday && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
			{
				Selector.SelectedDate = null;
				return;
			}
			if (AllowSelection == AllowSelection.Workday && (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
			{
				Selector.SelectedDate = null;
			}
		}

		public virtual void HolidayStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Only removals are handled, since removing a style can change a selected date's day
			// type.
			if (e.Action == CollectionChangeAction.Remove)
			{
				FiltrateSelectDate();
				if (IsAttached)
				{
					View.Refresh(View.ClientRectangle, false);
				}
			}
		}

		public virtual void HolidayStylesHolidayStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FiltrateSelectDate();
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// Only the sub-style's colours changed, so day types stay the same and a repaint is
		/// enough.
		/// </summary>
		public virtual void HolidayStylesHolidayStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		public virtual void HolidayStylesHolidayStyleHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			FiltrateSelectDate();
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		private void OnSelectedDateChanged(EventArgs e)
		{
			if (SelectDateChanged != null)
			{
				SelectDateChanged(this, e);
			}
		}

		private void TrailingStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		internal virtual DateSelector CreateSelector()
		{
			// Passes this instance as the IDateSelectable, so the selector asks CanSelect,
			// CanFocus and GetSelectableDatesInTimeUnit back here.
			return new DateSelector(MaxDate, MinDate, TimeUnit.Day, this);
		}

		/// <summary>
		/// Sets or clears bold and underline while keeping the other style bits of the source font.
		/// The returned Font is new and the caller must dispose it.
		/// </summary>
		public static Font TransformFont(Font font, bool isBold, bool isUnderLine)
		{
			FontStyle style = font.Style;
			if (isBold)
			{
				style |= FontStyle.Bold;
			}
			else
			{
				style &= ~FontStyle.Bold;
			}
			if (isUnderLine)
			{
				style |= FontStyle.Underline;
			}
			else
			{
				style &= ~FontStyle.Underline;
			}
			return new Font(font, style);
		}

		public void Draw(Gdi.Graphics g32, Rectangle rect)
		{
			// Fills the whole area with BackColor before any header or content, so stale pixels
			// are covered.
			using (Gdi.SolidBrush brush = new Gdi.SolidBrush(BackColor))
			{
				g32.FillRectangle(brush, rect);
			}
			if (IsAttached)
			{
				Gdi.Font headerFont32;
				Style headerStyle = GetHeaderStyle(true, out headerFont32);
				// The header is drawn here only when the attached view is a YearView; the GDI
				// header font is released either way.
				if (View is YearView)
				{
					View.Header.Draw(g32, FlatStyle, headerStyle, Gdi.Font.ToGdiplusFont(headerFont32), new XPThemes(View.Container as Control), View.IsThemeActived, View.Enabled);
				}
				headerFont32.Dispose();
			}
			DrawContent(g32);
		}

		public virtual Color BackColor
		{
			get
			{
				// Color.Empty means "not set" and resolves to the view's default back colour; when
				// detached, Empty itself is returned.
				if (_backColor == Color.Empty && IsAttached)
				{
					return View.DefaultBackColor;
				}
				return _backColor;
			}
			set
			{
				if (_backColor != value)
				{
					_backColor = value;
					if (IsAttached)
					{
						View.Refresh();
					}
				}
			}
		}

		protected virtual void DrawContent(Gdi.Graphics g32)
		{
			Gdi.Font itemFont32;
			Style itemStyle = GetItemStyle(true, out itemFont32);
			// Items are drawn first and the grid lines over them, so lines stay visible on top of
			// cell fills.
			DrawItem(g32, itemStyle, itemFont32);
			DisplayedLines.Draw(g32);
			itemFont32.Dispose();
		}

		public virtual void DrawItem(Gdi.Graphics g32, Style itemStyle, Gdi.Font itemFont32)
		{
		}

		/// <summary>
		/// Draws one cell: border, bevel, background, then single-line text, and returns the
		/// rectangle inside border and bevel. With a 30x20 rectangle, a Fixed3D border and bevel
		/// width 1: 26x16 after the border, then a 24x14 content rectangle, then text drawn in 18x8
		/// when UNIT_MARGIN is 3.
		/// </summary>
		public static Rectangle DrawStyle(Gdi.Graphics g32, Color backColor, Color foreColor, Color borderColor, BorderStyle borderStyle, Bevel bevel, Gdi.Font font32, TextFormat textFormat, AlignHorizontal alignHorizontal, AlignVertical alignVertical, Rectangle rectangle, string text, bool isBackGrid)
		{
			CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rectangle, borderStyle, borderColor);
			int borderWidth;
			switch (borderStyle)
			{
			case BorderStyle.Fixed3D:
				borderWidth = 2;
				break;
			case BorderStyle.FixedSingle:
				borderWidth = 1;
				break;
			default:
				borderWidth = 0;
				break;
			}
			rectangle.Inflate(-borderWidth, -borderWidth);
			// Returns Empty as soon as border or bevel use up the whole area, so nothing further
			// is drawn.
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return Rectangle.Empty;
			}
			bevel.Draw(g32, rectangle);
			int bevelWidth = bevel.Width < 0 ? -bevel.Width : bevel.Width;
			rectangle.Inflate(-bevelWidth, -bevelWidth);
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return Rectangle.Empty;
			}
			Rectangle contentRectangle = rectangle;
			if (isBackGrid)
			{
				CalendarHelper.FillHatchRectangle(g32.DeviceContext.Handle, PatternStyle.Percent50, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, SystemColors.ControlLight, SystemColors.ControlLightLight);
			}
			else
			{
				using (Gdi.SolidBrush brush = new Gdi.SolidBrush(backColor))
				{
					g32.FillRectangle(brush, rectangle);
				}
			}
			rectangle.Inflate(-UNIT_MARGIN, -UNIT_MARGIN);
			// When only the margin leaves no room, the background is drawn but the text is
			// skipped, and the content rectangle is still returned.
			if (rectangle.Width <= 0 || rectangle.Height <= 0)
			{
				return contentRectangle;
			}
			CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle, text, font32, rectangle, alignHorizontal, alignVertical, CalendarHelper.TransferTextEffectFromFrameworkToInput(textFormat.Effect), foreColor);
			return contentRectangle;
		}

		/// <summary>
		/// Base item hooks report no value, an outside type, index -1 and an empty rectangle, so
		/// redraw calls made through them cover no area.
		/// </summary>
		public virtual DateTime? GetItemValue(int index)
		{
			return null;
		}

		internal virtual DateItemType GetItemType(int index)
		{
			return DateItemType.OutSide;
		}

		public virtual int GetItemIndex(DateTime date)
		{
			return -1;
		}

		public virtual Rectangle GetItemRectangle(DateTime date)
		{
			return Rectangle.Empty;
		}

		/// <summary>
		/// Three cases: with no header style, a built-in style using Font; with a style lacking a
		/// font, a clone with Font filled in, so the stored style keeps its null Font; otherwise
		/// the style itself. font32 is null unless genFont32 is set, and the caller must dispose
		/// it.
		/// </summary>
		public virtual Style GetHeaderStyle(bool genFont32, out Gdi.Font font32)
		{
			font32 = null;
			if (HeaderStyle == null)
			{
				if (genFont32)
				{
					font32 = LogicalFont32.Create();
				}
				return new Style(SystemColors.Window, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.WindowFrame, BorderStyle.None, Font, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
			}
			if (HeaderStyle.Font == null)
			{
				Style style = (Style)HeaderStyle.Clone();
				style.Font = Font;
				if (genFont32)
				{
					font32 = LogicalFont32.Create();
				}
				return style;
			}
			if (genFont32)
			{
				font32 = new Gdi.FontBuilder(HeaderStyle.Font).Create();
			}
			return HeaderStyle;
		}

		public virtual SubStyle GetSelectionStyle()
		{
			if (SelectionStyle != null)
			{
				return SelectionStyle;
			}
			return new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
		}

		public virtual SubStyle GetTrailingStyle()
		{
			if (TrailingStyle != null)
			{
				return TrailingStyle;
			}
			return new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);
		}

		public virtual string GetHeaderString(DateTime date, bool validDate)
		{
			if (!validDate)
			{
				return string.Empty;
			}
			// Uses the current culture's year-month pattern; an invalid date gives an empty
			// string.
			return date.ToString(CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern, CultureInfo.CurrentCulture);
		}

		internal virtual bool CanDisplayHeaderString()
		{
			return true;
		}

		/// <summary>
		/// Same three-way fallback and font ownership as GetHeaderStyle, applied to ItemStyle.
		/// </summary>
		public Style GetItemStyle(bool genFont32, out Gdi.Font font32)
		{
			font32 = null;
			if (ItemStyle == null)
			{
				if (genFont32)
				{
					font32 = LogicalFont32.Create();
				}
				return new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Font, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
			}
			if (ItemStyle.Font == null)
			{
				Style style = (Style)ItemStyle.Clone();
				style.Font = Font;
				if (genFont32)
				{
					font32 = LogicalFont32.Create();
				}
				return style;
			}
			if (genFont32)
			{
				font32 = new Gdi.FontBuilder(ItemStyle.Font).Create();
			}
			return ItemStyle;
		}

		protected virtual void OnHeaderStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		protected virtual void OnItemStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		public void RefreshLayout()
		{
			if (IsAttached)
			{
				// Layout work is requested from the view only when attached; detached changes are
				// simply stored.
				View.PerformLayout();
			}
		}

		protected virtual void OnSelectionStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (IsAttached)
			{
				View.Refresh(View.ClientRectangle, false);
			}
		}

		protected virtual void OnLinesPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RefreshLayout();
		}

		protected virtual void OnStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action != CollectionChangeAction.Remove)
			{
				return;
			}
			// A removal may report one style or an array of them; both forms are handled so a
			// removed style never stays assigned.
			if (e.Element is Array)
			{
				Style[] removedStyles = (Style[])e.Element;
				if (Array.IndexOf<Style>(removedStyles, ItemStyle) != -1)
				{
					ItemStyle = null;
				}
				if (Array.IndexOf<Style>(removedStyles, HeaderStyle) != -1)
				{
					HeaderStyle = null;
				}
			}
			else
			{
				if (ReferenceEquals(e.Element, ItemStyle))
				{
					ItemStyle = null;
				}
				if (ReferenceEquals(e.Element, HeaderStyle))
				{
					HeaderStyle = null;
				}
			}
		}

		protected virtual void OnSubStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			if (e.Action != CollectionChangeAction.Remove)
			{
				return;
			}
			if (e.Element is Array)
			{
				SubStyle[] removedStyles = (SubStyle[])e.Element;
				if (Array.IndexOf<SubStyle>(removedStyles, SelectionStyle) != -1)
				{
					SelectionStyle = null;
				}
				if (Array.IndexOf<SubStyle>(removedStyles, TrailingStyle) != -1)
				{
					TrailingStyle = null;
				}
				for (int i = 0; i < HolidayStyles.Count; i++)
				{
					if (Array.IndexOf<SubStyle>(removedStyles, HolidayStyles[i].SubStyle) != -1)
					{
						HolidayStyles[i].SubStyle = null;
					}
				}
				return;
			}
			if (ReferenceEquals(e.Element, SelectionStyle))
			{
				SelectionStyle = null;
			}
			if (ReferenceEquals(e.Element, TrailingStyle))
			{
				TrailingStyle = null;
			}
			for (int i = 0; i < HolidayStyles.Count; i++)
			{
				if (ReferenceEquals(e.Element, HolidayStyles[i].SubStyle))
				{
					HolidayStyles[i].SubStyle = null;
				}
			}
		}

		/// <summary>
		/// Repaints only the previously selected cell and the newly selected cell rather than the
		/// whole view.
		/// </summary>
		protected virtual void OnSelectorSelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
		{
			if (IsAttached)
			{
				DateTime? originalDate = e.OriginalSelectedDate;
				if (originalDate.HasValue)
				{
					View.Draw(GetItemRectangle(originalDate.Value));
				}
				DateTime? selectedDate = Selector.SelectedDate;
				if (selectedDate.HasValue)
				{
					View.Draw(GetItemRectangle(selectedDate.Value));
				}
			}
			OnSelectedDateChanged(EventArgs.Empty);
		}

		protected virtual void OnSelectorFocusedDateChanged(object sender, FocusedDateChangedEventArgs e)
		{
			if (!IsAttached)
			{
				return;
			}
			DateTime focusedItem = Selector.FocusedItem;
			// Year/month calendars scroll by year and others by month; a distance of 0 means the
			// old focus is still on screen, so its cell is redrawn to remove the focus cue.
			CalendarUnitView.ScrollLevel scrollLevel = View.CalendarType == CalendarType.YearMonth ? CalendarUnitView.ScrollLevel.Year : CalendarUnitView.ScrollLevel.Month;
			int distance = GetScrollDistance(e.OriginalFocusedDate, focusedItem);
			View.Scroll(distance, scrollLevel, false);
			if (distance == 0)
			{
				View.Draw(GetItemRectangle(e.OriginalFocusedDate));
			}
			View.Draw(GetItemRectangle(Selector.FocusedItem));
		}

		protected virtual int GetScrollDistance(DateTime start, DateTime end)
		{
			return 0;
		}

		public DateTime[] GetSelectableDatesInTimeUnit(DateTime item, TimeUnit minTimeUnit)
		{
			return InternalGetSelectableDates(item, minTimeUnit);
		}

		protected virtual DateTime[] InternalGetSelectableDates(DateTime item, TimeUnit minTimeUnit)
		{
			return new DateTime[] { item };
		}

		/// <summary>
		/// Forwards to the overridable InternalCalSelectItem, which refuses every date in the base
		/// version.
		/// </summary>
		public bool CanSelect(DateTime item, TimeUnit minTimeUnit)
		{
			return InternalCalSelectItem(item, minTimeUnit);
		}

		protected virtual bool InternalCalSelectItem(DateTime item, TimeUnit minTimeUnit)
		{
			return false;
		}

		/// <summary>
		/// For days, the date must lie within MinDate..MaxDate; TimeSpan.Days truncates toward
		/// zero, so a time less than a day before MinDate still counts as inside. For months, the
		/// month is focusable if any of its days is. Other units return false.
		/// </summary>
		public bool CanFocus(DateTime item, TimeUnit minTimeUnit)
		{
			if (minTimeUnit == TimeUnit.Day)
			{
				TimeSpan fromMin = item - MinDate;
				TimeSpan toMax = MaxDate - item;
				if (fromMin.Days >= 0 && toMax.Days >= 0)
				{
					return true;
				}
			}
			else if (minTimeUnit == TimeUnit.Month)
			{
				int daysInMonth = DateTime.DaysInMonth(item.Year, item.Month);
				for (int day = 1; day <= daysInMonth; day++)
				{
					DateTime date = new DateTime(item.Year, item.Month, day);
					if (CanFocus(date, TimeUnit.Day))
					{
						return true;
					}
				}
			}
			return false;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		internal class HeaderStr
		{
			/// <summary>
			/// Splits a run of one keyword into items of at most the keyword's longest form: 'M'
			/// and 'y' up to 4, 'g' up to 3, 'e' up to 2. For example "MMMMM" gives Month(4) then
			/// Month(1).
			/// </summary>
			private static object[] CreateItem(char keyword, int count)
			{
				var arrayList = new ArrayList();
				int remainder;
				switch (keyword)
				{
				case 'M':
					for (int i = 0; i < count / 4; i++)
					{
						arrayList.Add(new HeaderItem(ItemType.Month, 4));
					}
					remainder = count % 4;
					if (remainder > 0)
					{
						arrayList.Add(new HeaderItem(ItemType.Month, remainder));
					}
					break;
				case 'g':
					for (int i = 0; i < count / 3; i++)
					{
						arrayList.Add(new HeaderItem(ItemType.Era, 3));
					}
					remainder = count % 3;
					if (remainder > 0)
					{
						arrayList.Add(new HeaderItem(ItemType.Era, remainder));
					}
					break;
				case 'e':
					for (int i = 0; i < count / 2; i++)
					{
						arrayList.Add(new HeaderItem(ItemType.EraYear, 2));
					}
					remainder = count % 2;
					if (remainder > 0)
					{
						arrayList.Add(new HeaderItem(ItemType.EraYear, remainder));
					}
					break;
				case 'y':
					for (int i = 0; i < count / 4; i++)
					{
						arrayList.Add(new HeaderItem(ItemType.Year, 4));
					}
					remainder = count % 4;
					if (remainder > 0)
					{
						arrayList.Add(new HeaderItem(ItemType.Year, remainder));
					}
					break;
				}
				return arrayList.ToArray();
			}

			/// <summary>
			/// Scans the format left to right, grouping runs of the same keyword letter and
			/// gathering everything else into literal text. Keyword letters depend on the mode:
			/// MonthDay accepts y, M, g and e; month format accepts only M; year format accepts y,
			/// g and e. A backslash makes the next character literal. For example "yyyy/MM" in
			/// MonthDay gives Year(4), Literal "/", Month(2).
			/// </summary>
			private static ArrayList ParseString(string format, CalendarType calendarType, bool monthFormat)
			{
				var arrayList = new ArrayList();
				char[] keywords;
				if (format == null || format == string.Empty)
				{
					return arrayList;
				}
				if (calendarType == CalendarType.MonthDay)
				{
					keywords = _monthDayKeywords;
				}
				else if (monthFormat)
				{
					keywords = _monthKeywords;
				}
				else
				{
					keywords = _yearKeywords;
				}
				char keyword = '\0';
				int count = 0;
				bool escaped = false;
				string text = "";
				for (int i = 0; i < format.Length; i++)
				{
					char ch = format[i];
					if (escaped)
					{
						escaped = false;
						text += ch;
					}
					else
					{
						// A letter that differs from the current run ends that run; literal text
						// is flushed only when a keyword starts, so text and a run are never
						// pending together.
						if (count > 0 && keyword != ch)
						{
							arrayList.AddRange(CreateItem(keyword, count));
							count = 0;
						}
						else if (count == 0 && text.Length > 0 && ch.ToString().IndexOfAny(keywords) != -1)
						{
							arrayList.Add(new HeaderItem(ItemType.Literal, text));
							text = "";
						}
						if (ch.ToString().IndexOfAny(keywords) == -1)
						{
							text += ch;
						}
						else
						{
							switch (ch)
							{
							default:
							{
								if (ch != '\\')
								{
									text += ch;
									continue;
								}
								escaped = true;
								continue;
							}
							case 'M':
							case 'e':
							case 'g':
							case 'y':
								if (count == 0)
								{
									keyword = ch;
								}
								count++;
								continue;
							}
						}
					}
				}
				// At the end, whichever of the run or the literal text is pending becomes the last
				// item.
				if (count > 0)
				{
					arrayList.AddRange(CreateItem(keyword, count));
				}
				else if (text.Length > 0)
				{
					arrayList.Add(new HeaderItem(ItemType.Literal, text));
				}
				return arrayList;
			}

			public static string GetText(DateTime date, string headerFormat, CalendarType calendarType, bool monthFormat)
			{
				ArrayList arrayList = ParseString(headerFormat, calendarType, monthFormat);
				if (arrayList == null || arrayList.Count == 0)
				{
					return string.Empty;
				}
				DateTimeCultureInfo dateTimeCultureInfo = CalendarHelper.DateTimeCultureInfo;
				StringBuilder stringBuilder = new StringBuilder();
				if (arrayList.Count > 0)
				{
					DateTimeCultureInfo monthCultureInfo = CalendarHelper.DateTimeCultureInfo;
					EraInfo eraInfo = monthCultureInfo.Calendar.GetEraInfo(date);
					for (int i = 0; i < arrayList.Count; i++)
					{
						var headerItem = (HeaderItem)arrayList[i];
						switch (headerItem.Type)
						{
						default:
						{
							stringBuilder.Append(headerItem.Text);
							continue;
						}
						case ItemType.Era:
						{
							// Era names are left out when there is no era information or the
							// calendar year is negative. Length 1 gives the symbol, 2 the
							// abbreviation, and 3 the full name.
							if (eraInfo == null || dateTimeCultureInfo.Calendar.GetYear(date) < 0)
							{
								continue;
							}
							if (headerItem.Length == 1)
							{
								stringBuilder.Append(eraInfo.SymbolEraName);
								continue;
							}
							if (headerItem.Length == 2)
							{
								stringBuilder.Append(eraInfo.AbbreviatedEraName);
								continue;
							}
							stringBuilder.Append(eraInfo.EraName);
							continue;
						}
						case ItemType.EraYear:
						{
							// With era information the era year is zero-padded to the run length
							// ("ee" with era year 5 gives 05); without it the Gregorian year is
							// used instead, in full for one letter and padded to four digits
							// otherwise.
							if (eraInfo != null && dateTimeCultureInfo.Calendar.GetYear(date) >= 0)
							{
								stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", dateTimeCultureInfo.Calendar.GetYear(date));
								continue;
							}
							if (headerItem.Length == 1)
							{
								stringBuilder.Append(date.Year.ToString(CultureInfo.CurrentCulture));
								continue;
							}
							stringBuilder.AppendFormat("{0:d4}", date.Year);
							continue;
						}
						case ItemType.Year:
						{
							// One or two letters give the last two digits (year % 100 = 5 becomes
							// 5 with "y" and 05 with "yy"); three letters give the full year; four
							// give it padded to four digits.
							if (headerItem.Length <= 2)
							{
								stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", date.Year % 100);
								continue;
							}
							if (headerItem.Length == 3)
							{
								stringBuilder.Append(date.Year.ToString(CultureInfo.CurrentCulture));
								continue;
							}
							stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", date.Year);
							continue;
						}
						case ItemType.Month:
							// One or two letters give the month number padded to that width; three
							// give the culture's abbreviated name and four the full name, indexed
							// from 0 by Month - 1.
							if (headerItem.Length <= 2)
							{
								stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", date.Month);
							}
							else if (headerItem.Length == 3)
							{
								stringBuilder.Append(monthCultureInfo.AbbreviatedMonthNames[date.Month - 1]);
							}
							else
							{
								stringBuilder.Append(monthCultureInfo.MonthNames[date.Month - 1]);
							}
							break;
						}
					}
				}
				return stringBuilder.ToString();
			}

			/// <summary>
			/// Renders the same pieces for one fixed sample date, giving a representative string
			/// for the format that does not depend on the date being shown.
			/// </summary>
			internal static string GetEntireText(string headerFormat, CalendarType calendarType, bool monthFormat)
			{
				ArrayList arrayList = ParseString(headerFormat, calendarType, monthFormat);
				if (arrayList == null || arrayList.Count == 0)
				{
					return string.Empty;
				}
				var stringBuilder = new StringBuilder();
				var dateTime = new DateTime(2002, 12, 22);
				if (arrayList.Count > 0)
				{
					for (int i = 0; i < arrayList.Count; i++)
					{
						DateTimeCultureInfo dateTimeCultureInfo = CalendarHelper.DateTimeCultureInfo;
						EraInfo eraInfo = dateTimeCultureInfo.Calendar.GetEraInfo(dateTime);
						var headerItem = (HeaderItem)arrayList[i];
						switch (headerItem.Type)
						{
						default:
						{
							stringBuilder.Append(headerItem.Text);
							continue;
						}
						case ItemType.Era:
						{
							if (eraInfo == null)
							{
								continue;
							}
							if (headerItem.Length == 1)
							{
								stringBuilder.Append(eraInfo.SymbolEraName);
								continue;
							}
							if (headerItem.Length == 2)
							{
								stringBuilder.Append(eraInfo.AbbreviatedEraName);
								continue;
							}
							stringBuilder.Append(eraInfo.EraName);
							continue;
						}
						case ItemType.EraYear:
							stringBuilder.AppendFormat("{0:d4}", dateTime.Year).ToString();
							continue;
						case ItemType.Year:
						{
							if (headerItem.Length <= 2)
							{
								stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", dateTime.Year % 100);
								continue;
							}
							if (headerItem.Length == 3)
							{
								stringBuilder.Append(dateTime.Year.ToString(CultureInfo.CurrentCulture));
								continue;
							}
							stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", dateTime.Year);
							break;
						}
						case ItemType.Month:
							if (headerItem.Length <= 2)
							{
								stringBuilder.AppendFormat("{0:d" + headerItem.Length + "}", dateTime.Month);
							}
							else if (headerItem.Length == 3)
							{
								stringBuilder.Append(dateTimeCultureInfo.AbbreviatedMonthNames[dateTime.Month - 1]);
							}
							else
							{
								stringBuilder.Append(dateTimeCultureInfo.MonthNames[dateTime.Month - 1]);
							}
							break;
						}
					}
				}
				return stringBuilder.ToString();
			}

			/// <summary>
			/// The backslash is a keyword in every mode so that escapes are recognised whichever
			/// keyword set is active.
			/// </summary>
			private static readonly char[] _monthDayKeywords = { 'y', 'M', 'g', 'e', '\\' };

			private static readonly char[] _yearKeywords = { 'y', 'g', 'e', '\\' };

			private static readonly char[] _monthKeywords = { 'M', '\\' };

			/// <summary>
			/// A parsed format piece: literals carry their text, with the text length as Length;
			/// date parts carry an empty text and the run length.
			/// </summary>
			private class HeaderItem
			{
				public HeaderItem(ItemType type, string text, int length)
				{
					_type = type;
					_text = text;
					_length = length;
				}

				public HeaderItem(ItemType type, string text) : this(type, text, text.Length)
				{
				}

				public HeaderItem(ItemType type, int length) : this(type, "", length)
				{
				}

				public ItemType Type
				{
					get
					{
						return _type;
					}
				}

				public string Text
				{
					get
					{
						return _text;
					}
				}

				public int Length
				{
					get
					{
						return _length;
					}
				}

				private readonly ItemType _type;

				private readonly string _text;

				private readonly int _length;
			}

			private enum ItemType
			{
				Literal,

				Era,

				EraYear,

				Year,

				Month
			}
		}
	}
}
