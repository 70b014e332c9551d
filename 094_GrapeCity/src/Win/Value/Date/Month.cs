/*
 * Month element whose range narrows to the owner's bound month within the bound year. Stepping
 * wraps over 1..12 with truncating arithmetic and hands any whole-year carry to the year element
 * before clamping. The step returns false when it ended at a bound or the year refused it, and
 * true when the month was written.
 */
using System;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Month 成分。
	/// </summary>
	internal sealed class Month : DateElement
	{
		/// <summary>
		/// Month 类的新实例。
		/// </summary>
		/// <param name="owner">指定的公历 Date 成分。</param>
		public Month(DateTimeSet owner)
			: base(owner)
		{
		}

		/// <summary>
		/// 获取表示 Month 成分可表示的最大基础数字值。
		/// </summary>
		public override int DefaultMaxValue
		{
			get { return DateTime.MaxValue.Month; }
		}

		/// <summary>
		/// 获取表示 Month 成分可表示的最小基础数字值。
		/// </summary>
		public override int DefaultMinValue
		{
			get { return DateTime.MinValue.Month; }
		}

		/// <summary>
		/// 获取表示 Month 成分显示和维护的最大基础数字值。
		/// </summary>
		public override int MaxValue
		{
			get
			{
				// In the owner's MaxValue year, the month may not pass the bound month; with
				// MaxValue 2030-06-15 and year 2030 the limit is 6.
				if (Owner.Year.Value == Owner.MaxValue.Year)
					return Owner.MaxValue.Month;
				return base.MaxValue;
			}
		}

		/// <summary>
		/// 获取表示 Month 成分显示和维护的最小基础数字值。
		/// </summary>
		public override int MinValue
		{
			get
			{
				if (Owner.Year.Value == Owner.MinValue.Year)
					return Owner.MinValue.Month;
				return base.MinValue;
			}
		}

		/// <summary>
		/// 获取一个值，表示从该组日期与时间成分中的此成分转入其他成分的时间关系字段。
		/// </summary>
		public override DateTimeElement CarryElement
		{
			get { return Owner.Year; }
		}

		/// <summary>
		/// 获取一个值，表示指定日期时间的 Month 成分值。
		/// </summary>
		/// <param name="dateTime">可为空的日期时间。</param>
		/// <returns>
		/// 返回 Month 成分值，如果指定日期时间为空，
		/// 则返回 -1。
		/// </returns>
		public override int GetElementValue(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return EmptyValue;
			return dateTime.Value.Month;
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
			return dateTime.AddMonths(elementValue);
		}

		/// <summary>
		/// 执行步进操作。
		/// </summary>
		internal override bool PerformAdd(int increment, bool wrap)
		{
			// Owner-wide clamping and wrapping apply only when month may carry out and year
			// accepts the carry.
			bool carryEnabled = CanCarryOut && Owner.Year.CanCarryIn;
			if (carryEnabled)
			{
				if (increment > 0)
				{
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

			int carryValue = 0;
			long newValue = this.Value;
			int max = this.DefaultMaxValue;
			int min = this.DefaultMinValue;
			// Truncating division and remainder give the year carry and the wrapped month, and the
			// checked arithmetic throws OverflowException on huge increments. Down: month 2 minus
			// 3 gives (2-12-3)/12 = -1 carry and -13%12+12 = 11. Up: month 11 plus 3 gives
			// (11-1+3)/12 = 1 carry and 13%12+1 = 2.
			if (increment < 0)
			{
				carryValue = checked((int)((newValue - max + increment) / (max - min + 1)));
				newValue = checked((newValue - max + increment) % (max - min + 1) + max);
			}
			else
			{
				carryValue = checked((int)((newValue - min + increment) / (max - min + 1)));
				newValue = checked((newValue - min + increment) % (max - min + 1) + min);
			}

			// The carry reaches Year only when Year is active and holds a real number; otherwise
			// only the month wraps. A false result means Year stopped at a bound or clamped or
			// wrapped the whole owner, so the month is not written.
			if (carryValue != 0 &&
				this.CanCarryOut &&
				this.CarryElement != null &&
				this.CarryElement.CanCarryIn &&
				this.CarryElement.Value != EmptyValue &&
				this.CarryElement.Value != InvalidValue &&
				this.CarryElement.IsActived)
			{
				bool result = this.CarryElement.PerformAdd(carryValue, wrap);
				if (!result)
					return result;
			}
			// Checked after the carry because MaxValue and MinValue depend on the year just
			// written. With full carrying the whole owner goes to the bound; otherwise only the
			// month is clamped.
			if (newValue > this.MaxValue)
			{
				if (carryEnabled)
				{
					Owner.UpdateValue(Owner.MaxValue);
					return false;
				}
				newValue = this.MaxValue;
			}
			else if (newValue < this.MinValue)
			{
				if (carryEnabled)
				{
					Owner.UpdateValue(Owner.MinValue);
					return false;
				}
				newValue = this.MinValue;
			}
			this.Value = (int)newValue;
			return true;
		}
	}
}
