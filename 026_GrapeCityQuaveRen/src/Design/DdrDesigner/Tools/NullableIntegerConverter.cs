using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Type converter for the nullable int value
	/// </summary>
	internal sealed class NullableIntegerConverter : Int32Converter
	{
		/// <summary>
		/// Converter.
		/// </summary>
		/// <param name="context">Provides a format context.</param>
		/// <param name="culture">The System.Globalization.CultureInfo to use as the current culture.</param>
		/// <param name="value">The System.Object to convert.</param>
		/// <returns>An System.Object that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				string newValue = ((string)value);

				// Empty text means "no value" and returns null. Whitespace-only text is not
				// treated as empty and fails in the parse below.
				if (string.IsNullOrEmpty(newValue))
				{
					return null;
				}

				// Text that is not a number and text outside the int range both raise the same
				// ArgumentException, so the grid shows one message.
				int parsedValue = 0;

				try
				{
					parsedValue = Convert.ToInt32(newValue);
				}
				catch (FormatException)
				{
					throw new ArgumentException(Design.Resources.CommonResources.InvalidNullableInteger);
				}
				catch (OverflowException)
				{
					throw new ArgumentException(Design.Resources.CommonResources.InvalidNullableInteger);
				}

				// Negative numbers are rejected. Only zero and above are accepted.
				if (parsedValue < 0)
				{
					throw new ArgumentException(Design.Resources.CommonResources.InvalidNullableInteger);
				}

				return parsedValue;
			}

			// Non-string input always throws. It is never passed to Int32Converter.
			throw new ArgumentException(Design.Resources.CommonResources.InvalidNullableInteger);
		}
	}
}
