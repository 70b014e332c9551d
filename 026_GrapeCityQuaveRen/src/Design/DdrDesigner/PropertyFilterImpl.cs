/*
 * Builds a dictionary of property descriptors by keeping each one whose name passes a filter and
 * whose FplOnly or CplOnly attribute fits the kind of page report being edited, and removing any
 * other entry with the same key. The overloads that take a designer host wrap the host's root
 * component in a lazy lookup, so the report is read only when a descriptor carries one of those
 * attributes. The overloads that take plain descriptors key each one by its Name and then call the
 * keyed overloads. A report counts as fixed-page layout when its body holds a FixedPage item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Design.DdrDesigner
{
    public static class PropertyFilterImpl
    {
        public static void Apply(IDictionary properties, IEnumerable<KeyValuePair<string, PropertyDescriptor>> descriptors, Func<string, bool> nameFilter, IDesignerHost host)
        {
            var report = default(PageReport);
            // The result is cached only when it is non-null, so a host whose root is not a
            // PageReport is queried again for each attributed descriptor.
            Func<PageReport> resolveReport = () => report ?? (report = host != null ? host.RootComponent as PageReport : null);
            Apply(properties, descriptors, nameFilter, resolveReport);
        }

        public static void Apply(IDictionary properties, IEnumerable<KeyValuePair<string, PropertyDescriptor>> descriptors, Func<string, bool> nameFilter, Func<PageReport> resolveReport)
        {
            // A null filter accepts every name.
            nameFilter = nameFilter ?? (name => true);

            foreach (var pair in descriptors)
            {
                var pd = pair.Value;
                // A rejected key is removed so that an entry added earlier does not stay visible;
                // for example, an FplOnly property on a report with no FixedPage is dropped.
                if (nameFilter(pair.Key) && IsBrowsable(pd, resolveReport))
                {
                    properties[pair.Key] = pd;
                }
                else if (properties.Contains(pair.Key))
                {
                    properties.Remove(pair.Key);
                }
            }
        }

        public static void Apply(IDictionary properties, IEnumerable<PropertyDescriptor> descriptors, Func<string, bool> nameFilter, Func<PageReport> resolveReport)
        {
            Apply(properties, descriptors.Select(pd => new KeyValuePair<string, PropertyDescriptor>(pd.Name, pd)), nameFilter, resolveReport);
        }

        public static void Apply(IDictionary properties, IEnumerable<PropertyDescriptor> descriptors, Func<string, bool> nameFilter, IDesignerHost host)
        {
            Apply(properties, descriptors.Select(pd => new KeyValuePair<string, PropertyDescriptor>(pd.Name, pd)), nameFilter, host);
        }


        #region page-report aware visibility handling

        /// <summary>
        /// FplOnly is tested first, so a descriptor with both attributes follows the FplOnly rule,
        /// and reportFn is not called for a descriptor with neither attribute.
        /// </summary>
        private static bool IsBrowsable(PropertyDescriptor property, Func<PageReport> reportFn)
        {
            if (IsFplOnly(property))
            {
                return IsFpl(reportFn());
            }
            else if (IsCplOnly(property))
            {
                return !IsFpl(reportFn());
            }
            else return true;
        }

        static bool IsFplOnly(this PropertyDescriptor pd)
            => pd != null && pd.Attributes.Cast<Attribute>().Any(x => x is FplOnlyAttribute);

        static bool IsCplOnly(this PropertyDescriptor pd)
            => pd != null && pd.Attributes.Cast<Attribute>().Any(x => x is CplOnlyAttribute);

        /// <summary>
        /// A null report or a null body gives false, which hides FplOnly properties and shows
        /// CplOnly ones.
        /// </summary>
        public static bool IsFpl(this PageReport report)
            => report != null
            && report.Report.Body != null
            && report.Report.Body.ReportItems.Any(x => x is FixedPage);

        #endregion
    }
}
