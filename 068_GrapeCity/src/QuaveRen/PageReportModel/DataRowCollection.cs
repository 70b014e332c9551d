using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the collection of PageReportModel.DataRow objects
	/// </summary>
	[Serializable]
	public sealed class DataRowCollection : Collection<DataRow>
	{
	}
}
