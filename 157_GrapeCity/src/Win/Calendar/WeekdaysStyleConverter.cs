/*
 * Lets design-time code serialization rebuild a WeekdaysStyle as a call to its constructor that
 * takes seven DayOfWeekStyle arguments, one per day. ConvertTo finds that constructor by
 * reflection and wraps the results of Clone on the Sunday through Saturday styles in an
 * InstanceDescriptor. Other destination types, non-WeekdaysStyle values, or a missing constructor
 * fall through to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing.Design;

namespace GrapeCity.Win.Calendar
{
	internal class WeekdaysStyleConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// Passes a null day style through as null instead of calling Clone on it.
		/// </summary>
		private object CloneDayOfWeekStyle(DayOfWeekStyle style)
		{
			if (style == null)
			{
				return null;
			}

			return style.Clone();
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof(InstanceDescriptor) && value is WeekdaysStyle)
			{
				WeekdaysStyle weekdaysStyle = (WeekdaysStyle)value;

				System.Reflection.MemberInfo constructor = typeof(WeekdaysStyle).GetConstructor(
					new Type[]
					{
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle),
						typeof(DayOfWeekStyle)
					}
				);

				if (constructor != null)
				{
					// The argument order must match the constructor's parameters, starting with
					// Sunday and ending with Saturday.
					return new InstanceDescriptor
					(
						constructor, new object[] { 
							CloneDayOfWeekStyle(weekdaysStyle.Sunday),
							CloneDayOfWeekStyle(weekdaysStyle.Monday),
							CloneDayOfWeekStyle(weekdaysStyle.Tuesday),
							CloneDayOfWeekStyle(weekdaysStyle.Wednesday),
							CloneDayOfWeekStyle(weekdaysStyle.Thursday),
							CloneDayOfWeekStyle(weekdaysStyle.Friday),
							CloneDayOfWeekStyle(weekdaysStyle.Saturday)
						} 
					);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
