using System;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Minute 成分。
	/// </summary>
	internal sealed class Minute : TimeElement
	{
		/// <summary>
		/// Minute 类的新实例。
		/// </summary>
		/// <param name="owner">指定的公历 DateTimeSet 成分。</param>
		public Minute(DateTimeSet owner)
			: base(owner)
		{
		}

		/// <summary>
		/// 获取表示 Minute 成分可表示的最大基础数字值。
		/// </summary>
		public override int DefaultMaxValue
		{
			// With the DateTime range this is 59, so minutes step in a 0..59 cycle.
			get { return DateTime.MaxValue.Minute; }
		}

		/// <summary>
		/// 获取表示 Minute 成分可表示的最小基础数字值。
		/// </summary>
		public override int DefaultMinValue
		{
			get { return DateTime.MinValue.Minute; }
		}

		/// <summary>
		/// 获取一个值，表示从该组日期与时间成分中的此成分转入其他成分的时间关系字段。
		/// </summary>
		public override DateTimeElement CarryElement
		{
			// Minute overflow carries into the hour.
			get { return Owner.Hour; }
		}

		/// <summary>
		/// 获取一个值，表示指定日期时间的 Minute 成分值。
		/// </summary>
		/// <param name="dateTime">可为空的日期时间。</param>
		/// <returns>
		/// 返回 Minute 成分值，如果指定日期时间为空，
		/// 则返回 -1。
		/// </returns>
		public override int GetElementValue(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return EmptyValue;
			return dateTime.Value.Minute;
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
			return dateTime.AddMinutes(elementValue);
		}
	}
}
