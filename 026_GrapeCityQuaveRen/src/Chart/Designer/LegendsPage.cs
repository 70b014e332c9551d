/*
 * Edits the properties of one chart legend in the chart designer. The host passes in the chart
 * control and a collection editor, then calls OnSelectionChange with the selected item. That call
 * copies a legend's values into the controls and enables the tab control only when the item is a
 * legend. Most event handlers write their new value straight back to the current legend, so the
 * page holds no pending edits. The Control setter must run before a legend is shown, because it
 * fills the dock-target list that selection reads.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Summary description for LegendsPage.
	/// </summary>
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class LegendsPage : System.Windows.Forms.UserControl, IDesignerPage
	{
		#region Variables

		private FlatTextBox textBoxName;
		private System.Windows.Forms.Label labelName;
		private YaPanel panelCaption;
		private ToolBarFont tbarFont;
		private YaPanel panelPosition;
		private FlatComboBox comboBoxDockTo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;

		private System.Windows.Forms.CheckBox cbInsideArea;
		private System.Windows.Forms.CheckBox cbVisible;

		private FlatComboBox comboBoxAlign;

		private System.Windows.Forms.Label label4;
		private FlatNumericUpDown nudMarginX;
		private FlatNumericUpDown nudMarginY;

		private System.Windows.Forms.RadioButton rbStyleColumn;
		private System.Windows.Forms.RadioButton rbStyleRow;
		private System.Windows.Forms.RadioButton rbStyleTable;
		private System.Windows.Forms.Label label5;
		private FlatNumericUpDown nudRows;
		private FlatNumericUpDown nudColumns;
		private System.Windows.Forms.Label label6;
		private YaPanel panelGridLayout;

		private TabControlEx tabControlProperties;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPageTitles;
		private YaPanel panelHeader;
		private YaPanel panel1;
		private FlatTextBox textBoxFooter;
		private ToolBarFont toolBarFontFooter;
		private FlatTextBox textBoxHeader;
		private ToolBarFont toolBarFontHeader;
		private System.Windows.Forms.CheckBox checkBoxFooterVisible;
		private System.Windows.Forms.CheckBox checkBoxHeaderVisible;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private SharpGraph graphControl;
		private CollectionEditor collMgr;
		/// <summary>
		/// The legend being edited, or null when the selected item is not a Legend; the handlers
		/// below write into it.
		/// </summary>
		private Legend currentItem;
		#endregion
		#region Constructor
		public LegendsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			LocalizeComponent();

			// Stays disabled until OnSelectionChange receives a legend.
			tabControlProperties.Enabled = false;

			comboBoxAlign.Items.Clear();
			// The order of this array is the order the alignments appear in the list; each entry
			// wraps the enum value together with its type for localized display.
			foreach (Alignment item in new Alignment[]{
				Alignment.TopLeft,
				Alignment.Top,
				Alignment.TopRight,
				Alignment.Left,
				Alignment.Center,
				Alignment.Right,
				Alignment.BottomLeft,
				Alignment.Bottom,
				Alignment.BottomRight
			})
			{
				comboBoxAlign.Items.Add(new UiUtil.LocalizableListItem(item, typeof(Alignment)));
			}
		}

		private void LocalizeComponent()
		{
			rbStyleColumn.Text = Globalization.strings.LegendsPage_rbStyleColumnText;
			rbStyleRow.Text = Globalization.strings.LegendsPage_rbStyleRowText;
			rbStyleTable.Text = Globalization.strings.LegendsPage_rbStyleTableText;
			label1.Text = Globalization.strings.LegendsPage_label1Text;
			label2.Text = Globalization.strings.LegendsPage_label2Text;
			label4.Text = Globalization.strings.LegendsPage_label4Text;
			label5.Text = Globalization.strings.LegendsPage_label5Text;
			label6.Text = Globalization.strings.LegendsPage_label6Text;
			panelGridLayout.Text = Globalization.strings.LegendsPage_panelGridLayoutText;
			labelName.Text = Globalization.strings.LegendsPage_labelNameText;
			panelCaption.Text = Globalization.strings.LegendsPage_panelCaptionText;
			panelPosition.Text = Globalization.strings.LegendsPage_panelPositionText;
			cbInsideArea.Text = Globalization.strings.LegendsPage_cbInsideAreaText;
			cbVisible.Text = Globalization.strings.LegendsPage_cbVisibleText;
			tabPage1.Text = Globalization.strings.LegendsPage_tabPage1Text;
			checkBoxFooterVisible.Text = Globalization.strings.LegendsPage_checkBoxFooterVisibleText;
			panel1.Text = Globalization.strings.LegendsPage_panel1Text;
			checkBoxHeaderVisible.Text = Globalization.strings.LegendsPage_checkBoxHeaderVisibleText;
			panelHeader.Text = Globalization.strings.LegendsPage_panelHeaderText;
			tabPageTitles.Text = Globalization.strings.LegendsPage_tabPageTitlesText;
		}
		#endregion
		#region Clean up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Chart.Designer.LegendsPage));
			this.panelGridLayout = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.rbStyleColumn = new System.Windows.Forms.RadioButton();
			this.rbStyleRow = new System.Windows.Forms.RadioButton();
			this.rbStyleTable = new System.Windows.Forms.RadioButton();
			this.label5 = new System.Windows.Forms.Label();
			this.nudRows = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.nudColumns = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.label6 = new System.Windows.Forms.Label();
			this.textBoxName = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.labelName = new System.Windows.Forms.Label();
			this.panelCaption = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.tbarFont = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.panelPosition = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.nudMarginY = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.nudMarginX = new GrapeCity.QuaveRen.Chart.Designer.FlatNumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.comboBoxDockTo = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.comboBoxAlign = new GrapeCity.QuaveRen.Chart.Designer.FlatComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cbInsideArea = new System.Windows.Forms.CheckBox();
			this.cbVisible = new System.Windows.Forms.CheckBox();
			this.tabControlProperties = new GrapeCity.QuaveRen.Chart.Designer.TabControlEx();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPageTitles = new System.Windows.Forms.TabPage();
			this.panel1 = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.textBoxFooter = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.toolBarFontFooter = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
			this.checkBoxFooterVisible = new System.Windows.Forms.CheckBox();
			this.panelHeader = new GrapeCity.QuaveRen.Chart.Designer.YaPanel();
			this.textBoxHeader = new GrapeCity.QuaveRen.Chart.Designer.FlatTextBox();
			this.toolBarFontHeader = new GrapeCity.QuaveRen.Chart.Designer.ToolBarFont();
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
			this.panelGridLayout.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelGridLayout.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelGridLayout.TabStop = false;
			this.panelGridLayout.TitleColor = System.Drawing.Color.White;
			this.panelGridLayout.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panelCaption.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelCaption.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelCaption.TabStop = false;
			this.panelCaption.TitleColor = System.Drawing.Color.White;
			this.panelCaption.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panelPosition.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelPosition.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelPosition.TabStop = false;
			this.panelPosition.TitleColor = System.Drawing.Color.White;
			this.panelPosition.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panel1.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panel1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panel1.TabStop = false;
			this.panel1.TitleColor = System.Drawing.Color.White;
			this.panel1.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
			this.panelHeader.PanelState = GrapeCity.QuaveRen.Chart.Designer.PanelState.Expanded;
			this.panelHeader.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(135)))), ((int)(((byte)(214)))));
			this.panelHeader.TabStop = false;
			this.panelHeader.TitleColor = System.Drawing.Color.White;
			this.panelHeader.TitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8F);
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
		#region Designer management
		public CollectionEditor CollMgr { set{ collMgr = value; } }
		public ChartDesignerForm Form { set{} }

		public SharpGraph Control 
		{ 
			set
			{
				graphControl = value; 
				// Filling comboBoxDockTo here and again on every ChartAreas change keeps the dock
				// list in step with the chart's areas.
				UiUtil.LoadCollection( graphControl.ChartAreas, comboBoxDockTo, true );
			}
		}

		public void OnCollectionChange ( CollectionType type )
		{
			// Other collection changes are ignored, and so is any change that arrives before
			// Control has been set.
			if(type == CollectionType.ChartAreas && graphControl != null)
			{
				UiUtil.LoadCollection( graphControl.ChartAreas, comboBoxDockTo, true );
			}
		}

		public void OnSelectionChange(object selectedItem)
		{
			// Reselecting the same object returns early, so the controls are not reloaded over
			// edits in progress.
			if(currentItem == selectedItem)
				return;

			// currentItem is set before the controls are filled, so the handlers fired by these
			// assignments write the loaded values back into this legend.
			currentItem = selectedItem as Legend;
			tabControlProperties.Enabled = currentItem != null;
			if(currentItem != null)
			{
				cbVisible.Checked = currentItem.Visible;
				cbInsideArea.Checked = currentItem.DockInsideArea;
				textBoxName.Text = currentItem.Name;
				tbarFont.InitFrom ( currentItem.LabelsFont );
				comboBoxAlign.SelectedItem = new UiUtil.LocalizableListItem( currentItem.Alignment, typeof( Alignment ) );
				// A legend with no dock area, or one not in the list, falls back to the first
				// entry; the resulting SelectedIndexChanged then stores that entry in the legend.
				if(currentItem.DockArea == null || !comboBoxDockTo.Items.Contains(currentItem.DockArea))
					comboBoxDockTo.SelectedIndex = 0;
				else
					comboBoxDockTo.SelectedItem = currentItem.DockArea;
				nudMarginX.Enabled = nudMarginY.Enabled = currentItem.DockInsideArea;
				nudMarginX.Value = currentItem.MarginX;
				nudMarginY.Value = currentItem.MarginY;
				// Both minimums drop to zero first, because NumericUpDown throws on a value below
				// Minimum and a zero count must load even if the previous legend's style had
				// raised it to 1.
				nudRows.Minimum = nudColumns.Minimum = 0;
				nudRows.Value = currentItem.GridLayout.Rows;
				nudColumns.Value = currentItem.GridLayout.Columns;
				// Style is inferred from the counts. Rows 0 with Columns 3 gives column style,
				// Rows 2 with Columns 0 gives row style, and both nonzero gives table. With both
				// zero, column style is chosen and its handler raises Columns to 1 in the legend.
				if(currentItem.GridLayout.Rows == 0)
					rbStyleColumn.Checked = true;
				else
					if(currentItem.GridLayout.Columns == 0)
					rbStyleRow.Checked = true;
				else
					rbStyleTable.Checked = true;
				// A style kept from the previous legend runs no handler, so its minimum is set again.
				nudRows.Minimum = rbStyleRow.Checked ? 1 : 0;
				nudColumns.Minimum = rbStyleColumn.Checked ? 1 : 0;

				checkBoxHeaderVisible.Checked = currentItem.Header.Visible;
				textBoxHeader.Text = currentItem.Header.Text;
				toolBarFontHeader.InitFrom ( currentItem.Header );
				checkBoxFooterVisible.Checked = currentItem.Footer.Visible;
				textBoxFooter.Text = currentItem.Footer.Text;
				toolBarFontFooter.InitFrom ( currentItem.Footer );
			}
		}

		/// <summary>
		/// The new legend is only returned through newItem and is not added to any collection here.
		/// Its header text starts out equal to its generated name.
		/// </summary>
		public void OnItemAddEvent ( out object newItem )
		{
			Legend item = new Legend();
			item.Name = UiUtil.GenerateUniqCollectionItemName("Legend", collMgr);
			item.Header.Text = item.Name;
			item.Alignment = Alignment.TopRight;
			item.Visible = true;
			newItem = item;
		}

		/// <summary>
		/// Treats parentCollection as a path read from its end. An empty list returns true and does
		/// nothing, and a last entry that is not exactly a Legend returns false. Otherwise the
		/// legend is selected and popped. For [A, Title, Legend], the Legend is selected, the list
		/// becomes [A, Title], and the Titles tab opens.
		/// </summary>
		public bool ActivateItem ( ArrayList parentCollection )
		{
			int index = parentCollection.Count;
			if(index == 0)
				return true;

			if(parentCollection[index-1].GetType() != typeof(Legend))
				return false;

			if(collMgr != null)
				collMgr.SelectedItem = parentCollection[index-1];

			parentCollection.RemoveAt(--index);

			if(index > 0 && parentCollection[index-1].GetType() == typeof(Title))
			{
				tabControlProperties.SelectedTab = tabPageTitles;
			}
			return true;
		}
		#endregion
		#region Events
		private void textBoxName_Validated(object sender, System.EventArgs e)
		{
			// The name is applied only on Validated, after the box loses focus, rather than per
			// keystroke. The editor is then told so it can refresh the item's display name.
			currentItem.Name = (sender as System.Windows.Forms.TextBox).Text;
			if(collMgr != null)
				collMgr.UpdateItemName (currentItem);
		}

		private void comboBoxAlign_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The cast holds because the list is a DropDownList filled only with
			// LocalizableListItem entries.
			UiUtil.LocalizableListItem item = (UiUtil.LocalizableListItem) comboBoxAlign.SelectedItem;
			if(currentItem != null)
				currentItem.Alignment = (Alignment) item.Item;
		}
		private void comboBoxDockTo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any entry that is not a ChartArea gives null, which is stored as no dock area.
			ChartArea nextArea = comboBoxDockTo.SelectedItem as ChartArea;
			if(currentItem != null && currentItem.DockArea != nextArea)
				currentItem.DockArea = nextArea;
		}
		private void cbInsideArea_CheckedChanged(object sender, System.EventArgs e)
		{
			if(currentItem != null)
			{
				currentItem.DockInsideArea = cbInsideArea.Checked;
				// The margins are editable only while the legend docks inside its area.
				nudMarginX.Enabled = nudMarginY.Enabled = currentItem.DockInsideArea;
			}
		}

		private void cbVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			if(currentItem != null)
				currentItem.Visible = cbVisible.Checked;
		}

		/// <summary>
		/// This handler is also wired to Validated, so a typed value is committed when focus
		/// leaves. The range is 0 to 999 in steps of 4.
		/// </summary>
		private void nudMarginX_ValueChanged(object sender, System.EventArgs e)
		{
			if(currentItem != null)
				currentItem.MarginX = (int) nudMarginX.Value;
		}

		private void nudMarginY_ValueChanged(object sender, System.EventArgs e)
		{
			currentItem.MarginY = (int) nudMarginY.Value;
		}

		/// <summary>
		/// Minimum is raised before Value is assigned, so Columns cannot end at 0. For example,
		/// Rows 3 and Columns 0 become Rows 0 and Columns 1, and the Rows spinner is disabled.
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
			currentItem.GridLayout.Rows = (int) nudRows.Value;
			currentItem.GridLayout.Columns = (int) nudColumns.Value;
		}

		/// <summary>
		/// This mirrors column style with the roles swapped: Columns is forced to 0 and Rows to at
		/// least 1.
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
			currentItem.GridLayout.Rows = (int) nudRows.Value;
			currentItem.GridLayout.Columns = (int) nudColumns.Value;
		}

		/// <summary>
		/// This runs on both check and uncheck. It only lowers the minimums and enables both
		/// spinners, and it leaves the legend's counts as they are.
		/// </summary>
		private void rbStyleTable_CheckedChanged(object sender, System.EventArgs e)
		{
			nudRows.Minimum = nudColumns.Minimum = 0; 
			nudRows.Enabled = nudColumns.Enabled = true;
		}

		/// <summary>
		/// Rows and Columns are each capped at 10 by their spinners.
		/// </summary>
		private void nudRows_ValueChanged(object sender, System.EventArgs e)
		{
			currentItem.GridLayout.Rows = (int) nudRows.Value;
		}

		private void nudColumns_ValueChanged(object sender, System.EventArgs e)
		{
			currentItem.GridLayout.Columns = (int) nudColumns.Value;
		}

		private void checkBoxHeaderVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			currentItem.Header.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		private void checkBoxFooterVisible_CheckedChanged(object sender, System.EventArgs e)
		{
			currentItem.Footer.Visible = (sender as System.Windows.Forms.CheckBox).Checked;
		}

		/// <summary>
		/// Header and footer text is written on every keystroke, unlike the name, which waits for
		/// validation.
		/// </summary>
		private void textBoxHeader_TextChanged(object sender, System.EventArgs e)
		{
			currentItem.Header.Text = (sender as System.Windows.Forms.TextBox).Text;
		}

		private void textBoxFooter_TextChanged(object sender, System.EventArgs e)
		{
			currentItem.Footer.Text = (sender as System.Windows.Forms.TextBox).Text;
		}
		#endregion
	}
}
