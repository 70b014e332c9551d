/*
 * Offers three encoding names as standard values for a property grid drop-down, with UTF-8 taken
 * from the UTF8 web name in upper case, and marks the list exclusive.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.Export.Xml.Internal
{
	internal sealed class EncodingConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(new string[] { System.Text.Encoding.UTF8.WebName.ToUpper(), "ASCII", "Unicode" });
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
