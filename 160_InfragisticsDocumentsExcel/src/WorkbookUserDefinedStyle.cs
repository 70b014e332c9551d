/*
 * Implements a custom, non-built-in named style whose only state beyond the base class is its
 * name. Renaming validates the new name against the workbook's style collection and then notifies
 * that collection with the old name. Both save-format flags return true, so these styles are
 * written even when no cell format references them.
 */
namespace Infragistics.Documents.Excel
{
    using System.Diagnostics;
    using Infragistics.Documents.Core;


    /// <summary>
    /// Represents a user-defined style for the worksheet.
    /// </summary>
    [DebuggerDisplay("User defined style: {Name,nq}")]
    internal class WorkbookUserDefinedStyle : WorkbookStyle
    {
        #region Fields

        private string _name;

        #endregion // Fields

        #region Constructor

        internal WorkbookUserDefinedStyle( Workbook workbook, IWorksheetCellFormat style, string name ) : base( workbook, style )
        {
            _name = name;
        }

        #endregion // Constructor

        #region Methods

        /// <summary>
        /// Clears the option flags to None instead of restoring any stored formatting values.
        /// </summary>
        public override void Reset()
        {
            this.StyleFormatInternal.FormatOptions = WorksheetCellFormatOptions.None;
        }

        #endregion // Methods

        #region Properties

        internal override StyleCategory Category
        {
            get { return StyleCategory.Custom; }
        }

        public override bool IsBuiltIn
        {
            get { return false; }
        }

        internal override bool IsNormalStyle
        {
            get { return false; }
        }

        public override string Name
        {
            get { return _name; }
            set 
            {
				// An identical name returns early, skipping validation and notification. A change
				// only in letter case, such as "Heading" to "HEADING", skips ValidateNewStyleName
				// but still renames and notifies.
				if ( _name == value )
					return;

				// Only validate if actual name changes (not case). Allow user to capitalize
				if ( StringUtilities.StringCompare(_name, value, this.Workbook.CultureResolved, System.Globalization.CompareOptions.IgnoreCase) != 0 )
					this.Workbook.Styles.ValidateNewStyleName( value, "value" );

				// OnStyleRenamed receives the style, which already carries the new name, together
				// with its previous name.
				string old = _name;
				_name = value;

				this.Workbook.Styles.OnStyleRenamed( this, old ); 
			}
        }

        /// <summary>
        /// Overrides the base rule, which saves only when _referenceCount &gt; 0.
        /// </summary>
        internal override bool ShouldSaveIn2003
        {
            get { return true; }
        }

        internal override bool ShouldSaveIn2007
        {
            get { return true; }
        }

        #endregion // Properties
    }
}
