/*
 * Wraps a LayerListBase grid and a four-button toolbar (new, remove, bring to front, send to back)
 * in an AssociatedControlGroup, for use as a layer editor in the report designer. The report
 * designer property, the selection event, test accessors and coloring members all forward to the
 * inner list. A toolbar click runs the matching designer action through the list's DesignerService
 * and then refreshes which buttons are enabled. The list calls back through UpdateUIAction, which
 * enables the toolbar only while a report is attached. InitializeComponent must create listBase
 * first, since nearly every member dereferences it.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CoreDesigners = GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
namespace GrapeCity.QuaveRen.Design
{
    [DescriptionRes("Desc_LayerList")]
    [ToolboxBitmap(typeof(CommonResources), "CommonResources.LayerList.bmp")]
    [ToolboxItem(true)]
    public sealed class LayerList : UserControl, IObservableColorableControl, IColorableControl
    {
        /// <summary>
        /// The inner grid that every public member delegates to; it is assigned in
        /// InitializeComponent, so it is set once construction finishes.
        /// </summary>
        private LayerListBase listBase;
        #region Associated Buttons

        private ToolbarEx _collectionToolbar;
        private ToolbarButton _btnNew;
        private ToolbarButton _btnRemove;
        private ToolbarButton _btnSendToBack;
        private ToolbarButton _btnBringToFront;
        private AssociatedControlGroup _controlGroup;

        #endregion

        /// <summary>
        /// Passes a null theme manager, which then reaches both the inner list and the toolbar
        /// unchanged.
        /// </summary>
        public LayerList() : this(null) { }
        public LayerList(IThemeManager themeManager)
        {
            InitializeComponent(themeManager);
        }

        #region Properties

        [Category("Designer"), DescriptionRes("Desc_ReportExplorer_ReportDesigner")]
        [System.Runtime.InteropServices.ComVisible(false)]
        public Designer ReportDesigner
        {
            get { return listBase.ReportDesigner; }
            set { listBase.ReportDesigner = value; }
        }
        #endregion


        #region Public Functions
        /// <summary>
        /// Handlers are stored on listBase's event, not on this control, so subscribers receive the
        /// inner list's selection notifications directly.
        /// </summary>
        public event Action<LayerSelectionChangedEventArgs> SelectionChanged
        {
            add { listBase.SelectionChanged += value; }
            remove { listBase.SelectionChanged -= value; }
        }
        #endregion

        #region Implementation

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateSizeOfDataGrid()
        {
            listBase.UpdateSizeOfDataGrid();
        }

        #endregion
        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent(IThemeManager themeManager = null)
        {
            var provider = new LayerListBase.DelegatingServiceProvider(t =>
            {
                if (listBase.Report == null) return null;
                return listBase.Report.Component.Site.GetService(t);
            });
            var customColumnDescriptors = new Dictionary<string, DdrDesigner.CustomGridViewColumnDescriptor>()
            {
                {
                    LayerListBase.LayerNameProperty, new DdrDesigner.CustomGridViewColumnDescriptor()
                    {
                        HeaderText = CommonResources.LayerNameColumnHeader ,
                        Alignment = DataGridViewContentAlignment.MiddleLeft
                    }
                },
                {
                    LayerListBase.LayerDesignerVisibleProperty, new DdrDesigner.CustomGridViewColumnDescriptor()
                    {
                        HeaderText = CommonResources.LayerVisibilityColumnHeader ,
                        Alignment = DataGridViewContentAlignment.MiddleCenter
                    }
                },
                {
                    LayerListBase.LayerDesignerLockProperty, new DdrDesigner.CustomGridViewColumnDescriptor()
                    {
                        HeaderText = CommonResources.LayerLockColumnHeader ,
                        Alignment = DataGridViewContentAlignment.MiddleCenter
                    }
                }
            };
            listBase = new LayerListBase(customColumnDescriptors, themeManager);
            listBase.UpdateUIAction = () =>
            {
                _collectionToolbar.Enabled = listBase.Report != null;
                UpdateButtonState();
            };
            listBase.Dock = DockStyle.Fill;
            listBase.Location = new Point(0, 0);
            listBase.Name = "listBase";
            listBase.TabIndex = 0;
            _collectionToolbar = new ToolbarEx(provider, themeManager);
            _collectionToolbar.AccessibleName = CommonSmartPanel.ToolbarName;
            _collectionToolbar.Enabled = false;
            _btnNew = new ToolbarButton(provider) { Image = CommonSmartPanel.Add, Text = CommonSmartPanel.NewButtonText, Alignment = LeftRightAlignment.Left };
            _btnNew.Control.AccessibleName = CommonSmartPanel.NewButtonName;
            _btnRemove = new ToolbarButton(provider) { Image = CommonSmartPanel.Remove, Text = CommonSmartPanel.RemoveButtonText, Alignment = LeftRightAlignment.Left };
            _btnRemove.Control.AccessibleName = CommonSmartPanel.RemoveButtonName;
            _btnBringToFront = new ToolbarButton(provider) { Image = Images.CmdBringToFront, Text = CommonResources.cbBringToFront, Alignment = LeftRightAlignment.Left };
            _btnBringToFront.Control.AccessibleName = CommonSmartPanel.BringToFrontButtonName;
            _btnSendToBack = new ToolbarButton(provider) { Image = Images.CmdSendToBack, Text = CommonResources.cbSendToBack, Alignment = LeftRightAlignment.Left };
            _btnSendToBack.Control.AccessibleName = CommonSmartPanel.SendToBackButtonName;
            _collectionToolbar.Items.Add(_btnNew);
            _collectionToolbar.Items.Add(_btnRemove);
            _collectionToolbar.Items.Add(_btnBringToFront);
            _collectionToolbar.Items.Add(_btnSendToBack);
            _collectionToolbar.ItemCommand += CollectionToolbarItemCommand;
            UpdateButtonState();
            _collectionToolbar.Dock = DockStyle.Top;

            _controlGroup = new AssociatedControlGroup(_collectionToolbar, listBase, provider);
            _controlGroup.Dock = DockStyle.Fill;
            Controls.Add(_controlGroup);

        }
        /// <summary>
        /// The toolbar handler is removed only on an explicit dispose, and base.Dispose runs from
        /// finally even if that removal throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                    _collectionToolbar.ItemCommand -= CollectionToolbarItemCommand;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }


        #endregion

        /// <summary>
        /// Each button's state comes from the designer service for its action. Before a service is
        /// available, all four buttons stay disabled, as in the first call from
        /// InitializeComponent.
        /// </summary>
        private void UpdateButtonState()
        {
            _btnNew.Enabled = QueryActionEnabled(DesignerAction.AddLayer);
            _btnRemove.Enabled = QueryActionEnabled(DesignerAction.DeleteLayer);
            _btnBringToFront.Enabled = QueryActionEnabled(DesignerAction.LayerBringToFront);
            _btnSendToBack.Enabled = QueryActionEnabled(DesignerAction.LayerSendToBack);
        }
        private bool QueryActionEnabled(DesignerAction action)
        {
            // A missing DesignerService makes the null-conditional yield null, which ?? turns into
            // false.
            return listBase.DesignerService?.QueryActionEnabled(action) ?? false;
        }
        
        /// <summary>
        /// The four buttons are distinct objects, so at most one branch runs. Button states are
        /// refreshed afterwards because the action just run can change what the service allows
        /// next.
        /// </summary>
        private void CollectionToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
        {
            if (e.Item == _btnNew)
                listBase.DesignerService?.ExecuteAction(DesignerAction.AddLayer);
            if (e.Item == _btnRemove)
                listBase.DesignerService?.ExecuteAction(DesignerAction.DeleteLayer);
            if (e.Item == _btnBringToFront)
                listBase.DesignerService?.ExecuteAction(DesignerAction.LayerBringToFront);
            if (e.Item == _btnSendToBack)
                listBase.DesignerService?.ExecuteAction(DesignerAction.LayerSendToBack);
            UpdateButtonState();
        }
        #region Test Helpers

        /// <summary>
        /// Test-only views onto the inner list's selection, grid and visibility state.
        /// </summary>
        internal CoreDesigners.ReportDesigner.LayerDesigner SelectedLayer => listBase.SelectedLayer;
        internal DdrDesigner.Services.Infrastructure.ICoreSelectionTrackService SelectionService => listBase.SelectionService;
        internal DdrDesigner.CustomGridView FOR_TESTS_ONLY_DataGrid => listBase.DataGridView;
        internal bool FOR_TESTS_ONLY_Visible => listBase._visible;
        #endregion

        #region IObservableColorableControl implementation

        /// <summary>
        /// The coloring members cast listBase to the interfaces, so theming reads and writes the
        /// inner list's callbacks and elements.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Action ColorsChanged
        { get => ((IObservableColorableControl)listBase).ColorsChanged; set => ((IObservableColorableControl)listBase).ColorsChanged = value; }
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public Action<IColorableControl> ReApplyColors
        { get => ((IColorableControl)listBase).ReApplyColors; set => ((IColorableControl)listBase).ReApplyColors = value; }

        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<IColorableControl> GetChildControls() => ((IColorableControl)listBase).GetChildControls();
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<ColorableElement> GetElements() => ((IColorableControl)listBase).GetElements();
        #endregion
    }
}
