namespace GrapeCity.BI.Data.DataProviders.ObjectDataSource
{
	/// <summary>
	/// Where a field of the object reader (ObjectDataReader) takes its value from: the current
	/// object itself, one of its properties, or a dotted path of properties. Only compared for
	/// equality.
	/// </summary>
	internal enum OrdinalMapKind
	{
		Root,
		Property,
		Path
	}
}
