/*
 * Holds a date-time under edit as seven element objects, year down to millisecond, each created
 * with this set as owner. It also holds a nullable combined Value, inclusive bounds and a default.
 * Data moves two ways: SetValue stores a DateTime directly and pushes it into every element, while
 * UpdateValue pushes it into the elements, pulls year, month and day back to a bound, then has
 * NormalizeValue rebuild Value from the element numbers. Bound checks here compare truncated
 * values, so milliseconds never decide them. Snap and Revert copy and restore the whole state.
 */
using System;
using System.Text;

namespace GrapeCity.Win.Value.Date
{
	using GrapeCity.Win.Text;
	using GrapeCity.Win.Views;
	using System.Globalization;
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	using static GrapeCity.Win.Value.Date.DateTimeElement;
	/// <summary>
	/// DateTimeSet 成分集合。
	/// </summary>
	internal class DateTimeSet : ISnapable
	{
		#region Event

		/// <summary>
		/// 当 ValueChanged 时发生。
		/// </summary>
		public event EventHandler ValueChanged;

		/// <summary>
		/// 引发 ValueChanged 事件。
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			// In this class it is raised only from SetValue and NormalizeValue, with this set as
			// sender and empty arguments.
			if (ValueChanged != null)
				ValueChanged(this, EventArgs.Empty);
		}

		#endregion

		#region Field

		/// <summary>
		/// The seven element fields are assigned only in the constructor and never replaced, so the
		/// Year through Millisecond properties always return the same instances.
		/// </summary>
		private Year _year;

		private Month _month;

		private Day _day;

		private Hour _hour;

		private Minute _minute;

		private Second _second;

		private Millisecond _millisecond;

		#endregion

		#region Constructor / Dispose

		/// <summary>
		/// DateTimeSet 类的新实例。
		/// </summary>
		public DateTimeSet()
		{
			// The default comes from the current clock with milliseconds cut off, and is set
			// before any element exists.
			_defaultValue = Truncate(DateTime.Now);
			_year = new Year(this);
			_month = new Month(this);
			_day = new Day(this);
			_hour = new Hour(this);
			_minute = new Minute(this);
			_second = new Second(this);
			_millisecond = new Millisecond(this);
			// Value starts as that default, but the elements are not set from it here; they keep
			// what their own constructors give them until the first SetValue or UpdateValue.
			_value = DefaultValue;
		}

		#endregion

		#region Property / Method

		/// <summary>
		/// This initializer is overwritten in the constructor.
		/// </summary>
		private DateTime? _value = DateTime.MinValue;
		/// <summary>
		/// 获取当前输入的日期时间。
		/// </summary>
		public DateTime? Value
		{
			get { return _value; }
		}

		private DateTime _maxValue = DateTime.MaxValue;
		/// <summary>
		/// 获取或设置日期时间的上限。
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">MaxValue小于 MinValue。</exception>
		public DateTime MaxValue
		{
			get { return _maxValue; }
			set
			{
				// A new upper bound may not be below the current lower bound, so moving a range
				// needs the right order. With bounds 2000..2010, setting MinValue to 2020 first
				// throws, while setting MaxValue to 2030 first and then MinValue succeeds. Neither
				// setter clamps Value or raises ValueChanged.
				if (value < MinValue)
					throw new ArgumentOutOfRangeException(
						"MaxValue", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
						"MaxValue", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MinValue)));
				if (value != _maxValue)
					_maxValue = value;
			}
		}

		private DateTime _minValue = DateTime.MinValue;
		/// <summary>
		/// 获取或设置日期时间的下限。
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">MinValue 大于 MaxValue。</exception>
		public DateTime MinValue
		{
			get { return _minValue; }
			set
			{
				// Mirror of the MaxValue check; equal bounds are allowed, giving a single-instant
				// range.
				if (value > MaxValue)
					throw new ArgumentOutOfRangeException(
						"MinValue", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument",
						"MinValue", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MaxValue)));
				if (value != _minValue)
					_minValue = value;
			}
		}

		/// <summary>
		/// 获取一个值，该值指示当前值是否为上限。
		/// </summary>
		public bool IsMaxValue
		{
			get
			{
				// Year is compared even when inactive; every other element counts only when
				// active. Each is compared with its own MaxValue, which for Month and Day narrows
				// to the owner's bound month and day once the year, or year and month, match.
				// Example: with MaxValue 2030-06-15 and only year, month and day active, holding
				// 2030, 6 and 15, the result is true.
				if (Year.Value != MaxValue.Year)
					return false;
				if (Month.IsActived && Month.Value != Month.MaxValue)
					return false;
				if (Day.IsActived && Day.Value != Day.MaxValue)
					return false;
				if (Hour.IsActived && Hour.Value != Hour.MaxValue)
					return false;
				if (Minute.IsActived && Minute.Value != Minute.MaxValue)
					return false;
				if (Second.IsActived && Second.Value != Second.MaxValue)
					return false;
				if (Millisecond.IsActived && Millisecond.Value != Millisecond.MaxValue)
					return false;
				return true;
			}
		}

		/// <summary>
		/// 获取一个值，该值指示当前值是否为下限。
		/// </summary>
		public bool IsMinValue
		{
			get
			{
				// Same rule as IsMaxValue, checked against the lower bound.
				if (Year.Value != MinValue.Year)
					return false;
				if (Month.IsActived && Month.Value != Month.MinValue)
					return false;
				if (Day.IsActived && Day.Value != Day.MinValue)
					return false;
				if (Hour.IsActived && Hour.Value != Hour.MinValue)
					return false;
				if (Minute.IsActived && Minute.Value != Minute.MinValue)
					return false;
				if (Second.IsActived && Second.Value != Second.MinValue)
					return false;
				if (Millisecond.IsActived && Millisecond.Value != Millisecond.MinValue)
					return false;
				return true;
			}
		}

		/// <summary>
		/// True after construction and after either UseDefaultValue overload; only the DefaultValue
		/// setter turns it off.
		/// </summary>
		private bool _isUseDefaultValue = true;
		/// <summary>
		/// 获取一个值，该值指示是否使用当前日期时间作为编辑器默认值。
		/// </summary>
		public bool IsUseDefaultValue
		{
			get { return _isUseDefaultValue; }
		}

		private DateTime _defaultValue = DateTime.MinValue;
		/// <summary>
		/// 获取或设置编辑器默认值。
		/// </summary>
		/// <remarks>
		/// 当将Value设置为null及初始化成分值为null时
		/// 使用该值对DateTimeSet成分集合进行设置。
		/// </remarks>
		public DateTime DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// Unlike UseDefaultValue, the value is stored as given, without truncation.
				_defaultValue = value;
				_isUseDefaultValue = false;

				// Elements are touched only while Value is null. Each inactive element is re-set
				// with null; active elements keep their current numbers.
				if (Value == null)
				{
					if (!Year.IsActived)
						Year.SetValue(null);
					if (!Month.IsActived)
						Month.SetValue(null);
					if (!Day.IsActived)
						Day.SetValue(null);
					if (!Hour.IsActived)
						Hour.SetValue(null);
					if (!Minute.IsActived)
						Minute.SetValue(null);
					if (!Second.IsActived)
						Second.SetValue(null);
					if (!Millisecond.IsActived)
						Millisecond.SetValue(null);
				}
			}
		}

		/// <summary>
		/// 获取日期/时间成分字集合所使用的历法信息。
		/// </summary>
		public Calendar Calendar
		{
			// Always the Gregorian calendar; Day uses it to count the days in a month.
			get { return CalendarHelper.GregorianCalendar; }
		}

		/// <summary>
		/// 获取一个值，表示日期/时间成分字集合当中是否有一个成分已被激活。
		/// </summary>
		public bool IsActive
		{
			get
			{
				// True if at least one element is active; NormalizeValue does nothing while this
				// is false.
				return Year.IsActived ||
					Month.IsActived ||
					Day.IsActived ||
					Hour.IsActived ||
					Minute.IsActived ||
					Second.IsActived ||
					Millisecond.IsActived;
			}
		}

		/// <summary>
		/// 当成分为空时自动应用该成分的最小或最大值。
		/// </summary>
		/// <param name="minFill"></param>
		protected virtual void AutoFillEmptyValue(bool minFill)
		{
			// Only elements still holding EmptyValue are filled, with their smallest or largest
			// allowed number. The date elements pass false as the second argument, while the time
			// elements use the one-argument overload.
			if (Year.Value == DateTimeElement.EmptyValue)
				Year.UpdateValue(minFill ? Year.MinValue : Year.MaxValue, false);
			if (Month.Value == DateTimeElement.EmptyValue)
				Month.UpdateValue(minFill ? Month.MinValue : Month.MaxValue, false);
			if (Day.Value == DateTimeElement.EmptyValue)
				Day.UpdateValue(minFill ? Day.MinValue : Day.MaxValue, false);
			if (Hour.Value == DateTimeElement.EmptyValue)
				Hour.UpdateValue(minFill ? Hour.MinValue : Hour.MaxValue);
			if (Minute.Value == DateTimeElement.EmptyValue)
				Minute.UpdateValue(minFill ? Minute.MinValue : Minute.MaxValue);
			if (Second.Value == DateTimeElement.EmptyValue)
				Second.UpdateValue(minFill ? Second.MinValue : Second.MaxValue);
			if (Millisecond.Value == DateTimeElement.EmptyValue)
				Millisecond.UpdateValue(minFill ? Millisecond.MinValue : Millisecond.MaxValue);
		}

		/// <summary>
		/// 执行 Value 更新。
		/// </summary>
		/// <param name="increment"></param>
		/// <param name="wrap"></param>
		public void PerformValueSpin(TimeSpan increment, bool wrap)
		{
			// A zero increment counts as positive here and also enters the non-positive branch
			// below.
			bool positive = increment.Ticks >= 0;
			if (!Value.HasValue)
			{
				// With no Value, a step only fills empty elements: minimums for a positive
				// increment, maximums for zero or negative. Value itself is not rebuilt here.
				AutoFillEmptyValue(increment.Ticks > 0);
				return;
			}
			if (positive)
			{
				// The wrap check uses truncated values. With MaxValue 12:00:00.500 and Value
				// 12:00:00.200, both truncate to 12:00:00, so the value counts as at the top and
				// jumps to MinValue.
				if (!Value.HasValue || (Value.HasValue && wrap && Truncate(Value.Value) >= Truncate(MaxValue)))
				{
					SetValue(MinValue);
					return;
				}
			}
			if (increment.Ticks <= 0)
			{
				// Downward wrap: at or below the truncated lower bound, the value jumps to
				// MaxValue.
				if (!Value.HasValue || (Value.HasValue && wrap && Truncate(Value.Value) <= Truncate(MinValue)))
				{
					SetValue(MaxValue);
					return;
				}
			}
			try
			{
				// DateTime.Add throws ArgumentOutOfRangeException past the DateTime range; the
				// catch turns that into the bound in the step's direction.
				SetValue(Value.Value.Add(increment));
				// Clamping follows the step, so one spin can raise ValueChanged twice: once for
				// the added value and once for the clamped one.
				if (positive)
				{
					if (Truncate(Value.Value) > Truncate(MaxValue))
						SetValue(MaxValue);
					else if (Truncate(Value.Value) < Truncate(MinValue))
						SetValue(MinValue);
				}
				else
				{
					if (Truncate(Value.Value) < Truncate(MinValue))
						SetValue(MinValue);
					else if (Truncate(Value.Value) > Truncate(MaxValue))
						SetValue(MaxValue);
				}
			}
			catch (ArgumentOutOfRangeException)
			{
				// Only increments above zero go to MaxValue; zero and negative ones go to
				// MinValue.
				if (increment.Ticks > 0)
					SetValue(MaxValue);
				else
					SetValue(MinValue);
			}
		}

		/// <summary>
		/// 将当前成分集合进行规格化。
		/// </summary>
		/// <remarks>
		/// 该方法用于保持各个成分值的一致性，以避免当前的 Value 
		/// 与各个成分值所描述的时间不一致。
		/// </remarks>
		public void NormalizeValue()
		{
			// While no element is active, rebuilding is skipped and Value stays unchanged.
			if (IsActive)
			{
				DateTime? oldValue = _value;
				// Elements are told before and after the rebuild. The after-call runs in finally,
				// so it happens even when building the DateTime fails.
				OnNormalizingValue(EventArgs.Empty);
				// An inactive Day that still holds a real number is pulled into
				// Day.MinValue..Day.MaxValue before the rebuild.
				if (!Day.IsActived && Day.Value != InvalidValue && Day.Value != EmptyValue)
				{
					if (Day.Value > Day.MaxValue)
						Day.Value = Day.MaxValue;
					if (Day.Value < Day.MinValue)
						Day.Value = Day.MinValue;
				}
				try
				{
					// Any element still at EmptyValue or InvalidValue makes Value null.
					if (Year.Value == EmptyValue || Year.Value == InvalidValue ||
						Month.Value == EmptyValue || Month.Value == InvalidValue ||
						Day.Value == EmptyValue || Day.Value == InvalidValue ||
						Hour.Value == EmptyValue || Hour.Value == InvalidValue ||
						Minute.Value == EmptyValue || Minute.Value == InvalidValue ||
						Second.Value == EmptyValue || Second.Value == InvalidValue ||
						Millisecond.Value == EmptyValue || Millisecond.Value == InvalidValue)
						_value = null;
					else
					{
						// Combinations that do not exist, such as February 30, make the
						// constructor throw and end in the catch with Value null.
						DateTime newDateTime = new DateTime(Year.Value, Month.Value, Day.Value,
							Hour.Value, Minute.Value, Second.Value, Millisecond.Value);
						// The elements only reach milliseconds, so sub-millisecond ticks of the
						// previous Value are kept. One millisecond is 10000 ticks, so a previous
						// remainder of 1234 ticks is added back onto the rebuilt time. Nothing is
						// added when the previous Value was null.
						_value = _value.HasValue ? newDateTime.AddTicks(_value.Value.Ticks % 10000) : newDateTime;
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					_value = null;
				}
				finally
				{
					OnNormalizedValue(EventArgs.Empty);
					// Compared with the value saved before the rebuild, so one normalization
					// raises ValueChanged at most once.
					if (_value != oldValue)
						OnValueChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Forwards to every element, from Year down to Millisecond.
		/// </summary>
		private void OnNormalizingValue(EventArgs e)
		{
			Year.OnNormalizingValue(e);
			Month.OnNormalizingValue(e);
			Day.OnNormalizingValue(e);
			Hour.OnNormalizingValue(e);
			Minute.OnNormalizingValue(e);
			Second.OnNormalizingValue(e);
			Millisecond.OnNormalizingValue(e);
		}

		private void OnNormalizedValue(EventArgs e)
		{
			Year.OnNormalizedValue(e);
			Month.OnNormalizedValue(e);
			Day.OnNormalizedValue(e);
			Hour.OnNormalizedValue(e);
			Minute.OnNormalizedValue(e);
			Second.OnNormalizedValue(e);
			Millisecond.OnNormalizedValue(e);
		}

		/// <summary>
		/// 更新属性值。
		/// </summary>
		/// <param name="value">设置的值。</param>
		public void UpdateValue(DateTime? value)
		{
			// The one-argument form passes true for force.
			UpdateValue(value, true);
		}

		/// <summary>
		/// 更新属性值。
		/// </summary>
		/// <param name="value">设置的值。</param>
		/// <param name="force">设置的值是否不应用比上下限大或小的规则。</param>
		public void UpdateValue(DateTime? value, bool force)
		{
			// Elements take the new value first; the bound checks below then act on the element
			// numbers.
			UpdateElementsValue(value, force);
			if (value.HasValue)
			{
				// Only year, month and day are pulled to the bound, each only when the part above
				// it reached the bound. Example: with MaxValue 2030-06-15 and elements holding
				// 2030, 8 and 1, year is set to 2030 and month 8 becomes 6. Day 1 is below 15, so
				// it stays, giving 2030-06-01.
				if (Truncate(value.Value) >= Truncate(MaxValue))
				{
					if (Year.Value >= MaxValue.Year)
					{
						Year.UpdateValue(MaxValue.Year, false);
						if (Month.Value >= MaxValue.Month)
						{
							Month.UpdateValue(MaxValue.Month, false);
							if (Day.Value >= MaxValue.Day)
								Day.UpdateValue(MaxValue.Day, false);
						}
					}
				}
				// Same pull toward the lower bound; a value equal to both bounds passes through
				// both blocks.
				if (Truncate(value.Value) <= Truncate(MinValue))
				{
					if (Year.Value <= MinValue.Year)
					{
						Year.UpdateValue(MinValue.Year, false);
						if (Month.Value <= MinValue.Month)
						{
							Month.UpdateValue(MinValue.Month, false);
							if (Day.Value <= MinValue.Day)
								Day.UpdateValue(MinValue.Day, false);
						}
					}
				}
			}
			// Value is then rebuilt from the elements, when any is active, so it can differ from
			// the argument or become null.
			NormalizeValue();
		}

		/// <summary>
		/// 更新成分值。
		/// </summary>
		/// <param name="value">设置的值。</param>
		/// <param name="force">设置的值是否不应用比上下限大或小的规则。</param>
		public void UpdateElementsValue(DateTime? value, bool force)
		{
			// The same nullable value goes to every element, from Year down to Millisecond.
			Year.UpdateValue(value, force);
			Month.UpdateValue(value, force);
			Day.UpdateValue(value, force);
			Hour.UpdateValue(value, force);
			Minute.UpdateValue(value, force);
			Second.UpdateValue(value, force);
			Millisecond.UpdateValue(value, force);
		}

		/// <summary>
		/// 设置 DateTime 值。
		/// </summary>
		public void SetValue(DateTime? value)
		{
			// Unlike UpdateValue, the value is stored as given, with no clamping to the bounds and
			// no rebuild from the elements.
			DateTime? oldValue = _value;
			_value = value;
			// _value is assigned before the elements are set, so an element reading Owner.Value
			// during this call already sees the new value.
			SetElementsValue(value);
			if (_value != oldValue)
				OnValueChanged(EventArgs.Empty);
		}

		/// <summary>
		/// 设置成分值。
		/// </summary>
		/// <param name="value"></param>
		public void SetElementsValue(DateTime? value)
		{
			Year.SetValue(value);
			Month.SetValue(value);
			Day.SetValue(value);
			Hour.SetValue(value);
			Minute.SetValue(value);
			Second.SetValue(value);
			Millisecond.SetValue(value);
		}

		/// <summary>
		/// 截断日期时间的时间部分代表的毫秒为0。
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		public static DateTime Truncate(DateTime dateTime)
		{
			//kind: Unspecified, Local, Utc
			return new DateTime(dateTime.Year,
				dateTime.Month,
				dateTime.Day,
				dateTime.Hour,
				dateTime.Minute,
				dateTime.Second,
				dateTime.Kind);
		}

		/// <summary>
		/// 指定使用当前日期时间作为编辑器的默认值。
		/// </summary>
		/// <remarks>
		/// 当 Value 为 null 时的初始值为指定默认值。
		/// </remarks>
		public void UseDefaultValue()
		{
			// Resets the default to the current time without milliseconds; unlike the DefaultValue
			// setter, it leaves the elements alone.
			_isUseDefaultValue = true;
			_defaultValue = Truncate(DateTime.Now);
		}

		/// <summary>
		/// 指定使用指定值作为编辑器的默认值。
		/// </summary>
		/// <remarks>
		/// 当 Value 为 null 时的初始值为指定默认值。
		/// </remarks>
		public void UseDefaultValue(DateTime defaultValue)
		{
			// The given default is stored truncated to whole seconds, so 10:15:30.750 becomes
			// 10:15:30.
			_isUseDefaultValue = true;
			_defaultValue = Truncate(defaultValue);
		}

		/// <summary>
		/// 获取日期值。
		/// </summary>
		public DateTime? Date
		{
			get
			{
				// An EmptyValue or InvalidValue element, or a day past the month's end, makes the
				// constructor throw. ArgumentOutOfRangeException is an ArgumentException, so the
				// result is then null.
				try
				{
					return new DateTime(Year.Value, Month.Value, Day.Value);
				}
				catch (ArgumentException)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// 获取表示年份成分的实例。
		/// </summary>
		public Year Year
		{
			get { return _year; }
		}

		/// <summary>
		/// 获取表示月份成分的实例。
		/// </summary>
		public Month Month
		{
			get { return _month; }
		}

		/// <summary>
		/// 获取表示日成分的实例。
		/// </summary>
		public Day Day
		{
			get { return _day; }
		}

		/// <summary>
		/// 获取表示小时成分的实例。
		/// </summary>
		public Hour Hour
		{
			get { return _hour; }
		}

		/// <summary>
		/// 获取表示分钟成分的实例。
		/// </summary>
		public Minute Minute
		{
			get { return _minute; }
		}

		/// <summary>
		/// 获取表示秒成分的实例。
		/// </summary>
		public Second Second
		{
			get { return _second; }
		}

		/// <summary>
		/// 获取表示毫秒成分的实例。
		/// </summary>
		public Millisecond Millisecond
		{
			get { return _millisecond; }
		}

		#endregion

		#region ISnapable 接口实现

		public object Snap()
		{
			// The package copies every element number and the owner's fields as they are at this
			// moment.
			return new DateTimeSetSnapPackage(this);
		}

		public void Revert(object snapPackage)
		{
			// Anything other than a package from Snap is ignored without error.
			DateTimeSetSnapPackage package = snapPackage as DateTimeSetSnapPackage;
			if (package != null)
			{
				// Value, bounds and default are assigned to fields directly, bypassing the
				// MinValue and MaxValue range checks. The element numbers are then written through
				// each element's Value setter.
				_value = package._value;
				_minValue = package._minValue;
				_maxValue = package._maxValue;
				_defaultValue = package._defaultValue;
				_isUseDefaultValue = package._isUseDefaultValue;
				Year.Value = package._year;
				Month.Value = package._month;
				Day.Value = package._day;
				Hour.Value = package._hour;
				Minute.Value = package._minute;
				Second.Value = package._second;
				Millisecond.Value = package._millisecond;
			}
		}

		/// <summary>
		/// 表示一个用于存储各成分状态的快照包对象实例。
		/// </summary>
		protected class DateTimeSetSnapPackage
		{
			/// <summary>
			/// Element numbers are stored raw, so EmptyValue and InvalidValue survive a snap and
			/// revert.
			/// </summary>
			public int _year;

			public int _month;

			public int _day;

			public int _hour;

			public int _minute;

			public int _second;

			public int _millisecond;

			public DateTime? _value;

			public DateTime _minValue;

			public DateTime _maxValue;

			public DateTime _defaultValue;

			public bool _isUseDefaultValue;

			/// <summary>
			/// DateTimeSetSnapPackage 类的新实例。
			/// </summary>
			public DateTimeSetSnapPackage(DateTimeSet dateTimeSet)
			{
				_year = dateTimeSet.Year.Value;
				_month = dateTimeSet.Month.Value;
				_day = dateTimeSet.Day.Value;
				_hour = dateTimeSet.Hour.Value;
				_minute = dateTimeSet.Minute.Value;
				_second = dateTimeSet.Second.Value;
				_millisecond = dateTimeSet.Millisecond.Value;
				// Stored as the nullable itself, so a null Value is restored as null.
				_value = dateTimeSet.Value;
				_minValue = dateTimeSet._minValue;
				_maxValue = dateTimeSet._maxValue;
				_defaultValue = dateTimeSet._defaultValue;
				_isUseDefaultValue = dateTimeSet._isUseDefaultValue;
			}
		}

		#endregion
	}
}
