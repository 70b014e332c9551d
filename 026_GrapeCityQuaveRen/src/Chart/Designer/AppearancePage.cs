/*
 * A user control that edits a chart's look through two tabs: a palette list and a properties pane
 * for chart items, with an optional preview panel. The `Control` setter stores the chart and
 * attaches it to the preview when that panel is visible. It also turns on hit testing, hooks
 * mouse-down and syncs the list through `displayPalette`. Picking a palette writes it to the chart
 * and, outside programmatic syncs, resets each series' backdrop and palette. A left click on the
 * chart while the appearance tab is showing loads the clicked item into the properties pane.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Globalization;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for AppearancePage.
	/// </summary>
	[System.Reflection.Obfuscation(Feature="renaming",Exclude=true)]
	internal class AppearancePage : System.Windows.Forms.UserControl, IDesignerPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Hosts the chart for live preview; `setWizardMode` hides it, and then the chart is never
		/// attached here.
		/// </summary>
		private System.Windows.Forms.Panel panelPreview;

		/// <summary>
		/// Chart last passed to the `Control` setter; while null, `displayPalette` keeps the
		/// palette tab disabled.
		/// </summary>
		private SharpGraph graphControl;

		public AppearancePage()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			this.tabPageAppearance.Text = strings.AppearancePage_tabPageAppearanceText;
			this.tabPagePalette.Text = strings.AppearancePage_tabPagePaletteText;
			this.listBoxChartPalette.Items.Clear();
			// Fills the list with every `ColorPalette` value except `None` and `Iceburg`, so a
			// chart on `None` shows as an empty selection.
			foreach (ColorPalette i in (ColorPalette[])Enum.GetValues( typeof(ColorPalette)))
			{
				switch (i)
				{
					case ColorPalette.None:
					case ColorPalette.Iceburg:
						continue;
				}
				this.listBoxChartPalette.Items.Add(i);
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AppearancePage));
			this.panelPreview = new System.Windows.Forms.Panel();
			this.tabControl1 = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPagePalette = new System.Windows.Forms.TabPage();
			this.yaPanel1 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.listBoxChartPalette = new System.Windows.Forms.ListBox();
			this.tabPageAppearance = new System.Windows.Forms.TabPage();
			this.objectPropertiesPane = new GrapeCity.QuaveRen.Chart.Designer.ObjectPropertiesPane();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.tabControl1.SuspendLayout();
			this.tabPagePalette.SuspendLayout();
			this.yaPanel1.SuspendLayout();
			this.tabPageAppearance.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPreview
			// 
			this.panelPreview.AccessibleDescription = resources.GetString("panelPreview.AccessibleDescription");
			this.panelPreview.AccessibleName = resources.GetString("panelPreview.AccessibleName");
			this.panelPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("panelPreview.Anchor")));
			this.panelPreview.AutoScroll = ((bool)(resources.GetObject("panelPreview.AutoScroll")));
			this.panelPreview.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("panelPreview.AutoScrollMargin")));
			this.panelPreview.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("panelPreview.AutoScrollMinSize")));
			this.panelPreview.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelPreview.BackgroundImage")));
			this.panelPreview.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("panelPreview.Dock")));
			this.panelPreview.Enabled = ((bool)(resources.GetObject("panelPreview.Enabled")));
			this.panelPreview.Font = ((System.Drawing.Font)(resources.GetObject("panelPreview.Font")));
			this.panelPreview.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("panelPreview.ImeMode")));
			this.panelPreview.Location = ((System.Drawing.Point)(resources.GetObject("panelPreview.Location")));
			this.panelPreview.Name = "panelPreview";
			this.panelPreview.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("panelPreview.RightToLeft")));
			this.panelPreview.Size = ((System.Drawing.Size)(resources.GetObject("panelPreview.Size")));
			this.panelPreview.TabIndex = ((int)(resources.GetObject("panelPreview.TabIndex")));
			this.panelPreview.Text = resources.GetString("panelPreview.Text");
			this.panelPreview.Visible = ((bool)(resources.GetObject("panelPreview.Visible")));
			// 
			// tabControl1
			// 
			this.tabControl1.AccessibleDescription = resources.GetString("tabControl1.AccessibleDescription");
			this.tabControl1.AccessibleName = resources.GetString("tabControl1.AccessibleName");
			this.tabControl1.ActiveFrameColor = System.Drawing.Color.AliceBlue;
			this.tabControl1.Alignment = ((System.Windows.Forms.TabAlignment)(resources.GetObject("tabControl1.Alignment")));
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabControl1.Anchor")));
			this.tabControl1.Appearance = ((System.Windows.Forms.TabAppearance)(resources.GetObject("tabControl1.Appearance")));
			this.tabControl1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabControl1.BackgroundImage")));
			this.tabControl1.Controls.Add(this.tabPagePalette);
			this.tabControl1.Controls.Add(this.tabPageAppearance);
			this.tabControl1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabControl1.Dock")));
			this.tabControl1.Enabled = ((bool)(resources.GetObject("tabControl1.Enabled")));
			this.tabControl1.Font = ((System.Drawing.Font)(resources.GetObject("tabControl1.Font")));
			this.tabControl1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabControl1.ImeMode")));
			this.tabControl1.InactiveColor = System.Drawing.Color.FromArgb(((System.Byte)(125)), ((System.Byte)(165)), ((System.Byte)(224)));
			this.tabControl1.InactiveFrameColor = System.Drawing.Color.FromArgb(((System.Byte)(202)), ((System.Byte)(225)), ((System.Byte)(252)));
			this.tabControl1.ItemSize = ((System.Drawing.Size)(resources.GetObject("tabControl1.ItemSize")));
			this.tabControl1.Location = ((System.Drawing.Point)(resources.GetObject("tabControl1.Location")));
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.OutlineColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.tabControl1.Padding = ((System.Drawing.Point)(resources.GetObject("tabControl1.Padding")));
			this.tabControl1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabControl1.RightToLeft")));
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.ShowToolTips = ((bool)(resources.GetObject("tabControl1.ShowToolTips")));
			this.tabControl1.Size = ((System.Drawing.Size)(resources.GetObject("tabControl1.Size")));
			this.tabControl1.TabIndex = ((int)(resources.GetObject("tabControl1.TabIndex")));
			this.tabControl1.Text = resources.GetString("tabControl1.Text");
			this.tabControl1.TextColor = System.Drawing.Color.Black;
			this.tabControl1.Visible = ((bool)(resources.GetObject("tabControl1.Visible")));
			// 
			// tabPagePalette
			// 
			this.tabPagePalette.AccessibleDescription = resources.GetString("tabPagePalette.AccessibleDescription");
			this.tabPagePalette.AccessibleName = resources.GetString("tabPagePalette.AccessibleName");
			this.tabPagePalette.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPagePalette.Anchor")));
			this.tabPagePalette.AutoScroll = ((bool)(resources.GetObject("tabPagePalette.AutoScroll")));
			this.tabPagePalette.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPagePalette.AutoScrollMargin")));
			this.tabPagePalette.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPagePalette.AutoScrollMinSize")));
			this.tabPagePalette.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPagePalette.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPagePalette.BackgroundImage")));
			this.tabPagePalette.Controls.Add(this.yaPanel1);
			this.tabPagePalette.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPagePalette.Dock")));
			this.tabPagePalette.DockPadding.All = 8;
			this.tabPagePalette.Enabled = ((bool)(resources.GetObject("tabPagePalette.Enabled")));
			this.tabPagePalette.Font = ((System.Drawing.Font)(resources.GetObject("tabPagePalette.Font")));
			this.tabPagePalette.ImageIndex = ((int)(resources.GetObject("tabPagePalette.ImageIndex")));
			this.tabPagePalette.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPagePalette.ImeMode")));
			this.tabPagePalette.Location = ((System.Drawing.Point)(resources.GetObject("tabPagePalette.Location")));
			this.tabPagePalette.Name = "tabPagePalette";
			this.tabPagePalette.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPagePalette.RightToLeft")));
			this.tabPagePalette.Size = ((System.Drawing.Size)(resources.GetObject("tabPagePalette.Size")));
			this.tabPagePalette.TabIndex = ((int)(resources.GetObject("tabPagePalette.TabIndex")));
			this.tabPagePalette.Text = resources.GetString("tabPagePalette.Text");
			this.tabPagePalette.ToolTipText = resources.GetString("tabPagePalette.ToolTipText");
			this.tabPagePalette.Visible = ((bool)(resources.GetObject("tabPagePalette.Visible")));
			// 
			// yaPanel1
			// 
			this.yaPanel1.AccessibleDescription = resources.GetString("yaPanel1.AccessibleDescription");
			this.yaPanel1.AccessibleName = resources.GetString("yaPanel1.AccessibleName");
			this.yaPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("yaPanel1.Anchor")));
			this.yaPanel1.AutoScroll = ((bool)(resources.GetObject("yaPanel1.AutoScroll")));
			this.yaPanel1.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("yaPanel1.AutoScrollMargin")));
			this.yaPanel1.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("yaPanel1.AutoScrollMinSize")));
			this.yaPanel1.BackColor = System.Drawing.Color.AliceBlue;
			this.yaPanel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("yaPanel1.BackgroundImage")));
			this.yaPanel1.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(45)), ((System.Byte)(150)));
			this.yaPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.yaPanel1.BorderWidth = 1;
			this.yaPanel1.Controls.Add(this.listBoxChartPalette);
			this.yaPanel1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("yaPanel1.Dock")));
			this.yaPanel1.Enabled = ((bool)(resources.GetObject("yaPanel1.Enabled")));
			this.yaPanel1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(3)), ((System.Byte)(56)), ((System.Byte)(147)));
			this.yaPanel1.Expandable = false;
			this.yaPanel1.Font = ((System.Drawing.Font)(resources.GetObject("yaPanel1.Font")));
			this.yaPanel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.yaPanel1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("yaPanel1.ImeMode")));
			this.yaPanel1.Location = ((System.Drawing.Point)(resources.GetObject("yaPanel1.Location")));
			this.yaPanel1.Name = "yaPanel1";
			this.yaPanel1.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.yaPanel1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("yaPanel1.RightToLeft")));
			this.yaPanel1.Size = ((System.Drawing.Size)(resources.GetObject("yaPanel1.Size")));
			this.yaPanel1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(89)), ((System.Byte)(135)), ((System.Byte)(214)));
			this.yaPanel1.TabIndex = ((int)(resources.GetObject("yaPanel1.TabIndex")));
			this.yaPanel1.TabStop = false;
			this.yaPanel1.Text = resources.GetString("yaPanel1.Text");
			this.yaPanel1.TitleColor = System.Drawing.Color.White;
			this.yaPanel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.yaPanel1.Visible = ((bool)(resources.GetObject("yaPanel1.Visible")));
			// 
			// listBoxChartPalette
			// 
			this.listBoxChartPalette.AccessibleDescription = resources.GetString("listBoxChartPalette.AccessibleDescription");
			this.listBoxChartPalette.AccessibleName = resources.GetString("listBoxChartPalette.AccessibleName");
			this.listBoxChartPalette.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("listBoxChartPalette.Anchor")));
			this.listBoxChartPalette.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("listBoxChartPalette.BackgroundImage")));
			this.listBoxChartPalette.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.listBoxChartPalette.ColumnWidth = ((int)(resources.GetObject("listBoxChartPalette.ColumnWidth")));
			this.listBoxChartPalette.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("listBoxChartPalette.Dock")));
			this.listBoxChartPalette.Enabled = ((bool)(resources.GetObject("listBoxChartPalette.Enabled")));
			this.listBoxChartPalette.Font = ((System.Drawing.Font)(resources.GetObject("listBoxChartPalette.Font")));
			this.listBoxChartPalette.HorizontalExtent = ((int)(resources.GetObject("listBoxChartPalette.HorizontalExtent")));
			this.listBoxChartPalette.HorizontalScrollbar = ((bool)(resources.GetObject("listBoxChartPalette.HorizontalScrollbar")));
			this.listBoxChartPalette.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("listBoxChartPalette.ImeMode")));
			this.listBoxChartPalette.IntegralHeight = ((bool)(resources.GetObject("listBoxChartPalette.IntegralHeight")));
			this.listBoxChartPalette.ItemHeight = ((int)(resources.GetObject("listBoxChartPalette.ItemHeight")));
			this.listBoxChartPalette.Location = ((System.Drawing.Point)(resources.GetObject("listBoxChartPalette.Location")));
			this.listBoxChartPalette.Name = "listBoxChartPalette";
			this.listBoxChartPalette.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("listBoxChartPalette.RightToLeft")));
			this.listBoxChartPalette.ScrollAlwaysVisible = ((bool)(resources.GetObject("listBoxChartPalette.ScrollAlwaysVisible")));
			this.listBoxChartPalette.Size = ((System.Drawing.Size)(resources.GetObject("listBoxChartPalette.Size")));
			this.listBoxChartPalette.TabIndex = ((int)(resources.GetObject("listBoxChartPalette.TabIndex")));
			this.listBoxChartPalette.Visible = ((bool)(resources.GetObject("listBoxChartPalette.Visible")));
			this.listBoxChartPalette.SelectedIndexChanged += new System.EventHandler(this.listBoxChartPalette_SelectedIndexChanged);
			// 
			// tabPageAppearance
			// 
			this.tabPageAppearance.AccessibleDescription = resources.GetString("tabPageAppearance.AccessibleDescription");
			this.tabPageAppearance.AccessibleName = resources.GetString("tabPageAppearance.AccessibleName");
			this.tabPageAppearance.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("tabPageAppearance.Anchor")));
			this.tabPageAppearance.AutoScroll = ((bool)(resources.GetObject("tabPageAppearance.AutoScroll")));
			this.tabPageAppearance.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("tabPageAppearance.AutoScrollMargin")));
			this.tabPageAppearance.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("tabPageAppearance.AutoScrollMinSize")));
			this.tabPageAppearance.BackColor = System.Drawing.Color.AliceBlue;
			this.tabPageAppearance.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPageAppearance.BackgroundImage")));
			this.tabPageAppearance.Controls.Add(this.objectPropertiesPane);
			this.tabPageAppearance.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("tabPageAppearance.Dock")));
			this.tabPageAppearance.DockPadding.All = 4;
			this.tabPageAppearance.Enabled = ((bool)(resources.GetObject("tabPageAppearance.Enabled")));
			this.tabPageAppearance.Font = ((System.Drawing.Font)(resources.GetObject("tabPageAppearance.Font")));
			this.tabPageAppearance.ImageIndex = ((int)(resources.GetObject("tabPageAppearance.ImageIndex")));
			this.tabPageAppearance.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("tabPageAppearance.ImeMode")));
			this.tabPageAppearance.Location = ((System.Drawing.Point)(resources.GetObject("tabPageAppearance.Location")));
			this.tabPageAppearance.Name = "tabPageAppearance";
			this.tabPageAppearance.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("tabPageAppearance.RightToLeft")));
			this.tabPageAppearance.Size = ((System.Drawing.Size)(resources.GetObject("tabPageAppearance.Size")));
			this.tabPageAppearance.TabIndex = ((int)(resources.GetObject("tabPageAppearance.TabIndex")));
			this.tabPageAppearance.Text = resources.GetString("tabPageAppearance.Text");
			this.tabPageAppearance.ToolTipText = resources.GetString("tabPageAppearance.ToolTipText");
			this.tabPageAppearance.Visible = ((bool)(resources.GetObject("tabPageAppearance.Visible")));
			// 
			// objectPropertiesPane
			// 
			this.objectPropertiesPane.AccessibleDescription = resources.GetString("objectPropertiesPane.AccessibleDescription");
			this.objectPropertiesPane.AccessibleName = resources.GetString("objectPropertiesPane.AccessibleName");
			this.objectPropertiesPane.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("objectPropertiesPane.Anchor")));
			this.objectPropertiesPane.AutoScroll = ((bool)(resources.GetObject("objectPropertiesPane.AutoScroll")));
			this.objectPropertiesPane.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("objectPropertiesPane.AutoScrollMargin")));
			this.objectPropertiesPane.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("objectPropertiesPane.AutoScrollMinSize")));
			this.objectPropertiesPane.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("objectPropertiesPane.BackgroundImage")));
			this.objectPropertiesPane.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("objectPropertiesPane.Dock")));
			this.objectPropertiesPane.DockPadding.Bottom = 1;
			this.objectPropertiesPane.Enabled = ((bool)(resources.GetObject("objectPropertiesPane.Enabled")));
			this.objectPropertiesPane.Font = ((System.Drawing.Font)(resources.GetObject("objectPropertiesPane.Font")));
			this.objectPropertiesPane.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("objectPropertiesPane.ImeMode")));
			this.objectPropertiesPane.Location = ((System.Drawing.Point)(resources.GetObject("objectPropertiesPane.Location")));
			this.objectPropertiesPane.Name = "objectPropertiesPane";
			this.objectPropertiesPane.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("objectPropertiesPane.RightToLeft")));
			this.objectPropertiesPane.SelectedObject = null;
			this.objectPropertiesPane.Size = ((System.Drawing.Size)(resources.GetObject("objectPropertiesPane.Size")));
			this.objectPropertiesPane.TabIndex = ((int)(resources.GetObject("objectPropertiesPane.TabIndex")));
			this.objectPropertiesPane.Visible = ((bool)(resources.GetObject("objectPropertiesPane.Visible")));
			// 
			// splitter1
			// 
			this.splitter1.AccessibleDescription = resources.GetString("splitter1.AccessibleDescription");
			this.splitter1.AccessibleName = resources.GetString("splitter1.AccessibleName");
			this.splitter1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("splitter1.Anchor")));
			this.splitter1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitter1.BackgroundImage")));
			this.splitter1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("splitter1.Dock")));
			this.splitter1.Enabled = ((bool)(resources.GetObject("splitter1.Enabled")));
			this.splitter1.Font = ((System.Drawing.Font)(resources.GetObject("splitter1.Font")));
			this.splitter1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("splitter1.ImeMode")));
			this.splitter1.Location = ((System.Drawing.Point)(resources.GetObject("splitter1.Location")));
			this.splitter1.MinExtra = ((int)(resources.GetObject("splitter1.MinExtra")));
			this.splitter1.MinSize = ((int)(resources.GetObject("splitter1.MinSize")));
			this.splitter1.Name = "splitter1";
			this.splitter1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("splitter1.RightToLeft")));
			this.splitter1.Size = ((System.Drawing.Size)(resources.GetObject("splitter1.Size")));
			this.splitter1.TabIndex = ((int)(resources.GetObject("splitter1.TabIndex")));
			this.splitter1.TabStop = false;
			this.splitter1.Visible = ((bool)(resources.GetObject("splitter1.Visible")));
			// 
			// AppearancePage
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.panelPreview);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.tabControl1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "AppearancePage";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.tabControl1.ResumeLayout(false);
			this.tabPagePalette.ResumeLayout(false);
			this.yaPanel1.ResumeLayout(false);
			this.tabPageAppearance.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private GrapeCity.QuaveRen.Chart.Designer.TabControlEx tabControl1;
		private System.Windows.Forms.TabPage tabPagePalette;
		private System.Windows.Forms.TabPage tabPageAppearance;
		private GrapeCity.QuaveRen.Chart.Designer.YaPanel yaPanel1;
		private ListBox listBoxChartPalette;
		private GrapeCity.QuaveRen.Chart.Designer.ObjectPropertiesPane objectPropertiesPane;
		private System.Windows.Forms.Splitter splitter1;
		
		#region gettersetters
		public CollectionEditor CollMgr
		{
			set{}
		}

		public ChartDesignerForm Form
		{
			set
			{
			}
		}

		public SharpGraph Control
		{
			set 
			{
				graphControl = value;
				// Attaches only while the preview is visible, so in wizard mode the chart stays
				// with its current parent.
				if (this.panelPreview.Visible)
					UiUtil.AttachControl(panelPreview,graphControl);
				if (graphControl != null)
				{
					// Hit testing is forced so that `HitTest` in `control_MouseDown` can resolve
					// clicked items.
					graphControl.UIOptions |= UIOptions.ForceHitTesting;
					graphControl.MouseDown += new MouseEventHandler(control_MouseDown);
				}
				objectPropertiesPane.SetGraphControl(graphControl);
				displayPalette();
			}
		}

		public void OnCollectionChange(CollectionType type)
		{
		}

		public void OnSelectionChange(object selectedItem)
		{
		}

		public void OnItemAddEvent(out object newItem)
		{
			newItem = null;
		}

		public bool ActivateItem(System.Collections.ArrayList parentCollection)
		{
			return false;
		}
		#endregion

		private void control_MouseDown(object sender, MouseEventArgs e)
		{
			// Clicks count only on the appearance tab and only with the left button.
			if (this.tabPageAppearance != this.tabControl1.SelectedTab
				|| e.Button != MouseButtons.Left)
				return;
			HitTest ht = graphControl.HitTest(e.X,e.Y);
			if (ht != null && ht.Item != null)
			{
				this.objectPropertiesPane.SelectedObject = ht.Item;
				return;
			}
			// A click on empty chart area, or one that finds no item, clears the pane.
			this.objectPropertiesPane.SelectedObject = null;
		}
		
		private bool isWizardMode;
		protected void setWizardMode()
		{
			isWizardMode = true;
			// The chained assignment hides both the preview and its splitter, so the tabs take the
			// whole page.
			this.panelPreview.Visible = this.splitter1.Visible = !isWizardMode;
			this.tabControl1.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// Set while `displayPalette` changes the selection itself, so
		/// `listBoxChartPalette_SelectedIndexChanged` stores the palette but skips the per-series
		/// reset.
		/// </summary>
		private bool dontResetPalette = false;
		private void displayPalette()
		{
			tabPagePalette.Enabled = graphControl != null;
			if (tabPagePalette.Enabled)
			{
				bool OverrideDefinedPalette = false;
				// A series with its own backdrop means the chart palette is not in force, so no
				// list item is shown selected.
				foreach (Series ser in graphControl.Series)
				{
					if (ser.Backdrop != null)
					{
						OverrideDefinedPalette = true;
						break;
					}
				}
				dontResetPalette = true;
				if (graphControl.ColorPalette == ColorPalette.None
					|| OverrideDefinedPalette)
					listBoxChartPalette.ClearSelected();
				else
					listBoxChartPalette.SelectedItem = graphControl.ColorPalette;
				dontResetPalette = false;
			}
		}

		private void listBoxChartPalette_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// `ClearSelected` raises this event with no item, which must not write anything to the
			// chart.
			if (listBoxChartPalette.SelectedItem == null)
				return;
			graphControl.ColorPalette = (ColorPalette)listBoxChartPalette.SelectedItem;
			if (!dontResetPalette)
			{
				try 
				{
					foreach(Series ser in graphControl.Series)
					{
						if (ser.Backdrop != null)
						{
							ser.Backdrop = null;
						}
						// Doughnut and Doughnut3D series take the chosen chart palette and other
						// types are set to `None`: a Doughnut3D series gets the choice and a
						// bar-style series gets `None`.
						ColorPalette colorPalette = 
							(ser.Type == ChartType.Doughnut || ser.Type == ChartType.Doughnut3D)
								? graphControl.ColorPalette
								: ColorPalette.None;
						if (ser.ColorPalette != colorPalette)
							ser.ColorPalette = colorPalette;
					}
					// Re-syncs the list; `displayPalette` sets `dontResetPalette`, so the event it
					// raises does not run this reset again.
					displayPalette();
				}
				catch
				{
				}				
			}
		}
	}
}
