using System;
using System.Globalization;
using System.Threading;
using GrapeCity.Win.Views.Drawing;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Fraction field shown after a whole-unit field; it takes its tick scale from the carry field,
	/// so it has no scale of its own until one is set.
	/// </summary>
	internal class TimeSpanDecimalDisplayField : TimeSpanInputDisplayField
	{
		public TimeSpanDecimalDisplayField()
			: this(1)
		{
		}

		/// <summary>
		/// Creates additional decimal display field with specified significant digits length.
		/// </summary>
		/// <param name="digits">Specifies significant digits length.</param>
		public TimeSpanDecimalDisplayField(int digits)
			: base(digits)
		{
		}

		internal override long TicksPerUnit
		{
			get
			{
				if (CarryField != null)
					return CarryField.TicksPerUnit;

				// Without a carry field there is no unit to be a fraction of, so the scale is
				// zero.
				return 0;
			}
		}

		/// <summary>
		/// Converts to inner value from value.
		/// </summary>
		/// <param name="value">Specifies the value to be converted.</param>
		/// <returns>Converted inner value.</returns>
		internal override double? ToInnerValue(int? value)
		{
			if (value != null)
			{
				// Reads the digits as the fraction after the decimal point. With Digits 3, a value
				// of 5 gives "0.005", so 0.005.
				return double.Parse("0" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator
					+ ((int)value).ToString("D" + Digits.ToString(CultureInfo.CurrentCulture)),
					CultureInfo.CurrentCulture);
			}

			return null;
		}

		private void AssignValue(ref TimeSpan? value, bool round)
		{
			if (value != null && CarryField != null)
			{
				// ToValue here gives whole carry units plus a fraction; only the digits after the
				// separator are kept below.
				var innerValue = ToValue((TimeSpan)value);
				if (round)
				{
					// Takes off half of the smallest fraction step so that the rounding done by
					// "F" formatting lands on a truncated result. With Digits 1 that is 0.05.
					var halfValue = ToInnerValue(1).Value / 2d;
					if (innerValue >= halfValue)
						innerValue -= halfValue;
					else if (innerValue <= -halfValue)
						innerValue += halfValue;
				}

				var decimalValueString = innerValue.ToString("F" + Digits.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
				// The separator comes from the thread culture while the string was formatted with
				// CurrentCulture. These two are the same culture object.
				var index = decimalValueString.IndexOf(Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
				string decimalPartString = decimalValueString;
				if (index != -1)
					decimalPartString = decimalValueString.Substring(index + 1);

				if (decimalPartString.Length > Digits)
					decimalPartString = decimalPartString.Substring(0, Digits);
				else if (decimalPartString.Length < Digits)
					decimalPartString = decimalPartString.PadRight(Digits, '0');

				// The fraction string is always exactly Digits long at this point, so it fits in a
				// long. Its sign is dropped below.
				var rest = long.Parse(decimalPartString);
				// The whole remaining span is taken up by this field, and nothing is left for
				// later fields.
				value = System.TimeSpan.Zero;
				Value = Math.Abs(rest);
			}
			else
			{
				Value = null;
			}
		}

		/// <summary>
		/// Assigns the specified value to the value of the TimeSpan. This method rounds off it.
		/// </summary>
		/// <param name="value">Specifies the value in which TimeSpan value is assigned.</param>
		internal override void AssignValue(ref TimeSpan? value)
		{
			AssignValue(ref value, true);
		}
	}
}
