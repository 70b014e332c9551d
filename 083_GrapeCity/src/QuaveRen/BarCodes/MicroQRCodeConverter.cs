/*
 * Converts MicroQRCodeOptions to and from text for a designer. When edited sub-properties are
 * rebuilt into a new object, the error level is adjusted to fit the chosen version.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Options;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class MicroQRCodeConverter : TypeConverterBase
	{
		#region TypeConverter Members
		protected override object ConvertFromStringImpl(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			return new MicroQRCodeOptions(value.ToString());
		}


		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// This converter does not override GetProperties, so it uses the ExpandableObjectConverter
		/// list in its default order.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			// The error level is corrected by comparing enum names as text. Traces: version M1
			// with any level gives None; M2 or M3 with Q gives L; M2, M3 or M4 with None gives L;
			// M3 with M is kept.
			MicroQRCodeErrorLevel correctErrorLevel = (MicroQRCodeErrorLevel)propertyValues["ErrorLevel"];
			if (propertyValues["Version"].ToString() == "M1") { correctErrorLevel = MicroQRCodeErrorLevel.None; }
			if (propertyValues["Version"].ToString() == "M2" || propertyValues["Version"].ToString() == "M3") { if (propertyValues["ErrorLevel"].ToString() == "Q") { correctErrorLevel = MicroQRCodeErrorLevel.L; } }
			if (propertyValues["Version"].ToString() != "M1") { if (propertyValues["ErrorLevel"].ToString() == "None") { correctErrorLevel = MicroQRCodeErrorLevel.L; } }
			MicroQRCodeOptions opt = new MicroQRCodeOptions();
			opt.ErrorLevel = correctErrorLevel;
			// Version, Mask and EncodingCodePage are cast without checks and must be boxed as
			// exactly those types.
			opt.Version = (MicroQRVersion)propertyValues["Version"];
			opt.Mask = (MicroQRCodeMask)propertyValues["Mask"];
			opt.EncodingCodePage = (int)propertyValues["EncodingCodePage"];
			return opt;
		}
		#endregion

	}

}
