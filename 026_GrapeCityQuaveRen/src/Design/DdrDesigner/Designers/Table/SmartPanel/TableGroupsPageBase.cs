/*
 * Base class for table smart panel pages that work on table groups. It exposes the group selected
 * in the group list and tells child pages when the selection changes. Every lookup goes through
 * GetTableGroupListControl, which returns a control only when this page is itself a
 * TableGroupsListPage. On any other subclass the members fall back to defaults: every name counts
 * as unique, no group is selected and the index is 0. Child pages such as the sorting and
 * visibility pages subscribe to SelectedTableGroupChanged, and they resync whenever a page that is
 * not doing detail grouping becomes active.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using SR = GrapeCity.QuaveRen.Design.Controls.StackLayoutManager;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsPageBase : TablePageBase
    {
        /// <summary>
        /// Subscribers read SelectedTableGroup back from this page, because the event carries only
        /// EventArgs.Empty.
        /// </summary>
        public event EventHandler SelectedTableGroupChanged;

        public TableGroupsPageBase(TableDesigner tableDesigner) : base(tableDesigner, "Groups_Panel")
        {
        }

        /// <summary>
        /// Used for child report smart panel
        /// </summary>
        public System.ComponentModel.Container GetComponentsToDispose()
        {
            return this.ComponentsToDispose;
        }

        /// <summary>
        /// Checks for unique name
        /// </summary>
        public bool IsUniqueName(string name)
        {
            // When this page is not a list page there is nothing to compare against, so every name
            // counts as unique.
            return GetTableGroupListControl() == null || GetTableGroupListControl().CheckForUniqueTableGroupName(name);
        }

        /// <summary>
        /// Update name of selected table group
        /// </summary>
        public void UpdateTableGroupName()
        {
            if (GetTableGroupListControl() != null)
            {
                GetTableGroupListControl().RefreshTableGroupName();
            }
        }


        /// <summary>
        /// Raises the SelectedTableGroupChanged event.
        /// </summary>
        protected virtual void OnSelectedTableGroupChanged()
        {
            if (this.SelectedTableGroupChanged != null)
                this.SelectedTableGroupChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Indicates if we are smart panel of detal grouping
        /// </summary>
        public bool IsDetailGrouping
        {
            get
            {
                // Both conditions must hold: a TableDetailGroupsPage on a table whose Details is
                // null is not treated as detail grouping.
                return this is TableDetailGroupsPage && this.Table.Details != null;
            }
        }

        /// <summary>
        /// Return TableGroup selected in TableGroupListControl
        /// </summary>
        public DesignTableGroup SelectedTableGroup
        {
            get
            {
                return GetTableGroupListControl() != null ? GetTableGroupListControl().TableGroup : null;
            }
        }

        /// <summary>
        /// Return index of selected Table group in TableGroupsListControl
        /// </summary>
        public int SelectedTableGroupIndex
        {
            get
            {
                return GetTableGroupListControl() != null ? GetTableGroupListControl().TableGroupIndex : 0;
            }
        }

        #region DesignerActionUI.DesignerActionPage

        protected override void OnIsActiveChanged()
        {
            base.OnIsActiveChanged();

            // In detail grouping the pages edit the table's Details rather than a selected group,
            // so no selection notice is sent.
            if (this.IsDetailGrouping)
                return;

            // The event is raised only when the page becomes active, not when it is deactivated.
            if (IsActive)
            {
                this.OnSelectedTableGroupChanged();
            }
        }

        #endregion

        public TableGroupsListPage GetTableGroupListControl()
        {
            TableGroupsListPage listControl = null;
            // Any other subclass gets null, which is why every caller above checks for null first.
            if (this is TableGroupsListPage)
                listControl = (TableGroupsListPage)this;
            return listControl;
        }
    }
}
