/*
 * Stores a report's server address in its custom properties under "ReportServerUri" and reads it
 * back. A report counts as a server report when that property exists and its value is not empty.
 * The notifying setter wraps the plain setter in a component change notification so that designer
 * services see the edit.
 */
using System;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ReportExtensions
    {
        public static void SetReportServerUri(this Report report, string uri)
        {
            CustomPropertyDefinitionCollection customProperties = report.CustomProperties;
            // When the collection is null, the call does nothing.
            if (customProperties != null)
            {
                // An existing entry is updated in place, so the name is never added twice.
                if (customProperties["ReportServerUri"] == null)
                {
                    customProperties.Add(new CustomPropertyDefinition("ReportServerUri", uri));
                }
                else
                {
                    customProperties["ReportServerUri"].Value = uri;
                }
            }
        }

        public static string GetReportServerUri(this Report report)
        {
            var reportServerUriProp = report.CustomProperties["ReportServerUri"];
            // A missing property gives null; otherwise the stored value is cast to string.
            return reportServerUriProp != null ? (string)reportServerUriProp.Value : null;
        }

        public static bool IsServerReport(this Report report)
        {
            var reportServerUriProp = report.CustomProperties["ReportServerUri"];
            // An empty value is treated the same as a missing property, so the report is not a
            // server report.
            return reportServerUriProp != null && !String.IsNullOrEmpty((string)reportServerUriProp.Value);
        }

        public static void SetReportServerUriWithNotify(this Report report, string uri)
        {
            var pd = TypeDescriptor.GetProperties(typeof(Report))["CustomProperties"];
            IComponentChangeService iccs = report.Site.GetService<IComponentChangeService>();
            // The snapshot is taken before the change, so the notification carries the old
            // collection alongside the live one.
            var oldObj = Utils.Clone(report.CustomProperties);
            SetReportServerUri(report, uri);
            // Without a change service the value is still set, but no notification is sent.
            if (iccs != null)
            {
                iccs.OnComponentChanged(report, pd, oldObj, report.CustomProperties); 
            }
        }
    }
}
