namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Collection of <see cref="DataSource"/> objects.
	/// </summary>
	[Serializable]
	public sealed class DataSourceCollection : Collection<DataSource>
	{
	    #region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceCollection"/> class.
		/// </summary>
		public DataSourceCollection() { }
		#endregion
	}
}
