using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Resources;
using System.Security.Cryptography;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// The <see cref="DataRow"/> class defines a data row within a custom data region.
    /// </summary>
    public sealed class DataRow : IValidateable
    {
        /// <summary>
        /// The cell collection is created once here and exposed read-only, so callers change its
        /// contents but never replace it.
        /// </summary>
        private DataCellCollection _dataCells;

        /// <summary>
        /// Creates a <see cref="DataRow"/> object with default values.
        /// </summary>
        public DataRow() : base()
        {
            this._dataCells = new DataCellCollection();
        }

        /// <summary>
        /// Gets the collection of <see cref="DataCell"/> objects in the <see cref="DataRow"/>.
        /// </summary>
        public DataCellCollection DataCells
        {
            get { return this._dataCells; }
        }

#region Validate

        /// <summary>
        /// Validates the property values for the <see cref="DataRow"/>.
        /// </summary>
        /// <param name="context">A <see cref="ValidationContext"/> containing context information used for validation.</param>
        /// <returns>An array of <see cref="ValidationEntry"/> messages.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // A null context throws even when the row has no cells.
            if (context == null) throw new ArgumentNullException("context");

            ArrayList list = new ArrayList();
            // Validate the child DataCells in the DataRow
            foreach (DataCell dataCell in this.DataCells)
            {
                // Cells are validated in collection order and all their entries are kept; an empty
                // row gives an empty array.
                list.AddRange(dataCell.Validate(context));
            }
            return (ValidationEntry[])list.ToArray(typeof(ValidationEntry));
        }
#endregion
    }

    /// <summary>
    /// Strongly typed collection of <see cref="DataRow"/> objects that define the data rows in a custom data region.
    /// </summary>
    [Serializable]
    public sealed class DataRowCollection : System.Collections.ObjectModel.Collection<DataRow>
    {
        /// <summary>
        /// Adds no behaviour of its own to Collection&lt;DataRow&gt;.
        /// </summary>
        public DataRowCollection() : base()
        {
        }
}
}
