/*
 * Supplies the localized day and month names, AM/PM designators and separators for one calendar.
 * Each value assigned through an internal setter is returned as is, and an unset (null) one falls
 * back to a DateTimeFormatInfo that is captured lazily and then cached. Era names are read from
 * the wrapped CalendarEx's ErasInfo and copied into a new array on every read. The base class
 * takes its format info from the current thread culture. The Gregorian subclass uses a
 * culture-independent DateTimeFormatInfo, and the Japanese subclass uses ja-JP with a
 * JapaneseCalendar. The first read of the format info also copies its week rule and first day of
 * week into this object, overwriting any values set earlier.
 */
using System;
namespace GrapeCity.Win.Value.Date
{
	internal class DateTimeCultureInfo
	{
		private string[] _dayNames;
		private string[] _shortestDayNames;
		private string[] _abbreviatedDayNames;
		private string[] _monthNames;
		private string[] _monthGenitiveNames;
		private string[] _abbreviatedMonthNames;
		private string _AMDesignator;
		private string _PMDesignator;
		private string _dateSeparator;
		private string _timeSeparator;
		/// <summary>
		/// These defaults hold only until SystemDateTimeFormatInfo is first read, which replaces
		/// both this field and the week rule.
		/// </summary>
		private DayOfWeek _firstDayOfWeek = DayOfWeek.Sunday;
		private System.Globalization.CalendarWeekRule _calendarWeekRule = System.Globalization.CalendarWeekRule.FirstDay;
		private CalendarEx _calendar;
		private System.Globalization.CultureInfo _systemCultureInfo;
		private System.Globalization.DateTimeFormatInfo _systemDateTimeFormatInfo;

		/// <summary>
		/// A null calendar is rejected here, so every instance built through this constructor
		/// starts with a calendar.
		/// </summary>
		public DateTimeCultureInfo(CalendarEx calendar)
		{
			if (calendar == null)
				throw new ArgumentNullException("calendar");
			this._calendar = calendar;
		}

		#region Properties

		public string[] AbbreviatedEraNames
		{
			get
			{
				// The array is rebuilt from ErasInfo on each read, so a caller can change the
				// result without touching the calendar's era data.
				string[] calendarEras = new string[this.Calendar.ErasInfo.Length];
				for (int i = 0; i < this.Calendar.ErasInfo.Length; ++i)
				{
					calendarEras[i] = this.Calendar.ErasInfo[i].AbbreviatedEraName;
				}
				return calendarEras;
			}
		}

		public string[] AbbreviatedEnglishEraNames
		{
			get
			{
				string[] calendarEras = new string[this.Calendar.ErasInfo.Length];
				for (int i = 0; i < this.Calendar.ErasInfo.Length; ++i)
				{
					// SymbolEraName goes through ToString, so it does not have to be a string
					// itself.
					calendarEras[i] = this.Calendar.ErasInfo[i].SymbolEraName.ToString();
				}
				return calendarEras;
			}
		}

		public string[] EraNames
		{
			get
			{
				string[] calendarEras = new string[this.Calendar.ErasInfo.Length];
				for (int i = 0; i < this.Calendar.ErasInfo.Length; ++i)
				{
					calendarEras[i] = this.Calendar.ErasInfo[i].EraName;
				}
				return calendarEras;
			}
		}

		public string[] EnglishEraNames
		{
			get
			{
				string[] calendarEras = new string[this.Calendar.ErasInfo.Length];
				for (int i = 0; i < this.Calendar.ErasInfo.Length; ++i)
				{
					calendarEras[i] = this.Calendar.ErasInfo[i].EnglishEraName;
				}
				return calendarEras;
			}
		}

		public string[] DayNames
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_dayNames == null)
				{
					// With no override set, each read goes to the cached format info, which the
					// overriding subclasses resolve differently.
					return this.SystemDateTimeFormatInfo.DayNames;
				}
				return _dayNames;
			}
			internal set
			{
				// At least 7 entries are required because GetDayName indexes this array by
				// DayOfWeek, from 0 to 6. A short array throws ArgumentNullException, just as null
				// does.
				if (value == null || value.Length < 7)
					throw new ArgumentNullException("value");
				this._dayNames = value;
			}
		}

		public string[] ShortestDayNames
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_shortestDayNames == null)
				{
					return this.SystemDateTimeFormatInfo.ShortestDayNames;
				}
				return _shortestDayNames;
			}
			internal set
			{
				if (value == null || value.Length < 7)
					throw new ArgumentNullException("value");
				this._shortestDayNames = value;
			}
		}

		public string[] AbbreviatedDayNames
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_abbreviatedDayNames == null)
				{
					return this.SystemDateTimeFormatInfo.AbbreviatedDayNames;
				}
				return _abbreviatedDayNames;
			}
			internal set
			{
				if (value == null || value.Length < 7)
					throw new ArgumentNullException("value");
				this._abbreviatedDayNames = value;
			}
		}

		public string[] MonthNames
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_monthNames == null)
				{
					return this.SystemDateTimeFormatInfo.MonthNames;
				}
				return _monthNames;
			}
			internal set
			{
				// At least 12 entries are required. A 13-entry array, as DateTimeFormatInfo
				// returns, also passes.
				if (value == null || value.Length < 12)
					throw new ArgumentNullException("value");
				this._monthNames = value;
			}
		}

		public string[] MonthGenitiveNames
		{
			get
			{
				if (_monthGenitiveNames == null)
				{
					return this.SystemDateTimeFormatInfo.MonthGenitiveNames;
				}
				return _monthGenitiveNames;
			}
			internal set
			{
				if (value == null || value.Length < 12)
					throw new ArgumentNullException("value");
				this._monthGenitiveNames = value;
			}
		}

		public string[] AbbreviatedMonthNames
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_abbreviatedMonthNames == null)
				{
					return this.SystemDateTimeFormatInfo.AbbreviatedMonthNames;
				}
				return _abbreviatedMonthNames;
			}
			internal set
			{
				if (value == null || value.Length < 12)
					throw new ArgumentNullException("value");
				this._abbreviatedMonthNames = value;
			}
		}

		public string AMDesignator
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_AMDesignator == null)
				{
					return this.SystemDateTimeFormatInfo.AMDesignator;
				}
				return _AMDesignator;
			}
			internal set
			{
				// No validation is done here, and assigning null makes the getter fall back to the
				// format info again.
				_AMDesignator = value;
			}
		}

		public string PMDesignator
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_PMDesignator == null)
				{
					return this.SystemDateTimeFormatInfo.PMDesignator;
				}
				return _PMDesignator;
			}
			internal set
			{
				_PMDesignator = value;
			}
		}

		public string DateSeparator
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using anything.
				if (_dateSeparator == null)
				{
					return this.SystemDateTimeFormatInfo.DateSeparator;
				}
				return _dateSeparator;
			}
			internal set
			{
				_dateSeparator = value;
			}
		}

		public string TimeSeparator
		{
			get
			{
				// Note: We must confirm that the value of our Calendar property is set correctly before using
				// anything.
				if (_timeSeparator == null)
				{
					return this.SystemDateTimeFormatInfo.TimeSeparator;
				}
				return _timeSeparator;
			}
			internal set
			{
				_timeSeparator = value;
			}
		}

		public DayOfWeek FirstDayOfWeek
		{
			get
			{
				return _firstDayOfWeek;
			}
			internal set
			{
				_firstDayOfWeek = value;
			}
		}

		public System.Globalization.CalendarWeekRule CalendarWeekRule
		{
			get
			{
				return _calendarWeekRule;
			}
			internal set
			{
				_calendarWeekRule = value;
			}
		}

		public virtual CalendarEx Calendar
		{
			get
			{
				if (_calendar == null)
				{
					this._calendar = new GregorianCalendarEx();
				}
				return (_calendar);
			}
		}

		public virtual System.Globalization.CultureInfo SystemCultureInfo
		{
			get
			{
				if (_systemCultureInfo == null)
				{
					// The thread culture is read only once, on first access, so later changes to
					// the thread's culture are not seen.
					this._systemCultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
				}
				return _systemCultureInfo;
			}
			set
			{
				// SystemDateTimeFormatInfo caches the format info from this culture on first read.
				// A culture assigned after that read does not change what the base class returns.
				this._systemCultureInfo = value;
			}
		}

		internal virtual System.Globalization.DateTimeFormatInfo SystemDateTimeFormatInfo
		{
			get
			{
				if (_systemDateTimeFormatInfo == null)
				{
					// The cache is filled once, and the same step copies the culture's week rule
					// and first day of week into this object.
					this._systemDateTimeFormatInfo = this.SystemCultureInfo.DateTimeFormat;
					this.CalendarWeekRule = this._systemDateTimeFormatInfo.CalendarWeekRule;
					this.FirstDayOfWeek = this._systemDateTimeFormatInfo.FirstDayOfWeek;
				}
				return _systemDateTimeFormatInfo;
			}
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns the era value for the specific era name.
		/// If the era name is not found, -1 is returned. 
		/// </summary>
		public int GetEra(string eraName)
		{
			// Null and empty names both throw, rather than returning -1.
			if (string.IsNullOrEmpty(eraName))
			{
				throw new ArgumentNullException("eraName");
			}

			foreach (EraInfo info in this.Calendar.ErasInfo)
			{
				// The name is matched only against the full era name, ignoring case under the
				// invariant culture, and the first match in ErasInfo wins.
				if (info.EraName.Equals(eraName, StringComparison.InvariantCultureIgnoreCase))
				{
					return info.Era;
				}
			}

			return -1;
		}

		public string GetEraName(int era)
		{
			EraInfo info = this.Calendar.GetEraInfo(era);
			if (info != null)
			{
				return info.EraName;
			}

			// An era that the calendar does not know throws rather than returning null.
			throw new ArgumentOutOfRangeException();
		}

		public string GetAbbreviatedEraName(int era)
		{
			EraInfo info = this.Calendar.GetEraInfo(era);
			if (info != null)
			{
				return info.AbbreviatedEraName;
			}

			throw new ArgumentOutOfRangeException();
		}

		public string GetDayName(DayOfWeek dayofweek)
		{
			// The enum value is used as the index: Sunday is 0 and Saturday is 6, matching the
			// order of DayNames.
			return this.DayNames[(int)dayofweek];
		}

		public string GetAbbreviatedDayName(DayOfWeek dayOfWeek)
		{
			return this.AbbreviatedDayNames[(int)dayOfWeek];
		}

		public string GetShortestDayName(DayOfWeek dayOfWeek)
		{
			return this.ShortestDayNames[(int)dayOfWeek];
		}

		public string GetMonthName(int month)
		{
			// The month is used directly as the array index, without adding or subtracting an
			// offset.
			return this.MonthNames[month];
		}

		public string GetAbbreviatedMonthName(int month)
		{
			return this.AbbreviatedMonthNames[month];
		}
		#endregion Methods
	}

	internal class GregorianDateTimeCultureInfo : DateTimeCultureInfo
	{
		#region Declare
		/// <summary>
		/// This field is separate from the base class cache, and this subclass reads only its own
		/// copy.
		/// </summary>
		private System.Globalization.DateTimeFormatInfo _systemDateTimeFormatInfo;
		#endregion Declare

		#region Constructors

		public GregorianDateTimeCultureInfo()
			: this(new GregorianCalendarEx())
		{
		}

		public GregorianDateTimeCultureInfo(GregorianCalendarEx calendar)
			: base(calendar)
		{
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// The base Calendar is hidden with a typed one. The cast succeeds because the constructors
		/// accept only a GregorianCalendarEx.
		/// </summary>
		public new GregorianCalendarEx Calendar
		{
			get
			{
				return base.Calendar as GregorianCalendarEx;
			}
		}

		internal override System.Globalization.DateTimeFormatInfo SystemDateTimeFormatInfo
		{
			get
			{
				if (_systemDateTimeFormatInfo == null)
				{
					// A parameterless DateTimeFormatInfo is culture-independent, so
					// SystemCultureInfo is not used here.
					this._systemDateTimeFormatInfo = new System.Globalization.DateTimeFormatInfo();

					this.CalendarWeekRule = this._systemDateTimeFormatInfo.CalendarWeekRule;
					this.FirstDayOfWeek = this._systemDateTimeFormatInfo.FirstDayOfWeek;
				}
				return _systemDateTimeFormatInfo;
			}
		}
		#endregion Properties

	}

	internal class JapaneseDateTimeCultureInfo : DateTimeCultureInfo
	{

		#region Declare
		private System.Globalization.DateTimeFormatInfo _systemDateTimeFormatInfo;
		#endregion Declare

		#region Constructors
		public JapaneseDateTimeCultureInfo()
			: this(new JapaneseCalendarEx())
		{
		}

		public JapaneseDateTimeCultureInfo(JapaneseCalendarEx calendar)
			: base(calendar)
		{
		}

		#endregion Constructors

		#region Properties

		public new JapaneseCalendarEx Calendar
		{
			get
			{
				return base.Calendar as JapaneseCalendarEx;
			}
		}

		internal override System.Globalization.DateTimeFormatInfo SystemDateTimeFormatInfo
		{
			get
			{
				if (_systemDateTimeFormatInfo == null)
				{
					System.Globalization.CultureInfo jpCultureInfo = new System.Globalization.CultureInfo("ja-JP");
					if (jpCultureInfo != null)
					{
						this._systemDateTimeFormatInfo = jpCultureInfo.DateTimeFormat;
						// Putting a JapaneseCalendar on the ja-JP format info makes later
						// formatting through it use Japanese eras.
						this._systemDateTimeFormatInfo.Calendar = new System.Globalization.JapaneseCalendar();

						this.CalendarWeekRule = this._systemDateTimeFormatInfo.CalendarWeekRule;
						this.FirstDayOfWeek = this._systemDateTimeFormatInfo.FirstDayOfWeek;
					}
				}
				return _systemDateTimeFormatInfo;
			}
		}
		#endregion Properties

	}
}
