/*
 * Bundles the data-source lookup delegates, the credential resolver and the data provider list
 * that ReportRenderingService passes to its ReportRenderer. The fields are readonly, though the
 * provider collection itself can still change.
 */
using System;
using GrapeCity.QuaveRen.Rendering;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal sealed class RenderingConfiguration
    {
        public readonly Func<Rendering.LocateDataSourceArgs, object> LocateDataSource;

        public readonly Func<LocateDataSourceArgs, object> LocateDataSourceEx;
        public readonly ResolveCredentials ResolveCredentials;
        public readonly Collection<DataProviderInfo> DataProviders;

        public RenderingConfiguration(Func<Rendering.LocateDataSourceArgs, object> locateDataSource, Func<LocateDataSourceArgs, object> setLocateDataSource, ResolveCredentials resolveCredentials, Collection<DataProviderInfo> providers)
        {
            LocateDataSource = locateDataSource;
            // The setLocateDataSource argument is stored as LocateDataSourceEx, the variant that
            // takes the unqualified LocateDataSourceArgs type.
            LocateDataSourceEx = setLocateDataSource;
            ResolveCredentials = resolveCredentials;
            DataProviders = providers;
        }
    }
}
