/*
 * Wraps one report object opened through an AccessApplication and reads report-level layout and
 * picture settings on demand. It also hands out wrappers for the report's printer, sections, group
 * levels and controls. Each Open method builds a fresh wrapper on every call from a property read
 * of the wrapped report, so repeated calls give separate wrappers. Disposing the report asks the
 * owning application to close it by name, so the name given at construction must identify it
 * there.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls;
using GrapeCity.QuaveRen.Imports.Access.Section;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    internal class AccessReport : AccessObjectBase, IAccessImage
    {
        private readonly AccessApplication _application;
        private readonly string _name;

        /// <summary>
        /// The owner is required because Dispose calls back into it; the name is stored unchecked
        /// and may be null.
        /// </summary>
        internal AccessReport(AccessApplication owner, object unmanagedReportObject, string name) : base(unmanagedReportObject)
        {
            if(owner == null) {
                throw new ArgumentNullException("owner");
            }
            _application = owner;
            _name = name;
        }

        internal AccessPrinter OpenPrinter()
        {
            return new AccessPrinter(AccessHelper.GetProperty(UnmanagedObject, "Printer"));
        }

        internal AccessSection OpenSection(SectionIndex sectionIndex)
        {
            // The section is fetched through an indexed property read, passing the SectionIndex's
            // ordinal as the only argument.
            return new AccessSection(AccessHelper.GetProperty(UnmanagedObject, "Section", new object[] { sectionIndex.OrdinalIndex }));
        }

        internal AccessGroupLevel OpenGroupLevel(int groupLevel)
        {
            return new AccessGroupLevel(AccessHelper.GetProperty(UnmanagedObject, "GroupLevel", new object[] { groupLevel }));
        }

        internal bool HasModule()
        {
            return (bool) AccessHelper.GetProperty(UnmanagedObject, "HasModule");
        }

        internal object Module()
        {
            return AccessHelper.GetProperty(UnmanagedObject, "Module");
        }

        internal AccessControlCollection OpenControlCollection()
        {
            return new AccessControlCollection(AccessHelper.GetProperty(UnmanagedObject, "Controls"));
        }

        internal int Width => Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Width"), CultureInfo.InvariantCulture);
        internal string RecordSource => (string)AccessHelper.GetProperty(UnmanagedObject, "RecordSource");
        /// <summary>
        /// SizeMode reads PictureSizeMode, which is how the report maps IAccessImage onto its own
        /// property names.
        /// </summary>
        public byte SizeMode => (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureSizeMode");
        public object Picture => AccessHelper.GetProperty(UnmanagedObject, "Picture");
        public byte PictureType => (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureType");
        public bool PictureTiling => (bool)AccessHelper.GetProperty(UnmanagedObject, "PictureTiling");
        public byte PicturePages => (byte)AccessHelper.GetProperty(UnmanagedObject, "PicturePages");
        internal byte PageHeader => (byte)AccessHelper.GetProperty(UnmanagedObject, "PageHeader");
        internal byte PageFooter => (byte)AccessHelper.GetProperty(UnmanagedObject, "PageFooter");

        protected override void Dispose(bool disposing)
        {
            // Only an explicit dispose closes the report through the owner. A call with disposing
            // false leaves the application untouched and just runs the base cleanup.
            if(disposing) {
                _application.CloseReport(_name);
            }
            base.Dispose(disposing);
        }
    }
} 
