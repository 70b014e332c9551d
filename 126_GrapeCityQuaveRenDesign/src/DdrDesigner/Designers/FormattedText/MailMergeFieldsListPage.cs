/*
 * Shows a custom report item's mail-merge fields as a list, with a toolbar to add and delete
 * entries and a properties panel for the selected entry. The constructor reads the
 * "MailMergeFields" shadow property into a DesignMailMergeFields wrapper, builds the controls,
 * then binds the list to that wrapper. Selection changes, additions and successful deletions all
 * go through OnItemChanged. OnItemChanged enables the child panel only when the collection has
 * entries, then raises ItemChanged. Layout is computed once and kept in _cachedSize until OnLayout
 * clears it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Localization;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    internal sealed class MailMergeFieldsListPage : ReportItemPageBase, INonSortableCollectionWithAddEditor, ILayoutElement
    {
        private SmartPanelControl _childPanel;
        private DesignMailMergeFields _fieldsCollection;
        private ListBoxEx _listProperties;
        private CollectionToolbar _collectionToolbar;

        private bool _isInitialized;
        private AssociatedControlGroup _controlGroup;
        /// <summary>
        /// Size.Empty means the layout must be recomputed; DoLayout does nothing while this holds
        /// any other value.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        private readonly CustomReportItem _customReportItem;
        private readonly CustomReportItemDesigner _designer;

        public MailMergeFieldsListPage(CustomReportItemDesigner designer)
            : base(designer, true, "MailMerge_Panel")
        {
            _designer = designer;
            _customReportItem = ReportItem as CustomReportItem;
            // Order matters: _customReportItem must be set before the wrapper is built. The
            // BindListBox call inside SetInitialValues returns early because the list does not
            // exist yet, so the second BindListBox call after InitializeComponents does the real
            // binding.
            SetInitialValues();
            InitializeComponents();
            BindListBox();
        }

        private void InitializeComponents()
        {
            // Keeps DoLayout from running while controls are created and added, since Controls.Add
            // can raise layout before every control is ready.
            _isInitialized = false;
            _listProperties = new ListBoxEx(ServiceProvider);
            _collectionToolbar = new CollectionToolbar(this, ServiceProvider);

            _childPanel = new SmartPanelControl(ServiceProvider);

            Controls.Clear();
            _listProperties.BorderStyle = BorderStyle.None;
            _listProperties.IntegralHeight = false;
            _listProperties.TabIndex = 0;
            _listProperties.SelectedIndexChanged += OnSelectedIndexChanged;
            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listProperties, ServiceProvider);
            _controlGroup.BorderStyle = BorderStyle.FixedSingle;
    
            // The panel starts disabled; SetChildEnableState enables it once the bound collection
            // has at least one entry.
            _childPanel.WizardGroup = CreateCustomPropertyWizardGroup(ServiceProvider, this);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;

            TypedValueEditor encodeMailMergeFieldsEditor = new TypedValueEditor(
                ServiceProvider, LayoutStyle.NoLabel,
                FormattedTextSmartPanel.EncodeMailMergeFields,ReportItem, "EncodeMailMergeFields");
            Controls.Add(encodeMailMergeFieldsEditor);

            Controls.Add(_controlGroup);
            Controls.Add(_childPanel);

            _isInitialized = true;
        }

        private static WizardGroup CreateCustomPropertyWizardGroup(IServiceProvider serviceProvider, MailMergeFieldsListPage owner)
        {
            // One-step wizard group hosting MailMergeFieldPropertiesPage, which receives this page
            // as its owner.
            WizardGroup customPropertiesGroup = new WizardGroup(null, null, serviceProvider);
            customPropertiesGroup.Steps.Add(new WizardStep(customPropertiesGroup,
                new MailMergeFieldPropertiesPage(serviceProvider, owner),
                FormattedTextSmartPanel.MailMergeFieldSmartPanelTitle,
                CommonResources.ReportSmartPanelParametersIconSmall));

            return customPropertiesGroup;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnItemChanged();
        }

        private void SetInitialValues()
        {
            // When the shadow property is not a CustomPropertyDefinitionCollection,
            // _fieldsCollection stays null and the list stays empty.
            var val = _designer.ShadowProperties["MailMergeFields"].GetValue(_designer) as CustomPropertyDefinitionCollection;
            if (val != null)
                _fieldsCollection = new DesignMailMergeFields(val, _customReportItem);
            BindListBox();
        }

        private void BindListBox()
        {
            // Guards the call made from SetInitialValues, which runs before InitializeComponents
            // has created the list.
            if (_listProperties == null) return;
            _listProperties.DataSource = _fieldsCollection;
            if (_listProperties != null)
            {
                _listProperties.DisplayMember = "Name";
                SetChildEnableState();
            }
            OnItemChanged();
        }

        public DesignMailMergeField SelectedProperty
        {
            get
            {
                var index = _listProperties.SelectedIndex;

                // Returns null when there is no collection or it is empty.
                if (_fieldsCollection == null || index > _fieldsCollection.Count || _fieldsCollection.Count == 0)
                    return null;

                // With no selection (-1) it falls back to the first entry. For example, with 3
                // entries, index -1 gives entry 0 and index 2 gives entry 2.
                return index == -1
                    ? _fieldsCollection.Count > 0 ? _fieldsCollection[0] : null
                    : _fieldsCollection[index];
            }
        }

        private void OnItemChanged()
        {
            SetChildEnableState();
            if (ItemChanged != null)
            {
                ItemChanged(this, new EventArgs());
            }
        }

        private void SetChildEnableState()
        {
            _childPanel.Enabled = _fieldsCollection != null && _fieldsCollection.Count > 0;
        }

        public void Delete()
        {
            if (!CanDelete)
                return;

            // The index is captured before removal so a neighbouring entry can be reselected
            // afterwards.
            var selectedIndex = _listProperties.SelectedIndex;

            try
            {
                // BeginUpdate suspends list redraw during removal and reselection; EndUpdate sits
                // in finally so redraw resumes even if the removal throws.
                _listProperties.BeginUpdate();

                _fieldsCollection.RemoveAt(_listProperties.SelectedIndex);

                // Keeps the selection in range. For example, with 3 entries, deleting index 2
                // leaves 2 items, so 2 >= 2 and index 1 is selected. Deleting index 0 keeps index
                // 0, which is now the former second entry. Deleting the only entry sets -1.
                if (_listProperties.Items.Count > 0 && selectedIndex >= _listProperties.Items.Count)
                    _listProperties.SelectedIndex = _listProperties.Items.Count - 1;
                else
                    _listProperties.SelectedIndex = _listProperties.Items.Count == 0 ? -1 : selectedIndex;

                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listProperties.EndUpdate();
            }
        }

        private void OnSelectedReportParameterChanged()
        {
            OnItemChanged();
        }

        /// <summary>
        /// Delete is allowed only while the list has a selected item.
        /// </summary>
        public bool CanDelete => _listProperties.SelectedItem != null;

        /// <summary>
        /// Returns the bound wrapper, which is null when the shadow property was not a
        /// CustomPropertyDefinitionCollection.
        /// </summary>
        public System.Collections.ICollection GetEntries()
        {
            return _fieldsCollection;
        }

        public event EventHandler ItemChanged;

        public void AddItem()
        {
            _listProperties.BeginUpdate();
            try
            {
                // The new entry is appended to the end, so selecting the last list item selects
                // it.
                _fieldsCollection.AddNew();
                _listProperties.SelectedIndex = _listProperties.Items.Count - 1;
                OnSelectedReportParameterChanged();
            }
            finally
            {
                _listProperties.EndUpdate();
            }
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // The cache is cleared only when a collection exists; without one, a previously cached
            // size stops DoLayout from running again.
            if (_fieldsCollection != null)
                _cachedSize = Size.Empty;
            DoLayout();
        }

        private void DoLayout()
        {
            if (!_isInitialized || _cachedSize != Size.Empty)
                return;
            using (new SuspendLayoutTransaction(this, true))
            {
                int indent = LayoutUtils.GetIndention(ControlRendering, _controlGroup);
                // Only the width is set (BoundsSpecified.Width), so the group keeps its own
                // height.
                _controlGroup.SetBounds(0, 0, ClientSize.Width - indent, 0, BoundsSpecified.Width);
                int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
                // The child panel goes below the group with the rendering gap plus 6 extra pixels.
                // For example, a group bottom of 80 and a gap of 4 give y = 90.
                int y = _controlGroup.Bottom + gap + 6;

                indent = LayoutUtils.GetIndention(ControlRendering, _childPanel);
                // The panel takes the remaining client height below y.
                _childPanel.SetBounds(indent, y, ClientSize.Width - indent, ClientSize.Height - y);
                y = _childPanel.Bottom;
                _cachedSize = new Size(ClientSize.Width, y);
            }
        }

        public Size GetDesiredSize(Size availableSize)
        {
            // Height is the child panel's bottom from the last layout, whatever height is
            // available; the width passes through unchanged.
            return new Size(availableSize.Width, _childPanel.Bottom);
        }
    }
}
