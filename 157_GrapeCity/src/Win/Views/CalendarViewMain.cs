/*
 * Nested helper types for the calendar view. YearData is a year-view data object: when it has an
 * Owner, its style, range, selection, menu and scrolling settings are read from and written to
 * that Owner; with no Owner it uses the base implementation. It also builds its own grid of
 * internal lines and treats a year that is out of range as entirely outside. TodayFomattedStr
 * turns a format pattern into the text for the today button: ParseString splits the pattern into
 * runs and literal text, CreateItem cuts each run into tokens, and GetText renders the tokens in
 * order. The remaining classes hold region rectangles and animation bitmaps;
 * ViewAnimationSnapshot.Dispose releases the bitmaps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.Win.Calendar;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Hold method for calendar view
    /// </summary>
    internal partial class CalendarView : BaseView
    {
        internal partial class CalendarData : BaseViewData
        {
            /// <summary>
            /// big yearView
            /// </summary>
            internal partial class YearDataCollection : CollectionBase, IDateSelectable
            {
                /// <summary>
                /// Yeardata
                /// </summary>
                public partial class YearData : YearView.YearData
                {
                    #region YearView.YearData APIS

                    /// <summary>
                    /// Gets/Sets owner's ActiveHolidayStyles
                    /// </summary>
                    public override string[] ActiveHolidayStyles
                    {
                        // Every forwarding getter in this region has the same shape. With no Owner
                        // the base value is returned; otherwise the Owner's value is, so every
                        // year data with the same Owner sees one shared setting.
                        get
                        {
                            if (Owner == null) return base.ActiveHolidayStyles; 
                            return Owner.ActiveHolidayStyles;
                        }
                        // The setter follows the getter's branch. With an Owner set, only the
                        // Owner is written and base is not called, so the base value stays as it
                        // was.
                        set
                        {
                            if (Owner == null)
                                base.ActiveHolidayStyles = value;
                            else
                                Owner.ActiveHolidayStyles = value;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's AllowSelection
                    /// </summary>
                    public override AllowSelection AllowSelection
                    {
                        get
                        {
                            if (Owner == null) return base.AllowSelection;
                            return Owner.AllowSelection;
                        }
                        set
                        {
                            if (Owner == null)
                                base.AllowSelection = value;
                            else
                                Owner.AllowSelection = value;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's CalendarYear
                    /// </summary>
                    public override CalendarYear CalendarYear
                    {
                        get
                        {
                            if (Owner == null) return base.CalendarYear; 
                            return Owner.CalendarYear;
                        }
                        set
                        {
                            if (Owner == null)
                                base.CalendarYear = value;
                            else
                                Owner.CalendarYear = value;
                        }
                    }

                    /// <summary>
                    /// Gets owner's DrawFocus
                    /// </summary>
                    public override bool DrawFocus
                    {
                        // Read-only, and it goes one level further than the other properties, to
                        // the Owner's own Owner. When Owner is non-null, Owner.Owner must be
                        // non-null as well or this access throws.
                        get
                        {
                            if (Owner == null)
                                return base.DrawFocus;
                            return Owner.Owner.DrawFocus;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's FirstFiscalMonth
                    /// </summary>
                    public override Months FirstFiscalMonth
                    {
                        get
                        {
                            if (Owner == null) return base.FirstFiscalMonth;
                            return Owner.FirstFiscalMonth;
                        }
                        set
                        {
                            if (Owner == null)
                                base.FirstFiscalMonth = value;
                            else
                                Owner.FirstFiscalMonth = value;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's FlatStyle
                    /// </summary>
                    public override System.Windows.Forms.FlatStyle FlatStyle
                    {
                        get
                        {
                            if (Owner == null) return base.FlatStyle;
                            return Owner.FlatStyle; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.FlatStyle = value;
                            else
                                Owner.FlatStyle = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's HeaderHeight
                    /// </summary>
                    public override int HeaderHeight
                    {
                        get
                        {
                            if (Owner == null) return base.HeaderHeight;
                            return Owner.HeaderHeight; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.HeaderHeight = value; 
                            else
                                Owner.HeaderHeight = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ButtonWidth
                    /// </summary>
                    public override int ButtonWidth
                    {
                        get
                        {
                            if (Owner == null) return base.ButtonWidth;
                            return Owner.ButtonWidth;
                        }
                        set
                        {
                            if (Owner == null)
                                base.ButtonWidth = value; 
                            else
                                Owner.ButtonWidth = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's HeaderStyle
                    /// </summary>
                    public override Style HeaderStyle
                    {
                        get
                        {
                            if (Owner == null) return base.HeaderStyle; 
                            return Owner.HeaderStyle; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.HeaderStyle = value; 
                            else
                                Owner.HeaderStyle = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's HolidayStyles
                    /// </summary>
                    public override HolidayStyleCollection HolidayStyles
                    {
                        // With an Owner, the collection object returned is the Owner's, so adding
                        // or removing holiday styles through it changes the Owner's styles
                        // directly.
                        get
                        {
                            if (Owner == null) return base.HolidayStyles; 
                            return Owner.HolidayStyles; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.HolidayStyles = value; 
                            else
                                Owner.HolidayStyles = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's FocusRectangle
                    /// </summary>
                    public override FocusRectangle FocusRectangle
                    {
                        get
                        {
                            if (Owner == null) return base.FocusRectangle; 
                            return Owner.FocusRectangle; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.FocusRectangle = value; 
                            else
                                Owner.FocusRectangle = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ItemStyle
                    /// </summary>
                    public override Style ItemStyle
                    {
                        get
                        {
                            if (Owner == null) return base.ItemStyle; 
                            return Owner.ItemStyle; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.ItemStyle = value; 
                            else
                                Owner.ItemStyle = value; 
                        }
                    }

                    /// <summary>
                    /// InternalLines
                    /// </summary>
                    protected internal override Grid InternalLines
                    {
                        // Built lazily on first access as a grid whose seven lines all start with
                        // LineStyle.None in SystemColors.ControlDark, with VerticalFlags.Both.
                        // That first call returns the new grid without copying from Lines. Every
                        // later call copies the current line settings from Lines onto the cached
                        // grid before returning it.
                        get
                        {
                            if (_internalLines == null)
                            {
                                _internalLines = new Grid(
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    new Line(LineStyle.None, SystemColors.ControlDark), 
                                    VerticalFlags.Both
                                    );
                                // 3 content columns by 4 content rows gives 12 cells. These sizes
                                // are set only at creation; the later sync leaves them alone.
                                _internalLines.ContentColumns = 3;
                                _internalLines.ContentRows = 4;
                                _internalLines.HeaderHeight = -1;
                            }
                            else
                            {
                                // Lines resolves to the Owner's grid when there is one, so the six
                                // copied edges and dividers follow the outer view's settings on
                                // each read.
                                _internalLines.Left = Lines.Left;
                                _internalLines.Right = Lines.Right;
                                _internalLines.Top = Lines.Top;
                                _internalLines.Bottom = Lines.Bottom;
                                _internalLines.Vertical = Lines.Vertical;
                                _internalLines.Horizontal = Lines.Horizontal;
                            }
                            return _internalLines;
                        }
                    }
                    /// <summary>
                    /// Gets/Sets owner's Lines
                    /// </summary>
                    public override Grid Lines
                    {
                        get
                        {
                            if (Owner == null) return base.Lines; 
                            // The Owner's Grid object itself is returned. InternalLines reads its
                            // line settings from this same object on each access after the first.
                            return Owner.Lines; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.Lines = value; 
                            else
                                Owner.Lines = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's MaxDate
                    /// </summary>
                    public override DateTime MaxDate
                    {
                        get
                        {
                            if (Owner == null) return base.MaxDate; 
                            return Owner.MaxDate; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.MaxDate = value; 
                            else
                                Owner.MaxDate = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's MaxSelectionCount value
                    /// </summary>
                    public override int MaxSelectionCount
                    {
                        // Same forwarding rule as the other properties, written on one line.
                        get { if(Owner == null) return base.MaxSelectionCount; return Owner.MaxSelectionCount; }
                        set
                        {
                            if (Owner == null)
                                base.MaxSelectionCount = value; 
                            else
                                Owner.MaxSelectionCount = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's MinDate
                    /// </summary>
                    public override DateTime MinDate
                    {
                        get
                        {
                            if (Owner == null) return base.MinDate; 
                            return Owner.MinDate; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.MinDate = value; 
                            else
                                Owner.MinDate = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ScrollRate
                    /// </summary>
                    public override int ScrollRate
                    {
                        get
                        {
                            if(Owner == null) return base.ScrollRate;
                            return Owner.ScrollRate;
                        }
                        set
                        {
                            if (Owner == null)
                                base.ScrollRate = value; 
                            else
                                Owner.ScrollRate = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's SelectionStyle
                    /// </summary>
                    public override SubStyle SelectionStyle
                    {
                        get
                        {
                            if (Owner == null) return base.SelectionStyle;
                            return Owner.SelectionStyle; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.SelectionStyle = value; 
                            else
                                Owner.SelectionStyle = value; 
                        }
                    }

                    /// <summary>
                    /// Gets owner's Selector
                    /// </summary>
                    public override DateSelector Selector
                    {
                        // Read-only: with an Owner, selection goes through the Owner's
                        // DateSelector, so year data with the same Owner share a single selection.
                        get
                        {
                            if (Owner == null) return base.Selector;
                            return Owner.Selector;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ShowContextMenu
                    /// </summary>
                    public override bool ShowContextMenu
                    {
                        get
                        {
                            if (Owner == null) return base.ShowContextMenu;
                            return Owner.ShowContextMenu;
                        }
                        set
                        {
                            if (Owner == null)
                                base.ShowContextMenu = value; 
                            else
                                Owner.ShowContextMenu = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ContextMenuContent
                    /// </summary>
                    public override CalendarContextMenuContent ContextMenuContent
                    {
                        get
                        {
                            if (Owner == null) return base.ContextMenuContent;
                            return Owner.ContextMenuContent; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.ContextMenuContent = value;
                            else
                                Owner.ContextMenuContent = value;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ShowHeader
                    /// </summary>
                    public override bool ShowHeader
                    {
                        get
                        {
                            if (Owner == null) return base.ShowHeader;
                            return Owner.ShowHeader; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.ShowHeader = value; 
                            else
                                Owner.ShowHeader = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's Styles
                    /// </summary>
                    public override StyleCollection Styles
                    {
                        get
                        {
                            if (Owner == null) return base.Styles;
                            return Owner.Styles;
                        }
                        set
                        {
                            if (Owner == null)
                                base.Styles = value; 
                            else
                                Owner.Styles = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's SubStyles
                    /// </summary>
                    public override SubStyleCollection SubStyles
                    {
                        get
                        {
                            if (Owner == null) return base.SubStyles;
                            return Owner.SubStyles; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.SubStyles = value; 
                            else
                                Owner.SubStyles = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's TipInterval
                    /// </summary>
                    public override int TipInterval
                    {
                        get
                        {
                            if (Owner == null) return base.TipInterval;
                            return Owner.TipInterval; 
                        }
                        set
                        {
                            if (Owner == null)
                                base.TipInterval = value;
                            else
                                Owner.TipInterval = value;
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's TrailingStyle
                    /// </summary>
                    public override SubStyle TrailingStyle
                    {
                        get
                        {
                            if (Owner == null) return base.TrailingStyle;
                            return Owner.TrailingStyle;
                        }
                        set
                        {
                            if (Owner == null)
                                base.TrailingStyle = value; 
                            else
                                Owner.TrailingStyle = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's YearMonthFormat
                    /// </summary>
                    public override YearMonthFormat YearMonthFormat
                    {
                        get
                        {
                            if (Owner == null) return base.YearMonthFormat;
                            return Owner.YearMonthFormat;
                        }
                        set
                        {
                            if (Owner == null)
                                base.YearMonthFormat = value; 
                            else
                                Owner.YearMonthFormat = value; 
                        }
                    }

                    /// <summary>
                    /// Gets/Sets owner's ShowZoomButton
                    /// </summary>
                    public override bool ShowZoomButton
                    {
                        // Like DrawFocus, this reads and writes the Owner's Owner, not the Owner.
                        // Setting it with an Owner therefore changes the setting one level up for
                        // everything under that object.
                        get 
                        {
                            if (Owner == null) return base.ShowZoomButton;

                            return Owner.Owner.ShowZoomButton;
                        }
                        set
                        {
                            if (Owner == null)
                                base.ShowZoomButton = value;
                            else
                                Owner.Owner.ShowZoomButton = value;
                        }
                    }

                    /// <summary>
                    /// GetItemType
                    /// </summary>
                    public override DateItemType GetItemType(int index)
                    {
                        // When YearOutOfRange is true, every index reports OutSide whatever its
                        // value. Otherwise the base decides per index.
                        if (this.YearOutOfRange)
                        {
                            return DateItemType.OutSide;
                        }

                        return base.GetItemType(index);
                    }

                    /// <summary>
                    /// CanDisplayHeaderString
                    /// </summary>
                    internal override bool CanDisplayHeaderString()
                    {
                        // An out-of-range year shows no header text. Only in-range years reach the
                        // base check.
                        if (this.YearOutOfRange)
                        {
                            return false;
                        }

                        return base.CanDisplayHeaderString();
                    }

                    /// <summary>
                    /// Scroll distance between two dates is computed by the Owner when one exists,
                    /// so all years under one Owner scroll by the same rule.
                    /// </summary>
                    protected override int GetScrollDistance(DateTime start, DateTime end)
                    {
                        if (Owner == null)
                            return base.GetScrollDistance(start, end);
                        return Owner.GetScrollDistance(start, end);
                    }
                    #endregion
                }
            }

            /// <summary>
            /// formatted text for today visual button
            /// </summary>
            [Serializable]
            internal class TodayFomattedStr
            {
                /// <summary>
                /// Appended instead of the number when an uppercase E token meets the first year of
                /// an era. The lowercase e token always prints the number.
                /// </summary>
                private const char START_ERA_YEAR = '元';

                /// <summary>
                /// Cuts a run of count identical keyword characters into tokens of capped width: 4
                /// for y, M and d, 3 for g, 2 for E and e. For example, count 6 of 'y' gives
                /// Year(4) then Year(2), and count 5 of 'g' gives Era(3) then Era(2). Any other
                /// character yields an empty array.
                /// </summary>
                private static object[] CreateItem(char keyword, int count)
                {
                    ArrayList ret = new ArrayList();
                    int w;
                    int u;
                    switch (keyword)
                    {
                        // Y,y
                        case 'y':
                            // count / 4 full-width tokens come first, then one token for the
                            // remainder if any. For count 9 that is Year(4), Year(4), Year(1).
                            for (u = 0; u < (count / 4); u++) ret.Add(new TodayItem(TodayItemType.Year, 4));
                            w = (count % 4);
                            if (w > 0) ret.Add(new TodayItem(TodayItemType.Year, w));
                            break;
                        // M
                        case 'M':
                            for (u = 0; u < (count / 4); u++) ret.Add(new TodayItem(TodayItemType.Month, 4));
                            w = (count % 4);
                            if (w > 0) ret.Add(new TodayItem(TodayItemType.Month, w));
                            break;
                        // d
                        case 'd':
                            for (u = 0; u < (count / 4); u++) ret.Add(new TodayItem(TodayItemType.Day, 4));
                            w = (count % 4);
                            if (w > 0) ret.Add(new TodayItem(TodayItemType.Day, w));
                            break;
                        // g
                        case 'g':
                            // Era tokens top out at 3, matching the three name forms GetText can
                            // print: symbol, short name and full name.
                            for (u = 0; u < (count / 3); u++) ret.Add(new TodayItem(TodayItemType.Era, 3));
                            w = (count % 3);
                            if (w > 0) ret.Add(new TodayItem(TodayItemType.Era, w));
                            break;
                        // E,e
                        case 'E':
                        case 'e':
                            // The keyword character is kept as the token text so GetText can tell
                            // uppercase E from lowercase e. That choice decides whether the first
                            // era year prints as a number.
                            for (u = 0; u < (count / 2); u++) ret.Add(new TodayItem(TodayItemType.EraYear, keyword.ToString(), 2));
                            w = (count % 2);
                            if (w > 0) ret.Add(new TodayItem(TodayItemType.EraYear, keyword.ToString(), w));
                            break;
                    }

                    // Returned as object[] so ParseString can AddRange the tokens straight into
                    // its ArrayList.
                    return ret.ToArray();
                }

                /// <summary>
                /// Literal tokens carry text to print as-is. Every other kind carries only a width
                /// and is filled from the date when rendered.
                /// </summary>
                [Serializable]
                private enum TodayItemType
                {
                    Literal,
                    Era,
                    EraYear,
                    Year,
                    Month,
                    Day,
                }

                [Serializable]
                private class TodayItem
                {
                    private TodayItemType _type;
                    private string _text;
                    private int _length;

                    public TodayItem(TodayItemType type, string text, int length)
                    {
                        _type = type;
                        _text = text;
                        _length = length;
                    }

                    /// <summary>
                    /// Width is taken from the text's length, so text must be non-null here or
                    /// text.Length throws.
                    /// </summary>
                    public TodayItem(TodayItemType type, string text)
                        : this(type, text, text.Length)
                    {
                    }

                    /// <summary>
                    /// Date-part tokens get empty text and an explicit width.
                    /// </summary>
                    public TodayItem(TodayItemType type, int length)
                        : this(type, "", length)
                    {
                    }

                    public TodayItemType Type
                    {
                        get { return _type; }
                    }

                    public string Text
                    {
                        get { return _text; }
                    }

                    public int Length
                    {
                        get { return _length; }
                    }
                }


                /// <summary>
                /// Characters that end pending literal text in ParseString. Includes the backslash,
                /// so an escape starts a fresh literal token instead of joining the previous one.
                /// Both cases of E are listed, but y, M, d and g only in the case shown.
                /// </summary>
                private static char[] _keywords = new char[] { 'y', 'M', 'g', 'e', 'E', 'd', '\\' };

                /// <summary>
                /// Single left-to-right pass with three pieces of state: the current run (keyword
                /// and buflen), pending literal text (literalstr), and whether the previous
                /// character was a backslash. At most one of run and literal text is pending at a
                /// time, because starting a run flushes the literal and ending a run happens before
                /// new literal text is added. For example, "yyyy/MM/dd" yields Year(4), "/",
                /// Month(2), "/", Day(2).
                /// </summary>
                private static ArrayList ParseString(string format)
                {
                    ArrayList ret = new ArrayList();
                    // Null or empty format gives an empty list, which GetText turns into an empty
                    // string.
                    if (format == null || format == String.Empty) return ret;

                    char keyword = '\0';
                    char buf;
                    int buflen;
                    bool literal = false;
                    string literalstr = "";

                    buflen = 0;
                    for (int u = 0; u < format.Length; u++)
                    {
                        buf = format[u];

                        // The character after a backslash is always added to the literal text,
                        // even a keyword, and the escape flag is cleared. A trailing lone
                        // backslash sets the flag with nothing left to read, so it produces no
                        // output.
                        if (literal)
                        {
                            literal = false;
                            literalstr += buf.ToString();
                        }
                        else
                        {
                            // A pending run ends as soon as any different character arrives,
                            // whether keyword, escape or plain text. So "yyMM" becomes Year(2)
                            // then Month(2), not one mixed run.
                            if (buflen > 0 && keyword != buf)
                            {
                                ret.AddRange(CreateItem(keyword, buflen));
                                buflen = 0;
                            }
                            else if (buflen == 0 && literalstr.Length > 0 && buf.ToString().IndexOfAny(_keywords) != -1)
                            {
                                // Only with no run pending: literal text is flushed once a keyword
                                // or backslash arrives, keeping text before and after a date part
                                // as separate tokens.
                                ret.Add(new TodayItem(TodayItemType.Literal, literalstr));
                                literalstr = "";
                            }

                            switch (buf)
                            {
                                case 'E':
                                case 'M':
                                case 'd':
                                case 'e':
                                case 'g':
                                case 'y':
                                    // The keyword is recorded only when a run starts. Later equal
                                    // characters only lengthen the run, since a different one
                                    // would have flushed it above.
                                    if (buflen == 0) keyword = buf;
                                    buflen++;
                                    break;
                                // The backslash itself is never output; it only marks the next
                                // character as literal.
                                case '\\':
                                    literal = true;
                                    break;
                                default:
                                    literalstr += buf.ToString(); 
                                    break;
                            }
                        }
                    }

                    // Flushes whichever of the two is pending at the end. The invariant above
                    // means only one branch can have anything to add.
                    if (buflen > 0)
                    {
                        ret.AddRange(CreateItem(keyword, buflen));
                    }
                    else if (literalstr.Length > 0) ret.Add(new TodayItem(TodayItemType.Literal, literalstr));

                    return ret;
                }

                /// <summary>
                /// Numeric day, month and year parts and month names use the passed year, month and
                /// day. Weekday names come from DateTime.Today, and era tokens use
                /// firstFiscalYearDate when given, otherwise today. Tokens are rendered in parse
                /// order into one string.
                /// </summary>
                public static string GetText(int year, int month, int day, string todayFormat, DateTime? firstFiscalYearDate = null)
                {
                    ArrayList t = ParseString(todayFormat);
                    // An empty pattern, or one that yields no tokens (a lone backslash, for
                    // example), returns an empty string.
                    if (t == null || t.Count == 0) return String.Empty;

                    StringBuilder ret = new StringBuilder();

                    DateTime d = DateTime.Today;

                    if (t.Count > 0)
                    {
                        int era, y;
                        TodayItem item;
                        for (int u = 0; u < t.Count; u++)
                        {
                            item = (TodayItem)t[u];
                            switch (item.Type)
                            {
                                case TodayItemType.Era:
                                    // GetEraDate reports whether the date falls in a known era and
                                    // gives its index and year-in-era. Width 1 prints the era
                                    // symbol, 2 the short name, and 3 the full name; when no era
                                    // is found, nothing is appended.
                                    if (CalendarFormatInfo.GetEraDate(!firstFiscalYearDate.HasValue ? d : firstFiscalYearDate.Value, out era, out y, true))
                                    {
                                        if (item.Length == 1)
                                        {
                                            ret.Append(CalendarFormatInfo.EraSymbols[era]);
                                        }
                                        else if (item.Length == 2)
                                        {
                                            ret.Append(CalendarFormatInfo.ShortEraNames[era]);
                                        }
                                        else
                                        {
                                            ret.Append(CalendarFormatInfo.EraNames[era]);
                                        }
                                    }

                                    break;
                                case TodayItemType.EraYear:
                                    if (CalendarFormatInfo.GetEraDate(!firstFiscalYearDate.HasValue ? d : firstFiscalYearDate.Value, out era, out y, true))
                                    {
                                        // Inside an era, year-in-era 1 with uppercase E prints
                                        // START_ERA_YEAR. Otherwise the number is zero-padded to
                                        // the token width, so year-in-era 5 prints "5" for "e" and
                                        // "05" for "ee".
                                        if (y == 1 && item.Text == "E")
                                            ret.Append(START_ERA_YEAR);
                                        else
                                            ret.AppendFormat("{0:d" + item.Length.ToString() + "}", y);
                                    }
                                    else
                                    {
                                        // Outside any era the passed year is used instead:
                                        // unpadded for width 1, four-digit padded for width 2, so
                                        // 987 prints "0987".
                                        if (item.Length == 1)
                                            ret.Append(year.ToString());
                                        else
                                            ret.AppendFormat("{0:d4}", year);
                                    }

                                    break;
                                case TodayItemType.Day:
                                    // Widths 1 and 2 pad the passed day, e.g. day 7 gives "7" for
                                    // "d" and "07" for "dd". Width 3 prints today's abbreviated
                                    // weekday name and width 4 the full name; CreateItem never
                                    // makes a wider token.
                                    if (item.Length <= 2)
                                        ret.AppendFormat("{0:d" + item.Length.ToString() + "}", day);
                                    else
                                    {
                                        if (item.Length == 3)
                                            ret.Append(CalendarFormatInfo.AbbreviatedDayNames[(int)d.DayOfWeek]);
                                        else
                                            ret.Append(CalendarFormatInfo.DayNames[(int)d.DayOfWeek]);
                                    }

                                    break;
                                case TodayItemType.Month:
                                    // Month names are indexed month - 1, so month must be 1 to 12
                                    // for widths 3 and 4. Widths 1 and 2 pad the number the same
                                    // way as days.
                                    if (item.Length <= 2)
                                        ret.AppendFormat("{0:d" + item.Length.ToString() + "}", month);
                                    else
                                    {
                                        if (item.Length == 3)
                                            ret.Append(CalendarFormatInfo.AbbreviatedMonthNames[month - 1]);
                                        else
                                            ret.Append(CalendarFormatInfo.MonthNames[month - 1]);
                                    }

                                    break;
                                case TodayItemType.Year:
                                    // Widths 1 and 2 print the last two digits: year 1905 gives
                                    // "5" for "y" and "05" for "yy". Width 3 prints the full year
                                    // unpadded ("1905") and width 4 pads to four digits, so year
                                    // 987 gives "987" for "yyy" and "0987" for "yyyy".
                                    if (item.Length <= 2)
                                        ret.AppendFormat("{0:d" + item.Length.ToString() + "}", year % 100);
                                    else
                                    {
                                        if (item.Length == 3)
                                            ret.Append(year.ToString());
                                        else
                                            ret.AppendFormat("{0:d" + item.Length.ToString() + "}", year);
                                    }

                                    break;
                                default:
                                    // Only literal tokens reach here; their stored text is
                                    // appended unchanged.
                                    ret.Append(item.Text);
                                    break;
                            }
                        }
                    }

                    return ret.ToString();
                }
            }
        }

        /// <summary>
        /// snapshot data for control Region
        /// </summary>
        internal class RegionSnapshot
        {
            /// <summary>
            /// Plain holder for rectangles captured from a view: content areas, header areas and
            /// the inner area. The lists are kept by reference, so later changes to them by the
            /// caller show through.
            /// </summary>
            private List<Rectangle> _lstContentsRectangle;
            private List<Rectangle> _lstHeaderRectangle;
            private Rectangle _innerRectangle;

            /// <summary>
            /// Content Region
            /// </summary>
            public List<Rectangle> LstContentsRectangle { get { return _lstContentsRectangle; } set { _lstContentsRectangle = value; } }
            /// <summary>
            /// Header Region
            /// </summary>
            public List<Rectangle> LstHeaderRectangle { get { return _lstHeaderRectangle; } set { _lstHeaderRectangle = value;} }
            /// <summary>
            /// control region
            /// </summary>
            public Rectangle InnerRectangle { get {return _innerRectangle;} set { _innerRectangle = value; } }


            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="lstContentsRectangle"></param>
            /// <param name="lstHeaderRectangle"></param>
            /// <param name="innerRectangle"></param>
            public RegionSnapshot(List<Rectangle> lstContentsRectangle, List<Rectangle> lstHeaderRectangle, Rectangle innerRectangle)
            {
                // The constructor only assigns through the properties; no checks are made, so null
                // lists are accepted.
                LstContentsRectangle = lstContentsRectangle;
                LstHeaderRectangle = lstHeaderRectangle;
                InnerRectangle = innerRectangle;
            }
        }
        /// <summary>
        /// snapshot for animation
        /// </summary>
        internal class ViewAnimationSnapshot
        {
            /// <summary>
            /// Holds header bitmaps for an animation. Dispose releases each of them and empties the
            /// list.
            /// </summary>
            private List<Bitmap> _lstHeaderBmp;

            /// <summary>
            /// bitmap for snapshot
            /// </summary>
            public List<Bitmap> LstHeaderBmp { get { return _lstHeaderBmp; } set { _lstHeaderBmp = value; } }
            /// <summary>
            /// release resources
            /// </summary>
            public void Dispose()
            {
                // Walks backwards so RemoveAt never shifts an index still to be visited. Each
                // bitmap is removed, then disposed, leaving the list empty, so a second call does
                // nothing. The list itself must be non-null.
                for (int i = LstHeaderBmp.Count - 1; i >= 0; i--)
                {
                    Bitmap bmp = LstHeaderBmp[i];
                    LstHeaderBmp.RemoveAt(i);
                    bmp.Dispose();
                }
            }
            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="lstHeaderBmp"></param>
            public ViewAnimationSnapshot(List<Bitmap> lstHeaderBmp)
            {
                // The list is stored by reference, so Dispose empties the caller's own list as
                // well.
                LstHeaderBmp = lstHeaderBmp;
            }
        }
        /// <summary>
        /// snapshot for monthView Animation
        /// </summary>
        internal class MonthViewAnimationSnapshot : ViewAnimationSnapshot
        {
            /// <summary>
            /// Adds year and month integer lists to the header bitmaps; bitmap release is inherited
            /// from the base Dispose.
            /// </summary>
            private List<int> _lstYear;
            private List<int> _lstMonth;
            /// <summary>
            /// Hold All dates one year
            /// </summary>
            public List<int> Years { get { return _lstYear; } set { _lstYear = value; } }

            /// <summary>
            /// Hold All dates one month
            /// </summary>
            public List<int> Months { get { return _lstMonth; } set { _lstMonth = value; } }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="lstHeaderBmp"></param>
            /// <param name="Years"></param>
            /// <param name="Months"></param>
            public MonthViewAnimationSnapshot(List<Bitmap> lstHeaderBmp, List<int> Years, List<int> Months)
                : base(lstHeaderBmp)
            {
                // The parameters share the properties' names, so this. is needed to assign the
                // properties rather than the parameters.
                this.Years = Years;
                this.Months = Months;
            }
        }
        /// <summary>
        /// snapshot for yearView Animation
        /// </summary>
        internal class YearViewAnimationSnapshot : ViewAnimationSnapshot
        {
            /// <summary>
            /// Adds a flag list and a date list to the header bitmaps; releasing bitmaps is left to
            /// the inherited Dispose.
            /// </summary>
            private List<bool> _isInYearZero;
            private List<DateTime> _lstValue;
            
            /// <summary>
            /// hold indicators of each YearView 
            /// to esplish YearView data whether it is out of range
            /// </summary>
            public List<bool> IsInYearZero { get { return _isInYearZero; }  set{ _isInYearZero = value;}}
            /// <summary>
            /// Hold all dates in a yearView
            /// </summary>
            public List<DateTime> Value { get { return _lstValue; } set { _lstValue = value; } }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="lstHeaderBmp"></param>
            /// <param name="IsInYearZero"></param>
            /// <param name="Value"></param>
            public YearViewAnimationSnapshot(List<Bitmap> lstHeaderBmp, List<bool> IsInYearZero, List<DateTime> Value)
                : base (lstHeaderBmp)
            {
                // As in the month snapshot, parameter names match the properties, so this. selects
                // the properties.
                this.IsInYearZero = IsInYearZero;
                this.Value = Value;
            }
        }
    }
}
