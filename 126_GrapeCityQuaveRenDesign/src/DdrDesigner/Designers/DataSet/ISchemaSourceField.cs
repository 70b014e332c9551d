using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData
{
	/// <summary>
	/// A schema field that is itself a source of records (a nested array of a JSON or XML source): its own
	/// fields become a child data set (DataSetUtils.CreateChildDataSets).
	/// </summary>
	internal interface ISchemaSourceField
	{
		IEnumerable<ISchemaField> Fields { get; }
	}
}
