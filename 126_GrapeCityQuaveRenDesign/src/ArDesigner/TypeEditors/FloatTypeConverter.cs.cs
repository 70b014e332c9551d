/*
 * Converts float property values between the stored number and the text shown in the property
 * grid. When the designer's DesignUnits setting is Metric, the value is scaled by 2.54.
 * ConvertFrom parses text with the given culture and divides, while ConvertTo multiplies and
 * prints at most three decimals, so the stored value keeps one unit whichever unit is displayed.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using ViewSettings = DataDynamics.Globalization.Globals;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	internal sealed class FloatTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom (context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo (context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string valstr = value as string;
			if (valstr != null)
			{
				var result = Convert.ToSingle( value, culture );
				if(ViewSettings.DesignUnits == MeasurementUnits.Metric)
				{
					// Typing 5.08 in Metric stores 2.
					result /= 2.54f;
				}
				return result;
			}
			return base.ConvertFrom (context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if(destinationType == null)
			{
				// A null destinationType throws before any conversion is attempted.
				throw new System.ArgumentNullException(CommonResources.FloatTypeConverterArgumentError);
			}
			if (destinationType == typeof(string) && val is float)
			{
				float valFloat = (float)val;
				if(ViewSettings.DesignUnits == MeasurementUnits.Metric)
				{
					// A stored 2 shows as "5.08"; the format drops trailing zeros, so 1.5 in
					// non-metric units shows as "1.5".
					return String.Format("{0:0.###}", valFloat * 2.54f);
				}
				return String.Format("{0:0.###}", valFloat);
			}
			return base.ConvertTo (context, culture, val, destinationType);
		}
	}
}
