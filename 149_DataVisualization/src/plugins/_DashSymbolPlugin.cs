/*
 * Symbol factory that returns a new dash symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _DashSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._DashSymbol();
        }
    }
}
