/*
 * Configures the converter for section reports, which have two placeholder styles. Query-created
 * parameters use <%name%>, and report parameters use <%param:name%>. The common pattern's group 1
 * holds the optional param: prefix and group 2 holds the name.
 */
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	internal class SectionParametersConverter : ArParametersConverterBase
	{
		public SectionParametersConverter(SectionReport sectionReport)
			: base(sectionReport.Parameters)
		{
			QueryCreatedParameterFormat = "{1}<%{0}%>{1}";
			ParameterFormat = "{1}<%param:{0}%>{1}";
			QueryCreatedParametersRegex = new[]
				{
					"'<%(\\w+)%>'",
					"#<%(\\w+)%>#",
					"<%(\\w+)%>"
				};
			ParametersRegex = new[]
				{
					"'<%param:(\\w+)%>'",
					"#<%param:(\\w+)%>#",
					"<%param:(\\w+)%>"
				};
			CommonParametersRegex = "<%(param:)?(\\w+)%>";
			CommonParametersRegexPrefixIndex = 1;
			CommonParametersRegexIndex = 2;
		}
	}
}
