/*
 * Keeps a calendar's data object in step with its view: style and type changes lead to a relayout
 * or a repaint, and date events from sub-calendars are passed on as this object's own events. Draw
 * paints from the outside in: the border, then the bevel, then an optional background fill and the
 * today legend. The rectangle shrinks after each stage, and drawing stops early once nothing is
 * left. LoadTemplate overwrites a whole set of appearance properties from one of four presets and
 * then relays out once. Much of the behaviour depends on IsAttached: view callbacks and repaints
 * happen only with an attached view, and OnAttach copies the zoom-button setting to the view's
 * scroll bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Common;


#pragma warning disable 0219
namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Represents a Calendar view.
    /// </summary>
    internal partial class CalendarView : BaseView
    {
        /// <summary>
        /// CalendarView Data class for DataProvider.
        /// </summary>
        internal partial class CalendarData : BaseViewData
        {
            #region Methods
            /// <summary>
            /// Handles the control style's PropertyChanged event.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            /// <exclude/>
            public void ControlStylePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Draw reads the control style only when UseControlStyle is true, so a change to
                // that style can only matter then. When the flag is off, the event is ignored and
                // no relayout happens.
                if (UseControlStyle)
                {
                    // Every property change of the control style triggers a full relayout, because
                    // the border, bevel and fill it supplies change the space left for the months.
                    this.RefreshLayout();
                }
            }
            /// <summary>
            /// Handles the trailing style's PropertyChanged event.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            private void TrailingStylePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // A trailing style change only repaints and does not relayout. Repainting needs a
                // view, so a detached data object does nothing here.
                if (this.IsAttached)
                {
                    // The whole client rectangle is invalidated, so every visible trailing day
                    // picks up the new style in one pass.
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            /// <summary>
            /// Passes a calendar-type change on to the owning CalendarView. While detached the
            /// change is only kept in the data, and no view callback runs.
            /// </summary>
            private void OnCalendarTypeChanged()
            {
                if (IsAttached)
                {
                    (View as CalendarView).OnCalendarTypeChanged();
                }
            }
            /// <summary>
            /// Handles legend StylePropertyChanged event.
            /// </summary>
            /// <param name="sender"></param>
            /// <param name="e"></param>
            public void LegendStylePropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // Unlike the control style handler, this one has no guard: any legend style change
                // relayouts, whether or not the legend is shown.
                this.RefreshLayout();
            }

            /// <summary>
            /// Draws the border, bevel, background and today legend of the calendar.
            /// </summary>
            /// <param name="g32">The g32.</param>
            /// <param name="rectangle">The rectangle.</param>
            public void Draw(Graphics32 g32, Rectangle rectangle)
            {

                // Fetched on every call, but its values are used only when UseControlStyle is
                // true. Otherwise the object's own BorderStyle, SingleBorderColor and BackColor
                // are used instead.
                Calendar.Style style = this.MonthDatas.GetControlStyle();
                var borderStyle = this.UseControlStyle ? style.BorderStyle : this.BorderStyle;
                var borderColor = this.UseControlStyle ? style.BorderColor : this.SingleBorderColor;
                // Without the control style, a bevel is built on the fly from BackColor. This is
                // the same form the templates use for several of their styles.
                var bevel = this.UseControlStyle ? style.Bevel : new Bevel(this.BackColor, 0, 25, -25);
                var color = this.UseControlStyle ? style.BackColor : this.BackColor;
                // Detached data falls back to non-themed and disabled drawing, so Draw still works
                // before OnAttach.
                var renderWithPanelRenderer = this.IsAttached ? this.View.IsThemeActived : false;
                var enabled = this.IsAttached ? this.View.Enabled : false;
                // The themed edge is drawn only for a Fixed3D border and only when
                // RenderWithXPThemeStyle agrees. Every other case, including None, goes through
                // DrawEdges with the chosen style and color.
                if (borderStyle == BorderStyle.Fixed3D && this.RenderWithXPThemeStyle(renderWithPanelRenderer))
                {
                    g32.DrawCustomXpEdges(
                        rectangle,
                        enabled);
                }
                else
                {
                    g32.DrawEdges(
                        rectangle,
                        borderStyle,
                        borderColor);
                }

                // Sets the pixels the border takes on each side: FixedSingle takes 1, Fixed3D
                // takes 2, and any other style takes 0.
                var width =
                    borderStyle == BorderStyle.FixedSingle
                    ? 1
                    : borderStyle == BorderStyle.Fixed3D
                    ? 2
                    : 0;

                // This repeats the test at the top of Draw. The themed 3D edge takes only 1 pixel
                // instead of 2, so the inset must match the edge that was actually drawn.
                if (borderStyle == BorderStyle.Fixed3D && this.RenderWithXPThemeStyle(renderWithPanelRenderer))
                {
                    width = 1;
                }
                // A negative inflate shrinks each side. For example, a 100x50 rectangle with a
                // plain Fixed3D border becomes 96x46, and with the themed edge it becomes 98x48.
                rectangle.Inflate(-width, -width);

                // If the border uses up the whole area, the bevel, the fill and the today legend
                // are all skipped.
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                    return;

                Calendar.BevelHelper.Draw(g32, rectangle, bevel);

                // Takes the absolute value because a negative bevel width still takes space. A
                // width of -3 gives an inset of 3.
                var bevelWidth = bevel.Width < 0
                    ? -bevel.Width
                    : bevel.Width;


                // Continuing the example, 96x46 with a bevel width of 3 becomes 90x40. This is the
                // area left for the background fill.
                rectangle.Inflate(-bevelWidth, -bevelWidth);

                // A bevel as wide as the remaining area leaves nothing to fill, so the method
                // returns before the fill and the today legend.
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                    return;

                // The background is filled here only in control-style mode. Otherwise this method
                // leaves the inner area unfilled.
                if (this.UseControlStyle)
                {
                    g32.FillRectangle(color, rectangle);
                }

                if (ShowToday)
                {
                    // The legend is not given the shrunken rectangle, so its position does not
                    // come from this inset. It is drawn last, on top of the fill.
                    TodayLegend.Draw(g32);
                }
            }

            /// <devdoc>
            /// Load the specific predefined template.
            /// </devdoc>
            /// <exclude />
            [Obsolete]
            public void LoadTemplate(Calendar.Templates template)
            {
                // Each of the four branches assigns a full preset. Properties that a branch does
                // not assign keep their current values. For example, only the Windows7 branch sets
                // LegendStyle, WeekIndexStyle, FlatStyle and the today settings, and it leaves
                // SelectionMode unchanged.
                if (template == Calendar.Templates.Outlook)
                {
                    // Each setter runs in turn. Any relayout or repaint they trigger is followed
                    // by the single RefreshLayout at the end of the method.
                    this.BackColor = SystemColors.Window;
                    this.BorderStyle = BorderStyle.Fixed3D;
                    this.EmptyRows = Calendar.EmptyRows.StartEmpty;
                    this.CalendarMargins = Margins.Empty;
                    // Only the first and third numbers are 8; the second and fourth are 0.
                    this.MonthMargins = new Margins(8, 0, 8, 0);
                    this.InnerSpace = new Size(0, 0);
                    this.SelectionMode = Calendar.SelectionMode.One;
                    this.ScrollRate = 1;
                    this.FocusRectangle = Calendar.FocusRectangle.Normal;
                    this.AllowSelection = Calendar.AllowSelection.Anyday;
                    this.ShowNavigator = Calendar.CalendarNavigators.Outlook;
                    this.ShowHeader = true;
                    this.ShowTrailing = true;
                    this.FirstMonthInView = Calendar.Months.Default;
                    this.FirstDayOfWeek = Calendar.DayOfWeek.NotSet;
                    // This is a .NET custom date format: MMMM gives the full month name and yyy
                    // gives the year with at least three digits, so a header reads like a month
                    // name followed by the year.
                    this.HeaderFormat = "MMMM yyy";
                    // A HeaderHeight of 0 is set here and in the System template. The two other
                    // templates give explicit heights passed through DpiHelper.ScaleY.
                    this.HeaderHeight = 0;
                    // Turning UseControlStyle off means Draw takes the border and background from
                    // BackColor, BorderStyle and SingleBorderColor. The ControlStyle assigned
                    // below is stored but not used for the frame.
                    this.UseControlStyle = false;
                    // The header is the only style here with its own bevel instead of
                    // Bevel.Default. It uses Control colors, while the title and item styles use
                    // Window colors.
                    this.HeaderStyle = new Calendar.Style(
                        SystemColors.Control,
                        new Bevel(SystemColors.Control, 1, 25, -25),
                        SystemColors.ControlDark,
                        BorderStyle.None,
                        null,
                        TextEffect.Default,
                        SystemColors.ControlText,
                        Calendar.AlignHorizontal.Center,
                        Calendar.AlignVertical.Middle);
                    this.TitleStyle = new Calendar.Style(
                        SystemColors.Window,
                        Bevel.Default,
                        SystemColors.WindowFrame,
                        BorderStyle.None,
                        null,
                        TextEffect.Default,
                        SystemColors.WindowText,
                        Calendar.AlignHorizontal.Right,
                        Calendar.AlignVertical.Middle);
                    this.ItemStyle = new Calendar.Style(
                        SystemColors.Window,
                        Bevel.Default,
                        SystemColors.WindowFrame,
                        BorderStyle.None,
                        null,
                        TextEffect.Default,
                        SystemColors.WindowText,
                        Calendar.AlignHorizontal.Right,
                        Calendar.AlignVertical.Middle);
                    this.ControlStyle = new Calendar.Style(
                        SystemColors.Window,
                        Bevel.Default,
                        SystemColors.WindowFrame,
                        BorderStyle.None,
                        null,
                        TextEffect.Default,
                        SystemColors.WindowText,
                        Calendar.AlignHorizontal.Center,
                        Calendar.AlignVertical.Middle);
                    this.SelectionStyle = new Calendar.SubStyle(
                        SystemColors.Highlight,
                        SystemColors.HighlightText,
                        false, false);
                    this.TrailingStyle = new Calendar.SubStyle(
                        SystemColors.Window,
                        SystemColors.GrayText,
                        false, false);
#pragma warning disable 612
                    // An existing Grid is kept and its seven lines are overwritten in place; a new
                    // one is created only when none exists. Any code holding the old Grid
                    // reference therefore sees the new lines.
                    if (this.Lines == null) this.Lines = new Calendar.Grid();
#pragma warning restore 612
                    this.Lines.Left = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    this.Lines.Top = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    this.Lines.Right = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    this.Lines.Bottom = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    // Of the seven grid lines, only the separator is drawn (Single). All the
                    // others are set to None.
                    this.Lines.Separator = new Calendar.Line(Calendar.LineStyle.Single, SystemColors.ControlDark);
                    this.Lines.Horizontal = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    this.Lines.Vertical = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                    this.Lines.VerticalFlag = Calendar.VerticalFlags.Both;
                }
                else
                {
                    // This branch differs from the first mainly in its margins, inner spacing,
                    // MultiSimple selection, a ScrollRate of 0, a scaled header height, and
                    // ActiveCaption colors for the header, title and selection.
                    if (template == Calendar.Templates.MonthCalendar)
                    {
                        this.BackColor = SystemColors.Window;
                        this.BorderStyle = BorderStyle.None;
                        this.EmptyRows = Calendar.EmptyRows.StartEmpty;
                        this.CalendarMargins = new Margins(1, 1, 1, 1);
                        this.MonthMargins = new Margins(5, 0, 5, 0);
                        this.InnerSpace = new Size(5, 5);
                        this.SelectionMode = Calendar.SelectionMode.MultiSimple;
                        this.ScrollRate = 0;
                        this.FocusRectangle = Calendar.FocusRectangle.Normal;
                        this.AllowSelection = Calendar.AllowSelection.Anyday;
                        this.ShowNavigator = Calendar.CalendarNavigators.Outlook;
                        this.ShowHeader = true;
                        this.ShowTrailing = true;
                        this.FirstMonthInView = Calendar.Months.Default;
                        this.FirstDayOfWeek = Calendar.DayOfWeek.NotSet;
                        this.HeaderFormat = "MMMM yyy";
                        // This header height is passed through DpiHelper.ScaleY, unlike the
                        // literal 0 used in the first and System templates.
                        this.HeaderHeight = DpiHelper.ScaleY(25);
                        this.UseControlStyle = false;
                        this.HeaderStyle = new Calendar.Style(
                            SystemColors.ActiveCaption,
                            new Bevel(SystemColors.ActiveCaption, 0, 25, -25),
                            SystemColors.ControlDark,
                            BorderStyle.None,
                            null,
                            TextEffect.Default,
                            SystemColors.ActiveCaptionText,
                            Calendar.AlignHorizontal.Center,
                            Calendar.AlignVertical.Middle);
                        this.TitleStyle = new Calendar.Style(
                            SystemColors.Window,
                            Bevel.Default,
                            SystemColors.WindowFrame,
                            BorderStyle.None,
                            null,
                            TextEffect.Default,
                            SystemColors.ActiveCaption,
                            Calendar.AlignHorizontal.Center,
                            Calendar.AlignVertical.Middle);
                        this.ItemStyle = new Calendar.Style(
                            SystemColors.Window,
                            Bevel.Default,
                            SystemColors.WindowFrame,
                            BorderStyle.None,
                            null,
                            TextEffect.Default,
                            SystemColors.WindowText,
                            Calendar.AlignHorizontal.Center,
                            Calendar.AlignVertical.Middle);
                        this.ControlStyle = new Calendar.Style(
                            SystemColors.Window,
                            Bevel.Default,
                            SystemColors.WindowFrame,
                            BorderStyle.None,
                            null,
                            TextEffect.Default,
                            SystemColors.WindowText,
                            Calendar.AlignHorizontal.Center,
                            Calendar.AlignVertical.Middle);
                        this.SelectionStyle = new Calendar.SubStyle(
                        SystemColors.ActiveCaption,
                        SystemColors.ActiveCaptionText,
                            false, false);
                        this.TrailingStyle = new Calendar.SubStyle(
                            SystemColors.Window,
                            SystemColors.GrayText,
                            false, false);
#pragma warning disable 612
                        // This uses the same reuse-or-create step as the first template, here with
                        // WindowFrame as the line color.
                        if (this.Lines == null) this.Lines = new Calendar.Grid();
#pragma warning restore 612
                        this.Lines.Left = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.Top = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.Right = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.Bottom = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.Separator = new Calendar.Line(Calendar.LineStyle.Single, SystemColors.WindowFrame);
                        this.Lines.Horizontal = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.Vertical = new Calendar.Line(Calendar.LineStyle.None, SystemColors.WindowFrame);
                        this.Lines.VerticalFlag = Calendar.VerticalFlags.Both;
                    }
                    else
                    {
                        // The System preset turns off the navigator, header and trailing days, and
                        // puts empty rows at the end. Its separator is also set to None, so no
                        // grid line is drawn at all.
                        if (template == Calendar.Templates.System)
                        {
                            this.BackColor = SystemColors.Window;
                            this.BorderStyle = BorderStyle.Fixed3D;
                            this.EmptyRows = Calendar.EmptyRows.AllAtEnd;
                            this.CalendarMargins = Margins.Empty;
                            this.MonthMargins = Margins.Empty;
                            this.InnerSpace = new Size(0, 0);
                            this.SelectionMode = Calendar.SelectionMode.One;
                            this.ScrollRate = 1;
                            this.FocusRectangle = Calendar.FocusRectangle.Normal;
                            this.AllowSelection = Calendar.AllowSelection.Anyday;
                            this.ShowNavigator = Calendar.CalendarNavigators.None;
                            this.ShowHeader = false;
                            this.ShowTrailing = false;
                            this.FirstMonthInView = Calendar.Months.Default;
                            this.FirstDayOfWeek = Calendar.DayOfWeek.NotSet;
                            this.HeaderFormat = "MMMM yyy";
                            this.HeaderHeight = 0;
                            this.UseControlStyle = false;
                            this.HeaderStyle = new Calendar.Style(
                                SystemColors.Control,
                                Bevel.Default,
                                SystemColors.ControlDark,
                                BorderStyle.None,
                                null,
                                TextEffect.Default,
                                SystemColors.ControlText,
                                Calendar.AlignHorizontal.Center,
                                Calendar.AlignVertical.Middle);
                            // This preset is the only one whose title uses InactiveCaption colors
                            // with its own bevel.
                            this.TitleStyle = new Calendar.Style(
                                SystemColors.InactiveCaption,
                                new Bevel(SystemColors.InactiveCaption, 0, 25, -25),
                                SystemColors.WindowFrame,
                                BorderStyle.None,
                                null,
                                TextEffect.Default,
                                SystemColors.InactiveCaptionText,
                                Calendar.AlignHorizontal.Center,
                                Calendar.AlignVertical.Middle);
                            this.ItemStyle = new Calendar.Style(
                                SystemColors.Window,
                                Bevel.Default,
                                SystemColors.WindowFrame,
                                BorderStyle.None,
                                null,
                                TextEffect.Default,
                                SystemColors.WindowText,
                                Calendar.AlignHorizontal.Center,
                                Calendar.AlignVertical.Middle);
                            this.ControlStyle = new Calendar.Style(
                                SystemColors.Window,
                                Bevel.Default,
                                SystemColors.WindowFrame,
                                BorderStyle.None,
                                null,
                                TextEffect.Default,
                                SystemColors.WindowText,
                                Calendar.AlignHorizontal.Center,
                                Calendar.AlignVertical.Middle);
                            this.SelectionStyle = new Calendar.SubStyle(
                                SystemColors.Highlight,
                                SystemColors.HighlightText,
                                false, false);
                            this.TrailingStyle = new Calendar.SubStyle(
                                SystemColors.Window,
                                SystemColors.GrayText,
                                false, false);
#pragma warning disable 612
                            if (this.Lines == null) this.Lines = new Calendar.Grid();
#pragma warning restore 612
                            this.Lines.Left = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Top = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Right = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Bottom = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Separator = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Horizontal = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.Vertical = new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark);
                            this.Lines.VerticalFlag = Calendar.VerticalFlags.Both;
                        }
                        else
                        {
                            // The last preset, which has the most settings. It replaces Lines with
                            // a new Grid rather than reusing the old one, and it is the only
                            // branch that turns on the today legend.
                            if (template == Calendar.Templates.Windows7)
                            {
                                this.BackColor = SystemColors.Window;
                                this.EmptyRows = Calendar.EmptyRows.StartEmpty;
                                this.CalendarMargins = Margins.Empty;
                                this.MonthMargins = new Margins(0, 0, 0, 0);
                                this.InnerSpace = new Size(0, 0);
                                this.ScrollRate = 1;
                                this.FocusRectangle = Calendar.FocusRectangle.Aero;
                                this.AllowSelection = Calendar.AllowSelection.Anyday;
                                this.ShowNavigator = Calendar.CalendarNavigators.Outlook;
                                this.ShowHeader = true;
                                this.ShowTrailing = true;
                                this.FirstMonthInView = Calendar.Months.Default;
                                this.FirstDayOfWeek = Calendar.DayOfWeek.NotSet;
                                this.HeaderFormat = "MMMM yyy";
                                this.UseControlStyle = false;

                                // A single Font instance is shared by the header, legend, title,
                                // item and week index styles. Any later disposal or change of it
                                // therefore affects all five.
                                var font = new Font("Meiryo", 9.0f, FontStyle.Regular, GraphicsUnit.Point, 0);
                                this.SelectionStyle = new Calendar.SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
                                // Trailing days use a fixed white background here instead of
                                // SystemColors.Window, which matches the fixed white backgrounds
                                // of the styles below.
                                this.TrailingStyle = new Calendar.SubStyle(Color.White, SystemColors.GrayText, false, false);
                                this.HeaderStyle = new Calendar.Style(Color.White, new Bevel(SystemColors.Control, 0, 0, 0), SystemColors.ControlDark, BorderStyle.None, font, TextEffect.Default, SystemColors.ControlText, Calendar.AlignHorizontal.Center, Calendar.AlignVertical.Middle);
                                this.LegendStyle = new Calendar.Style(Color.White, new Bevel(SystemColors.Control, 0, 25, -25), SystemColors.WindowFrame, BorderStyle.None, font, TextEffect.Default, SystemColors.WindowText, Calendar.AlignHorizontal.Center, Calendar.AlignVertical.Middle);
                                this.TitleStyle = new Calendar.Style(Color.White, new Bevel(SystemColors.Control, 0, 25, -25), SystemColors.WindowFrame, BorderStyle.None, font, TextEffect.Default, SystemColors.WindowText, Calendar.AlignHorizontal.Center, Calendar.AlignVertical.Middle);
                                this.ItemStyle = new Calendar.Style(Color.White, new Bevel(SystemColors.Control, 0, 25, -25), SystemColors.WindowFrame, BorderStyle.None, font, TextEffect.Default, SystemColors.WindowText, Calendar.AlignHorizontal.Center, Calendar.AlignVertical.Middle);
                                this.WeekIndexStyle = new Calendar.Style(Color.White, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, font, TextEffect.Default, SystemColors.WindowText, Calendar.AlignHorizontal.Right, Calendar.AlignVertical.Middle);
                                // Combined with UseControlStyle being false, this makes Draw take
                                // the 1-pixel DrawEdges path using SingleBorderColor.
                                this.BorderStyle = BorderStyle.FixedSingle;
                                this.FlatStyle = FlatStyle.Flat;
                                this.HeaderHeight = DpiHelper.ScaleY(30);
                                // The eight arguments follow the order in which the other branches
                                // assign the lines: Left, Top, Right, Bottom, Separator,
                                // Horizontal, Vertical, then the vertical flag. Only the separator
                                // is drawn.
                                this.Lines = new Calendar.Grid(
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    new Calendar.Line(Calendar.LineStyle.Single, Color.WhiteSmoke),
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    new Calendar.Line(Calendar.LineStyle.None, SystemColors.ControlDark),
                                    Calendar.VerticalFlags.Both);
                                // With ShowToday set to true, every Draw call that gets past both
                                // insets also draws TodayLegend.
                                this.ShowToday = true;
                                // This color is what Draw passes to DrawEdges for the single
                                // border set a few lines above.
                                this.SingleBorderColor = Color.FromArgb(151, 151, 151);
                                this.TodayImage = null;
                                this.TodayMarkColor = Color.FromArgb(0, 102, 204);
                            }
                            else
                            {
                                // Any template outside the four handled ones throws
                                // ArgumentException, which has no message. The properties are left
                                // unchanged, and RefreshLayout is not reached.
                                throw new ArgumentException();
                            }
                        }
                    }
                }
                // Runs only after one of the four branches succeeds. It is a single relayout
                // covering all the properties assigned above.
                RefreshLayout();
            }
            /// <devdoc>
            /// Handles SubCalendar's SelectedDateChanged event.
            /// </devdoc>
            /// <exclude/>
            public void UnitDatasSelectedDateChanged(object sender, EventArgs e)
            {
                // Re-raises a sub-calendar's event as this object's own. Listeners see this data
                // object as the sender, not the sub-calendar.
                this.OnSelectedDateChanged(e);
            }
            /// <devdoc>
            /// Raises the SelectedDateChanged event.
            /// </devdoc>
            /// <param name="e">An Object that contains the event data.</param>
            protected virtual void OnSelectedDateChanged(EventArgs e)
            {
                // The event is raised only when it has subscribers and is not suppressed.
                // Suppression needs all three conditions: the data is attached, the view is a
                // CalendarView, and its _preventEventsWhenChangeCalendarType flag is set. Detached
                // data always raises the event.
                if (SelectedDateChanged != null && !(IsAttached && View is CalendarView && ((CalendarView)View)._preventEventsWhenChangeCalendarType))
                    SelectedDateChanged(
                        this,
                        e);
            }

            /// <devdoc>
            /// Handles SubCalendar's FocusDateChanged event.
            /// </devdoc>
            /// <exclude/>
            public void UnitDatasFocusDateChanged(object sender, EventArgs e)
            {
                // Passed on through OnFocusDateChanged, so the same suppression rule as for the
                // selected date applies.
                this.OnFocusDateChanged(e);
            }

            /// <devdoc>
            /// Raises the FocusDateChanged event.
            /// </devdoc>
            /// <param name="e">An Object that contains the event data.</param>
            protected virtual void OnFocusDateChanged(EventArgs e)
            {
                // Same check as OnSelectedDateChanged. While the view is switching calendar type,
                // both the selected-date and focus-date events are withheld from listeners.
                if (FocusDateChanged != null && !(IsAttached && View is CalendarView && ((CalendarView)View)._preventEventsWhenChangeCalendarType))
                    FocusDateChanged(
                        this,
                        e);
            }
            #endregion

            #region OnAttach
            /// <devdoc>
            /// Applies the zoom button setting to the attached view.
            /// </devdoc>
            protected override void OnAttach()
            {
                // The base attach runs first, so View and IsAttached are set up before this
                // override reads them.
                base.OnAttach();

                // Only a CalendarView has the scroll bar used here. Attaching to any other view
                // skips the zoom-button step.
                var calendarView = View as CalendarView;

                if (calendarView != null)
                {
                    // The value is copied once, at attach time. This method does not send later
                    // changes of ShowZoomButton to the scroll bar.
                    calendarView.ScrollBar.Data.ShowZoomButton = this.ShowZoomButton;
                }
            }
            #endregion
        }
    }
}
