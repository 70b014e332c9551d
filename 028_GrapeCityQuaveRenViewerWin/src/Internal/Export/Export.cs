using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Export;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    /// <summary>
    /// Describes export
    /// </summary>
    internal abstract class Export
    {

        #region fields

        #endregion

        #region constructors

        /// <summary>
        /// Explicit constructor, should be defined by descendants to set DisplayName and ExportOptions
        /// </summary>
        /// <param name="exportType">Type of export</param>
        protected Export(ExportType exportType)
        {
            // Only the export type is fixed here; DisplayName and Enabled keep their defaults
            // (null and false) until a descendant's constructor sets them.
            ExportType = exportType;
        }

        #endregion

        #region properties

        /// <summary>
        /// True - display one file filter after choosing in save file dialog; false - two filters (one file and file set)
        /// </summary>
        public abstract bool IsOneFileExport { get; }

        /// <summary>
        /// Settings can be automaticaly filtered according to some rules. 
        /// This property is a list of property names which  will be used in this filtering
        /// </summary>
        public abstract IList<string> FilteredProperties { get; }

        /// <summary>
        /// Filter string which is got by SaveFileDialog (example "Pdf Files (*.pdf)|*.pdf").
        /// To add a few filters simply concatenate them separating by pipe '|' symbol
        /// </summary>
        public abstract string Filter { get; }

        /// <summary>
        /// Proposed file extension (example "txt")
        /// </summary>
        public abstract string Extension { get; }

        /// <summary>
        /// Options that will be set in ExportForm.ExportOptions
        /// </summary>
        public abstract Object ExportOptions { get; }

        /// <summary>
        /// Export type
        /// </summary>
        public ExportType ExportType { get; private set; }

        /// <summary>
        /// Export display name in export list
        /// </summary>
        public String DisplayName { get; protected set; }

        /// <summary>
        /// Can this export be used. Will be false if system library required by export is not founded.
        /// </summary>
        public Boolean Enabled { get; protected set; }

        #endregion

        #region methods

        /// <summary>
        /// Export viewer to the file
        /// </summary>
        /// <param name="viewer">Viewer with report being exported</param>
        /// <param name="fileName">File name</param>
        public abstract void DoExport(Internal.Export.IExportViewer viewer, string fileName);

        /// <summary>
        /// Returns DisplayName, you never know when it can be useful
        /// </summary>
        /// <returns>DisplayName</returns>
        public override string ToString()
        {
            // Can be null when a descendant never set DisplayName, so a list showing exports
            // through ToString gets an empty entry.
            return DisplayName;
        }

        /// <summary>
        /// Tries to load  DocumentFormat.OpenXml assembly with the useful for excel exports spreadsheetml namespace
        /// </summary>
        /// <returns>OpenXml assembly</returns>
        protected static Assembly LoadExcelMsAssembly()
        {
            try
            {   //assembly name is evil - full name constructor overload doesn't want to work correctly
                // A fixed full name is tried first so that exactly this version of OpenXml is
                // bound when it can be found.
                return Assembly.Load("DocumentFormat.OpenXml, Version=3.0.1.0, Culture=neutral, PublicKeyToken=8fb06cb64d019a17");
            }
            catch (Exception)
            {
                try
                {
                    // Fallback to a partial-name load, which takes whatever version of the
                    // assembly can be found; that version may not match the one requested above.
                    return Assembly.LoadWithPartialName("DocumentFormat.OpenXml");
                }
                catch (Exception) { }
            }
            // Null means the OpenXml assembly is unavailable; callers should treat the dependent
            // export as unusable rather than expect an exception.
            return null;
        }

        /// <summary>
        /// Tries to load either system or GrapeCity.QuaveRen assembly by the name of the namespace it provides
        /// </summary>
        /// <param name="name">Namespace name</param>
        /// <returns>Assembly or null if it couldn't be loaded</returns>
        protected static Assembly LoadAssembly(string name)
        {
            try
            {
                // The namespace name is mapped to a full assembly name first, so the fully
                // qualified, versioned load is preferred.
                return Assembly.Load(AssemblyNameResolver.GetAssemblyFullName(name));
            }
            catch (Exception)
            {
                try
                {
                    // Falls back to loading by the bare name when the full name could not be
                    // resolved or loaded.
                    return Assembly.LoadWithPartialName(name);
                }
                catch (Exception) { }
            }
            // Every load failure is swallowed, so null is the only failure signal callers get.
            return null;
        }

        #endregion
    }

    /// <summary>
    /// DescriptionAttribute with resource access
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    internal class ExportDescriptionRes : DescriptionAttribute
    {
        private readonly string _resourceName;

        /// <summary>
        /// Constructor
        /// </summary>
        internal ExportDescriptionRes(string resourceName)
        {
            _resourceName = resourceName;
        }

        public override string Description
        {
            get
            {
                // Resolved on every read, never cached, so the text follows whatever
                // ExportResources.Culture holds at the time the grid asks for it.
                return ExportResources.GetResource(_resourceName);
            }
        }
    }

    /// <summary>
    /// Export descriptions resource manager
    /// </summary>
    internal class ExportResources
    {
        private static System.Resources.ResourceManager _resourceMan;

        private static System.Globalization.CultureInfo _resourceCulture;

        /// <summary>
        /// ResourceManger
        /// </summary>
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation without locking; two threads racing here may each build a manager,
                // and both are equivalent, so the later write does no harm.
                if ((_resourceMan == null))
                {
                    // The base name must match the embedded resource name in this assembly;
                    // renaming the resource file or the namespace breaks every localized
                    // description.
                    _resourceMan = new System.Resources.ResourceManager("GrapeCity.QuaveRen.Viewer.Win.Internal.Export.ExportResources", typeof(ExportResources).Assembly);
                }
                return _resourceMan;
            }
        }

        /// <summary>
        /// CultureInfo
        /// </summary>
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                // Null by default, so GetString uses the current UI culture of the thread.
                return _resourceCulture;
            }
            set
            {
                _resourceCulture = value;
            }
        }

        /// <summary>
        /// Get resource string by name
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <returns>String</returns>
        internal static string GetResource(string resourceName)
        {
            return ResourceManager.GetString(resourceName, _resourceCulture);
        }
    }

    /// <summary>
    /// PropertyGrid with a list of properties that wouldn't be shown
    /// </summary>
    internal class FilteredPropertyGrid : PropertyGrid
    {
        public IList<string> FilteredProperties { get; set; }
        public ExportForm.ReportType ReportType { get; set; }

        protected override PropertyTab CreatePropertyTab(Type tabType)
        {
            // Every tab the grid creates is wrapped, so no tab can show an unfiltered property
            // list. The filter is passed as a delegate so changes to FilteredProperties apply on
            // the next refresh, and a null list means nothing is hidden.
            return new FilteredPropertyTab((PropertyTab)Activator.CreateInstance(tabType), this, () => FilteredProperties ?? new string[0]);
        }

        private class FilteredPropertyTab : PropertyTab
        {
            private readonly PropertyTab _baseTab;
            private readonly FilteredPropertyGrid _propertyGrid;
            private readonly Func<IList<string>> _filter;

            public FilteredPropertyTab(PropertyTab baseTab, FilteredPropertyGrid propertyGrid, Func<IList<string>> filter)
            {
                //It's familiar practice to add inheriter above the base class forcibly replacing the base class with it.
                //Here we simply delegate all member usage to base but do some filtering work, since we can only add the object of exactly PropertyTab
                _baseTab = baseTab;
                _propertyGrid = propertyGrid;
                _filter = filter;
            }

            /// <summary>
            /// The wrapper owns the wrapped tab, so disposing it disposes the inner tab as well.
            /// </summary>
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

            /// <summary>
            /// All three GetProperties overloads go through Filter, so no path through the grid
            /// skips the hiding rules.
            /// </summary>
            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component)
            {
                var properties = _baseTab.GetProperties(component);
                return Filter(properties);
            }

            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(object component, Attribute[] attributes)
            {
                var properties = _baseTab.GetProperties(component, attributes);
                return Filter(properties);
            }

            public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object component, Attribute[] attributes)
            {
                var properties = _baseTab.GetProperties(context, component, attributes);
                return Filter(properties);
            }

            public override string TabName
            {
                get
                {
                    return _baseTab.TabName;
                }
            }

            public override string HelpKeyword
            {
                get
                {
                    return _baseTab.HelpKeyword;
                }
            }

            public override Bitmap Bitmap
            {
                get
                {
                    return _baseTab.Bitmap;
                }
            }

            /// <summary>
            /// Components is passed straight through because the inner tab does the actual property
            /// lookup on these objects.
            /// </summary>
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

            private System.ComponentModel.PropertyDescriptorCollection Filter(System.ComponentModel.PropertyDescriptorCollection properties)
            {
                // Copied into a list because PropertyDescriptorCollection cannot be filtered with
                // LINQ and then rebuilt directly.
                var propertyDescriptors = new List<PropertyDescriptor>(properties.Count);
                propertyDescriptors.AddRange(properties.Cast<PropertyDescriptor>());
                // FPL layouts hide CPL-only settings and CPL layouts hide FPL-only ones; any other
                // report type keeps both kinds.
                if (_propertyGrid.ReportType == ExportForm.ReportType.PageFpl)
                {
                    propertyDescriptors = propertyDescriptors
                        .Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is PageReportModel.CplOnlyAttribute)).ToList();
                }

                if (_propertyGrid.ReportType == ExportForm.ReportType.PageCpl)
                {
                    propertyDescriptors = propertyDescriptors
                        .Where(p => !p.Attributes.Cast<Attribute>().Any(x => x is PageReportModel.FplOnlyAttribute)).ToList();
                }

                // The name filter is applied last, after the layout filters. Its delegate is
                // called once per property, so the list should stay small. The final false leaves
                // the new collection writable.
                return new System.ComponentModel.PropertyDescriptorCollection(
                    propertyDescriptors
                        .Where(p => !_filter().Contains(p.Name))
                        .ToArray(),
                    false);
            }
        }
    }

}
