using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    // The weekday flags and the holiday tabs of the page: the members its designer wires and its other parts read,
    // as the holiday editor (HolidayEditorUserControl) holds them for the same controls. The page edits the
    // calendar's own HolidayStyles and ActiveHolidayStyles (EditDropDownCalendar), not copies.
    internal partial class DateCellTypeCalendarPage
    {
        #region Weekdays
        /// <summary>Stores the edited day name, title reflection, sub style and week flags into the selected weekday.</summary>
        private void RaiseWeekdaysValueChanged(object sender, EventArgs e)
        {
            if (!_selectWeekdaysChanging && lstWeekdays.SelectedIndex >= 0)
            {
                _weekdays[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
                _weekdaysPreview[lstWeekdays.SelectedIndex] = CurrentWeekStyle;
            }
        }

        /// <summary>ItemCheck comes before the check changes: it only marks the change; MouseUp and KeyUp store it.</summary>
        private void clstWeekFlags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            _weekFlagsChanged = true;
        }

        private void clstWeekFlags_MouseUp(object sender, MouseEventArgs e)
        {
            if (_weekFlagsChanged)
            {
                RaiseWeekdaysValueChanged(sender, e);
                _weekFlagsChanged = false;
            }
        }

        private void clstWeekFlags_KeyUp(object sender, KeyEventArgs e)
        {
            if (_weekFlagsChanged)
            {
                RaiseWeekdaysValueChanged(sender, e);
                _weekFlagsChanged = false;
            }
        }
        #endregion

        #region Holiday styles
        /// <summary>The first name "HolidayStyles" + n not in the list.</summary>
        private string SafeHolidayStyleName
        {
            get
            {
                int i;
                for (i = 1; i <= clstActiveHolidayStyles.Items.Count; i++)
                {
                    if (!clstActiveHolidayStyles.Items.Contains("HolidayStyles" + i.ToString()))
                    {
                        return "HolidayStyles" + i.ToString();
                    }
                }
                return "HolidayStyles" + i.ToString();
            }
        }

        /// <summary>Loads the selected style into the key, name and sub style editors (events off) and its holidays into the lists.</summary>
        private HolidayStyle CurrentHolidayStyle
        {
            get { return _currentHolidayStyle; }
            set
            {
                _currentHolidayStyle = value;
                _isValueChangedByUserTwo = false;
                if (clstActiveHolidayStyles.SelectedItem != null)
                {
                    this.txtKey.Text = clstActiveHolidayStyles.SelectedItem.ToString();
                    this.txtName.Text = value.Name;
                    this.subStyleEditorHoildayStyle.Value = value.SubStyle;
                    this.btnHolidaySettingAdd.Enabled = true;
                    _isValueChangedByUserTwo = true;
                    CurrentHolidays = value.Holidays;
                }
                else
                {
                    this.txtKey.Text = string.Empty;
                    this.txtName.Text = string.Empty;
                    this.subStyleEditorHoildayStyle.Value = new SubStyle();
                    this.btnHolidaySettingAdd.Enabled = false;
                    this.btnHolidaySettingDelete.Enabled = false;
                    this.btnActiveHolidayDelete.Enabled = false;
                    _isValueChangedByUserTwo = true;
                    CurrentHolidays = null;
                }
                _oldKey = this.txtKey.Text;
            }
        }

        /// <summary>Setting the holidays also loads their weekday policies and clears the holiday selection.</summary>
        private HolidayCollection CurrentHolidays
        {
            get { return _currentHolidays; }
            set
            {
                _currentHolidays = value;
                RefreshHolidaysList();
                CurrentWeekDays = value == null ? null : value.Weekdays;
                CurrentHoliday = null;
            }
        }

        private IHoliday CurrentHoliday
        {
            get { return _currentHoliday; }
            set
            {
                _currentHoliday = value;
                _isValueChangedByUserTwo = false;
                this.cmbDayType.SelectedItem = value == null ? null : value.GetType().Name;
                _isValueChangedByUserTwo = true;
                GetHolidayValue();
            }
        }

        /// <summary>Goes to Sunday (events off) and loads its policy.</summary>
        private Weekdays CurrentWeekDays
        {
            get { return _currentWeekdays; }
            set
            {
                _currentWeekdays = value;
                _isValueChangedByUserTwo = false;
                this.lstOverrideWeekdays.SelectedIndex = 0;
                this.clstHoildaysWeekFlags.SelectedIndex = -1;
                RefreshCurrentDayOfWeekHolidayPolicy();
                _isValueChangedByUserTwo = true;
            }
        }

        private DayOfWeekHolidayPolicy CurrentDayOfWeekHolidayPolicy
        {
            get { return _currentDayOfWeekHolidayPolicy; }
            set
            {
                _currentDayOfWeekHolidayPolicy = value;
                _isValueChangedByUserTwo = false;
                this.cmbOverride.SelectedItem = value.Override.ToString();
                _isValueChangedByUserTwo = true;
                CurrentWeekFlagsTwo = value.WeekFlags;
            }
        }

        /// <summary>The holiday week flags: items 0 to 5 are First to Fifth and Last week.</summary>
        private WeekFlags CurrentWeekFlagsTwo
        {
            get
            {
                WeekFlags result = WeekFlags.None;
                if (clstHoildaysWeekFlags.Items.Count >= 6)
                {
                    if (clstHoildaysWeekFlags.GetItemChecked(0)) result |= WeekFlags.FirstWeek;
                    if (clstHoildaysWeekFlags.GetItemChecked(1)) result |= WeekFlags.SecondWeek;
                    if (clstHoildaysWeekFlags.GetItemChecked(2)) result |= WeekFlags.ThirdWeek;
                    if (clstHoildaysWeekFlags.GetItemChecked(3)) result |= WeekFlags.FourthWeek;
                    if (clstHoildaysWeekFlags.GetItemChecked(4)) result |= WeekFlags.FifthWeek;
                    if (clstHoildaysWeekFlags.GetItemChecked(5)) result |= WeekFlags.LastWeek;
                }
                return result;
            }
            set
            {
                _isValueChangedByUserTwo = false;
                if (clstHoildaysWeekFlags.Items.Count >= 6)
                {
                    clstHoildaysWeekFlags.SetItemChecked(0, (value & WeekFlags.FirstWeek) != 0);
                    clstHoildaysWeekFlags.SetItemChecked(1, (value & WeekFlags.SecondWeek) != 0);
                    clstHoildaysWeekFlags.SetItemChecked(2, (value & WeekFlags.ThirdWeek) != 0);
                    clstHoildaysWeekFlags.SetItemChecked(3, (value & WeekFlags.FourthWeek) != 0);
                    clstHoildaysWeekFlags.SetItemChecked(4, (value & WeekFlags.FifthWeek) != 0);
                    clstHoildaysWeekFlags.SetItemChecked(5, (value & WeekFlags.LastWeek) != 0);
                }
                _isValueChangedByUserTwo = true;
            }
        }

        /// <summary>Lists the calendar's holiday style keys (null as ""), checks the active ones; with none, the setting tabs are off.</summary>
        private void RefreshHolidayStyleList()
        {
            _isValueChangedByUserTwo = false;
            this.clstActiveHolidayStyles.Items.Clear();
            HolidayStyleCollection styles = EditDropDownCalendar.HolidayStyles;
            if (styles.Count > 0)
            {
                for (int i = 0; i < styles.Count; i++)
                {
                    this.clstActiveHolidayStyles.Items.Insert(i, styles.GetKey(i) ?? "");
                }
                foreach (string activeKey in EditDropDownCalendar.ActiveHolidayStyles)
                {
                    int index = this.clstActiveHolidayStyles.Items.IndexOf(activeKey);
                    if (index >= 0)
                    {
                        this.clstActiveHolidayStyles.SetItemChecked(index, true);
                    }
                }
                this.tabHolidaySetting.Enabled = true;
                this.btnActiveHolidaySave.Enabled = true;
            }
            else
            {
                CurrentHolidayStyle = null;
                this.tabHolidaySetting.SelectedIndex = 0;
                this.tabHolidaySetting.Enabled = false;
                this.btnActiveHolidaySave.Enabled = false;
            }
            _isValueChangedByUserTwo = true;
        }

        private void RefreshHolidaysList()
        {
            _isValueChangedByUserTwo = false;
            this.lstHolidays.Items.Clear();
            if (CurrentHolidays != null && CurrentHolidays.Count > 0)
            {
                for (int i = 0; i < CurrentHolidays.Count; i++)
                {
                    this.lstHolidays.Items.Insert(i, CurrentHolidays[i].Name + "\t[" + CurrentHolidays[i].GetType().Name + "]");
                }
                this.cmbDayType.Enabled = true;
            }
            else
            {
                this.cmbDayType.Enabled = false;
            }
            _isValueChangedByUserTwo = true;
        }

        /// <summary>Loads the policy of the weekday selected in lstOverrideWeekdays (0 Sunday .. 6 Saturday).</summary>
        private void RefreshCurrentDayOfWeekHolidayPolicy()
        {
            if (CurrentWeekDays != null && lstOverrideWeekdays.SelectedIndex >= 0 && lstOverrideWeekdays.SelectedIndex <= 6)
            {
                CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[(System.DayOfWeek)lstOverrideWeekdays.SelectedIndex];
            }
        }

        /// <summary>Active styles = the checked keys.</summary>
        private void SetActiveHolidayStyles()
        {
            var active = new List<string>();
            for (int i = 0; i < this.clstActiveHolidayStyles.Items.Count; i++)
            {
                if (this.clstActiveHolidayStyles.GetItemChecked(i))
                {
                    active.Add(clstActiveHolidayStyles.Items[i].ToString());
                }
            }
            EditDropDownCalendar.ActiveHolidayStyles = active.ToArray();
        }

        /// <summary>Copies the property grid's values back into the selected holiday (a Holiday keeps month and day only).</summary>
        private void SetHolidayValue()
        {
            if (this.cmbDayType.SelectedIndex < 0 || cmbDayType.SelectedItem == null || CurrentHoliday == null || this.ppgEditor.SelectedObject == null)
            {
                return;
            }
            switch (cmbDayType.SelectedItem.ToString())
            {
                case "Holiday":
                    var hol = (Holiday)CurrentHoliday;
                    var holValue = (HolidaysValue)this.ppgEditor.SelectedObject;
                    hol.Name = holValue.Name;
                    hol.StartMonth = holValue.StartDate.Value.Month;
                    hol.StartDay = holValue.StartDate.Value.Day;
                    hol.EndMonth = holValue.EndDate.Value.Month;
                    hol.EndDay = holValue.EndDate.Value.Day;
                    break;
                case "ForceHoliday":
                    var forceHol = (ForceHoliday)CurrentHoliday;
                    var forceHolValue = (ForceHolidaysValue)this.ppgEditor.SelectedObject;
                    forceHol.Name = forceHolValue.Name;
                    forceHol.Start = forceHolValue.StartDate.Value;
                    forceHol.End = forceHolValue.EndDate.Value;
                    break;
                case "ForceWorkday":
                    var forceWorkday = (ForceWorkday)CurrentHoliday;
                    var forceWorkdayValue = (ForceWorkdaysValue)this.ppgEditor.SelectedObject;
                    forceWorkday.Name = forceWorkdayValue.Name;
                    forceWorkday.Start = forceWorkdayValue.StartDate.Value;
                    forceWorkday.End = forceWorkdayValue.EndDate.Value;
                    break;
            }
        }

        /// <summary>Shows the selected holiday in the property grid: date holidays through their value wrappers, weekday ones as they are.</summary>
        private void GetHolidayValue()
        {
            this.ppgEditor.SelectedObject = null;
            if (this.cmbDayType.SelectedIndex < 0 || cmbDayType.SelectedItem == null || CurrentHoliday == null)
            {
                return;
            }
            switch (cmbDayType.SelectedItem.ToString())
            {
                case "Holiday":
                    var hol = (Holiday)CurrentHoliday;
                    this.ppgEditor.SelectedObject = new HolidaysValue(hol.Name,
                        new DateTime(hol.HandyYear, hol.StartMonth, hol.StartDay), new DateTime(hol.HandyYear, hol.EndMonth, hol.EndDay));
                    break;
                case "ForceHoliday":
                    var forceHol = (ForceHoliday)CurrentHoliday;
                    this.ppgEditor.SelectedObject = new ForceHolidaysValue(forceHol.Name, forceHol.Start, forceHol.End);
                    break;
                case "ForceWorkday":
                    var forceWorkday = (ForceWorkday)CurrentHoliday;
                    this.ppgEditor.SelectedObject = new ForceWorkdaysValue(forceWorkday.Name, forceWorkday.Start, forceWorkday.End);
                    break;
                case "DayOfWeekHoliday":
                case "ForceDayOfWeekHoliday":
                case "ForceDayOfWeekWorkday":
                    this.ppgEditor.SelectedObject = CurrentHoliday;
                    break;
            }
        }

        private void clstActiveHolidayStyles_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isValueChangedByUserTwo)
            {
                return;
            }
            if (clstActiveHolidayStyles.SelectedIndex >= 0)
            {
                this.tabHolidaySetting.Enabled = true;
                this.btnActiveHolidayDelete.Enabled = true;
                if (clstActiveHolidayStyles.SelectedItem.ToString() != this.txtKey.Text)
                {
                    CurrentHolidayStyle = EditDropDownCalendar.HolidayStyles[clstActiveHolidayStyles.SelectedItem.ToString()];
                }
            }
            else
            {
                this.tabHolidaySetting.SelectedIndex = 0;
                this.tabHolidaySetting.Enabled = false;
                this.btnActiveHolidayDelete.Enabled = false;
            }
        }

        /// <summary>ItemCheck comes before the check changes: the clicked item counts as e.NewValue says.</summary>
        private void clstActiveHolidayStyles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!_isValueChangedByUserTwo)
            {
                return;
            }
            var active = new List<string>();
            for (int i = 0; i < this.clstActiveHolidayStyles.Items.Count; i++)
            {
                if (i != e.Index && clstActiveHolidayStyles.GetItemChecked(i))
                {
                    active.Add(clstActiveHolidayStyles.Items[i].ToString());
                }
            }
            if (e.NewValue == CheckState.Checked)
            {
                active.Add(clstActiveHolidayStyles.Items[e.Index].ToString());
            }
            EditDropDownCalendar.ActiveHolidayStyles = active.ToArray();
        }

        private void btnActiveHolidayAdd_Click(object sender, EventArgs e)
        {
            var key = SafeHolidayStyleName;
            EditDropDownCalendar.HolidayStyles.Add(key, new HolidayStyle(key, new HolidayCollection(new Weekdays()), new SubStyle()));
            RefreshHolidayStyleList();
            clstActiveHolidayStyles.SelectedItem = key;
            _oldKey = key;
        }

        /// <summary>Removes the selected style (by list index: the list holds the keys in collection order) and selects the one now in its place.</summary>
        private void btnActiveHolidayDelete_Click(object sender, EventArgs e)
        {
            if (clstActiveHolidayStyles.SelectedIndex < 0 || clstActiveHolidayStyles.SelectedItem == null)
            {
                return;
            }
            ErrorProvider.SetError(txtKey, string.Empty);
            int selectedIndex = clstActiveHolidayStyles.SelectedIndex;
            EditDropDownCalendar.HolidayStyles.RemoveAt(selectedIndex);
            RefreshHolidayStyleList();
            SetActiveHolidayStyles();
            int max = this.clstActiveHolidayStyles.Items.Count;
            if (max > 0)
            {
                clstActiveHolidayStyles.SelectedIndex = selectedIndex >= max ? max - 1 : selectedIndex;
            }
            else
            {
                this.btnActiveHolidayDelete.Enabled = false;
                this.btnHolidaySettingDelete.Enabled = false;
                CurrentHolidayStyle = null;
                this.tabHolidaySetting.SelectedIndex = 0;
                this.tabHolidaySetting.Enabled = false;
            }
        }

        /// <summary>Replaces the styles with those of a file; a file that can't be read leaves none and shows why.</summary>
        private void btnActiveHolidayLoad_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            EditDropDownCalendar.HolidayStyles = null;
            EditDropDownCalendar.ActiveHolidayStyles = null;
            RefreshHolidayStyleList();
            try
            {
                EditDropDownCalendar.HolidayStyles = HolidayStyleCollection.Load(openFileDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SR.GetString(CultureInfo.CurrentCulture, "Calendar.LoadHolidays.ErrorDialog.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            RefreshHolidayStyleList();
            if (clstActiveHolidayStyles.Items.Count > 0)
            {
                this.tabHolidaySetting.Enabled = true;
                clstActiveHolidayStyles.SelectedIndex = 0;
            }
            else
            {
                this.tabHolidaySetting.SelectedIndex = 0;
                this.tabHolidaySetting.Enabled = false;
            }
        }

        private void btnActiveHolidaySave_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            try
            {
                HolidayStyleCollection.Save(EditDropDownCalendar.HolidayStyles, saveFileDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, SR.GetString(CultureInfo.CurrentUICulture, "Calendar.SaveHolidays.ErrorDialog.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Renames the style to the typed key in its place; a key in use or an empty one is marked as an error and not taken.</summary>
        private void txtKey_TextChanged(object sender, EventArgs e)
        {
            ErrorProvider.SetError(txtKey, string.Empty);
            if (!_isValueChangedByUserTwo)
            {
                return;
            }
            HolidayStyleCollection styles = EditDropDownCalendar.HolidayStyles;
            if (!string.IsNullOrEmpty(this.txtKey.Text))
            {
                if (styles.ContainsKey(this.txtKey.Text))
                {
                    ErrorProvider.SetError(txtKey, SR.GetString(CultureInfo.CurrentUICulture, "Error.InvalidValue", "Key"));
                }
                else
                {
                    int oldIndex = styles.IndexOf(_oldKey);
                    styles.Remove(_oldKey);
                    styles.Insert(oldIndex, this.txtKey.Text, CurrentHolidayStyle);
                    RefreshHolidayStyleList();
                    clstActiveHolidayStyles.SelectedItem = this.txtKey.Text;
                    _oldKey = this.txtKey.Text;
                }
            }
            else if (CurrentHolidayStyle != null)
            {
                ErrorProvider.SetError(txtKey, SR.GetString(CultureInfo.CurrentUICulture, "Error.InvalidValue", "Key"));
            }
        }

        private void txtName_TextChanged(object sender, EventArgs e)
        {
            if (_isValueChangedByUserTwo)
            {
                CurrentHolidayStyle.Name = this.txtName.Text;
            }
        }

        private void subStyleEditorHoildayStyle_ValueChanged(object sender, EventArgs e)
        {
            if (_isValueChangedByUserTwo)
            {
                CurrentHolidayStyle.SubStyle = this.subStyleEditorHoildayStyle.Value as SubStyle;
            }
        }
        #endregion

        #region Holidays of a style
        private void lstHolidays_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isValueChangedByUserTwo)
            {
                return;
            }
            if (lstHolidays.SelectedIndex >= 0)
            {
                if (CurrentHolidays != null)
                {
                    CurrentHoliday = CurrentHolidays[lstHolidays.SelectedIndex];
                }
                this.btnHolidaySettingDelete.Enabled = true;
            }
            else
            {
                this.btnHolidaySettingDelete.Enabled = false;
            }
        }

        /// <summary>A new entry is a one-day Holiday on today's month and day, selected.</summary>
        private void btnHolidaySettingAdd_Click(object sender, EventArgs e)
        {
            CurrentHoliday = new Holiday(string.Empty, DateTime.Today.Month, DateTime.Today.Day, DateTime.Today.Month, DateTime.Today.Day);
            CurrentHolidays.Add(CurrentHoliday);
            this.RefreshHolidaysList();
            lstHolidays.SelectedIndex = CurrentHolidays.IndexOf(CurrentHoliday);
        }

        private void btnHolidaySettingDelete_Click(object sender, EventArgs e)
        {
            if (lstHolidays.SelectedIndex < 0)
            {
                return;
            }
            int selectedIndex = lstHolidays.SelectedIndex;
            this.CurrentHolidays.RemoveAt(selectedIndex);
            RefreshHolidaysList();
            if (lstHolidays.Items.Count > 0)
            {
                lstHolidays.SelectedIndex = selectedIndex >= lstHolidays.Items.Count ? lstHolidays.Items.Count - 1 : selectedIndex;
            }
            else
            {
                this.btnHolidaySettingDelete.Enabled = false;
                CurrentHoliday = null;
            }
        }

        /// <summary>A new day type replaces the selected entry with a new holiday of that type (name and dates not kept).</summary>
        private void cmbDayType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isValueChangedByUserTwo || this.cmbDayType.SelectedIndex < 0)
            {
                return;
            }
            switch (cmbDayType.SelectedItem.ToString())
            {
                case "Holiday":
                    CurrentHoliday = new Holiday(string.Empty, DateTime.Today.Month, DateTime.Today.Day);
                    break;
                case "ForceHoliday":
                    CurrentHoliday = new ForceHoliday(string.Empty, DateTime.Today);
                    break;
                case "ForceWorkday":
                    CurrentHoliday = new ForceWorkday(string.Empty, DateTime.Today);
                    break;
                case "DayOfWeekHoliday":
                    CurrentHoliday = new DayOfWeekHoliday();
                    break;
                case "ForceDayOfWeekHoliday":
                    CurrentHoliday = new ForceDayOfWeekHoliday();
                    break;
                case "ForceDayOfWeekWorkday":
                    CurrentHoliday = new ForceDayOfWeekWorkday();
                    break;
                default:
                    CurrentHoliday = null;
                    break;
            }
            if (lstHolidays.SelectedIndex >= 0 && lstHolidays.SelectedItem != null)
            {
                int selectedIndex = lstHolidays.SelectedIndex;
                CurrentHolidays.RemoveAt(selectedIndex);
                CurrentHolidays.Insert(selectedIndex, CurrentHoliday);
                RefreshHolidaysList();
                _isValueChangedByUserTwo = false;
                lstHolidays.SelectedIndex = selectedIndex;
                _isValueChangedByUserTwo = true;
            }
        }

        private void ppgEditor_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (_isValueChangedByUserTwo && this.cmbDayType.SelectedIndex >= 0)
            {
                this.SetHolidayValue();
                // only the name shows in the list
                if (e.ChangedItem.Label == "Name")
                {
                    this.RefreshHolidaysList();
                }
            }
        }
        #endregion

        #region Holiday policy
        private void lstOverrideWeekdays_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_isValueChangedByUserTwo)
            {
                RefreshCurrentDayOfWeekHolidayPolicy();
            }
        }

        /// <summary>ItemCheck comes before the check changes: it only marks the change; MouseUp and KeyUp store it.</summary>
        private void clstOverrideWeekFlags_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (_isValueChangedByUserTwo)
            {
                _weekFlagsTwoChanged = true;
            }
        }

        private void clstOverrideWeekFlags_MouseUp(object sender, MouseEventArgs e)
        {
            if (_weekFlagsTwoChanged && _isValueChangedByUserTwo)
            {
                CurrentDayOfWeekHolidayPolicyChanged(sender, e);
                _weekFlagsTwoChanged = false;
            }
        }

        private void clstOverrideWeekFlags_KeyUp(object sender, KeyEventArgs e)
        {
            if (_weekFlagsTwoChanged && _isValueChangedByUserTwo)
            {
                CurrentDayOfWeekHolidayPolicyChanged(sender, e);
                _weekFlagsTwoChanged = false;
            }
        }

        private void btnWeekFlagsSelectAll_Click(object sender, EventArgs e)
        {
            if (this.CurrentDayOfWeekHolidayPolicy.WeekFlags != WeekFlags.All)
            {
                this.CurrentWeekFlagsTwo = WeekFlags.All;
                this.CurrentDayOfWeekHolidayPolicyChanged(sender, e);
            }
        }
        #endregion
    }
}
