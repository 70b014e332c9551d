/*
 * Defines placeholder syntax for a section report's parameters, with formats and regexes for
 * "<%name%>" and "<%param:name%>" placeholders.
 */
namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class SectionReportParameterSyntax : aat
	{
		public SectionReportParameterSyntax(SectionReport sectionReport) : base(sectionReport.Parameters)
		{
			QueryCreatedParameterFormat = "{1}<%{0}%>{1}";
			ParameterFormat = "{1}<%param:{0}%>{1}";
			QueryCreatedParametersRegex = new string[]
			{
				"'<%(\\w+)%>'",
				"#<%(\\w+)%>#",
				"<%(\\w+)%>"
			};
			ParametersRegex = new string[]
			{
				"'<%param:(\\w+)%>'",
				"#<%param:(\\w+)%>#",
				"<%param:(\\w+)%>"
			};
			// Group 1 captures the optional "param:" prefix and group 2 the name, as the two index
			// settings below record.
			CommonParametersRegex = "<%(param:)?(\\w+)%>";
			CommonParametersRegexPrefixIndex = 1;
			CommonParametersRegexIndex = 2;
		}
	}
}
