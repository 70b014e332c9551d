/*
 * Supplies formatting defaults for text: a default format for each syntax expression, a default
 * format type, and the string formatting service.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextFormatProxy: IQueryInterface
    {
        string _getDefaultFormat(ISyntaxExpression syntaxExpression);

        string _getDefaultFormatType();

        IStringFormatting _getStringFormatting();
    }
}
