/*
 * Makes each month cell of a multi-month calendar take its settings from the collection that holds
 * it, and works out which date each of the 42 day slots shows. MonthData forwards nearly every
 * property get and set to its MonthDataCollection owner, a few of them one level further to that
 * owner's own owner. It falls back to the MonthView.MonthData base values only while no owner is
 * set, so the months in one collection share one set of settings. GetDate turns a slot index into
 * a date and a MonthDayType using the shared MinDate, MaxDate and ShowTrailing; it and
 * GetDayUnitIndex keep adjacent-month days only on the first or last cell of the collection, and
 * RectanglesInView keeps arrows and zoom buttons only on cell 0 or cell CalendarDimensions.Width -
 * 1. YearDataCollection starts with one YearData and keeps its count equal to the area of
 * CalendarDimensions when that changes, then updates views, reports the new visible date range to
 * the view and refreshes the layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.Util;
using GrapeCity.Win.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Globalization;


namespace GrapeCity.Win.Views
{

    /// <summary>
    /// Calendar(PlusPak4.0J)がアンマネージ箇所を削除したことへの対応で必要になったクラスです。
    /// また、Windows Forms の View に実装すべきメンバを持っています。
    /// 今回の改修で必要になったメンバのみ表示しています。
    /// </summary>
#region ENG

    /// <summary>
    /// Calendar(PlusPak4.0J) has removed its unmanaged code, so this class is necessary.
    /// </summary>
#endregion
    partial class CalendarView : BaseView
    {
        internal partial class CalendarData : BaseViewData
        {
            internal partial class MonthDataCollection : System.Collections.CollectionBase
            {
                #region Events

                /// <summary>
                /// Raises the <see cref="SelectedDateChanged"/> event.
                /// </summary>
                /// <param name="e">
                /// An <see cref="EventArgs"/> that contains the event data.
                /// </param>
                protected virtual void OnSelectedDateChanged(EventArgs e)
                {
                    // Invokes the handlers only when at least one is attached; with no subscribers
                    // the call does nothing instead of dereferencing null.
                    if (SelectedDateChanged != null)
                        SelectedDateChanged(this, e);
                }
                #endregion

                /// <summary>
                /// Number of days in each month, indexed by month - 1, with 29 for February.
                /// GetDate uses it in place of DateTime.DaysInMonth whenever the year is outside
                /// the 1 to 9999 range that DateTime accepts, for example year 0 before January of
                /// year 1 or year 10000 after December of 9999.
                /// </summary>
                public static readonly int[] OutsideYearMonthsCount = {
                                                                          31, 29, 31, 30, 31, 30, 31, 31, 30, 31,
                                                                          30, 31
                                                                      };
                /// <summary>
                /// Weekday of each month's 1st, indexed by month - 1 and on the same numeric scale
                /// as System.DayOfWeek (0 = Sunday). GetDate reads it instead of building a
                /// DateTime when the year is outside 1 to 9999, because that constructor would
                /// throw there.
                /// </summary>
                public static readonly int[] OutsideYearFirstWeekday = {6, 2, 3, 6, 1, 4, 6, 2, 5, 0, 3, 5};

                #region MonthData
                /// <summary>
                /// A month cell that reads and writes its settings through a MonthDataCollection
                /// once one is assigned; it is marked serializable.
                /// </summary>
                [Serializable]
                internal class MonthData: GrapeCity.Win.Views.MonthView.MonthData
                {
                    /// <summary>
                    /// Back-reference to the holding collection. While it is null the cell stands
                    /// alone, and every forwarding property below uses the base class storage
                    /// instead.
                    /// </summary>
                    private MonthDataCollection _owner = null;
                    public MonthData()
                        : base()
                    { }

                    #region Property
                    /// <summary>
                    /// Gives access to the base class's own measurement, which the PreferredSize
                    /// override hides whenever an owner is set.
                    /// </summary>
                    internal System.Drawing.Size InternalPreferredSize
                    {
                        get { return base.PreferredSize; }
                    }

                    /// <summary>
                    /// PreferredSizeプロパティのオーバーライド
                    /// CalendarViewを継承するViewとの差分を吸収する
                    /// </summary>
                    /// <Remarks>
                    /// iCalendarView:子クラス(WinFormsのViewレイアウト用クラス)が実装する属性
                    /// </Remarks>
                    public override Size PreferredSize
                    {
                        // With an owner, the size comes from the view data's GetUnitPreferredSize,
                        // so every month in the collection reports that one unit size instead of
                        // the base measurement.
                        get
                        {
                            if (this.Owner == null)
                            {
                                return base.PreferredSize;
                            }
                            return this.Owner.Owner.GetUnitPreferredSize();
                        }
                    }

                    /// <summary>
                    /// The setter only stores the reference. It neither adds the cell to the
                    /// collection nor detaches it from an earlier one, so the IndexOf-based logic
                    /// in RectanglesInView, GetDate and GetDayUnitIndex relies on callers keeping
                    /// the reference and the collection in step.
                    /// </summary>
                    public override MonthDataCollection Owner
                    {
                        get
                        {
                            return this._owner;
                        }
                        set
                        {
                            this._owner = value;
                        }
                    }

                    /// <summary>
                    /// Pattern for the forwarding properties that follow: with an owner the value
                    /// lives in the collection, so setting it through any one month changes what
                    /// all its sibling months read. The month's own base value is neither read nor
                    /// updated until the owner is cleared.
                    /// </summary>
                    public override string[] ActiveHolidayStyles
                    {
                        get
                        {
                            return this.Owner == null ? base.ActiveHolidayStyles : this.Owner.ActiveHolidayStyles;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ActiveHolidayStyles = value;
                            else
                                this.Owner.ActiveHolidayStyles = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.AllowSelection AllowSelection
                    {
                        get
                        {
                            return this.Owner == null ? base.AllowSelection : this.Owner.AllowSelection;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.AllowSelection = value;
                            else
                                this.Owner.AllowSelection = value;
                        }
                    }
                    /// <summary>
                    /// With an owner, the getter never returns the value that was set. It yields
                    /// the control style's back color when UseControlStyle is on and
                    /// Color.Transparent otherwise.
                    /// </summary>
                    public override System.Drawing.Color BackColor
                    {
                        get
                        {
                            if (this.Owner == null)
                                return base.BackColor;
                            else
                            {
                                if (this.Owner.UseControlStyle)
                                    return this.Owner.GetControlStyle().BackColor;
                                else
                                    return Color.Transparent;

                            }
                        }
                        // Skips the collection and writes Owner.Owner.BackColor, so this path
                        // requires the collection itself to have an owner.
                        set
                        {
                            if (this.Owner == null)
                                base.BackColor = value;
                            else
                                this.Owner.Owner.BackColor = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.CalendarYear CalendarYear
                    {
                        get
                        {
                            return this.Owner == null ? base.CalendarYear : this.Owner.CalendarYear;
                        }
                        set
                        {
                            if (this.Owner == null)
                            {
                                base.CalendarYear = value;
                            }
                            else
                            {
                                this.Owner.CalendarYear = value;
                            }
                        }
                    }
                    public override GrapeCity.Win.Calendar.Style DayStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.DayStyle : this.Owner.DayStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.DayStyle = value;
                            else
                                this.Owner.DayStyle = value;
                        }
                    }
                    /// <summary>
                    /// Read-only here and taken from the view data two levels up, so focus drawing
                    /// is decided above the collection, not per month.
                    /// </summary>
                    public override bool DrawFocus
                    {
                        get
                        {
                            if (this.Owner == null)
                                return base.DrawFocus;
                            else
                                return this.Owner.Owner.DrawFocus;
                        }
                    }
                    /// <summary>
                    /// GetDate reads EmptyRows for a 28-day month that begins on the first day of
                    /// the week, so with an owner the collection makes that layout choice.
                    /// </summary>
                    public override GrapeCity.Win.Calendar.EmptyRows EmptyRows
                    {
                        get
                        {
                            return this.Owner == null ? base.EmptyRows : this.Owner.EmptyRows;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.EmptyRows = value;
                            else
                                this.Owner.EmptyRows = value;
                        }
                    }
                    /// <summary>
                    /// GetDate takes the week's first day from InternalFirstDayOfWeek, not directly
                    /// from this property.
                    /// </summary>
                    public override GrapeCity.Win.Calendar.DayOfWeek FirstDayOfWeek
                    {
                        get
                        {
                            return this.Owner == null ? base.FirstDayOfWeek : this.Owner.FirstDayOfWeek;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.FirstDayOfWeek = value;
                            else
                                this.Owner.FirstDayOfWeek = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Months FirstFiscalMonth
                    {
                        get
                        {
                            return this.Owner == null ? base.FirstFiscalMonth : this.Owner.FirstFiscalMonth;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.FirstFiscalMonth = value;
                            else
                                this.Owner.FirstFiscalMonth = value;
                        }
                    }
                    /// <summary>
                    /// The collection holds a single focus date, so moving focus in one month is
                    /// seen by all its siblings.
                    /// </summary>
                    public override System.DateTime FocusDate
                    {
                        get
                        {
                            return this.Owner == null ? base.FocusDate : this.Owner.FocusDate;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.FocusDate = value;
                            else
                                this.Owner.FocusDate = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.FocusRectangle FocusRectangle
                    {
                        get
                        {
                            return this.Owner == null ? base.FocusRectangle : this.Owner.FocusRectangle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.FocusRectangle = value;
                            else
                                this.Owner.FocusRectangle = value;
                        }
                    }
                    /// <summary>
                    /// The font is stored on the view data rather than on the collection, so every
                    /// month of the collection shares the view data's font.
                    /// </summary>
                    public override System.Drawing.Font Font
                    {
                        get
                        {
                            return this.Owner == null ? base.Font : this.Owner.Owner.Font;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.Font = value;
                            else
                                this.Owner.Owner.Font = value;
                        }
                    }
                    public override string HeaderFormat
                    {
                        get
                        {
                            return this.Owner == null ? base.HeaderFormat : this.Owner.HeaderFormat;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.HeaderFormat = value;
                            else
                                this.Owner.HeaderFormat = value;
                        }
                    }
                    public override int HeaderHeight
                    {
                        get
                        {
                            return this.Owner == null ? base.HeaderHeight : this.Owner.HeaderHeight;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.HeaderHeight = value;
                            else
                                this.Owner.HeaderHeight = value;
                        }
                    }

                    /// <summary>
                    /// ボタンの幅を取得/設定します。
                    /// </summary>
                    public override int ButtonWidth
                    {
                        get
                        {
                            return this.Owner == null ? base.ButtonWidth : this.Owner.ButtonWidth;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ButtonWidth = value;
                            else
                                this.Owner.ButtonWidth = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Style HeaderStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.HeaderStyle : this.Owner.HeaderStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.HeaderStyle = value;
                            else
                                this.Owner.HeaderStyle = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.HolidayStyleCollection HolidayStyles
                    {
                        get
                        {
                            return this.Owner == null ? base.HolidayStyles : this.Owner.HolidayStyles;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.HolidayStyles = value;
                            else
                                this.Owner.HolidayStyles = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Grid Lines
                    {
                        get
                        {
                            return this.Owner == null ? base.Lines : this.Owner.Lines;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.Lines = value;
                            else
                                this.Owner.Lines = value;
                        }
                    }
                    /// <summary>
                    /// GetDate compares each slot against MaxDate and MinDate through these
                    /// properties, so with an owner the collection's range decides which slots fall
                    /// outside it.
                    /// </summary>
                    public override System.DateTime MaxDate
                    {
                        get
                        {
                            return this.Owner == null ? base.MaxDate : this.Owner.MaxDate;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.MaxDate = value;
                            else
                                this.Owner.MaxDate = value;
                        }
                    }
                    public override System.DateTime MinDate
                    {
                        get
                        {
                            return this.Owner == null ? base.MinDate : this.Owner.MinDate;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.MinDate = value;
                            else
                                this.Owner.MinDate = value;
                        }
                    }
                    public override GrapeCity.Win.Common.Margins MonthMargins
                    {
                        get
                        {
                            return this.Owner == null ? base.MonthMargins : this.Owner.MonthMargins;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.MonthMargins = value;
                            else
                                this.Owner.MonthMargins = value;
                        }
                    }

                    public override string OverrideTipText
                    {
                        get
                        {
                            return this.Owner == null ? base.OverrideTipText : this.Owner.OverrideTipText;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.OverrideTipText = value;
                            else
                                this.Owner.OverrideTipText = value;
                        }
                    }
                    public override int ScrollRate
                    {
                        get
                        {
                            return this.Owner == null ? base.ScrollRate : this.Owner.ScrollRate;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ScrollRate = value;
                            else
                                this.Owner.ScrollRate = value;
                        }
                    }
                    /// <summary>
                    /// Selection state lives in the collection, so a date selected through one
                    /// month is the SelectedDate every sibling month reports.
                    /// </summary>
                    public override GrapeCity.Win.Calendar.DateTimeEx SelectedDate
                    {
                        get
                        {
                            return this.Owner == null ? base.SelectedDate : this.Owner.SelectedDate;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.SelectedDate = value;
                            else
                                this.Owner.SelectedDate = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.SelectionMode SelectionMode
                    {
                        get
                        {
                            return this.Owner == null ? base.SelectionMode : this.Owner.SelectionMode;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.SelectionMode = value;
                            else
                                this.Owner.SelectionMode = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.SelectionCollection Selections
                    {
                        get
                        {
                            return this.Owner == null ? base.Selections : this.Owner.Selections;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.Selections = value;
                            else
                                this.Owner.Selections = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.SubStyle SelectionStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.SelectionStyle : this.Owner.SelectionStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.SelectionStyle = value;
                            else
                                this.Owner.SelectionStyle = value;
                        }
                    }
                    /// <summary>
                    /// Unlike the others, this is virtual rather than an override and has no base
                    /// storage: without an owner it reads null, and a set is dropped.
                    /// </summary>
                    public virtual GrapeCity.Win.Calendar.ShortcutCollection Shortcuts
                    {
                        get
                        {
                            return this.Owner == null ? null : this.Owner.Shortcuts;
                        }
                        set
                        {
                            if (this.Owner != null)
                                this.Owner.Shortcuts = value;
                        }
                    }
                    public override bool ShowContextMenu
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowContextMenu : this.Owner.ShowContextMenu;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowContextMenu = value;
                            else
                                this.Owner.ShowContextMenu = value;
                        }
                    }
                    public override bool ShowHeader
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowHeader : this.Owner.ShowHeader;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowHeader = value;
                            else
                                this.Owner.ShowHeader = value;
                        }
                    }
                    /// <summary>
                    /// GetDate reads ShowTrailing through this property, so once an owner is set,
                    /// the collection's setting decides whether adjacent-month days are shown.
                    /// </summary>
                    public override bool ShowTrailing
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowTrailing : this.Owner.ShowTrailing;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowTrailing = value;
                            else
                                this.Owner.ShowTrailing = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.StyleCollection Styles
                    {
                        get
                        {
                            return this.Owner == null ? base.Styles : this.Owner.Styles;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.Styles = value;
                            else
                                this.Owner.Styles = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.SubStyleCollection SubStyles
                    {
                        get
                        {
                            return this.Owner == null ? base.SubStyles : this.Owner.SubStyles;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.SubStyles = value;
                            else
                                this.Owner.SubStyles = value;
                        }
                    }
                    public override int TipInterval
                    {
                        get
                        {
                            return this.Owner == null ? base.TipInterval : this.Owner.TipInterval;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.TipInterval = value;
                            else
                                this.Owner.TipInterval = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Style TitleStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.TitleStyle : this.Owner.TitleStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.TitleStyle = value;
                            else
                                this.Owner.TitleStyle = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.SubStyle TrailingStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.TrailingStyle : this.Owner.TrailingStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.TrailingStyle = value;
                            else
                                this.Owner.TrailingStyle = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.WeekdaysStyle Weekdays
                    {
                        get
                        {
                            return this.Owner == null ? base.Weekdays : this.Owner.Weekdays;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.Weekdays = value;
                            else
                                this.Owner.Weekdays = value;
                        }
                    }
                    public override bool ShowTodayMark
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowTodayMark : this.Owner.ShowTodayMark;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowTodayMark = value;
                            else
                                this.Owner.ShowTodayMark = value;
                        }
                    }
                    public override System.Drawing.Color TodayMarkColor
                    {
                        get
                        {
                            return this.Owner == null ? base.TodayMarkColor : this.Owner.TodayMarkColor;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.TodayMarkColor = value;
                            else
                                this.Owner.TodayMarkColor = value;
                        }
                    }
                    public override bool ShowWeekNumber
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowWeekNumber : this.Owner.ShowWeekNumber;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowWeekNumber = value;
                            else
                                this.Owner.ShowWeekNumber = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Rokuyous ShowRokuyou
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowRokuyou : this.Owner.ShowRokuyou;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowRokuyou = value;
                            else
                                this.Owner.ShowRokuyou = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.RokuyouAlignment RokuyouAlignment
                    {
                        get
                        {
                            return this.Owner == null ? base.RokuyouAlignment : this.Owner.RokuyouAlignment;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.RokuyouAlignment = value;
                            else
                                this.Owner.RokuyouAlignment = value;
                        }
                    }
                    public override int RokuyouFontScale
                    {
                        get
                        {
                            return this.Owner == null ? base.RokuyouFontScale : this.Owner.RokuyouFontScale;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.RokuyouFontScale = value;
                            else
                                this.Owner.RokuyouFontScale = value;
                        }
                    }
                    /// <summary>
                    /// ズームボタンを表示するかを取得/設定します。
                    /// </summary>
                    public override bool ShowZoomButton
                    {
                        get
                        {
                            // Goes past the collection to the view data, so the zoom button
                            // setting belongs to the view data, not to the collection.
                            return this.Owner == null ? base.ShowZoomButton : this.Owner.Owner.ShowZoomButton;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowZoomButton = value;
                            else
                                this.Owner.Owner.ShowZoomButton = value;
                        }
                    }
                    public override int WeekIndexWidth
                    {
                        get
                        {
                            return this.Owner == null ? base.WeekIndexWidth : this.Owner.WeekIndexWidth;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.WeekIndexWidth = value;
                            else
                                this.Owner.WeekIndexWidth = value;
                        }
                    }
                    public override GrapeCity.Win.Calendar.Style WeekIndexStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.WeekIndexStyle : this.Owner.WeekIndexStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.WeekIndexStyle = value;
                            else
                                this.Owner.WeekIndexStyle = value;
                        }
                    }
                    /// <summary>
                    /// The temporary selection set is also held by the collection, so temporary
                    /// selections made through one month are visible to its siblings.
                    /// </summary>
                    protected internal override GrapeCity.Win.Calendar.SelectionCollection TempSelections
                    {
                        get
                        {
                            return this.Owner == null ? base.TempSelections : this.Owner.TempSelections;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.TempSelections = value;
                            else
                                this.Owner.TempSelections = value;
                        }
                    }
                    public override int MaxSelectionCount
                    {
                        get
                        {
                            return this.Owner == null ? base.MaxSelectionCount : this.Owner.MaxSelectionCount;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.MaxSelectionCount = value;
                            else
                                this.Owner.MaxSelectionCount = value;
                        }
                    }
                    /// <summary>
                    /// iFlatStyle
                    /// WinFormsのコントロールが持つプロパティ属性
                    /// </summary>
                    public override System.Windows.Forms.FlatStyle FlatStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.FlatStyle : this.Owner.FlatStyle;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.FlatStyle = value;
                            else
                                this.Owner.FlatStyle = value;
                        }
                    }
                    /// <summary>
                    /// iUseHeaderFormat
                    /// WinFormsのコントロールが持つプロパティ属性
                    /// </summary>
                    public override bool UseHeaderFormat
                    {
                        get
                        {
                            return this.Owner == null ? base.UseHeaderFormat : this.Owner.UseHeaderFormat;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.UseHeaderFormat = value;
                            else
                                this.Owner.UseHeaderFormat = value;
                        } 
                    }
                    public override bool ShowNotes
                    {
                        get
                        {
                            return this.Owner == null ? base.ShowNotes : this.Owner.ShowNotes;
                        }
                        set
                        {
                            if (this.Owner == null)
                                base.ShowNotes = value;
                            else
                                this.Owner.ShowNotes = value;
                        }
                    }
                    /// <summary>
                    /// The note members from here down have no setter, so a month only exposes the
                    /// owner's note objects, or its base ones when it stands alone, and never
                    /// assigns them.
                    /// </summary>
                    public override GrapeCity.Win.Calendar.NoteArea NoteArea
                    {
                        get
                        {
                            return this.Owner == null ? base.NoteArea : this.Owner.NoteArea;
                        }
                    }

                    public override GrapeCity.Win.Calendar.NoteStyle DefaultNoteStyle
                    {
                        get
                        {
                            return this.Owner == null ? base.DefaultNoteStyle : this.Owner.DefaultNoteStyle;
                        }
                    }

                    public override GrapeCity.Win.Calendar.CalendarNoteStyleCollection NoteStyles
                    {
                        get
                        {
                            return this.Owner == null ? base.NoteStyles : this.Owner.NoteStyles;
                        }
                    }

                    public override GrapeCity.Win.Calendar.CalendarNoteCollection Notes
                    {
                        get
                        {
                            return this.Owner == null ? base.Notes : this.Owner.Notes;
                        }
                    }
                    #endregion //Property

                    #region Method
                    /// <summary>
                    /// RectanglesInViewメソッドのオーバーライド
                    /// CalendarViewを継承するViewとの差分を吸収する
                    /// </summary>
                    /// <Remarks>
                    /// iCalendarView:子クラス(WinFormsのViewレイアウト用クラス)が実装する属性
                    /// </Remarks>
                    public override System.Drawing.Rectangle[] RectanglesInView(System.Drawing.Rectangle rectangle, GrapeCity.Win.Views.MonthView.RectangleFlags flag)
                    {
                        // Flag 0 and Lines pass straight to the base. Every other flag also needs
                        // the owner's ShowNavigator to be Outlook and a matching cell index, so
                        // with another navigator, no owner, or a cell that IndexOf does not find
                        // (-1), arrow and zoom requests yield a single Rectangle.Empty.
                        if (flag == 0 ||
                            flag == GrapeCity.Win.Views.MonthView.RectangleFlags.Lines)
                            return base.RectanglesInView(rectangle, flag);
                        else if (flag == GrapeCity.Win.Views.MonthView.RectangleFlags.LeftArrow)
                        {
                            // The left arrow is kept only on the cell at index 0.
                            if (this.Owner != null &&
                                this.Owner.ShowNavigator == GrapeCity.Win.Calendar.CalendarNavigators.Outlook &&
                                this.Owner.IndexOf(this) == 0)
                                return base.RectanglesInView(rectangle, flag);
                            else
                                return new System.Drawing.Rectangle[] { System.Drawing.Rectangle.Empty };
                        }
                        else if (flag == GrapeCity.Win.Views.MonthView.RectangleFlags.Rightarrow)
                        {
                            // The right arrow belongs to the cell at index
                            // CalendarDimensions.Width - 1. In a 3 x 2 layout that is index 2, so
                            // cells 0, 1 and 3 to 5 get an empty rectangle.
                            if (this.Owner != null &&
                                this.Owner.ShowNavigator == GrapeCity.Win.Calendar.CalendarNavigators.Outlook &&
                                this.Owner.IndexOf(this) == this.Owner.CalendarDimensions.Width - 1)
                                return base.RectanglesInView(rectangle, flag);
                            else
                                return new System.Drawing.Rectangle[] { System.Drawing.Rectangle.Empty, };
                        }
                        else if (flag == GrapeCity.Win.Views.MonthView.RectangleFlags.ZoomInButton)
                        {
                            // The zoom-in button follows the right arrow's rule: only index Width
                            // - 1 keeps it.
                            if (this.Owner != null &&
                                this.Owner.ShowNavigator == GrapeCity.Win.Calendar.CalendarNavigators.Outlook &&
                                this.Owner.IndexOf(this) == this.Owner.CalendarDimensions.Width - 1)
                                return base.RectanglesInView(rectangle, flag);
                            else
                                return new System.Drawing.Rectangle[] { System.Drawing.Rectangle.Empty, };
                        }
                        else if (flag == GrapeCity.Win.Views.MonthView.RectangleFlags.ZoomOutButton)
                        {
                            // The zoom-out button follows the left arrow's rule: only index 0
                            // keeps it.
                            if (this.Owner != null &&
                                this.Owner.ShowNavigator == GrapeCity.Win.Calendar.CalendarNavigators.Outlook &&
                                this.Owner.IndexOf(this) == 0)
                                return base.RectanglesInView(rectangle, flag);
                            else
                                return new System.Drawing.Rectangle[] { System.Drawing.Rectangle.Empty, };
                        }
                        else
                        {
                            // For any other flag, the base array is taken whole and then thinned.
                            // It must hold at least six entries, because slots 1, 2, 4 and 5 are
                            // written below.
                            System.Drawing.Rectangle[] rects = base.RectanglesInView(rectangle, flag);
                            if (this.Owner == null ||
                                this.Owner.ShowNavigator != GrapeCity.Win.Calendar.CalendarNavigators.Outlook ||
                                this.Owner.IndexOf(this) != 0)
                            {
                                // Slots 1 and 5 are cleared under the same condition that hides
                                // the left arrow and the zoom-out button, that is, unless this is
                                // cell 0 of an Outlook-navigator collection.
                                rects[1] = System.Drawing.Rectangle.Empty;
                                rects[5] = System.Drawing.Rectangle.Empty;
                            }
                            if (this.Owner == null ||
                                this.Owner.ShowNavigator != GrapeCity.Win.Calendar.CalendarNavigators.Outlook ||
                                this.Owner.IndexOf(this) != this.Owner.CalendarDimensions.Width - 1)
                            {
                                // Slots 2 and 4 are cleared unless this is cell Width - 1,
                                // matching the right arrow and zoom-in rule. In a layout one cell
                                // wide, cell 0 passes both tests and keeps every slot.
                                rects[2] = System.Drawing.Rectangle.Empty;
                                rects[4] = System.Drawing.Rectangle.Empty;
                            }
                            return rects;
                        }
                    }
                    /// <summary>
                    /// GetDateメソッドのオーバーライド
                    /// CalendarViewを継承するViewとの差分を吸収する
                    /// </summary>
                    /// <Remarks>
                    /// iCalendarView:子クラス(WinFormsのViewレイアウト用クラス)が実装する属性
                    /// </Remarks>
                    #region ja
                    /// <summary>
                    /// オーバーライド：日付を取得します。
                    /// </summary>
                    /// <param name="index">インデックス番号</param>
                    /// <param name="dayType">カレンダー上の区分</param>
                    /// <returns>index,dayTypeから取得した日付情報</returns>
                    #endregion
                    #region en
                    /// <summary>
                    /// Gets date.
                    /// </summary>
                    /// <param name="index">Index.</param>
                    /// <param name="dayType">Day type.</param>
                    /// <returns>date.</returns>
                    #endregion
                    //指定されたインデックスに対応する日にちと
                    //そのインデックスが示す日にちが有効かどうかを取得
                    public override GrapeCity.Win.Calendar.DateTimeEx GetDate(int index, out GrapeCity.Win.Views.MonthView.MonthData.MonthDayType dayType)
                    {
                        //dayTypeを初期化
                        dayType = GrapeCity.Win.Views.MonthView.MonthData.MonthDayType.OutSide;

                        //引数のチェック
                        if (index < 0 || index >= 42)
                            return null;

                        // A standalone month counts as view 0, which lets it show leading trailing
                        // days. The following-slot branch below separately treats a null owner as
                        // the last view, so a standalone month can show trailing days on both
                        // sides.
                        int viewIndex = this.Owner == null ? 0 : this.Owner.IndexOf(this);

                        // 月の1日の曜日
                        int weekday = Year > 0 && Year < 10000 ? (int)new System.DateTime(Year, Month, 1).DayOfWeek
                                          : MonthDataCollection.OutsideYearFirstWeekday[Month - 1];

                        // 週の最初の曜日
                        int firstDayOfWeek = (int)InternalFirstDayOfWeek;

                        // 月内にある日数
                        int daysInMonth = Year > 0 && Year < 10000 ? System.DateTime.DaysInMonth(Year, Month)
                                              : MonthDataCollection.OutsideYearMonthsCount[Month - 1];

                        //月の前に表示する日数を求める
                        int baseWeekday;

                        // 特別なケースを得た
                        if (firstDayOfWeek == weekday && daysInMonth == 28)
                            baseWeekday = EmptyRows == 0 ? 7 : 0;
                        else
                            baseWeekday = weekday >= firstDayOfWeek ? weekday - firstDayOfWeek : 7 - firstDayOfWeek + weekday;

                        // 先月
                        int prevYear = Month == 1 ? Year - 1 : Year;
                        // Neighbour month for the leading slots. For January of year 1, prevYear
                        // becomes 0, which DateTime.DaysInMonth rejects, so the table supplies the
                        // day count instead.
                        int prevMonth = Month == 1 ? 12 : Month - 1;
                        // The fallback tests only for 0 and 10000, the two out-of-range values
                        // that a neighbour of a year from 1 to 9999 can reach.
                        int prevDaysInMonth = prevYear != 0 && prevYear != 10000 ? System.DateTime.DaysInMonth(prevYear, prevMonth)
                                                  : MonthDataCollection.OutsideYearMonthsCount[prevMonth - 1];

                        //翌月
                        int nextYear = Month == 12 ? Year + 1 : Year;
                        // For December of year 9999, nextYear becomes 10000, and the table again
                        // replaces DateTime.DaysInMonth.
                        int nextMonth = Month == 12 ? 1 : Month + 1;
                        int nextDaysInMonth = nextYear != 0 && nextYear != 10000 ? System.DateTime.DaysInMonth(nextYear, nextMonth)
                                                  : MonthDataCollection.OutsideYearMonthsCount[nextMonth - 1];

                        // baseWeekday is the number of leading slots taken by the previous month:
                        // the distance forward from the week's first day to the weekday of the
                        // 1st, wrapping past Saturday. For example, a week starting Monday (1)
                        // with the 1st on Sunday (0) gives 7 - 1 + 0 = 6 slots. A 28-day month
                        // whose 1st is the week's first day fills exactly four rows, so it gets 7
                        // leading slots when EmptyRows has its zero value and 0 otherwise. Slots
                        // from baseWeekday + daysInMonth onward belong to the next month.
                        int year = index < baseWeekday ? prevYear :
                                   index >= baseWeekday + daysInMonth ? nextYear : Year;

                        // The range test below compares year, month and day one field at a time,
                        // so the time of day on MinDate and MaxDate is ignored. An out-of-range
                        // slot becomes PreBlank or PostBlank only when trailing days are
                        // suppressed for it: either ShowTrailing is off, or, in a multi-month
                        // collection, this is not the first cell (for leading slots) or not the
                        // last cell (for following slots). The displayed month must also start no
                        // earlier than MinDate (leading) or end no later than MaxDate (following)
                        // while still overlapping the range; everything else is OutSide.
                        int month = index < baseWeekday ? prevMonth :
                                    index >= baseWeekday + daysInMonth ? nextMonth : Month;

                        // Example: baseWeekday 3, a 31-day month and a 30-day previous month give
                        // slot 0 = day 28 and slot 2 = day 30 of the previous month, slot 3 = day
                        // 1 and slot 33 = day 31 of this month, then slot 34 = day 1 and slot 41 =
                        // day 8 of the next month.
                        int day = index < baseWeekday ? prevDaysInMonth - baseWeekday + 1 + index :
                                  index >= baseWeekday + daysInMonth ? index - (baseWeekday + daysInMonth) + 1 : index - baseWeekday + 1;

                        //indexの対象がMinDate~MaxDateの範囲外かどうかを判定
                        if ((year < MinDate.Year) ||
                            ((year == MinDate.Year) && month < MinDate.Month) ||
                            ((year == MinDate.Year) && (month == MinDate.Month) && day < MinDate.Day) ||
                            (year > MaxDate.Year) ||
                            ((year == MaxDate.Year) && month > MaxDate.Month) ||
                            ((year == MaxDate.Year) && (month == MaxDate.Month) && day > MaxDate.Day))
                        {
                            //dayTypeをMinDate~MaxDateの範囲外に対して再設定
                            if (index < baseWeekday && (!this.ShowTrailing || (this.Owner != null && this.Owner.Count != 1 && viewIndex != 0)))
                                dayType = Year > MinDate.Year || (Year == MinDate.Year && Month > MinDate.Month) ||
                                          (Year == MinDate.Year && Month == MinDate.Month && 1 == MinDate.Day)
                                              ? Year < MaxDate.Year || (Year == MaxDate.Year && Month <= MaxDate.Month)
                                                    ? MonthDayType.PreBlank : MonthDayType.OutSide : MonthDayType.OutSide;
                            else if (index >= baseWeekday + daysInMonth && (!this.ShowTrailing || (this.Owner != null && this.Owner.Count != 1 && viewIndex != this.Owner.Count - 1)))
                                dayType = Year < MaxDate.Year || (Year == MaxDate.Year && Month < MaxDate.Month) || (Year == MaxDate.Year && Month == MaxDate.Month && MaxDate.Day == daysInMonth)
                                              ? Year > MinDate.Year || (Year == MinDate.Year && Month >= MinDate.Month)
                                                    ? MonthDayType.PostBlank : MonthDayType.OutSide : MonthDayType.OutSide;
                            //上記以外はOutSide
                            else
                                dayType = MonthDayType.OutSide;

                        }
                        //日にちが有効な時に範囲内外でdayTypeを再設定
                        else
                        {
                            // Inside the range, a leading slot is OutSide when the previous month
                            // is MaxDate's month; otherwise it is PreTrailing only on cell 0 with
                            // ShowTrailing on, and PreBlank in all other cases. Following slots
                            // mirror this with MinDate's month, PostTrailing and the last cell,
                            // and a standalone month also counts as the last cell.
                            if (index < baseWeekday)
                                dayType = year == MaxDate.Year && month == MaxDate.Month
                                              ? MonthDayType.OutSide
                                              : ShowTrailing && viewIndex == 0 ? MonthDayType.PreTrailing : MonthDayType.PreBlank;
                            else if (index >= baseWeekday + daysInMonth)
                                dayType = year == MinDate.Year && month == MinDate.Month
                                              ? MonthDayType.OutSide
                                              : ShowTrailing && (this.Owner == null || viewIndex == this.Owner.Count - 1) ? MonthDayType.PostTrailing : MonthDayType.PostBlank;
                            else
                                dayType = MonthDayType.ValidDay;
                        }

                        //yearが1～9999の範囲なのかチェック/違うなら0～10000のアウトザイドに
                        if (year < 1 || year > 9999)
                        {
                            // Dates that DateTime cannot hold are never returned. An OutSide slot
                            // before year 1 or after 9999 is retyped as YearZero or
                            // YearTenThousand, a blank or trailing type is kept, and the result is
                            // null in every such case.
                            if (year < 1 && dayType == MonthDayType.OutSide)
                                dayType = MonthDayType.YearZero;
                            else if (year > 9999 && dayType == MonthDayType.OutSide)
                                dayType = MonthDayType.YearTenThousand;

                            return null;
                        }

                        // Here year is within 1 to 9999, and day was derived from that month's own
                        // length, so the DateTime constructor receives a valid date.
                        return new DateTimeEx(new System.DateTime(year, month, day));
                    }

                    /// <summary>
                    /// オーバーライド:指定された日付の日のインデックスを、取得します。
                    /// </summary>
                    /// <param name="date">日付</param>
                    /// <returns>日付から、取得したインデックス</returns>
                    public override int GetDayUnitIndex(System.DateTime date)
                    {
                        // The base lookup gives the slot of the date in this month's grid, or -1.
                        // The checks after it can only turn a found index into -1, never the
                        // reverse.
                        int dayIndex =  base.GetDayUnitIndex (date);

                        // if no owner set and if only one view then return day index
                        if (Owner == null || Owner.Count == 1)
                            return dayIndex;

                        // Only a found date from a neighbouring month is filtered; dates in this
                        // cell's own month pass through unchanged.
                        if (dayIndex != -1 && (date.Year != Year || date.Month != Month))
                        {
                            // In a three-month collection, cell 0 keeps a previous-month date,
                            // cell 1 rejects every neighbour date and cell 2 keeps a next-month
                            // date. This matches GetDate, which types trailing days as PreTrailing
                            // or PostTrailing only on those end cells.
                            int viewIndex = Owner.IndexOf(this);

                            //もし、この月がレイアウトコレクションの最初の月かつ
                            //インデックスにあたる日が来月ならば、-1を返却
                            //もし、この月がレイアウトコレクションの真ん中の月ならば、-1を返却
                            //もし、この月がレイアウトコレクションの最後の月かつ
                            //インデックスにあたる日が先月ならば、-1を返却
                            //上記以外はdayIndexを返却する
                            if (viewIndex == 0 && (date.Year > Year || (date.Year == Year && date.Month > Month)) ||
                                viewIndex > 0 && viewIndex < Owner.Count - 1 ||
                                viewIndex == Owner.Count - 1 && (date.Year < Year || (date.Year == Year && date.Month < Month)))
                                return -1;
                        }

                        return dayIndex;
                    }
                    #endregion //Method
                }
                #endregion
            }
            /// <summary>
            /// MonthViewのYearDataCollectionクラスの複製です。
            /// メソッドの再呼び出しをする際に共通化できないメソッドを
            /// 移しています。これが非常に多くなり、コードが読みづらく
            /// なっています。必要であれば、抽象クラスに移行するほうが好ましい。
            /// </summary>
            [Serializable]
            internal partial class YearDataCollection : System.Collections.CollectionBase, IDateSelectable
            {
                #region Event
                /// <summary>
                /// Both events start with no subscribers, so any code that raises them must test
                /// for null first.
                /// </summary>
                public event System.EventHandler SelectedDateChanged = null;

                /// <summary>
                /// Raised separately from SelectedDateChanged, so a focus move without a selection
                /// change can be observed on its own.
                /// </summary>
                public event System.EventHandler FocusedDateChanged = null;
                #endregion //Event
        
                /// <summary>
                /// The collection cannot exist without its CalendarData: a null owner throws at
                /// once. One YearData is added so that index 0, which the AllowSelection setter
                /// relies on, exists from the start and the count matches the default 1 x 1
                /// CalendarDimensions.
                /// </summary>
                public YearDataCollection(CalendarView.CalendarData owner)
                {
                    if (owner == null)
                    {
                        throw new ArgumentNullException();
                    }
                    this._owner = owner;

                    this.Add(new YearData());
                }

                /// <summary>
                /// Unsubscribes the five selector handlers. Removing a newly created delegate works
                /// because delegates compare equal when they share a target and method. The
                /// selector reference is left in place, and nothing happens if no selector was ever
                /// set.
                /// </summary>
                public virtual void Dispose()
                {
                    //events
                    if (_selector != null)
                    {
                        _selector.SelectedDateChanged -= new SelectedDateChangedEventHandler(this.OnSelectorSelectedDateChanged);
                        _selector.FocusedDateChanged -= new FocusedDateChangedEventHandler(this.OnSelectorFocusedDateChanged);
                        _selector.MouseSelectingItems.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(this.OnSelectingItemCollectionChanged);
                        _selector.Selections.CollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(this.OnSelectedItemCollectionChanged);
                        _selector.SelectionCanceled -= new System.EventHandler(this.OnSelectorSelectionCanceled);
                    }
                }

                #region field
                /// <summary>
                /// Every day may be selected by default; changing this through the property
                /// re-filters the first YearData's selection.
                /// </summary>
                private GrapeCity.Win.Calendar.AllowSelection _allowSelection = GrapeCity.Win.Calendar.AllowSelection.Anyday;
                /// <summary>
                /// Starts at 1 x 1 to match the single YearData the constructor adds; the property
                /// setter keeps Count equal to Width * Height.
                /// </summary>
                private System.Drawing.Size _calendarDimensions = new System.Drawing.Size(1, 1);
                private GrapeCity.Win.Calendar.CalendarYear _calendarYear = GrapeCity.Win.Calendar.CalendarYear.Normal;
                private GrapeCity.Win.Calendar.Grid _defaultLines = new GrapeCity.Win.Calendar.Grid(new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     new GrapeCity.Win.Calendar.Line(GrapeCity.Win.Calendar.LineStyle.None, SystemColors.ControlDark),
                                                                                                     GrapeCity.Win.Calendar.VerticalFlags.Both);
                private GrapeCity.Win.Calendar.Months _firstFiscalMonth = GrapeCity.Win.Calendar.Months.Default;
                private System.Windows.Forms.FlatStyle _flatStyle = System.Windows.Forms.FlatStyle.Standard;
                private GrapeCity.Win.Calendar.FocusRectangle _focusRectangle = GrapeCity.Win.Calendar.FocusRectangle.Normal;
                private int _headerHeight = 0;
                private int _buttonWidth = GrapeCity.Win.Views.MonthView.MonthData.DEFAULTBUTTONWIDTH;
                private GrapeCity.Win.Common.Margins _innerMargins = new GrapeCity.Win.Common.Margins(8, 0, 8, 0);
                /// <summary>
                /// The range starts as the full DateTime span, so no date is excluded until MinDate
                /// or MaxDate is narrowed.
                /// </summary>
                private System.DateTime _maxDate = System.DateTime.MaxValue;
                private System.DateTime _minDate = System.DateTime.MinValue;
                /// <summary>
                /// Must be non-null: the constructor rejects null, and several members below
                /// dereference it without checking.
                /// </summary>
                private CalendarView.CalendarData _owner = null;
                private int _scrollRate = 1;
                /// <summary>
                /// Null until assigned; Dispose detaches handlers only when it is set.
                /// </summary>
                private DateSelector _selector = null;
                private bool _showContextMenu = true;
                private bool _showHeader = true;

                private GrapeCity.Win.Calendar.CalendarContextMenuContent _contextMenuContent = GrapeCity.Win.Calendar.CalendarContextMenuContent.Both;
                private bool _showNavigationPopupList = true;
                private GrapeCity.Win.Calendar.CalendarNavigators _showNavigator = GrapeCity.Win.Calendar.CalendarNavigators.Outlook;

                private int _tipInterval = 500;
                private GrapeCity.Win.Calendar.YearMonthFormat _yearMonthFormat = null;
                #endregion //Field

                #region Property
                /// <summary>
                /// The setter accepts any value, including null, yet ActiveHolidayStyles and the
                /// CalendarDimensions setter dereference it, so the owner must stay set while the
                /// collection is in use.
                /// </summary>
                public CalendarData Owner
                {
                    get { return this._owner; }
                    set { this._owner = value; }
                }
                /// <summary>
                /// Returns null instead of throwing when the stored item is not a YearData; an
                /// index outside 0 to Count - 1 throws from the inner list.
                /// </summary>
                public YearData this[int index]
                {
                    get { return InnerList[index] as YearData; }
                }
                /// <summary>
                /// Not stored here: the active holiday styles are read from and written to the
                /// CalendarData owner.
                /// </summary>
                public string[] ActiveHolidayStyles
                {
                    get { return this.Owner.ActiveHolidayStyles; }
                    set { this.Owner.ActiveHolidayStyles = value; }
                }
                public GrapeCity.Win.Calendar.AllowSelection AllowSelection
                {
                    get { return this._allowSelection; }
                    set {
                        // Enum.IsDefined rejects numeric values that have no named member, so a
                        // cast arbitrary integer throws ArgumentException before anything changes.
                        if (!System.Enum.IsDefined(typeof(GrapeCity.Win.Calendar.AllowSelection), value)) throw new ArgumentException();
                        // Re-filtering runs only on a real change and only on this[0], the first
                        // YearData, so the collection needs at least one item; the constructor's
                        // initial item and the CalendarDimensions lower bound of 1 support that.
                        if (this._allowSelection != value)
                        {
                            this._allowSelection = value;
                            this[0].FiltrateSelectDate();
                        }
                    }
                }
                public System.Drawing.Size CalendarDimensions
                {
                    get
                    {
                        return this._calendarDimensions;
                    }
                    set
                    {
                        // The area must be from 1 to 12: 3 x 4 = 12 is accepted, while 5 x 3 = 15
                        // and 0 x 4 = 0 throw before any state changes.
                        if (value.Width * value.Height < 1 || value.Width * value.Height > 12) throw new ArgumentException();

                        // Assigning the current size does nothing, so no views are rebuilt and no
                        // layout refresh happens.
                        if (value != this._calendarDimensions)
                        {
                            this._calendarDimensions = value;

                            // num is the gap between the new area and the current count. For
                            // example, going from one item to 3 x 2 gives num = 5, so five
                            // YearData are appended; going back to 2 x 2 gives 4 - 6 = -2, so the
                            // last two are removed.
                            int num = this._calendarDimensions.Width * this._calendarDimensions.Height - this.Count;
                            if (num > 0)
                            {
                                for (int count = 0; count < num; count++) this.Add(new YearData());
                            }
                            if (num < 0)
                            {
                                // Removes from the end each time, so the remaining items keep
                                // their positions and indexes.
                                for (int count = 0; count < -num; count++) this.Remove(this[this.Count - 1]);
                            }

                            // update views
                            if (UpdateYearViews() && this.Owner.IsAttached)
                            {
                                int startYear;
                                int endYear;
                                int startMonth;
                                int endMonth;

                                // Reached only when UpdateYearViews returned true and the owner is
                                // attached. UpdateYearViews itself runs either way, because it is
                                // evaluated before IsAttached. GetDateRange supplies the start and
                                // end year and month used below.
                                GetDateRange(out startYear, out startMonth, out endYear, out endMonth);

                                // Years 0 and 10000 are mapped to the first day of year 1 and the
                                // last day of 9999, since DateTime cannot hold them. Otherwise the
                                // range runs from the 1st of the start month to the end month's
                                // last day, so an end month of 2 in a leap year ends on day 29.
                                System.DateTime minDate = (startYear == 0 ? new System.DateTime(1, 1, 1) : new System.DateTime(startYear, startMonth, 1));
                                System.DateTime maxDate = (endYear == 10000 ? new System.DateTime(9999, 12, 31) : new System.DateTime(endYear, endMonth, System.DateTime.DaysInMonth(endYear, endMonth)));

                                ((GrapeCity.Win.Views.CalendarView)this.Owner.View).OnScrolled(new ScrolledEventArgs(minDate, maxDate));
                            }
                            // The layout is refreshed after every real size change, including when
                            // UpdateYearViews returns false or the owner is not attached.
                            this.Owner.RefreshLayout();
                        }
                    }
                }
                #endregion //Property
            }
        }
    }
}
