namespace Infragistics.Documents.Excel
{
    using Infragistics.Documents.Core.Packaging;

    /// <summary>
    /// Used to indicate options for workbook saving.
    /// </summary>
    /// <seealso cref="Workbook.Save(System.IO.Stream, WorkbookSaveOptions)"/>
    /// <seealso cref="Workbook.Save(System.IO.Stream, WorkbookSaveFormat, WorkbookSaveOptions)"/>
    public class WorkbookSaveOptions : WorkbookOptionsBase
    {
        #region Fields

        /// <summary>
        /// The filter used while saving the workbook.
        /// </summary>
        WorkbookSaveFilter _filter = null;

        #endregion // Fields

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the WorkbookSaveOptions class.
        /// </summary>
        public WorkbookSaveOptions(IPackageFactory packageFactory = null)
            : base(packageFactory)
        {
        }

        #endregion // Constructor

        #region Internal Properties

        /// <summary>
        /// A null filter here means the default filter is used when saving; see GetFilter.
        /// </summary>
        internal WorkbookSaveFilter Filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }

        internal bool IgnoreOpenPassword { get; set; }

        internal static WorkbookSaveFilter GetFilter(WorkbookSaveOptions options)
        {
            // Never returns null: a null options object and an unset filter both fall back to the
            // shared default filter, which saves every sheet.
            return options != null ? options._filter ?? DefaultWorkbookSaveFilter.Instance : DefaultWorkbookSaveFilter.Instance;
        } 

        #endregion // Internal Properties
    }
}
