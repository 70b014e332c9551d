/*
 * Binding list of DesignFilter wrappers built from a list of Filter objects, with adding, editing
 * and removing allowed. AddNew wraps a new Filter and appends it.
 */
using System.Collections.Generic;
using System.ComponentModel;

using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class DesignFiltersCollection : BindingList<DesignFilter>
	{
		private readonly string _dataSetName;

		public DesignFiltersCollection(IList<Filter> filters)
		{
			this.AllowEdit = this.AllowRemove = this.AllowNew = true;

			foreach (var filter in filters)
				this.Add(CreateFilter(filter));
		}

		protected override object AddNewCore()
		{
			var item = CreateFilter(new Filter());

			Add(item);
			return item;
		}

		public DesignFilter CreateFilter(Filter filter) => new DesignFilter(filter);
	}
}
