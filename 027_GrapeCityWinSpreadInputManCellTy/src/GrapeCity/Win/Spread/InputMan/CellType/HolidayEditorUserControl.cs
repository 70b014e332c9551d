/*
 * A WinForms editor for a keyed collection of holiday styles and for which of those styles are
 * active. Each style holds a holiday list and a per-weekday policy, and the editor lets the user
 * add, rename, delete, load and save styles and edit each style's holidays. Selecting a key in the
 * style list cascades through chained setters: the style fills the key, name and sub-style boxes,
 * its holidays fill the holiday list, and its Weekdays fill the weekday policy controls. A chosen
 * holiday is shown in the property grid, directly or through a small wrapper whose edits
 * SetHolidayValue copies back. The shared flag _isValueChangedByUserTwo is cleared around every
 * programmatic control update so that the event handlers ignore changes the code makes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// HolidayEditorUserControl.
	/// </summary>
	internal class HolidayEditorUserControl : UserControl
	{



		/// <summary>
		/// About HolidayValue,  Holidays string format.
		/// Holidays[].Start = "2007-7-28"
		/// Holidays[].End = "2007-7-31"
		/// </summary>
		class ForceHolidaysValue
		{
			private string _name;
			private DateTime? _startDate;
			private DateTime? _endDate;

			/// <summary>
			/// ForceHolidaysValue
			/// </summary>
			public ForceHolidaysValue(string name, DateTime? startDate, DateTime? endDate)
			{
				// The property grid edits this wrapper in place of a ForceHoliday, and
				// SetHolidayValue copies Name and any non-null date back to the real holiday.
				Name = name;
				StartDate = startDate;
				EndDate = endDate;
			}

			/// <summary>
			/// Name
			/// </summary>
			/// <value>A string representing the holiday name.</value>
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			/// <summary>
			/// StartDate
			/// </summary>
			/// <value>A DateTime representing the start date and time.</value>
			[TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
			public DateTime? StartDate
			{
				get
				{
					return _startDate;
				}
				set
				{
					// The inequality test only skips a redundant store, because no notification or
					// other side effect follows the assignment.
					if (_startDate != value)
					{
						_startDate = value;
					}
				}
			}

			/// <summary>
			/// EndDate
			/// </summary>
			/// <value>A DateTime representing the end date and time.</value>
			[TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
			public DateTime? EndDate
			{
				get
				{
					return _endDate;
				}
				set
				{
					if (_endDate != value)
					{
						_endDate = value;
					}
				}
			}
		}

		/// <summary>
		/// About ForceWorkdaysValue,  Holidays string format.
		/// Holidays[].Start = "2007-7-28"
		/// Holidays[].End = "2007-7-31"
		/// </summary>
		class ForceWorkdaysValue
		{
			private string _name;
			private DateTime? _startDate;
			private DateTime? _endDate;

			/// <summary>
			/// ForceWorkdaysValue
			/// </summary>
			public ForceWorkdaysValue(string name, DateTime? startDate, DateTime? endDate)
			{
				// This has the same shape as ForceHolidaysValue but stands in for a ForceWorkday.
				// Its dates use the same full-date converter, so they show with the year, as
				// yyyy-M-d.
				_name = name;
				StartDate = startDate;
				EndDate = endDate;
			}

			/// <summary>
			/// Name
			/// </summary>
			/// <value>A string representing the holiday name.</value>
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			/// <summary>
			/// StartDate
			/// </summary>
			/// <value>A DateTime representing the start date and time.</value>
			[TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
			public DateTime? StartDate
			{
				get
				{
					return _startDate;
				}
				set
				{
					if (_startDate != value)
					{
						_startDate = value;
					}
				}
			}

			/// <summary>
			/// EndDate
			/// </summary>
			/// <value>A DateTime representing the end date and time.</value>
			[TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
			public DateTime? EndDate
			{
				get
				{
					return _endDate;
				}
				set
				{
					if (_endDate != value)
					{
						_endDate = value;
					}
				}
			}
		}

		/// <summary>
		/// About HolidayValue,  Holidays string format.
		/// Holidays[].Start = "7-28" (M-d)
		/// Holidays[].End = "7-31"
		/// </summary>
		[Obfuscation(Exclude = true)]
		class HolidaysValue
		{
			private string _name;
			private DateTime? _startDate;
			private DateTime? _endDate;

			/// <summary>
			/// HolidaysValue
			/// </summary>
			public HolidaysValue(string name, DateTime? startDate, DateTime? endDate)
			{
				// Only the month and day of these dates are kept. SetHolidayValue copies Month and
				// Day back to the Holiday, and the year comes from Holiday.HandyYear or from
				// HandyLeapYear when text is parsed.
				Name = name;
				StartDate = startDate;
				EndDate = endDate;
			}

			/// <summary>
			/// Name
			/// </summary>
			/// <value>A string representing the holiday name.</value>
			public string Name
			{
				get
				{
					return _name;
				}
				set
				{
					_name = value;
				}
			}

			/// <summary>
			/// StartDate
			/// </summary>
			/// <value>A DateTime representing the start date and time.</value>
			[Editor("Design.DateTypeEditor,GrapeCity.Win.PluginInputMan.Design", typeof(UITypeEditor))]
			[TypeConverter(typeof(DateTimeExConverterForHolidaysValue))]
			public DateTime? StartDate
			{
				get
				{
					return _startDate;
				}
				set
				{
					if (_startDate != value)
					{
						_startDate = value;
					}
				}
			}

			/// <summary>
			/// EndDate
			/// </summary>
			/// <value>A DateTime representing the end date and time.</value>
			[Editor("Design.DateTypeEditor,GrapeCity.Win.PluginInputMan.Design", typeof(UITypeEditor))]
			[TypeConverter(typeof(DateTimeExConverterForHolidaysValue))]
			public DateTime? EndDate
			{
				get
				{
					return _endDate;
				}
				set
				{
					if (_endDate != value)
					{
						_endDate = value;
					}
				}
			}

			/// <summary>
			/// Gets the handy leap year.
			/// </summary>
			/// <value>The handy leap year.</value>
			[Browsable(false)]
			public static int HandyLeapYear
			{
				get
				{
					// The search steps outward from the current year, trying year - i before year
					// + i at each distance i, so the nearest leap year wins and the earlier one
					// wins a tie. For example, one year after a leap year, i = 1 returns the
					// previous year. A leap year is needed so that a month-day of 2-29 can be held
					// in a DateTime.
					int year = DateTime.Now.Year;
					for (int i = 0; ((year - i) >= DateTime.MinValue.Year) || ((year + i) <= DateTime.MaxValue.Year); i++)
					{
						if (((year - i) >= DateTime.MinValue.Year) && DateTime.IsLeapYear(year - i))
						{
							return year - i;
						}
						if (((year + i) <= DateTime.MaxValue.Year) && DateTime.IsLeapYear(year + i))
						{
							return year + i;
						}
					}
					// This return is reached only if no leap year lies anywhere between
					// DateTime.MinValue.Year and DateTime.MaxValue.Year.
					return year;
				}
			}
		}

		private class DateTimeExConverterForForceHolidaysValue : DateTimeExConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == typeof(string))
				{
					// A null or non-DateTime value yields a null Nullable here and is shown as an
					// empty string.
					DateTime? dt = value as DateTime?;
					if (dt.HasValue)
					{
						// The full year-month-day form is shown because ForceHoliday and
						// ForceWorkday keep the whole date.
						return dt.Value.ToString("yyyy-M-d", culture);
					}
					return string.Empty;
				}
				// Every destination type other than string is left to DateTimeExConverter.
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		private class DateTimeExConverterForHolidaysValue : DateTimeExConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				// A boxed null does not match `is DateTime?`, so a null value falls through to the
				// base converter rather than reaching the empty-string branch.
				if ((value is DateTime?) && (destinationType == typeof(string)))
				{
					if (value != null)
					{
						// The year is left out because HolidaysValue dates carry only a meaningful
						// month and day.
						return ((DateTime)value).ToString("M-d", culture);
					}
					return string.Empty;
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context,CultureInfo culture, object value)
			{
				string dt = value as string;
				if (dt != null)
				{
					dt = dt.Trim();
					// Blank text, or the localized text for no value, clears the date to null.
					if ((dt.Length == 0) || (dt == SR.GetString(CultureInfo.CurrentCulture, "FormatList.NullString")))
					{
						return null;
					}
					try
					{
						// DateTime.Parse uses the current culture here, so text that already
						// contains a year is taken as it stands.
						return DateTime.Parse(dt);
					}
					catch (FormatException)
					{
						// Month-day text such as 2-29 fails to parse on its own. It is retried
						// with a leap year prefixed, so February 29 also parses. If the retry
						// fails, the FormatException propagates to the caller.
						dt = HolidaysValue.HandyLeapYear.ToString() + "-" + dt;
						return DateTime.Parse(dt);
					}
				}
				// Values that are not strings are left to DateTimeExConverter.
				return base.ConvertFrom(context, culture, value);
			}
		}
		#region Field

		// 編集情報を保持しています
		HolidayStyleCollection _holidayStyles;

		// アクティブ情報を保持しています
		string[] _activeHolidayStyles;

		// 選択中のスタイル
		HolidayStyle _currentHolidayStyle;
		// 選択中の祝日情報
		HolidayCollection _currentHolidays;
		// 選択中の祝日
		IHoliday _currentHoliday;
		// 選択中の週間情報
		Weekdays _currentWeekdays;

		// 選択中の曜日固有情報
		DayOfWeekHolidayPolicy _currentDayOfWeekHolidayPolicy;

		/// <summary>
		/// 【細工】
		/// for：WeekFlagsのOverrideのチェックノブが正しく更新されない
		/// </summary>
		bool _weekFlagsTwoChanged;

		/// <summary>
		/// 【細工】
		/// 過渡的な時系列でデータテーブルの情報が更新されるのを防止するため、スタイル変更時にはデータテーブルのイベントを受け付けないようにする
		/// </summary>
		bool _isValueChangedByUserTwo = true;

		/// <summary>
		/// 前回入力されていたキー文字列を記憶しています
		/// </summary>
		string _oldKey = string.Empty;

		/// <summary>
		/// This container owns errorProvider1 and is released in Dispose.
		/// </summary>
		private IContainer components;
		private TabControl tabHolidaySetting;
		private TabPage tabPageHolidayStyle;
		private SubStyleEditor subStyleEditorHolidayStyle;
		private TextBox txtName;
		private TextBox txtKey;
		private Label lblHolidayStyleName;
		private Label lblKey;
		private TabPage tabPageHolidaySetting;
		private PropertyGrid ppgEditor;
		private ComboBox cmbDayType;
		private Label lblDayType;
		private Button btnHolidaySettingDelete;
		private Button btnHolidaySettingAdd;
		private ListBox lstHolidays;
		private TabPage tabPageHolidayPolicy;
		private Button btnHolidayPolicyClear;
		private Button btnHolidayPolicySelectAll;
		private CheckedListBox clstHolidaysWeekFlags;
		private Label lblHolidaysWeekflags;
		private ComboBox cmbOverride;
		private Label lblOverride;
		private ListBox lstOverrideWeekdays;
		private Label lblOverrideWeekdays;
		private GroupBox grpActiveHolidayStyle;
		private Button btnActiveHolidaySave;
		private Button btnActiveHolidayLoad;
		private Button btnActiveHolidayDelete;
		private Button btnActiveHolidayAdd;
		private CheckedListBox clstActiveHolidayStyles;
		private SaveFileDialog saveFileDialog;
		private OpenFileDialog openFileDialog;
		private ErrorProvider errorProvider1;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="HolidayEditorUserControl"/> class.
		/// </summary>
		public HolidayEditorUserControl()
		{
			// The designer layout must exist before the combo boxes and lists below are filled and
			// relabelled.
			InitializeComponent();

			openFileDialog.Filter = "XML Files(*.xml)|*.xml";
			saveFileDialog.DefaultExt = "xml";
			saveFileDialog.Filter = "XML Files(*.xml)|*.xml";
			cmbDayType.Items.Clear();
			cmbDayType.DropDownStyle = ComboBoxStyle.DropDownList;
			// These strings are holiday class names. The CurrentHoliday setter selects one by
			// GetType().Name, and several switches compare against them, so each must match its
			// class name exactly.
			this.cmbDayType.Items.AddRange(new object[] { "Holiday", "ForceHoliday", "ForceWorkday", "DayOfWeekHoliday", "ForceDayOfWeekHoliday", "ForceDayOfWeekWorkday" });
			cmbOverride.Items.Clear();
			cmbOverride.DropDownStyle = ComboBoxStyle.DropDownList;
			// The enum names are listed so that CurrentDayOfWeekHolidayPolicyChanged can turn the
			// selected text back into a HolidayOverride with Enum.Parse.
			this.cmbOverride.Items.AddRange(Enum.GetNames(typeof(HolidayOverride)));
			cmbOverride.SelectedIndex = 0;

			this.lstOverrideWeekdays.Items.Clear();
			// The order Sunday to Saturday is relied on: list index 0 to 6 maps to those weekdays
			// in RefreshCurrentDayOfWeekHolidayPolicy and CurrentDayOfWeekHolidayPolicyChanged.
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Sunday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Monday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Tuesday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Wednesday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Thursday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Friday"));
			this.lstOverrideWeekdays.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "Weekdays.Saturday"));

			this.clstHolidaysWeekFlags.Items.Clear();
			// Item positions 0 to 5 map to FirstWeek through LastWeek in CurrentWeekFlagsTwo, so
			// this order must not change.
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.FirstWeek"));
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.SecondWeek"));
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.ThirdWeek"));
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.FourthWeek"));
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.FifthWeek"));
			this.clstHolidaysWeekFlags.Items.Add(SR.GetString(CultureInfo.CurrentUICulture, "WeekFlags.LastWeek"));

			this.tabPageHolidayPolicy.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.tabPageHoildayPolicy");
			this.tabPageHolidaySetting.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.tabPageHoildaySetting");
			this.tabPageHolidayStyle.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.tabPageHoildayStyle");

			// No styles are assigned yet at this point, so the refresh takes its empty branch,
			// clears the style fields and disables the tabs.
			RefreshHolidayStyleList();
			if (clstActiveHolidayStyles.Items.Count > 0)
			{
				clstActiveHolidayStyles.SelectedIndex = 0;
			}
			this.btnHolidaySettingDelete.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHolidaySettingDelete");
			this.btnHolidaySettingAdd.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHolidaySettingAdd");
			this.btnActiveHolidayAdd.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnActiveHolidayAdd");
			this.btnActiveHolidayDelete.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnActiveHolidayDelete");
			this.btnActiveHolidaySave.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnActiveHolidaySave");
			this.btnActiveHolidayLoad.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnActiveHolidayLoad");
			this.lblKey.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblKey");
			this.lblHolidayStyleName.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblHoildayStyleName");
			this.btnHolidaySettingAdd.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHolidaySettingAdd");
			this.btnHolidaySettingDelete.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHolidaySettingDelete");
			this.lblDayType.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblDayType");
			this.lblOverrideWeekdays.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblOverrideWeekdays");
			this.lblOverride.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblOverride");
			this.lblHolidaysWeekflags.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.lblHolidaysWeekflags");
			this.btnHolidayPolicySelectAll.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHolidayPolicySelectAll");
			this.btnHolidayPolicyClear.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.btnHoildayPolicyClear");
			this.grpActiveHolidayStyle.Text = SR.GetString(CultureInfo.CurrentUICulture, "DateCalendarPage.grpActiveHoildayStyle");

		}
		#endregion

		#region Property

		/// <summary>
		/// Value
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public HolidayStyleCollection HolidayStyles
		{
			get
			{
				return _holidayStyles;
			}
			set
			{
				// Assigning null gives an empty collection rather than a null one, so later calls
				// such as HolidayStyles.Add do not need a null check.
				if (value == null)
				{
					_holidayStyles = new HolidayStyleCollection();
				}
				else
				{
					// Each style is stored as its Clone() under the same key and at the same
					// position, so list index i and collection index i refer to the same style.
					var temp = new HolidayStyleCollection();
					for (int i = 0; i < value.Count; i++)
					{
						temp.Add(value.Keys[i], value[i].Clone() as HolidayStyle);
					}
					_holidayStyles = temp;
				}

				// The key list is rebuilt and its first entry is selected, which loads that style
				// into the tabs through the selection handler.
				RefreshHolidayStyleList();
				if (clstActiveHolidayStyles.Items.Count > 0)
				{
					clstActiveHolidayStyles.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// Value
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] ActiveHolidayStyles
		{
			get
			{
				// The array is created lazily, so readers always get an array, possibly empty, and
				// never null.
				if (_activeHolidayStyles == null)
				{
					_activeHolidayStyles = new string[0];
				}
				return _activeHolidayStyles;
			}
			set
			{
				if (value == null)
				{
					value = new string[0];
				}
				// The array is copied, so later changes to the caller's array do not reach this
				// control. The getter, however, returns the stored array itself.
				var temp = new string[value.Length];
				for (int i = 0; i < value.Length; i++)
				{
					temp[i] = value[i];
				}
				_activeHolidayStyles = temp;

				// While suppression is on, as in SetActiveHolidayStyles and the ItemCheck handler,
				// only the array is replaced and the check boxes are left alone.
				if (_isValueChangedByUserTwo)
				{
					RefreshHolidayStyleList();
					if (clstActiveHolidayStyles.Items.Count > 0)
					{
						clstActiveHolidayStyles.SelectedIndex = 0;
					}
				}
			}
		}

		/// <summary>
		/// 安全なスタイル名を取得します。
		/// </summary>
		string SafeHolidayStyleName
		{
			get
			{
				// Returns the first name HolidayStylesN, with N counted from 1, that is not in the
				// list. For example, with HolidayStyles1 and HolidayStyles3 present, N = 2 is
				// returned.
				int i = 0;
				for (i = 1; i <= clstActiveHolidayStyles.Items.Count; i++)
				{
					if (!clstActiveHolidayStyles.Items.Contains("HolidayStyles" + i.ToString()))
					{
						return "HolidayStyles" + i.ToString();
					}
				}
				// When the loop finds every N from 1 to Count already taken, i equals Count + 1.
				// That name cannot be taken too, because the list has only Count entries.
				return "HolidayStyles" + i.ToString();
			}
		}

		/// <summary>
		/// 該当のHolidayStyle
		/// </summary>
		HolidayStyle CurrentHolidayStyle
		{
			get
			{
				return _currentHolidayStyle;
			}
			set
			{
				_currentHolidayStyle = value;
				// With a selected key, the value must be non-null. Without a selection, the fields
				// are emptied and the add and delete buttons are disabled.
				if (clstActiveHolidayStyles.SelectedItem != null)
				{
					// Suppression keeps txtKey_TextChanged from treating this fill as a rename and
					// keeps txtName and the sub-style handlers from writing back.
					_isValueChangedByUserTwo = false;
					this.txtKey.Text = clstActiveHolidayStyles.SelectedItem.ToString();

					this.txtName.Text = value.Name;
					this.subStyleEditorHolidayStyle.Value = value.SubStyle;
					this.btnHolidaySettingAdd.Enabled = true;
					_isValueChangedByUserTwo = true;
					// 祝日一覧
					CurrentHolidays = value.Holidays;
				}
				else
				{
					_isValueChangedByUserTwo = false;
					this.txtKey.Text = string.Empty;

					this.txtName.Text = string.Empty;
					this.subStyleEditorHolidayStyle.Value = new SubStyle();
					this.btnHolidaySettingAdd.Enabled = false;
					this.btnHolidaySettingDelete.Enabled = false;
					this.btnActiveHolidayDelete.Enabled = false;
					_isValueChangedByUserTwo = true;
					CurrentHolidays = null;
				}
				// _oldKey records the key currently shown, and txtKey_TextChanged uses it to find
				// the entry to rename.
				_oldKey = this.txtKey.Text;
			}
		}

		/// <summary>
		/// 該当のHolidays
		/// </summary>
		HolidayCollection CurrentHolidays
		{
			get
			{
				return _currentHolidays;
			}
			set
			{
				// This setter cascades: the holiday list is redrawn, the weekday policies are
				// loaded, and the selected holiday is cleared, which also empties the property
				// grid.
				_currentHolidays = value;
				RefreshHolidaysList();
				if (value != null)
				{
					CurrentWeekDays = value.Weekdays;
				}
				else
				{
					CurrentWeekDays = null;
				}
				CurrentHoliday = null;
			}
		}


		/// <summary>
		/// 該当のIHoliday
		/// </summary>
		IHoliday CurrentHoliday
		{
			get
			{
				return _currentHoliday;
			}

			set
			{
				_currentHoliday = value;
				// The day-type combo is set under suppression so that
				// cmbDayType_SelectedIndexChanged does not swap the holiday for a fresh one of the
				// same type.
				_isValueChangedByUserTwo = false;
				this.cmbDayType.SelectedItem = value == null ? null : value.GetType().Name;
				_isValueChangedByUserTwo = true;
				// The property grid is rebuilt from the newly chosen holiday, or emptied when the
				// holiday is null.
				GetHolidayValue();
			}
		}


		Weekdays CurrentWeekDays
		{
			get
			{
				return _currentWeekdays;
			}
			set
			{
				_currentWeekdays = value;
				// Each new Weekdays starts on the first weekday row with no week-flag row
				// highlighted, and then loads that day's policy.
				_isValueChangedByUserTwo = false;
				this.lstOverrideWeekdays.SelectedIndex = 0;
				this.clstHolidaysWeekFlags.SelectedIndex = -1;
				RefreshCurrentDayOfWeekHolidayPolicy();
				_isValueChangedByUserTwo = true;
			}
		}

		DayOfWeekHolidayPolicy CurrentDayOfWeekHolidayPolicy
		{
			get
			{
				return _currentDayOfWeekHolidayPolicy;
			}
			set
			{
				_currentDayOfWeekHolidayPolicy = value;
				_isValueChangedByUserTwo = false;
				// cmbOverride is set under suppression because its SelectedIndexChanged handler
				// would otherwise build and store a new policy.
				this.cmbOverride.SelectedItem = value.Override.ToString();
				_isValueChangedByUserTwo = true;
				// The week-flag check boxes are filled last. Their setter handles its own
				// suppression.
				CurrentWeekFlagsTwo = value.WeekFlags;
			}
		}

		WeekFlags CurrentWeekFlagsTwo
		{
			get
			{
				// Checked rows are OR-ed into a flag value. For example, rows 0 and 5 checked give
				// FirstWeek | LastWeek. With fewer than six rows the result is 0.
				WeekFlags result = 0;
				if (clstHolidaysWeekFlags.Items.Count >= 6)
				{
					if (clstHolidaysWeekFlags.GetItemChecked(0))
					{
						result |= WeekFlags.FirstWeek;
					}
					if (clstHolidaysWeekFlags.GetItemChecked(1))
					{
						result |= WeekFlags.SecondWeek;
					}
					if (clstHolidaysWeekFlags.GetItemChecked(2))
					{
						result |= WeekFlags.ThirdWeek;
					}
					if (clstHolidaysWeekFlags.GetItemChecked(3))
					{
						result |= WeekFlags.FourthWeek;
					}
					if (clstHolidaysWeekFlags.GetItemChecked(4))
					{
						result |= WeekFlags.FifthWeek;
					}
					if (clstHolidaysWeekFlags.GetItemChecked(5))
					{
						result |= WeekFlags.LastWeek;
					}
				}
				return result;
			}
			set
			{
				_isValueChangedByUserTwo = false;
				// Setting the checks under suppression keeps clstOverrideWeekFlags_ItemCheck from
				// marking a user change.
				if (clstHolidaysWeekFlags.Items.Count > 0)
				{
					clstHolidaysWeekFlags.SetItemChecked(0, ((value & WeekFlags.FirstWeek) == WeekFlags.FirstWeek));
					clstHolidaysWeekFlags.SetItemChecked(1, ((value & WeekFlags.SecondWeek) == WeekFlags.SecondWeek)); ;
					clstHolidaysWeekFlags.SetItemChecked(2, ((value & WeekFlags.ThirdWeek) == WeekFlags.ThirdWeek));
					clstHolidaysWeekFlags.SetItemChecked(3, ((value & WeekFlags.FourthWeek) == WeekFlags.FourthWeek));
					clstHolidaysWeekFlags.SetItemChecked(4, ((value & WeekFlags.FifthWeek) == WeekFlags.FifthWeek));
					clstHolidaysWeekFlags.SetItemChecked(5, ((value & WeekFlags.LastWeek) == WeekFlags.LastWeek));
				}
				_isValueChangedByUserTwo = true;
			}
		}
		#endregion

		#region PrivateMethod

		private void RefreshHolidayStyleList()
		{
			// Rebuilds the key list from HolidayStyles in collection order and re-checks the keys
			// named in ActiveHolidayStyles. Active keys that are no longer present are skipped.
			_isValueChangedByUserTwo = false;
			this.clstActiveHolidayStyles.Items.Clear();
			if (HolidayStyles != null && HolidayStyles.Count > 0)
			{
				int i = 0;
				for (i = 0; i < HolidayStyles.Count; i++)
				{
					string temp = HolidayStyles.GetKey(i);
					if (temp == null)
					{
						temp = "";
					}
					// Inserting at i keeps the list index equal to the collection index, which the
					// delete button relies on.
					this.clstActiveHolidayStyles.Items.Insert(i, temp);
				}
				foreach (string activeStringKey in ActiveHolidayStyles)
				{
					var activeKeyIndex = this.clstActiveHolidayStyles.Items.IndexOf(activeStringKey);
					if (activeKeyIndex >= 0)
					{
						this.clstActiveHolidayStyles.SetItemChecked(activeKeyIndex, true);
					}
				}
				this.tabHolidaySetting.Enabled = true;
				this.btnActiveHolidaySave.Enabled = true;
			}
			else
			{
				// With no styles, the fields are reset through CurrentHolidayStyle, and the tabs
				// return to the first page and are disabled.
				CurrentHolidayStyle = null;
				this.tabHolidaySetting.SelectedIndex = 0;
				this.tabHolidaySetting.Enabled = false;
				this.btnActiveHolidaySave.Enabled = false;
			}
			_isValueChangedByUserTwo = true;
		}
		private void RefreshHolidaysList()
		{
			// Clearing the items drops the selection. Suppression stops that change from reaching
			// lstHolidays_SelectedIndexChanged.
			_isValueChangedByUserTwo = false;
			this.lstHolidays.Items.Clear();
			if (CurrentHolidays != null && CurrentHolidays.Count > 0)
			{
				for (int i = 0; i < CurrentHolidays.Count; i++)
				{
					// Each row reads as the name, a tab and the class name in brackets, and row i
					// is CurrentHolidays[i].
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



		void RefreshCurrentDayOfWeekHolidayPolicy()
		{
			// With no Weekdays, or with no weekday row selected, the current policy is left
			// unchanged.
			if (CurrentWeekDays != null)
			{
				switch (this.lstOverrideWeekdays.SelectedIndex)
				{
					case 0:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Sunday];
						break;
					case 1:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Monday];
						break;
					case 2:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Tuesday];
						break;
					case 3:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Wednesday];
						break;
					case 4:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Thursday];
						break;
					case 5:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Friday];
						break;
					case 6:
						CurrentDayOfWeekHolidayPolicy = CurrentWeekDays[System.DayOfWeek.Saturday];
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// キー値からアクティブなスタイルを決定します。
		/// </summary>
		void SetActiveHolidayStyles()
		{
			// ActiveHolidayStyles is rebuilt from the boxes that are checked now, in list order.
			// Suppression stops the property setter from refreshing the list while this runs.
			_isValueChangedByUserTwo = false;
			ActiveHolidayStyles = null;
			var tempActiveHolidayStyles = new List<string>();
			for (int i = 0; i < this.clstActiveHolidayStyles.Items.Count; i++)
			{
				if (this.clstActiveHolidayStyles.GetItemChecked(i))
				{
					tempActiveHolidayStyles.Add(clstActiveHolidayStyles.Items[i].ToString());
				}
			}
			ActiveHolidayStyles = tempActiveHolidayStyles.ToArray();
			_isValueChangedByUserTwo = true;

		}

		void SetHolidayValue()
		{
			// The grid holds one of the wrapper objects only for the Holiday, ForceHoliday and
			// ForceWorkday types. The day-of-week types are edited in place, so their default
			// branch has nothing to copy back.
			if (this.cmbDayType.SelectedIndex >= 0 &&
				cmbDayType.SelectedItem != null &&
				CurrentHoliday != null &&
				this.ppgEditor.SelectedObject != null)
			{
				switch (cmbDayType.SelectedItem.ToString())
				{
					case "Holiday":
						var hol = CurrentHoliday as Holiday;
						var hol_temp = this.ppgEditor.SelectedObject as HolidaysValue;
						hol.Name = hol_temp.Name;
						// A cleared (null) date in the grid leaves the holiday's existing start or
						// end unchanged.
						if (hol_temp.StartDate.HasValue)
						{
							hol.StartMonth = hol_temp.StartDate.Value.Month;
							hol.StartDay = hol_temp.StartDate.Value.Day;
						}
						if (hol_temp.EndDate.HasValue)
						{
							hol.EndMonth = hol_temp.EndDate.Value.Month;
							hol.EndDay = hol_temp.EndDate.Value.Day;
						}
						break;
					case "ForceHoliday":
						var forceHol = CurrentHoliday as ForceHoliday;
						var forceHol_temp = this.ppgEditor.SelectedObject as ForceHolidaysValue;
						forceHol.Name = forceHol_temp.Name;
						if (forceHol_temp.StartDate.HasValue)
						{
							forceHol.Start = forceHol_temp.StartDate.Value;
						}
						if (forceHol_temp.EndDate.HasValue)
						{
							forceHol.End = forceHol_temp.EndDate.Value;
						}
						break;
					case "ForceWorkday":
						var forceWorkday = CurrentHoliday as ForceWorkday;
						var forceWorkday_temp = this.ppgEditor.SelectedObject as ForceWorkdaysValue;
						forceWorkday.Name = forceWorkday_temp.Name;
						if (forceWorkday_temp.StartDate.HasValue)
						{
							forceWorkday.Start = forceWorkday_temp.StartDate.Value;
						}
						if (forceWorkday_temp.EndDate.HasValue)
						{
							forceWorkday.End = forceWorkday_temp.EndDate.Value;
						}
						break;
					default:
						break;
				}
			}
		}

		void GetHolidayValue()
		{
			// The grid is emptied first, so it stays empty when there is no holiday or no day type
			// is selected.
			this.ppgEditor.SelectedObject = null;
			if (this.cmbDayType.SelectedIndex >= 0 && cmbDayType.SelectedItem != null && CurrentHoliday != null)
			{
				switch (cmbDayType.SelectedItem.ToString())
				{
					case "Holiday":
						var hol = CurrentHoliday as Holiday;
						// The Holiday's month and day are combined with hol.HandyYear to make
						// displayable dates.
						this.ppgEditor.SelectedObject = new HolidaysValue(hol.Name,
							new DateTime(hol.HandyYear, hol.StartMonth, hol.StartDay),
							new DateTime(hol.HandyYear, hol.EndMonth, hol.EndDay));
						break;
					case "ForceHoliday":
						var forceHol = CurrentHoliday as ForceHoliday;
						this.ppgEditor.SelectedObject = new ForceHolidaysValue(forceHol.Name,
							forceHol.Start,
							forceHol.End);
						break;
					case "ForceWorkday":
						var forceWorkday = CurrentHoliday as ForceWorkday;
						this.ppgEditor.SelectedObject = new ForceWorkdaysValue(forceWorkday.Name,
							forceWorkday.Start,
							forceWorkday.End);
						break;
					case "DayOfWeekHoliday":
					case "ForceDayOfWeekHoliday":
					case "ForceDayOfWeekWorkday":
						// These holiday objects are put into the grid directly, so grid edits
						// change them without any copy-back.
						this.ppgEditor.SelectedObject = CurrentHoliday;
						break;
					default:
						this.ppgEditor.SelectedObject = null;
						break;
				}
			}
		}

		#endregion

		#region Event
		void SetError(Control control, string value)
		{
			// An empty message clears the error icon on the control.
			errorProvider1.SetError(control, value);
		}

		#region HolidayStyle:同じスタイルを使用する日付範囲
		private void clstActiveHolidayStyles_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				if (clstActiveHolidayStyles.SelectedIndex >= 0)
				{
					this.tabHolidaySetting.Enabled = true;
					this.btnActiveHolidayDelete.Enabled = true;
					// The style is reloaded only when the selected key differs from txtKey. After
					// a rename re-selects the new key, the two are equal, so the text being typed
					// is not overwritten.
					if (clstActiveHolidayStyles.SelectedItem.ToString() != this.txtKey.Text)
					{
						CurrentHolidayStyle = HolidayStyles[this.clstActiveHolidayStyles.SelectedItem.ToString()];
					}
				}
				else
				{
					this.tabHolidaySetting.SelectedIndex = 0;
					this.tabHolidaySetting.Enabled = false;
					this.btnActiveHolidayDelete.Enabled = false;
				}
			}
		}

		private void clstActiveHolidayStyles_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the box's state changes. The item's own entry therefore comes
			// from e.NewValue, and the other entries come from the current check states.
			if (_isValueChangedByUserTwo)
			{
				_isValueChangedByUserTwo = false;
				ActiveHolidayStyles = null;
				var tempActiveHolidayStyles = new List<string>();
				for (int i = 0; i < this.clstActiveHolidayStyles.Items.Count; i++)
				{
					if (i != e.Index && clstActiveHolidayStyles.GetItemChecked(i))
					{
						tempActiveHolidayStyles.Add(clstActiveHolidayStyles.Items[i].ToString());
					}
				}

				if (e.NewValue == CheckState.Checked)
				{
					// A newly checked key is placed at the end of ActiveHolidayStyles, not at its
					// list position.
					tempActiveHolidayStyles.Add(clstActiveHolidayStyles.Items[e.Index].ToString());
				}
				ActiveHolidayStyles = tempActiveHolidayStyles.ToArray();

				_isValueChangedByUserTwo = true;
			}
		}

		private void btnActiveHolidayAdd_Click(object sender, EventArgs e)
		{
			// A new style starts with empty Weekdays, an empty holiday list and a default
			// SubStyle, under a key that SafeHolidayStyleName guarantees is unused. The new style
			// is not checked as active.
			var weekdays = new Weekdays();
			var holidays = new HolidayCollection(weekdays);
			var subStyle = new SubStyle();
			var key = SafeHolidayStyleName;
			var style = new HolidayStyle(key, holidays, subStyle);
			HolidayStyles.Add(key, style);

			RefreshHolidayStyleList();
			// Selecting the new key fires the selection handler, which loads the style because
			// txtKey still shows the previous key.
			clstActiveHolidayStyles.SelectedItem = key;// 再描画
			_oldKey = key;
		}

		private void btnActiveHolidayDelete_Click(object sender, EventArgs e)
		{
			if (clstActiveHolidayStyles.SelectedIndex >= 0)
			{
				if (clstActiveHolidayStyles.SelectedItem != null)
				{
					this.SetError(txtKey, string.Empty);

					// 編集情報を削除します。
					int selectedIndex = clstActiveHolidayStyles.SelectedIndex;
					// Removal by list index is valid because RefreshHolidayStyleList keeps list
					// positions equal to collection positions.
					HolidayStyles.RemoveAt(selectedIndex);
					RefreshHolidayStyleList();

					// The deleted key is dropped from the active list here, since only keys still
					// present in the list can be checked.
					SetActiveHolidayStyles();

					int max = this.clstActiveHolidayStyles.Items.Count;
					if (max > 0)
					{
						// The same position is kept, or the last one when the deleted style was
						// last. For example, deleting index 2 of 3 selects index 1.
						clstActiveHolidayStyles.SelectedIndex = selectedIndex >= max ? max - 1 : selectedIndex;
					}
					else
					{
						// 初期化
						this.btnActiveHolidayDelete.Enabled = false;
						this.btnHolidaySettingDelete.Enabled = false;
						CurrentHolidayStyle = null;
						this.tabHolidaySetting.SelectedIndex = 0;
						this.tabHolidaySetting.Enabled = false;
					}
				}
			}
		}

		private void btnActiveHolidayLoad_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				// Everything is cleared before loading, so a failed load leaves an empty editor
				// and not the previous styles.
				HolidayStyles = null;
				ActiveHolidayStyles = null;
				RefreshHolidayStyleList();
				try
				{
					// Only the styles come from the file. ActiveHolidayStyles stays empty after a
					// load.
					HolidayStyles = HolidayStyleCollection.Load(openFileDialog.FileName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message
						, SR.GetString(CultureInfo.CurrentCulture, "Calendar.LoadHolidays.ErrorDialog.Caption")
						, MessageBoxButtons.OK
						, MessageBoxIcon.Error);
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
		}

		private void btnActiveHolidaySave_Click(object sender, EventArgs e)
		{
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// Only HolidayStyles is written. The active selection is not part of the file.
					HolidayStyleCollection.Save(HolidayStyles, saveFileDialog.FileName);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message
						, SR.GetString(CultureInfo.CurrentUICulture, "Calendar.SaveHolidays.ErrorDialog.Caption")
						, MessageBoxButtons.OK
						, MessageBoxIcon.Error);
				}
			}

		}
		#endregion

		#region プロパティ
		private void txtKey_TextChanged(object sender, EventArgs e)
		{
			// Any previous key error is cleared on each keystroke, and then the key is checked
			// again.
			this.SetError(txtKey, string.Empty);
			if (_isValueChangedByUserTwo)
			{
				// HolidayStylesに重複があるか検査し、OKならキーを入れ替え更新
				if (this.txtKey.Text != null && this.txtKey.Text.Length > 0)
				{
					// A key that already exists is refused with an error and nothing is renamed.
					// This includes typing back the key that is selected now.
					if (HolidayStyles.ContainsKey(this.txtKey.Text))
					{
						this.SetError(txtKey, SR.GetString(CultureInfo.CurrentUICulture, "Error.InvalidValue", "Key"));
					}
					else
					{
						// The style is renamed in place: the old key is removed, and the same
						// style object is inserted at the old position under the new key. Every
						// accepted keystroke renames once.
						var oldIndex = HolidayStyles.IndexOf(_oldKey);
						HolidayStyles.Remove(_oldKey);
						HolidayStyles.Insert(oldIndex, this.txtKey.Text, CurrentHolidayStyle);
						var activeIndex = Array.IndexOf(ActiveHolidayStyles, _oldKey);
						if (activeIndex >= 0)
						{
							// The array returned by the getter is the stored array, so this write
							// changes the active list directly.
							ActiveHolidayStyles[activeIndex] = this.txtKey.Text;
						}
						RefreshHolidayStyleList();
						clstActiveHolidayStyles.SelectedItem = this.txtKey.Text;
						_oldKey = this.txtKey.Text;
					}
				}
				else
				{
					// An empty key is flagged but not applied, so the style keeps its last
					// accepted key.
					if (CurrentHolidayStyle != null)
					{
						this.SetError(txtKey, SR.GetString(CultureInfo.CurrentUICulture, "Error.InvalidValue", "Key"));
					}
				}
			}
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				// Under suppression this handler does nothing, so a name written by
				// CurrentHolidayStyle is not written back. User edits go straight into the
				// selected style.
				CurrentHolidayStyle.Name = this.txtName.Text;
			}
		}

		private void subStyleEditorHolidayStyle_ValueChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				CurrentHolidayStyle.SubStyle = this.subStyleEditorHolidayStyle.Value as SubStyle;
			}
		}


		#endregion

		#region HolidaySetting
		private void lstHolidays_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				if (lstHolidays.SelectedIndex >= 0)
				{
					if (CurrentHolidays != null)
					{
						// The list index maps straight to the holiday collection because
						// RefreshHolidaysList inserts rows in collection order.
						CurrentHoliday = CurrentHolidays[lstHolidays.SelectedIndex];
					}
					this.btnHolidaySettingDelete.Enabled = true;
				}
				else
				{
					this.btnHolidaySettingDelete.Enabled = false;
				}
			}
		}

		private void btnHolidaySettingAdd_Click(object sender, EventArgs e)
		{
			// Setting CurrentHoliday first selects "Holiday" in the day-type combo and fills the
			// grid. The new holiday spans today's month and day.
			CurrentHoliday = new Holiday(string.Empty, DateTime.Today.Month, DateTime.Today.Day, DateTime.Today.Month, DateTime.Today.Day);
			CurrentHolidays.Add(CurrentHoliday);

			this.RefreshHolidaysList();
			// Selecting the row again re-assigns the same holiday and enables the delete button.
			lstHolidays.SelectedIndex = CurrentHolidays.IndexOf(CurrentHoliday);

		}

		private void btnHolidaySettingDelete_Click(object sender, EventArgs e)
		{
			if (lstHolidays.SelectedIndex >= 0)
			{
				var selectedIndex = lstHolidays.SelectedIndex;
				this.CurrentHolidays.RemoveAt(selectedIndex);
				RefreshHolidaysList();
				if (lstHolidays.Items.Count > 0)
				{
					// After a delete, the same row stays selected, or the last row when the
					// deleted one was at the end.
					lstHolidays.SelectedIndex = selectedIndex >= lstHolidays.Items.Count ? lstHolidays.Items.Count - 1 : selectedIndex;
				}
				else
				{
					this.btnHolidaySettingDelete.Enabled = false;
					CurrentHoliday = null;
				}
			}
		}

		private void cmbDayType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				if (this.cmbDayType.SelectedIndex >= 0)
				{
					// Changing the type replaces the holiday with a fresh default of that type.
					// The old holiday's name and dates are not carried over.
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

					// The new object takes the old one's place in the collection, and the row is
					// re-selected under suppression so that the selection handler does not
					// reassign CurrentHoliday.
					if (lstHolidays.SelectedIndex >= 0 && lstHolidays.SelectedItem != null)
					{
						var selectedIndex = lstHolidays.SelectedIndex;
						CurrentHolidays.RemoveAt(selectedIndex);
						CurrentHolidays.Insert(selectedIndex, CurrentHoliday);
						RefreshHolidaysList();
						_isValueChangedByUserTwo = false;
						lstHolidays.SelectedIndex = selectedIndex;
						_isValueChangedByUserTwo = true;
					}
				}
			}
		}

		private void ppgEditor_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				if (this.cmbDayType.SelectedIndex >= 0)
				{
					// The grid's wrapper values are copied into the holiday first.
					this.SetHolidayValue();
					// Only a name change alters the row text, so only then is the holiday list
					// redrawn.
					if (e.ChangedItem.Label == "Name")
					{
						this.RefreshHolidaysList();
					}
				}
			}
		}

		#endregion

		#region HolidayPolicy
		private void lstOverrideWeekdays_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				// Loads the chosen weekday's policy into the override combo and the week-flag
				// boxes.
				RefreshCurrentDayOfWeekHolidayPolicy();
			}
		}

		private void clstOverrideWeekFlags_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (_isValueChangedByUserTwo)
			{
				// ItemCheck fires before the check state updates, so reading the flags here would
				// give the old value. The change is only marked here and is committed on MouseUp
				// or KeyUp.
				_weekFlagsTwoChanged = true;
			}
		}

		private void clstOverrideWeekFlags_MouseUp(object sender, MouseEventArgs e)
		{
			if (_weekFlagsTwoChanged && _isValueChangedByUserTwo)
			{
				// By mouse-up the check has been applied, so the policy rebuilt from the boxes
				// includes it.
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

		/// <summary>
		/// Checks every week row and stores the result, but only when the stored policy's flags are
		/// not already All.
		/// </summary>
		private void btnWeekFlagsSelectAll_Click(object sender, EventArgs e)
		{
			// WeekFlagsが変わっていたら。
			if (CurrentDayOfWeekHolidayPolicy.WeekFlags != WeekFlags.All)
			{
				// 値を変更する
				CurrentWeekFlagsTwo = WeekFlags.All;
				// 更新する。
				CurrentDayOfWeekHolidayPolicyChanged(sender, e);
			}
		}

		/// <summary>
		/// Unchecks every week row and stores the result, but only when the stored policy's flags
		/// are not already None.
		/// </summary>
		private void btnWeekFlagsClear_Click(object sender, EventArgs e)
		{
			// WeekFlagsが変わっていたら
			if (CurrentDayOfWeekHolidayPolicy.WeekFlags != WeekFlags.None)
			{
				// 値を変更する
				CurrentWeekFlagsTwo = WeekFlags.None;
				// 更新する。
				CurrentDayOfWeekHolidayPolicyChanged(sender, e);
			}
		}

		/// <summary>
		/// 更新
		/// </summary>
		void CurrentDayOfWeekHolidayPolicyChanged(object sender, EventArgs e)
		{
			// This handler is also wired to cmbOverride.SelectedIndexChanged, so it runs on user
			// changes to either the override combo or the week-flag boxes.
			if (_isValueChangedByUserTwo && this.cmbOverride.SelectedIndex >= 0 && cmbOverride.SelectedItem != null)
			{
				// A new policy is built from the checked rows and the parsed override. Assigning
				// it refreshes both controls under suppression.
				CurrentDayOfWeekHolidayPolicy = new DayOfWeekHolidayPolicy(CurrentWeekFlagsTwo, (HolidayOverride)(Enum.Parse(typeof(HolidayOverride), cmbOverride.SelectedItem.ToString())));

				// The policy is written to the weekday row selected in lstOverrideWeekdays, with
				// index 0 for Sunday through index 6 for Saturday.
				if (CurrentWeekDays != null)
				{
					switch (this.lstOverrideWeekdays.SelectedIndex)
					{
						case 0:
							CurrentWeekDays.Sunday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 1:
							CurrentWeekDays.Monday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 2:
							CurrentWeekDays.Tuesday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 3:
							CurrentWeekDays.Wednesday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 4:
							CurrentWeekDays.Thursday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 5:
							CurrentWeekDays.Friday = CurrentDayOfWeekHolidayPolicy;
							break;
						case 6:
							CurrentWeekDays.Saturday = CurrentDayOfWeekHolidayPolicy;
							break;
						default:
							break;
					}
				}
			}
		}

		#endregion
		#endregion

		#region Designer

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only container-owned components such as errorProvider1 are released here. Child
			// controls are released by base.Dispose.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires each handler. The week-flag list uses ItemCheck together
		/// with MouseUp and KeyUp, and the override combo calls
		/// CurrentDayOfWeekHolidayPolicyChanged directly. The texts set here are replaced by
		/// localized strings in the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tabHolidaySetting = new TabControl();
			this.tabPageHolidayStyle = new TabPage();
			this.subStyleEditorHolidayStyle = new SubStyleEditor();
			this.txtName = new TextBox();
			this.txtKey = new TextBox();
			this.lblHolidayStyleName = new Label();
			this.lblKey = new Label();
			this.tabPageHolidaySetting = new TabPage();
			this.ppgEditor = new PropertyGrid();
			this.cmbDayType = new ComboBox();
			this.lblDayType = new Label();
			this.btnHolidaySettingDelete = new Button();
			this.btnHolidaySettingAdd = new Button();
			this.lstHolidays = new ListBox();
			this.tabPageHolidayPolicy = new TabPage();
			this.btnHolidayPolicyClear = new Button();
			this.btnHolidayPolicySelectAll = new Button();
			this.clstHolidaysWeekFlags = new CheckedListBox();
			this.lblHolidaysWeekflags = new Label();
			this.cmbOverride = new ComboBox();
			this.lblOverride = new Label();
			this.lstOverrideWeekdays = new ListBox();
			this.lblOverrideWeekdays = new Label();
			this.grpActiveHolidayStyle = new GroupBox();
			this.btnActiveHolidaySave = new Button();
			this.btnActiveHolidayLoad = new Button();
			this.btnActiveHolidayDelete = new Button();
			this.btnActiveHolidayAdd = new Button();
			this.clstActiveHolidayStyles = new CheckedListBox();
			this.saveFileDialog = new SaveFileDialog();
			this.openFileDialog = new OpenFileDialog();
			this.errorProvider1 = new ErrorProvider(this.components);
			this.tabHolidaySetting.SuspendLayout();
			this.tabPageHolidayStyle.SuspendLayout();
			this.tabPageHolidaySetting.SuspendLayout();
			this.tabPageHolidayPolicy.SuspendLayout();
			this.grpActiveHolidayStyle.SuspendLayout();
			((ISupportInitialize)this.errorProvider1).BeginInit();
			this.SuspendLayout();
			// 
			// tabHolidaySetting
			// 
			this.tabHolidaySetting.Controls.Add(this.tabPageHolidayStyle);
			this.tabHolidaySetting.Controls.Add(this.tabPageHolidaySetting);
			this.tabHolidaySetting.Controls.Add(this.tabPageHolidayPolicy);
			this.tabHolidaySetting.Location = new Point(248, 0);
			this.tabHolidaySetting.Name = "tabHolidaySetting";
			this.tabHolidaySetting.SelectedIndex = 0;
			this.tabHolidaySetting.Size = new Size(266, 323);
			this.tabHolidaySetting.TabIndex = 6;
			// 
			// tabPageHolidayStyle
			// 
			this.tabPageHolidayStyle.Controls.Add(this.subStyleEditorHolidayStyle);
			this.tabPageHolidayStyle.Controls.Add(this.txtName);
			this.tabPageHolidayStyle.Controls.Add(this.txtKey);
			this.tabPageHolidayStyle.Controls.Add(this.lblHolidayStyleName);
			this.tabPageHolidayStyle.Controls.Add(this.lblKey);
			this.tabPageHolidayStyle.Location = new Point(4, 22);
			this.tabPageHolidayStyle.Name = "tabPageHolidayStyle";
			this.tabPageHolidayStyle.Padding = new Padding(3);
			this.tabPageHolidayStyle.Size = new Size(258, 297);
			this.tabPageHolidayStyle.TabIndex = 0;
			this.tabPageHolidayStyle.Text = "HolidayStyle";
			this.tabPageHolidayStyle.UseVisualStyleBackColor = true;
			// 
			// subStyleEditorHolidayStyle
			// 
			this.subStyleEditorHolidayStyle.Location = new Point(18, 98);
			this.subStyleEditorHolidayStyle.Name = "subStyleEditorHolidayStyle";
			this.subStyleEditorHolidayStyle.Size = new Size(221, 84);
			this.subStyleEditorHolidayStyle.TabIndex = 4;
			this.subStyleEditorHolidayStyle.ValueChanged += new EventHandler(this.subStyleEditorHolidayStyle_ValueChanged);
			// 
			// txtName
			// 
			this.txtName.Location = new Point(18, 72);
			this.txtName.Name = "txtName";
			this.txtName.Size = new Size(204, 20);
			this.txtName.TabIndex = 3;
			this.txtName.TextChanged += new EventHandler(this.txtName_TextChanged);
			// 
			// txtKey
			// 
			this.txtKey.Location = new Point(18, 29);
			this.txtKey.Name = "txtKey";
			this.txtKey.Size = new Size(204, 20);
			this.txtKey.TabIndex = 2;
			this.txtKey.TextChanged += new EventHandler(this.txtKey_TextChanged);
			// 
			// lblHolidayStyleName
			// 
			this.lblHolidayStyleName.AutoSize = true;
			this.lblHolidayStyleName.Location = new Point(15, 56);
			this.lblHolidayStyleName.Name = "lblHolidayStyleName";
			this.lblHolidayStyleName.Size = new Size(35, 13);
			this.lblHolidayStyleName.TabIndex = 1;
			this.lblHolidayStyleName.Text = "Name";
			// 
			// lblKey
			// 
			this.lblKey.AutoSize = true;
			this.lblKey.Location = new Point(15, 13);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new Size(25, 13);
			this.lblKey.TabIndex = 0;
			this.lblKey.Text = "Key";
			// 
			// tabPageHolidaySetting
			// 
			this.tabPageHolidaySetting.Controls.Add(this.ppgEditor);
			this.tabPageHolidaySetting.Controls.Add(this.cmbDayType);
			this.tabPageHolidaySetting.Controls.Add(this.lblDayType);
			this.tabPageHolidaySetting.Controls.Add(this.btnHolidaySettingDelete);
			this.tabPageHolidaySetting.Controls.Add(this.btnHolidaySettingAdd);
			this.tabPageHolidaySetting.Controls.Add(this.lstHolidays);
			this.tabPageHolidaySetting.Location = new Point(4, 22);
			this.tabPageHolidaySetting.Name = "tabPageHolidaySetting";
			this.tabPageHolidaySetting.Padding = new Padding(10);
			this.tabPageHolidaySetting.Size = new Size(258, 297);
			this.tabPageHolidaySetting.TabIndex = 1;
			this.tabPageHolidaySetting.Text = "HolidaySetting";
			this.tabPageHolidaySetting.UseVisualStyleBackColor = true;
			// 
			// ppgEditor
			// 
			this.ppgEditor.Location = new Point(10, 143);
			this.ppgEditor.Name = "ppgEditor";
			this.ppgEditor.Size = new Size(238, 144);
			this.ppgEditor.TabIndex = 5;
			this.ppgEditor.ToolbarVisible = false;
			this.ppgEditor.PropertyValueChanged += new PropertyValueChangedEventHandler(this.ppgEditor_PropertyValueChanged);
			// 
			// cmbDayType
			// 
			this.cmbDayType.FormattingEnabled = true;
			this.cmbDayType.Location = new Point(10, 116);
			this.cmbDayType.Name = "cmbDayType";
			this.cmbDayType.Size = new Size(165, 21);
			this.cmbDayType.TabIndex = 4;
			this.cmbDayType.SelectedIndexChanged += new EventHandler(this.cmbDayType_SelectedIndexChanged);
			// 
			// lblDayType
			// 
			this.lblDayType.AutoSize = true;
			this.lblDayType.Location = new Point(7, 100);
			this.lblDayType.Name = "lblDayType";
			this.lblDayType.Size = new Size(50, 13);
			this.lblDayType.TabIndex = 3;
			this.lblDayType.Text = "DayType";
			// 
			// btnHolidaySettingDelete
			// 
			this.btnHolidaySettingDelete.Location = new Point(181, 42);
			this.btnHolidaySettingDelete.Name = "btnHolidaySettingDelete";
			this.btnHolidaySettingDelete.Size = new Size(75, 23);
			this.btnHolidaySettingDelete.TabIndex = 2;
			this.btnHolidaySettingDelete.Text = "Delete";
			this.btnHolidaySettingDelete.UseVisualStyleBackColor = true;
			this.btnHolidaySettingDelete.Click += new EventHandler(this.btnHolidaySettingDelete_Click);
			// 
			// btnHolidaySettingAdd
			// 
			this.btnHolidaySettingAdd.Location = new Point(181, 13);
			this.btnHolidaySettingAdd.Name = "btnHolidaySettingAdd";
			this.btnHolidaySettingAdd.Size = new Size(75, 23);
			this.btnHolidaySettingAdd.TabIndex = 1;
			this.btnHolidaySettingAdd.Text = "Add";
			this.btnHolidaySettingAdd.UseVisualStyleBackColor = true;
			this.btnHolidaySettingAdd.Click += new EventHandler(this.btnHolidaySettingAdd_Click);
			// 
			// lstHolidays
			// 
			this.lstHolidays.FormattingEnabled = true;
			this.lstHolidays.Location = new Point(10, 13);
			this.lstHolidays.Name = "lstHolidays";
			this.lstHolidays.Size = new Size(165, 82);
			this.lstHolidays.TabIndex = 0;
			this.lstHolidays.SelectedIndexChanged += new EventHandler(this.lstHolidays_SelectedIndexChanged);
			// 
			// tabPageHolidayPolicy
			// 
			this.tabPageHolidayPolicy.Controls.Add(this.btnHolidayPolicyClear);
			this.tabPageHolidayPolicy.Controls.Add(this.btnHolidayPolicySelectAll);
			this.tabPageHolidayPolicy.Controls.Add(this.clstHolidaysWeekFlags);
			this.tabPageHolidayPolicy.Controls.Add(this.lblHolidaysWeekflags);
			this.tabPageHolidayPolicy.Controls.Add(this.cmbOverride);
			this.tabPageHolidayPolicy.Controls.Add(this.lblOverride);
			this.tabPageHolidayPolicy.Controls.Add(this.lstOverrideWeekdays);
			this.tabPageHolidayPolicy.Controls.Add(this.lblOverrideWeekdays);
			this.tabPageHolidayPolicy.Location = new Point(4, 22);
			this.tabPageHolidayPolicy.Name = "tabPageHolidayPolicy";
			this.tabPageHolidayPolicy.Size = new Size(258, 297);
			this.tabPageHolidayPolicy.TabIndex = 2;
			this.tabPageHolidayPolicy.Text = "HolidayPolicy";
			this.tabPageHolidayPolicy.UseVisualStyleBackColor = true;
			// 
			// btnHolidayPolicyClear
			// 
			this.btnHolidayPolicyClear.Location = new Point(101, 269);
			this.btnHolidayPolicyClear.Name = "btnHolidayPolicyClear";
			this.btnHolidayPolicyClear.Size = new Size(85, 23);
			this.btnHolidayPolicyClear.TabIndex = 7;
			this.btnHolidayPolicyClear.Text = "Clear";
			this.btnHolidayPolicyClear.UseVisualStyleBackColor = true;
			this.btnHolidayPolicyClear.Click += new EventHandler(this.btnWeekFlagsClear_Click);
			// 
			// btnHolidayPolicySelectAll
			// 
			this.btnHolidayPolicySelectAll.Location = new Point(10, 269);
			this.btnHolidayPolicySelectAll.Name = "btnHolidayPolicySelectAll";
			this.btnHolidayPolicySelectAll.Size = new Size(85, 23);
			this.btnHolidayPolicySelectAll.TabIndex = 6;
			this.btnHolidayPolicySelectAll.Text = "SelectAll";
			this.btnHolidayPolicySelectAll.UseVisualStyleBackColor = true;
			this.btnHolidayPolicySelectAll.Click += new EventHandler(this.btnWeekFlagsSelectAll_Click);
			// 
			// clstHolidaysWeekFlags
			// 
			this.clstHolidaysWeekFlags.FormattingEnabled = true;
			this.clstHolidaysWeekFlags.Location = new Point(10, 164);
			this.clstHolidaysWeekFlags.Name = "clstHolidaysWeekFlags";
			this.clstHolidaysWeekFlags.Size = new Size(234, 94);
			this.clstHolidaysWeekFlags.TabIndex = 5;
			this.clstHolidaysWeekFlags.MouseUp += new MouseEventHandler(this.clstOverrideWeekFlags_MouseUp);
			this.clstHolidaysWeekFlags.ItemCheck += new ItemCheckEventHandler(this.clstOverrideWeekFlags_ItemCheck);
			this.clstHolidaysWeekFlags.KeyUp += new KeyEventHandler(this.clstOverrideWeekFlags_KeyUp);
			// 
			// lblHolidaysWeekflags
			// 
			this.lblHolidaysWeekflags.AutoSize = true;
			this.lblHolidaysWeekflags.Location = new Point(7, 148);
			this.lblHolidaysWeekflags.Name = "lblHolidaysWeekflags";
			this.lblHolidaysWeekflags.Size = new Size(58, 13);
			this.lblHolidaysWeekflags.TabIndex = 4;
			this.lblHolidaysWeekflags.Text = "Weekflags";
			// 
			// cmbOverride
			// 
			this.cmbOverride.FormattingEnabled = true;
			this.cmbOverride.Location = new Point(10, 118);
			this.cmbOverride.Name = "cmbOverride";
			this.cmbOverride.Size = new Size(234, 21);
			this.cmbOverride.TabIndex = 3;
			this.cmbOverride.SelectedIndexChanged += new EventHandler(this.CurrentDayOfWeekHolidayPolicyChanged);
			// 
			// lblOverride
			// 
			this.lblOverride.AutoSize = true;
			this.lblOverride.Location = new Point(7, 102);
			this.lblOverride.Name = "lblOverride";
			this.lblOverride.Size = new Size(47, 13);
			this.lblOverride.TabIndex = 2;
			this.lblOverride.Text = "Override";
			// 
			// lstOverrideWeekdays
			// 
			this.lstOverrideWeekdays.FormattingEnabled = true;
			this.lstOverrideWeekdays.Location = new Point(10, 30);
			this.lstOverrideWeekdays.Name = "lstOverrideWeekdays";
			this.lstOverrideWeekdays.Size = new Size(234, 69);
			this.lstOverrideWeekdays.TabIndex = 1;
			this.lstOverrideWeekdays.SelectedIndexChanged += new EventHandler(this.lstOverrideWeekdays_SelectedIndexChanged);
			// 
			// lblOverrideWeekdays
			// 
			this.lblOverrideWeekdays.AutoSize = true;
			this.lblOverrideWeekdays.Location = new Point(7, 14);
			this.lblOverrideWeekdays.Name = "lblOverrideWeekdays";
			this.lblOverrideWeekdays.Size = new Size(98, 13);
			this.lblOverrideWeekdays.TabIndex = 0;
			this.lblOverrideWeekdays.Text = "OverrideWeekdays";
			// 
			// grpActiveHolidayStyle
			// 
			this.grpActiveHolidayStyle.Controls.Add(this.btnActiveHolidaySave);
			this.grpActiveHolidayStyle.Controls.Add(this.btnActiveHolidayLoad);
			this.grpActiveHolidayStyle.Controls.Add(this.btnActiveHolidayDelete);
			this.grpActiveHolidayStyle.Controls.Add(this.btnActiveHolidayAdd);
			this.grpActiveHolidayStyle.Controls.Add(this.clstActiveHolidayStyles);
			this.grpActiveHolidayStyle.Location = new Point(0, 0);
			this.grpActiveHolidayStyle.Name = "grpActiveHolidayStyle";
			this.grpActiveHolidayStyle.Padding = new Padding(10);
			this.grpActiveHolidayStyle.Size = new Size(244, 323);
			this.grpActiveHolidayStyle.TabIndex = 5;
			this.grpActiveHolidayStyle.TabStop = false;
			this.grpActiveHolidayStyle.Text = "ActiveHolidayStyle";
			// 
			// btnActiveHolidaySave
			// 
			this.btnActiveHolidaySave.Location = new Point(153, 114);
			this.btnActiveHolidaySave.Name = "btnActiveHolidaySave";
			this.btnActiveHolidaySave.Size = new Size(80, 23);
			this.btnActiveHolidaySave.TabIndex = 4;
			this.btnActiveHolidaySave.Text = "Save";
			this.btnActiveHolidaySave.UseVisualStyleBackColor = true;
			this.btnActiveHolidaySave.Click += new EventHandler(this.btnActiveHolidaySave_Click);
			// 
			// btnActiveHolidayLoad
			// 
			this.btnActiveHolidayLoad.Location = new Point(153, 85);
			this.btnActiveHolidayLoad.Name = "btnActiveHolidayLoad";
			this.btnActiveHolidayLoad.Size = new Size(80, 23);
			this.btnActiveHolidayLoad.TabIndex = 3;
			this.btnActiveHolidayLoad.Text = "Load";
			this.btnActiveHolidayLoad.UseVisualStyleBackColor = true;
			this.btnActiveHolidayLoad.Click += new EventHandler(this.btnActiveHolidayLoad_Click);
			// 
			// btnActiveHolidayDelete
			// 
			this.btnActiveHolidayDelete.Location = new Point(153, 55);
			this.btnActiveHolidayDelete.Name = "btnActiveHolidayDelete";
			this.btnActiveHolidayDelete.Size = new Size(80, 23);
			this.btnActiveHolidayDelete.TabIndex = 2;
			this.btnActiveHolidayDelete.Text = "Delete";
			this.btnActiveHolidayDelete.UseVisualStyleBackColor = true;
			this.btnActiveHolidayDelete.Click += new EventHandler(this.btnActiveHolidayDelete_Click);
			// 
			// btnActiveHolidayAdd
			// 
			this.btnActiveHolidayAdd.Location = new Point(153, 26);
			this.btnActiveHolidayAdd.Name = "btnActiveHolidayAdd";
			this.btnActiveHolidayAdd.Size = new Size(80, 23);
			this.btnActiveHolidayAdd.TabIndex = 1;
			this.btnActiveHolidayAdd.Text = "Add";
			this.btnActiveHolidayAdd.UseVisualStyleBackColor = true;
			this.btnActiveHolidayAdd.Click += new EventHandler(this.btnActiveHolidayAdd_Click);
			// 
			// clstActiveHolidayStyles
			// 
			this.clstActiveHolidayStyles.FormattingEnabled = true;
			this.clstActiveHolidayStyles.Location = new Point(13, 26);
			this.clstActiveHolidayStyles.Name = "clstActiveHolidayStyles";
			this.clstActiveHolidayStyles.Size = new Size(134, 289);
			this.clstActiveHolidayStyles.TabIndex = 0;
			this.clstActiveHolidayStyles.SelectedIndexChanged += new EventHandler(this.clstActiveHolidayStyles_SelectedIndexChanged);
			this.clstActiveHolidayStyles.ItemCheck += new ItemCheckEventHandler(this.clstActiveHolidayStyles_ItemCheck);
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// HolidayEditorUserControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.tabHolidaySetting);
			this.Controls.Add(this.grpActiveHolidayStyle);
			this.Name = "HolidayEditorUserControl";
			this.Size = new Size(515, 326);
			this.tabHolidaySetting.ResumeLayout(false);
			this.tabPageHolidayStyle.ResumeLayout(false);
			this.tabPageHolidayStyle.PerformLayout();
			this.tabPageHolidaySetting.ResumeLayout(false);
			this.tabPageHolidaySetting.PerformLayout();
			this.tabPageHolidayPolicy.ResumeLayout(false);
			this.tabPageHolidayPolicy.PerformLayout();
			this.grpActiveHolidayStyle.ResumeLayout(false);
			((ISupportInitialize)this.errorProvider1).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

	}
}
