/*
 * Smart panel page that edits visibility settings for either the table's Details or the table
 * group selected on an owning groups page. The binding is chosen once, at construction, from the
 * owner's IsDetailGrouping. In detail grouping the editor stays on Details.Visibility for good.
 * Otherwise it starts on a new, unattached Visibility and is rebound each time the owner raises
 * SelectedTableGroupChanged.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using SR = GrapeCity.QuaveRen.Design.Controls.StackLayoutManager;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsVisibilityPage : TablePageBase
    {
        private ChildPanelHeadingLabel _headingLabel;
        private DesignTableGroup _activeTableGroup;
        private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.VisibilityEditor _visibilityEditor;
        private TableGroupsPageBase _owner;

        public TableGroupsVisibilityPage(TableDesigner tableDesigner, TableGroupsPageBase owner)
            : base(tableDesigner, "GroupVisibility_Panel")
        {
            this._owner = owner;
            InitializeComponent();
        }

        void InitializeComponent()
        {
            this._headingLabel = new ChildPanelHeadingLabel(ServiceProvider);

            if (_owner.IsDetailGrouping)
                _visibilityEditor = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.VisibilityEditor(ServiceProvider, new VisibilityWrapper(Table.Details.Visibility, Table));
            else
                _visibilityEditor = new GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.VisibilityEditor(ServiceProvider, new VisibilityWrapper(new Visibility(), Table));

            using (new SuspendLayoutTransaction(this))
            {
                this.Controls.Clear();

                _headingLabel.TabIndex = 0;
                _headingLabel.Text = GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Visibility;
                this.Controls.Add(_headingLabel);

                this.Controls.Add(this._visibilityEditor);

                _owner.SelectedTableGroupChanged += this.OnSelectedTableGroupChanged;
            }
        }

        private void OnSelectedTableGroupChanged(object sender, EventArgs e)
        {
            // Detail grouping keeps the editor bound to Table.Details.Visibility, so selection
            // changes are ignored.
            if (_owner.IsDetailGrouping)
                return;

            this._activeTableGroup = _owner.SelectedTableGroup;
            bool enable = this._activeTableGroup != null;
            if (enable)
            {
                _visibilityEditor.ResetComponent(new VisibilityWrapper(this._activeTableGroup.Visibility, Table));
            }
            else
            {
                _visibilityEditor.ResetComponent(new VisibilityWrapper());
            }
            // Enabled is set after rebinding, so the editor is disabled while it shows the empty
            // wrapper.
            _visibilityEditor.Enabled = enable;
        }

        public override Guid UserContext
        {
            get
            {
                // The choice depends on the owner's type alone, so a TableDetailGroupsPage owner
                // gets the detail help context even when IsDetailGrouping is false.
                if (_owner is TableDetailGroupsPage)
                {
                    return SmartPanelHelpConstants.TableDetailGroupingSPVisibilityContext;
                }
                return SmartPanelHelpConstants.TableGroupsSPVisibilityContext;
            }
        }
    }
}
