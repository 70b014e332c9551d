/*
 * Presents ruler units as a two-item choice, inches or metric, converting to and from the display
 * strings ReportSmartPanel defines for each.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class RulerUnitsConverter : EnumConverter
	{
		public RulerUnitsConverter(Type type) : base(type)
		{
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(new MeasurementUnits[]
			{
				MeasurementUnits.Inches,
				MeasurementUnits.Metric
			});
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Any string other than the inches text parses as Metric, including the
				// centimeters text and unknown input.
				return (value as string).Equals(ReportSmartPanel.InchesUnit) ? MeasurementUnits.Inches : MeasurementUnits.Metric;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is MeasurementUnits)
			{
				// Every value other than Inches is shown as the centimeters text.
				return (MeasurementUnits)value != MeasurementUnits.Inches ? ReportSmartPanel.CentimetersUnit : ReportSmartPanel.InchesUnit;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
