/*
 * Percentage converters that differ from their base only in their bounds or in how an empty string
 * converts.
 */
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters
{
	internal class PercentageValueConverter : PercentageConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string str && string.IsNullOrEmpty(str))
			{
				// An empty string converts to the lower bound as a fraction, so a MinValue of -100
				// would give -1.0.
				return MinValue / 100.0;
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	internal class OverlapConverter : PercentageConverter
	{
		protected override int MinValue { get; } = -100;
	}

	internal class InnerRadiusConverter : PercentageConverter
	{
		protected override int MaxValue { get; } = 99;
	}
}
