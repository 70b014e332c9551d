/*
 * Configures the base converter for chart queries, whose parameters are written only as <%name%>.
 * Because there is no prefix group, every parameter counts as query-created. The null
 * query-created format then falls back to ParameterFormat.
 */
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal class ChartParametersConverter : ArParametersConverterBase
    {
        public ChartParametersConverter(ChartControl chart) : base(chart.Parameters)
        {
            QueryCreatedParameterFormat = null;
            ParameterFormat = "{1}<%{0}%>{1}";
            QueryCreatedParametersRegex = new string[0];
            ParametersRegex = new[] {@"'<%(\w+)%>'", @"#<%(\w+)%>#", @"<%(\w+)%>"};
            CommonParametersRegex = @"<%(\w+)%>";
            CommonParametersRegexPrefixIndex = -1;
            CommonParametersRegexIndex = 1;
        }
    }
}
