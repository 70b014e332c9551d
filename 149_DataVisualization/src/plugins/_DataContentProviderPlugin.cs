/*
 * Data content provider factory; each create call returns a new _DataContentProvider.
 */
namespace DataVisualization.plugins
{
    class _DataContentProviderPlugin : IDataContentProviderPlugin
    {
        public models.IDataContentProvider create()
        {   
            return new models._DataContentProvider();
        }
    }
}
