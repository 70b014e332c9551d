/*
 * Converts DataMatrixOptions to and from text for a designer and expands its eight settings as
 * sub-properties. A string goes through the base ConvertFrom to the DataMatrixOptions string
 * constructor. CreateInstance builds a new DataMatrixOptions from the edited values.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;

using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class DataMatrixConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new DataMatrixOptions(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection  c = TypeDescriptor.GetProperties(value);
			// The error-correction mode and the symbol sizes come first, then structured-append,
			// file id and code page, in the order listed.
			return c.Sort(new[]{"EccMode", "Ecc200SymbolSize", "Ecc200EncodingMode", "Ecc000_140SymbolSize", "StructuredAppend", "StructureNumber", "FileIdentifier", "EncodingCodePage"});
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return true; }

		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// The dictionary must hold all eight keys, each boxed as exactly the type its cast
			// expects.
			DataMatrixOptions opt = new DataMatrixOptions();
			opt.EccMode = (DataMatrixEccMode)propertyValues["EccMode"];
			opt.Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)propertyValues["Ecc200SymbolSize"];
			opt.Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)propertyValues["Ecc200EncodingMode"];			
			opt.Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)propertyValues["Ecc000_140SymbolSize"];
			opt.StructuredAppend = (bool)propertyValues["StructuredAppend"];
			opt.StructureNumber = (int)propertyValues["StructureNumber"];
			// Unboxing needs a boxed byte here, so a boxed int for FileIdentifier throws
			// InvalidCastException.
			opt.FileIdentifier = (byte)propertyValues["FileIdentifier"];
			opt.EncodingCodePage = (int) propertyValues["EncodingCodePage"];
			return opt;
		}
	}
}
