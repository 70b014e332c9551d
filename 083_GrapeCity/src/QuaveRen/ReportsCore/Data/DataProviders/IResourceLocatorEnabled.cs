/*
 * Lets a data provider receive the ResourceLocator used to find resources.
 */
using GrapeCity.QuaveRen.Extensibility;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    internal interface IResourceLocatorEnabled
    {
        void SetResourceLocator(ResourceLocator resourceLocator);
    }
}
