/*
 * Binds the DataSets element name to a list of DataSet nodes, leaving reading and writing of the
 * items to CollectionSurrogateBase.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using DataSetNode = GrapeCity.QuaveRen.PageReportModel.DataSet;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataSetsSurrogate : CollectionSurrogateBase<List<DataSetNode>, DataSetNode>
	{
		public DataSetsSurrogate(Manager manager) : base(manager)
		{
		}

		public override string ElementName => "DataSets";
	}
}
