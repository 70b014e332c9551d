/*
 * Connects the designer to its IDE package. The debug mode and build notifications are ignored.
 * GetStyleSheets lists style sheet names from the IStyleSheetService found through the service
 * provider.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    internal sealed class VsPackageIntegrationService : IVsPackageIntegration
    {
        readonly IServiceProvider _serviceProvider;
        private IStyleSheetService _styleSheetService;

        private IStyleSheetService StyleSheetService
        {
            get
            {
                // The service is cached once found. A null lookup is retried on the next access.
                return _styleSheetService ?? (_styleSheetService = _serviceProvider.GetService(typeof(IStyleSheetService)) as IStyleSheetService);
            }
        }

        internal VsPackageIntegrationService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        ///  Called when debug mode is changed
        /// </summary>
        /// <param name="dbgmodeNew">New debug mode</param>
        void IVsPackageIntegration.OnDebugModeChanged(DebugMode dbgmodeNew)
        {

        }

        /// <summary>
        /// Called when solution building is started
        /// </summary>
        void IVsPackageIntegration.OnSolutionBuilding()
        {
        }

        string[] IVsPackageIntegration.GetStyleSheets()
        {
            // Returns one name per style sheet, in the order the service lists them.
            return StyleSheetService.StyleSheet.Select(s => s.Name).ToArray();
        }
    }
}
