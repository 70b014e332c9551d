using System.ComponentModel;

namespace GrapeCity.QuaveRen.Export.Xml.Internal
{
	/// <summary>
	/// The line endings offered for the text export's LineEnding (any other string may be entered). Written from its
	/// caller, beside EncodingConverter.
	/// </summary>
	internal sealed class LineEndingConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new TypeConverter.StandardValuesCollection(new string[] { "\r\n", "\n", "\r" });
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
	}
}
