/*
 * Holds one row of data cells and checks it by passing the same context to each cell's Validate.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class DataRow : IValidateable
	{
		private DataCellCollection _dataCells;

		public DataRow()
		{
			_dataCells = new DataCellCollection();
		}

		public DataCellCollection DataCells => _dataCells;

		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException(nameof(context));
			}

			var list = new ArrayList();
			foreach (DataCell dataCell in DataCells)
			{
				list.AddRange(dataCell.Validate(context));
			}

			// Cell entries keep the order of the cells, and a row with no cells returns an empty
			// array.
			return (ValidationEntry[]) list.ToArray(typeof (ValidationEntry));
		}
	}
}
