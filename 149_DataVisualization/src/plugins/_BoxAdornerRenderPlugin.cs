/*
 * Each call to create returns a new _DotAdornerRender as an IAdornerRender.
 */
using DataVisualization.models;

namespace DataVisualization.plugins
{
    class _BoxAdornerRenderPlugin : IAdornerRenderPlugin
    {
        public IAdornerRender create()
        {
            return new _DotAdornerRender();
        }
    }
}
