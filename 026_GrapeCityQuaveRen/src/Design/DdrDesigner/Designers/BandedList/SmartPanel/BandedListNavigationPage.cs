/*
 * Smart-panel page holding one editor, docked to fill the page, for the banded list's document map
 * label and bookmark id; a StackLayoutManager is registered in ComponentsToDispose so it is
 * disposed with the page.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal sealed class BandedListNavigationPage : BandedListPageBase
    {
        private DocumentMapLabelAndBookmarkId _navigationEditor;

        public BandedListNavigationPage(BandedListDesigner bandedListDesigner)
            : base(bandedListDesigner, "Navigation_Panel")
        {
            InitializeComponent();
        }

        #region Private Methods

        private void InitializeComponent()
        {
            _navigationEditor = new DocumentMapLabelAndBookmarkId(ServiceProvider, ReportItem);
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                _navigationEditor.Dock = DockStyle.Fill;
                Controls.Add(_navigationEditor);
                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        #endregion

        public override Guid UserContext => SmartPanelHelpConstants.BandedListSPNavigationContext;
    }
}
