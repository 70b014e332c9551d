/*
 * Carries the text metrics provider and resource locator that formatted-text code reads. Both are
 * set once at construction and are exposed only through getters.
 */
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.FormattedText
{
    internal class FormattedTextContext
    {
        private IFormattedTextMetricsProvider _textMetrics;        
        private readonly ResourceLocator _resourceLocator;

        internal FormattedTextContext(IFormattedTextMetricsProvider textMetrics, ResourceLocator resourceLocator)
        {
            _textMetrics = textMetrics;            
            _resourceLocator = resourceLocator;
        }

        internal IFormattedTextMetricsProvider TextMetricsProvider
        {
            get { return _textMetrics; }
        }

        internal ResourceLocator ResourceLocator
        {
            get { return _resourceLocator; }
        }
    }
}
