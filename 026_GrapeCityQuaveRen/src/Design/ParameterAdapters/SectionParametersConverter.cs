/*
 * Configures the base converter for section reports, which write ordinary parameters as
 * <%param:name%> and query-created ones as <%name%>. In the common pattern, group 1 captures the
 * optional param: prefix and group 2 captures the name.
 */
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ParameterAdapters
{
    internal class SectionParametersConverter : ArParametersConverterBase
    {
        public SectionParametersConverter(SectionReport sectionReport) : base(sectionReport.Parameters)
        {
            QueryCreatedParameterFormat = "{1}<%{0}%>{1}";
            ParameterFormat = "{1}<%param:{0}%>{1}";
            QueryCreatedParametersRegex = new[] { @"'<%(\w+)%>'", @"#<%(\w+)%>#", @"<%(\w+)%>" };
            ParametersRegex = new[] { @"'<%param:(\w+)%>'", @"#<%param:(\w+)%>#", @"<%param:(\w+)%>" };
            CommonParametersRegex = @"<%(param:)?(\w+)%>";
            CommonParametersRegexPrefixIndex = 1;
            CommonParametersRegexIndex = 2;
        }
    }
}
