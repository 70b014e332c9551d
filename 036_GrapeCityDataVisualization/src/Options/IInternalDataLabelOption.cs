/*
 * Declares paired get/set methods for data-label settings: scope, template, format, overlap
 * handling, style and text style. Each setter takes the same type its getter returns, so a value
 * read from one option can be passed straight to another's setter.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IInternalDataLabelOption : IOption
    {
        string _getScope();
        void _setScope(string value);
        string _getTemplate();
        void _setTemplate(string value);
        IFormatOption _getFormat();
        void _setFormat(IFormatOption value);
        OverlappingLabels _getOverlappingLabels();
        void _setOverlappingLabels(OverlappingLabels value);
        IStyleOption _getStyle();
        void _setStyle(IStyleOption value);
        ITextStyleOption _getTextStyle();
        void _setTextStyle(ITextStyleOption value);
    }
}
