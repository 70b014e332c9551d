/*
 * Loads the designer's global grid, snap, units, preview-page and delete-prompt settings into this
 * sheet's controls, tracks whether the user changed any of them, and writes them back to the
 * shared Globals only when Apply is called after a change. InitializeComponent builds the controls
 * and hooks most of their change events to handlers that set _isDirty. LocalizeComponent then
 * replaces texts and unit items with localized strings. The Load handler fills the controls and
 * clears the flag last, because filling them raises those same change events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using Properties = GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Grid settings dialog
	/// </summary>
	[ToolboxItem(false)]
	internal class GridSettingsSheet : UserControl
	{
		#region UI controls
		private CheckBox chkShowGrid;
		private Label label3;
		private ComboBox cbUnits;
		private readonly System.ComponentModel.Container components;
		private CheckBox _cbDeletePrompt;
		private Label label4;
		private NumericUpDown spinPreviewPages;
		private GroupBox gbxLayoutMode;
		private NumericUpDown spinGridRow;
		private NumericUpDown spinGridCol;
		private Label label2;
		private Label label1;
		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel tableLayoutPanel2;
		private CheckBox checkBox2;
		private Label snapLinesLabel1;
		private CheckBox cbSnapLines;
		private CheckBox cbSnapGrid;
		private CheckBox checkBoxDimLines;
		private GroupBox _gridModeGroupBox;
		private RadioButton radioButton2;
		private RadioButton radioButton1;
		#endregion

		/// <summary>
		/// Indicates whether there have been changed to designer options
		/// </summary>
		private bool _isDirty;

		/// <summary>
		/// Creates grid settings dialog
		/// </summary>
		public GridSettingsSheet()
		{
			InitializeComponent();
			// Runs after InitializeComponent, so its localized texts replace the ones applied from
			// the resource manager.
			LocalizeComponent();
		}

		private void LocalizeComponent()
		{
			this.label1.Text = Properties.Resources.GridSettingsSheet_label1Text;
			this.label2.Text = Properties.Resources.GridSettingsSheet_label2Text;
			this.label3.Text = Properties.Resources.GridSettingsSheet_label3Text;
			this.label4.Text = Properties.Resources.GridSettingsSheet_label4Text;
			this.chkShowGrid.Text = Properties.Resources.GridSettingsSheet_chkShowGridText;
			this._cbDeletePrompt.Text = Properties.Resources.GridSettingsSheet_cbDeletePromptText;
			this.radioButton1.Text = Properties.Resources.GridSettingsSheet_radioButton1Text;
			this.radioButton2.Text = Properties.Resources.GridSettingsSheet_radioButton2Text;
			this._gridModeGroupBox.Text = Properties.Resources.GridSettingsSheet_gridModeGroupBoxText;
			this.cbSnapLines.Text = Properties.Resources.GridSettingsSheet_cbSnapLinesText;
			this.checkBoxDimLines.Text = Properties.Resources.GridSettingsSheet_checkBoxDimLinesText;
			this.cbSnapGrid.Text = Properties.Resources.GridSettingsSheet_cbSnapGridText;
			this.gbxLayoutMode.Text = Properties.Resources.GridSettingsSheet_gbxLayoutModeText;
			this.checkBox2.Text = Properties.Resources.GridSettingsSheet_checkBox2Text;
			this.snapLinesLabel1.Text = Properties.Resources.GridSettingsSheet_snapLinesLabel1Text;
			// Clearing first keeps the list at exactly two entries, because Load and Apply treat
			// index 0 as inches and any other index as metric.
			cbUnits.Items.Clear();
			cbUnits.Items.AddRange(new object[]
			{
				Properties.Resources.cbUnits_Items,
				Properties.Resources.cbUnits_Items1,
			});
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Design.ArDesigner.Dialogs.GridSettingsSheet));
			this.chkShowGrid = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.cbUnits = new System.Windows.Forms.ComboBox();
			this._cbDeletePrompt = new System.Windows.Forms.CheckBox();
			this.spinPreviewPages = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.gbxLayoutMode = new System.Windows.Forms.GroupBox();
			this._gridModeGroupBox = new System.Windows.Forms.GroupBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.cbSnapLines = new System.Windows.Forms.CheckBox();
			this.checkBoxDimLines = new System.Windows.Forms.CheckBox();
			this.cbSnapGrid = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.spinGridRow = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.spinGridCol = new System.Windows.Forms.NumericUpDown();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.snapLinesLabel1 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.spinPreviewPages)).BeginInit();
			this.gbxLayoutMode.SuspendLayout();
			this._gridModeGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinGridRow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinGridCol)).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// chkShowGrid
			// 
			resources.ApplyResources(this.chkShowGrid, "chkShowGrid");
			this.tableLayoutPanel1.SetColumnSpan(this.chkShowGrid, 2);
			this.chkShowGrid.Name = "chkShowGrid";
			this.chkShowGrid.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cbUnits
			// 
			this.cbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cbUnits, "cbUnits");
			this.cbUnits.Items.AddRange(new object[] {
            resources.GetString("cbUnits.Items"),
            resources.GetString("cbUnits.Items1")});
			this.cbUnits.Name = "cbUnits";
			this.cbUnits.SelectedIndexChanged += new System.EventHandler(this.UnitsChanged);
			// 
			// _cbDeletePrompt
			// 
			resources.ApplyResources(this._cbDeletePrompt, "_cbDeletePrompt");
			this.tableLayoutPanel2.SetColumnSpan(this._cbDeletePrompt, 2);
			this._cbDeletePrompt.Name = "_cbDeletePrompt";
			this._cbDeletePrompt.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// spinPreviewPages
			// 
			resources.ApplyResources(this.spinPreviewPages, "spinPreviewPages");
			this.spinPreviewPages.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
			this.spinPreviewPages.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinPreviewPages.Name = "spinPreviewPages";
			this.spinPreviewPages.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.spinPreviewPages.ValueChanged += new System.EventHandler(this.spinPreviewPages_ValueChanged);
			this.spinPreviewPages.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.spinPreviewPages_KeyPress);
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// gbxLayoutMode
			// 
			this.gbxLayoutMode.Controls.Add(this._gridModeGroupBox);
			this.gbxLayoutMode.Controls.Add(this.cbSnapLines);
			this.gbxLayoutMode.Controls.Add(this.checkBoxDimLines);
			this.gbxLayoutMode.Controls.Add(this.cbSnapGrid);
			this.gbxLayoutMode.Controls.Add(this.tableLayoutPanel1);
			resources.ApplyResources(this.gbxLayoutMode, "gbxLayoutMode");
			this.gbxLayoutMode.Name = "gbxLayoutMode";
			this.gbxLayoutMode.TabStop = false;
			// 
			// _gridModeGroupBox
			// 
			this._gridModeGroupBox.Controls.Add(this.radioButton2);
			this._gridModeGroupBox.Controls.Add(this.radioButton1);
			resources.ApplyResources(this._gridModeGroupBox, "_gridModeGroupBox");
			this._gridModeGroupBox.Name = "_gridModeGroupBox";
			this._gridModeGroupBox.TabStop = false;
			// 
			// radioButton2
			// 
			resources.ApplyResources(this.radioButton2, "radioButton2");
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.TabStop = true;
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// radioButton1
			// 
			resources.ApplyResources(this.radioButton1, "radioButton1");
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.TabStop = true;
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton1.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// cbSnapLines
			// 
			resources.ApplyResources(this.cbSnapLines, "cbSnapLines");
			this.cbSnapLines.Name = "cbSnapLines";
			this.cbSnapLines.UseVisualStyleBackColor = true;
			this.cbSnapLines.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// checkBoxDimLines
			// 
			resources.ApplyResources(this.checkBoxDimLines, "checkBoxDimLines");
			this.checkBoxDimLines.Name = "checkBoxDimLines";
			this.checkBoxDimLines.UseVisualStyleBackColor = true;
			this.checkBoxDimLines.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// cbSnapGrid
			// 
			resources.ApplyResources(this.cbSnapGrid, "cbSnapGrid");
			this.cbSnapGrid.Name = "cbSnapGrid";
			this.cbSnapGrid.UseVisualStyleBackColor = true;
			this.cbSnapGrid.CheckedChanged += new System.EventHandler(this.SetDirty);
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.spinGridRow, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.spinGridCol, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.chkShowGrid, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// spinGridRow
			// 
			resources.ApplyResources(this.spinGridRow, "spinGridRow");
			this.spinGridRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinGridRow.Name = "spinGridRow";
			this.spinGridRow.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinGridRow.ValueChanged += new System.EventHandler(this.SetDirty);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// spinGridCol
			// 
			resources.ApplyResources(this.spinGridCol, "spinGridCol");
			this.spinGridCol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinGridCol.Name = "spinGridCol";
			this.spinGridCol.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.spinGridCol.ValueChanged += new System.EventHandler(this.SetDirty);
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._cbDeletePrompt, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.label3, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.spinPreviewPages, 1, 2);
			this.tableLayoutPanel2.Controls.Add(this.cbUnits, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.label4, 0, 2);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// checkBox2
			// 
			resources.ApplyResources(this.checkBox2, "checkBox2");
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// snapLinesLabel1
			// 
			resources.ApplyResources(this.snapLinesLabel1, "snapLinesLabel1");
			this.snapLinesLabel1.Name = "snapLinesLabel1";
			// 
			// GridSettingsSheet
			// 
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this.gbxLayoutMode);
			this.Name = "GridSettingsSheet";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.GridSettingsSheet_Load);
			((System.ComponentModel.ISupportInitialize)(this.spinPreviewPages)).EndInit();
			this.gbxLayoutMode.ResumeLayout(false);
			this.gbxLayoutMode.PerformLayout();
			this._gridModeGroupBox.ResumeLayout(false);
			this._gridModeGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.spinGridRow)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinGridCol)).EndInit();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void GridSettingsSheet_Load(object sender, EventArgs e)
		{
			// Each assignment below can raise the change events wired in InitializeComponent,
			// which set _isDirty.
			chkShowGrid.Checked = DataDynamics.Globalization.Globals.DrawGrid;		/* Update Show Grid check box */

			// If GridMode is neither Dots nor Lines, both buttons stay unchecked, and Apply would
			// then store Lines.
			radioButton1.Checked = DataDynamics.Globalization.Globals.GridMode == GridMode.Dots;
			radioButton2.Checked = DataDynamics.Globalization.Globals.GridMode == GridMode.Lines;

			// Each box mirrors one bit of the LayoutMode flags; for SnapGrid | DimHelperLines,
			// cbSnapGrid and checkBoxDimLines are checked and cbSnapLines is cleared.
			cbSnapGrid.Checked = (DataDynamics.Globalization.Globals.LayoutMode & LayoutMode.SnapGrid) != 0;
			cbSnapLines.Checked = (DataDynamics.Globalization.Globals.LayoutMode & LayoutMode.SnapLines) != 0;
			checkBoxDimLines.Checked = (DataDynamics.Globalization.Globals.LayoutMode & LayoutMode.DimHelperLines) != 0;

			// Any unit other than Inches selects the second entry.
			cbUnits.SelectedIndex = DataDynamics.Globalization.Globals.DesignUnits == MeasurementUnits.Inches ? 0 : 1; /* Update Units combo box */
			_cbDeletePrompt.Checked = DataDynamics.Globalization.Globals.PromptUser;

			UpdateSpinButtons();

			// Cleared only after every control is filled, so the values set above do not count as
			// user edits; without this line Apply would always write back.
			_isDirty = false;
		}
		/// <summary>
		/// Updates all the spin buttons
		/// </summary>
		private void UpdateSpinButtons()
		{
			int x = DataDynamics.Globalization.Globals.GridX;
			int y = DataDynamics.Globalization.Globals.GridY;
			// NumericUpDown.Value throws if the value is outside Minimum..Maximum; both grid
			// spinners have a minimum of 1, and preview pages must be within 1..10000.
			spinGridCol.Value = x;
			spinGridRow.Value = y;

			spinPreviewPages.Value = DataDynamics.Globalization.Globals.PreviewPages;
		}

		/// <summary>
		/// Applies the changes made.
		/// </summary>
		/// <returns>true - if there are changes to be applied.</returns>
		public bool Apply()
		{
			// When nothing was changed since Load, no global is written.
			if( !_isDirty )
				return false;

			// Starting from None means an unchecked box leaves its bit cleared.
			LayoutMode mode = LayoutMode.None;
			if( cbSnapGrid.Checked )
				mode |= LayoutMode.SnapGrid;
			if( cbSnapLines.Checked )
				mode |= LayoutMode.SnapLines;
			if( checkBoxDimLines.Checked )
				mode |= LayoutMode.DimHelperLines;
			// Bits of the three layout modes come only from the check boxes. Other bits
			// are carried over from the current value.
			DataDynamics.Globalization.Globals.LayoutMode = mode | ( DataDynamics.Globalization.Globals.LayoutMode & ~(LayoutMode.SnapGrid | LayoutMode.SnapLines | LayoutMode.DimHelperLines) );
			// A disabled check box stores false, even if it is checked.
			DataDynamics.Globalization.Globals.DrawGrid = chkShowGrid.Enabled && chkShowGrid.Checked;
			// Any state in which radioButton1 is not checked, including neither button being
			// checked, stores Lines.
			DataDynamics.Globalization.Globals.GridMode = radioButton1.Checked ? GridMode.Dots : GridMode.Lines;
			// Preview History settings
			DataDynamics.Globalization.Globals.PreviewPages = (int) spinPreviewPages.Value;
			DataDynamics.Globalization.Globals.PromptUser = _cbDeletePrompt.Checked;

			// Index 0 stores inches and any other index, including -1, stores metric; in both
			// branches the spinner values are copied as they are, with no conversion between
			// units.
			if ( cbUnits.SelectedIndex == 0 )
			{
				DataDynamics.Globalization.Globals.DesignUnits = MeasurementUnits.Inches;
				DataDynamics.Globalization.Globals.GridX = (int) spinGridCol.Value;
				DataDynamics.Globalization.Globals.GridY = (int) spinGridRow.Value;
			} 
			else 
			{
				DataDynamics.Globalization.Globals.DesignUnits = MeasurementUnits.Metric;
				DataDynamics.Globalization.Globals.GridX = (int) spinGridCol.Value;
				DataDynamics.Globalization.Globals.GridY = (int) spinGridRow.Value;
			}

			// Tells the caller that the globals were updated.
			return true;
		}

		/// <summary>
		/// Marks the sheet dirty.
		/// </summary>
		private void SetDirty(object sender, EventArgs e)
		{
			// Shared by the check boxes, radio buttons and grid spinners.
			_isDirty = true;
		}

		/// <summary>
		/// Marks the sheet dirty.
		/// </summary>
		private void UnitsChanged(object sender, EventArgs e)
		{
			_isDirty = true;
		}

		private void spinPreviewPages_ValueChanged(object sender, EventArgs e)
		{
			_isDirty = true;
		}

		private void spinPreviewPages_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Any keystroke in the spinner marks the sheet dirty, even one that leaves the value
			// unchanged.
			_isDirty = true;
		}
	}
}
