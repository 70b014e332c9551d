/*
 * Two map license checks, one for a report-model map and one for a rendering-time IMap, each
 * deciding in its constructor whether a map may render as licensed. IsLicensed is true only when a
 * report is found and its license level is Professional or Standard, and false otherwise.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal class RomMapLicenseProvider : IMapLicenseProvider
    {
        public RomMapLicenseProvider(PageReportModel.Map map)
        {
            var report = RomUtils.GetReportFromComponent(map);
            // If no report is found, the null-conditional access leaves reportLicense null, so
            // IsLicensed becomes false.
            var reportLicense = report?.PageReport;
            IsLicensed = reportLicense != null && (reportLicense.LicenseLevel == LicenseLevel.Professional || reportLicense.LicenseLevel == LicenseLevel.Standard);
        }

        public bool IsLicensed { get; private set; }
    }

    internal class RenderingMapLicenseProvider : IMapLicenseProvider
    {
        public RenderingMapLicenseProvider(IMap map)
        {
            // The direct cast throws if the map does not implement IServiceProvider. The "as"
            // gives null for a missing or non-IReport service, which makes IsLicensed false.
            var report = ((IServiceProvider)map).GetService(typeof(IReport)) as IReport;
            IsLicensed = report != null &&
                         (report.LicenseLevel == LicenseLevel.Professional || report.LicenseLevel == LicenseLevel.Standard);
        }

        public bool IsLicensed { get; private set; }
    }
}
