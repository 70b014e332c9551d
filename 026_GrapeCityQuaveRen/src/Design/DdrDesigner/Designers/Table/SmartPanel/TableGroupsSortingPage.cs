/*
 * Smart panel page that edits the sort expressions of the table group selected on an owning groups
 * page. The editor starts bound to an empty SortByCollection that has no Owner. Each time the
 * owner raises SelectedTableGroupChanged, the page rebinds the editor to the selected group's
 * Sorting, or back to a fresh empty collection when no group is selected.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using SR = GrapeCity.QuaveRen.Design.Controls.StackLayoutManager;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsSortingPage : TablePageBase
    {
        private ChildPanelHeadingLabel _headingLabel;
        private DesignTableGroup _activeTableGroup;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.SortingEditor _sortingEditor;
        private readonly TableGroupsPageBase _owner;

        public TableGroupsSortingPage(TableDesigner tableDesigner, TableGroupsPageBase owner)
            : base(tableDesigner, "GroupSorting_Panel")
        {
            this._owner = owner;
            // InitializeComponent subscribes to _owner's event, so _owner must be assigned before
            // the call.
            InitializeComponent();
        }

        void InitializeComponent()
        {
            this._headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            this._sortingEditor = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.SortingEditor(ServiceProvider, new SortingPropertyProvider()
            {
                Sorting = new SortByCollection(),
                PropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(Table.GetType())["TableGroups"]
            });

            using (new SuspendLayoutTransaction(this))
            {
                this.Controls.Clear();

                _headingLabel.Dock = System.Windows.Forms.DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Sorting;
                this.Controls.Add(_headingLabel);

                this.Controls.Add(this._sortingEditor);

                this._owner.SelectedTableGroupChanged += this.OnSelectedTableGroupChanged;
                this._sortingEditor.BringToFront();
            }
        }

        private void OnSelectedTableGroupChanged(object sender, EventArgs e)
        {
            this._activeTableGroup = this._owner.SelectedTableGroup;
            bool enable = this._activeTableGroup != null;
            // The editor is enabled only while the owner reports a selected group.
            this._sortingEditor.Enabled = enable;

            if (enable)
            {
                // Owner is set to the table and Sorting is the selected group's own collection, so
                // the editor works on that group's sort list; the descriptor is the table's
                // TableGroups property.
                this._sortingEditor.SetSortingPropertyProvider(new SortingPropertyProvider()
                {
                    Owner = Table,
                    Sorting = this._activeTableGroup.Sorting,
                    PropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(Table.GetType())["TableGroups"]
                });
            }
            else
            {
                // With no group selected, the editor gets a new empty collection with no Owner, so
                // whatever it shows is tied to no group.
                this._sortingEditor.SetSortingPropertyProvider(new SortingPropertyProvider()
                {
                    Sorting = new SortByCollection(),
                    PropertyDescriptor = System.ComponentModel.TypeDescriptor.GetProperties(Table.GetType())["TableGroups"]
                });
            }
        }

        public override Guid UserContext
        {
            get
            {
                return SmartPanelHelpConstants.TableGroupsSPSortingContext;
            }
        }
    }
}
