/*
 * Declares the private fields of the internal Calendar settings page for DateCellType, which
 * derives from CellTypePropertyPageBase. Most fields hold Windows Forms controls and editor
 * controls. A final group of fields holds the page's own state: margin objects, boolean flags, and
 * references to the currently selected calendar style items. Because the class is internal, the
 * page can only be used from inside its own assembly.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	using ThisInheritancePackage=DateCellTypeCalendarPage;
	using BasePackage=CellTypePropertyPageBase;

	/// <summary>
	/// The Calendar settings page for the DateCellType.
	/// </summary>
	internal partial class DateCellTypeCalendarPage : CellTypePropertyPageBase
	{

		/// <summary>
		/// These first fields have no access modifier, so C# makes them private, like the
		/// explicitly private fields further down. None of them has an initializer, so each is null
		/// until something assigns it.
		/// </summary>
		System.Windows.Forms.TabControl tabStyle;
		System.Windows.Forms.TabPage tabPageAppearance;
		System.Windows.Forms.TabPage tabPageLayout;
		System.Windows.Forms.TabPage tabPageLines;
		System.Windows.Forms.TabPage tabPageStyle;
		System.Windows.Forms.TabPage tabPageSubStyle;
		System.Windows.Forms.TabPage tabPageWeekdays;
		System.Windows.Forms.TabPage tabPageHolidays;
		System.Windows.Forms.GroupBox grpGeneralValue;
		System.Windows.Forms.GroupBox grpGeneralSetting;
		System.Windows.Forms.Label lblMinDate;
		System.Windows.Forms.Label lblMaxDate;
		System.Windows.Forms.Label lblFocusDate;
		System.Windows.Forms.Label lblSelectedDate;
		System.Windows.Forms.Label lblOverrideTipText;
		System.Windows.Forms.ComboBox cmbAllowSelection;
		System.Windows.Forms.Label lblAllowSelection;
		System.Windows.Forms.GroupBox grpHeader;
		System.Windows.Forms.GroupBox grpAppearance;
		System.Windows.Forms.Label lblFlatStyle;
		System.Windows.Forms.Label lblBorderStyle;
		System.Windows.Forms.Label lblEmptyRows;
		System.Windows.Forms.Label lblFirstMonthInView;
		System.Windows.Forms.Label lblFirstDayOfWeek;
		System.Windows.Forms.Label lblFocusRectangle;
		System.Windows.Forms.CheckBox ckbUseHeaderFormat;
		System.Windows.Forms.Label lblHeaderFormat;
		System.Windows.Forms.ComboBox cmbFoucsRectangle;
		System.Windows.Forms.ComboBox cmbEmptyRows;
		System.Windows.Forms.ComboBox cmbBorderStyle;
		System.Windows.Forms.ComboBox cmbFlatStyle;
		System.Windows.Forms.ComboBox cmbFirstMonthInView;
		System.Windows.Forms.ComboBox cmbFirstDayOfWeek;
		System.Windows.Forms.ComboBox cmbHeaderFormat;
		System.Windows.Forms.GroupBox grpCalendarDimensions;
		System.Windows.Forms.GroupBox grpMargins;
		System.Windows.Forms.GroupBox grpNavigator;
		/// <summary>
		/// From here on, fields are marked private explicitly. This gives them the same
		/// accessibility as the unmarked fields above, so the difference does not change behaviour.
		/// </summary>
		private System.Windows.Forms.GroupBox grpLayoutAppearance;
		private System.Windows.Forms.GroupBox grpStyleAppearance;
		private System.Windows.Forms.GroupBox grpStyle;
		private System.Windows.Forms.Label lblStyleBackColor;
		private System.Windows.Forms.Label lblStyleBorderStyle;
		private System.Windows.Forms.ListBox lstStyles;
		private System.Windows.Forms.ComboBox cmbTextEffect;
		private System.Windows.Forms.ComboBox cmbStyleBorderStyle;
		private System.Windows.Forms.Label lblTextEffect;
		private System.Windows.Forms.Label lblStyleBorderColor;
		private System.Windows.Forms.Label lblStyleForeColor;
		private System.Windows.Forms.GroupBox grpSubStyleSubStyle;
		private System.Windows.Forms.ListBox lstSubStyles;
		/// <summary>
		/// DateTimeEditor is named without qualification. It resolves through the enclosing
		/// GrapeCity.Win.Spread.InputMan.CellType.Design namespace, like NumberEditor, ColorEditor
		/// and the other editor types used below.
		/// </summary>
		private DateTimeEditor dateTimeEditorSelectedDate;
		private DateTimeEditor dateTimeEditorMinDate;
		private DateTimeEditor dateTimeEditorMaxDate;
		private DateTimeEditor dateTimeEditorFoucsDate;
		private System.Windows.Forms.Label lblColumn;
		private System.Windows.Forms.Label lblRow;
		private System.Windows.Forms.Label lblNavigatorOrientation;
		private System.Windows.Forms.ComboBox cmbShowNavigator;
		private System.Windows.Forms.Label lblShowNavigator;
		private System.Windows.Forms.CheckBox ckbShowTodayMark;
		private System.Windows.Forms.CheckBox ckbShowWeekNumber;
		private System.Windows.Forms.CheckBox ckbShowTrailing;
		private System.Windows.Forms.CheckBox ckbShowHeader;
		private NumberEditor numHeaderHeight;
		private System.Windows.Forms.Label lblHeaderHeight;
		private NumberEditor numColumn;
		private NumberEditor numRow;
		private System.Windows.Forms.Label lblScrollRate;
		private System.Windows.Forms.ComboBox cmbNavaigatorOrientation;
		private System.Windows.Forms.CheckBox ckbShowScrollTip;
		private System.Windows.Forms.ComboBox cmbScorllTipAlign;
		private System.Windows.Forms.Label lblScorllTipAlign;
		/// <summary>
		/// Two PropertyGrid fields are declared on this page, ppgMargins here and ppgEditor further
		/// down.
		/// </summary>
		private System.Windows.Forms.PropertyGrid ppgMargins;
		private System.Windows.Forms.ListBox lstMargin;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.NumberEditor numberEditorScrollRate;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.GridEditor gridEditorLines;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor colorCmbBorderColor;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor colorCmbForeColor;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor colorCmbBackColor;
        private System.Windows.Forms.CheckBox ckbUseControlStyle;
        private System.Windows.Forms.ComboBox cmbTextHAlign;
        private System.Windows.Forms.Label lblTextHAlign;
        private System.Windows.Forms.ComboBox cmbTextVAlign;
        private System.Windows.Forms.Label lblTextVAlign;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.BevelEditor bevelEditor;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.SimpleFontEditor fontEditorFontStyle;
		private System.Windows.Forms.GroupBox grpSubStyleProperty;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.SubStyleEditor subStyleEditor;
		private System.Windows.Forms.GroupBox grpWeekdaysSubStyle;
		private System.Windows.Forms.GroupBox grpWeekdaysProperty;
		private System.Windows.Forms.GroupBox grpWeekDay;
		private System.Windows.Forms.ListBox lstWeekdays;
		private System.Windows.Forms.TextBox txtDayName;
		private System.Windows.Forms.Label lblDayName;
		private GrapeCity.Win.Spread.InputMan.CellType.Design.SubStyleEditor subStyleEditorWeekdays;
        private System.Windows.Forms.Button btnWeekdaysClear;
		private System.Windows.Forms.Button btnWeekdaysSelectAll;
		private System.Windows.Forms.Label lblWeekFlags;
		/// <summary>
		/// clstWeekFlags is a CheckedListBox, so it tracks checked state for each item separately
		/// from the selected item.
		/// </summary>
		private System.Windows.Forms.CheckedListBox clstWeekFlags;
		private System.Windows.Forms.ComboBox cmbReflectToTitle;
		private System.Windows.Forms.Label lblReflectToTitle;
		private System.Windows.Forms.GroupBox grpActiveHoildayStyle;
		private System.Windows.Forms.TabControl tabHolidaySetting;
		private System.Windows.Forms.TabPage tabPageHoildayStyle;
		private System.Windows.Forms.TabPage tabPageHoildaySetting;
		private System.Windows.Forms.TabPage tabPageHoildayPolicy;
		private System.Windows.Forms.Button btnActiveHolidaySave;
		private System.Windows.Forms.Button btnActiveHolidayLoad;
		private System.Windows.Forms.Button btnActiveHolidayDelete;
		private System.Windows.Forms.Button btnActiveHolidayAdd;
		/// <summary>
		/// clstActiveHolidayStyles and clstHoildaysWeekFlags further down are also CheckedListBox
		/// controls, each keeping its own per-item checked state.
		/// </summary>
		private System.Windows.Forms.CheckedListBox clstActiveHolidayStyles;
		private SubStyleEditor subStyleEditorHoildayStyle;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtKey;
		private System.Windows.Forms.Label lblHoildayStyleName;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.PropertyGrid ppgEditor;
		private System.Windows.Forms.ComboBox cmbDayType;
		private System.Windows.Forms.Label lblDayType;
		private System.Windows.Forms.Button btnHolidaySettingDelete;
		private System.Windows.Forms.Button btnHolidaySettingAdd;
		private System.Windows.Forms.ListBox lstHolidays;
		private System.Windows.Forms.CheckedListBox clstHoildaysWeekFlags;
		private System.Windows.Forms.Label lblHolidaysWeekflags;
		private System.Windows.Forms.ComboBox cmbOverride;
		private System.Windows.Forms.Label lblOverride;
		private System.Windows.Forms.ListBox lstOverrideWeekdays;
		private System.Windows.Forms.Label lblOverrideWeekdays;
		private System.Windows.Forms.Button btnHoildayPolicyClear;
		private System.Windows.Forms.Button btnHolidayPolicySelectAll;
		private System.Windows.Forms.Button btnHolidayAdd;
		/// <summary>
		/// openFileDialog and saveFileDialog are ordinary Windows Forms common dialogs. They are
		/// stored as fields, so one instance of each lives for the whole life of the page.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		private System.Windows.Forms.TextBox txtOverrideTipText;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// DropDownButton and SpinButton are qualified with GrapeCity.Win.Spread.InputMan.CellType,
        /// the parent of this class's namespace, rather than with the Design namespace used for the
        /// editor fields.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton2;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton3;
        private GrapeCity.Win.Spread.InputMan.CellType.DropDownButton dropDownButton4;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton1;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton2;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton3;
        private GrapeCity.Win.Spread.InputMan.CellType.SpinButton spinButton4;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The calendar and inner margins are kept as separate PaddinzenneLia instances so that
        /// each margin set can be edited on its own.
        /// </summary>
        private DateCellTypeCalendarPage.PaddinzenneLia _calendarMargins;
        /// <summary>
        /// PaddinzenneLia is qualified with DateCellTypeCalendarPage, so it is a type nested inside
        /// this class. _innerMargins is a second field of that type, and it sits alongside
        /// _calendarMargins.
        /// </summary>
        private DateCellTypeCalendarPage.PaddinzenneLia _innerMargins;
		/// <summary>
		/// _selectStyleChanging and the other bool fields below have no initializer, so each one
		/// starts as false when the page is constructed.
		/// </summary>
		private bool _selectStyleChanging;
		private bool _fontIsNull;
		private bool _selectWeekdaysChanging;
		/// <summary>
		/// _currentWeekStyle, _currentHolidayStyle, _currentHolidays, _currentHoliday,
		/// _currentWeekdays and _currentDayOfWeekHolidayPolicy have no initializer. Each therefore
		/// starts at the default value for its type.
		/// </summary>
		private DayOfWeekStyle _currentWeekStyle;
		private bool _weekFlagsChanged;
		private HolidayStyle _currentHolidayStyle;
		private HolidayCollection _currentHolidays;
		private IHoliday _currentHoliday;
		private Weekdays _currentWeekdays;
		private DayOfWeekHolidayPolicy _currentDayOfWeekHolidayPolicy;
		/// <summary>
		/// _weekFlagsTwoChanged is separate from _weekFlagsChanged, so the two flags can be set and
		/// cleared independently of each other. Like the other bool fields, it starts as false.
		/// </summary>
		private bool _weekFlagsTwoChanged;
	}
}
