/*
 * Smart-panel page that edits the visibility settings of the group selected on an owner page. Its
 * VisibilityEditor starts on a wrapper around a new Visibility. Each
 * SelectedBandedListGroupChanged event from the owner resets the editor to the selected group's
 * Visibility or to an empty wrapper, enables it only when a group exists and refreshes the
 * component.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal sealed class BandedListGroupsVisibilityPage : BandedListPageBase
    {
        #region Fields
        private ChildPanelHeadingLabel _headingLabel;
        private DesignBandedListGroup _activeBandedListGroup;
        private VisibilityEditor _visibilityEditor;

        private BandedListGroupsPageBase _owner;
        #endregion

        #region Construction
        public BandedListGroupsVisibilityPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
            : base(bandedListDesigner, "GroupVisibility_Panel")
        {
            _owner = owner;

            InitializeComponent();
        }
        #endregion

        #region Private Methods
        private void InitializeComponent()
        {
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _visibilityEditor = new VisibilityEditor(ServiceProvider, new VisibilityWrapper(new Visibility(), ReportItem));

            using (new SuspendLayoutTransaction(this, true))
            {
                Controls.Clear();

                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = CommonSmartPanel.Visibility;

                Controls.Add(_headingLabel);
                Controls.Add(_visibilityEditor);

                _owner.SelectedBandedListGroupChanged += OnSelectedBandedListGroupChanged;
            }
        }

        private void OnSelectedBandedListGroupChanged(object sender, EventArgs e)
        {
            _activeBandedListGroup = _owner.SelectedBandedListGroup;

            var groupIsValid = _activeBandedListGroup != null;

            if (groupIsValid)
            {
                // A new wrapper is built on each change so the editor targets the current group's
                // Visibility object.
                _visibilityEditor.ResetComponent(new VisibilityWrapper(_activeBandedListGroup.Visibility, ReportItem));
            }
            else
            {
                _visibilityEditor.ResetComponent(new VisibilityWrapper());
            }

            _visibilityEditor.Enabled = groupIsValid;
            BandedListComponent.UpdateCustomReportItemAndNotify();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaching the handler keeps the owner from calling into this page after
                // disposal.
                _owner.SelectedBandedListGroupChanged -= OnSelectedBandedListGroupChanged;
            }

            base.Dispose(disposing);
        }
        #endregion

        public override Guid UserContext => SmartPanelHelpConstants.BandedListGroupsSPVisibilityContext;
    }
}
