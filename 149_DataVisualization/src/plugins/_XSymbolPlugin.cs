/*
 * Symbol factory that returns a new X symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _XSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._XSymbol();
        }
    }
}
