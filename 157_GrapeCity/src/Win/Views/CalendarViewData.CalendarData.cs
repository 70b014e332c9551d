/*
 * Holds the settings the calendar view reads for layout and painting: border, margins, scroll tip,
 * today display, navigator side, styles, holiday styles, keyboard shortcuts and grid lines. The
 * style properties share one setter pattern. A setter returns early when given the instance it
 * already holds. Otherwise it detaches this object's change handler from the old style, attaches
 * it to the new one, and then either runs a layout pass or repaints the whole client area when
 * attached to a view. The constructor hooks the default style instances and the month collection,
 * and Dispose unhooks those subscriptions when disposing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Common;
using MC = GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Views
{
	partial class CalendarView
	{
		#region Class CalendarData
		[Serializable]
		internal partial class CalendarData : BaseViewData
		{
			#region Control Data

			/// <summary>
			/// The border defaults to three-dimensional; the other border-related fields start
			/// empty or at the system window-frame colour.
			/// </summary>
			private System.Windows.Forms.BorderStyle _borderStyle = BorderStyle.Fixed3D;

			private Margins _calendarMargins = Margins.Empty;

			private Size _innerSpace = Size.Empty;

			private TodayLegend _todayLegend = null;

			private Boolean _showScrollTip = true;

			private Boolean _enableScrollAnimation = true;

			private System.Drawing.Color _singleBorderColor = System.Drawing.SystemColors.WindowFrame;

			private ScrollTipAlignment _scrollTipAlign = ScrollTipAlignment.Default;

			private Boolean _showToday = false;
			/// <summary>
			/// A custom .NET date format string giving year, month and day separated by slashes.
			/// </summary>
			private String _todayFormat = "yyyy/MM/dd";
			private Boolean _showZoomButton = false;

			private MC.CalendarType _calendarType = MC.CalendarType.MonthDay;
			private YearDataCollection _yearDatas = null;
			private MonthDataCollection _monthDatas = null;
			/// <summary>
			/// Starts null; the ActiveHolidayStyles getter replaces null with an empty array on
			/// first read.
			/// </summary>
			private String[] _activeHolidayStyles = null;

			/// <summary>
			/// The getter never returns null. The setter compares array references, so changing
			/// elements of the array already assigned does not re-filter. A new array filters the
			/// selected dates of the first year and first month entries, so both collections must
			/// already hold an entry. The view is then repainted if one is attached.
			/// </summary>
			public String[] ActiveHolidayStyles
			{
				get
				{
					if (this._activeHolidayStyles == null)
					{
						this._activeHolidayStyles = new String[0];
					}
					return this._activeHolidayStyles;
				}
				set
				{
					if (this._activeHolidayStyles != value)
					{
						this._activeHolidayStyles = value;
						this.YearDatas[0].FiltrateSelectDate();
						this.MonthDatas[0].FiltrateSelectDate();
						if (this.IsAttached)
						{
							this.View.Refresh(this.View.ClientRectangle, false, true, true);
						}
					}
				}
			}

			private MC.Style _controlStyle = new MC.Style(
				System.Drawing.SystemColors.Window,
				GrapeCity.Win.Common.Bevel.Default,
				System.Drawing.SystemColors.WindowFrame,
				BorderStyle.None,
				null,
				GrapeCity.Win.Common.TextEffect.None,
				System.Drawing.SystemColors.WindowText,
				AlignHorizontal.Center,
				AlignVertical.Middle);

			/// <summary>
			/// Gets or sets a value indicating control style.
			/// </summary>
			public MC.Style ControlStyle
			{
				get { return this._controlStyle; }
				set
				{
					// Both null, or the very same instance, means nothing changes, so the handler
					// is not detached and re-attached.
					if ((value == null && this._controlStyle == null) ||
						(value != null && this._controlStyle != null && ReferenceEquals(this._controlStyle, value)))
					{
						return;
					}
					if (this._controlStyle != null)
					{
						this._controlStyle.PropertyChanged -= new PropertyChangedEventHandler(this.ControlStylePropertyChanged);
					}
					this._controlStyle = value;
					if (this._controlStyle != null)
					{
						this._controlStyle.PropertyChanged += new PropertyChangedEventHandler(this.ControlStylePropertyChanged);
					}
					// The control style only affects layout when UseControlStyle is set; otherwise
					// the new style is stored and hooked without a layout pass.
					if (this.UseControlStyle)
					{
						this.RefreshLayout();
					}
				}
			}

			private MC.Style _headerStyle = new MC.Style(
				System.Drawing.SystemColors.Control,
				new Bevel(System.Drawing.SystemColors.Control, 1, 25, -25),
				System.Drawing.SystemColors.ControlDark,
				BorderStyle.None,
				null,
				TextEffect.None,
				System.Drawing.SystemColors.ControlText,
				AlignHorizontal.Center,
				AlignVertical.Middle);

			/// <summary>
			/// Same swap pattern as ControlStyle, but a layout pass always follows, because header
			/// appearance is not gated by UseControlStyle.
			/// </summary>
			public MC.Style HeaderStyle
			{
				get { return this._headerStyle; }
				set
				{
					if ((value == null && this._headerStyle == null) ||
						(value != null && this._headerStyle != null && ReferenceEquals(this._headerStyle, value)))
					{
						return;
					}

					if (this._headerStyle != null)
					{
						this._headerStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnHeaderStylePropertyChanged);
					}

					this._headerStyle = value;

					if (this._headerStyle != null)
					{
						this._headerStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnHeaderStylePropertyChanged);
					}
					this.RefreshLayout();
				}
			}

			/// <summary>
			/// Created lazily by the HolidayStyles getter together with its four event
			/// subscriptions, so a null field means nothing is hooked.
			/// </summary>
			private HolidayStyleCollection _holidayStyles = null;

			/// <summary>
			/// The setter moves all four handlers from the old collection to the new one. Setting
			/// null leaves the field null, and the next read creates a fresh, empty, hooked
			/// collection. A change here only repaints and does not run a layout pass.
			/// </summary>
			public HolidayStyleCollection HolidayStyles
			{
				get
				{
					if (this._holidayStyles == null)
					{
						this._holidayStyles = new HolidayStyleCollection();
						this._holidayStyles.CollectionChanged += new CollectionChangeEventHandler(this.HolidayStylesCollectionChanged);
						this._holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(this.HolidayStylesHolidayStylePropertyChanged);
						this._holidayStyles.HolidayStyleSubStylePropertyChanged += new PropertyChangedEventHandler(this.HolidayStylesHolidayStyleSubStylePropertyChanged);
						this._holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(this.HolidayStylesHolidayStyleHolidaysCollectionChanged);
					}
					return this._holidayStyles;
				}
				set
				{
					if (this._holidayStyles != null)
					{
						this._holidayStyles.CollectionChanged -= new CollectionChangeEventHandler(this.HolidayStylesCollectionChanged);
						this._holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(this.HolidayStylesHolidayStylePropertyChanged);
						this._holidayStyles.HolidayStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(this.HolidayStylesHolidayStyleSubStylePropertyChanged);
						this._holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(this.HolidayStylesHolidayStyleHolidaysCollectionChanged);
					}
					this._holidayStyles = value;
					if (this._holidayStyles != null)
					{
						this._holidayStyles.CollectionChanged += new CollectionChangeEventHandler(this.HolidayStylesCollectionChanged);
						this._holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(this.HolidayStylesHolidayStylePropertyChanged);
						this._holidayStyles.HolidayStyleSubStylePropertyChanged += new PropertyChangedEventHandler(this.HolidayStylesHolidayStyleSubStylePropertyChanged);
						this._holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(this.HolidayStylesHolidayStyleHolidaysCollectionChanged);
					}
					if (this.IsAttached)
					{
						this.View.Refresh(this.View.ClientRectangle, false, true, true);
					}
				}
			}

			private MC.Style _itemStyle = new MC.Style(
				System.Drawing.SystemColors.Window,
				GrapeCity.Win.Common.Bevel.Default,
				System.Drawing.SystemColors.WindowFrame,
				BorderStyle.None,
				null,
				GrapeCity.Win.Common.TextEffect.None,
				System.Drawing.SystemColors.WindowText,
				AlignHorizontal.Right,
				AlignVertical.Middle);

			/// <summary>
			/// Same swap pattern as HeaderStyle; item text alignment defaults to right, unlike the
			/// centred control and header styles.
			/// </summary>
			public MC.Style ItemStyle
			{
				get { return this._itemStyle; }
				set
				{
					if ((value == null && this._itemStyle == null) ||
						(value != null && this._itemStyle != null && ReferenceEquals(this._itemStyle, value)))
					{
						return;
					}
					if (this._itemStyle != null)
					{
						this._itemStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnItemStylePropertyChanged);
					}
					this._itemStyle = value;
					if (this._itemStyle != null)
					{
						this._itemStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnItemStylePropertyChanged);
					}
					this.RefreshLayout();
				}
			}

			private SubStyle _selectionStyle = new SubStyle(
				System.Drawing.SystemColors.Highlight,
				System.Drawing.SystemColors.HighlightText,
				false,
				false);

			/// <summary>
			/// Selection colours do not change sizes, so a new style only triggers a full repaint
			/// when attached, with no layout pass.
			/// </summary>
			public virtual SubStyle SelectionStyle
			{
				get { return this._selectionStyle; }
				set
				{
					if ((value == null && this._selectionStyle == null) ||
						(value != null && this._selectionStyle != null && ReferenceEquals(this._selectionStyle, value)))
					{
						return;
					}
					if (this._selectionStyle != null)
					{
						this._selectionStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnSelectionStylePropertyChanged);
					}
					this._selectionStyle = value;
					if (this._selectionStyle != null)
					{
						this._selectionStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnSelectionStylePropertyChanged);
					}

					if (this.IsAttached)
					{
						this.View.Refresh(this.View.ClientRectangle, false, true, true);
					}
				}
			}

			private MC.ShortcutCollection _shortcuts = null;

			/// <summary>
			/// The first read creates the default bindings, F2 for Clear and F5 for Now. Assigning
			/// null makes the next read rebuild those defaults, and no events are hooked here.
			/// </summary>
			public MC.ShortcutCollection Shortcuts
			{
				get
				{
					if (this._shortcuts == null)
					{
						this._shortcuts = new MC.ShortcutCollection();
						this._shortcuts.Add(Keys.F2, KeyActions.Clear);
						this._shortcuts.Add(Keys.F5, KeyActions.Now);
					}
					return this._shortcuts;
				}
				set
				{
					this._shortcuts = value;
				}
			}

			/// <summary>
			/// Created eagerly so the constructor can hook CollectionChanged on both collections
			/// right away.
			/// </summary>
			private MC.StyleCollection _styles = new MC.StyleCollection();
			private MC.SubStyleCollection _subStyles = new MC.SubStyleCollection();
			/// <summary>
			/// Grey text on the window colour; hooked in the constructor and unhooked in Dispose.
			/// </summary>
			private SubStyle _trailingStyle = new SubStyle(
				System.Drawing.SystemColors.Window,
				System.Drawing.SystemColors.GrayText,
				false,
				false);

			private NavigatorOrientation _navigatorOrientation = MC.NavigatorOrientation.Right;

			private Boolean _weekNumberSelect = false;
			private Boolean _weekTitleSelect = false;

			/// <summary>
			/// Plain flags with no refresh or validation; whatever reads them decides their effect.
			/// </summary>
			public Boolean WeekNumberSelect
			{
				get
				{
					return this._weekNumberSelect;
				}
				set
				{
					this._weekNumberSelect = value;
				}
			}

			public Boolean WeekTitleSelect
			{
				get
				{
					return this._weekTitleSelect;
				}
				set
				{
					this._weekTitleSelect = value;
				}
			}

			/// <summary>
			/// Created eagerly so the constructor can subscribe to its property changes.
			/// </summary>
			private MC.Grid _lines = new MC.Grid();
			private MC.CalendarDrawMode _drawMode = MC.CalendarDrawMode.Normal;
			private Boolean _useControlStyle = false;

			#endregion

			private MC.NavigateOnWheelMode _navigateOnWheelMode = MC.NavigateOnWheelMode.Always;

			#region Initialize Data

			/// <summary>
			/// Reaches the month collection through the MonthDatas property rather than the field,
			/// which starts null. Each default style instance is hooked here. When a setter later
			/// replaces one of them, that setter moves the handler to the new instance.
			/// </summary>
			public CalendarData()
			{
				this.MonthDatas.FocusDateChanged += new EventHandler(this.UnitDatasFocusDateChanged);
				this.MonthDatas.SelectedDateChanged += new EventHandler(this.UnitDatasSelectedDateChanged);

				if (this.LegendStyle != null)
				{
					this.LegendStyle.PropertyChanged += new PropertyChangedEventHandler(this.LegendStylePropertyChanged);
				}

				this._lines.PropertyChanged += new PropertyChangedEventHandler(this.OnLinesPropertyChanged);
				this._styles.CollectionChanged += new CollectionChangeEventHandler(this.OnStylesCollectionChanged);
				this._subStyles.CollectionChanged += new CollectionChangeEventHandler(this.OnSubStylesCollectionChanged);

				this._headerStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnHeaderStylePropertyChanged);
				this._itemStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnItemStylePropertyChanged);
				this._selectionStyle.PropertyChanged += new PropertyChangedEventHandler(this.OnSelectionStylePropertyChanged);
				this._controlStyle.PropertyChanged += new PropertyChangedEventHandler(this.ControlStylePropertyChanged);
				this._trailingStyle.PropertyChanged += new PropertyChangedEventHandler(this.TrailingStylePropertyChanged);
			}
			/// <summary>
			/// The year collection is unhooked from FocusedDateChanged, while the month collection
			/// uses FocusDateChanged. Both collections are disposed after their handlers are
			/// removed. The base class is disposed last, whatever the value of disposing.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					if (this._monthDatas != null)
					{
						this._monthDatas.FocusDateChanged -= new EventHandler(this.UnitDatasFocusDateChanged);
						this._monthDatas.SelectedDateChanged -= new EventHandler(this.UnitDatasSelectedDateChanged);
						this._monthDatas.Dispose();
					}
					if (this._yearDatas != null)
					{
						this._yearDatas.FocusedDateChanged -= new EventHandler(this.UnitDatasFocusDateChanged);
						this._yearDatas.SelectedDateChanged -= new EventHandler(this.UnitDatasSelectedDateChanged);
						this._yearDatas.Dispose();
					}
					if (this.LegendStyle != null)
					{
						this.LegendStyle.PropertyChanged -= new PropertyChangedEventHandler(this.LegendStylePropertyChanged);
					}
					if (this._styles != null)
					{
						this._styles.CollectionChanged -= new CollectionChangeEventHandler(this.OnStylesCollectionChanged);
					}
					if (this._subStyles != null)
					{
						this._subStyles.CollectionChanged -= new CollectionChangeEventHandler(this.OnSubStylesCollectionChanged);
					}

					if (this._headerStyle != null)
					{
						this._headerStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnHeaderStylePropertyChanged);
					}
					if (this._itemStyle != null)
					{
						this._itemStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnItemStylePropertyChanged);
					}
					if (this._selectionStyle != null)
					{
						this._selectionStyle.PropertyChanged -= new PropertyChangedEventHandler(this.OnSelectionStylePropertyChanged);
					}
					if (this._holidayStyles != null)
					{
						this._holidayStyles.CollectionChanged -= new CollectionChangeEventHandler(this.HolidayStylesCollectionChanged);
						this._holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(this.HolidayStylesHolidayStylePropertyChanged);
						this._holidayStyles.HolidayStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(this.HolidayStylesHolidayStyleSubStylePropertyChanged);
						this._holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(this.HolidayStylesHolidayStyleHolidaysCollectionChanged);
					}
					if (this._trailingStyle != null)
					{
						this._trailingStyle.PropertyChanged -= new PropertyChangedEventHandler(this.TrailingStylePropertyChanged);
					}
					if (this._controlStyle != null)
					{
						this._controlStyle.PropertyChanged -= new PropertyChangedEventHandler(this.ControlStylePropertyChanged);
					}
				}
				base.Dispose(disposing);
			}
			#endregion

			#region Properties

			/// <summary>
			/// Before the collection is replaced, any of ControlStyle, HeaderStyle or ItemStyle
			/// found in the old collection is set to null through its setter. That unhooks its
			/// handler and may trigger a layout pass, so no style from the old collection stays in
			/// use. Assigning null is allowed; the next read then returns null.
			/// </summary>
			public virtual MC.StyleCollection Styles
			{
				get
				{
					return this._styles;
				}
				set
				{
					if (this._styles != null)
					{
						if (this._styles.IndexOf(this.ControlStyle) != -1) this.ControlStyle = null;
						if (this._styles.IndexOf(this.HeaderStyle) != -1) this.HeaderStyle = null;
						if (this._styles.IndexOf(this.ItemStyle) != -1) this.ItemStyle = null;

						this._styles.CollectionChanged -= new CollectionChangeEventHandler(this.OnStylesCollectionChanged);
					}
					this._styles = value;
					if (this._styles != null)
					{
						this._styles.CollectionChanged += new CollectionChangeEventHandler(this.OnStylesCollectionChanged);
					}
				}
			}
			#endregion

			#region Events

			[SRDescriptionAttribute("DropDownCalendar.SelectedDateChanged")]
			[Browsable(true)]
			[EditorBrowsable(EditorBrowsableState.Always)]
			public event EventHandler SelectedDateChanged = null;

			[SRDescriptionAttribute("DropDownCalendar.FocusDateChanged")]
			[Browsable(true)]
			[EditorBrowsable(EditorBrowsableState.Always)]
			public event EventHandler FocusDateChanged = null;

			#endregion

			#region Delayed Julian calendar transfer
			/// <summary>
			/// Stores a pending calendar-type change, with MonthDay as the default cached type.
			/// </summary>
			private Boolean _delayChangeCalendarType = false;
			private MC.CalendarType _cachedCalendarType = MC.CalendarType.MonthDay;
			#endregion
		}
		#endregion
	}
}
