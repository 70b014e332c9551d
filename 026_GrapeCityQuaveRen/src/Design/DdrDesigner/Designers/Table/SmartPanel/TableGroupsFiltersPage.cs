/*
 * Lets the filters of the group selected on the owning groups page be edited. It starts on the
 * filters of an empty grouping and switches to a new FiltersPropertyProvider on each
 * SelectedTableGroupChanged event, except in detail-grouping mode, where selection changes are
 * ignored. The provider names the table as owner and uses the table's own Filters property
 * descriptor, while the filter list comes from the group's grouping wrapper. The subscription to
 * the owner is removed on dispose.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsFiltersPage : FiltersPageBase
    {
        #region Fields

        private DesignTableGroup _activeTableGroup;
        private readonly TableGroupsPageBase _owner;

        #endregion

        /// <summary>
        /// The page follows the owner's selected group; until a group is selected it edits the
        /// filters of an empty grouping.
        /// </summary>
        public TableGroupsFiltersPage(TableDesigner tableDesigner, TableGroupsPageBase owner)
            : base(tableDesigner.Component.Site, new FiltersPropertyProvider
            {
                Owner = tableDesigner.Component,
                Filters = new GroupingWrapper().Filters
            })
        {
            _owner = owner;
            _owner.SelectedTableGroupChanged += OnSelectedTableGroupChanged;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _owner.SelectedTableGroupChanged -= OnSelectedTableGroupChanged;
            }
            base.Dispose(disposing);
        }

        #region Private methods

        private void OnSelectedTableGroupChanged(object sender, EventArgs e)
        {
            if (_owner.IsDetailGrouping)
            {
                return;
            }

            _activeTableGroup = _owner.SelectedTableGroup;

            // Reading Grouping creates the group's wrapper on first use, so the filters being
            // edited are the ones that stay attached to that wrapper.
            if (_activeTableGroup != null)
            {
                SetFiltersPropertyProvider(new FiltersPropertyProvider
                {
                    Owner = _owner.Table,
                    Filters = _activeTableGroup.Grouping.Filters,
                    PropertyDescriptor = TypeDescriptor.GetProperties(_owner.Table.GetType())["Filters"]
                });
            }
            else
            {
                // With no selection, a new empty grouping is used. Edits made in this state are
                // not attached to any group.
                SetFiltersPropertyProvider(new FiltersPropertyProvider
                {
                    Owner = _owner.Table,
                    Filters = new GroupingWrapper().Filters,
                    PropertyDescriptor = TypeDescriptor.GetProperties(_owner.Table.GetType())["Filters"]
                });
            }
        }

        public override Guid UserContext
        {
            get
            {
                return _owner is TableDetailGroupsPage
                    ? (SmartPanelHelpConstants.TableDetailGroupingSPFiltersContext)
                    : SmartPanelHelpConstants.TableGroupsSPFiltersContext;
            }
        }

        #endregion
    }
}
