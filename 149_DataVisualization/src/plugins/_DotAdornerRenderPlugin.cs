/*
 * Adorner plugin whose create call returns a new _DotAdornerRender each time.
 */
using DataVisualization.models;

namespace DataVisualization.plugins
{
    class _DotAdornerRenderPlugin : IAdornerRenderPlugin
    {
        public IAdornerRender create()
        {
            return new _DotAdornerRender();
        }
    }
}
