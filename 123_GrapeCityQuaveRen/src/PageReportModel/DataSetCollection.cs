using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a collection of <see cref="GrapeCity.QuaveRen.PageReportModel.IDataSet">DataSet objects.</see>
	/// </summary>
	[Serializable]
	sealed public class DataSetCollection : Collection<IDataSet>
	{
		/// <summary>
		/// The constructor is internal, so only this assembly creates the collection.
		/// </summary>
		internal DataSetCollection()
		{
		}
	}
}
