/*
 * Lists a custom report item's mail-merge fields with an add/delete toolbar, a TypedValueEditor
 * for the item's EncodeMailMergeFields property, and a child smart panel that edits the selected
 * field. The fields come from the designer's "MailMergeFields" shadow property, wrapped in
 * DesignMailMergeFields and used as the list's data source. Selection changes, adds and deletes
 * all pass through OnItemChanged. OnItemChanged enables the child panel when fields exist and
 * raises ItemChanged, which the child's MailMergeFieldPropertiesPage listens to. SetInitialValues
 * runs before the list box exists, so the constructor calls BindListBox again after
 * InitializeComponents.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.CustomReportItems;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FormattedText
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    internal sealed class MailMergeFieldsListPage : ReportItemPageBase,
        INonSortableCollectionWithAddEditor, ILayoutElement
    {
        /// <summary>
        /// Enabled only while the collection holds at least one field.
        /// </summary>
        private SmartPanelControl _childPanel;
        /// <summary>
        /// Stays null when the shadow property is not a CustomPropertyDefinitionCollection. In that
        /// case OnLayout skips layout and SelectedProperty returns null.
        /// </summary>
        private DesignMailMergeFields _fieldsCollection;
        private ListBoxEx _listProperties;
        private CollectionToolbar _collectionToolbar;
        private bool _isInitialized;
        private AssociatedControlGroup _controlGroup;
        /// <summary>
        /// Size.Empty marks the layout as stale.
        /// </summary>
        private Size _cachedSize = Size.Empty;
        private readonly CustomReportItem _customReportItem;
        private readonly CustomReportItemDesigner _designer;


        public MailMergeFieldsListPage(CustomReportItemDesigner designer)
            : base(designer, true, "MailMerge_Panel")
        {
            _designer = designer;
            // The as-cast yields null if the designer's item is not a CustomReportItem; the value
            // is passed on to DesignMailMergeFields.
            _customReportItem = ReportItem as CustomReportItem;
            SetInitialValues();
            InitializeComponents();
            BindListBox();
        }

        private void InitializeComponents()
        {
            // Held false while controls are built, so any layout during construction skips
            // DoLayout.
            _isInitialized = false;

            _listProperties = new ListBoxEx(ServiceProvider, null);
            _collectionToolbar = new CollectionToolbar(this, ServiceProvider);
            _childPanel = new SmartPanelControl(ServiceProvider);

            Controls.Clear();
            _listProperties.BorderStyle = BorderStyle.None;
            _listProperties.IntegralHeight = false;
            _listProperties.TabIndex = 0;
            _listProperties.SelectedIndexChanged += OnSelectedIndexChanged;
            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listProperties, ServiceProvider);
            _controlGroup.BorderStyle = BorderStyle.FixedSingle;

            // Creating this group constructs a MailMergeFieldPropertiesPage that subscribes to
            // ItemChanged. It must therefore exist before BindListBox raises that event.
            _childPanel.WizardGroup = CreateCustomPropertyWizardGroup(ServiceProvider, this);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            // Starts disabled; SetChildEnableState sets the real state once the list is bound.
            _childPanel.Enabled = false;

            var embeddingEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
                FormattedTextSmartPanel.EncodeMailMergeFields, ReportItem, Constants.EncodeMailMergeFields);
            // Controls are added in this order: encode editor, list group, child panel. DoLayout
            // positions only the group and the panel.
            Controls.Add(embeddingEditor);
            Controls.Add(_controlGroup);
            Controls.Add(_childPanel);
            _isInitialized = true;
        }

        private static WizardGroup CreateCustomPropertyWizardGroup(IServiceProvider serviceProvider, MailMergeFieldsListPage owner)
        {
            var wizardGroup = new WizardGroup(null, null, serviceProvider);

            wizardGroup.Steps.Add(new WizardStep(wizardGroup, new MailMergeFieldPropertiesPage(serviceProvider, owner),
                FormattedTextSmartPanel.MailMergeFieldSmartPanelTitle,
                CommonResources.ReportSmartPanelParametersIconSmall));
            return wizardGroup;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            OnItemChanged();
        }

        private void SetInitialValues()
        {
            // A missing value or a value of another type leaves _fieldsCollection null.
            var fieldsCollection =
                _designer.ShadowProperties["MailMergeFields"].GetValue(_designer) as CustomPropertyDefinitionCollection;
            if (fieldsCollection != null)
            {
                _fieldsCollection = new DesignMailMergeFields(fieldsCollection, _customReportItem);
            }
            // At this point _listProperties is still null, so this call returns at once; the
            // constructor's later call does the actual binding.
            BindListBox();
        }

        private void BindListBox()
        {
            if (_listProperties == null)
                return;

            _listProperties.DataSource = _fieldsCollection;
            _listProperties.DisplayMember = "Name";
            SetChildEnableState();
            OnItemChanged();
        }

        /// <summary>
        /// Returns null when the collection is missing or empty. With no selection (index -1), it
        /// falls back to the first field; for example, three fields and no selection yield field 0.
        /// Otherwise it returns the field at the selected index.
        /// </summary>
        public DesignMailMergeField SelectedProperty
        {
            get
            {
                int i = _listProperties.SelectedIndex;
                if (_fieldsCollection == null || _fieldsCollection.Count==0 || i > _fieldsCollection.Count)
                    return null;
                if (i == -1 && _fieldsCollection.Count > 0)
                {
                    return _fieldsCollection[0];
                }
                else
                {
                    return _fieldsCollection[i];
                }
            }
        }

        private void OnItemChanged()
        {
            // The child panel's enabled state is updated before listeners are notified, so
            // handlers see the current state.
            SetChildEnableState();
            if (ItemChanged != null)
                ItemChanged(this, new EventArgs());
        }

        private void SetChildEnableState()
        {
            _childPanel.Enabled = _fieldsCollection != null && _fieldsCollection.Count > 0;
        }

        /// <summary>
        /// Removes the selected field and keeps a nearby row selected. Removing index 2 of three
        /// leaves two rows; since 2 &gt;= 2, selection moves to 1. Removing index 0 of three keeps
        /// index 0, which is now the old second field. Removing the only field sets -1.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
                return;

            int selectedIndex = _listProperties.SelectedIndex;

            try
            {
                // EndUpdate sits in the finally block, so list drawing resumes even if RemoveAt
                // throws.
                this._listProperties.BeginUpdate();

                //Lets data source take care of syncing list with data-bound object.
                this._fieldsCollection.RemoveAt(selectedIndex);

                //Correct index
                if (_listProperties.Items.Count > 0 && selectedIndex >= _listProperties.Items.Count)
                {
                    _listProperties.SelectedIndex = _listProperties.Items.Count - 1;
                }
                else
                {
                    _listProperties.SelectedIndex = _listProperties.Items.Count == 0 ? -1 : selectedIndex;
                }
                OnSelectedReportParameterChanged();
            }
            finally
            {
                this._listProperties.EndUpdate();
            }
        }

        private void OnSelectedReportParameterChanged()
        {
            OnItemChanged();
        }

        public bool CanDelete
        {
            get { return _listProperties.SelectedItem != null; }
        }
       

        /// <summary>
        /// Returns the DesignMailMergeFields instance, which MailMergeFieldPropertiesPage casts
        /// back to check for duplicate names. Returns null if no collection was loaded.
        /// </summary>
        public ICollection GetEntries()
        {
            return _fieldsCollection;
        }

        public event EventHandler ItemChanged;

        /// <summary>
        /// Selects the last row, where the new field appears, then raises ItemChanged so the
        /// properties page binds to it.
        /// </summary>
        public void AddItem()
        {
            _listProperties.BeginUpdate();
            try
            {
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
            // With no collection, the cached size is left as it is and no layout is done.
            if (_fieldsCollection == null)
                return;
            _cachedSize = Size.Empty;
            DoLayout();
        }

        private void DoLayout()
        {
            if (!_isInitialized || _cachedSize != Size.Empty)
                return;

            using (new SuspendLayoutTransaction(this, true))
            {
                //CollectionsGroup
                var indention = LayoutUtils.GetIndention(ControlRendering, _controlGroup);
                // Only the width is set for the group; its position and height stay unchanged.
                _controlGroup.SetBounds(0, 0, ClientSize.Width - indention, 0, BoundsSpecified.Width);

                //Child panel
                var gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
                // The 6 adds fixed extra space on top of the rendering gap. The panel fills the
                // remaining client height: with a group Bottom of 100, a gap of 4 and a client
                // height of 400, y is 110 and the height is 290.
                var y = _controlGroup.Bottom + gap + 6;
                indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
                _childPanel.SetBounds(indention, y, ClientSize.Width - indention, ClientSize.Height - y);

                y = _childPanel.Bottom;

                // The cached size is used only to skip recomputation until the next OnLayout.
                _cachedSize = new Size(ClientSize.Width, y);
            }

        }


        /// <summary>
        /// Reports the given width and the child panel's current Bottom as the height, without
        /// consulting the cache.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, _childPanel.Bottom);
        }
    }
}
