using System;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Hour 成分。
	/// </summary>
	internal sealed class Hour : TimeElement
	{
		/// <summary>
		/// Hour 类的新实例。
		/// </summary>
		/// <param name="owner">指定的公历 DateTimeSet 成分。</param>
		public Hour(DateTimeSet owner)
			: base(owner)
		{
		}

		/// <summary>
		/// 获取表示 Hour 成分可表示的最大基础数字值。
		/// </summary>
		public override int DefaultMaxValue
		{
			get { return DateTime.MaxValue.Hour; }
		}

		/// <summary>
		/// 获取表示 Hour 成分可表示的最小基础数字值。
		/// </summary>
		public override int DefaultMinValue
		{
			get { return DateTime.MinValue.Hour; }
		}

		/// <summary>
		/// 获取一个值，表示从该组日期与时间成分中的此成分转入其他成分的时间关系字段。
		/// </summary>
		public override DateTimeElement CarryElement
		{
			get { return Owner.Day; }
		}

		/// <summary>
		/// 获取一个值，表示指定日期时间的 Hour 成分值。
		/// </summary>
		/// <param name="dateTime">可为空的日期时间。</param>
		/// <returns>
		/// 返回 Hour 成分值，如果指定日期时间为空，
		/// 则返回 -1。
		/// </returns>
		public override int GetElementValue(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return EmptyValue;
			return dateTime.Value.Hour;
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
			return dateTime.AddHours(elementValue);
		}

		/// <summary>
		/// 执行步进操作。
		/// </summary>
		internal override bool PerformAdd(int increment, bool wrap)
		{
			// Without carry the hour rolls over in place and returns true, never touching the day.
			if (!this.CanCarryOut)
			{
				long newValue = this.Value;
				int max = this.DefaultMaxValue;
				int min = this.DefaultMinValue;

				if (increment < 0)
					newValue = checked((newValue - max + increment) % (max - min + 1) + max);
				else
					newValue = checked((newValue - min + increment) % (max - min + 1) + min);

				//保留12小时制的AMPM信息状态
				newValue = (this.Value / 12) * 12 + newValue % 12;

				this.Value = (int)newValue;

				return true;
			}

			// With carry the shared element step handles overflow into the day.
			return base.PerformAdd(increment, wrap);
		}
	}
}
