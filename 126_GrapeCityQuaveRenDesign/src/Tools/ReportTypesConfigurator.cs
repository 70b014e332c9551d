/*
 * Decides which report types the designer offers. Types listed in the design configuration are
 * converted once and cached. When none are configured, the fixed default list of five types is
 * returned in its listed order.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.ReportsCore.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Design.Tools 
{
    internal class ReportTypesConfigurator : IReportTypesConfigurator
    {
        public static readonly IEnumerable<DesignerReportType> DefaultReportTypesSequence =
            new List<DesignerReportType>
            {
                DesignerReportType.Rdl,
                DesignerReportType.RdlMultiSection,
                DesignerReportType.RdlDashboard,
                DesignerReportType.Page,
                DesignerReportType.Section,
            };

        private IEnumerable<DesignerReportType> _cachedReportTypes;
        private readonly ReportTypesConfiguration _configuration;

        public ReportTypesConfigurator(IDesignConfiguration designConfiguration = default)
        {
            // A null configuration, or a configuration without report-type settings, leaves this
            // field null, so GetReportTypes returns the defaults.
            _configuration = (designConfiguration ?? GlobalServices.Instance.EnsureDesignConfiguration())?.ReportTypesConfiguration;
        }

        public IEnumerable<DesignerReportType> GetReportTypes()
        {
            // An empty configured list also falls back to the defaults.
            if (_configuration?.ReportTypes != null && _configuration.ReportTypes.Count() > 0)
            {
                // Because the converted set is cached, later changes to the configured types after
                // the first call are not picked up.
                if (_cachedReportTypes == null)
                {
                    _cachedReportTypes = ReportTypesConverter.Convert(_configuration.ReportTypes);
                }
                return _cachedReportTypes;
            }

            return DefaultReportTypesSequence;
        }
    }
}
