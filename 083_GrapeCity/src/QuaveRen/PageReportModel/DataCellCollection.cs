namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.ObjectModel;
	
	/// <summary>
	/// Represents a collection of <see cref="DataCell"/>s.
	/// </summary>
	[Serializable]
	public sealed class DataCellCollection : Collection<DataCell>
	{
		/// <summary>
		/// Constructs a new instance of DataCellCollection.
		/// </summary>
		public DataCellCollection()
		{
		}
	}
}
