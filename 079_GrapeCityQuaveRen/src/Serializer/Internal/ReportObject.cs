using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Report wrapper class.
    /// </summary>
    internal class ReportObject : UnmanagedWrapper, IPicture
    {
        /// <summary>
        /// The report is closed through this owner on an explicit Dispose, so the reference must
        /// stay valid for the wrapper's lifetime.
        /// </summary>
        private readonly AccessApplication _application;
        private readonly string _name;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportObject" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="unmanagedReportObject">The unmanaged report object.</param>
        internal ReportObject(AccessApplication owner, object unmanagedReportObject, string name)
            :
            base(unmanagedReportObject)
        {
            // The name is not checked; only the owner is required, because Dispose depends on it.
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }

            _application = owner;
            _name = name;
        }

        #region Property Wrappers


        /// <summary>
        /// Opens the printer.
        /// </summary>
        /// <returns>Returns unmanaged object reference.</returns>
        internal ReportPrinter OpenPrinter()
        {
            // The caller owns the returned wrapper and should dispose it so the printer COM
            // reference is released.
            return new ReportPrinter(AccessHelper.GetProperty(UnmanagedObject, "Printer"));
        }


        /// <summary>
        /// Opens the section.
        /// </summary>
        /// <param name="sectionIndex">Index of the section.</param>
        /// <returns>Returns unmanaged object reference.</returns>
        internal ReportSection OpenSection(ReportSection2 sectionIndex)
        {
            // The section is looked up by its ordinal, so ReportSection2 must map to the host's
            // numeric section index.
            return new ReportSection(AccessHelper.GetProperty(UnmanagedObject, "Section", new object[] { sectionIndex.OrdinalIndex }));
        }


        /// <summary>
        /// Gets the group level.
        /// </summary>
        /// <param name="groupLevel">Group level index.</param>
        /// <returns>Returns unmanaged object reference.</returns>
        internal GroupLevel OpenGroupLevel(int groupLevel)
        {
            // The index is passed to the host unchecked; an out-of-range level makes the COM call
            // fail.
            return new GroupLevel(AccessHelper.GetProperty(UnmanagedObject, "GroupLevel", new object[] { groupLevel }));
        }


        /// <summary>
        /// Determines whether report contains code module.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if report has code module; otherwise, <c>false</c>.
        /// </returns>
        internal bool HasModule()
        {
            return (bool)AccessHelper.GetProperty(UnmanagedObject, "HasModule");
        }

        /// <summary>
        /// Gets the module object, that is present in wrapped report object.
        /// If it's missing then NULL is returned.
        /// </summary>
        /// <returns>Module object or null.</returns>
        internal object Module()
        {
            // Reading this property is not guarded by HasModule here, so callers should check
            // HasModule first.
            return AccessHelper.GetProperty(UnmanagedObject, "Module");
        }


        /// <summary>
        /// Opens the control collection.
        /// </summary>
        /// <returns>Returns unmanaged object reference.</returns>
        internal AccessControlCollection OpenControlCollection()
        {
            // The caller owns the returned collection and should dispose it.
            return new AccessControlCollection(AccessHelper.GetProperty(UnmanagedObject, "Controls"));
        }

        /// <summary>
        /// Gets the report page width.
        /// </summary>
        /// <value>The report page width.</value>
        internal int Width
        {
            get
            {
                // Converted from any numeric variant, so a short width from the host is accepted.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Width"), CultureInfo.InvariantCulture);
            }
        }


        /// <summary>
        /// Gets record source - SQL statement if we in Subreport or table name if in Main Report.
        /// </summary>
        /// <value>Record source string.</value>
        internal string RecordSource
        {
            get
            {
                // A null value passes through unchanged when no record source is set.
                return (string)AccessHelper.GetProperty(UnmanagedObject, "RecordSource");
            }
        }

        /// <summary>
        /// Gets the size mode of the report picture.
        /// </summary>
        /// <value>The picture size mode.</value>
        public byte SizeMode
        {
            get
            {
                // The report reads "PictureSizeMode" while ImageControl reads "SizeMode"; both are
                // exposed through the same IPicture member.
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureSizeMode");
            }
        }

        /// <summary>
        /// Gets the report picture data.
        /// </summary>
        /// <value>The picture data.</value>
        public object Picture
        {
            get
            {
                // Returned as a raw COM value with no conversion; the caller interprets the
                // picture data.
                return AccessHelper.GetProperty(UnmanagedObject, "Picture");
            }
        }

        /// <summary>
        /// Gets the report picture type.
        /// </summary>
        /// <value>The picture type.</value>
        public byte PictureType
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PictureType");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the report picture is tiled.
        /// </summary>
        /// <value>The picture tiling value.</value>
        public bool PictureTiling
        {
            get
            {
                return (bool)AccessHelper.GetProperty(UnmanagedObject, "PictureTiling");
            }
        }

        /// <summary>
        /// Gets the pages on which the report picture is displayed.
        /// </summary>
        /// <value>The picture pages value.</value>
        public byte PicturePages
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PicturePages");
            }
        }

        /// <summary>
        /// Gets the pages on which the page header is printed.
        /// </summary>
        /// <value>The page header value.</value>
        internal byte PageHeader
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PageHeader");
            }
        }

        /// <summary>
        /// Gets the pages on which the page footer is printed.
        /// </summary>
        /// <value>The page footer value.</value>
        internal byte PageFooter
        {
            get
            {
                return (byte)AccessHelper.GetProperty(UnmanagedObject, "PageFooter");
            }
        }
        #endregion

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true" /> to release both managed and unmanaged
        /// resources; <see langword="false" /> to release only unmanaged
        /// resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The report is closed in the host only on an explicit Dispose; the finalizer path
            // skips this because _application may already be finalized.
            if (disposing)
            {
                _application.CloseReport(_name);
            }

            // The base call runs last so the COM reference is released after the host has closed
            // the report.
            base.Dispose(disposing);
        }
    }
}
