/*
 * Exposes a banded list's dataset parameters and filters as two designer properties in the Data
 * category. The constructor wraps the component's own DataSetParameters list in a
 * DatasetParameterCollection, so edits made through that collection land in the same list. Filters
 * is a separate List built by ToList, so adding to or removing from it does not change the list
 * held by component.Filters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;
using GrapeCity.QuaveRen.PageReportModel;
using System.Linq.Expressions;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class BandedListDatasetParametersDesigner : ItemDesignerBase, IItemDesigner<BandedListComponent>
	{
		public BandedListComponent Component { get; private set; }

		private string GetResource(string key)
		{
			return Resources.Ddr.Resources.GetString(key);
		}

		public BandedListDatasetParametersDesigner(BandedListComponent component)
		{
			if (component == null)
				throw new System.ArgumentNullException(nameof(component));

			this.Component = component;
			// Reusing the banded list's site lets services requested through this designer resolve
			// through the same site as the component.
			this.Site = component.Site;

			DatasetParameters = new DatasetParameterCollection(component.DataSetParameters);
			this.Filters = component.Filters.ToList();

			this.AddProperty(this, x => x.DatasetParameters, Categories.Data, new DisplayNameAttribute(GetResource("PropertyDataSetParameters")), new DescriptionAttribute(GetResource("PropertyDataSetParametersDescription")));
			// Attaching FiltersUiTypeEditor makes the property grid open that editor for Filters
			// instead of the default collection editor.
			this.AddProperty(this, x => x.Filters, Categories.Data, new EditorAttribute(typeof(FiltersUiTypeEditor<CustomReportItem>), typeof(UITypeEditor)), new DisplayNameAttribute(GetResource("PropertyFilters")), new DescriptionAttribute(GetResource("PropertyFiltersDescription")));
		}

		public DatasetParameterCollection DatasetParameters { get; private set; }
		public List<Filter> Filters { get; private set; }
	}
}
