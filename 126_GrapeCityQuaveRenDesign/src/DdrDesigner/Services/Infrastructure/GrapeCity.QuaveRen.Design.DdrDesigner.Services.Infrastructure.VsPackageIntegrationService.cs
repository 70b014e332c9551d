/*
 * Implements the package integration interface for the designer. Debug-mode and solution-build
 * notifications are ignored, and style sheet names are read from an IStyleSheetService obtained
 * through the service provider.
 */
using GrapeCity.QuaveRen.Rendering;
using System;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class VsPackageIntegrationService : IVsPackageIntegration
    {
        private readonly IServiceProvider _serviceProvider;
        private IStyleSheetService _styleSheetService;

        /// <summary>
        /// The service is looked up once and then cached. A null result is not cached, so the
        /// lookup repeats until a service is returned.
        /// </summary>
        private IStyleSheetService StyleSheetService => _styleSheetService ?? (_styleSheetService = _serviceProvider.GetService(typeof(IStyleSheetService)) as IStyleSheetService);

        internal VsPackageIntegrationService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        void IVsPackageIntegration.OnDebugModeChanged(DebugMode dbgmodeNew)
        {

        }
        void IVsPackageIntegration.OnSolutionBuilding()
        {

        }
        string[] IVsPackageIntegration.GetStyleSheets()
        {
            // Returns the Name of each entry in StyleSheet, in order.
            return StyleSheetService.StyleSheet.Select(s => s.Name).ToArray();
        }
    }
}
