/*
 * A settings page for the designer's grid, snapping, units, delete-prompt and preview-page
 * options, which mirrors the shared static ViewSettings. On Load it copies ViewSettings into the
 * controls and then clears the dirty flag. Every edit control's change event sets _isDirty. Apply
 * writes the controls back into ViewSettings only when that flag is set, and reports whether it
 * wrote anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class GridSettingsSheet : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.CheckBox chkShowGrid;
        private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbUnits;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private readonly System.ComponentModel.Container components = null;
        private System.Windows.Forms.CheckBox _cbDeletePrompt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown spinPreviewPages;
        private System.Windows.Forms.GroupBox gbxLayoutMode;
        private System.Windows.Forms.NumericUpDown spinGridRow;
        private System.Windows.Forms.NumericUpDown spinGridCol;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label snapLinesLabel1;
        private System.Windows.Forms.CheckBox cbSnapLines;
        private System.Windows.Forms.CheckBox cbSnapGrid;
        private System.Windows.Forms.CheckBox checkBoxDimLines;
        private System.Windows.Forms.GroupBox _gridModeGroupBox;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;

		public GridSettingsSheet()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the resource strings replace the texts it applied;
			// the units list is rebuilt with two items, and Load and Apply treat index 0 as inches
			// and index 1 as metric.
			LocalizeComponent();
            Font = Viewer.Win.DefaultFontFactory.DefaultWinFormsFont;
		}

		private void LocalizeComponent()
		{
			label1.Text = Resources.GridSettingsSheet_label1Text;
			label2.Text = Resources.GridSettingsSheet_label2Text;
			label3.Text = Resources.GridSettingsSheet_label3Text;
			label4.Text = Resources.GridSettingsSheet_label4Text;
            chkShowGrid.Text = Resources.GridSettingsSheet_chkShowGridText;
            _cbDeletePrompt.Text = Resources.GridSettingsSheet_cbDeletePromptText;
            radioButton1.Text = Resources.GridSettingsSheet_radioButton1Text;
            radioButton2.Text = Resources.GridSettingsSheet_radioButton2Text;
            _gridModeGroupBox.Text = Resources.GridSettingsSheet_gridModeGroupBoxText;
            cbSnapLines.Text = Resources.GridSettingsSheet_cbSnapLinesText;
            checkBoxDimLines.Text = Resources.GridSettingsSheet_checkBoxDimLinesText;
            cbSnapGrid.Text = Resources.GridSettingsSheet_cbSnapGridText;
            gbxLayoutMode.Text = Resources.GridSettingsSheet_gbxLayoutModeText;
            checkBox2.Text = Resources.GridSettingsSheet_checkBox2Text;
            snapLinesLabel1.Text = Resources.GridSettingsSheet_snapLinesLabel1Text;
			cbUnits.Items.Clear();
			cbUnits.Items.AddRange(new object[] {
													Resources.cbUnits_Items, 
													Resources.cbUnits_Items1});
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only managed disposal releases the container; the base call always runs.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridSettingsSheet));
            chkShowGrid = new System.Windows.Forms.CheckBox();
            label3 = new System.Windows.Forms.Label();
            cbUnits = new System.Windows.Forms.ComboBox();
            _cbDeletePrompt = new System.Windows.Forms.CheckBox();
            spinPreviewPages = new System.Windows.Forms.NumericUpDown();
            label4 = new System.Windows.Forms.Label();
            gbxLayoutMode = new System.Windows.Forms.GroupBox();
            _gridModeGroupBox = new System.Windows.Forms.GroupBox();
            radioButton2 = new System.Windows.Forms.RadioButton();
            radioButton1 = new System.Windows.Forms.RadioButton();
            cbSnapLines = new System.Windows.Forms.CheckBox();
            checkBoxDimLines = new System.Windows.Forms.CheckBox();
            cbSnapGrid = new System.Windows.Forms.CheckBox();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            spinGridRow = new System.Windows.Forms.NumericUpDown();
            label1 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            spinGridCol = new System.Windows.Forms.NumericUpDown();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            checkBox2 = new System.Windows.Forms.CheckBox();
            snapLinesLabel1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(spinPreviewPages)).BeginInit();
            gbxLayoutMode.SuspendLayout();
            _gridModeGroupBox.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(spinGridRow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(spinGridCol)).BeginInit();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();
            // 
            // chkShowGrid
            // 
            resources.ApplyResources(chkShowGrid, "chkShowGrid");
            chkShowGrid.Name = "chkShowGrid";
            chkShowGrid.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // label3
            // 
            resources.ApplyResources(label3, "label3");
            label3.Name = "label3";
            // 
            // cbUnits
            // 
            cbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(cbUnits, "cbUnits");
            cbUnits.Items.AddRange(new object[] {
            resources.GetString("cbUnits.Items"),
            resources.GetString("cbUnits.Items1")});
            cbUnits.Name = "cbUnits";
            cbUnits.SelectedIndexChanged += new System.EventHandler(UnitsChanged);
            // 
            // _cbDeletePrompt
            // 
            resources.ApplyResources(_cbDeletePrompt, "_cbDeletePrompt");
            tableLayoutPanel2.SetColumnSpan(_cbDeletePrompt, 2);
            _cbDeletePrompt.Name = "_cbDeletePrompt";
            _cbDeletePrompt.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // spinPreviewPages
            // 
            resources.ApplyResources(spinPreviewPages, "spinPreviewPages");
            spinPreviewPages.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            spinPreviewPages.Name = "spinPreviewPages";
            spinPreviewPages.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            spinPreviewPages.ValueChanged += new System.EventHandler(spinPreviewPages_ValueChanged);
            spinPreviewPages.KeyPress += new System.Windows.Forms.KeyPressEventHandler(spinPreviewPages_KeyPress);
            // 
            // label4
            // 
            resources.ApplyResources(label4, "label4");
            label4.Name = "label4";
            // 
            // gbxLayoutMode
            // 
            resources.ApplyResources(gbxLayoutMode, "gbxLayoutMode");
            gbxLayoutMode.Controls.Add(tableLayoutPanel1);
            gbxLayoutMode.Name = "gbxLayoutMode";
            gbxLayoutMode.TabStop = false;
            // 
            // _gridModeGroupBox
            // 
            _gridModeGroupBox.Controls.Add(radioButton2);
            _gridModeGroupBox.Controls.Add(radioButton1);
            resources.ApplyResources(_gridModeGroupBox, "_gridModeGroupBox");
            _gridModeGroupBox.Name = "_gridModeGroupBox";
            tableLayoutPanel1.SetRowSpan(_gridModeGroupBox, 5);
            _gridModeGroupBox.TabStop = false;
            // 
            // radioButton2
            // 
            resources.ApplyResources(radioButton2, "radioButton2");
            radioButton2.Name = "radioButton2";
            radioButton2.TabStop = true;
            radioButton2.UseVisualStyleBackColor = true;
            radioButton2.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // radioButton1
            // 
            resources.ApplyResources(radioButton1, "radioButton1");
            radioButton1.Name = "radioButton1";
            radioButton1.TabStop = true;
            radioButton1.UseVisualStyleBackColor = true;
            radioButton1.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // cbSnapLines
            // 
            resources.ApplyResources(cbSnapLines, "cbSnapLines");
            cbSnapLines.Name = "cbSnapLines";
            cbSnapLines.UseVisualStyleBackColor = true;
            cbSnapLines.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // checkBoxDimLines
            // 
            resources.ApplyResources(checkBoxDimLines, "checkBoxDimLines");
            checkBoxDimLines.Name = "checkBoxDimLines";
            checkBoxDimLines.UseVisualStyleBackColor = true;
            checkBoxDimLines.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // cbSnapGrid
            // 
            resources.ApplyResources(cbSnapGrid, "cbSnapGrid");
            cbSnapGrid.Name = "cbSnapGrid";
            cbSnapGrid.UseVisualStyleBackColor = true;
            cbSnapGrid.CheckedChanged += new System.EventHandler(SetDirty);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_gridModeGroupBox, 2, 0);
            tableLayoutPanel1.Controls.Add(label2, 0, 4);
            tableLayoutPanel1.Controls.Add(cbSnapLines, 0, 0);
            tableLayoutPanel1.Controls.Add(spinGridRow, 1, 4);
            tableLayoutPanel1.Controls.Add(cbSnapGrid, 0, 1);
            tableLayoutPanel1.Controls.Add(label1, 0, 3);
            tableLayoutPanel1.Controls.Add(checkBoxDimLines, 0, 5);
            tableLayoutPanel1.Controls.Add(spinGridCol, 1, 3);
            tableLayoutPanel1.Controls.Add(chkShowGrid, 0, 2);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // spinGridRow
            // 
            resources.ApplyResources(spinGridRow, "spinGridRow");
            spinGridRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinGridRow.Name = "spinGridRow";
            spinGridRow.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinGridRow.ValueChanged += new System.EventHandler(SetDirty);
            //
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(label2, "label2");
            label2.Name = "label2";
            // 
            // spinGridCol
            // 
            resources.ApplyResources(spinGridCol, "spinGridCol");
            spinGridCol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinGridCol.Name = "spinGridCol";
            spinGridCol.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            spinGridCol.ValueChanged += new System.EventHandler(SetDirty);
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(_cbDeletePrompt, 0, 0);
            tableLayoutPanel2.Controls.Add(label3, 0, 1);
            tableLayoutPanel2.Controls.Add(spinPreviewPages, 1, 2);
            tableLayoutPanel2.Controls.Add(cbUnits, 1, 1);
            tableLayoutPanel2.Controls.Add(label4, 0, 2);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // checkBox2
            // 
            resources.ApplyResources(checkBox2, "checkBox2");
            checkBox2.Name = "checkBox2";
            checkBox2.UseVisualStyleBackColor = true;
            // 
            // snapLinesLabel1
            // 
            resources.ApplyResources(snapLinesLabel1, "snapLinesLabel1");
            snapLinesLabel1.Name = "snapLinesLabel1";
            // 
            // GridSettingsSheet
            // 
            Controls.Add(tableLayoutPanel2);
            Controls.Add(gbxLayoutMode);
            Name = "GridSettingsSheet";
            resources.ApplyResources(this, "$this");
            Load += new EventHandler(GridSettingsSheet_Load);
            ((System.ComponentModel.ISupportInitialize)spinPreviewPages).EndInit();
            gbxLayoutMode.ResumeLayout(false);
            gbxLayoutMode.PerformLayout();
            _gridModeGroupBox.ResumeLayout(false);
            _gridModeGroupBox.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)spinGridRow).EndInit();
            ((System.ComponentModel.ISupportInitialize)spinGridCol).EndInit();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

		private void GridSettingsSheet_Load(object sender, System.EventArgs e)
		{
			// Setting these controls raises their CheckedChanged and ValueChanged handlers, which
			// mark the sheet dirty, so the flag must be cleared at the end of this method.
			chkShowGrid.Checked = ViewSettings.DrawGrid;
			radioButton1.Checked = ViewSettings.GridMode == GridMode.Dots;
            radioButton2.Checked = ViewSettings.GridMode == GridMode.Lines;
            cbSnapGrid.Checked = (ViewSettings.LayoutMode & LayoutMode.SnapGrid) != 0;
            cbSnapLines.Checked = (ViewSettings.LayoutMode & LayoutMode.SnapLines) != 0;
            checkBoxDimLines.Checked = (ViewSettings.LayoutMode & LayoutMode.DimHelperLines) != 0;
			// Any unit other than inches selects index 1, so it is saved back as Metric.
			cbUnits.SelectedIndex = ViewSettings.DesignUnits == MeasurementUnits.Inches ? 0 : 1;
			_cbDeletePrompt.Checked = ViewSettings.PromptUser;
            UpdateSpinButtons();
			_isDirty = false;
		}

        private void UpdateSpinButtons()
        {
            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum, so
            // a stored GridX or GridY of 0 fails against the minimum of 1.
            spinGridCol.Value = ViewSettings.GridX;
            spinGridRow.Value = ViewSettings.GridY;
            spinPreviewPages.Value = ViewSettings.PreviewPages;
        }

		/// <summary>
		/// Set by every edit handler and cleared only at the end of Load; Apply does not reset it,
		/// so later Apply calls keep writing.
		/// </summary>
		private bool _isDirty = false;
		public bool Apply()
		{
			if (!_isDirty)
				return false;

            // Builds the three flags from the checkboxes, then ORs them with the existing
            // LayoutMode after clearing those same three bits, so other bits survive. For example,
            // if SnapGrid and one other bit were set and the user now checks only SnapLines, the
            // result is SnapLines plus that other bit.
            int mode = 0;
            if (cbSnapGrid.Checked)
                mode |= (int)LayoutMode.SnapGrid;
            if (cbSnapLines.Checked)
                mode |= (int)LayoutMode.SnapLines;
            if (checkBoxDimLines.Checked)
                mode |= (int)LayoutMode.DimHelperLines;
            ViewSettings.LayoutMode = (LayoutMode)mode | ViewSettings.LayoutMode & ~(LayoutMode.SnapGrid | LayoutMode.SnapLines | LayoutMode.DimHelperLines);

			// A disabled checkbox turns grid drawing off whatever its checked state.
			ViewSettings.DrawGrid = chkShowGrid.Enabled && chkShowGrid.Checked;
			// Dots only when radioButton1 is checked; otherwise, including when neither button is
			// checked, Lines is saved.
			ViewSettings.GridMode = radioButton1.Checked ? GridMode.Dots : GridMode.Lines ;
            ViewSettings.PreviewPages = (int)spinPreviewPages.Value;
			ViewSettings.PromptUser = _cbDeletePrompt.Checked;

            // Only DesignUnits differs between the branches; the spin values are stored as whole
            // numbers and are not converted between units.
            if (cbUnits.SelectedIndex == 0)
            {
                ViewSettings.DesignUnits = MeasurementUnits.Inches;
                ViewSettings.GridX = (int)spinGridCol.Value;
                ViewSettings.GridY = (int)spinGridRow.Value;
            }
            else
            {
                ViewSettings.DesignUnits = MeasurementUnits.Metric;
                ViewSettings.GridX = (int)spinGridCol.Value;
                ViewSettings.GridY = (int)spinGridRow.Value;
            }

			return true;
		}

		private void SetDirty(object sender, System.EventArgs e)
		{
			_isDirty = true;
		}

		private void UnitsChanged(object sender, System.EventArgs e)
		{
			_isDirty = true;
		}

        private void spinPreviewPages_ValueChanged(object sender, System.EventArgs e)
        {
            _isDirty = true;
        }

        /// <summary>
        /// A keystroke marks the sheet dirty before the typed value is committed, so Apply may
        /// write values that did not change.
        /// </summary>
        private void spinPreviewPages_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            _isDirty = true;
        }

	}
}
