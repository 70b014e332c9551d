/*
 * Holds one table row as a collection of data cells, and validates the row by validating each cell
 * in turn and gathering their entries.
 */
using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Contains information about a row of the table.</summary>
	public sealed class DataRow : IValidateable
	{
        #region Constructor
		/// <summary>Constructor to create a new DataRow instance. </summary>
		public DataRow()
		{
            // The cell collection is created here and no other member of the class assigns it, so
            // DataCells does not return null.
            _dataCells = new DataCellCollection();
        }
        #endregion

        #region Fields
        private DataCellCollection _dataCells;
        #endregion

        #region Properties
        /// <summary>Collection of <see cref="GrapeCity.QuaveRen.PageReportModel.DataCell"/>s.</summary>
        public DataCellCollection DataCells => _dataCells;
        #endregion

        #region IValidateable Members
        /// <summary>See <see cref="GrapeCity.QuaveRen.PageReportModel.IValidateable"/>.</summary>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList entries = new ArrayList();

			// Entries keep the cell order, and a row with no cells yields an empty array.
			foreach (DataCell dataCell in DataCells)
				entries.AddRange(dataCell.Validate(context));

			// The typed ToArray overload gives a ValidationEntry[]; the untyped overload returns
			// object[], which cannot be cast to it.
			return (ValidationEntry[]) entries.ToArray(typeof(ValidationEntry));
		}
        #endregion
    }
}
