/*
 * Generic designer for any DataRegion that exposes only its dataset parameters, under the Data
 * category. The parameters are wrapped in a DatasetParameterCollection over the region's own
 * DataSetParameters list, so edits write straight into that list.
 */
using System.ComponentModel;
using System.Linq.Expressions;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DatasetParametersDesigner<T> : ItemDesignerBase, IItemDesigner<T>
		where T: DataRegion
	{
		public T Component { get; private set; }

		private string GetResource(string key)
		{
			return Resources.Ddr.Resources.GetString(key);
		}

		public DatasetParametersDesigner(T component)
		{
			if(component == null)
			{
				throw new System.ArgumentNullException("component");
			}

			Component = component;
			// Taking the region's site lets services requested through this designer resolve as
			// they do for the region.
			Site = component.Site;

			DatasetParameters = new DatasetParameterCollection(component.DataSetParameters);

			this.AddProperty(this, x => x.DatasetParameters, Categories.Data, new DisplayNameAttribute(GetResource("PropertyDataSetParameters")), new DescriptionAttribute(GetResource("PropertyDataSetParametersDescription")));
		}

		public DatasetParameterCollection DatasetParameters { get; private set; }
	}
}
