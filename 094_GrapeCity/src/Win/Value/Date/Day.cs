/*
 * Day-of-month element whose range depends on the month and year elements and on the owner's
 * bounds. A step moves through the full calendar date, so crossing a month or year end also
 * updates month and, when allowed, year. At the bounds it clamps or wraps the whole owner. When
 * carrying into month is not possible, or the date is incomplete, it falls back to the base
 * stepping.
 */
using System;
using System.Globalization;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Day 成分。
	/// </summary>
	internal sealed class Day : DateElement
	{
		/// <summary>
		/// A leap year, used when the year is unknown so that February allows 29 days.
		/// </summary>
		private static readonly int DefaultLeapYear = 2000;

		/// <summary>
		/// Day 类的新实例。
		/// </summary>
		/// <param name="owner">指定的公历 Date 成分。</param>
		public Day(DateTimeSet owner)
			: base(owner)
		{
		}

		/// <summary>
		/// 获取表示 Day 成分可表示的最大基础数字值。
		/// </summary>
		public override int DefaultMaxValue
		{
			get
			{
				// Without a usable month, the largest day is 31, the day of DateTime.MaxValue.
				// Without a usable year, February gets 29 from the leap year above. Otherwise the
				// calendar gives the real count, so month 2 of 2023 yields 28.
				if (Owner.Month.Value == EmptyValue || Owner.Month.Value == InvalidValue)
					return DateTime.MaxValue.Day;
				if (Owner.Year.Value == EmptyValue || Owner.Year.Value == InvalidValue)
					return Owner.Calendar.GetDaysInMonth(DefaultLeapYear, Owner.Month.Value);
				return Owner.Calendar.GetDaysInMonth(Owner.Year.Value, Owner.Month.Value);
			}
		}

		/// <summary>
		/// 获取表示 Day 成分可表示的最小基础数字值。
		/// </summary>
		public override int DefaultMinValue
		{
			get { return DateTime.MinValue.Day; }
		}

		/// <summary>
		/// 获取表示 Day 成分显示和维护的最大基础数字值。
		/// </summary>
		public override int MaxValue
		{
			get
			{
				// The limit drops to the bound's day only when both year and month equal those of
				// the owner's MaxValue; with MaxValue 2030-06-15, June 2030 allows up to 15.
				if (Owner.Year.Value == Owner.MaxValue.Year)
				{
					if (Owner.Month.Value == Owner.MaxValue.Month)
						return Owner.MaxValue.Day;
				}
				return base.MaxValue;
			}
		}

		/// <summary>
		/// 获取表示 Day 成分显示和维护的最小基础数字值。
		/// </summary>
		public override int MinValue
		{
			get
			{
				// Mirror of MaxValue for the owner's lower bound.
				if (Owner.Year.Value == Owner.MinValue.Year)
				{
					if (Owner.Month.Value == Owner.MinValue.Month)
						return Owner.MinValue.Day;
				}
				return base.MinValue;
			}
		}

		/// <summary>
		/// 获取一个值，表示从该组日期与时间成分中的此成分转入其他成分的时间关系字段。
		/// </summary>
		public override DateTimeElement CarryElement
		{
			get { return Owner.Month; }
		}

		/// <summary>
		/// 获取一个值，表示指定日期时间的 Day 成分值。
		/// </summary>
		/// <param name="dateTime">可为空的日期时间。</param>
		/// <returns>
		/// 返回 Day 成分值，如果指定日期时间为空，
		/// 则返回 -1。
		/// </returns>
		public override int GetElementValue(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return EmptyValue;
			return dateTime.Value.Day;
		}

		/// <summary>
		/// 获取一个值，表示指定日期与时间加成分后的日期。
		/// </summary>
		/// <param name="dateTime">指定的日期时间。</param>
		/// <param name="elementValue">指定的成分增量值。</param>
		/// <returns>
		/// 返回一个值，表示指定日期与时间加成分后的日期。
		/// </returns>
		public sealed override DateTime AddElementValue(DateTime dateTime, int elementValue)
		{
			return dateTime.AddDays(elementValue);
		}

		/// <summary>
		/// 执行步进操作。
		/// </summary>
		internal override bool PerformAdd(int increment, bool wrap)
		{
			// Full carrying needs day-to-month out, month in and out, and year in. Only then does
			// hitting a bound act on the whole owner.
			bool carryEnabled = CanCarryOut &&
				Owner.Month.CanCarryIn &&
				Owner.Month.CanCarryOut &&
				Owner.Year.CanCarryIn;

			if (carryEnabled)
			{
				if (increment > 0)
				{
					// At the upper bound, a forward step either wraps the owner to MinValue or
					// does nothing; it returns false in both cases.
					if (Owner.Value.HasValue && Owner.IsMaxValue)
					{
						if (wrap)
							Owner.UpdateValue(Owner.MinValue);
						return false;
					}
				}
				else if (increment < 0)
				{
					if (Owner.Value.HasValue && Owner.IsMinValue)
					{
						if (wrap)
							Owner.UpdateValue(Owner.MaxValue);
						return false;
					}
				}
			}

			// Date is null while year, month or day is empty or invalid, and stepping then goes to
			// the base class.
			DateTime? dateTime = Owner.Date;
			if (dateTime.HasValue && CanCarryOut && Owner.Month.CanCarryIn)
			{
				try
				{
					// Stepping through a real date handles month ends: January 31 plus one day
					// gives February 1. Day and month are written, and year too when it accepts a
					// carry.
					DateTime date = dateTime.Value.AddDays(increment);
					if (carryEnabled)
					{
						// A midnight date is compared with the full bound. If MinValue has a time
						// of day, a date on the bound's own day counts as below it and clamps to
						// MinValue.
						if (date < Owner.MinValue)
						{
							Owner.UpdateValue(Owner.MinValue);
							return false;
						}
						else if (date > Owner.MaxValue)
						{
							Owner.UpdateValue(Owner.MaxValue);
							return false;
						}
					}
					else
					{
						// Without full carrying, out-of-range dates fall back to the base
						// stepping.
						if (date < Owner.MinValue)
							return base.PerformAdd(increment, wrap);
						else if (date > Owner.MaxValue)
							return base.PerformAdd(increment, wrap);
					}
					this.Value = date.Day;
					if (Owner.Month.CanCarryIn)
					{
						Owner.Month.Value = date.Month;
						if (Owner.Year.CanCarryIn)
							Owner.Year.Value = date.Year;
					}
					return true;
				}
				catch (ArgumentOutOfRangeException)
				{
					// AddDays past the DateTime range throws. With full carrying, the owner is
					// clamped to the bound in the step's direction; otherwise control reaches the
					// base stepping below.
					if (carryEnabled)
					{
						if (increment < 0)
						{
							Owner.UpdateValue(Owner.MinValue);
							return false;
						}
						else
						{
							Owner.UpdateValue(Owner.MaxValue);
							return false;
						}
					}
				}
			}
			return base.PerformAdd(increment, wrap);
		}
	}
}
