/*
 * Bundles the data-source and credentials callbacks that FullRenderingService hands to
 * RdlRenderingService; both are stored as given, null included.
 */
using System;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation
{
    internal sealed class RdlRenderingConfig
    {
        public readonly Func<LocateDataSourceArgs, object> LocateDataSource;
        public readonly ResolveCredentials ResolveCredentials;

        public RdlRenderingConfig(Func<LocateDataSourceArgs, object> locateDataSource, ResolveCredentials resolveCredentials)
        {
            LocateDataSource = locateDataSource;
            ResolveCredentials = resolveCredentials;
        }
    }
}
