/*
 * Wraps a dataset `Parameter` so its `Name` and `Value` appear as designer properties with
 * localized display names and descriptions. `DatasetParameterCollection` wraps a parameter list
 * with one such designer per item. New items are named from the names of the existing designers.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DatasetParameterDesigner : ItemDesignerBase, IItemDesigner<Parameter>
	{
		public Parameter Component { get; private set; }

		public DatasetParameterDesigner(Parameter parameter)
		{
			Component = parameter;
			AddProperty(Component, x => x.Name, new Attribute[]{
				new DisplayNameAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDatasetParameterName),
				new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDatasetParameterNameDescription),
				});
			AddProperty(Component, x => x.Value, new Attribute[]{
				new DisplayNameAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDatasetParameterValue),
				new DescriptionAttribute(GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.PropertyDatasetParameterValueDescription),
				});
		}
	}

	internal sealed class DatasetParameterCollection : DesignCollection<Parameter, DatasetParameterDesigner>
	{
		protected override Parameter CreateItem(Type type)
		{
			// The name comes from `GetNextName`, which reads each existing designer's
			// `Component.Name`.
			return new Parameter
			{
				Name = GetNextName(designer => designer.Component.Name)
			};
		}

		public DatasetParameterCollection(System.Collections.Generic.IList<Parameter> parameters)
		{
			Initialize(parameters);
		}
	}
}
