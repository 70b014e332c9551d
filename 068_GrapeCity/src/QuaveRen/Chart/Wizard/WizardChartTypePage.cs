/*
 * Lets the user pick a chart type from two image lists, one for flat and one for 3D types,
 * filtered by a group chosen in a combo box. Assigning WizardForm reads the preview chart's first
 * area to choose the tab and the swap-axes state, and to preselect the type found on the first
 * series. When checkBoxApplyToExisting is checked, each selection change strips every area's
 * series, applies the type and reattaches them. skipControlValidation stops that while code fills
 * lists or sets selections, and WizardForm must be assigned before any handler that touches the
 * preview runs.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Wizard
{
	/// <summary>
	/// Summary description for WizardChartTypePage.
	/// </summary>
	internal class WizardChartTypePage : UserControl, IWizardPage
	{
		private System.Windows.Forms.Label label1;
		private GrapeCity.QuaveRen.Chart.Designer.ImageListBox listBoxChartType;
		private GrapeCity.QuaveRen.Chart.Designer.TabControlEx tabControl3D;
		private System.Windows.Forms.TabPage tabPage2D;
		private System.Windows.Forms.TabPage tabPage3D;
		private GrapeCity.QuaveRen.Chart.Designer.FlatComboBox comboBoxGroup;
		private GrapeCity.QuaveRen.Chart.Designer.ImageListBox listBoxChartType3D;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel yaPanelProjection;
		private GrapeCity.QuaveRen.Chart.Designer.ToolBarChartView toolBarViewProperties;
		private System.Windows.Forms.CheckBox checkBoxApplyToExisting;
		private System.Windows.Forms.CheckBox checkBoxSwapAxes;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private WizardForm wizardForm;
		/// <summary>
		/// While true, listBoxChartType_SelectedIndexChanged returns at once, so selections made by
		/// code never rewrite the preview chart.
		/// </summary>
		private bool skipControlValidation;
		/// <summary>
		/// Whether the last type applied was a doughnut, funnel or pyramid, 2D or 3D; series
		/// palettes are switched only when this changes.
		/// </summary>
		private bool previousChartIsDFP;
		/// <summary>
		/// Whether the last type applied was Doughnut3D, so projection rotation is reset only on
		/// entering or leaving that type.
		/// </summary>
		private bool previousChartIsDoughnut3D;

		/// <summary>
		/// Returns a clone, so callers can change it without touching the list item; Empty when the
		/// visible tab's list has no selection.
		/// </summary>
		public ChartTypeDescriptor SelectedChartType
		{
			get
			{
				ListBox lb;
				if( tabControl3D.SelectedTab == tabPage2D )
					lb = listBoxChartType;
				else
					lb = listBoxChartType3D;
				if( lb.SelectedIndex < 0 )
					return ChartTypeDescriptor.Empty;
				ChartTypeDescriptor typeDesc = (ChartTypeDescriptor)(lb.SelectedItem as ChartListBoxItem).Object;
				return (ChartTypeDescriptor)typeDesc.Clone();
			}
		}

		public WizardChartTypePage( )
		{
			// Set first because the group selection below fills the lists while wizardForm is
			// still null.
			this.skipControlValidation = true;
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			LocalizeComponent();
			foreach( ChartTypeGroup grp in Enum.GetValues(typeof(ChartTypeGroup)) )
				comboBoxGroup.Items.Add( new EnumListItem( grp, typeof(ChartTypeGroup) ) );
			// Both lists take their item image size from the first image of the shared list.
			listBoxChartType.ImageSize = listBoxChartType3D.ImageSize = (ChartTypeDescriptor.ImageList[0] as System.Drawing.Image).Size;
			listBoxChartType.ImageList = listBoxChartType3D.ImageList = ChartTypeDescriptor.ImageList;
			// When this changes the selection it fires comboBoxGroup_SelectedIndexChanged, which
			// fills both lists.
			comboBoxGroup.SelectedItem = new EnumListItem( ChartTypeGroup.All, typeof(ChartTypeGroup) );
			listBoxChartType.Select();
			this.skipControlValidation = false;
		}
		private void LocalizeComponent()
		{
			label1.Text = strings.WizardChartTypePage_label1Text;
			tabPage2D.Text = strings.WizardChartTypePage_tabPage2DText;
			tabPage3D.Text = strings.WizardChartTypePage_tabPage3DText;
			yaPanelProjection.Text = strings.WizardChartTypePage_yaPanelProjectionText;
			checkBoxApplyToExisting.Text = strings.WizardChartTypePage_checkBoxApplyToExistingText;
			checkBoxSwapAxes.Text = strings.WizardChartTypePage_checkBoxSwapAxesText;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(WizardChartTypePage));
			this.label1 = new System.Windows.Forms.Label();
			this.listBoxChartType = new GrapeCity.QuaveRen.Chart.Designer.ImageListBox();
			this.tabControl3D = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPage2D = new System.Windows.Forms.TabPage();
			this.tabPage3D = new System.Windows.Forms.TabPage();
			this.listBoxChartType3D = new GrapeCity.QuaveRen.Chart.Designer.ImageListBox();
			this.yaPanelProjection = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.toolBarViewProperties = new GrapeCity.QuaveRen.Chart.Designer.ToolBarChartView();
			this.comboBoxGroup = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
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
			this.tabControl3D.InactiveColor = System.Drawing.Color.FromArgb(((System.Byte)(125)), ((System.Byte)(165)), ((System.Byte)(224)));
			this.tabControl3D.InactiveFrameColor = System.Drawing.Color.FromArgb(((System.Byte)(202)), ((System.Byte)(225)), ((System.Byte)(252)));
			this.tabControl3D.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControl3D.ItemSize")));
			this.tabControl3D.Location = ((System.Drawing.Point)(resources.GetObject("tabControl3D.Location")));
			this.tabControl3D.Name = "tabControl3D";
			this.tabControl3D.OutlineColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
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
			this.yaPanelProjection.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.yaPanelProjection.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanelProjection.BorderWidth = 1;
			this.yaPanelProjection.Controls.Add(this.toolBarViewProperties);
			this.yaPanelProjection.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("yaPanelProjection.Dock")));
			this.yaPanelProjection.Enabled = ((bool)(resources.GetObject("yaPanelProjection.Enabled")));
			this.yaPanelProjection.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(56)), ((System.Byte)(147)));
			this.yaPanelProjection.Expandable = false;
			this.yaPanelProjection.Font = ((System.Drawing.Font)(resources.GetObject("yaPanelProjection.Font")));
			this.yaPanelProjection.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanelProjection.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("yaPanelProjection.ImeMode")));
			this.yaPanelProjection.Location = ((System.Drawing.Point)(resources.GetObject("yaPanelProjection.Location")));
			this.yaPanelProjection.Name = "yaPanelProjection";
			this.yaPanelProjection.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanelProjection.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("yaPanelProjection.RightToLeft")));
			this.yaPanelProjection.Size = ((System.Drawing.Size)(resources.GetObject("yaPanelProjection.Size")));
			this.yaPanelProjection.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.yaPanelProjection.TabIndex = ((int)(resources.GetObject("yaPanelProjection.TabIndex")));
			this.yaPanelProjection.TabStop = false;
			this.yaPanelProjection.Text = resources.GetString("yaPanelProjection.Text");
			this.yaPanelProjection.TitleColor = System.Drawing.Color.White;
			this.yaPanelProjection.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", ((float)(8)));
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
			// Saved and restored rather than cleared, so a call made during construction stays
			// suppressed.
			bool oldSkip = skipControlValidation;
			skipControlValidation = true;
			populateChartTypes( listBoxChartType, false );
			populateChartTypes( listBoxChartType3D, true );
			skipControlValidation = oldSkip;
		}

		/// <summary>
		/// Rebinds the list to the descriptors for the current group and dimension, then restores
		/// the old selection by matching ToString text: if "Line" was selected and the new group
		/// has no item with that text, the selection is cleared.
		/// </summary>
		private void populateChartTypes(ListBox listBox, bool is3D)
		{
			string oldSel = string.Empty;
			if( listBox.SelectedItem != null )
				oldSel = listBox.SelectedItem.ToString();
			ChartTypeGroup grp = (ChartTypeGroup)((EnumListItem)comboBoxGroup.SelectedItem).Item;
			listBox.DataSource = ChartTypeDescriptor.GetTypes( grp, is3D );
			(listBox as GrapeCity.QuaveRen.Chart.Designer.ImageListBox).RecalcItemWidth( true );
			if( listBox.Items.Count > 0 )
			{
				int idx = -1;
				System.Collections.IList lst = listBox.Items;
				for( int i=0; i<lst.Count; i++ )
					if( lst[i].ToString() == oldSel )
					{
						idx = i;
						break;
					}
				if( idx >= 0 )
					listBox.SelectedIndex = idx;
				else
					listBox.ClearSelected();
			}
		}

		/// <summary>
		/// Double-clicking advances the wizard, but only when an item is selected.
		/// </summary>
		private void listBoxChartType_DoubleClick(object sender, System.EventArgs e)
		{
			if( (sender as ListBox).SelectedIndex >= 0 )
				wizardForm.LeaveCurrentStep();
		}
		/// <summary>
		/// Setting the 3D tab here fires tabControl3D_SelectedIndexChanged. If the visible list
		/// then has no selection and the chart has series, the type of the first series is selected
		/// with suppression on, so the preview is not rewritten.
		/// </summary>
		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;

				ChartArea area = wizardForm.PreviewControl.ChartAreas[0];
				toolBarViewProperties.InitFrom( area );
				if( area.Projection.ProjectionType == Graphics.ProjectionType.Orthogonal )
					tabControl3D.SelectedTab = tabPage3D;
				checkBoxSwapAxes.Checked = area.SwapAxesDirection;
				ListBox lb = (tabControl3D.SelectedTab == tabPage2D ? listBoxChartType : listBoxChartType3D);
				if( lb.SelectedIndex < 0 && wizardForm.PreviewControl.Series.Count > 0 )
				{
					skipControlValidation = true;
					ChartTypeDescriptor typeDesc = ChartTypeDescriptor.IdentifySeriesChartTypeDesc( wizardForm.PreviewControl.Series[0] );
					UpdateTypeSelection( typeDesc );
					skipControlValidation = false;
				}
			}
		}

		/// <summary>
		/// Clears the visible list, then selects the first item equal to typeDesc; an empty
		/// descriptor or no match leaves nothing selected.
		/// </summary>
		private void UpdateTypeSelection(ChartTypeDescriptor typeDesc)
		{
			ListBox lb;
			if( tabControl3D.SelectedTab == tabPage2D )
				lb = listBoxChartType;
			else
				lb = listBoxChartType3D;
			lb.ClearSelected();
			if( !typeDesc.IsEmpty() )
			{
				for( int i=0; i<lb.Items.Count; i++ )
				{
					ChartTypeDescriptor item = (ChartTypeDescriptor)(lb.Items[i] as ChartListBoxItem).Object;
					if( item.Equals( typeDesc ) )
					{
						lb.SelectedIndex = i;
						break;
					}
				}
			}
		}

		#region IWizardPage Members

		/// <summary>
		/// Nothing on this page depends on the data source.
		/// </summary>
		public void OnDatasourceChanged()
		{
		}

		/// <summary>
		/// Both lists share this handler, but it always reads the list on the visible tab. Errors
		/// are shown in a message box titled with the wizard's text and not rethrown.
		/// </summary>
		private void listBoxChartType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( skipControlValidation )
				return;
			if( !checkBoxApplyToExisting.Checked )
				return;
			ListBox lb;
			if( tabControl3D.SelectedTab == tabPage2D )
				lb = listBoxChartType;
			else
				lb = listBoxChartType3D;
			if( lb.SelectedIndex < 0 )
				return;
			try
			{
				SharpGraph tmpChart = wizardForm.PreviewControl;
				ChartTypeDescriptor typeDesc = (ChartTypeDescriptor)(lb.SelectedItem as ChartListBoxItem).Object;
				applyChartType( tmpChart, typeDesc, null );
			}
			catch(Exception ex)
			{
				MessageBox.Show(this.TopLevelControl, ex.Message, wizardForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		/// <summary>
		/// A null area means every area of the chart, handled by calling this again for each one.
		/// </summary>
		private void applyChartType(SharpGraph chart, ChartTypeDescriptor typeDesc, ChartArea area)
		{
			if( area == null )
			{
				foreach( ChartArea tmpArea in chart.ChartAreas )
					applyChartType( chart, typeDesc, tmpArea );
				return;
			}
			// Matching series are gathered first and removed in a second loop, because removing
			// from chart.Series while enumerating it would break the enumeration.
			SeriesCollection seriesList = new SeriesCollection();
			foreach( Series ser in chart.Series )
				if( ser.ChartArea == area)
				{
					seriesList.Add( ser );
					ser.AxisX = ser.AxisY = null;
					ser.ChartArea = null;
				}
			foreach( Series ser in seriesList )
				chart.Series.Remove(ser);

			// Axis 0 becomes a category axis or a linear X axis depending on the descriptor.
			GrapeCity.QuaveRen.Chart.AxisType catgAxisType = (typeDesc.CatgAxis ? GrapeCity.QuaveRen.Chart.AxisType.Catagory : GrapeCity.QuaveRen.Chart.AxisType.LinearX);
			area.Axes[0].AxisType = catgAxisType;

			foreach( Series ser in seriesList )
			{
				typeDesc.ApplyToSeries( ser );
				chart.Series.Add( ser );
				ser.ChartArea = area;
				// X always binds to axis 0 and Y to axis 2 of the area.
				ser.AxisX = area.Axes[0];
				ser.AxisY = area.Axes[2];
			}
			bool currentChartIsDFP = ( typeDesc.ChartType == ChartType.Doughnut3D || typeDesc.ChartType == ChartType.Doughnut ||
				typeDesc.ChartType == ChartType.Funnel3D || typeDesc.ChartType == ChartType.Funnel ||
				typeDesc.ChartType == ChartType.Pyramid3D || typeDesc.ChartType == ChartType.Pyramid);
			// The XOR is true only when moving into or out of the doughnut, funnel and pyramid
			// types: entering gives the area's series the chart palette, leaving sets None.
			if( previousChartIsDFP ^ currentChartIsDFP )
			{
				foreach( Series ser in chart.Series )
					if( ser.ChartArea == area )
					{
						if (currentChartIsDFP)
							ser.ColorPalette = chart.ColorPalette;
						else
							ser.ColorPalette = ColorPalette.None;
					}
				previousChartIsDFP = currentChartIsDFP;
			}
			// Entering Doughnut3D sets vertical rotation 37 and horizontal 0; leaving it resets
			// only the vertical rotation to 0.
			if( previousChartIsDoughnut3D ^ (typeDesc.ChartType == ChartType.Doughnut3D) )
			{
				if( typeDesc.ChartType == ChartType.Doughnut3D )
				{
					area.Projection.VerticalRotation = 37f;
					area.Projection.HorizontalRotation = 0f;
				}
				else
					area.Projection.VerticalRotation = 0f;
				previousChartIsDoughnut3D = (typeDesc.ChartType == ChartType.Doughnut3D);
			}
		}

		/// <summary>
		/// The selection is read from the list that was visible before the switch.
		/// UpdateTypeSelection sets SelectedIndex, which fires
		/// listBoxChartType_SelectedIndexChanged without suppression, so the complementary type may
		/// be applied to the preview.
		/// </summary>
		private void tabControl3D_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			bool is2D = (tabControl3D.SelectedTab == tabPage2D);
			ChartTypeDescriptor selectedType = ChartTypeDescriptor.Empty;
			ListBox lb;
			lb = (is2D ? listBoxChartType3D : listBoxChartType);
			if( lb.SelectedIndex >= 0 )
				selectedType = (ChartTypeDescriptor)(lb.SelectedItem as ChartListBoxItem).Object;
			ChartArea area = wizardForm.PreviewControl.ChartAreas[0];
			area.Projection.ProjectionType = (is2D ? Graphics.ProjectionType.Identical : Graphics.ProjectionType.Orthogonal);
			if( !is2D )
				toolBarViewProperties.InitFrom( area );
			ChartTypeDescriptor complTypeDesc = ChartTypeDescriptor.GetComplementaryType( selectedType );
			UpdateTypeSelection( complTypeDesc );
		}

		#endregion

		private void checkBoxSwapAxes_CheckedChanged(object sender, System.EventArgs e)
		{
			// Writes straight to the first chart area; the WizardForm setter writes the same value
			// it just read.
			wizardForm.PreviewControl.ChartAreas[0].SwapAxesDirection = (sender as CheckBox).Checked;
		}

	}
}
