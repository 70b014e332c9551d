using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <summary>
	/// A control's SizeF (inches) as text in the current design units, as LocationTypeConverter does
	/// for its location, with Width and Height as child properties in the grid.
	/// </summary>
	internal sealed class SizeTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			float width, height;
			if (value is string && Globals.ParseMeasurement((string)value, out width, out height, culture))
				return new SizeF(width, height);
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);

			if (destinationType == typeof(string) && val is SizeF)
			{
				var size = (SizeF)val;
				var separator = (culture ?? CultureInfo.CurrentCulture).TextInfo.ListSeparator + " ";
				if (Globals.DesignUnits == MeasurementUnits.Metric)
					return String.Format("{0:0.###}{2}{1:0.###} cm", size.Width * Globals.CmToInch, size.Height * Globals.CmToInch, separator);
				return String.Format("{0:0.###}{2}{1:0.###} in", size.Width, size.Height, separator);
			}
			if (destinationType == typeof(InstanceDescriptor) && val is SizeF)
			{
				var size = (SizeF)val;
				var ci = typeof(SizeF).GetConstructor(new[] { typeof(float), typeof(float) });
				return new InstanceDescriptor(ci, new object[] { size.Width, size.Height });
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			return new SizeF((float)propertyValues["Width"], (float)propertyValues["Height"]);
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			var pds = new[]
			{
				TypeDescriptor.CreateProperty(typeof(SizeF), "Width", typeof(float), BrowsableAttribute.Yes,
					new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
					new TypeConverterAttribute(typeof(FloatTypeConverter)), Categories.Design),
				TypeDescriptor.CreateProperty(typeof(SizeF), "Height", typeof(float), BrowsableAttribute.Yes,
					new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
					new TypeConverterAttribute(typeof(FloatTypeConverter)), Categories.Design)
			};
			return new PropertyDescriptorCollection(pds).Sort(new[] { "Width", "Height" });
		}
	}

	/// <summary>
	/// A section's height (inches) as a number in the current design units: centimetres in metric,
	/// else inches.
	/// </summary>
	internal sealed class SectionHeightTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				var result = Convert.ToSingle(value, culture);
				return Globals.DesignUnits == MeasurementUnits.Metric ? result / Globals.CmToInch : result;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);
			if (val is float && destinationType == typeof(string))
			{
				var height = (float)val;
				if (Globals.DesignUnits == MeasurementUnits.Metric)
					height *= Globals.CmToInch;
				return height.ToString("0.###", culture ?? CultureInfo.CurrentCulture);
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}
	}
}
