/*
 * Wraps one dataset Parameter so the property grid shows only its Name and Value, each with a
 * display name and a description read from the designer resources.
 */
using System.ComponentModel;
using System.Linq.Expressions;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DatasetParameterDesigner : ItemDesignerBase, IItemDesigner<Parameter>
	{
		public Parameter Component { get; private set; }

		private string GetResource(string key)
		{
			return Resources.Ddr.Resources.GetString(key);
		}

		public DatasetParameterDesigner(Parameter parameter)
		{
			// DesignCollection.CreateDesigner finds this constructor by reflection as the one that
			// takes a single Parameter, so this signature must stay as it is.
			Component = parameter;

			this.AddProperty(Component, x => x.Name, new DisplayNameAttribute(GetResource("PropertyDatasetParameterName")), new DescriptionAttribute(GetResource("PropertyDatasetParameterNameDescription")));
			this.AddProperty(Component, x => x.Value, new DisplayNameAttribute(GetResource("PropertyDatasetParameterValue")), new DescriptionAttribute(GetResource("PropertyDatasetParameterValueDescription")));
		}
	}
}
