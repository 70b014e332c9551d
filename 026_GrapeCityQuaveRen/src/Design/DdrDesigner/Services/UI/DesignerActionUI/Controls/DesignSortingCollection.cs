/*
 * Builds an editable binding list with one DesignSorting for each SortBy in a report collection.
 * GetSortings copies the wrapped SortBy objects into a new list, in list order, including any
 * items that were added through the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class DesignSortingCollection : BindingList<DesignSorting>
	{
		public DesignSortingCollection(PageReportModel.SortByCollection sortByCollection)
		{
			AllowNew = AllowEdit = AllowRemove = true;

			foreach (PageReportModel.SortBy sortBy in sortByCollection)
			{
				Add(new DesignSorting(sortBy));
			}
		}

		public IEnumerable<PageReportModel.SortBy> GetSortings()
		{
			return this.Select(designSorting => designSorting.SortBy).ToList();
		}
	}
}
