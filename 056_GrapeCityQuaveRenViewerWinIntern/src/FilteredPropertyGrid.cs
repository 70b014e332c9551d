/*
 * A PropertyGrid that hides some properties of the selected object. Every property tab the grid
 * creates is wrapped in FilteredPropertyTab, which passes all calls on to the normal tab but runs
 * the property lists through Filter. Filter removes properties marked CplOnly in PageFpl mode and
 * properties marked FplOnly in PageCpl mode; Section mode removes neither kind. It then drops any
 * property whose name is in FilteredProperties. Both ReportType and FilteredProperties are read on
 * each query, so new values take effect the next time the grid asks for properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    class FilteredPropertyGrid : PropertyGrid
    {
        public IList<string> FilteredProperties { get; set; }

        public ExportForm.ReportType ReportType { get; set; }

        /// <summary>
        /// The standard tab is created with Activator, so tabType needs a parameterless
        /// constructor. The lambda turns a null FilteredProperties into an empty list, which hides
        /// no names.
        /// </summary>
        protected override PropertyTab CreatePropertyTab(Type tabType)
        {
            return new FilteredPropertyTab(
                (PropertyTab)Activator.CreateInstance(tabType), this,
                () => FilteredProperties ?? new string[0]);
        }

        /// <summary>
        /// Wraps another tab. Every member passes straight through except GetProperties, whose
        /// result goes through Filter.
        /// </summary>
        private class FilteredPropertyTab : PropertyTab
        {
            private readonly PropertyTab _baseTab;
            private readonly FilteredPropertyGrid _propertyGrid;
            private readonly Func<IList<string>> _filter;

            /// <summary>
            /// The filter is kept as a delegate rather than a list, so the grid's current
            /// FilteredProperties is read each time.
            /// </summary>
            public FilteredPropertyTab(PropertyTab baseTab, FilteredPropertyGrid propertyGrid, Func<IList<string>> filter)
            {
                _baseTab = baseTab;
                _propertyGrid = propertyGrid;
                _filter = filter;
            }

            public override void Dispose()
            {
                _baseTab.Dispose();
            }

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
                return Filter(_baseTab.GetProperties(context, component, attributes));
            }

            public override string TabName
            {
                get { return _baseTab.TabName; }
            }

            public override string HelpKeyword
            {
                get { return _baseTab.HelpKeyword; }
            }

            public override System.Drawing.Bitmap Bitmap
            {
                get { return _baseTab.Bitmap; }
            }

            public override object[] Components
            {
                get
                {
                    return _baseTab.Components;
                }
                set
                {
                    _baseTab.Components = value;
                }
            }


            /// <summary>
            /// Copies the descriptors into a list and removes the attribute-marked ones for the
            /// current mode. It then removes exact, case-sensitive name matches. For example, in
            /// PageCpl a property with FplOnly is removed, and a property named "Foo" is also
            /// removed if FilteredProperties contains "Foo". Because _filter is called once per
            /// property, it reads the same current list for each.
            /// </summary>
            private PropertyDescriptorCollection Filter(PropertyDescriptorCollection properties)
            {
                var list = new List<PropertyDescriptor>(properties.Count);
                list.AddRange(properties.Cast<PropertyDescriptor>());

                var reportType = _propertyGrid.ReportType;
                if (reportType == ExportForm.ReportType.PageFpl)
                {
                    list = list
                        .Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is GrapeCity.QuaveRen.Extensibility.Definition.CplOnlyAttribute))
                        .ToList();
                }
                if (reportType == ExportForm.ReportType.PageCpl)
                {
                    list = list
                        .Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is GrapeCity.QuaveRen.Extensibility.Definition.FplOnlyAttribute))
                        .ToList();
                }
                // The new collection is not read-only, and it keeps the base tab's order minus the
                // removed entries.
                return new PropertyDescriptorCollection(
                    list.Where(p => !_filter().Contains(p.Name)).ToArray(),
                    false
                );
            }
        }
    }
}
