using System;
using System.Collections.ObjectModel;


namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>Collection of <see cref="GrapeCity.QuaveRen.PageReportModel.DataRow"/> items.</summary>
    [Serializable]
	public sealed class DataRowCollection : Collection<DataRow>
    {
        /// <summary>Constructor to create a new DataRowCollection.</summary>
        public DataRowCollection() : base()
        {
        }
	}
}
