/*
 * Symbol factory that returns a new triangle symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _TriangleSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._TriangleSymbol();
        }
    }
}
