/*
 * Hosts a chart designer dialog made of a preview FpChart, a tree of chart elements, a property
 * grid and a toolbar, and hands tree, context-menu and toolbar work to three builder objects
 * created in the constructor. The Load handler creates the preview chart, hooks its selection,
 * undo/redo, grip, key and mouse events, builds the tree from the model and selects its root.
 * After that, the model's Changed event rebuilds the whole tree unless an undo, redo or grip
 * action is running, and in that case the undo handlers patch the tree one node at a time. Boolean
 * flags shared by the handlers block reentrant selection updates and block the context menu after
 * the Apps key. A model change enables Apply, and Apply and Load disable it again.
 */
using FarPoint.Win.Chart.Design.ChartDesignerDialog;
using static FarPoint.Win.Chart.Design.Source.Resources;
using FarPoint.Win.Chart.Design.Utility;
using FarPoint.Win.DPISupporting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    [System.CLSCompliant(true)]
    public partial class Designer : Form
    {
        /// <summary>
        /// The preview chart stays null until Designer_Load calls InitChartControl. Members that
        /// test for null, such as the Model setter and Model_Changed, depend on this to skip tree
        /// work before the form loads.
        /// </summary>
        private FpChart chartControl;
        #region Toolbar User Commands
        private FpToolStripButton frontElevationToolStrip;
        private FpToolStripButton backElevationToolStrip;
        private FpToolStripButton leftRotationToolStrip;
        private FpToolStripButton rightRotationToolStrip;
        private ToolStripSeparator editPointDataSeparatorToolStrip;
        private ToolStripButton editPointDataToolStrip;
        #endregion

        /// <summary>
        /// The three builders receive this form in the constructor. They build the element tree,
        /// the per-object context menu and the toolbar state.
        /// </summary>
        private Design.Designer.TreeBuilder treeBuilder;
        private Design.Designer.ContextMenuBuilder contextMenuBuilder;
        private Design.Designer.ToolBarBuilder toolBarBuilder;
        private FarPoint.Win.Chart.ChartModel chartModel;
        private FarPoint.Win.Chart.ChartViewType chartViewType;
        /// <summary>
        /// Model_Changed reads this flag and skips the tree rebuild while it is true.
        /// </summary>
        private bool suppressChanged = false;
        /// <summary>
        /// Set to true while an undo, redo or grip action runs. Model_Changed then leaves the tree
        /// alone, and the matching complete handler updates only the affected node.
        /// </summary>
        private bool itemChanged = false;
        /// <summary>
        /// Set to true only while the tree is rebuilt by UpdateTree, so that node selection changes
        /// caused by the rebuild can be told apart from user selection.
        /// </summary>
        private bool suppressSelectedNodeChange = false;
        /// <summary>
        /// Backing field for ChartChanged. It mirrors the Enabled state of the Apply button.
        /// </summary>
        private bool chartChanged = false;
        private bool allowEditDataPoint = true;
        private bool allowSaveAndLoad = true;
        /// <summary>
        /// Set by the Cancel button before it closes the form, so close handling can tell a Cancel
        /// click from other ways of closing.
        /// </summary>
        private bool closeClick = false;
        private bool disabledUnsupportProperties = false;

        private Control focused;
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        private Panel panel1;
        private Button btnApply;
        private Button btnOK;
        private Button btnCancel;
        private SplitContainer splitContainer1;
        private FpTreeView treeView;
        private SplitContainer splitContainer2;
        private PropertyGrid propertyGrid;
        private ToolStripSplitButton toolStripSplitButtonChartView;
        private ToolStripMenuItem viewToolStripMenuItem2D;
        private ToolStripMenuItem viewToolStripMenuItem3D;
        private ToolStripSplitButton toolStripSplitButtonAdd;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolStripButtonDelete;
        private ToolStripButton toolStripButtonMoveDown;
        private ToolStripButton toolStripButtonMoveUp;
        private ToolStripSeparator toolStripSeparator3D;
        private ToolStripButton toolStripButtonSave;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonOpen;
        private ImageList toolBarImagesList;
        private ImageList imageList1;
        private ImageList designerImageList;

        internal float ScaleFactor
        {
            get
            {
                return scaleFactor;
            }
        }
        /// <summary>
        /// Holds the designer's 16x16, 32-bit tree icons. InitializeIcons later takes an ImageList
        /// from it at the current scaleFactor.
        /// </summary>
        DPISupporting.MultiScalingImageListResourcesManager designerImageListManager = new DPISupporting.MultiScalingImageListResourcesManager(new Size(16, 16), ColorDepth.Depth32Bit, false);
        float scaleFactor = 1.0F;

        /// <summary>
        /// 48 names: 41 numbered images followed by 7 named ones. InitializeIcons assigns key names
        /// to indexes 0 through 47, one for each entry here.
        /// </summary>
        string[] designerImages = new string[] { "Image_00000.bmp", "Image_00001.bmp", "Image_00002.bmp", "Image_00003.bmp", "Image_00004.bmp", 
                                                  "Image_00005.bmp", "Image_00006.bmp", "Image_00007.bmp", "Image_00008.bmp", "Image_00009.bmp", 
                                                  "Image_00010.bmp", "Image_00011.bmp", "Image_00012.bmp", "Image_00013.bmp", "Image_00014.bmp",
                                                  "Image_00015.bmp", "Image_00016.bmp", "Image_00017.bmp", "Image_00018.bmp", "Image_00019.bmp",
                                                  "Image_00020.bmp", "Image_00021.bmp", "Image_00022.bmp", "Image_00023.bmp", "Image_00024.bmp",
                                                  "Image_00025.bmp", "Image_00026.bmp", "Image_00027.bmp", "Image_00028.bmp", "Image_00029.bmp",
                                                  "Image_00030.bmp", "Image_00031.bmp", "Image_00032.bmp", "Image_00033.bmp", "Image_00034.bmp",
                                                  "Image_00035.bmp", "Image_00036.bmp", "Image_00037.bmp", "Image_00038.bmp", "Image_00039.bmp",
                                                  "Image_00040.bmp", "Treemap.bmp", "BoxWhisker.bmp", "Funnel.bmp", "Pareto.bmp", "Histogram.bmp", "Waterfall.bmp", "Sunburst.bmp",};

        /// <summary>
        /// Axes whose Changed event is hooked to axis_Changed. UnInstallListenersForChart walks
        /// this list to detach those handlers.
        /// </summary>
        private List<Axis> listAxis = new List<Axis>();

        #region const
        private const string Prop_AxisId = "AxisId";
        private const string Prop_Stripes = "Stripes";
        private const string Prop_Count = "Count";
        private const string Prop_Series_Name = "Series";
        /// <summary>
        /// Holds the same text as Prop_Series_Name.
        /// </summary>
        private const string Prop_Series = "Series";
        private const string Prop_Text = "Text";
        private const string Prop_LegendId = "LegendAreaId";
        private const string Method_RemoveAt = "RemoveAt";
        private const string Method_Insert = "Insert";
        private const string Xml_Root_ChartModel = "ChartModel";
        private const string Xml_Attribute_ChartViewType = "ChartViewType";
        /// <summary>
        /// Resource name prefixes. The dialog prefix is combined with icon file names and read from
        /// the FpChart assembly in InitializeIcons.
        /// </summary>
        private const string RESOURCE = "FarPoint.Win.Chart.Design.Source.Resources.";

        private const string CHART_DESIGNER_DIALOG_RESOURCE = "FarPoint.Win.Chart.Source.Dialogs.Resources.";
        #endregion

        /// <summary>
        /// The order matters here. The image manager is cleared and filled before InitializeIcons
        /// reads an ImageList from it, and the builders must exist before InitToolBar runs.
        /// </summary>
        public Designer()
        {
            InitializeComponent();
            designerImageListManager.Clear();
            LoadImage(designerImageListManager);
            InitializeIcons();
            // The tree icons come from the DPI-scaled list built above rather than from any list
            // set in InitializeComponent.
            this.treeView.ImageList = this.designerImageList;

            this.toolBarBuilder = new Designer.ToolBarBuilder(this);
            this.treeBuilder = new Designer.TreeBuilder(this);
            this.contextMenuBuilder = new Designer.ContextMenuBuilder(this);

            this.toolBarBuilder.InitToolBar();

            this.Text = DesignerFormText;
            this.btnApply.Text = btnApplyText;
            this.btnOK.Text = btnOKText;
            this.btnCancel.Text = btnCancelText;

            // Both split containers share the same mouse down and up handlers.
            this.splitContainer2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitContainer_MouseDown);
            this.splitContainer1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.splitContainer_MouseDown);
            this.splitContainer2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.splitContainer_MouseUp);
            this.splitContainer1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.splitContainer_MouseUp);

        }
        /// <summary>
        /// Called only from Designer_Load. It replaces anything in the preview panel with a new
        /// FpChart, so the panel holds at most one chart.
        /// </summary>
        private void InitChartControl()
        {

            this.chartControl = new FarPoint.Win.Chart.FpChart();
            // A fresh ContextMenuStrip is attached before InstallListenersForChart runs, because
            // that method subscribes to this strip's Opening and PreviewKeyDown events.
            chartControl.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this.chartControl.Interactive = true;
            this.splitContainer2.Panel1.Controls.Clear();
            this.splitContainer2.Panel1.Controls.Add(this.chartControl);



            chartControl.m_d();


        }

        /// <summary>
        /// Builds the tree image list at the current scaleFactor and loads the toolbar and menu
        /// icons from the FpChart assembly's embedded resources at the same scale.
        /// </summary>
        private void InitializeIcons()
        {
            this.designerImageList = designerImageListManager.GetImageList(scaleFactor);
            this.designerImageList.TransparentColor = System.Drawing.Color.Magenta;
            // Indexes 0 to 31 and 41 to 47 get empty key names, and indexes 32 to 40 get file-name
            // keys.
            this.designerImageList.Images.SetKeyName(0, "");
            this.designerImageList.Images.SetKeyName(1, "");
            this.designerImageList.Images.SetKeyName(2, "");
            this.designerImageList.Images.SetKeyName(3, "");
            this.designerImageList.Images.SetKeyName(4, "");
            this.designerImageList.Images.SetKeyName(5, "");
            this.designerImageList.Images.SetKeyName(6, "");
            this.designerImageList.Images.SetKeyName(7, "");
            this.designerImageList.Images.SetKeyName(8, "");
            this.designerImageList.Images.SetKeyName(9, "");
            this.designerImageList.Images.SetKeyName(10, "");
            this.designerImageList.Images.SetKeyName(11, "");
            this.designerImageList.Images.SetKeyName(12, "");
            this.designerImageList.Images.SetKeyName(13, "");
            this.designerImageList.Images.SetKeyName(14, "");
            this.designerImageList.Images.SetKeyName(15, "");
            this.designerImageList.Images.SetKeyName(16, "");
            this.designerImageList.Images.SetKeyName(17, "");
            this.designerImageList.Images.SetKeyName(18, "");
            this.designerImageList.Images.SetKeyName(19, "");
            this.designerImageList.Images.SetKeyName(20, "");
            this.designerImageList.Images.SetKeyName(21, "");
            this.designerImageList.Images.SetKeyName(22, "");
            this.designerImageList.Images.SetKeyName(23, "");
            this.designerImageList.Images.SetKeyName(24, "");
            this.designerImageList.Images.SetKeyName(25, "");
            this.designerImageList.Images.SetKeyName(26, "");
            this.designerImageList.Images.SetKeyName(27, "");
            this.designerImageList.Images.SetKeyName(28, "");
            this.designerImageList.Images.SetKeyName(29, "");
            this.designerImageList.Images.SetKeyName(30, "");
            this.designerImageList.Images.SetKeyName(31, "");
            this.designerImageList.Images.SetKeyName(32, "Pie.bmp");
            this.designerImageList.Images.SetKeyName(33, "Blank.bmp");
            this.designerImageList.Images.SetKeyName(34, "Blank.bmp");
            this.designerImageList.Images.SetKeyName(35, "EditStyles.bmp");
            this.designerImageList.Images.SetKeyName(36, "EditDataLabels.bmp");
            this.designerImageList.Images.SetKeyName(37, "Lights.bmp");
            this.designerImageList.Images.SetKeyName(38, "DirectionalLight.bmp");
            this.designerImageList.Images.SetKeyName(39, "PositionalLight.bmp");
            this.designerImageList.Images.SetKeyName(40, "Surface.bmp");
            this.designerImageList.Images.SetKeyName(41, "");
            this.designerImageList.Images.SetKeyName(42, "");
            this.designerImageList.Images.SetKeyName(43, "");
            this.designerImageList.Images.SetKeyName(44, "");
            this.designerImageList.Images.SetKeyName(45, "");
            this.designerImageList.Images.SetKeyName(46, "");
            this.designerImageList.Images.SetKeyName(47, "");

            // The toolbar icons are stored in the assembly that defines FpChart, not in the
            // assembly of this form, so that assembly is located through typeof(FpChart).
            Assembly currentAssembly = Assembly.GetAssembly(typeof(FpChart));
            this.toolStripButtonOpen.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconOpen.png", scaleFactor);
            this.toolStripButtonSave.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconSave.png", scaleFactor);
            this.toolStripSplitButtonChartView.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconChartView.png", scaleFactor);
            this.viewToolStripMenuItem2D.Image = FarPoint.Win.DPISupporting.DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIcon2D.bmp", scaleFactor);
            this.viewToolStripMenuItem3D.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIcon3D.png", scaleFactor);
            this.toolStripSplitButtonAdd.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconAdd.png", scaleFactor);
            this.toolStripButtonDelete.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconDelete.png", scaleFactor);
            this.toolStripButtonMoveDown.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconMoveDown.png", scaleFactor);
            this.toolStripButtonMoveUp.Image = DPIUtils.GetBitmap(currentAssembly, CHART_DESIGNER_DIALOG_RESOURCE + "DesignerIconMoveUp.png", scaleFactor);

            this.Icon = FarPoint.Win.Chart.Design.Source.Resources.DesignerFormIcon;
        }

        /// <summary>
        /// The getter creates an empty ChartModel on first read. A model created this way is not
        /// hooked to Model_Changed, because only the setter attaches that handler.
        /// </summary>
        public FarPoint.Win.Chart.ChartModel Model
        {
            get
            {
                if (this.chartModel == null)
                {
                    this.chartModel = new ChartModel();
                }
                return this.chartModel;
            }
            set
            {
                // The handler is detached before the comparison and reattached afterwards, so
                // assigning the same model again leaves exactly one Model_Changed subscription
                // rather than two.
                if (this.chartModel != null)
                {
                    this.chartModel.Changed -= new EventHandler(Model_Changed);
                }
                if (this.chartModel != value)
                {
                    this.chartModel = value;
                    // Before Load there is no chart, and Designer_Load builds the tree itself.
                    // Only a model swapped in after loading rebuilds the tree here and reselects
                    // the root.
                    if (this.chartControl != null)
                    {
                        treeBuilder.BuildTreeFromChartModel(this.treeView);
                        this.treeView.SelectedNode = this.treeView.Nodes[0];
                    }
                    // Any real model swap counts as a pending change and enables Apply.
                    this.ChartChanged = true;
                }
                if (this.chartModel != null)
                {
                    this.chartModel.Changed += new EventHandler(Model_Changed);
                }
            }
        }

        public FarPoint.Win.Chart.ChartViewType ViewType
        {
            get { return this.chartViewType; }
            // The toolbar is refreshed only when the value actually differs.
            set
            {
                if (value != this.chartViewType)
                {
                    this.chartViewType = value;
                    UpdateToolBar();
                }
            }
        }

        public bool AllowViewType
        {
            get { return this.toolStripSplitButtonChartView.Enabled; }
            // Only false has an effect: it removes the view-type split button and its separator
            // from the strip. Setting true does not add them back.
            set
            {
                if (!value)
                {
                    this.toolStrip.Items.Remove(this.toolStripSplitButtonChartView);
                    this.toolStrip.Items.Remove(this.toolStripSeparator3);
                }
            }
        }

        public event System.EventHandler ApplyButtonClicked;
        public event ChartModelLoadedEventHandler ChartModelLoaded;
        public override System.ComponentModel.ISite Site
        {
            get
            {
                return base.Site;
            }
            // At design time the site goes to the form itself. Otherwise it is forwarded to the
            // preview chart, which is created in Designer_Load.
            set
            {
                if (this.DesignMode)
                {
                    base.Site = value;
                }
                else
                {
                    ((System.ComponentModel.IComponent)chartControl).Site = value;
                }
            }
        }

        public bool AllowEditDataPoint
        {
            get { return this.allowEditDataPoint; }
            // Changing this flag refreshes the toolbar so the edit-data-point command follows it.
            set
            {
                if (this.allowEditDataPoint != value)
                {
                    this.allowEditDataPoint = value;
                    UpdateToolBar();
                }
            }
        }

        public bool AllowSaveAndLoad
        {
            get { return this.allowSaveAndLoad; }
            set
            {
                if (this.allowSaveAndLoad != value)
                {
                    this.allowSaveAndLoad = value;
                    UpdateToolBar();
                }
            }
        }
        /// <summary>
        /// Every real change writes btnApply.Enabled as well. Setting true enables Apply, and
        /// setting false, done by Load and by Apply, disables it.
        /// </summary>
        private bool ChartChanged
        {
            get
            {
                return this.chartChanged;
            }
            set
            {
                if (this.chartChanged != value)
                {
                    this.chartChanged = value;
                    this.btnApply.Enabled = value;
                }
            }
        }
        public event DataSourceEditingEventHandler DataSourceEditing;
        /// <summary>
        /// Wires the preview chart to the designer. SelectionChanged syncs the tree, the undo
        /// manager and grip events keep itemChanged and the tree consistent, and the key, mouse and
        /// menu events drive the context menu. UnInstallListenersForChart removes the same set.
        /// </summary>
        private void InstallListenersForChart()
        {
            this.chartControl.SelectionChanged += new System.EventHandler(chart2DControl_SelectionChanged);
            this.chartControl.UndoManager.UndoComplete += new UndoRedoEventHandler(UndoManager_UndoComplete);
            this.chartControl.UndoManager.RedoComplete += new UndoRedoEventHandler(UndoManager_RedoComplete);
            this.chartControl.UndoManager.UndoPerforming += new UndoRedoCancelEventHandler(UndoManager_UndoPerforming);
            this.chartControl.UndoManager.RedoPerforming += new UndoRedoCancelEventHandler(UndoManager_RedoPerforming);
            this.chartControl.UndoManager.ActionComplete += new UndoRedoEventHandler(UndoManager_ActionComplete);
            this.chartControl.ActionDoing += new CancelEventHandler(chartControl_PerformingGripAction);
            this.chartControl.ActionDone += new EventHandler(chartControl_GripActionDone);
            this.chartControl.KeyDown += new KeyEventHandler(chartControl_KeyDown);
            this.chartControl.MouseClick += new MouseEventHandler(chartControl_MouseClick);
            this.chartControl.MouseDown += chartControl_MouseDown;
            this.chartControl.ContextMenuStrip.Opening += ContextMenuStrip_Opening;
            this.chartControl.ContextMenuStrip.PreviewKeyDown += ContextMenuStrip_PreviewKeyDown;
        }

        /// <summary>
        /// Clicking empty chart space, where HitTest returns null, selects the tree root.
        /// suppressChartSelectionChanged is held for the duration so that UpdateSelectedTreeNode,
        /// if reached through the resulting selection change, returns early instead of pushing the
        /// chart's selection back into the tree.
        /// </summary>
        private void chartControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Object o = chartControl.HitTest(e.X, e.Y);
            if (o == null)
            {
                suppressChartSelectionChanged = true;
                this.treeView.SelectedNode = this.treeView.Nodes[0];
                suppressChartSelectionChanged = false;
            }
        }

        /// <summary>
        /// Handlers are removed with newly created delegates. This works because delegate equality
        /// compares target and method, not instance identity. Beyond the chart's own events, it
        /// also detaches axis handlers listed in listAxis, the model's Changed handler and each
        /// legend area's handler.
        /// </summary>
        private void UnInstallListenersForChart()
        {
            this.chartControl.SelectionChanged -= new System.EventHandler(chart2DControl_SelectionChanged);
            this.chartControl.UndoManager.UndoComplete -= new UndoRedoEventHandler(UndoManager_UndoComplete);
            this.chartControl.UndoManager.RedoComplete -= new UndoRedoEventHandler(UndoManager_RedoComplete);
            this.chartControl.UndoManager.UndoPerforming -= new UndoRedoCancelEventHandler(UndoManager_UndoPerforming);
            this.chartControl.UndoManager.RedoPerforming -= new UndoRedoCancelEventHandler(UndoManager_RedoPerforming);
            this.chartControl.UndoManager.ActionComplete -= new UndoRedoEventHandler(UndoManager_ActionComplete);
            this.chartControl.ActionDoing -= new CancelEventHandler(chartControl_PerformingGripAction);
            this.chartControl.ActionDone -= new EventHandler(chartControl_GripActionDone);
            this.chartControl.KeyDown -= new KeyEventHandler(chartControl_KeyDown);
            this.chartControl.MouseClick -= new MouseEventHandler(chartControl_MouseClick);
            this.chartControl.MouseDown -= chartControl_MouseDown;
            this.chartControl.ContextMenuStrip.Opening -= ContextMenuStrip_Opening;
            this.chartControl.ContextMenuStrip.PreviewKeyDown -= ContextMenuStrip_PreviewKeyDown;

            for (int i = 0; i < listAxis.Count; i++)
            {
                this.listAxis[i].Changed -= new EventHandler(axis_Changed);
            }
            this.Model.Changed -= new EventHandler(Model_Changed);
            // The legend areas are read from the chart's model, and both the model and its
            // collection are checked for null before the loop.
            if (this.chartControl.Model != null && this.chartControl.Model.LegendAreas != null)
            {
                foreach (LegendArea legendArea in this.chartControl.Model.LegendAreas)
                {
                    legendArea.Changed -= new EventHandler(this.legendArea_Changed);
                }
            }
        }

        /// <summary>
        /// A right click clears suppressContextKey, so the menu that opens for the mouse is not
        /// cancelled by an earlier Apps key press.
        /// </summary>
        private void chartControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                suppressContextKey = false;
            }
        }

        /// <summary>
        /// The next Opening event is cancelled while this is true. The Apps key sets it, and a
        /// right click or the cancelled opening clears it.
        /// </summary>
        private bool suppressContextKey = false;
        /// <summary>
        /// True only while chartControl_MouseDown selects the root node. UpdateSelectedTreeNode
        /// returns immediately while it is set.
        /// </summary>
        private bool suppressChartSelectionChanged = false;

        /// <summary>
        /// When the Apps key is pressed on the chart, the flag is set so that the next automatic
        /// menu opening is swallowed.
        /// </summary>
        private void chartControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == System.Windows.Forms.Keys.Apps)
            {
                suppressContextKey = true;
            }
        }
        /// <summary>
        /// Rebuilds the menu for the chart's selected object each time it opens. If the Apps key
        /// set suppressContextKey, this one opening is cancelled and the flag is reset, so the next
        /// attempt goes through.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            e.Cancel = false;

            if (suppressContextKey)
            {
                e.Cancel = true;
                suppressContextKey = false;
                return;
            }

            ContextMenuStrip contextMenu = this.chartControl.ContextMenuStrip;
            contextMenu.Items.Clear();
            
            contextMenu.Items.AddRange(this.contextMenuBuilder.BuildObjectContextMenu(chartControl.SelectedObject));
            if (contextMenu.Items.Count > 0)
            {
                // PointToClient of the screen origin gives the negated screen position of the
                // chart, so adding the mouse's screen position yields chart-client coordinates.
                // For example, a chart at screen (100, 50) gives (-100, -50), and a mouse at (130,
                // 80) then maps to (30, 30).
                Point location = this.chartControl.PointToClient(new Point(0, 0));
                Point position = new Point(Control.MousePosition.X + location.X, Control.MousePosition.Y + location.Y);
                contextMenu.Show(chartControl, position);
            }
        }
        /// <summary>
        /// When the Apps key is pressed while the menu is already open, the menu closes and
        /// suppressContextKey is set, so the reopen that follows is cancelled.
        /// </summary>
        private void ContextMenuStrip_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == System.Windows.Forms.Keys.Apps)
            {
                chartControl.ContextMenuStrip.Close(ToolStripDropDownCloseReason.AppClicked);
                suppressContextKey = true;
            }
        }
        /// <summary>
        /// Apply is enabled for every model change. The full tree rebuild is skipped before the
        /// chart exists, while suppressChanged is set, or during an undo, redo or grip action,
        /// whose own handlers update the tree.
        /// </summary>
        private void Model_Changed(object sender, EventArgs e)
        {
            this.ChartChanged = true;
            if (this.chartControl != null && !this.suppressChanged && !this.itemChanged)
            {
                // The flag wraps UpdateTree so that selection changes made during the rebuild are
                // marked as coming from the rebuild.
                this.suppressSelectedNodeChange = true;
                this.treeBuilder.UpdateTree(this.treeView);
                this.suppressSelectedNodeChange = false;
            }
        }
        private void UpdateToolBar()
        {
            this.toolBarBuilder.UpdateToolBar();
        }
        /// <summary>
        /// Makes the tree follow the chart's selection. SeriesInfo and AxisInfo wrappers are
        /// unwrapped to their Series and Axis, because tree nodes are looked up by the underlying
        /// object through FindTreeNodeByTag.
        /// </summary>
        private void UpdateSelectedTreeNode()
        {
            if (suppressChartSelectionChanged)
            {
                return;
            }
            Object o = chartControl.SelectedObject;
            if (o != null)
            {
                if (o is FarPoint.Win.Chart.SeriesInfo)
                {
                    o = ((FarPoint.Win.Chart.SeriesInfo)(o)).Series;
                }
                if (o is FarPoint.Win.Chart.AxisInfo)
                {
                    o = ((FarPoint.Win.Chart.AxisInfo)(o)).Axis;
                }

                // The tree is reselected only when its current node's tag object differs from the
                // chart selection, so an already-matching node is not selected again.
                if (this.treeView.SelectedNode == null || (this.treeView.SelectedNode != null && Utility.GetTagObject(this.treeView.SelectedNode.Tag) != o))
                {
                    System.Windows.Forms.TreeNode node = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], o);
                    this.treeView.SelectedNode = node;
                }
            }
            else
            {
                // With nothing selected on the chart, the only change made is to select the root
                // when the tree has no selected node. An existing tree selection, composite series
                // or not, is kept.
                if (this.treeView.SelectedNode == null || (this.treeView.SelectedNode != null && !(Utility.GetTagObject(this.treeView.SelectedNode.Tag) is FarPoint.Win.Chart.ICompositeSeries)))
                {
                    if (this.treeView.SelectedNode == null)
                    {
                        this.treeView.SelectedNode = this.treeView.Nodes[0];
                    }
                }
            }
            // This is reached when FindTreeNodeByTag found no node for the selected object. The
            // toolbar is refreshed and the property grid is emptied so it shows nothing stale.
            if (this.treeView.SelectedNode == null)
            {
                UpdateToolBar();
                this.propertyGrid.SelectedObject = null;
            }
        }
        /// <summary>
        /// itemChanged is raised before undo, redo and grip actions. It is cleared by
        /// GripActionDone and at the end of UndoManager_UndoComplete and UndoManager_RedoComplete.
        /// </summary>
        private void UndoManager_UndoPerforming(object sender, UndoRedoCancelEventArgs e)
        {
            // Marks the start of an undo so that Model_Changed, fired by the undo's own edits,
            // does not rebuild the tree while UndoManager_UndoComplete patches it.
            this.itemChanged = true;
        }

        private void UndoManager_RedoPerforming(object sender, UndoRedoCancelEventArgs e)
        {
            this.itemChanged = true;
        }
        /// <summary>
        /// Grip actions are dragged edits on the chart. The flag covers only the span between
        /// ActionDoing and ActionDone.
        /// </summary>
        private void chartControl_GripActionDone(object sender, EventArgs e)
        {
            this.itemChanged = false;
        }

        private void chartControl_PerformingGripAction(object sender, CancelEventArgs e)
        {
            this.itemChanged = true;
        }

        /// <summary>
        /// Keeps the tree in step after an action is done, or redone through
        /// UndoManager_RedoComplete. A delete removes the node tagged with the deleted object, or
        /// with the SeriesInfo's TargetObject for a series. A paste rebuilds the whole tree and the
        /// menu, then resyncs selection. The property grid is refreshed in every case so it shows
        /// current values.
        /// </summary>
        private void UndoManager_ActionComplete(object sender, UndoRedoEventArgs e)
        {
            TreeNode parentNode = null;
            if (e.Action is FarPoint.Win.Chart.DeleteUndoAction)
            {
                DeleteUndoAction deleteUndoAction = e.Action as DeleteUndoAction;
                if (deleteUndoAction.ObjectDeleted is FarPoint.Win.Chart.SeriesInfo)
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], ((FarPoint.Win.Chart.SeriesInfo)(deleteUndoAction.ObjectDeleted)).TargetObject);
                }
                else
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], deleteUndoAction.ObjectDeleted);
                }
                if (parentNode != null)
                {
                    this.RemoveTreeNode(parentNode);
                }
            }
            else if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction)
            {
                // Suppression wraps only the rebuild and menu update. UpdateSelectedTreeNode runs
                // after it is cleared, so the final selection sync is handled normally.
                this.suppressSelectedNodeChange = true;
                this.treeBuilder.UpdateTree(this.treeView);
                this.UpdateMenuStrip();
                this.suppressSelectedNodeChange = false;
                this.UpdateSelectedTreeNode();
            }
            this.propertyGrid.Refresh();
        }

        /// <summary>
        /// Reuses the action-complete logic, so a redone delete removes its node again and a redone
        /// paste rebuilds the tree. itemChanged is cleared only after the tree is updated.
        /// </summary>
        private void UndoManager_RedoComplete(object sender, UndoRedoEventArgs e)
        {
            UndoManager_ActionComplete(sender, e);
            this.itemChanged = false;
        }

        /// <summary>
        /// Undoing a delete reinserts a single node at the action's saved Index, under the tree
        /// node tagged with the owning collection (label, legend or plot areas) or the series'
        /// parent. Undoing a paste removes the pasted object's node. Selection and the property
        /// grid are then resynced, and itemChanged is cleared last.
        /// </summary>
        private void UndoManager_UndoComplete(object sender, UndoRedoEventArgs e)
        {
            TreeNode parentNode = null;
            if (e.Action is FarPoint.Win.Chart.DeleteUndoAction)
            {
                DeleteUndoAction deleteUndoAction = e.Action as DeleteUndoAction;
                if (deleteUndoAction.ObjectDeleted is FarPoint.Win.Chart.LabelArea)
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], this.chartControl.Model.LabelAreas);
                    this.treeBuilder.BuildLabelTreeNode(parentNode, deleteUndoAction.ObjectDeleted as FarPoint.Win.Chart.LabelArea,
                        deleteUndoAction.Index);
                }
                else if (deleteUndoAction.ObjectDeleted is FarPoint.Win.Chart.LegendArea)
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], this.chartControl.Model.LegendAreas);
                    this.treeBuilder.BuildLegendTreeNode(parentNode, (LegendArea)deleteUndoAction.ObjectDeleted,
                        deleteUndoAction.Index);
                }
                else if (deleteUndoAction.ObjectDeleted is FarPoint.Win.Chart.PlotArea)
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], this.chartControl.Model.PlotAreas);
                    this.treeBuilder.BuildPlotTreeNode(parentNode, deleteUndoAction.ObjectDeleted as FarPoint.Win.Chart.PlotArea,
                        deleteUndoAction.Index);
                }
                else if (deleteUndoAction.ObjectDeleted is FarPoint.Win.Chart.SeriesInfo)
                {
                    FarPoint.Win.Chart.SeriesInfo seriesInfo = deleteUndoAction.ObjectDeleted as FarPoint.Win.Chart.SeriesInfo;
                    // A restored series goes under its plot area by default. It goes under its
                    // series group node only when it has a group and its target is neither an
                    // ICompositeSeries nor an IMixSeries.
                    object parent = seriesInfo.PlotArea;
                    if (seriesInfo.SeriesGroup != null)
                    {
                        if (!(seriesInfo.TargetObject is FarPoint.Win.Chart.ICompositeSeries)
                            && !(seriesInfo.TargetObject is FarPoint.Win.Chart.IMixSeries))
                        {
                            parent = seriesInfo.SeriesGroup;
                        }
                    }
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], parent);

                    this.treeBuilder.BuildSeriesTreeNode(parentNode, seriesInfo.TargetObject, deleteUndoAction.Index);
                }
                this.UpdateSelectedTreeNode();
            }
            else if (e.Action is FarPoint.Win.Chart.ClipboardPasteUndoAction)
            {
                ClipboardPasteUndoAction clipboardPasteUndoAction = e.Action as ClipboardPasteUndoAction;
                if (clipboardPasteUndoAction.PastingObject is FarPoint.Win.Chart.SeriesInfo)
                {
                    // For a pasted series, the node to remove is tagged with the SeriesInfo's
                    // TargetObject rather than with the SeriesInfo wrapper.
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], ((FarPoint.Win.Chart.SeriesInfo)(clipboardPasteUndoAction.PastingObject)).TargetObject);
                }
                else
                {
                    parentNode = this.treeBuilder.FindTreeNodeByTag(this.treeView.Nodes[0], clipboardPasteUndoAction.PastingObject);
                }
                if (parentNode != null)
                {
                    this.RemoveTreeNode(parentNode);
                }
                this.UpdateSelectedTreeNode();
            }
            this.propertyGrid.Refresh();
            this.itemChanged = false;
        }
        /// <summary>
        /// related to selected object of chartControl:TreeNode
        /// </summary>
        private void chart2DControl_SelectionChanged(object sender, EventArgs e)
        {
            // The context menu is rebuilt before the tree selection is synced, so the menu
            // reflects the new selected object.
            UpdateMenuStrip();
            
            UpdateSelectedTreeNode();
        }
        /// <summary>
        /// Replaces all context-menu items with those the builder produces for the chart's current
        /// selection.
        /// </summary>
        private void UpdateMenuStrip()
        {
            ContextMenuStrip menu = this.chartControl.ContextMenuStrip;
            menu.Items.Clear();
            menu.Items.AddRange(this.contextMenuBuilder.BuildObjectContextMenu(this.chartControl.SelectedObject));
        }
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Marks that the close came from the Cancel button before Close runs its closing
            // handlers.
            this.closeClick = true;
            this.Close();
        }
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // Both values equal their fields, so the Model setter only detaches and reattaches
            // Model_Changed, and the ViewType setter changes nothing.
            this.Model = this.chartModel;
            this.ViewType = this.chartViewType;
            this.Close();
        }
        private void btnApply_Click(object sender, EventArgs e)
        {
            this.Model = this.chartModel;
            this.ViewType = this.chartViewType;
            // Listeners are notified first, and then Apply is disabled until the next model change
            // sets ChartChanged again.
            if (this.ApplyButtonClicked != null)
            {
                EventArgs eventArgs = new EventArgs();
                this.ApplyButtonClicked(this, eventArgs);
            }
            this.ChartChanged = false;
        }
        /// <summary>
        /// The order matters. The chart must exist before listeners attach to it and its context
        /// menu. The tree is built and its root selected before the preview updates. ChartChanged
        /// is reset afterwards so that changes made during setup do not leave Apply enabled.
        /// </summary>
        private void Designer_Load(object sender, EventArgs e)
        {
            InitChartControl();
            InstallListenersForChart();
            this.treeBuilder.BuildTreeFromChartModel(this.treeView);
            this.treeView.SelectedNode = this.treeView.Nodes[0];
            UpdatePreviewControl();
            this.ChartChanged = false;
            if (chartControl != null)
            {
                // Runs last, once the chart and its model are in place. It passes the result of
                // IsNewSupportedChart for the chart's model.
                DisableUnsupportedProperties(chartControl.Model, IsNewSupportedChart(chartControl.Model));
            }
        }
    }
}
