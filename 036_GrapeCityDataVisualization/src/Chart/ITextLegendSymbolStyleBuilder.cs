/*
 * A legend symbol style builder that also builds the text style for a legend symbol view within a
 * render context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextLegendSymbolStyleBuilder : ILegendSymbolStyleBuilder
    {
        IStyle _buildLegendSymbolTextStyle(ILegendSymbolView legendSymbolView, IRenderContext context);
    }
}
