/*
 * Lets a property grid show DesignMargins as one editable line and expand it into Left, Right, Top
 * and Bottom sub-properties. ConvertTo joins the four lengths into a comma-separated string, and
 * ConvertFrom parses such a string back. When a sub-property is edited, CreateInstance rebuilds a
 * new margins object from the sub-property values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class DesignMarginsConverter : BaseExpandableConverter
	{
		public DesignMarginsConverter()
		{
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			const string Separator = ", ";

			if (destinationType == typeof(string))
			{
				// The parts are written in Left, Right, Top, Bottom order, separated by ", ". They
				// are formatted with the current culture rather than the culture argument, and
				// ConvertFrom reads them back by index in the same order.
				var margin = (DesignMargins)value;
				var currentCulture = CultureInfo.CurrentCulture;

				return margin.Left.ToString(currentCulture) + Separator + margin.Right.ToString(currentCulture) + Separator + margin.Top.ToString(currentCulture) + Separator + margin.Bottom.ToString(currentCulture);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string valueString)
			{
				// The base GetValuesFromList splits the text, and entries 0 to 3 become Left,
				// Right, Top and Bottom.
				var source = GetValuesFromList((string)value, culture);
				var result = new DesignMargins(new Length(source[0]), new Length(source[1]), new Length(source[2]), new Length(source[3]));
				return result;
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// A null dictionary yields null. Otherwise each named entry is cast to Length.
			if (propertyValues != null)
			{
				return new DesignMargins(
					(Length)propertyValues["Left"],
					(Length)propertyValues["Right"],
					(Length)propertyValues["Top"],
					(Length)propertyValues["Bottom"]);
			}
			return null;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// This name list sets which sub-properties appear when the margins are expanded, and
			// it matches the keys CreateInstance reads.
			return GetProperties(context, value, attributes, new[] { "Left", "Right", "Top", "Bottom" });
		}
	}
}
