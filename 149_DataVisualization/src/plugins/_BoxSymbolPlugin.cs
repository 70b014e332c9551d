/*
 * Symbol factory that returns a new box symbol on each create call.
 */
namespace DataVisualization.plugins
{
    class _BoxSymbolPlugin : ISymbolPlugin
    {
        public models.ISymbol create()
        {
            return new models._BoxSymbol();            
        }
    }
}
