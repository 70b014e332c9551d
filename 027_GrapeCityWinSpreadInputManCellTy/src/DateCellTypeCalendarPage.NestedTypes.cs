/*
 * The nested types back a calendar property page. Two handlers rebuild the day-of-week holiday
 * policy from the page's controls and store it on the weekday picked in a list. Small value
 * classes hold a name plus start and end dates for force-workday, force-holiday and holiday
 * entries shown in a property grid. Each date property is tied to a TypeConverter: force entries
 * show year-month-day and holiday entries show month-day. Holiday text without a year is parsed
 * against the nearest leap year, so February 29 is accepted, while the shared base converter
 * handles empty text and the null-string resource.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
 internal partial class DateCellTypeCalendarPage : CellTypePropertyPageBase
 {
#region Events
  /// <summary>
  /// Runs only when the current policy has some week flag set. It zeroes the flags and then calls
  /// the change handler, so the policy is rebuilt and stored on the selected weekday, which happens
  /// only while _isValueChangedByUserTwo is true.
  /// </summary>
  private void btnWeekFlagsClear_Click(object sender, EventArgs e)
  {
   if (this.CurrentDayOfWeekHolidayPolicy.WeekFlags != WeekFlags.None)
   {
    this.CurrentWeekFlagsTwo = WeekFlags.None;
    this.CurrentDayOfWeekHolidayPolicyChanged(sender, e);
   }
  }

  /// <summary>
  /// Does nothing unless _isValueChangedByUserTwo is set, so updating the controls from code writes
  /// nothing back. The override combo text must be a HolidayOverride member name, since Enum.Parse
  /// throws ArgumentException otherwise.
  /// </summary>
  private void CurrentDayOfWeekHolidayPolicyChanged(object sender, EventArgs e)
  {

   if (_isValueChangedByUserTwo)
   {
    if (this.cmbOverride.SelectedIndex >= 0 && cmbOverride.SelectedItem != null)
    {
     HolidayOverride holidayOverride = (HolidayOverride)Enum.Parse(typeof(HolidayOverride), this.cmbOverride.SelectedItem.ToString());
     // A new policy object is built each time rather than edited in place, and it becomes the
     // current policy even when no weekday is selected.
     this.CurrentDayOfWeekHolidayPolicy = new DayOfWeekHolidayPolicy(this.CurrentWeekFlagsTwo, holidayOverride);
     #region ◆Changeセット
     if (this.CurrentWeekDays != null)
     {
      // List index 0 is Sunday through 6 for Saturday; any other index, such as -1 with nothing
      // selected, leaves CurrentWeekDays untouched.
      switch (this.lstOverrideWeekdays.SelectedIndex)
      {
       case 0:
        this.CurrentWeekDays.Sunday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 1:
        this.CurrentWeekDays.Monday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 2:
        this.CurrentWeekDays.Tuesday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 3:
        this.CurrentWeekDays.Wednesday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 4:
        this.CurrentWeekDays.Thursday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 5:
        this.CurrentWeekDays.Friday = this.CurrentDayOfWeekHolidayPolicy;
        break;
       case 6:
        this.CurrentWeekDays.Saturday = this.CurrentDayOfWeekHolidayPolicy;
        break;
      }
     }
     #endregion ◆Changeセット
    }
   }
  }

  protected override void OnSizeChanged(EventArgs e)
  {
   base.OnSizeChanged(e);
  }

#endregion Events

  #region Helper Class
  [Obfuscation(Exclude = true)]
  internal class SizePackage
  {
   /// <summary>
   /// A mutable width and height pair with no range checks; negative values are stored as given.
   /// </summary>
   public SizePackage(int width, int height)
   {
    this._width = width;
    this._height = height;
   }
   public int Width
   {
    get
    {
     return this._width;
    }
    set
    {
     this._width = value;
    }
   }
   public int Height
   {
    get
    {
     return this._height;
    }
    set
    {
     this._height = value;
    }
   }

   private int _width;
   private int _height;
  }

  [Obfuscation(Exclude = true)]
  internal class PaddinzenneLia
  {
   /// <summary>
   /// The arguments run top, left, bottom, right, which differs from the bottom-before-left field
   /// order below, so callers must pass left second.
   /// </summary>
   public PaddinzenneLia(int top, int left, int bottom, int right)
   {
    this._top = top;
    this._bottom = bottom;
    this._left = left;
    this._right = right;
   }
   public int Top
   {
    get
    {
     return this._top;
    }
    set
    {
     this._top = value;
    }
   }
   public int Left
   {
    get
    {
     return this._left;
    }
    set
    {
     this._left = value;
    }
   }
   public int Bottom
   {
    get
    {
     return this._bottom;
    }
    set
    {
     this._bottom = value;
    }
   }
   public int Right
   {
    get
    {
     return this._right;
    }
    set
    {
     this._right = value;
    }
   }

   private int _top;
   private int _bottom;
   private int _left;
   private int _right;
  }

  #region ForceWorkDaysValue
  /// <summary>
  /// Internalの stringでdatetimeのクラス 
  /// </summary>
  [Obfuscation(Exclude = true)]
  private class ForceWorkdaysValue
  {
   /// <summary>
   /// Name goes straight to the field, but both dates pass through their setters, so a null start
   /// or end date throws ArgumentException during construction.
   /// </summary>
   public ForceWorkdaysValue(string name, DateTime? startDate, DateTime? endDate)
   {
    this._name = name;
    this.StartDate = startDate;
    this.EndDate = endDate;
   }

   #region Properties

   [SRDescriptionAttribute("ForceWorkdaysValue.Name")]
   public string Name
   {
    get
    {
     return this._name;
    }
    set
    {
     this._name = value;
    }
   }

   /// <summary>
   /// The full-date converter keeps the year, so a 5 March value shows as its year followed by
   /// -3-5.
   /// </summary>
   [SRDescriptionAttribute("ForceWorkdaysValue.StartDate")]
   [TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? StartDate
   {
    get
    {
     return this._startDate;
    }
    // Null is rejected even though the type is nullable; an equal value is skipped and changes
    // nothing.
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_startDate != value)
     {
      this._startDate = value;
     }
    }
   }

   [SRDescriptionAttribute("ForceWorkdaysValue.EndDate")]
   [TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? EndDate
   {
    get
    {
     return this._endDate;
    }
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_endDate != value)
     {
      this._endDate = value;
     }
    }
   }
   #endregion Properties

   #region Fields
   private string _name;
   private DateTime? _startDate;
   private DateTime? _endDate;
   #endregion Fields
  }
  #endregion ForceWorkDaysValue

  #region ForceHolidayValue
  /// <summary>
  /// Internalの stringでdatetimeのクラス 
  /// </summary>
  [Obfuscation(Exclude = true)]
  private class ForceHolidaysValue
  {
   /// <summary>
   /// Unlike ForceWorkdaysValue, Name is assigned through its property; the dates again throw on
   /// null.
   /// </summary>
   public ForceHolidaysValue(string name, DateTime? startDate, DateTime? endDate)
   {
    this.Name = name;
    this.StartDate = startDate;
    this.EndDate = endDate;
   }

   #region Properties

   [SRDescriptionAttribute("ForceHolidaysValue.Name")]
   public string Name
   {
    get
    {
     return this._name;
    }
    set
    {
     this._name = value;
    }
   }

   [SRDescriptionAttribute("ForceHolidaysValue.StartDate")]
   [TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? StartDate
   {
    get
    {
     return this._startDate;
    }
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_startDate != value)
     {
      this._startDate = value;
     }
    }
   }

   [SRDescriptionAttribute("ForceHolidaysValue.EndDate")]
   [TypeConverter(typeof(DateTimeExConverterForForceHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? EndDate
   {
    get
    {
     return this._endDate;
    }
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_endDate != value)
     {
      this._endDate = value;
     }
    }
   }
   #endregion Properties

   #region Fields
   private string _name;

   private DateTime? _startDate;

   private DateTime? _endDate;
   #endregion Fields
  }
  #endregion ForceHolidayValue

  #region HolidaysValue

  /// <summary>
  /// Internalの stringでdatetimeのクラス 
  /// </summary>
  [Obfuscation(Exclude = true)]
  private class HolidaysValue
  {
   public HolidaysValue(string name, DateTime? startDate, DateTime? endDate)
   {
    this.Name = name;
    this.StartDate = startDate;
    this.EndDate = endDate;
   }

   #region Properties

   [SRDescriptionAttribute("HolidaysValue.Name")]
   public string Name
   {
    get
    {
     return this._name;
    }
    set
    {
     this._name = value;
    }
   }

   /// <summary>
   /// Uses the month-day converter, so the grid shows no year, and typed month-day text is
   /// completed with a leap year.
   /// </summary>
   [SRDescriptionAttribute("HolidaysValue.StartDate")]
   [TypeConverter(typeof(DateTimeExConverterForHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? StartDate
   {
    get
    {
     return this._startDate;
    }
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_startDate != value)
     {
      this._startDate = value;
     }
    }
   }

   [SRDescriptionAttribute("HolidaysValue.EndDate")]
   [TypeConverter(typeof(DateTimeExConverterForHolidaysValue))]
   [Editor(typeof(DateTypeEditor), typeof(UITypeEditor))]
   public DateTime? EndDate
   {
    get
    {
     return this._endDate;
    }
    set
    {
     if (value == null)
     {
      throw new ArgumentException();
     }
     if (_endDate != value)
     {
      this._endDate = value;
     }
    }
   }

   /// <summary>
   /// Hidden from the property grid. It searches outward from the current year and tests the
   /// earlier year before the later one at each distance. So a year just after a leap year returns
   /// the previous year at i = 1, and when both sides are equally far the earlier year wins. The
   /// loop runs while either side stays inside DateTime's year range.
   /// </summary>
   [Browsable(false)]
   public static int HandyLeapYear
   {
    get
    {
     int year = DateTime.Now.Year;
     for (int i = 0; year - i >= DateTime.MinValue.Year || year + i <= DateTime.MaxValue.Year; i++)
     {
      if (year - i >= DateTime.MinValue.Year && DateTime.IsLeapYear(year - i))
      {
       return year - i;
      }
      if (year + i <= DateTime.MaxValue.Year && DateTime.IsLeapYear(year + i))
      {
       return year + i;
      }
     }
     return year;
    }
   }
   #endregion Properties

   #region Fields
   private string _name;

   private DateTime? _startDate;

   private DateTime? _endDate;
   #endregion Fields
  }
  #endregion HolidaysValue

  #region type conv

  #region ForForceHolidaysValue
  private class DateTimeExConverterForForceHolidaysValue : DateTimeExConverter
  {
   public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
   {
    // Only a string target is handled here: a date formats as unpadded year-month-day in the given
    // culture, and any other request goes to the base converter.
    if (destinationType == typeof(string) && value is DateTime?)
    {
     DateTime? holydays = value as DateTime?;
     if (holydays != null && holydays.HasValue)
     {
      return ((DateTime)holydays.Value).ToString("yyyy-M-d", culture);
     }
     return string.Empty;
    }
    else
    {
     return base.ConvertTo(context, culture, value, destinationType);
    }
   }
  }
  #endregion ForForceHolidaysValue

  #region ForHolidaysValue
  private class DateTimeExConverterForHolidaysValue : DateTimeExConverter
  {
   public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
   {
    if (value is DateTime? && destinationType == typeof(string))
    {
     var holidays = value as DateTime?;
     if (holidays != null && holidays.HasValue)
     {
      // Drops the year, so 5 March becomes 3-5.
      return ((DateTime)holidays.Value).ToString("M-d", culture);
     }
     return string.Empty;
    }
    else
    {
     return base.ConvertTo(context, culture, value, destinationType);
    }
   }

   /// <summary>
   /// Empty or whitespace text and the null-string resource both yield null, so the entry can be
   /// cleared from the grid.
   /// </summary>
   public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
   {
    if (value is string)
    {
     string text = ((string)value).Trim();
     if (((text.Length == 0) || (text == SR.GetString("FormatList.NullString"))))
     {
      return null;
     }
     try
     {
      return DateTime.Parse(text);
     }
     catch (FormatException)
     {
      // When the text alone does not parse, for example 2-29 in a non-leap current year, the
      // nearest leap year and a dash are put in front, giving that year followed by -2-29. If this
      // second parse also fails, the FormatException reaches the caller.
      text = HolidaysValue.HandyLeapYear.ToString() + "-" + text;
      return DateTime.Parse(text);
     }
    }
    else
    {
     return base.ConvertFrom(context, culture, value);
    }
   }
  }
  #endregion ForHolidaysValue

  #region DateTimeExConverter
  public class DateTimeExConverter : TypeConverter
  {
   /// <summary>
   /// Accepting strings lets text typed in the property grid be turned into the date properties.
   /// </summary>
   public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
   {
    if (sourceType == typeof(string))
    {
     return true;
    }
    return base.CanConvertFrom(context, sourceType);
   }

   /// <summary>
   /// Reporting InstanceDescriptor support lets design-time code serialization ask for a
   /// constructor description of the value.
   /// </summary>
   public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
   {
    if (destinationType == typeof(InstanceDescriptor))
    {
     return true;
    }
    return base.CanConvertTo(context, destinationType);
   }

   /// <summary>
   /// Text is trimmed first, so surrounding spaces never reach DateTime.Parse; text that still does
   /// not parse throws FormatException.
   /// </summary>
   public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
   {
    if (value is string)
    {
     string text = ((string)value).Trim();
     if ((text.Length == 0) || (text == SR.GetString("FormatList.NullString")))
     {
      return null;
     }

     return DateTime.Parse(
     text);
    }
    else
    {
     return base.ConvertFrom(context, culture, value);
    }
   }

   public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
   {
    if (destinationType == null)
    {
     throw new ArgumentNullException();
    }
    if (destinationType == typeof(string))
    {
     // Null becomes the localized null-string text, which ConvertFrom turns back into null, so an
     // empty value survives a round trip.
     if (value == null)
     {
      return SR.GetString("FormatList.NullString");
     }
     if (value is DateTime)
     {
      return GrapeCity.Win.Views.CalendarHelper.GetDateTimeString((DateTime)value);
     }
    }
    if ((destinationType == typeof(InstanceDescriptor)) && ((value != null) && (value is DateTime)))
    {
     DateTime time = (DateTime)value;
     ConstructorInfo constructor = typeof(DateTime).GetConstructor(new Type[] { typeof(DateTime) });
     if (constructor != null)
     {
      return new InstanceDescriptor(constructor, new object[] { time }
      );
     }
    }
    // Anything not handled above falls back to TypeConverter's default conversion.
    return base.ConvertTo(context, culture, value, destinationType);
   }
  }
  #endregion DateTimeExConverter

  #endregion type conv
  #endregion Helper Class
 }
}
