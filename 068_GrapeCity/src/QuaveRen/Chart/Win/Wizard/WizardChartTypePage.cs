/*
 * Lets the user pick a chart type from a 2D or a 3D image list, filtered by a group combo box, and
 * applies the choice to the wizard's preview chart. The constructor fills the group combo and
 * shares one image list between both lists. Selecting the All group makes
 * comboBoxGroup_SelectedIndexChanged fill both lists. Assigning WizardForm syncs the tab, the
 * swap-axes box and the selection from the preview's first chart area and first series. Later list
 * selections re-type the series of every chart area, and tab switches change the projection and
 * select the matching type on the other tab.
 */
namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using GrapeCity.QuaveRen.Chart.Win.Support;
	using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
	using GrapeCity.QuaveRen.Chart.Win.Globalization;

	/// <summary>
	/// Chart Wizard Chart Type Page.
	/// </summary>
	internal class WizardChartTypePage : UserControl, IWizardAware
	{
		/// <summary>
		/// While true, listBoxChartType_SelectedIndexChanged leaves the chart alone, so selection
		/// changes made by code (construction, repopulating, initial sync) never rewrite the
		/// preview's series.
		/// </summary>
		bool skipControlValidation;

		#region Designer Generated Code

		private System.Windows.Forms.Label label1;
		private ImageListBox listBoxChartType;
		private TabControlEx tabControl3D;
		private System.Windows.Forms.TabPage tabPage2D;
		private System.Windows.Forms.TabPage tabPage3D;
		private FlatComboBox comboBoxGroup;
		private ImageListBox listBoxChartType3D;
		private YaPanel yaPanelProjection;
		private System.Windows.Forms.CheckBox checkBoxApplyToExisting;
		private System.Windows.Forms.CheckBox checkBoxSwapAxes;
		private System.ComponentModel.IContainer components;
		private GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView toolBarViewProperties;

		/// <summary>
		/// Assigned only through the WizardForm setter; the double-click, tab, swap-axes and
		/// selection handlers all dereference it.
		/// </summary>
		private WizardForm wizardForm;

		public WizardChartTypePage()
		{
			this.skipControlValidation = true;
			this.InitializeComponent();
			this.LocalizeComponent();

			// The combo is Sorted, so the groups appear ordered by wrapper text rather than by
			// enum order.
			foreach (ChartTypeGroup group in Enum.GetValues(typeof(ChartTypeGroup)))
				this.comboBoxGroup.Items.Add(new UiHelpers.TypedValueWrapper(group, typeof(ChartTypeGroup)));

			// Both lists take their item image size from the first image in
			// ChartTypeInfo.ImageList, so that list needs at least one image.
			this.listBoxChartType.ImageSize = this.listBoxChartType3D.ImageSize = (ChartTypeInfo.ImageList[0] as Image).Size;
			this.listBoxChartType.ImageList = this.listBoxChartType3D.ImageList = ChartTypeInfo.ImageList;
			// When this matches an item, it fires comboBoxGroup_SelectedIndexChanged while the
			// skip flag is still true, so both lists fill without touching the chart.
			this.comboBoxGroup.SelectedItem = new UiHelpers.TypedValueWrapper(ChartTypeGroup.All, typeof(ChartTypeGroup));
			this.listBoxChartType.Select();
			// From here on, user selections in either list apply to the preview chart.
			this.skipControlValidation = false;
		}

		private void LocalizeComponent()
		{
			this.label1.Text = strings.ChartTypePageLabel;
			this.tabPage2D.Text = strings.ChartTypePage2DTab;
			this.tabPage3D.Text = strings.ChartTypePage3DTab;
			this.yaPanelProjection.Text = strings.ChartTypePageProjection;
			this.checkBoxApplyToExisting.Text = strings.ChartTypePageApplyToExisting;
			this.checkBoxSwapAxes.Text = strings.ChartTypePageSwapAxes;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			var resources = new System.Resources.ResourceManager(typeof(WizardChartTypePage));
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxChartType = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ImageListBox();
			this.tabControl3D = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
			this.tabPage2D = new System.Windows.Forms.TabPage();
			this.tabPage3D = new System.Windows.Forms.TabPage();
			this.listBoxChartType3D = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.ImageListBox();
			this.yaPanelProjection = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
			this.toolBarViewProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarChartView();
			this.comboBoxGroup = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();
			this.checkBoxApplyToExisting = new System.Windows.Forms.CheckBox();
			this.checkBoxSwapAxes = new System.Windows.Forms.CheckBox();
			this.tabControl3D.SuspendLayout();
			this.tabPage2D.SuspendLayout();
			this.tabPage3D.SuspendLayout();
			this.yaPanelProjection.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
			this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
			this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
			this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
			this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
			this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
			this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
			this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
			this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
			this.label1.Name = "label1";
			this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
			this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
			this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
			this.label1.Text = resources.GetString("label1.Text");
			this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
			this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
			// 
			// listBoxChartType
			// 
			this.listBoxChartType.AccessibleDescription = resources.GetString("listBoxChartType.AccessibleDescription");
			this.listBoxChartType.AccessibleName = resources.GetString("listBoxChartType.AccessibleName");
			this.listBoxChartType.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listBoxChartType.Anchor")));
			this.listBoxChartType.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listBoxChartType.BackgroundImage")));
			this.listBoxChartType.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBoxChartType.ColumnWidth = ((int)(resources.GetObject("listBoxChartType.ColumnWidth")));
			this.listBoxChartType.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listBoxChartType.Dock")));
			this.listBoxChartType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBoxChartType.Enabled = ((bool)(resources.GetObject("listBoxChartType.Enabled")));
			this.listBoxChartType.Font = ((System.Drawing.Font)(resources.GetObject("listBoxChartType.Font")));
			this.listBoxChartType.HorizontalExtent = ((int)(resources.GetObject("listBoxChartType.HorizontalExtent")));
			this.listBoxChartType.HorizontalScrollbar = ((bool)(resources.GetObject("listBoxChartType.HorizontalScrollbar")));
			this.listBoxChartType.ImageList = null;
			this.listBoxChartType.ImageSize = new System.Drawing.Size(0, 0);
			this.listBoxChartType.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listBoxChartType.ImeMode")));
			this.listBoxChartType.IntegralHeight = ((bool)(resources.GetObject("listBoxChartType.IntegralHeight")));
			this.listBoxChartType.ItemHeight = ((int)(resources.GetObject("listBoxChartType.ItemHeight")));
			this.listBoxChartType.Location = ((System.Drawing.Point)(resources.GetObject("listBoxChartType.Location")));
			this.listBoxChartType.MultiColumn = true;
			this.listBoxChartType.Name = "listBoxChartType";
			this.listBoxChartType.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listBoxChartType.RightToLeft")));
			this.listBoxChartType.ScrollAlwaysVisible = ((bool)(resources.GetObject("listBoxChartType.ScrollAlwaysVisible")));
			this.listBoxChartType.Size = ((System.Drawing.Size)(resources.GetObject("listBoxChartType.Size")));
			this.listBoxChartType.Sorted = true;
			this.listBoxChartType.TabIndex = ((int)(resources.GetObject("listBoxChartType.TabIndex")));
			this.listBoxChartType.Visible = ((bool)(resources.GetObject("listBoxChartType.Visible")));
			this.listBoxChartType.DoubleClick += new System.EventHandler(this.listBoxChartType_DoubleClick);
			this.listBoxChartType.SelectedIndexChanged += new System.EventHandler(this.listBoxChartType_SelectedIndexChanged);
			// 
			// tabControl3D
			// 
			this.tabControl3D.AccessibleDescription = resources.GetString("tabControl3D.AccessibleDescription");
			this.tabControl3D.AccessibleName = resources.GetString("tabControl3D.AccessibleName");
			this.tabControl3D.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl3D.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControl3D.Alignment")));
			this.tabControl3D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControl3D.Anchor")));
			this.tabControl3D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl3D.BackgroundImage")));
			this.tabControl3D.Controls.Add(this.tabPage2D);
			this.tabControl3D.Controls.Add(this.tabPage3D);
			this.tabControl3D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControl3D.Dock")));
			this.tabControl3D.Enabled = ((bool)(resources.GetObject("tabControl3D.Enabled")));
			this.tabControl3D.Font = ((System.Drawing.Font)(resources.GetObject("tabControl3D.Font")));
			this.tabControl3D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControl3D.ImeMode")));
			this.tabControl3D.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
			this.tabControl3D.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
			this.tabControl3D.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControl3D.ItemSize")));
			this.tabControl3D.Location = ((System.Drawing.Point)(resources.GetObject("tabControl3D.Location")));
			this.tabControl3D.Name = "tabControl3D";
			this.tabControl3D.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.tabControl3D.Padding = ((System.Drawing.Point)(resources.GetObject("tabControl3D.Padding")));
			this.tabControl3D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControl3D.RightToLeft")));
			this.tabControl3D.SelectedIndex = 0;
			this.tabControl3D.ShowToolTips = ((bool)(resources.GetObject("tabControl3D.ShowToolTips")));
			this.tabControl3D.Size = ((System.Drawing.Size)(resources.GetObject("tabControl3D.Size")));
			this.tabControl3D.TabIndex = ((int)(resources.GetObject("tabControl3D.TabIndex")));
			this.tabControl3D.Text = resources.GetString("tabControl3D.Text");
			this.tabControl3D.TextColor = System.Drawing.Color.Black;
			this.tabControl3D.SelectedIndexChanged += new System.EventHandler(this.tabControl3D_SelectedIndexChanged);
			// 
			// tabPage2D
			// 
			this.tabPage2D.AccessibleDescription = resources.GetString("tabPage2D.AccessibleDescription");
			this.tabPage2D.AccessibleName = resources.GetString("tabPage2D.AccessibleName");
			this.tabPage2D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPage2D.Anchor")));
			this.tabPage2D.AutoScroll = ((bool)(resources.GetObject("tabPage2D.AutoScroll")));
			this.tabPage2D.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPage2D.AutoScrollMargin")));
			this.tabPage2D.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPage2D.AutoScrollMinSize")));
			this.tabPage2D.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPage2D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage2D.BackgroundImage")));
			this.tabPage2D.Controls.Add(this.listBoxChartType);
			this.tabPage2D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPage2D.Dock")));
			this.tabPage2D.DockPadding.All = 4;
			this.tabPage2D.Enabled = ((bool)(resources.GetObject("tabPage2D.Enabled")));
			this.tabPage2D.Font = ((System.Drawing.Font)(resources.GetObject("tabPage2D.Font")));
			this.tabPage2D.ImageIndex = ((int)(resources.GetObject("tabPage2D.ImageIndex")));
			this.tabPage2D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPage2D.ImeMode")));
			this.tabPage2D.Location = ((System.Drawing.Point)(resources.GetObject("tabPage2D.Location")));
			this.tabPage2D.Name = "tabPage2D";
			this.tabPage2D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPage2D.RightToLeft")));
			this.tabPage2D.Size = ((System.Drawing.Size)(resources.GetObject("tabPage2D.Size")));
			this.tabPage2D.TabIndex = ((int)(resources.GetObject("tabPage2D.TabIndex")));
			this.tabPage2D.Text = resources.GetString("tabPage2D.Text");
			this.tabPage2D.ToolTipText = resources.GetString("tabPage2D.ToolTipText");
			this.tabPage2D.Visible = ((bool)(resources.GetObject("tabPage2D.Visible")));
			// 
			// tabPage3D
			// 
			this.tabPage3D.AccessibleDescription = resources.GetString("tabPage3D.AccessibleDescription");
			this.tabPage3D.AccessibleName = resources.GetString("tabPage3D.AccessibleName");
			this.tabPage3D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPage3D.Anchor")));
			this.tabPage3D.AutoScroll = ((bool)(resources.GetObject("tabPage3D.AutoScroll")));
			this.tabPage3D.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPage3D.AutoScrollMargin")));
			this.tabPage3D.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPage3D.AutoScrollMinSize")));
			this.tabPage3D.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPage3D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage3D.BackgroundImage")));
			this.tabPage3D.Controls.Add(this.listBoxChartType3D);
			this.tabPage3D.Controls.Add(this.yaPanelProjection);
			this.tabPage3D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPage3D.Dock")));
			this.tabPage3D.DockPadding.All = 4;
			this.tabPage3D.Enabled = ((bool)(resources.GetObject("tabPage3D.Enabled")));
			this.tabPage3D.Font = ((System.Drawing.Font)(resources.GetObject("tabPage3D.Font")));
			this.tabPage3D.ImageIndex = ((int)(resources.GetObject("tabPage3D.ImageIndex")));
			this.tabPage3D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPage3D.ImeMode")));
			this.tabPage3D.Location = ((System.Drawing.Point)(resources.GetObject("tabPage3D.Location")));
			this.tabPage3D.Name = "tabPage3D";
			this.tabPage3D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPage3D.RightToLeft")));
			this.tabPage3D.Size = ((System.Drawing.Size)(resources.GetObject("tabPage3D.Size")));
			this.tabPage3D.TabIndex = ((int)(resources.GetObject("tabPage3D.TabIndex")));
			this.tabPage3D.Text = resources.GetString("tabPage3D.Text");
			this.tabPage3D.ToolTipText = resources.GetString("tabPage3D.ToolTipText");
			// 
			// listBoxChartType3D
			// 
			this.listBoxChartType3D.AccessibleDescription = resources.GetString("listBoxChartType3D.AccessibleDescription");
			this.listBoxChartType3D.AccessibleName = resources.GetString("listBoxChartType3D.AccessibleName");
			this.listBoxChartType3D.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listBoxChartType3D.Anchor")));
			this.listBoxChartType3D.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listBoxChartType3D.BackgroundImage")));
			this.listBoxChartType3D.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBoxChartType3D.ColumnWidth = ((int)(resources.GetObject("listBoxChartType3D.ColumnWidth")));
			this.listBoxChartType3D.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listBoxChartType3D.Dock")));
			this.listBoxChartType3D.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.listBoxChartType3D.Enabled = ((bool)(resources.GetObject("listBoxChartType3D.Enabled")));
			this.listBoxChartType3D.Font = ((System.Drawing.Font)(resources.GetObject("listBoxChartType3D.Font")));
			this.listBoxChartType3D.HorizontalExtent = ((int)(resources.GetObject("listBoxChartType3D.HorizontalExtent")));
			this.listBoxChartType3D.HorizontalScrollbar = ((bool)(resources.GetObject("listBoxChartType3D.HorizontalScrollbar")));
			this.listBoxChartType3D.ImageList = null;
			this.listBoxChartType3D.ImageSize = new System.Drawing.Size(0, 0);
			this.listBoxChartType3D.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listBoxChartType3D.ImeMode")));
			this.listBoxChartType3D.IntegralHeight = ((bool)(resources.GetObject("listBoxChartType3D.IntegralHeight")));
			this.listBoxChartType3D.ItemHeight = ((int)(resources.GetObject("listBoxChartType3D.ItemHeight")));
			this.listBoxChartType3D.Location = ((System.Drawing.Point)(resources.GetObject("listBoxChartType3D.Location")));
			this.listBoxChartType3D.MultiColumn = true;
			this.listBoxChartType3D.Name = "listBoxChartType3D";
			this.listBoxChartType3D.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listBoxChartType3D.RightToLeft")));
			this.listBoxChartType3D.ScrollAlwaysVisible = ((bool)(resources.GetObject("listBoxChartType3D.ScrollAlwaysVisible")));
			this.listBoxChartType3D.Size = ((System.Drawing.Size)(resources.GetObject("listBoxChartType3D.Size")));
			this.listBoxChartType3D.Sorted = true;
			this.listBoxChartType3D.TabIndex = ((int)(resources.GetObject("listBoxChartType3D.TabIndex")));
			this.listBoxChartType3D.Visible = ((bool)(resources.GetObject("listBoxChartType3D.Visible")));
			this.listBoxChartType3D.DoubleClick += new System.EventHandler(this.listBoxChartType_DoubleClick);
			this.listBoxChartType3D.SelectedIndexChanged += new System.EventHandler(this.listBoxChartType_SelectedIndexChanged);
			// 
			// yaPanelProjection
			// 
			this.yaPanelProjection.AccessibleDescription = resources.GetString("yaPanelProjection.AccessibleDescription");
			this.yaPanelProjection.AccessibleName = resources.GetString("yaPanelProjection.AccessibleName");
			this.yaPanelProjection.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("yaPanelProjection.Anchor")));
			this.yaPanelProjection.AutoScroll = ((bool)(resources.GetObject("yaPanelProjection.AutoScroll")));
			this.yaPanelProjection.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("yaPanelProjection.AutoScrollMargin")));
			this.yaPanelProjection.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("yaPanelProjection.AutoScrollMinSize")));
			this.yaPanelProjection.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("yaPanelProjection.BackgroundImage")));
			this.yaPanelProjection.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
			this.yaPanelProjection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelProjection.BorderWidth = 1;
			this.yaPanelProjection.Controls.Add(this.toolBarViewProperties);
			this.yaPanelProjection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("yaPanelProjection.Dock")));
			this.yaPanelProjection.Enabled = ((bool)(resources.GetObject("yaPanelProjection.Enabled")));
			this.yaPanelProjection.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
			this.yaPanelProjection.Expandable = false;
			this.yaPanelProjection.Font = ((System.Drawing.Font)(resources.GetObject("yaPanelProjection.Font")));
			this.yaPanelProjection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelProjection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("yaPanelProjection.ImeMode")));
			this.yaPanelProjection.Location = ((System.Drawing.Point)(resources.GetObject("yaPanelProjection.Location")));
			this.yaPanelProjection.Name = "yaPanelProjection";
			this.yaPanelProjection.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;
			this.yaPanelProjection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("yaPanelProjection.RightToLeft")));
			this.yaPanelProjection.Size = ((System.Drawing.Size)(resources.GetObject("yaPanelProjection.Size")));
			this.yaPanelProjection.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.yaPanelProjection.TabIndex = ((int)(resources.GetObject("yaPanelProjection.TabIndex")));
			this.yaPanelProjection.TabStop = false;
			this.yaPanelProjection.Text = resources.GetString("yaPanelProjection.Text");
			this.yaPanelProjection.TitleColor = System.Drawing.Color.White;
			this.yaPanelProjection.TitleFont = new System.Drawing.Font("Verdana", 8F);
			this.yaPanelProjection.Visible = ((bool)(resources.GetObject("yaPanelProjection.Visible")));
			// 
			// toolBarViewProperties
			// 
			this.toolBarViewProperties.AccessibleDescription = resources.GetString("toolBarViewProperties.AccessibleDescription");
			this.toolBarViewProperties.AccessibleName = resources.GetString("toolBarViewProperties.AccessibleName");
			this.toolBarViewProperties.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("toolBarViewProperties.Anchor")));
			this.toolBarViewProperties.AutoScroll = ((bool)(resources.GetObject("toolBarViewProperties.AutoScroll")));
			this.toolBarViewProperties.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("toolBarViewProperties.AutoScrollMargin")));
			this.toolBarViewProperties.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("toolBarViewProperties.AutoScrollMinSize")));
			this.toolBarViewProperties.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("toolBarViewProperties.BackgroundImage")));
			this.toolBarViewProperties.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("toolBarViewProperties.Dock")));
			this.toolBarViewProperties.Enabled = ((bool)(resources.GetObject("toolBarViewProperties.Enabled")));
			this.toolBarViewProperties.Font = ((System.Drawing.Font)(resources.GetObject("toolBarViewProperties.Font")));
			this.toolBarViewProperties.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("toolBarViewProperties.ImeMode")));
			this.toolBarViewProperties.Location = ((System.Drawing.Point)(resources.GetObject("toolBarViewProperties.Location")));
			this.toolBarViewProperties.Name = "toolBarViewProperties";
			this.toolBarViewProperties.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("toolBarViewProperties.RightToLeft")));
			this.toolBarViewProperties.Size = ((System.Drawing.Size)(resources.GetObject("toolBarViewProperties.Size")));
			this.toolBarViewProperties.TabIndex = ((int)(resources.GetObject("toolBarViewProperties.TabIndex")));
			this.toolBarViewProperties.Visible = ((bool)(resources.GetObject("toolBarViewProperties.Visible")));
			// 
			// comboBoxGroup
			// 
			this.comboBoxGroup.AccessibleDescription = resources.GetString("comboBoxGroup.AccessibleDescription");
			this.comboBoxGroup.AccessibleName = resources.GetString("comboBoxGroup.AccessibleName");
			this.comboBoxGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxGroup.Anchor")));
			this.comboBoxGroup.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxGroup.BackgroundImage")));
			this.comboBoxGroup.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxGroup.Dock")));
			this.comboBoxGroup.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxGroup.Enabled = ((bool)(resources.GetObject("comboBoxGroup.Enabled")));
			this.comboBoxGroup.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxGroup.Font")));
			this.comboBoxGroup.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxGroup.ImeMode")));
			this.comboBoxGroup.IntegralHeight = ((bool)(resources.GetObject("comboBoxGroup.IntegralHeight")));
			this.comboBoxGroup.ItemHeight = ((int)(resources.GetObject("comboBoxGroup.ItemHeight")));
			this.comboBoxGroup.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxGroup.Location")));
			this.comboBoxGroup.MaxDropDownItems = ((int)(resources.GetObject("comboBoxGroup.MaxDropDownItems")));
			this.comboBoxGroup.MaxLength = ((int)(resources.GetObject("comboBoxGroup.MaxLength")));
			this.comboBoxGroup.Name = "comboBoxGroup";
			this.comboBoxGroup.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxGroup.RightToLeft")));
			this.comboBoxGroup.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxGroup.Size")));
			this.comboBoxGroup.Sorted = true;
			this.comboBoxGroup.TabIndex = ((int)(resources.GetObject("comboBoxGroup.TabIndex")));
			this.comboBoxGroup.Text = resources.GetString("comboBoxGroup.Text");
			this.comboBoxGroup.Visible = ((bool)(resources.GetObject("comboBoxGroup.Visible")));
			this.comboBoxGroup.SelectedIndexChanged += new System.EventHandler(this.comboBoxGroup_SelectedIndexChanged);
			// 
			// checkBoxApplyToExisting
			// 
			this.checkBoxApplyToExisting.AccessibleDescription = resources.GetString("checkBoxApplyToExisting.AccessibleDescription");
			this.checkBoxApplyToExisting.AccessibleName = resources.GetString("checkBoxApplyToExisting.AccessibleName");
			this.checkBoxApplyToExisting.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxApplyToExisting.Anchor")));
			this.checkBoxApplyToExisting.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxApplyToExisting.Appearance")));
			this.checkBoxApplyToExisting.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxApplyToExisting.BackgroundImage")));
			this.checkBoxApplyToExisting.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxApplyToExisting.CheckAlign")));
			this.checkBoxApplyToExisting.Checked = true;
			this.checkBoxApplyToExisting.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxApplyToExisting.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxApplyToExisting.Dock")));
			this.checkBoxApplyToExisting.Enabled = ((bool)(resources.GetObject("checkBoxApplyToExisting.Enabled")));
			this.checkBoxApplyToExisting.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxApplyToExisting.FlatStyle")));
			this.checkBoxApplyToExisting.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxApplyToExisting.Font")));
			this.checkBoxApplyToExisting.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxApplyToExisting.Image")));
			this.checkBoxApplyToExisting.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxApplyToExisting.ImageAlign")));
			this.checkBoxApplyToExisting.ImageIndex = ((int)(resources.GetObject("checkBoxApplyToExisting.ImageIndex")));
			this.checkBoxApplyToExisting.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxApplyToExisting.ImeMode")));
			this.checkBoxApplyToExisting.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxApplyToExisting.Location")));
			this.checkBoxApplyToExisting.Name = "checkBoxApplyToExisting";
			this.checkBoxApplyToExisting.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxApplyToExisting.RightToLeft")));
			this.checkBoxApplyToExisting.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxApplyToExisting.Size")));
			this.checkBoxApplyToExisting.TabIndex = ((int)(resources.GetObject("checkBoxApplyToExisting.TabIndex")));
			this.checkBoxApplyToExisting.Text = resources.GetString("checkBoxApplyToExisting.Text");
			this.checkBoxApplyToExisting.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxApplyToExisting.TextAlign")));
			this.checkBoxApplyToExisting.Visible = ((bool)(resources.GetObject("checkBoxApplyToExisting.Visible")));
			// 
			// checkBoxSwapAxes
			// 
			this.checkBoxSwapAxes.AccessibleDescription = resources.GetString("checkBoxSwapAxes.AccessibleDescription");
			this.checkBoxSwapAxes.AccessibleName = resources.GetString("checkBoxSwapAxes.AccessibleName");
			this.checkBoxSwapAxes.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxSwapAxes.Anchor")));
			this.checkBoxSwapAxes.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxSwapAxes.Appearance")));
			this.checkBoxSwapAxes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxSwapAxes.BackgroundImage")));
			this.checkBoxSwapAxes.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSwapAxes.CheckAlign")));
			this.checkBoxSwapAxes.Checked = true;
			this.checkBoxSwapAxes.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxSwapAxes.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxSwapAxes.Dock")));
			this.checkBoxSwapAxes.Enabled = ((bool)(resources.GetObject("checkBoxSwapAxes.Enabled")));
			this.checkBoxSwapAxes.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxSwapAxes.FlatStyle")));
			this.checkBoxSwapAxes.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxSwapAxes.Font")));
			this.checkBoxSwapAxes.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxSwapAxes.Image")));
			this.checkBoxSwapAxes.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSwapAxes.ImageAlign")));
			this.checkBoxSwapAxes.ImageIndex = ((int)(resources.GetObject("checkBoxSwapAxes.ImageIndex")));
			this.checkBoxSwapAxes.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxSwapAxes.ImeMode")));
			this.checkBoxSwapAxes.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxSwapAxes.Location")));
			this.checkBoxSwapAxes.Name = "checkBoxSwapAxes";
			this.checkBoxSwapAxes.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxSwapAxes.RightToLeft")));
			this.checkBoxSwapAxes.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxSwapAxes.Size")));
			this.checkBoxSwapAxes.TabIndex = ((int)(resources.GetObject("checkBoxSwapAxes.TabIndex")));
			this.checkBoxSwapAxes.Text = resources.GetString("checkBoxSwapAxes.Text");
			this.checkBoxSwapAxes.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxSwapAxes.TextAlign")));
			this.checkBoxSwapAxes.Visible = ((bool)(resources.GetObject("checkBoxSwapAxes.Visible")));
			this.checkBoxSwapAxes.CheckedChanged += new System.EventHandler(this.checkBoxSwapAxes_CheckedChanged);
			// 
			// WizardChartTypePage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.checkBoxApplyToExisting);
			this.Controls.Add(this.comboBoxGroup);
			this.Controls.Add(this.tabControl3D);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxSwapAxes);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "WizardChartTypePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.tabControl3D.ResumeLayout(false);
			this.tabPage2D.ResumeLayout(false);
			this.tabPage3D.ResumeLayout(false);
			this.yaPanelProjection.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void comboBoxGroup_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.populateChartTypes(this.listBoxChartType, false);
			this.populateChartTypes(this.listBoxChartType3D, true);
		}

		/// <summary>
		/// Remembers the selected item's text and rebinds DataSource to the types of the chosen
		/// group. It then reselects the first item with the same text, or clears the selection when
		/// none matches. For example, if the old text is not in the new group, the list ends with
		/// no selection.
		/// </summary>
		private void populateChartTypes(ListBox listBox, bool is3D)
		{
			string currentSelection = string.Empty;
			if (listBox.SelectedItem != null)
			{
				currentSelection = listBox.SelectedItem.ToString();
			}

			ChartTypeGroup filter = (ChartTypeGroup)((UiHelpers.TypedValueWrapper)this.comboBoxGroup.SelectedItem).Value;
			// Restoring the saved value instead of writing false keeps the constructor's
			// suppression in force when this runs during construction.
			bool wasSkipping = this.skipControlValidation;
			this.skipControlValidation = true;
			listBox.DataSource = ChartTypeInfo.GetByGroup(filter, is3D);
			(listBox as ImageListBox).RecalcItemWidth(true);

			if (listBox.Items.Count > 0)
			{
				int newSelectionIndex = -1;
				for (int i = 0; i < listBox.Items.Count; i++)
				{
					if (listBox.Items[i].ToString() == currentSelection)
					{
						newSelectionIndex = i;
						break;
					}
				}

				if (newSelectionIndex >= 0)
					listBox.SelectedIndex = newSelectionIndex;
				else
					listBox.ClearSelected();
			}
			this.skipControlValidation = wasSkipping;
		}

		/// <summary>
		/// A double-click advances the wizard only when it lands on a selected item.
		/// </summary>
		private void listBoxChartType_DoubleClick(object sender, System.EventArgs e)
		{
			if ((sender as ListBox).SelectedIndex >= 0)
				this.wizardForm.LeaveCurrentStep();
		}

		#region IWizardAware Members

		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;
				ChartArea area = wizardForm.PreviewControl.ChartAreas[0];
				toolBarViewProperties.InitFrom(area);

				// Switching to the 3D tab fires tabControl3D_SelectedIndexChanged, which needs
				// wizardForm, so the field must be set first.
				if (area.Projection.ProjectionType == GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal)
					tabControl3D.SelectedTab = tabPage3D;

				checkBoxSwapAxes.Checked = area.SwapAxesDirection;
				// The type is read from the first series only when the active list has no
				// selection, and it is selected with suppression on so the chart is not re-typed.
				if (((tabControl3D.SelectedTab == tabPage2D) ? listBoxChartType : listBoxChartType3D).SelectedIndex < 0 &&
					wizardForm.PreviewControl.Series.Count > 0)
				{
					ChartTypeInfo selection = ChartTypeInfo.FromSeries(wizardForm.PreviewControl.Series[0]);
					this.skipControlValidation = true;
					this.UpdateTypeSelection(selection);
					this.skipControlValidation = false;
				}
			}
		}

		/// <summary>
		/// Clears the active tab's list and, unless typeDesc is the default, selects the first item
		/// equal to it. With no match the list stays empty. Callers that do not set
		/// skipControlValidation, such as the tab handler, make that selection apply the type to
		/// the chart.
		/// </summary>
		void UpdateTypeSelection(ChartTypeInfo typeDesc)
		{
			ListBox listBox = (tabControl3D.SelectedTab == tabPage2D) ? listBoxChartType : listBoxChartType3D;
			listBox.ClearSelected();
			if (!typeDesc.IsDefault())
			{
				// Find proper chart type and select it.
				for (int i = 0; i < listBox.Items.Count; i++)
				{
					ChartTypeInfo current = (ChartTypeInfo)(listBox.Items[i] as ImageIndexedItem).Value;
					if (current.Equals(typeDesc))
					{
						listBox.SelectedIndex = i;
						break;
					}
				}
			}
		}

		public void OnDatasourceChanged()
		{
		}

		#endregion

		/// <summary>
		/// Reads the active tab's list rather than the sender. Any exception from re-typing is
		/// shown in a message box titled with the wizard's text.
		/// </summary>
		private void listBoxChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (this.skipControlValidation == false && checkBoxApplyToExisting.Checked == true)
			{
				ListBox lb = (tabControl3D.SelectedTab == tabPage2D) ? listBoxChartType : listBoxChartType3D;
				if (lb.SelectedIndex < 0)
					return;

				try
				{
					SharpGraph chart = wizardForm.PreviewControl;
					ChartTypeInfo typeDesc = (ChartTypeInfo)(lb.SelectedItem as ImageIndexedItem).Value;
					// A null area makes applyChartType recurse over every chart area.
					this.applyChartType(chart, typeDesc, null);
				}
				catch (System.Exception ex)
				{
					MessageBox.Show(this.TopLevelControl, ex.Message, wizardForm.Text,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		bool previousChartIsDFP;
		bool previousChartIsDoughnut3D;

		/// <summary>
		/// For one area, this detaches that area's series, sets X axis type, then re-adds each
		/// series after ApplyTo and binds it to Axes[0] and Axes[2]. Re-added series move to the
		/// end of chart.Series.
		/// </summary>
		private void applyChartType(SharpGraph chart, ChartTypeInfo typeDesc, ChartArea area)
		{
			if (area == null)
			{
				foreach (ChartArea ca in chart.ChartAreas)
					this.applyChartType(chart, typeDesc, ca);
				return;
			}

			// Remove series from current area.
			SeriesCollection seriesToRemove = new SeriesCollection();
			// The series are collected first so chart.Series is not modified while it is being
			// enumerated.
			foreach (Series ss in chart.Series)
			{
				if (ss.ChartArea == area)
				{
					seriesToRemove.Add(ss);
					ss.AxisX = ss.AxisY = null;
					ss.ChartArea = null;
				}
			}
			foreach (Series ss in seriesToRemove)
				chart.Series.Remove(ss);

			// Change axes type.
			AxisType axisType = typeDesc.HasCategoryAxis
				? AxisType.Categorical
				: AxisType.Numerical;

			// Axes[0] is used as the X axis and Axes[2] as the Y axis; types with a category axis
			// get a categorical X axis, XY types a numerical one.
			area.Axes[0].AxisType = axisType;

			// Put series back in the chart using new desc.
			foreach (Series ss in seriesToRemove)
			{
				typeDesc.ApplyTo(ss);

				chart.Series.Add(ss);
				ss.ChartArea = area;

				ss.AxisX = area.Axes[0];
				ss.AxisY = area.Axes[2];
			}

			// True for doughnut, funnel and pyramid types, both 2D and 3D.
			bool current = typeDesc.NativeChartType == ChartType.Doughnut3D
				|| typeDesc.NativeChartType == ChartType.Doughnut
				|| typeDesc.NativeChartType == ChartType.Funnel3D
				|| typeDesc.NativeChartType == ChartType.Funnel
				|| typeDesc.NativeChartType == ChartType.Pyramid3D
				|| typeDesc.NativeChartType == ChartType.Pyramid;

			// The palette changes only on a transition. Moving from Bar to Doughnut flips the flag
			// to true, and each series of the area gets chart.ColorPalette. A later move to a type
			// outside this set resets them to ColorPalette.Default.
			if (this.previousChartIsDFP != current)
			{
				foreach (Series ss in chart.Series)
					if (ss.ChartArea == area)
						ss.ColorPalette = current ? chart.ColorPalette : ColorPalette.Default;

				this.previousChartIsDFP = current;
			}

			// Entering Doughnut3D sets the vertical rotation to 37 and the horizontal rotation to
			// 0. Leaving it resets only the vertical rotation to 0.
			if (this.previousChartIsDoughnut3D != (typeDesc.NativeChartType == ChartType.Doughnut3D))
			{
				if (typeDesc.NativeChartType == ChartType.Doughnut3D)
				{
					area.Projection.VerticalRotation = 37;
					area.Projection.HorizontalRotation = 0;
				}
				else area.Projection.VerticalRotation = 0;

				this.previousChartIsDoughnut3D = typeDesc.NativeChartType == ChartType.Doughnut3D;
			}
		}

		/// <summary>
		/// The type is read from the list of the tab just left: landing on 2D reads the 3D list,
		/// and the reverse. Its counterpart is then selected on the new tab after the projection
		/// changes.
		/// </summary>
		private void tabControl3D_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool is2D = tabControl3D.SelectedTab == tabPage2D;
			ChartTypeInfo typeDesc = ChartTypeInfo.Default;
			ListBox lb = (is2D) ? listBoxChartType3D : listBoxChartType;
			if (lb.SelectedIndex >= 0)
				typeDesc = (ChartTypeInfo)(lb.SelectedItem as ImageIndexedItem).Value;

			// Next items are required to be done in this sequence.
			ChartArea area = wizardForm.PreviewControl.ChartAreas[0];
			area.Projection.ProjectionType = is2D
				? GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Identical
				: GrapeCity.QuaveRen.Chart.Graphics.ProjectionType.Orthogonal;

			if (!is2D)
				toolBarViewProperties.InitFrom(area);

			// Select chart type in the list box.
			UpdateTypeSelection(ChartTypeInfo.GetCounterpart(typeDesc));
		}

		private void checkBoxSwapAxes_CheckedChanged(object sender, System.EventArgs e)
		{
			this.wizardForm.PreviewControl.ChartAreas[0].SwapAxesDirection =
				(sender as CheckBox).Checked;
		}

		#region Public properties

		/// <summary>
		/// Returns a clone of the active tab's selected type, or ChartTypeInfo.Default when nothing
		/// is selected there.
		/// </summary>
		public ChartTypeInfo SelectedChartType
		{
			get
			{
				TabPage sp = tabControl3D.SelectedTab;
				ListBox lb = (sp == this.tabPage2D) ? this.listBoxChartType : this.listBoxChartType3D;
				if (lb.SelectedIndex < 0)
					return ChartTypeInfo.Default;
				return ((ChartTypeInfo)(lb.SelectedItem as ImageIndexedItem).Value).Clone();
			}
		}
		#endregion
	}
}
