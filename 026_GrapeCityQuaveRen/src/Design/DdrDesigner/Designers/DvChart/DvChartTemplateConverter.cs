using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Converter of the DV chart's text and tooltip templates: the template is kept as the text
    /// written; the expression dialog knows a template property by this converter and offers the
    /// chart template tokens.
    /// </summary>
    internal sealed class DvChartTemplateConverter : StringConverter
    {
    }
}
