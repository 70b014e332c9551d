/*
 * Symbol factory that returns a new diamond symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _DiamondSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._DiamondSymbol();
        }
    }
}
