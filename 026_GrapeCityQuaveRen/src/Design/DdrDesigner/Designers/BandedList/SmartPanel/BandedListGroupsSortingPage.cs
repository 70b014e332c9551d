/*
 * Smart-panel page that edits the sort order of whichever group an owner page has selected. It
 * subscribes to the owner's SelectedBandedListGroupChanged event. On each change it swaps a fresh
 * SortingPropertyProvider into its SortingEditor, pointing at the group's Sorting collection or,
 * with no group, at an empty one, and then refreshes the component. Dispose detaches the handler
 * so the owner no longer calls into a disposed page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
    internal sealed class BandedListGroupsSortingPage : BandedListPageBase
    {
        #region Fields
        private ChildPanelHeadingLabel _headingLabel;
        private DesignBandedListGroup _activeGroup;
        private SortingEditor _sortingEditor;

        /// <summary>
        /// Page whose selection drives this editor, held for the page's lifetime.
        /// </summary>
        private readonly BandedListGroupsPageBase _owner;
        #endregion

        public BandedListGroupsSortingPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
            : base(bandedListDesigner, "GroupSorting_Panel")
        {
            _owner = owner;

            InitializeComponent();
        }

        #region Private Methods
        /// <summary>
        /// At construction _activeGroup is still null, so the editor starts on an empty
        /// SortByCollection until the first selection event.
        /// </summary>
        private void InitializeComponent()
        {
            _headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
            _sortingEditor = new SortingEditor(ServiceProvider, CreateSortingPropertyProvider());

            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                _headingLabel.Dock = DockStyle.Top;
                _headingLabel.TabIndex = 0;
                _headingLabel.Text = CommonSmartPanel.Sorting;

                Controls.Add(_headingLabel);
                Controls.Add(_sortingEditor);

                _owner.SelectedBandedListGroupChanged += OnSelectedGroupChanged;
                _sortingEditor.BringToFront();
            }
        }

        private void OnSelectedGroupChanged(object sender, EventArgs e)
        {
            _activeGroup = _owner.SelectedBandedListGroup;
            var groupIsValid = _activeGroup != null;

            // With no selected group the editor is disabled and shows an empty collection.
            _sortingEditor.Enabled = groupIsValid;

            var propertyProvider = CreateSortingPropertyProvider();
            _sortingEditor.SetSortingPropertyProvider(propertyProvider);
            
            BandedListComponent.UpdateCustomReportItemAndNotify();
        }

        private SortingPropertyProvider CreateSortingPropertyProvider()
        {
      
            // Edits are reported against the component's CustomData property and applied through
            // UpdateCustomReportItemAndNotify.
            var propertyProvider = new SortingPropertyProvider
                                       {
                                           Owner = BandedListDesigner.Component,
                                           Sorting = _activeGroup == null ? new SortByCollection() : _activeGroup.Sorting,
                                           PropertyDescriptor =
                                               TypeDescriptor.GetProperties(BandedListDesigner.Component.GetType()).
                                                   Find("CustomData", false),
                                           UpdateAction = () => BandedListDesigner.BandedListComponent.UpdateCustomReportItemAndNotify()
                                       };

            return propertyProvider;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _owner.SelectedBandedListGroupChanged -= OnSelectedGroupChanged;
            }
            base.Dispose(disposing);
        }

        #endregion

        public override Guid UserContext => SmartPanelHelpConstants.BandedListGroupsSPSortingContext;
    }
}
