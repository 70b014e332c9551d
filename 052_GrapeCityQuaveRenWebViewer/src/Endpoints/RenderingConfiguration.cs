using System;
using GrapeCity.QuaveRen.Rendering;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal sealed class RenderingConfiguration
    {
        public readonly Func<LocateDataSourceArgs, object> LocateDataSource;

        public readonly Func<LocateDataSourceArgs, object> LocateDataSourceEx;
        public readonly ResolveCredentials ResolveCredentials;
        public readonly Collection<DataProviderInfo> DataProviders;

        public RenderingConfiguration(Func<LocateDataSourceArgs, object> locateDataSource, Func<LocateDataSourceArgs, object> setLocateDataSource, ResolveCredentials resolveCredentials, Collection<DataProviderInfo> providers)
        {
            LocateDataSource = locateDataSource;
            LocateDataSourceEx = setLocateDataSource;
            ResolveCredentials = resolveCredentials;
            DataProviders = providers;
        }
    }
}
