/*
 * Edits one chart legend at a time inside the chart designer. The host hands over the collection
 * editor and the graph, and setting the graph fills the dock-to list with its chart areas.
 * OnSelectionChange loads a selected Legend into the controls and enables the tabs. Most control
 * handlers then write their value straight back to that legend through the shared _item field.
 * OnItemAddEvent builds new legends, and ActivateItem takes a legend off the end of an item path
 * and selects it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages
{
	internal class LegendsPage : UserControl, IDesignerItemHost
	{
		private FlatTextBox textBoxName;
		private Label labelName;
		private YaPanel panelCaption;
		private Toolbars.ToolBarFont tbarFont;
		private YaPanel panelPosition;
		private FlatComboBox comboBoxDockTo;
		private Label label2;
		private Label label1;
		private CheckBox cbInsideArea;
		private CheckBox cbVisible;
		private FlatComboBox comboBoxAlign;
		private Label label4;
		private FlatNumericUpDown nudMarginX;
		private FlatNumericUpDown nudMarginY;
		private RadioButton rbStyleColumn;
		private RadioButton rbStyleRow;
		private RadioButton rbStyleTable;
		private Label label5;
		private FlatNumericUpDown nudRows;
		private FlatNumericUpDown nudColumns;
		private Label label6;
		private YaPanel panelGridLayout;
		private Controls.TabControlEx tabControlProperties;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPageTitles;
		private YaPanel panelHeader;
		private YaPanel panel1;
		private FlatTextBox textBoxFooter;
		private Toolbars.ToolBarFont toolBarFontFooter;
		private FlatTextBox textBoxHeader;
		private Toolbars.ToolBarFont toolBarFontHeader;
		private CheckBox checkBoxFooterVisible;
		private CheckBox checkBoxHeaderVisible;
		private System.ComponentModel.Container components = null;

		public LegendsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			LocalizeComponent();
			// The tabs stay disabled until OnSelectionChange receives a Legend, so the handlers
			// that use _item without a null check don't run before an item exists.
			tabControlProperties.Enabled = false;

			comboBoxAlign.Items.Clear();

			// The nine alignments are listed row by row, from the top to the bottom of a 3x3 grid.
			// Each is wrapped with its enum type so the combo can show it and hand back the typed
			// value.
			Alignment[] alignments = { Alignment.TopLeft, Alignment.Top, Alignment.TopRight
										 , Alignment.Left, Alignment.Center, Alignment.Right
										 , Alignment.BottomLeft, Alignment.Bottom, Alignment.BottomRight };
			foreach (Alignment alignment in alignments)
				comboBoxAlign.Items.Add(new UiHelpers.TypedValueWrapper(alignment, typeof(Alignment)));
		}

		/// <summary>
		/// This runs after InitializeComponent, so these localized texts replace any text that
		/// ApplyResources set.
		/// </summary>
		private void LocalizeComponent()
		{
			cbInsideArea.Text = Globalization.strings.InsideArea;
			cbVisible.Text = Globalization.strings.Visible;
			checkBoxFooterVisible.Text = Globalization.strings.FooterVisible;
			checkBoxHeaderVisible.Text = Globalization.strings.HeaderVisible;
			label1.Text = Globalization.strings.Align;
			label2.Text = Globalization.strings.DockTo;
			label4.Text = Globalization.strings.LegendSpace;
			label5.Text = Globalization.strings.Rows;
			label6.Text = Globalization.strings.Columns;
			panel1.Text = Globalization.strings.FooterText;
			panelCaption.Text = Globalization.strings.Caption;
			panelGridLayout.Text = Globalization.strings.GridLayout;
			panelHeader.Text = Globalization.strings.HeaderText;
			panelPosition.Text = Globalization.strings.Position;
			labelName.Text = Globalization.strings.Name;
			rbStyleColumn.Text = Globalization.strings.LayoutStyleColumn;
			rbStyleRow.Text = Globalization.strings.LayoutStyleRow;
			rbStyleTable.Text = Globalization.strings.LayoutStyleTable;
			tabPage1.Text = Globalization.strings.LegendProperties;
			tabPageTitles.Text = Globalization.strings.LegendTitle;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LegendsPage));
            this.panelGridLayout = new YaPanel();
            this.rbStyleColumn = new System.Windows.Forms.RadioButton();
            this.rbStyleRow = new System.Windows.Forms.RadioButton();
            this.rbStyleTable = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.nudRows = new FlatNumericUpDown();
            this.nudColumns = new FlatNumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.textBoxName = new FlatTextBox();
            this.labelName = new System.Windows.Forms.Label();
            this.panelCaption = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.tbarFont = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
            this.panelPosition = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.nudMarginY = new FlatNumericUpDown();
            this.nudMarginX = new FlatNumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxDockTo = new FlatComboBox();
            this.comboBoxAlign = new FlatComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbInsideArea = new System.Windows.Forms.CheckBox();
            this.cbVisible = new System.Windows.Forms.CheckBox();
            this.tabControlProperties = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPageTitles = new System.Windows.Forms.TabPage();
            this.panel1 = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.textBoxFooter = new FlatTextBox();
            this.toolBarFontFooter = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
            this.checkBoxFooterVisible = new System.Windows.Forms.CheckBox();
            this.panelHeader = new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();
            this.textBoxHeader = new FlatTextBox();
            this.toolBarFontHeader = new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();
            this.checkBoxHeaderVisible = new System.Windows.Forms.CheckBox();
            this.panelGridLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumns)).BeginInit();
            this.panelCaption.SuspendLayout();
            this.panelPosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMarginY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMarginX)).BeginInit();
            this.tabControlProperties.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPageTitles.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelGridLayout
            // 
            resources.ApplyResources(this.panelGridLayout, "panelGridLayout");
            this.panelGridLayout.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.panelGridLayout.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelGridLayout.BorderWidth = 1;
            this.panelGridLayout.Controls.Add(this.rbStyleColumn);
            this.panelGridLayout.Controls.Add(this.rbStyleRow);
            this.panelGridLayout.Controls.Add(this.rbStyleTable);
            this.panelGridLayout.Controls.Add(this.label5);
            this.panelGridLayout.Controls.Add(this.nudRows);
            this.panelGridLayout.Controls.Add(this.nudColumns);
            this.panelGridLayout.Controls.Add(this.label6);
            this.panelGridLayout.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panelGridLayout.Expandable = false;
            this.panelGridLayout.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelGridLayout.Name = "panelGridLayout";
            this.panelGridLayout.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelGridLayout.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelGridLayout.TabStop = false;
            this.panelGridLayout.TitleColor = System.Drawing.Color.White;
            this.panelGridLayout.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // rbStyleColumn
            // 
            resources.ApplyResources(this.rbStyleColumn, "rbStyleColumn");
            this.rbStyleColumn.Name = "rbStyleColumn";
            this.rbStyleColumn.CheckedChanged += new System.EventHandler(this.rbStyleColumn_CheckedChanged);
            // 
            // rbStyleRow
            // 
            resources.ApplyResources(this.rbStyleRow, "rbStyleRow");
            this.rbStyleRow.Name = "rbStyleRow";
            this.rbStyleRow.CheckedChanged += new System.EventHandler(this.rbStyleRow_CheckedChanged);
            // 
            // rbStyleTable
            // 
            resources.ApplyResources(this.rbStyleTable, "rbStyleTable");
            this.rbStyleTable.Name = "rbStyleTable";
            this.rbStyleTable.CheckedChanged += new System.EventHandler(this.rbStyleTable_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // nudRows
            // 
            resources.ApplyResources(this.nudRows, "nudRows");
            this.nudRows.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudRows.Name = "nudRows";
            this.nudRows.ValueChanged += new System.EventHandler(this.nudRows_ValueChanged);
            this.nudRows.Validated += new System.EventHandler(this.nudRows_ValueChanged);
            // 
            // nudColumns
            // 
            resources.ApplyResources(this.nudColumns, "nudColumns");
            this.nudColumns.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.nudColumns.Name = "nudColumns";
            this.nudColumns.ValueChanged += new System.EventHandler(this.nudColumns_ValueChanged);
            this.nudColumns.Validated += new System.EventHandler(this.nudColumns_ValueChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // textBoxName
            // 
            resources.ApplyResources(this.textBoxName, "textBoxName");
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Validated += new System.EventHandler(this.textBoxName_Validated);
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            // 
            // panelCaption
            // 
            resources.ApplyResources(this.panelCaption, "panelCaption");
            this.panelCaption.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.panelCaption.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCaption.BorderWidth = 1;
            this.panelCaption.Controls.Add(this.tbarFont);
            this.panelCaption.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panelCaption.Expandable = false;
            this.panelCaption.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelCaption.Name = "panelCaption";
            this.panelCaption.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelCaption.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelCaption.TabStop = false;
            this.panelCaption.TitleColor = System.Drawing.Color.White;
            this.panelCaption.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // tbarFont
            // 
            resources.ApplyResources(this.tbarFont, "tbarFont");
            this.tbarFont.IsStyleAvailable = false;
            this.tbarFont.Name = "tbarFont";
            // 
            // panelPosition
            // 
            this.panelPosition.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.panelPosition.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPosition.BorderWidth = 1;
            this.panelPosition.Controls.Add(this.nudMarginY);
            this.panelPosition.Controls.Add(this.nudMarginX);
            this.panelPosition.Controls.Add(this.label4);
            this.panelPosition.Controls.Add(this.comboBoxDockTo);
            this.panelPosition.Controls.Add(this.comboBoxAlign);
            this.panelPosition.Controls.Add(this.label2);
            this.panelPosition.Controls.Add(this.label1);
            this.panelPosition.Controls.Add(this.cbInsideArea);
            this.panelPosition.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panelPosition.Expandable = false;
            this.panelPosition.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            resources.ApplyResources(this.panelPosition, "panelPosition");
            this.panelPosition.Name = "panelPosition";
            this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelPosition.TabStop = false;
            this.panelPosition.TitleColor = System.Drawing.Color.White;
            this.panelPosition.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // nudMarginY
            // 
            this.nudMarginY.Increment = new decimal(new int[] {
            4,
            0,
            0,
            0});
            resources.ApplyResources(this.nudMarginY, "nudMarginY");
            this.nudMarginY.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.nudMarginY.Name = "nudMarginY";
            this.nudMarginY.ValueChanged += new System.EventHandler(this.nudMarginY_ValueChanged);
            this.nudMarginY.Validated += new System.EventHandler(this.nudMarginY_ValueChanged);
            // 
            // nudMarginX
            // 
            this.nudMarginX.Increment = new decimal(new int[] {
            4,
            0,
            0,
            0});
            resources.ApplyResources(this.nudMarginX, "nudMarginX");
            this.nudMarginX.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.nudMarginX.Name = "nudMarginX";
            this.nudMarginX.ValueChanged += new System.EventHandler(this.nudMarginX_ValueChanged);
            this.nudMarginX.Validated += new System.EventHandler(this.nudMarginX_ValueChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // comboBoxDockTo
            // 
            this.comboBoxDockTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxDockTo, "comboBoxDockTo");
            this.comboBoxDockTo.Name = "comboBoxDockTo";
            this.comboBoxDockTo.SelectedIndexChanged += new System.EventHandler(this.comboBoxDockTo_SelectedIndexChanged);
            // 
            // comboBoxAlign
            // 
            this.comboBoxAlign.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxAlign, "comboBoxAlign");
            this.comboBoxAlign.Name = "comboBoxAlign";
            this.comboBoxAlign.SelectedIndexChanged += new System.EventHandler(this.comboBoxAlign_SelectedIndexChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbInsideArea
            // 
            resources.ApplyResources(this.cbInsideArea, "cbInsideArea");
            this.cbInsideArea.Name = "cbInsideArea";
            this.cbInsideArea.CheckedChanged += new System.EventHandler(this.cbInsideArea_CheckedChanged);
            // 
            // cbVisible
            // 
            resources.ApplyResources(this.cbVisible, "cbVisible");
            this.cbVisible.Name = "cbVisible";
            this.cbVisible.CheckedChanged += new System.EventHandler(this.cbVisible_CheckedChanged);
            // 
            // tabControlProperties
            // 
            this.tabControlProperties.ActiveFrameColor = System.Drawing.Color.AliceBlue;
            resources.ApplyResources(this.tabControlProperties, "tabControlProperties");
            this.tabControlProperties.Controls.Add(this.tabPage1);
            this.tabControlProperties.Controls.Add(this.tabPageTitles);
            this.tabControlProperties.InactiveColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(165)))), ((int)(((byte)(224)))));
            this.tabControlProperties.InactiveFrameColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(225)))), ((int)(((byte)(252)))));
            this.tabControlProperties.Name = "tabControlProperties";
            this.tabControlProperties.OutlineColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.tabControlProperties.SelectedIndex = 0;
            this.tabControlProperties.TextColor = System.Drawing.Color.Black;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.AliceBlue;
            this.tabPage1.Controls.Add(this.panelCaption);
            this.tabPage1.Controls.Add(this.panelPosition);
            this.tabPage1.Controls.Add(this.panelGridLayout);
            this.tabPage1.Controls.Add(this.cbVisible);
            this.tabPage1.Controls.Add(this.textBoxName);
            this.tabPage1.Controls.Add(this.labelName);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            // 
            // tabPageTitles
            // 
            this.tabPageTitles.BackColor = System.Drawing.Color.AliceBlue;
            this.tabPageTitles.Controls.Add(this.panel1);
            this.tabPageTitles.Controls.Add(this.panelHeader);
            resources.ApplyResources(this.tabPageTitles, "tabPageTitles");
            this.tabPageTitles.Name = "tabPageTitles";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.BorderWidth = 1;
            this.panel1.Controls.Add(this.textBoxFooter);
            this.panel1.Controls.Add(this.toolBarFontFooter);
            this.panel1.Controls.Add(this.checkBoxFooterVisible);
            this.panel1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panel1.Expandable = false;
            this.panel1.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panel1.Name = "panel1";
            this.panel1.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panel1.TabStop = false;
            this.panel1.TitleColor = System.Drawing.Color.White;
            this.panel1.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // textBoxFooter
            // 
            resources.ApplyResources(this.textBoxFooter, "textBoxFooter");
            this.textBoxFooter.Name = "textBoxFooter";
            this.textBoxFooter.TextChanged += new System.EventHandler(this.textBoxFooter_TextChanged);
            // 
            // toolBarFontFooter
            // 
            resources.ApplyResources(this.toolBarFontFooter, "toolBarFontFooter");
            this.toolBarFontFooter.IsStyleAvailable = false;
            this.toolBarFontFooter.Name = "toolBarFontFooter";
            // 
            // checkBoxFooterVisible
            // 
            resources.ApplyResources(this.checkBoxFooterVisible, "checkBoxFooterVisible");
            this.checkBoxFooterVisible.Name = "checkBoxFooterVisible";
            this.checkBoxFooterVisible.CheckedChanged += new System.EventHandler(this.checkBoxFooterVisible_CheckedChanged);
            // 
            // panelHeader
            // 
            resources.ApplyResources(this.panelHeader, "panelHeader");
            this.panelHeader.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this.panelHeader.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHeader.BorderWidth = 1;
            this.panelHeader.Controls.Add(this.textBoxHeader);
            this.panelHeader.Controls.Add(this.toolBarFontHeader);
            this.panelHeader.Controls.Add(this.checkBoxHeaderVisible);
            this.panelHeader.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(3)))), ((int)(((byte)(56)))), ((int)(((byte)(147)))));
            this.panelHeader.Expandable = false;
            this.panelHeader.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.PanelState = GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Pinned;
            this.panelHeader.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
            this.panelHeader.TabStop = false;
            this.panelHeader.TitleColor = System.Drawing.Color.White;
            this.panelHeader.TitleFont = new System.Drawing.Font("Tahoma", 8F);
            // 
            // textBoxHeader
            // 
            resources.ApplyResources(this.textBoxHeader, "textBoxHeader");
            this.textBoxHeader.Name = "textBoxHeader";
            this.textBoxHeader.TextChanged += new System.EventHandler(this.textBoxHeader_TextChanged);
            // 
            // toolBarFontHeader
            // 
            resources.ApplyResources(this.toolBarFontHeader, "toolBarFontHeader");
            this.toolBarFontHeader.IsStyleAvailable = false;
            this.toolBarFontHeader.Name = "toolBarFontHeader";
            // 
            // checkBoxHeaderVisible
            // 
            resources.ApplyResources(this.checkBoxHeaderVisible, "checkBoxHeaderVisible");
            this.checkBoxHeaderVisible.Name = "checkBoxHeaderVisible";
            this.checkBoxHeaderVisible.CheckedChanged += new System.EventHandler(this.checkBoxHeaderVisible_CheckedChanged);
            // 
            // LegendsPage
            // 
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.Controls.Add(this.tabControlProperties);
            this.Name = "LegendsPage";
            resources.ApplyResources(this, "$this");
            this.panelGridLayout.ResumeLayout(false);
            this.panelGridLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudRows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudColumns)).EndInit();
            this.panelCaption.ResumeLayout(false);
            this.panelPosition.ResumeLayout(false);
            this.panelPosition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudMarginY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMarginX)).EndInit();
            this.tabControlProperties.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPageTitles.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		#region IDesignerItemHost Members
		/// <summary>
		/// Used to make unique names for new legends, refresh renamed items and select items; each
		/// use checks it for null.
		/// </summary>
		CollectionEditor _collMgr;
		public CollectionEditor CollMgr
		{
			set
			{ _collMgr = value; }
		}
		/// <summary>
		/// The designer form is accepted but not kept.
		/// </summary>
		public ChartDesignerForm Form
		{
			set { }
		}

		SharpGraph _graph;
		public SharpGraph Control
		{
			// Refills the dock-to list from the graph's chart areas each time a graph is set.
			set 
			{
				_graph = value;

				UiHelpers.PopulateComboBox(_graph.ChartAreas, comboBoxDockTo, true);
			}
		}

		/// <summary>
		/// Only chart area changes matter here, because they change what the dock-to list can
		/// offer.
		/// </summary>
		public void OnCollectionChange(CollectionType type)
		{
			switch (type)
			{
				case CollectionType.ChartAreas:
					if (_graph != null)
					{
						UiHelpers.PopulateComboBox(_graph.ChartAreas, comboBoxDockTo, true);
					}
					break;
			}
		}

		Legend _item = null;
		public void OnSelectionChange(object selectedItem)
		{
			// Selecting the same object again skips the reload. The cast forces a reference
			// comparison.
			if ((object)_item == selectedItem) return;

			// A selection that isn't a Legend makes _item null, which disables the tabs but leaves
			// the last legend's values on screen.
			_item = selectedItem as Legend;
			tabControlProperties.Enabled = _item != null;

			if (_item != null)
			{
				cbVisible.Checked = _item.Visible;
				cbInsideArea.Checked = _item.DockInsideArea;
				textBoxName.Text = _item.Name;
				tbarFont.InitFrom(_item.LabelsFont);

				// A new wrapper is assigned, so the combo finds the matching entry only if
				// wrappers compare equal by value.
				comboBoxAlign.SelectedItem = new UiHelpers.TypedValueWrapper(_item.Alignment, typeof(Alignment));

				// A dock area that isn't in the list, or a null one, falls back to the first
				// entry.
				if (_item.DockArea != null && 
					comboBoxDockTo.Items.Contains(_item.DockArea))
				{
					comboBoxDockTo.SelectedItem = _item.DockArea;
				}
				else
				{
					comboBoxDockTo.SelectedIndex = 0;
				}

				// Margins can be edited only while the legend is docked inside its area.
				nudMarginX.Enabled = nudMarginY.Enabled = _item.DockInsideArea;
				nudMarginX.Value = _item.MarginX;
				nudMarginY.Value = _item.MarginY;

				// Dropping both minimums to 0 first lets the next two lines assign a zero count. A
				// NumericUpDown throws if its Value is set below Minimum.
				nudRows.Minimum = nudColumns.Minimum = 0;
				nudRows.Value = _item.GridLayout.Rows;
				nudColumns.Value = _item.GridLayout.Columns;
				// The style follows the stored counts. Rows=0, Columns=3 gives column style;
				// Rows=2, Columns=0 gives row style; 2 and 3 give table style. Rows=0, Columns=0
				// also gives column style, and its handler then raises the columns to 1.
				if (_item.GridLayout.Rows == 0)
				{
					rbStyleColumn.Checked = true;
				}
				else if (_item.GridLayout.Columns == 0)
				{
					rbStyleRow.Checked = true;
				}
				else
				{
					rbStyleTable.Checked = true;
				}
				// A style kept from the previous legend runs no handler, so its minimum is set again.
				nudRows.Minimum = rbStyleRow.Checked ? 1 : 0;
				nudColumns.Minimum = rbStyleColumn.Checked ? 1 : 0;

				checkBoxHeaderVisible.Checked = _item.Header.Visible;
				textBoxHeader.Text = _item.Header.Text;
				toolBarFontHeader.InitFrom(_item.Header);

				checkBoxFooterVisible.Checked = _item.Footer.Visible;
				textBoxFooter.Text = _item.Footer.Text;
				toolBarFontFooter.InitFrom(_item.Footer);
			}
		}

		/// <summary>
		/// New legends are visible and top-right aligned. Their header text repeats the unique name
		/// built from the localized base name.
		/// </summary>
		public void OnItemAddEvent(out object newItem)
		{
			Legend newLegend = new Legend();
			newLegend.Name = UiHelpers.GetUniqueItemName(Globalization.strings.NewLegend, _collMgr);
			newLegend.Header.Text = newLegend.Name;
			newLegend.Alignment = Alignment.TopRight;
			newLegend.Visible = true;
			newItem = newLegend;
		}

		/// <summary>
		/// The list is read as a path whose last element is the target. For [X, Title, Legend], the
		/// legend is selected and removed. The new last element is a Title, so the titles tab
		/// opens. An empty path returns true and does nothing; a last element that isn't a Legend
		/// returns false.
		/// </summary>
		public bool ActivateItem(System.Collections.ArrayList parentCollection)
		{
            int count = parentCollection.Count;
            if (count == 0)
                return true;

            if (parentCollection[count - 1].GetType() != typeof(Legend))
                return false;

            if (_collMgr != null)
            {
                _collMgr.SelectedItem = parentCollection[count - 1];
            }
            parentCollection.RemoveAt(--count);

            if (count > 0 && parentCollection[count - 1].GetType() == typeof(Title))
                tabControlProperties.SelectedTab = tabPageTitles;
            return true;
		}
		#endregion

		#region Controls' events
		/// <summary>
		/// The name is committed only when the box is validated, not on each keystroke, and the
		/// collection editor is then told to refresh the shown name.
		/// </summary>
		private void textBoxName_Validated(object sender, System.EventArgs e)
		{
			_item.Name = (sender as System.Windows.Forms.TextBox).Text;
			
			if (_collMgr != null)
				_collMgr.UpdateItemName(_item);
		}

		private void comboBoxAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UiHelpers.TypedValueWrapper ei = (UiHelpers.TypedValueWrapper)comboBoxAlign.SelectedItem;
			if (_item != null)
				_item.Alignment = (Alignment)ei.Value;
		}

		private void comboBoxDockTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ChartArea area = comboBoxDockTo.SelectedItem as ChartArea;
			// Assigning only on a real change avoids rewriting the same area. An entry that isn't
			// a ChartArea assigns null.
			if (_item != null && _item.DockArea != area)
				_item.DockArea = area;
		}

		private void cbInsideArea_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_item != null)
			{
				_item.DockInsideArea = cbInsideArea.Checked;

				nudMarginX.Enabled = nudMarginY.Enabled = _item.DockInsideArea;
			}
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if (_item != null)
				_item.Visible = cbVisible.Checked;
		}

		private void nudMarginX_ValueChanged(object sender, System.EventArgs e)
		{
			if (_item != null)
				_item.MarginX = (int)nudMarginX.Value;
		}

		private void nudMarginY_ValueChanged(object sender, System.EventArgs e)
		{
			_item.MarginY = (int)nudMarginY.Value;
		}

		/// <summary>
		/// Column style sets rows to 0 and disables them, and keeps columns at least 1. Setting
		/// Minimum to 0 before Value to 0 keeps that assignment in range. Setting Value also raises
		/// ValueChanged, which writes to the legend before the last two lines write both counts
		/// again.
		/// </summary>
		private void rbStyleColumn_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!rbStyleColumn.Checked) return;
			nudColumns.Minimum = 1;
			nudRows.Minimum = 0;
			nudRows.Value = 0;

			nudColumns.Value = Math.Max(nudColumns.Value, 1);
			nudColumns.Enabled = true;
			nudRows.Enabled = false;

			_item.GridLayout.Rows = (int)nudRows.Value;
			_item.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// Row style mirrors column style: columns are forced to 0 and disabled, and rows are kept
		/// at 1 or more.
		/// </summary>
		private void rbStyleRow_CheckedChanged(object sender, System.EventArgs e)
		{
			if (!rbStyleRow.Checked) return;
			nudColumns.Minimum = 0;
			nudRows.Minimum = 1;
			nudColumns.Value = 0;

			nudRows.Value = Math.Max(nudRows.Value, 1);
			nudRows.Enabled = true;
			nudColumns.Enabled = false;

			_item.GridLayout.Rows = (int)nudRows.Value;
			_item.GridLayout.Columns = (int)nudColumns.Value;
		}

		/// <summary>
		/// Table style only unlocks both counts and writes nothing to the legend. The stored counts
		/// change only when a spinner value changes.
		/// </summary>
		private void rbStyleTable_CheckedChanged(object sender, System.EventArgs e)
		{
			nudRows.Minimum = nudColumns.Minimum = 0;
			nudRows.Enabled = nudColumns.Enabled = true;
		}

		/// <summary>
		/// ValueChanged and Validated both call this, so a count typed into the box is also
		/// committed when focus leaves it.
		/// </summary>
		private void nudRows_ValueChanged(object sender, System.EventArgs e)
		{
			_item.GridLayout.Rows = (int)nudRows.Value;
		}

		private void nudColumns_ValueChanged(object sender, System.EventArgs e)
		{
			_item.GridLayout.Columns = (int)nudColumns.Value;
		}
		#endregion

		#region Tab "Titles"

		/// <summary>
		/// The header and footer settings are written through immediately. The texts update on
		/// every keystroke, unlike the legend name.
		/// </summary>
		private void checkBoxHeaderVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			_item.Header.Visible = (sender as CheckBox).Checked;
		}

		private void checkBoxFooterVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			_item.Footer.Visible = (sender as CheckBox).Checked;
		}

		private void textBoxHeader_TextChanged(object sender, System.EventArgs e)
		{
			_item.Header.Text = (sender as System.Windows.Forms.TextBox).Text;
		}

		private void textBoxFooter_TextChanged(object sender, System.EventArgs e)
		{
			_item.Footer.Text = (sender as System.Windows.Forms.TextBox).Text;
		}

		#endregion
	}
}
