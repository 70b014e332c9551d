/*
 * Edits a drillthrough's parameter list, creating a ParameterDesigner per item with the shared
 * parent, and gives new items a numbered default name.
 */
using System;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <exclude />
	internal sealed class ParameterCollectionDesigner : DesignCollection<Parameter, ParameterDesigner>
	{
		private readonly ReportItem _parent;
		private const string ParameterName = "Parameter";

		public ParameterCollectionDesigner(Collection<Parameter> details, ReportItem parent)
		{
			_parent = parent;
			Initialize(details);
		}

		public override ParameterDesigner CreateDesigner(Parameter item) => new ParameterDesigner(item, _parent);

		protected override Parameter CreateItem(Type type)
		{
			var parameter = base.CreateItem(type);
			// If Count is 2 when the item is created, the new parameter is named Parameter3.
			parameter.Name = ParameterName + (Count + 1);
			return parameter;
		}
	}
}
