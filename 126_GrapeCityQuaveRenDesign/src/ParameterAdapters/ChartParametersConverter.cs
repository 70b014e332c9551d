/*
 * Configures the converter for chart queries, which use only <%name%> placeholders. With no prefix
 * group, every parameter counts as query-created. The null query-created format then makes all of
 * them use ParameterFormat.
 */
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
	internal class ChartParametersConverter : ArParametersConverterBase
	{
		public ChartParametersConverter(ChartControl chart)
			: base(chart.Parameters)
		{
			QueryCreatedParameterFormat = null;
			ParameterFormat = "{1}<%{0}%>{1}";
			QueryCreatedParametersRegex = new string[] { };
			ParametersRegex = new string[]
				{
					"'<%(\\w+)%>'",
					"#<%(\\w+)%>#",
					"<%(\\w+)%>"
				};
			CommonParametersRegex = "<%(\\w+)%>";
			CommonParametersRegexPrefixIndex = -1;
			CommonParametersRegexIndex = 1;
		}
	}
}
