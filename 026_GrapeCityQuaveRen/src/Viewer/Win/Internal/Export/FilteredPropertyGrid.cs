/*
 * Extends PropertyGrid so that every tab it creates wraps the standard tab and removes properties
 * from what it returns. For paginated reports, properties marked CplOnly or FplOnly are hidden
 * according to ReportType, then properties whose names are in FilteredProperties are removed. All
 * other tab behavior is passed through to the wrapped tab.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>
    /// Grid with filterable set of properties
    /// </summary>
    internal class FilteredPropertyGrid : PropertyGrid
    {
        /// <summary>
        /// List of property names that should be filtered out of the grid
        /// </summary>
        public IList<string> FilteredProperties { get; set; }

        /// <summary>
        /// Type of report exported (section, paginated CPL or FPL).
        /// </summary>
        public ExportForm.ReportType ReportType { get; set; }

        protected override PropertyTab CreatePropertyTab(Type tabType)
        {
            // The filter is a delegate, so later changes to FilteredProperties take effect on the
            // next property query; null means nothing is hidden by name.
            return new FilteredPropertyTab((PropertyTab)Activator.CreateInstance(tabType), this, () => FilteredProperties ?? new string[0]);
        }

        /// <summary>
        /// Property grid tab that applies filter over the set of properties
        /// </summary>
        private class FilteredPropertyTab : PropertyTab
        {
            /// <summary>
            /// The wrapped tab does the real work; every member below forwards to it, and only
            /// GetProperties alters the result.
            /// </summary>
            private readonly PropertyTab _baseTab;
            private readonly FilteredPropertyGrid _propertyGrid;
            private readonly Func<IList<string>> _filter;

            public FilteredPropertyTab(PropertyTab baseTab, FilteredPropertyGrid propertyGrid, Func<IList<string>> filter)
            {
                _baseTab = baseTab;
                _propertyGrid = propertyGrid;
                _filter = filter;
            }

            public override void Dispose() { _baseTab.Dispose(); }
            public override PropertyDescriptor GetDefaultProperty(object component)
            {
                return _baseTab.GetDefaultProperty(component);
            }
            public override bool CanExtend(object extendee)
            {
                return _baseTab.CanExtend(extendee);
            }

            public override PropertyDescriptorCollection GetProperties(object component)
            {
                var properties = _baseTab.GetProperties(component);
                return Filter(properties);
            }

            public override PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
            {
                var properties = _baseTab.GetProperties(component, attributes);
                return Filter(properties);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object component, Attribute[] attributes)
            {
                var properties = _baseTab.GetProperties(context, component, attributes);
                return Filter(properties);
            }

            public override string TabName => _baseTab.TabName;

            public override string HelpKeyword => _baseTab.HelpKeyword;

            public override Bitmap Bitmap => _baseTab.Bitmap;

            public override object[] Components
            {
                get { return _baseTab.Components; }
                set { _baseTab.Components = value; }
            }

            /// <summary>
            /// All three GetProperties overloads route through this method, so the grid sees the
            /// same filtering whichever overload it calls.
            /// </summary>
            private PropertyDescriptorCollection Filter(PropertyDescriptorCollection properties)
            {
                var list = new List<PropertyDescriptor>(properties.Count);
                list.AddRange(properties.Cast<PropertyDescriptor>());
                var type = _propertyGrid.ReportType;
                switch (type)
                {
                    // FPL reports hide CplOnly properties, and CPL reports hide FplOnly
                    // properties; Section reports keep both kinds.
                    case ExportForm.ReportType.PageFpl:
                        list = list.Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is CplOnlyAttribute)).ToList();
                        break;
                    case ExportForm.ReportType.PageCpl:
                        list = list.Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is FplOnlyAttribute)).ToList();
                        break;
                }
                // The name filter is matched exactly and with case sensitivity against each
                // property name, after the attribute filter has run.
                var withoutTargetProperties = list.Where(p => !_filter().Contains(p.Name)).ToArray();
                // The false argument means the returned collection is not read-only.
                return new PropertyDescriptorCollection(withoutTargetProperties, false);
            }
        }
    }
}
