/*
 * Converts QRCodeOptions to and from text for a designer. GetProperties orders the sub-properties
 * and shows the code page under the label Encoding. CreateInstance rebuilds the options from the
 * edited values, and the dictionary keys must match the property names.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class QRCodeConverter : TypeConverterBase
	{
		#region TypeConverter Members

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Sort gives the main order: Model, ErrorLevel, Version, Mask, Connection,
			// ConnectionNumber, EncodingCodePage, then everything else.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value).Sort(new[] { "Model", "ErrorLevel", "Version", "Mask","Connection","ConnectionNumber", "EncodingCodePage" });
			// Pre-sizing to the full count allows for all properties, even though one may be left
			// out below.
			var list = new List<PropertyDescriptor>(properties.Count);

			foreach (PropertyDescriptor descriptor in properties)
			{
				switch (descriptor.Name)
				{
					// Any property named Encoding is dropped, so only one encoding entry is shown.
					case "Encoding": continue;
					case "EncodingCodePage":
						// The wrapper changes only the label. Name stays EncodingCodePage, so
						// CreateInstance still finds the value under that key.
						list.Add(new DisplayNamePropertyDescriptor(descriptor, "Encoding"));
						break;
					default:
						list.Add(descriptor);
						break;
				}
			}

			// The second argument makes the returned collection read-only.
			return new PropertyDescriptorCollection(list.ToArray(), true);
		}

		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new QRCodeOptions(value.ToString());
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			QRCodeOptions opt = new QRCodeOptions();
			opt.Model = (QRCodeModel)propertyValues["Model"];
			opt.ErrorLevel = (QRCodeErrorLevel)propertyValues["ErrorLevel"];
			opt.Version = (int)propertyValues["Version"];
			opt.Mask = (QRCodeMask)propertyValues["Mask"];
			opt.Connection = (bool)propertyValues["Connection"];
			opt.ConnectionNumber = (int)propertyValues["ConnectionNumber"];
			// Every key read here must be present with exactly the cast type, or this throws.
			opt.EncodingCodePage = (int)propertyValues["EncodingCodePage"];

			return opt;

		}

		#endregion

	}
}
