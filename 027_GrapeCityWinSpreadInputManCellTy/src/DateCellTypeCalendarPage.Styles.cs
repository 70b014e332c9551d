/*
 * Lets a designer edit the look of a drop-down calendar: its size in months, its margins, six main
 * styles, two sub-styles and per-weekday styles, plus list setup for holidays. The constructor
 * fills every list and combo with looked-up strings or enum names, and OnLoad copies values from
 * EditDropDownCalendar into local holders and selects the first entry of each list. Selection
 * handlers load a chosen item into the shared editors, and value-changed handlers write the
 * editors back to the calendar at once. Guard flags such as _selectStyleChanging stop those
 * write-backs while a selection is still being loaded into the editors. Failed edits show a
 * message through ErrorProvider, and the Leave handlers restore the control's RestoredValue.
 */
using System.Drawing;
using System.Windows.Forms;
using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class DateCellTypeCalendarPage : CellTypePropertyPageBase
    {
        private SizePackage _innerSpace = new SizePackage(0, 0);
        /// <summary>
        /// One slot per day, 0 = Sunday through 6 = Saturday, the same order lstWeekdays is filled
        /// in, so the list's SelectedIndex can index this array directly.
        /// </summary>
        private DayOfWeekStyle[] _weekdays = new DayOfWeekStyle[7];
        /// <summary>
        /// Takes the same weekday slot as _weekdays whenever the Select All or Clear button updates
        /// the current day.
        /// </summary>
        private DayOfWeekStyle[] _weekdaysPreview = new DayOfWeekStyle[7];
        private bool _isValueChangedByUserTwo = true;
        private string _oldKey = string.Empty;

        public DateCellTypeCalendarPage()
        {
            InitializeComponent();
            // Fills the host so the page takes up all the space it is given.
            Dock = DockStyle.Fill;
            // change localized SR word
            tabPageAppearance.Text = SR.GetString("DateCalendarPage.tabPageAppearance");
            tabPageHolidays.Text = SR.GetString("DateCalendarPage.tabPageHolidays");
            tabPageLayout.Text = SR.GetString("DateCalendarPage.tabPageLayout");
            tabPageLines.Text = SR.GetString("DateCalendarPage.tabPageLines");
            tabPageStyle.Text = SR.GetString("DateCalendarPage.tabPageStyle");
            tabPageSubStyle.Text = SR.GetString("DateCalendarPage.tabPageSubStyle");
            tabPageWeekdays.Text = SR.GetString("DateCalendarPage.tabPageWeekdays");
            lstMargin.Items.Clear();
            lstMargin.Items.Add(SR.GetString("DateCalendarPage.CalendarMargins"));
            lstMargin.Items.Add(SR.GetString("DateCalendarPage.InnerMargins"));
            lstMargin.Items.Add(SR.GetString("DateCalendarPage.InnerSpace"));
            // Entries are inserted at fixed positions because lstStyles_SelectedIndexChanged and
            // OnStyleValueChanged pick a style by index: 0 Control, 1 Header, 2 Item, 3 Legend, 4
            // Title, 5 WeekNumber.
            lstStyles.Items.Clear();
            lstStyles.Items.Insert(0, SR.GetString("DateCalendarPage.ControlStyle"));
            lstStyles.Items.Insert(1, SR.GetString("DateCalendarPage.HeaderStyle"));
            lstStyles.Items.Insert(2, SR.GetString("DateCalendarPage.ItemStyle"));
            lstStyles.Items.Insert(3, SR.GetString("DateCalendarPage.LegendStyle"));
            lstStyles.Items.Insert(4, SR.GetString("DateCalendarPage.TitleStyle"));
            lstStyles.Items.Insert(5, SR.GetString("DateCalendarPage.WeekNumberStyle"));
            //Style                                      
            cmbStyleBorderStyle.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbStyleBorderStyle.Items.Clear();
            cmbStyleBorderStyle.Items.AddRange(System.Enum.GetNames(typeof(BorderStyle)));
            cmbTextEffect.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTextEffect.Items.Clear();
            cmbTextEffect.Items.AddRange(System.Enum.GetNames(typeof(TextEffect)));
            cmbTextHAlign.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTextHAlign.Items.Clear();
            cmbTextHAlign.Items.AddRange(System.Enum.GetNames(typeof(AlignHorizontal)));
            cmbTextVAlign.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbTextVAlign.Items.Clear();
            cmbTextVAlign.Items.AddRange(System.Enum.GetNames(typeof(AlignVertical)));
            //subStyle
                        lstSubStyles.Items.Clear();
            // The sub-style handlers compare the selected item's text with these same looked-up
            // strings, not its index, so the strings must not change after this point.
            lstSubStyles.Items.Add(SR.GetString("DateCalendarPage.TrailingStyle"));
            lstSubStyles.Items.Add(SR.GetString("DateCalendarPage.SelectionStyle"));
            //dayof week
            lstWeekdays.Items.Clear();
            lstWeekdays.Items.Insert(0, SR.GetString("Weekdays.Sunday"));
            lstWeekdays.Items.Insert(1, SR.GetString("Weekdays.Monday"));
            lstWeekdays.Items.Insert(2, SR.GetString("Weekdays.Tuesday"));
            lstWeekdays.Items.Insert(3, SR.GetString("Weekdays.Wednesday"));
            lstWeekdays.Items.Insert(4, SR.GetString("Weekdays.Thursday"));
            lstWeekdays.Items.Insert(5, SR.GetString("Weekdays.Friday"));
            lstWeekdays.Items.Insert(6, SR.GetString("Weekdays.Saturday"));
            cmbReflectToTitle.Items.Clear();
            cmbReflectToTitle.Items.AddRange(System.Enum.GetNames(typeof(ReflectTitle)));
            cmbReflectToTitle.DropDownStyle = ComboBoxStyle.DropDownList;
            // The six week-flag items sit at indexes 0 to 5, and CurrentWeekFlags maps each index
            // to one WeekFlags bit in that order.
            clstWeekFlags.Items.Clear();
            clstWeekFlags.Items.Insert(0, SR.GetString("WeekFlags.FirstWeek"));
            clstWeekFlags.Items.Insert(1, SR.GetString("WeekFlags.SecondWeek"));
            clstWeekFlags.Items.Insert(2, SR.GetString("WeekFlags.ThirdWeek"));
            clstWeekFlags.Items.Insert(3, SR.GetString("WeekFlags.FourthWeek"));
            clstWeekFlags.Items.Insert(4, SR.GetString("WeekFlags.FifthWeek"));
            clstWeekFlags.Items.Insert(5, SR.GetString("WeekFlags.LastWeek"));
            //Holidays
            cmbDayType.Items.Clear();
            cmbDayType.DropDownStyle = ComboBoxStyle.DropDownList;
            // These day-type names are plain literals and are not looked up like the other
            // captions.
            cmbDayType.Items.AddRange(new string[]
                {
                    "Holiday",
                    "ForceHoliday",
                    "ForceWorkday",
                    "DayOfWeekHoliday",
                    "ForceDayOfWeekHoliday",
                    "ForceDayOfWeekWorkday"
                });
            cmbOverride.Items.Clear();
            cmbOverride.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbOverride.Items.AddRange(System.Enum.GetNames(typeof(HolidayOverride)));
            // Starts with the first override name selected so the combo never shows an empty
            // value.
            cmbOverride.SelectedIndex = 0;
            lstOverrideWeekdays.Items.Clear();
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Sunday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Monday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Tuesday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Wednesday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Thursday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Friday"));
            lstOverrideWeekdays.Items.Add(SR.GetString("Weekdays.Saturday"));
            clstHoildaysWeekFlags.Items.Clear();
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.FirstWeek"));
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.SecondWeek"));
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.ThirdWeek"));
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.FourthWeek"));
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.FifthWeek"));
            clstHoildaysWeekFlags.Items.Add(SR.GetString("WeekFlags.LastWeek"));
            tabPageHoildayPolicy.Text = SR.GetString("DateCalendarPage.tabPageHoildayPolicy");
            tabPageHoildaySetting.Text = SR.GetString("DateCalendarPage.tabPageHoildaySetting");
            tabPageHoildayStyle.Text = SR.GetString("DateCalendarPage.tabPageHoildayStyle");
        }

        /// <summary>
        /// Returns null when EditComponent is not a DropDownCalendarInfo. The row and column
        /// handlers check for that before they use it.
        /// </summary>
        internal DropDownCalendarInfo EditDropDownCalendar
        {
            get { return EditComponent as DropDownCalendarInfo; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            // A disabled page returns before base.OnLoad and loads none of the calendar's values.
            if (!Enabled)
            {
                return;
            }
            base.OnLoad(e);
            //Margins
            _calendarMargins = new PaddinzenneLia(EditDropDownCalendar.CalendarMargins.Top, EditDropDownCalendar.CalendarMargins.Left, EditDropDownCalendar.CalendarMargins.Bottom, EditDropDownCalendar.CalendarMargins.Right);
            _innerMargins = new PaddinzenneLia(EditDropDownCalendar.InnerMargins.Top, EditDropDownCalendar.InnerMargins.Left, EditDropDownCalendar.InnerMargins.Bottom, EditDropDownCalendar.InnerMargins.Right);
            _innerSpace = new SizePackage(EditDropDownCalendar.InnerSpace.Width, EditDropDownCalendar.InnerSpace.Height);


            // Width is the number of month columns and Height the number of rows. Setting these
            // may raise the value-changed handlers, which write the same size back.
            numColumn.Value = EditDropDownCalendar.CalendarDimensions.Width;
            numRow.Value = EditDropDownCalendar.CalendarDimensions.Height;
            // Selecting index 0 lets the margin list's selection handler show the calendar margins
            // in the property grid. The style, sub-style and weekday lists below are filled in the
            // same way through their own handlers.
            lstMargin.SelectedIndex = 0;
            //Styles
            lstStyles.SelectedIndex = 0;

            //SubStyles
            lstSubStyles.SelectedIndex = 0;

            //weekdays
            _weekdays[0] = EditDropDownCalendar.Weekdays.Sunday;
            _weekdays[1] = EditDropDownCalendar.Weekdays.Monday;
            _weekdays[2] = EditDropDownCalendar.Weekdays.Tuesday;
            _weekdays[3] = EditDropDownCalendar.Weekdays.Wednesday;
            _weekdays[4] = EditDropDownCalendar.Weekdays.Thursday;
            _weekdays[5] = EditDropDownCalendar.Weekdays.Friday;
            _weekdays[6] = EditDropDownCalendar.Weekdays.Saturday;
            lstWeekdays.SelectedIndex = 0;
            //Holiday
            RefreshHolidayStyleList();
            // The first holiday style is selected only when the list has entries, because setting
            // index 0 on an empty list would throw.
            if (clstActiveHolidayStyles.Items.Count > 0)
            {
                clstActiveHolidayStyles.SelectedIndex = 0;
            }
        }

        private void numRow_ValueChanged(object sender, System.EventArgs e)
        {
            if (EditDropDownCalendar != null)
            {
                try
                {
                    // The decimal from the spinner is turned into an int here, so a value out of
                    // int range throws and is reported by the catch below. Only the row count goes
                    // into the new size, and the width is kept from the current
                    // CalendarDimensions.
                    int row = System.Convert.ToInt32(numRow.Value);
                    int column = System.Convert.ToInt32(numColumn.Value);
                    // The error is cleared before the assignment, so it stays cleared only if the
                    // calendar accepts the new size.
                    SetError(numRow, string.Empty);
                    EditDropDownCalendar.CalendarDimensions = new Size(EditDropDownCalendar.CalendarDimensions.Width, row);
                }
                catch (System.Exception ex)
                {
                    // If the calendar rejects the size, the spinner keeps the bad value and shows
                    // the message. numRow_Leave then puts back RestoredValue when focus leaves.
                    SetError(numRow, ex.Message);
                }
            }
        }

        private void numRow_Leave(object sender, System.EventArgs e)
        {
            // A non-empty error means the last value was rejected, so on leaving, the spinner
            // returns to its restored value and the error is cleared.
            if (ErrorProvider.GetError(numRow) != string.Empty)
            {
                numRow.Value = numRow.RestoredValue;
                ErrorProvider.SetError(numRow, string.Empty);
            }
        }

        private void numColumn_Leave(object sender, System.EventArgs e)
        {
            if (ErrorProvider.GetError(numColumn) != string.Empty)
            {
                numColumn.Value = numColumn.RestoredValue;
                ErrorProvider.SetError(numColumn, string.Empty);
            }
        }

        private void numColumn_ValueChanged(object sender, System.EventArgs e)
        {
            if (EditDropDownCalendar != null)
            {
                try
                {
                    int column = System.Convert.ToInt32(numColumn.Value);
                    int row = System.Convert.ToInt32(numRow.Value);
                    SetError(numColumn, string.Empty);
                    // Mirrors numRow_ValueChanged: only the column count changes and the height is
                    // kept from the current CalendarDimensions.
                    EditDropDownCalendar.CalendarDimensions = new Size(column, EditDropDownCalendar.CalendarDimensions.Height);
                }
                catch (System.Exception ex)
                {
                    SetError(numColumn, ex.Message);
                }
            }
        }

        //Margins PropertyGrid SelecteObject Value turning according to user selecting ...
        private void lstMargin_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The property grid edits the holder object itself, not a copy, so any change made in
            // the grid shows up in _calendarMargins, _innerMargins or _innerSpace.
            if (lstMargin.SelectedIndex >= 0 && lstMargin.SelectedItem != null)
            {
                switch (lstMargin.SelectedIndex)
                {
                    case 0:
                        ppgMargins.SelectedObject = _calendarMargins;
                        break;
                    case 1:
                        ppgMargins.SelectedObject = _innerMargins;
                        break;
                    case 2:
                        ppgMargins.SelectedObject = _innerSpace;
                        break;
                    default:
                        // For any other index the grid is emptied so it edits nothing.
                        ppgMargins.SelectedObject = null;
                        break;
                }
            }
        }

        //PropertyGrid PropertyValueChanged
        private void ppgMargins_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // All three holders are written back after any change, whichever one was edited. For
            // example, holders of left 1, top 2, right 3, bottom 4 become new Padding(1, 2, 3, 4).
            EditDropDownCalendar.CalendarMargins = new Padding(_calendarMargins.Left, _calendarMargins.Top, _calendarMargins.Right, _calendarMargins.Bottom);
            EditDropDownCalendar.InnerMargins = new Padding(_innerMargins.Left, _innerMargins.Top, _innerMargins.Right, _innerMargins.Bottom);
            EditDropDownCalendar.InnerSpace = new Size(_innerSpace.Width, _innerSpace.Height);
        }

        //Style            
        private Style CurrentStyle
        {
            get
            {
                // Builds a new Style from the current editor values each time it is read, so the
                // calendar never receives a style object the editors still hold. Each combo needs
                // a selected item, or Enum.Parse gets no name.
                Style style = new Style();
                style.BackColor = (Color)colorCmbBackColor.Value;
                style.Bevel = (Bevel)bevelEditor.Value;

                style.BorderColor = (Color)colorCmbBorderColor.Value;
                style.BorderStyle = (BorderStyle)System.Enum.Parse(typeof(BorderStyle), cmbStyleBorderStyle.SelectedItem.ToString());
                // When the style had no font of its own, _fontIsNull keeps it null, so the derived
                // preview font shown in the editor is not saved as an explicit font.
                style.Font = _fontIsNull ? null : fontEditorFontStyle.Value as Font;
                style.ForeColor = (Color)colorCmbForeColor.Value;
                style.TextEffect = (TextEffect)System.Enum.Parse(typeof(TextEffect), cmbTextEffect.SelectedItem.ToString());
                style.TextHAlign = (AlignHorizontal)System.Enum.Parse(typeof(AlignHorizontal), cmbTextHAlign.SelectedItem.ToString());
                style.TextVAlign = (AlignVertical)System.Enum.Parse(typeof(AlignVertical), cmbTextVAlign.SelectedItem.ToString());
                return style;
            }
            set
            {
                // A null style, such as from an unknown list index, leaves the editors as they
                // are.
                if (value == null)
                {
                    return;
                }
                // This flag is set while the editors are filled so OnStyleValueChanged ignores the
                // change events they raise, which would otherwise write a half-loaded style back
                // to the calendar. It must be cleared at the end of the setter.
                _selectStyleChanging = true;
                colorCmbBackColor.Value = value.BackColor;

                bevelEditor.Value = value.Bevel;
                colorCmbBorderColor.Value = value.BorderColor;
                cmbStyleBorderStyle.SelectedItem = value.BorderStyle.ToString();
                _fontIsNull = (value.Font == null);
                // The font held by the editor is disposed before a new one is assigned.
                if (fontEditorFontStyle.Value != null)
                {
                    ((Font)fontEditorFontStyle.Value).Dispose();
                }
                // With no font of its own, the editor shows what the calendar would use for this
                // style: the calendar font for Control, Header, Item and Title styles, a bold copy
                // for Legend, and a smaller copy for WeekNumber.
                if (_fontIsNull)
                {
                    switch (lstStyles.SelectedIndex)
                    {
                        case 0://ControlStyle
                        case 1://HeaderStyle
                        case 2://ItemStyle
                        case 4://TitleStyle
                            fontEditorFontStyle.Value = EditDropDownCalendar.Font;
                            break;
                        case 3://LegendStyle
                            if (EditDropDownCalendar.Font == null)
                            {
                                fontEditorFontStyle.Value = EditDropDownCalendar.Font;
                            }
                            else
                            {
                                fontEditorFontStyle.Value = new Font(EditDropDownCalendar.Font, EditDropDownCalendar.Font.Style | FontStyle.Bold);
                            }
                            break;
                        case 5://WeekNumberStyle
                            if (EditDropDownCalendar.Font == null)
                            {
                                fontEditorFontStyle.Value = EditDropDownCalendar.Font;
                            }
                            else
                            {
                                Font font = EditDropDownCalendar.Font;
                                // The week number preview uses 0.6 of the calendar font size. For
                                // example, a 10 pt font gives (float)(10 * 0.6) = 6 pt, with the
                                // same family, style, unit and character set.
                                fontEditorFontStyle.Value = new Font(font.FontFamily, (float)(font.Size * 0.6), font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
                            }
                            break;
                        default:
                            fontEditorFontStyle.Value = null;
                            break;
                    }
                }
                else
                {
                    fontEditorFontStyle.Value = value.Font;
                }
                colorCmbForeColor.Value = value.ForeColor;
                cmbTextEffect.SelectedItem = value.TextEffect.ToString();
                cmbTextHAlign.SelectedItem = value.TextHAlign.ToString();
                cmbTextVAlign.SelectedItem = value.TextVAlign.ToString();
                _selectStyleChanging = false;
            }
        }

        private void lstStyles_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Loads the calendar's style for the chosen entry into the editors through the
            // CurrentStyle setter, which blocks the write-back while it runs.
            if (lstStyles.SelectedIndex >= 0 && lstStyles.SelectedItem != null)
            {
                switch (lstStyles.SelectedIndex)
                {
                    case 0:
                        CurrentStyle = EditDropDownCalendar.ControlStyle;
                        break;
                    case 1:
                        CurrentStyle = EditDropDownCalendar.HeaderStyle;
                        break;
                    case 2:
                        CurrentStyle = EditDropDownCalendar.ItemStyle;
                        break;
                    case 3:
                        CurrentStyle = EditDropDownCalendar.LegendStyle;
                        break;
                    case 4:
                        CurrentStyle = EditDropDownCalendar.TitleStyle;
                        break;
                    case 5:
                        CurrentStyle = EditDropDownCalendar.WeekNumberStyle;
                        break;
                    default:
                        CurrentStyle = null;
                        break;
                }
            }
        }

        protected virtual void OnStyleValueChanged(System.EventArgs e)
        {
            // Writes back only after a real user edit. The guard skips this while CurrentStyle is
            // being loaded and when no style entry is selected, and each write reads CurrentStyle
            // again to build a fresh Style.
            if (!_selectStyleChanging && lstStyles.SelectedIndex >= 0 && lstStyles.SelectedItem != null)
            {
                switch (lstStyles.SelectedIndex)
                {
                    case 0:
                        EditDropDownCalendar.ControlStyle = CurrentStyle;
                        break;
                    case 1:
                        EditDropDownCalendar.HeaderStyle = CurrentStyle;
                        break;
                    case 2:
                        EditDropDownCalendar.ItemStyle = CurrentStyle;
                        break;
                    case 3:
                        EditDropDownCalendar.LegendStyle = CurrentStyle;
                        break;
                    case 4:
                        EditDropDownCalendar.TitleStyle = CurrentStyle;
                        break;
                    case 5:
                        EditDropDownCalendar.WeekNumberStyle = CurrentStyle;
                        break;
                }
            }
        }

        /// <summary>
        /// One shared handler for editors whose change only needs to reach the selected style.
        /// </summary>
        private void RaiseStyleValueChanged(object sender, System.EventArgs e)
        {
            OnStyleValueChanged(e);
        }

        private void fontEditorFontStyleValueChanged(object sender, System.EventArgs e)
        {
            // A font picked by the user becomes an explicit font, so the getter stops returning
            // null for it.
            _fontIsNull = false;
            OnStyleValueChanged(e);
        }

        private void colorCmbBackColor_ModifiedChanged(object sender, System.EventArgs e)
        {
            // The error is cleared first and set again only if writing the style back throws, so
            // the icon always matches the result of the last attempt.
            try
            {
                ErrorProvider.SetError(colorCmbBackColor, string.Empty);
                OnStyleValueChanged(e);
            }
            catch (System.Exception ex)
            {
                ErrorProvider.SetError(colorCmbBackColor, ex.Message);
            }
        }

        private void colorCmbForeColor_ModifiedChanged(object sender, System.EventArgs e)
        {
            try
            {
                ErrorProvider.SetError(colorCmbForeColor, string.Empty);
                OnStyleValueChanged(e);
            }
            catch (System.Exception ex)
            {
                ErrorProvider.SetError(colorCmbForeColor, ex.Message);
            }
        }

        private void colorCmbBorderColor_ModifiedChanged(object sender, System.EventArgs e)
        {
            try
            {
                ErrorProvider.SetError(colorCmbBorderColor, string.Empty);
                OnStyleValueChanged(e);
            }
            catch (System.Exception ex)
            {
                ErrorProvider.SetError(colorCmbBorderColor, ex.Message);
            }
        }

        private void colorCmbBackColor_ErrorDisappered(object sender, System.EventArgs e)
        {
            ErrorProvider.SetError(colorCmbBackColor, string.Empty);
        }

        /// <summary>
        /// The color combo reports its own errors, and the exception's message is shown next to it.
        /// </summary>
        private void colorCmbBackColor_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            ErrorProvider.SetError(colorCmbBackColor, e.GetException().Message);
        }

        private void colorCmbBackColor_Leave(object sender, System.EventArgs e)
        {
            // Leaving with an error still shown puts back the combo's restored color and clears
            // the error.
            if (ErrorProvider.GetError(colorCmbBackColor) != string.Empty)
            {
                colorCmbBackColor.Value = colorCmbBackColor.RestoredValue;
                ErrorProvider.SetError(colorCmbBackColor, string.Empty);
            }
        }

        private void colorCmbForeColor_ErrorDisappered(object sender, System.EventArgs e)
        {
            ErrorProvider.SetError(colorCmbForeColor, string.Empty);
        }

        private void colorCmbForeColor_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            ErrorProvider.SetError(colorCmbForeColor, e.GetException().Message);
        }

        private void colorCmbForeColor_Leave(object sender, System.EventArgs e)
        {
            if (ErrorProvider.GetError(colorCmbForeColor) != string.Empty)
            {
                colorCmbForeColor.Value = colorCmbForeColor.RestoredValue;
                ErrorProvider.SetError(colorCmbForeColor, string.Empty);
            }
        }

        private void colorCmbBorderColor_ErrorDisappered(object sender, System.EventArgs e)
        {
            ErrorProvider.SetError(colorCmbBorderColor, string.Empty);
        }

        private void colorCmbBorderColor_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            ErrorProvider.SetError(colorCmbBorderColor, e.GetException().Message);
        }

        private void colorCmbBorderColor_Leave(object sender, System.EventArgs e)
        {
            if (ErrorProvider.GetError(colorCmbBorderColor) != string.Empty)
            {
                colorCmbBorderColor.Value = colorCmbBorderColor.RestoredValue;
                ErrorProvider.SetError(colorCmbBorderColor, string.Empty);
            }
        }

        //SubStyle
        private void subStyleEditor_ValueChanged(object sender, System.EventArgs e)
        {
            if (lstSubStyles.SelectedIndex >= 0 && lstSubStyles.SelectedItem != null)
            {
                // The selected entry is matched by its trimmed display text. Text that matches
                // neither string changes nothing.
                if (lstSubStyles.SelectedItem.ToString().Trim() == SR.GetString("DateCalendarPage.TrailingStyle").Trim())
                {
                    // The `as` cast assigns null when the editor does not hold a SubStyle.
                    EditDropDownCalendar.TrailingStyle = subStyleEditor.Value as SubStyle;
                }
                else if (lstSubStyles.SelectedItem.ToString().Trim() == SR.GetString("DateCalendarPage.SelectionStyle").Trim())
                {
                    EditDropDownCalendar.SelectionStyle = subStyleEditor.Value as SubStyle;
                }
            }
        }

        private void lstSubStyles_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (lstSubStyles.SelectedIndex >= 0 && lstSubStyles.SelectedItem != null)
            {
                if (lstSubStyles.SelectedItem.ToString().Trim() == SR.GetString("DateCalendarPage.TrailingStyle").Trim())
                {
                    subStyleEditor.Value = EditDropDownCalendar.TrailingStyle;
                }
                else if (lstSubStyles.SelectedItem.ToString().Trim() == SR.GetString("DateCalendarPage.SelectionStyle").Trim())
                {
                    subStyleEditor.Value = EditDropDownCalendar.SelectionStyle;
                }
                else
                {
                    // An entry that matches neither sub-style empties the editor.
                    subStyleEditor.Value = null;
                }
            }
        }

        //DayOfWeek
        private DayOfWeekStyle CurrentWeekStyle
        {
            get
            {
                // Copies the editor values into the held DayOfWeekStyle object itself and returns
                // that same object, so reading this property changes the style that _weekdays
                // points to.
                if (_currentWeekStyle != null)
                {
                    _currentWeekStyle.DayName = txtDayName.Text;
                    // Needs an item selected in cmbReflectToTitle, or no name reaches Enum.Parse.
                    _currentWeekStyle.ReflectToTitle = (ReflectTitle)System.Enum.Parse(typeof(ReflectTitle), cmbReflectToTitle.SelectedItem.ToString());
                    _currentWeekStyle.SubStyle = subStyleEditorWeekdays.Value as SubStyle;
                    _currentWeekStyle.WeekFlags = CurrentWeekFlags;
                }
                return _currentWeekStyle;
            }
            set
            {
                // The object is kept by reference, so the getter later writes edits into the array
                // entry it came from.
                _currentWeekStyle = value;
                if (value != null)
                {
                    txtDayName.Text = value.DayName;
                    cmbReflectToTitle.SelectedItem = value.ReflectToTitle.ToString();
                    subStyleEditorWeekdays.Value = value.SubStyle;
                    CurrentWeekFlags = value.WeekFlags;
                }
            }
        }

        private WeekFlags CurrentWeekFlags
        {
            get
            {
                // Each checked item adds its bit. For example, items 0 and 5 checked give
                // FirstWeek | LastWeek, and nothing checked gives None.
                WeekFlags weekFlags = WeekFlags.None;
                if (clstWeekFlags.GetItemChecked(0))
                {
                    weekFlags |= WeekFlags.FirstWeek;
                }
                if (clstWeekFlags.GetItemChecked(1))
                {
                    weekFlags |= WeekFlags.SecondWeek;
                }
                if (clstWeekFlags.GetItemChecked(2))
                {
                    weekFlags |= WeekFlags.ThirdWeek;
                }
                if (clstWeekFlags.GetItemChecked(3))
                {
                    weekFlags |= WeekFlags.FourthWeek;
                }
                if (clstWeekFlags.GetItemChecked(4))
                {
                    weekFlags |= WeekFlags.FifthWeek;
                }
                if (clstWeekFlags.GetItemChecked(5))
                {
                    weekFlags |= WeekFlags.LastWeek;
                }
                return weekFlags;
            }
            set
            {
                // Runs only once the list is filled. The constructor adds all six items, which
                // indexes 0 to 5 need.
                if (clstWeekFlags.Items.Count > 0)
                {
                    clstWeekFlags.SetItemChecked(0, ((value & WeekFlags.FirstWeek) != 0));
                    clstWeekFlags.SetItemChecked(1, ((value & WeekFlags.SecondWeek) != 0));
                    clstWeekFlags.SetItemChecked(2, ((value & WeekFlags.ThirdWeek) != 0));
                    clstWeekFlags.SetItemChecked(3, ((value & WeekFlags.FourthWeek) != 0));
                    clstWeekFlags.SetItemChecked(4, ((value & WeekFlags.FifthWeek) != 0));
                    clstWeekFlags.SetItemChecked(5, ((value & WeekFlags.LastWeek) != 0));
                }
            }
        }

        private void btnSelectAll_Click(object sender, System.EventArgs e)
        {
            CurrentWeekFlags = WeekFlags.All;
            // A weekday must be selected, because the list's SelectedIndex is used as the array
            // index. OnLoad selects Sunday, index 0, for this reason.
            if (!_selectWeekdaysChanging)
            {
                // Reads CurrentWeekStyle, which copies the new flags and other editor values into
                // the current day's style before it is stored.
                _weekdays[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
                _weekdaysPreview[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
            }
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            CurrentWeekFlags = WeekFlags.None;
            if (!_selectWeekdaysChanging)
            {
                _weekdays[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
                _weekdaysPreview[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
            }
        }

        private void lstWeekdays_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Set while the day's style is loaded into the editors and cleared afterwards. The
            // Select All and Clear handlers check it before they store anything.
            _selectWeekdaysChanging = true;
            if (lstWeekdays.SelectedIndex >= 0 && lstWeekdays.SelectedItem != null)
            {
                CurrentWeekStyle = _weekdays[lstWeekdays.SelectedIndex];
            }
            _selectWeekdaysChanging = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the font the style editor still holds, the same font the CurrentStyle
                // setter disposes before each replacement, then the designer components, then the
                // base class.
                if (fontEditorFontStyle.Value != null)
                {
                    ((System.Drawing.Font)fontEditorFontStyle.Value).Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
