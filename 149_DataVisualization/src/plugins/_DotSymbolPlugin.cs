/*
 * Symbol factory that returns a new dot symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _DotSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._DotSymbol();
        }
    }
}
