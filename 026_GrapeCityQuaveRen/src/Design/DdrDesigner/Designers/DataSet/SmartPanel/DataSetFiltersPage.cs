/*
 * Builds the filters page of a data set's smart panel by giving the base page two views of one
 * data set designer. The first view is a binding list that mirrors the designer's Filters and
 * pushes the user's adds and deletes back into it with notification. The second is a property
 * provider that holds a copy of the model's filter list. Its Update replaces the designer's
 * filters wholesale from that copy. CreateFilter yields a detached filter that no designer holds.
 */
using System;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
    internal sealed class DataSetFiltersPage : FiltersPageBase
    {
        /// <summary>
        /// DataSet filters collection.
        /// </summary>
        private sealed class DataSetDesignFiltersCollection : BindingList<DesignFilter>
        {
            /// <summary>
            /// Designer whose Filters this list mirrors; its indices must stay aligned with the
            /// items here.
            /// </summary>
            private readonly DataSetDesigner _designer;

            /// <summary>
            /// Seeds the list from the designer's current filters; the ItemAdded notifications this
            /// raises are ignored by OnListChanged, so nothing is added to the designer twice.
            /// </summary>
            public DataSetDesignFiltersCollection(DataSetDesigner designer)
            {
                _designer = designer;
                AllowNew = AllowEdit = AllowRemove = true;
                foreach (DataSetDesigner.DataSetDesignFilterDesigner designFilter in designer.Filters)
                {
                    Add(designFilter.Component);
                }
            }

            /// <summary>
            /// Creates the filter through the designer first so the model is notified, takes the
            /// designer's last entry as the new one, and appends its component here so both
            /// collections keep the same order.
            /// </summary>
            protected override object AddNewCore()
            {
                _designer.Filters.AddWithNotify();
                var filterDesigner = _designer.Filters[_designer.Filters.Count - 1];
                Add(filterDesigner.Component);
                return filterDesigner.Component;
            }

            protected override void OnListChanged(ListChangedEventArgs e)
            {
                // Deletions are mapped back by position: e.NewIndex is where the item sat in this
                // list, and because the two collections share order, the same index finds the
                // designer filter; the base call runs afterwards so listeners see the updated
                // designer.
                if (e.ListChangedType == ListChangedType.ItemDeleted && e.NewIndex >= 0)
                {
                    var filterToRemove = _designer.Filters[e.NewIndex];
                    if (filterToRemove != null)
                    {
                        _designer.Filters.RemoveWithNotify(filterToRemove);
                    }
                }
                base.OnListChanged(e);
            }
        }

        /// <summary>
        /// DataSet's IFiltersPropertyProvider.
        /// </summary>
        private sealed class DataSetPropertyProvider : IFiltersPropertyProvider
        {
            private readonly PageReportModel.IDataSet _dataSet;
            private readonly DataSetDesigner _designer;
            private readonly System.Collections.Generic.IList<Filter> _filters;

            public DataSetPropertyProvider(PageReportModel.IDataSet dataSet, DataSetDesigner designer)
            {
                _dataSet = dataSet;
                _designer = designer;
                // Adds and removals made through Filters change this copy only, not the data set's
                // own collection, until Update runs.
                _filters = new System.Collections.Generic.List<Filter>(_dataSet.Filters);
            }

            public IComponent Owner => _dataSet;

            /// <summary>
            /// The descriptor is looked up on the concrete DataSet type, whatever the runtime type
            /// of _dataSet is.
            /// </summary>
            public PropertyDescriptor PropertyDescriptor => TypeDescriptor.GetProperties(typeof(PageReportModel.DataSet))["Filters"];

            public System.Collections.Generic.IList<Filter> Filters => _filters;

            /// <summary>
            /// Rebuilds the designer's filters from the copy: clear, then wrap each copied filter
            /// with the designer's name; each call is skipped when there is nothing to clear or
            /// add.
            /// </summary>
            public void Update()
            {
                if (_designer.Filters.Count > 0)
                {
                    _designer.Filters.ClearWithNotify();
                }
                if (_filters.Count > 0)
                {
                    _designer.Filters.AddRangeWithNotify(_filters.Select(f => new DataSetDesigner.DataSetDesignFilter(f, _designer.Name)));
                }
            }
        }

        #region .ctors
        /// <summary>
        /// EnsureDataSetDesigner is called once per argument; the collection and the provider both
        /// expect the designer for this same data set.
        /// </summary>
        public DataSetFiltersPage(IServiceProvider serviceProvider, PageReportModel.IDataSet dataSet)
            : base(serviceProvider,
                new DataSetDesignFiltersCollection(DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet)),
                new DataSetPropertyProvider(dataSet, DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet)))
        {
        }
        #endregion

        /// <summary>
        /// Passes string.Empty where Update passes the designer's name.
        /// </summary>
        public override DesignFilter CreateFilter()
        {
            return new DataSetDesigner.DataSetDesignFilter(new Filter(), string.Empty);
        }
    }
}
