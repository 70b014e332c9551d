/*
 * Keeps a report's server address in its custom properties under the "ReportServerUri" entry. A
 * report counts as a server report only when that entry exists and its value is non-empty. The
 * notifying setter wraps the plain setter with a designer component-changed event.
 */
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ReportExtensions
    {
        public static void SetReportServerUri(this Report report, string uri)
        {
            CustomPropertyDefinitionCollection properties = report.CustomProperties;
            if (properties == null)
                return;

            // Adds the entry only when it is missing and otherwise overwrites it, so repeated
            // calls never create duplicates. A report with a null collection is left untouched.
            if (properties["ReportServerUri"] == null)
            {
                properties.Add(new CustomPropertyDefinition("ReportServerUri", uri));
                return;
            }

            properties["ReportServerUri"].Value = uri;
        }

        public static string GetReportServerUri(this Report report)
        {
            // Assumes the entry exists. Callers should check IsServerReport first, because a
            // missing entry makes the indexer yield null and reading Value then throws.
            return (string) report.CustomProperties["ReportServerUri"].Value;
        }

        public static bool IsServerReport(this Report report)
        {
            var serverUriDefinition = report.CustomProperties["ReportServerUri"];
            return serverUriDefinition != null && !string.IsNullOrEmpty((string)serverUriDefinition.Value);
        }

        public static void SetReportServerUriWithNotify(this Report report, string uri)
        {
            var descriptor = TypeDescriptor.GetProperties(typeof(Report))["CustomProperties"];
            var changeService = report.Site.GetService<IComponentChangeService>();
            // The clone is taken before the change so that the event's old value still holds the
            // previous address. Without a change service the value is still set, but no event is
            // raised.
            var oldValue = Utils.Clone(report.CustomProperties);
            SetReportServerUri(report, uri);
            changeService?.OnComponentChanged(report, descriptor, oldValue, report.CustomProperties);
        }
    }
}
