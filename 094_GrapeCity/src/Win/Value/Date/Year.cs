using System;

namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Year 成分。
	/// </summary>
	internal sealed class Year : DateElement
	{
		/// <summary>
		/// Year 类的新实例。
		/// </summary>
		/// <param name="owner">指定的公历 Date 成分。</param>
		public Year(DateTimeSet owner)
			: base(owner)
		{
		}

		/// <summary>
		/// 获取表示 Year 成分可表示的最大基础数字值。
		/// </summary>
		public override int DefaultMaxValue
		{
			get { return DateTime.MaxValue.Year; }
		}

		/// <summary>
		/// 获取表示 Year 成分可表示的最小基础数字值。
		/// </summary>
		public override int DefaultMinValue
		{
			get { return DateTime.MinValue.Year; }
		}

		/// <summary>
		/// 获取表示 Year 成分显示和维护的最大基础数字值。
		/// </summary>
		public override int MaxValue
		{
			// The limits follow the owner's MinValue and MaxValue, not the DateTime range.
			get { return Owner.MaxValue.Year; }
		}

		/// <summary>
		/// 获取表示 Year 成分显示和维护的最小基础数字值。
		/// </summary>
		public override int MinValue
		{
			get { return Owner.MinValue.Year; }
		}

		/// <summary>
		/// 获取一个值，表示从该组日期与时间成分中的此成分转入其他成分的时间关系字段。
		/// </summary>
		public override DateTimeElement CarryElement
		{
			// Year is the top of the carry chain, so nothing carries out of it.
			get { return null; }
		}

		/// <summary>
		/// 获取一个值，表示指定日期时间的 Year 成分值。
		/// </summary>
		/// <param name="dateTime">可为空的日期时间。</param>
		/// <returns>
		/// 返回 Year 成分值，如果指定日期时间为空，
		/// 则返回 -1。
		/// </returns>
		public override int GetElementValue(DateTime? dateTime)
		{
			if (!dateTime.HasValue)
				return EmptyValue;
			return dateTime.Value.Year;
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
			return dateTime.AddYears(elementValue);
		}

		/// <summary>
		/// 执行步进操作。
		/// </summary>
		internal override bool PerformAdd(int increment, bool wrap)
		{
			// An element that is not active does not move, and true tells the caller the step was
			// taken.
			if (!IsActived)
				return true;
			if (increment > 0)
			{
				// At the upper limit an upward step either wraps the whole set to its minimum or
				// stays put; either way false reports that no normal step happened.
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
			// Computed as long so Value plus a large increment cannot overflow before it is
			// compared with the limits.
			long newValue = this.Value + increment;
			// Past the limit the whole set is clamped, not just the year, so the lower parts also
			// land on the limit's values.
			if (newValue > this.MaxValue)
			{
				Owner.UpdateValue(Owner.MaxValue);
				return false;
			}
			else if (newValue < this.MinValue)
			{
				Owner.UpdateValue(Owner.MinValue);
				return false;
			}
			this.Value = (int)newValue;
			return true;
		}
	}
}
