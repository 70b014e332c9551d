/*
 * Shows a data set's filters on a smart-panel page by giving the base page two views of one
 * designer. A binding list mirrors the designer's filters and passes additions and deletions on to
 * it. A property provider edits a copy of the data set's Filter objects and, on Update, rebuilds
 * the designer's filters from that copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSetDesigner;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	internal sealed class DataSetFiltersPage : FiltersPageBase
	{
		public DataSetFiltersPage(IServiceProvider serviceProvider, IDataSet dataSet)
			: base(serviceProvider, new DataSetDesignFiltersCollection(DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet)),
				new DataSetPropertyProvider(dataSet, DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet)))
		{
		}

		/// <summary>
		/// Passes an empty string where Update passes the designer's Name.
		/// </summary>
		public override DesignFilter CreateFilter() => new DataSetDesignFilter(new Filter(), string.Empty);

		private sealed class DataSetDesignFiltersCollection : BindingList<DesignFilter>
		{
			private readonly DataSetDesigner _designer;
			public DataSetDesignFiltersCollection(DataSetDesigner designer)
			{
				_designer = designer;
				AllowEdit = AllowRemove = AllowNew = true;
				// Filling in designer order makes list index i match designer filter i, which
				// deletion relies on.
				foreach (DataSetDesignFilterDesigner item in designer.Filters)
				{
					Add((DesignFilter)item.Component);
				}
			}

			protected override object AddNewCore()
			{
				// The designer appends the new filter, so it is read back as the last entry.
				var designFilter = _designer.Filters.AddWithNotify();
				var component = _designer.Filters[_designer.Filters.Count - 1];
				Add((DesignFilter)component.Component);
				return component.Component;
			}

			protected override void OnListChanged(ListChangedEventArgs e)
			{
                // The deleted item has already left this list but still sits at the same index in
                // the designer, so it is removed there by that index.
                if (e.ListChangedType == ListChangedType.ItemDeleted)
				{
					var newIndex = e.NewIndex;
					if (newIndex >= 0)
					{
						var newDesignFilter  = _designer.Filters[e.NewIndex];

						if (newDesignFilter != null)
						{
							_designer.Filters.RemoveWithNotify(newDesignFilter);
						}
					}
				}
				base.OnListChanged(e);
			}
		}

		private sealed class DataSetPropertyProvider : IFiltersPropertyProvider
		{
			private readonly IDataSet _dataSet;
			private readonly DataSetDesigner _designer;
			private readonly IList<Filter> _filters;
			public DataSetPropertyProvider(IDataSet dataSet, DataSetDesigner designer)
			{
				_dataSet = dataSet;
				_designer = designer;
				// Edits go to this copy and reach the designer only through Update.
				_filters = new List<Filter>(_dataSet.Filters);
			}

			public IComponent Owner => _dataSet;

			public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.DataSet))["Filters"];

			public IList<Filter> Filters => _filters;

			public void Update()
			{
				// Each filter is wrapped with the designer's Name, and an empty copy leaves the
				// designer with no filters.
				if (_designer.Filters.Count > 0)
				{
					_designer.Filters.ClearWithNotify();
				}
				if (_filters.Count > 0)
				{
					_designer.Filters.AddRangeWithNotify(_filters.Select(f =>
						new DataSetDesignFilter(f, _designer.Name)));
				}
			}
		}
	}
}
