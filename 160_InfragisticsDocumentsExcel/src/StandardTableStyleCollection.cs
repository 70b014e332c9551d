/*
 * Serves one shared, read-only list of built-in worksheet table styles, created lazily on first
 * access to Instance. The Instance getter builds a new collection, has
 * InitializeStandardTableStyles make the empty list and hand it to the loading delegate, and runs
 * the returned work item synchronously before publishing the object. Lookups by position, by name,
 * enumeration and DefaultTableStyle all read that one list afterwards.
 */
namespace Infragistics.Documents.Excel
{
	using System;
    using System.Collections.Generic;
	using System.Globalization;
	using System.Diagnostics;
	using Infragistics.Documents.Excel.Serialization.DXF;
	using Infragistics.Documents.Excel.Serialization;
	using Infragistics.Documents.Excel.Serialization.OpenXml;
    using Infragistics.Documents.Core;
    using Infragistics.Documents.Core.Serialization.OpenXml;

    /// <summary>
    /// A collection of <see cref="WorksheetTableStyle"/> instances.
    /// </summary>
    [DebuggerDisplay("StandardTableStyleCollection: Count = {Count}")]
    public class StandardTableStyleCollection : System.Collections.Generic.IEnumerable<WorksheetTableStyle>
    {
        #region Private Fields

        private static readonly object InstanceLock = new object();
        /// <summary>
        /// Stays null until the first Instance call has fully filled the list, so readers never see
        /// a half-loaded collection.
        /// </summary>
        private static StandardTableStyleCollection _instance;

        // The list of standard table styles.
        private List<WorksheetTableStyle> _standardTableStyles;

        #endregion // Private Fields

        #region Constructor

        private StandardTableStyleCollection()
        {
        }

        #region InitializeStandardTableStyles

        /// <summary>
        /// The loader receives the empty list to fill and returns the work item that does the
        /// filling; it is a replaceable static delegate rather than a direct call.
        /// </summary>
        internal static Func<List<WorksheetTableStyle>, WorkItem> _InitializeStandardTableStyles
            = WorkbookLoadManagerExcel2007.InitializeStandardTableStyles;

        private WorkItem InitializeStandardTableStyles()
        {
            // The list must exist before the loader runs, because the loader only receives this
            // reference to add styles into.
            _standardTableStyles = new List<WorksheetTableStyle>();

            return _InitializeStandardTableStyles(_standardTableStyles);
        }

        #endregion // InitializeStandardTableStyles

        #endregion // Constructor

        #region Private/Internal Methods

        System.Collections.Generic.IEnumerator<WorksheetTableStyle> System.Collections.Generic.IEnumerable<WorksheetTableStyle>.GetEnumerator()
        {
            return _standardTableStyles.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<WorksheetTableStyle>)this).GetEnumerator();
        }

        #endregion // Private/Internal Methods

        #region Public Methods

        #region Count

        /// <summary>
        /// Gets the total number of standard table styles.
        /// </summary>
		public int Count
		{
			get { return this._standardTableStyles.Count; }
		}

        #endregion // Count

        #region Indexer

        /// <summary>
        /// Returns a <see cref="WorksheetTableStyle"/> instance for the specified standard table style.
        /// </summary>
        public WorksheetTableStyle this[int index]
		{
			get { return this._standardTableStyles[index]; }
		}

		/// <summary>
		/// Retrieves the specified table style
		/// </summary>
		/// <param name="name">Name of the table style</param>
		/// <returns>The specified table style or null if the style cannot be found in the collection.</returns>
		public WorksheetTableStyle this[ string name ]
		{
			get
			{
				// Null and empty names match nothing instead of being compared.
				if ( string.IsNullOrEmpty( name ) )
					return null;

				CultureInfo culture = Utilities.CurrentCulture;
                for (int i = 0; i < this._standardTableStyles.Count; i++)
				{
					// Case-insensitive under the current culture, so "tablestylemedium2" finds
					// "TableStyleMedium2"; the first match in list order wins.
					if (0 == StringUtilities.StringCompare(name, this._standardTableStyles[i].Name, culture, CompareOptions.IgnoreCase))
						return this._standardTableStyles[i];
				}

				return null;
			}		
		}

        #endregion // Indexer

        #region DefaultTableStyle

        internal WorksheetTableStyle DefaultTableStyle
        {
            // Null if the loaded list has no style with this name.
            get { return this["TableStyleMedium2"]; }
        }

        #endregion // DefaultTableStyle

        #region Instance

        internal static StandardTableStyleCollection Instance
		{
			get
			{
                // Checked again inside the lock so that two threads racing here build the
                // collection only once.
                if (null == _instance)
                {
                    lock(InstanceLock)
                    {
                        if (null == _instance)
                        {
                            StandardTableStyleCollection instance = new StandardTableStyleCollection();

                            // Runs the whole load on this thread before returning.
                            WorkItemScheduler.Synchronous().Execute(instance.InitializeStandardTableStyles());

                            // Assigned only after loading, so the outer null check cannot hand out
                            // an empty list.
                            _instance = instance;
                        }
                    }
                }

                return _instance;
			}
		}

        #endregion // Instance

        #endregion // Public Methods
    }
}
