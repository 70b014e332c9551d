/*
 * Bundles the designer's resources service, prefix string and a data providers factory built from
 * the given provider list.
 */
using System.Collections.ObjectModel;
using
    GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing;
using
    GrapeCity.QuaveRen.Aspnetcore.Designer.Services;
using
    GrapeCity.BI.Data.DataProviders;
namespace
    GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    internal class
        DesignerContext
    {
        internal readonly
            IDataProvidersFactory
            dataProvidersFactory;

        internal readonly
            IResourcesService
            resourcesService;

        internal readonly
            string
            prefix;

        internal DesignerContext
        (
            IResourcesService
                resourcesService,
            string prefix,
            Collection<DataProviderInfo> dataProviders
        )
        {
            // Each context builds its own CustomDataProvidersFactory, so lookups check only the
            // dataProviders passed here before the base factory.
            dataProvidersFactory
                = new CustomDataProvidersFactory(
                    dataProviders
                );
            this.resourcesService
                = resourcesService;
            this.prefix
                = prefix;
        }
    }
}
