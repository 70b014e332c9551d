namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.ObjectModel;

	/// <summary>
	/// Collection of <see cref="IDataSet"/> objects.
	/// </summary>
	[Serializable]
	public sealed class DataSetCollection : Collection<IDataSet>
	{
	    #region Constructors

		/// <summary>
		/// The internal constructor means only this assembly can create the collection, so a report
		/// owns its own instance.
		/// </summary>
		internal DataSetCollection() { }
		#endregion
	}
}
