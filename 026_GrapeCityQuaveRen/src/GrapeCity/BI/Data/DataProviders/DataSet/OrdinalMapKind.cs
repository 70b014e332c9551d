namespace GrapeCity.BI.Data.DataProviders.DataSet
{
	/// <summary>
	/// Where a field of the data set reader (DataViewReader) takes its value from:
	/// a column of the current row, a nested reader of child rows, a column of the parent row, or
	/// a column of the nested (child) rows. Only compared for equality.
	/// </summary>
	internal enum OrdinalMapKind
	{
		DataRow,
		DbDataReader,
		ParentRowColumn,
		NestedColumn
	}
}
