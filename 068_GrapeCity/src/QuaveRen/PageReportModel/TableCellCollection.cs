using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represent a collection of TableCell elements
	/// </summary>
	[Serializable()]
	public sealed class TableCellCollection : ItemCollection<TableCell>
	{
        /// <summary>
        /// The constructor is internal, so cell collections are created only within this assembly.
        /// </summary>
        internal TableCellCollection()
        {
        }
	}
}
