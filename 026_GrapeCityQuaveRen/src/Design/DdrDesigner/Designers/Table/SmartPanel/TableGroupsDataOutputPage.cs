/*
 * Shows the data output editor for the group selected on the owning groups page. In
 * detail-grouping mode, the editor is bound once, at construction, to the table's detail grouping,
 * and selection changes are ignored. Otherwise it starts on an empty grouping and is rebound each
 * time the owner raises SelectedTableGroupChanged. The help context depends on whether the owner
 * is the detail groups page.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
    internal class TableGroupsDataOutputPage : TablePageBase
    {
        #region Fields

        private ChildPanelHeadingLabel _headingLabel;
        private DesignTableGroup _activeTableGroup;
        private GroupingDataOutputEditor _dataOutputEditor;
        private readonly TableGroupsPageBase _owner;

        #endregion

        #region Constructors

        public TableGroupsDataOutputPage(TableDesigner tableDesigner, TableGroupsPageBase owner)
            : base(tableDesigner, "GroupDataOutput_Panel")
        {
            _owner = owner;
            InitializeComponent();
        }

        #endregion

        #region Private methods

        private void InitializeComponent()
        {
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _dataOutputEditor = _owner.IsDetailGrouping ? new GroupingDataOutputEditor(ServiceProvider, new GroupingWrapper(Table.Details.Grouping, Table)) : new GroupingDataOutputEditor(ServiceProvider, new GroupingWrapper());

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                _headingLabel.TabIndex = 0;
                _headingLabel.Text = ChartDataSmartPanel.DataOutput;

                Controls.Add(_headingLabel);
                Controls.Add(_dataOutputEditor);

                _owner.SelectedTableGroupChanged += OnSelectedTableGroupChanged;
            }
        }

        private void OnSelectedTableGroupChanged(object sender, EventArgs e)
        {
            if (_owner.IsDetailGrouping)
            {
                return;
            }

            _activeTableGroup = _owner.SelectedTableGroup;

            // With no group selected, the editor is disabled and bound to a new empty wrapper.
            // This keeps the editor from still pointing at the previously selected group.
            var enabled = _activeTableGroup != null;
            _dataOutputEditor.Enabled = enabled;

            if (enabled)
            {
                // Reading Grouping creates the group's wrapper if it does not exist yet, so edits
                // here go into the same wrapper that DesignTableGroup reuses.
                _dataOutputEditor.RebindComponent(_activeTableGroup.Grouping);
            }
            else
            {
                _dataOutputEditor.RebindComponent(new GroupingWrapper());
            }
        }

        public override Guid UserContext
        {
            get
            {
                if (_owner is TableDetailGroupsPage)
                {
                    return SmartPanelHelpConstants.TableDetailGroupingSPDataOutputContext;
                }
                return SmartPanelHelpConstants.TableGroupsSPDataOutputContext;
            }
        }

        #endregion
    }
}
