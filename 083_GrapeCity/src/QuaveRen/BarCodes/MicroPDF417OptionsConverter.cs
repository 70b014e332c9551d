/*
 * Converts MicroPDF417Options to and from text for a designer and exposes its settings as
 * sub-properties. Text goes to the string constructor, which reads comma-separated Name=value
 * pairs. CreateInstance rebuilds the options from the edited values.
 */
using System;
using System.ComponentModel;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MicroPDF417OptionsConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(
			ITypeDescriptorContext context, 
			System.Globalization.CultureInfo culture, 
			object value)
		{
			return new MicroPDF417Options(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, 
			object value, 
			Attribute[] attributes)
		{
			// No Sort is applied, so the properties keep their default order.
			return TypeDescriptor.GetProperties(value);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			MicroPDF417Options opt = new MicroPDF417Options();
			opt.CompactionMode = (MicroPDF417SymbolCompactionMode)propertyValues["CompactionMode"];
			// FileID, SegmentCount and SegmentIndex go through range-checked setters, which throw
			// BarCodeException when a value is out of range, such as a FileID above 899.
			opt.FileID = (int)propertyValues["FileID"];
			opt.SegmentCount = (int)propertyValues["SegmentCount"];
			opt.SegmentIndex = (int)propertyValues["SegmentIndex"];
			opt.Version = (MicroPDF417SymbolVersion)propertyValues["Version"];
			// A null value casts to a null Encoding, and the Encoding setter then falls back to
			// DEFAULT_ENCODING.
			opt.Encoding = (System.Text.Encoding) propertyValues["Encoding"];
			return opt;
		}
	}
}
