/*
 * Symbol factory that returns a new plus symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _PlusSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._PlusSymbol();
        }
    }
}
