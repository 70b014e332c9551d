using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	// Property-grid converters of the barcode designer's symbology settings (BarcodeDesigner's
	// DesignX objects), as QRCodeConverter and PDF417Converter beside them: a fixed property order,
	// the settings text parsed back, and the object rebuilt from edited values.

	/// <summary>Data Matrix settings.</summary>
	internal sealed class DataMatrixConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignDataMatrix(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value)
				.Sort(new[] { "EccMode", "Ecc200SymbolSize", "Ecc200EncodingMode", "Ecc000_140SymbolSize", "StructuredAppend", "StructureNumber", "FileIdentifier", "EncodingCodePage" });
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignDataMatrix
			{
				EccMode = (DataMatrixEccMode)propertyValues["EccMode"],
				Ecc200SymbolSize = (DataMatrixEcc200SymbolSize)propertyValues["Ecc200SymbolSize"],
				Ecc200EncodingMode = (DataMatrixEcc200EncodingMode)propertyValues["Ecc200EncodingMode"],
				Ecc000_140SymbolSize = (DataMatrixEcc000_140SymbolSize)propertyValues["Ecc000_140SymbolSize"],
				StructuredAppend = (bool)propertyValues["StructuredAppend"],
				StructureNumber = (int)propertyValues["StructureNumber"],
				FileIdentifier = (byte)propertyValues["FileIdentifier"],
				EncodingCodePage = (int)propertyValues["EncodingCodePage"]
			};
		}
	}

	/// <summary>Micro QR code settings; the error level is corrected to one the version allows.</summary>
	internal sealed class MicroQRCodeConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignMicroQRCode(value.ToString());
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			var version = (MicroQRVersion)propertyValues["Version"];
			var errorLevel = (MicroQRCodeErrorLevel)propertyValues["ErrorLevel"];
			// M1 has no error correction; M2 and M3 go up to M; the others need one.
			if (version == MicroQRVersion.M1)
				errorLevel = MicroQRCodeErrorLevel.None;
			else if (errorLevel == MicroQRCodeErrorLevel.None || (errorLevel == MicroQRCodeErrorLevel.Q && (version == MicroQRVersion.M2 || version == MicroQRVersion.M3)))
				errorLevel = MicroQRCodeErrorLevel.L;
			return new DesignMicroQRCode
			{
				ErrorLevel = errorLevel,
				Version = version,
				Mask = (MicroQRCodeMask)propertyValues["Mask"],
				EncodingCodePage = (int)propertyValues["EncodingCodePage"]
			};
		}
	}

	/// <summary>Code 49 settings.</summary>
	internal sealed class Code49Converter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignCode49(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value).Sort(new[] { "Grouping", "Group" });
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignCode49((bool)propertyValues["Grouping"], (int)propertyValues["Group"]);
		}
	}

	/// <summary>GS1 composite settings; they have no text form.</summary>
	internal sealed class GS1CompositeOptionsConverter : TypeConverterBase
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return false;
			return base.CanConvertFrom(context, sourceType);
		}

		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			throw GetConvertFromException(value);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignGS1Composite((GS1CompositeType)propertyValues["Type"], (string)propertyValues["Value"]);
		}
	}

	/// <summary>Code 128 settings.</summary>
	internal sealed class Code128Converter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignCode128(value.ToString());
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetProperties(value).Sort(new[] { "Dpi", "BarAdjust", "ModuleSize" });
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignCode128((int)propertyValues["Dpi"], (int)propertyValues["BarAdjust"], (int)propertyValues["ModuleSize"]);
		}
	}

	/// <summary>MaxiCode settings.</summary>
	internal sealed class MaxiCodeConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignMaxiCode(value.ToString());
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignMaxiCode((MaxiCodeMode)propertyValues["Mode"]);
		}
	}

	/// <summary>RSS expanded stacked settings.</summary>
	internal sealed class RssExpandedStackedConverter : TypeConverterBase
	{
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return new DesignRssExpandedStacked(value.ToString());
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new DesignRssExpandedStacked((int)propertyValues["RowCount"]);
		}
	}
}
