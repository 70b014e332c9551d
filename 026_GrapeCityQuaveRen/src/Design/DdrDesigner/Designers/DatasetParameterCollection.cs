/*
 * Designer collection over a list of report-model Parameter objects. Each new parameter is named
 * by GetNextName with the first free name, such as Parameter1 or Parameter2, compared
 * case-insensitively.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.PageReportModel;

using Parameter = GrapeCity.QuaveRen.PageReportModel.Parameter;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DatasetParameterCollection : DesignCollection<Parameter, DatasetParameterDesigner>
	{
		protected override Parameter CreateItem(System.Type type)
		{
			return new Parameter
			{
				Name = GetNextName(designer => designer.Component.Name),
			};
		}

		public DatasetParameterCollection(IList<Parameter> parameters)
		{
			Initialize(parameters);
		}
	}
}
