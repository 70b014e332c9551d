/*
 * An ordered list of data cells with no behavior beyond Collection.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class DataCellCollection : Collection<DataCell>
	{
	}
}
