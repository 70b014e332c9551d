using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// Offers the script languages a section report accepts (SectionReport.ScriptLanguage) as the
	/// property's only values.
	/// </summary>
	internal sealed class LanguageConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(new[] { "C#", "VB.NET" });
		}
	}
}
