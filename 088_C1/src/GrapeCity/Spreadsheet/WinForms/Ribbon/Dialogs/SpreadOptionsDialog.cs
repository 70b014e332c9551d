/*
 * Shows a tabbed settings dialog for one RalraNo grid and its workbook's calculation engine, and
 * writes the user's choices back when OK is pressed. FormExchange runs in two directions and is
 * the only bridge between controls and grid: with isInit true, the Load handler copies grid values
 * into the controls; with isInit false, OK_Click reads the controls, compares each value with the
 * grid, writes it, and reports whether anything differed. Each value goes through
 * ExchangeBoolProp, ExchangeStringProp or ExchangeEnumProp, so one call covers both directions.
 * The one-argument constructor must run for a full dialog, since it builds the Titles page and the
 * edit-button check box that FormExchange reads, applies resources, and hooks Load. OK_Click
 * returns DialogResult.OK only when a value changed, and DialogResult.Cancel otherwise, even
 * though the grid was written.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.DPISupporting;
using GrapeCity.Spreadsheet;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    /// <summary>
    /// Modal settings dialog over one RalraNo. OK writes the edits straight to the grid and
    /// reports through DialogResult whether anything changed.
    /// </summary>
    internal class SpreadOptionsDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Grid that FormExchange reads when loading and writes on OK; the parameterless
        /// constructor leaves it null and never hooks Load, so no exchange runs there.
        /// </summary>
        private FarPoint.Win.Spread.RalraNo _spread;
        private string helpFile;
        private string topic;
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Values follow the order in which pages are added to TabControl1: the six pages from
        /// InitializeComponent give indexes 0 to 5, and initializeTitleTab adds Titles last as 6. A
        /// cast value is used directly as SelectedIndex, so reordering pages or members breaks that
        /// mapping.
        /// </summary>
        public enum Tabs { Edit = 0, Scrollbars, General, SplitBox, View, Calculation, Titles }

        #region "Windows Form Designer generated code "

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // Components in the designer container are disposed only on an explicit Dispose, not
            // during finalization; the base call then disposes the form and its child controls.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.
        //Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            this.Font = new System.Drawing.Font("Meiryo UI", 9f);
            this.TabControl1 = new System.Windows.Forms.TabControl();
            this.spOpt_TabEdit = new System.Windows.Forms.TabPage();
            this.spOpt_Edit_MoveActiveOnFocus = new System.Windows.Forms.CheckBox();
            this.spOpt_Edit_EditModeReplace = new System.Windows.Forms.CheckBox();
            this.spOpt_Edit_EditModePermanent = new System.Windows.Forms.CheckBox();
            this.spOpt_Edit_AllowEditOverflow = new System.Windows.Forms.CheckBox();
            this.spOpt_EditSettings = new System.Windows.Forms.Label();
            this.spOpt_TabScrollBars = new System.Windows.Forms.TabPage();
            this.Panel3 = new System.Windows.Forms.Panel();
            this.spOpt_SB_VSB_Always = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_VSB_Never = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_VSB_AsNeeded = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_VertScrollBar = new System.Windows.Forms.Label();
            this.Panel2 = new System.Windows.Forms.Panel();
            this.spOpt_SB_HSB_Always = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_HSB_Never = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_HSB_AsNeeded = new System.Windows.Forms.RadioButton();
            this.spOpt_SB_HorzScrollBar = new System.Windows.Forms.Label();
            this.spOpt_SB_ScrollTip_Horizontal = new System.Windows.Forms.CheckBox();
            this.spOpt_SB_ScrollTip_Vertical = new System.Windows.Forms.CheckBox();
            this.spOpt_SB_ScrollTip = new System.Windows.Forms.Label();
            this.spOpt_SB_SBTrack_Horizontal = new System.Windows.Forms.CheckBox();
            this.spOpt_SB_SBTrack_Vertical = new System.Windows.Forms.CheckBox();
            this.spOpt_SB_Tracking = new System.Windows.Forms.Label();
            this.spOpt_SB_Settings = new System.Windows.Forms.Label();
            this.spOpt_SB_ScrollBarShowMax = new System.Windows.Forms.CheckBox();
            this.spOpt_SB_ScrollBarMaxAlign = new System.Windows.Forms.CheckBox();
            this.spOpt_TabGeneral = new System.Windows.Forms.TabPage();
            this.spOpt_Gen_PasteSkipInvisibleRange = new System.Windows.Forms.CheckBox();
            this.spOpt_Gen_CopySkipInvisibleRange = new System.Windows.Forms.CheckBox();
            this.Panel1 = new System.Windows.Forms.Panel();
            this.spOpt_Gen_RowHeaders = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_NoHeaders = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_ColumnHeaders = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_ClipOptions = new System.Windows.Forms.Label();
            this.spOpt_Gen_AllHeaders = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_TabStripRatio = new System.Windows.Forms.NumericUpDown();
            this.spOpt_Gen_TabStripRatioLabel = new System.Windows.Forms.Label();
            this.spOpt_Gen_TabStrip_AsNeeded = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_TabStrip_Never = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_TabStrip_Always = new System.Windows.Forms.RadioButton();
            this.spOpt_Gen_TabStrip = new System.Windows.Forms.Label();
            this.spOpt_Gen_Settings = new System.Windows.Forms.Label();
            this.spOpt_Gen_AutoClipboard = new System.Windows.Forms.CheckBox();
            this.spOpt_Gen_AllowUserFormulas = new System.Windows.Forms.CheckBox();
            this.spOpt_Gen_AllowDragFill = new System.Windows.Forms.CheckBox();
            this.spOpt_Gen_AllowDragDrop = new System.Windows.Forms.CheckBox();
            this.spOpt_TabSplitBox = new System.Windows.Forms.TabPage();
            this.Panel7 = new System.Windows.Forms.Panel();
            this.spOpt_SplitBox_RowDisplay = new System.Windows.Forms.Label();
            this.spOpt_SplitBox_Row_Always = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_Row_Never = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_Row_AsNeeded = new System.Windows.Forms.RadioButton();
            this.Panel6 = new System.Windows.Forms.Panel();
            this.spOpt_SplitBox_Row_Trailing = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_RowAlign = new System.Windows.Forms.Label();
            this.spOpt_SplitBox_Row_Leading = new System.Windows.Forms.RadioButton();
            this.Panel5 = new System.Windows.Forms.Panel();
            this.spOpt_SplitBox_ColDisplay = new System.Windows.Forms.Label();
            this.spOpt_SplitBox_Col_Always = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_Col_Never = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_Col_AsNeeded = new System.Windows.Forms.RadioButton();
            this.Panel4 = new System.Windows.Forms.Panel();
            this.spOpt_SplitBox_ColAlign = new System.Windows.Forms.Label();
            this.spOpt_SplitBox_Col_Leading = new System.Windows.Forms.RadioButton();
            this.spOpt_SplitBox_Col_Trailing = new System.Windows.Forms.RadioButton();
            this.spOpt_TabView = new System.Windows.Forms.TabPage();
            this.spOpt_View_GroupBox1 = new System.Windows.Forms.GroupBox();
            this.spOpt_View_SelectBlockOptions_Sheet = new System.Windows.Forms.CheckBox();
            this.spOpt_View_SelectBlockOptions_Columns = new System.Windows.Forms.CheckBox();
            this.spOpt_View_SelectBlockOptions_Rows = new System.Windows.Forms.CheckBox();
            this.spOpt_View_SelectBlockOptions_Cells = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_CurrentRow = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_CurrentColumn = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_CurrentCell = new System.Windows.Forms.CheckBox();
            this.spOpt_View_ButtonDrawMode_Always = new System.Windows.Forms.CheckBox();
            this.spOpt_View_BlockMode = new System.Windows.Forms.Label();
            this.spOpt_View_CellButtons = new System.Windows.Forms.Label();
            this.spOpt_View_RetainSelectionBlock = new System.Windows.Forms.CheckBox();
            this.spOpt_View_CellNoteIndicatorVisible = new System.Windows.Forms.CheckBox();
            this.spOpt_View_AllowCellOverflow = new System.Windows.Forms.CheckBox();
            this.spOpt_View_Settings = new System.Windows.Forms.Label();
            this.spOpt_Cancel = new System.Windows.Forms.Button();
            this.spOpt_OK = new System.Windows.Forms.Button();
            this.sht_TabCalc = new System.Windows.Forms.TabPage();
            this.sht_cal_MaximumIterations = new System.Windows.Forms.NumericUpDown();
            this.sht_cal_MaximumChange = new System.Windows.Forms.NumericUpDown();
            this.sht_cal_RefStyle_R1C1 = new System.Windows.Forms.RadioButton();
            this.sht_cal_RefStyle_A1 = new System.Windows.Forms.RadioButton();
            this.sht_cal_RefStyle = new System.Windows.Forms.Label();
            this.sht_cal_MaxIterations = new System.Windows.Forms.Label();
            this.sht_cal_MaxChange = new System.Windows.Forms.Label();
            this.sht_cal_Iteration = new System.Windows.Forms.CheckBox();
            this.sht_cal_AutoCalc = new System.Windows.Forms.CheckBox();
            this.TabControl1.SuspendLayout();
            this.spOpt_TabEdit.SuspendLayout();
            this.spOpt_TabScrollBars.SuspendLayout();
            this.Panel3.SuspendLayout();
            this.Panel2.SuspendLayout();
            this.spOpt_TabGeneral.SuspendLayout();
            this.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spOpt_Gen_TabStripRatio)).BeginInit();
            this.spOpt_TabSplitBox.SuspendLayout();
            this.Panel7.SuspendLayout();
            this.Panel6.SuspendLayout();
            this.Panel5.SuspendLayout();
            this.Panel4.SuspendLayout();
            this.spOpt_TabView.SuspendLayout();
            this.spOpt_View_GroupBox1.SuspendLayout();
            this.sht_TabCalc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sht_cal_MaximumIterations)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sht_cal_MaximumChange)).BeginInit();
            this.SuspendLayout();
            // 
            // TabControl1
            // 
            this.TabControl1.Controls.Add(this.spOpt_TabEdit);
            this.TabControl1.Controls.Add(this.spOpt_TabScrollBars);
            this.TabControl1.Controls.Add(this.spOpt_TabGeneral);
            this.TabControl1.Controls.Add(this.spOpt_TabSplitBox);
            this.TabControl1.Controls.Add(this.spOpt_TabView);
            this.TabControl1.Controls.Add(this.sht_TabCalc);
            this.TabControl1.ItemSize = new System.Drawing.Size(110, (int)(22f * DPIUtils.ScaleFactor));
            this.TabControl1.Location = new System.Drawing.Point(7, 8);
            this.TabControl1.Name = "TabControl1";
            this.TabControl1.SelectedIndex = 0;
            this.TabControl1.Size = new System.Drawing.Size(564, 356);
            this.TabControl1.TabIndex = 0;
            // 
            // spOpt_TabEdit
            // 
            this.spOpt_TabEdit.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spOpt_TabEdit.Controls.Add(this.spOpt_Edit_MoveActiveOnFocus);
            this.spOpt_TabEdit.Controls.Add(this.spOpt_Edit_EditModeReplace);
            this.spOpt_TabEdit.Controls.Add(this.spOpt_Edit_EditModePermanent);
            this.spOpt_TabEdit.Controls.Add(this.spOpt_Edit_AllowEditOverflow);
            this.spOpt_TabEdit.Controls.Add(this.spOpt_EditSettings);
            this.spOpt_TabEdit.Location = new System.Drawing.Point(4, 22);
            this.spOpt_TabEdit.Name = "spOpt_TabEdit";
            this.spOpt_TabEdit.Size = new System.Drawing.Size(556, 330);
            this.spOpt_TabEdit.TabIndex = 0;
            this.spOpt_TabEdit.Text = "Edit";
            // 
            // spOpt_Edit_MoveActiveOnFocus
            // 
            this.spOpt_Edit_MoveActiveOnFocus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Edit_MoveActiveOnFocus.Location = new System.Drawing.Point(33, 131);
            this.spOpt_Edit_MoveActiveOnFocus.Name = "spOpt_Edit_MoveActiveOnFocus";
            this.spOpt_Edit_MoveActiveOnFocus.Size = new System.Drawing.Size(362, 21);
            this.spOpt_Edit_MoveActiveOnFocus.TabIndex = 4;
            this.spOpt_Edit_MoveActiveOnFocus.Text = "On &Focus Set Cell to Pointer";
            // 
            // spOpt_Edit_EditModeReplace
            // 
            this.spOpt_Edit_EditModeReplace.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Edit_EditModeReplace.Location = new System.Drawing.Point(33, 101);
            this.spOpt_Edit_EditModeReplace.Name = "spOpt_Edit_EditModeReplace";
            this.spOpt_Edit_EditModeReplace.Size = new System.Drawing.Size(362, 22);
            this.spOpt_Edit_EditModeReplace.TabIndex = 3;
            this.spOpt_Edit_EditModeReplace.Text = "Editing &Replaces Existing Text";
            // 
            // spOpt_Edit_EditModePermanent
            // 
            this.spOpt_Edit_EditModePermanent.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Edit_EditModePermanent.Location = new System.Drawing.Point(33, 72);
            this.spOpt_Edit_EditModePermanent.Name = "spOpt_Edit_EditModePermanent";
            this.spOpt_Edit_EditModePermanent.Size = new System.Drawing.Size(362, 22);
            this.spOpt_Edit_EditModePermanent.TabIndex = 2;
            this.spOpt_Edit_EditModePermanent.Text = "Cells Always in &Edit Mode";
            // 
            // spOpt_Edit_AllowEditOverflow
            // 
            this.spOpt_Edit_AllowEditOverflow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Edit_AllowEditOverflow.Location = new System.Drawing.Point(33, 43);
            this.spOpt_Edit_AllowEditOverflow.Name = "spOpt_Edit_AllowEditOverflow";
            this.spOpt_Edit_AllowEditOverflow.Size = new System.Drawing.Size(362, 21);
            this.spOpt_Edit_AllowEditOverflow.TabIndex = 1;
            this.spOpt_Edit_AllowEditOverflow.Text = "Editing Text Can &Overflow";
            // 
            // spOpt_EditSettings
            // 
            this.spOpt_EditSettings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_EditSettings.Location = new System.Drawing.Point(15, 15);
            this.spOpt_EditSettings.Name = "spOpt_EditSettings";
            this.spOpt_EditSettings.Size = new System.Drawing.Size(526, 22);
            this.spOpt_EditSettings.TabIndex = 0;
            this.spOpt_EditSettings.Text = "Settings";
            this.spOpt_EditSettings.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_TabScrollBars
            // 
            this.spOpt_TabScrollBars.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spOpt_TabScrollBars.Controls.Add(this.Panel3);
            this.spOpt_TabScrollBars.Controls.Add(this.Panel2);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_ScrollTip_Horizontal);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_ScrollTip_Vertical);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_ScrollTip);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_SBTrack_Horizontal);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_SBTrack_Vertical);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_Tracking);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_Settings);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_ScrollBarShowMax);
            this.spOpt_TabScrollBars.Controls.Add(this.spOpt_SB_ScrollBarMaxAlign);
            this.spOpt_TabScrollBars.Location = new System.Drawing.Point(4, 22);
            this.spOpt_TabScrollBars.Name = "spOpt_TabScrollBars";
            this.spOpt_TabScrollBars.Size = new System.Drawing.Size(556, 330);
            this.spOpt_TabScrollBars.TabIndex = 1;
            this.spOpt_TabScrollBars.Text = "Scroll Bars";
            // 
            // Panel3
            // 
            this.Panel3.Controls.Add(this.spOpt_SB_VSB_Always);
            this.Panel3.Controls.Add(this.spOpt_SB_VSB_Never);
            this.Panel3.Controls.Add(this.spOpt_SB_VSB_AsNeeded);
            this.Panel3.Controls.Add(this.spOpt_SB_VertScrollBar);
            this.Panel3.Location = new System.Drawing.Point(0, 149);
            this.Panel3.Name = "Panel3";
            this.Panel3.Size = new System.Drawing.Size(548, 66);
            this.Panel3.TabIndex = 8;
            // 
            // spOpt_SB_VSB_Always
            // 
            this.spOpt_SB_VSB_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_VSB_Always.Location = new System.Drawing.Point(18, 37);
            this.spOpt_SB_VSB_Always.Name = "spOpt_SB_VSB_Always";
            this.spOpt_SB_VSB_Always.Size = new System.Drawing.Size(145, 19);
            this.spOpt_SB_VSB_Always.TabIndex = 10;
            this.spOpt_SB_VSB_Always.Text = "Al&ways";
            // 
            // spOpt_SB_VSB_Never
            // 
            this.spOpt_SB_VSB_Never.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_VSB_Never.Location = new System.Drawing.Point(187, 37);
            this.spOpt_SB_VSB_Never.Name = "spOpt_SB_VSB_Never";
            this.spOpt_SB_VSB_Never.Size = new System.Drawing.Size(142, 19);
            this.spOpt_SB_VSB_Never.TabIndex = 11;
            this.spOpt_SB_VSB_Never.Text = "N&ever";
            // 
            // spOpt_SB_VSB_AsNeeded
            // 
            this.spOpt_SB_VSB_AsNeeded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_VSB_AsNeeded.Location = new System.Drawing.Point(346, 37);
            this.spOpt_SB_VSB_AsNeeded.Name = "spOpt_SB_VSB_AsNeeded";
            this.spOpt_SB_VSB_AsNeeded.Size = new System.Drawing.Size(142, 19);
            this.spOpt_SB_VSB_AsNeeded.TabIndex = 12;
            this.spOpt_SB_VSB_AsNeeded.Text = "As Nee&ded";
            // 
            // spOpt_SB_VertScrollBar
            // 
            this.spOpt_SB_VertScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_VertScrollBar.Location = new System.Drawing.Point(11, 7);
            this.spOpt_SB_VertScrollBar.Name = "spOpt_SB_VertScrollBar";
            this.spOpt_SB_VertScrollBar.Size = new System.Drawing.Size(526, 21);
            this.spOpt_SB_VertScrollBar.TabIndex = 9;
            this.spOpt_SB_VertScrollBar.Text = "Vertical Scroll Bar Display";
            this.spOpt_SB_VertScrollBar.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // Panel2
            // 
            this.Panel2.Controls.Add(this.spOpt_SB_HSB_Always);
            this.Panel2.Controls.Add(this.spOpt_SB_HSB_Never);
            this.Panel2.Controls.Add(this.spOpt_SB_HSB_AsNeeded);
            this.Panel2.Controls.Add(this.spOpt_SB_HorzScrollBar);
            this.Panel2.Location = new System.Drawing.Point(0, 76);
            this.Panel2.Name = "Panel2";
            this.Panel2.Size = new System.Drawing.Size(548, 65);
            this.Panel2.TabIndex = 3;
            // 
            // spOpt_SB_HSB_Always
            // 
            this.spOpt_SB_HSB_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_HSB_Always.Location = new System.Drawing.Point(21, 37);
            this.spOpt_SB_HSB_Always.Name = "spOpt_SB_HSB_Always";
            this.spOpt_SB_HSB_Always.Size = new System.Drawing.Size(143, 19);
            this.spOpt_SB_HSB_Always.TabIndex = 5;
            this.spOpt_SB_HSB_Always.Text = "&Always";
            // 
            // spOpt_SB_HSB_Never
            // 
            this.spOpt_SB_HSB_Never.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_HSB_Never.Location = new System.Drawing.Point(186, 37);
            this.spOpt_SB_HSB_Never.Name = "spOpt_SB_HSB_Never";
            this.spOpt_SB_HSB_Never.Size = new System.Drawing.Size(141, 19);
            this.spOpt_SB_HSB_Never.TabIndex = 6;
            this.spOpt_SB_HSB_Never.Text = "&Never";
            // 
            // spOpt_SB_HSB_AsNeeded
            // 
            this.spOpt_SB_HSB_AsNeeded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_HSB_AsNeeded.Location = new System.Drawing.Point(351, 37);
            this.spOpt_SB_HSB_AsNeeded.Name = "spOpt_SB_HSB_AsNeeded";
            this.spOpt_SB_HSB_AsNeeded.Size = new System.Drawing.Size(141, 19);
            this.spOpt_SB_HSB_AsNeeded.TabIndex = 7;
            this.spOpt_SB_HSB_AsNeeded.Text = "A&s Needed";
            // 
            // spOpt_SB_HorzScrollBar
            // 
            this.spOpt_SB_HorzScrollBar.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_HorzScrollBar.Location = new System.Drawing.Point(11, 8);
            this.spOpt_SB_HorzScrollBar.Name = "spOpt_SB_HorzScrollBar";
            this.spOpt_SB_HorzScrollBar.Size = new System.Drawing.Size(526, 21);
            this.spOpt_SB_HorzScrollBar.TabIndex = 4;
            this.spOpt_SB_HorzScrollBar.Text = "Horizontal Scroll Bar Display";
            this.spOpt_SB_HorzScrollBar.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SB_ScrollTip_Horizontal
            // 
            this.spOpt_SB_ScrollTip_Horizontal.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_ScrollTip_Horizontal.Location = new System.Drawing.Point(196, 304);
            this.spOpt_SB_ScrollTip_Horizontal.Name = "spOpt_SB_ScrollTip_Horizontal";
            this.spOpt_SB_ScrollTip_Horizontal.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SB_ScrollTip_Horizontal.TabIndex = 18;
            this.spOpt_SB_ScrollTip_Horizontal.Text = "Hori&zontal";
            // 
            // spOpt_SB_ScrollTip_Vertical
            // 
            this.spOpt_SB_ScrollTip_Vertical.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_ScrollTip_Vertical.Location = new System.Drawing.Point(33, 304);
            this.spOpt_SB_ScrollTip_Vertical.Name = "spOpt_SB_ScrollTip_Vertical";
            this.spOpt_SB_ScrollTip_Vertical.Size = new System.Drawing.Size(142, 22);
            this.spOpt_SB_ScrollTip_Vertical.TabIndex = 17;
            this.spOpt_SB_ScrollTip_Vertical.Text = "Ve&rtical";
            // 
            // spOpt_SB_ScrollTip
            // 
            this.spOpt_SB_ScrollTip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_ScrollTip.Location = new System.Drawing.Point(11, 275);
            this.spOpt_SB_ScrollTip.Name = "spOpt_SB_ScrollTip";
            this.spOpt_SB_ScrollTip.Size = new System.Drawing.Size(526, 21);
            this.spOpt_SB_ScrollTip.TabIndex = 16;
            this.spOpt_SB_ScrollTip.Text = "Scroll Tip Display";
            this.spOpt_SB_ScrollTip.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SB_SBTrack_Horizontal
            // 
            this.spOpt_SB_SBTrack_Horizontal.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_SBTrack_Horizontal.Location = new System.Drawing.Point(196, 246);
            this.spOpt_SB_SBTrack_Horizontal.Name = "spOpt_SB_SBTrack_Horizontal";
            this.spOpt_SB_SBTrack_Horizontal.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SB_SBTrack_Horizontal.TabIndex = 15;
            this.spOpt_SB_SBTrack_Horizontal.Text = "&Horizontal";
            // 
            // spOpt_SB_SBTrack_Vertical
            // 
            this.spOpt_SB_SBTrack_Vertical.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_SBTrack_Vertical.Location = new System.Drawing.Point(33, 246);
            this.spOpt_SB_SBTrack_Vertical.Name = "spOpt_SB_SBTrack_Vertical";
            this.spOpt_SB_SBTrack_Vertical.Size = new System.Drawing.Size(142, 22);
            this.spOpt_SB_SBTrack_Vertical.TabIndex = 14;
            this.spOpt_SB_SBTrack_Vertical.Text = "&Vertical";
            // 
            // spOpt_SB_Tracking
            // 
            this.spOpt_SB_Tracking.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_Tracking.Location = new System.Drawing.Point(11, 219);
            this.spOpt_SB_Tracking.Name = "spOpt_SB_Tracking";
            this.spOpt_SB_Tracking.Size = new System.Drawing.Size(526, 21);
            this.spOpt_SB_Tracking.TabIndex = 13;
            this.spOpt_SB_Tracking.Text = "Scroll Box Tracking";
            this.spOpt_SB_Tracking.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SB_Settings
            // 
            this.spOpt_SB_Settings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_Settings.Location = new System.Drawing.Point(15, 15);
            this.spOpt_SB_Settings.Name = "spOpt_SB_Settings";
            this.spOpt_SB_Settings.Size = new System.Drawing.Size(526, 22);
            this.spOpt_SB_Settings.TabIndex = 0;
            this.spOpt_SB_Settings.Text = "Settings";
            this.spOpt_SB_Settings.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SB_ScrollBarShowMax
            // 
            this.spOpt_SB_ScrollBarShowMax.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_ScrollBarShowMax.Location = new System.Drawing.Point(279, 40);
            this.spOpt_SB_ScrollBarShowMax.Name = "spOpt_SB_ScrollBarShowMax";
            this.spOpt_SB_ScrollBarShowMax.Size = new System.Drawing.Size(262, 22);
            this.spOpt_SB_ScrollBarShowMax.TabIndex = 2;
            this.spOpt_SB_ScrollBarShowMax.Text = "Scroll Box Reflects &Maximum Rows";
            // 
            // spOpt_SB_ScrollBarMaxAlign
            // 
            this.spOpt_SB_ScrollBarMaxAlign.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SB_ScrollBarMaxAlign.Location = new System.Drawing.Point(26, 40);
            this.spOpt_SB_ScrollBarMaxAlign.Name = "spOpt_SB_ScrollBarMaxAlign";
            this.spOpt_SB_ScrollBarMaxAlign.Size = new System.Drawing.Size(244, 22);
            this.spOpt_SB_ScrollBarMaxAlign.TabIndex = 1;
            this.spOpt_SB_ScrollBarMaxAlign.Text = "Align at &Last Row and Column";
            // 
            // spOpt_TabGeneral
            // 
            this.spOpt_TabGeneral.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_PasteSkipInvisibleRange);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_CopySkipInvisibleRange);
            this.spOpt_TabGeneral.Controls.Add(this.Panel1);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStripRatio);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStripRatioLabel);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStrip_AsNeeded);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStrip_Never);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStrip_Always);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_TabStrip);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_Settings);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_AutoClipboard);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_AllowUserFormulas);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_AllowDragFill);
            this.spOpt_TabGeneral.Controls.Add(this.spOpt_Gen_AllowDragDrop);
            this.spOpt_TabGeneral.Location = new System.Drawing.Point(4, 22);
            this.spOpt_TabGeneral.Name = "spOpt_TabGeneral";
            this.spOpt_TabGeneral.Size = new System.Drawing.Size(556, 330);
            this.spOpt_TabGeneral.TabIndex = 3;
            this.spOpt_TabGeneral.Text = "General";
            // 
            // spOpt_Gen_PasteSkipInvisibleRange
            // 
            this.spOpt_Gen_PasteSkipInvisibleRange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_PasteSkipInvisibleRange.Location = new System.Drawing.Point(30, 97);
            this.spOpt_Gen_PasteSkipInvisibleRange.Name = "spOpt_Gen_PasteSkipInvisibleRange";
            this.spOpt_Gen_PasteSkipInvisibleRange.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_PasteSkipInvisibleRange.TabIndex = 5;
            this.spOpt_Gen_PasteSkipInvisibleRange.Text = "Allow Paste &Skip Invisible Range";
            // 
            // spOpt_Gen_CopySkipInvisibleRange
            // 
            this.spOpt_Gen_CopySkipInvisibleRange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_CopySkipInvisibleRange.Location = new System.Drawing.Point(290, 97);
            this.spOpt_Gen_CopySkipInvisibleRange.Name = "spOpt_Gen_CopySkipInvisibleRange";
            this.spOpt_Gen_CopySkipInvisibleRange.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_CopySkipInvisibleRange.TabIndex = 5;
            this.spOpt_Gen_CopySkipInvisibleRange.Text = "Allow Copy Ski&p Invisible Range";
            // 
            // Panel1
            // 
            this.Panel1.Controls.Add(this.spOpt_Gen_RowHeaders);
            this.Panel1.Controls.Add(this.spOpt_Gen_NoHeaders);
            this.Panel1.Controls.Add(this.spOpt_Gen_ColumnHeaders);
            this.Panel1.Controls.Add(this.spOpt_Gen_ClipOptions);
            this.Panel1.Controls.Add(this.spOpt_Gen_AllHeaders);
            this.Panel1.Location = new System.Drawing.Point(0, 124);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new System.Drawing.Size(548, 98);
            this.Panel1.TabIndex = 5;
            // 
            // spOpt_Gen_RowHeaders
            // 
            this.spOpt_Gen_RowHeaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_RowHeaders.Location = new System.Drawing.Point(33, 63);
            this.spOpt_Gen_RowHeaders.Name = "spOpt_Gen_RowHeaders";
            this.spOpt_Gen_RowHeaders.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_RowHeaders.TabIndex = 8;
            this.spOpt_Gen_RowHeaders.Text = "Copy/Paste &Row Headers";
            // 
            // spOpt_Gen_NoHeaders
            // 
            this.spOpt_Gen_NoHeaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_NoHeaders.Location = new System.Drawing.Point(33, 33);
            this.spOpt_Gen_NoHeaders.Name = "spOpt_Gen_NoHeaders";
            this.spOpt_Gen_NoHeaders.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_NoHeaders.TabIndex = 6;
            this.spOpt_Gen_NoHeaders.Text = "&None";
            // 
            // spOpt_Gen_ColumnHeaders
            // 
            this.spOpt_Gen_ColumnHeaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_ColumnHeaders.Location = new System.Drawing.Point(290, 33);
            this.spOpt_Gen_ColumnHeaders.Name = "spOpt_Gen_ColumnHeaders";
            this.spOpt_Gen_ColumnHeaders.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_ColumnHeaders.TabIndex = 7;
            this.spOpt_Gen_ColumnHeaders.Text = "Copy/Paste &Column Headers";
            // 
            // spOpt_Gen_ClipOptions
            // 
            this.spOpt_Gen_ClipOptions.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_ClipOptions.Location = new System.Drawing.Point(11, 10);
            this.spOpt_Gen_ClipOptions.Name = "spOpt_Gen_ClipOptions";
            this.spOpt_Gen_ClipOptions.Size = new System.Drawing.Size(522, 22);
            this.spOpt_Gen_ClipOptions.TabIndex = 6;
            this.spOpt_Gen_ClipOptions.Text = "Clipboard Options for Headers";
            this.spOpt_Gen_ClipOptions.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_Gen_AllHeaders
            // 
            this.spOpt_Gen_AllHeaders.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_AllHeaders.Location = new System.Drawing.Point(290, 63);
            this.spOpt_Gen_AllHeaders.Name = "spOpt_Gen_AllHeaders";
            this.spOpt_Gen_AllHeaders.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_AllHeaders.TabIndex = 9;
            this.spOpt_Gen_AllHeaders.Text = "Copy/Paste &All Headers";
            // 
            // spOpt_Gen_TabStripRatio
            // 
            this.spOpt_Gen_TabStripRatio.Location = new System.Drawing.Point(248, 297);
            this.spOpt_Gen_TabStripRatio.Name = "spOpt_Gen_TabStripRatio";
            this.spOpt_Gen_TabStripRatio.Size = new System.Drawing.Size(65, 20);
            this.spOpt_Gen_TabStripRatio.TabIndex = 16;
            // 
            // spOpt_Gen_TabStripRatioLabel
            // 
            this.spOpt_Gen_TabStripRatioLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_TabStripRatioLabel.Location = new System.Drawing.Point(29, 297);
            this.spOpt_Gen_TabStripRatioLabel.Name = "spOpt_Gen_TabStripRatioLabel";
            this.spOpt_Gen_TabStripRatioLabel.Size = new System.Drawing.Size(197, 23);
            this.spOpt_Gen_TabStripRatioLabel.TabIndex = 15;
            this.spOpt_Gen_TabStripRatioLabel.Text = "Sheet Tab &Percentage";
            // 
            // spOpt_Gen_TabStrip_AsNeeded
            // 
            this.spOpt_Gen_TabStrip_AsNeeded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_TabStrip_AsNeeded.Location = new System.Drawing.Point(347, 252);
            this.spOpt_Gen_TabStrip_AsNeeded.Name = "spOpt_Gen_TabStrip_AsNeeded";
            this.spOpt_Gen_TabStrip_AsNeeded.Size = new System.Drawing.Size(189, 31);
            this.spOpt_Gen_TabStrip_AsNeeded.TabIndex = 14;
            this.spOpt_Gen_TabStrip_AsNeeded.Text = "As N&eeded";
            // 
            // spOpt_Gen_TabStrip_Never
            // 
            this.spOpt_Gen_TabStrip_Never.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_TabStrip_Never.Location = new System.Drawing.Point(201, 252);
            this.spOpt_Gen_TabStrip_Never.Name = "spOpt_Gen_TabStrip_Never";
            this.spOpt_Gen_TabStrip_Never.Size = new System.Drawing.Size(127, 31);
            this.spOpt_Gen_TabStrip_Never.TabIndex = 13;
            this.spOpt_Gen_TabStrip_Never.Text = "Ne&ver";
            // 
            // spOpt_Gen_TabStrip_Always
            // 
            this.spOpt_Gen_TabStrip_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_TabStrip_Always.Location = new System.Drawing.Point(29, 252);
            this.spOpt_Gen_TabStrip_Always.Name = "spOpt_Gen_TabStrip_Always";
            this.spOpt_Gen_TabStrip_Always.Size = new System.Drawing.Size(143, 31);
            this.spOpt_Gen_TabStrip_Always.TabIndex = 12;
            this.spOpt_Gen_TabStrip_Always.Text = "Al&ways";
            // 
            // spOpt_Gen_TabStrip
            // 
            this.spOpt_Gen_TabStrip.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_TabStrip.Location = new System.Drawing.Point(11, 229);
            this.spOpt_Gen_TabStrip.Name = "spOpt_Gen_TabStrip";
            this.spOpt_Gen_TabStrip.Size = new System.Drawing.Size(522, 23);
            this.spOpt_Gen_TabStrip.TabIndex = 11;
            this.spOpt_Gen_TabStrip.Text = "Sheet Tab Display";
            this.spOpt_Gen_TabStrip.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_Gen_Settings
            // 
            this.spOpt_Gen_Settings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_Settings.Location = new System.Drawing.Point(11, 10);
            this.spOpt_Gen_Settings.Name = "spOpt_Gen_Settings";
            this.spOpt_Gen_Settings.Size = new System.Drawing.Size(522, 23);
            this.spOpt_Gen_Settings.TabIndex = 0;
            this.spOpt_Gen_Settings.Text = "Settings";
            this.spOpt_Gen_Settings.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_Gen_AutoClipboard
            // 
            this.spOpt_Gen_AutoClipboard.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_AutoClipboard.Location = new System.Drawing.Point(290, 65);
            this.spOpt_Gen_AutoClipboard.Name = "spOpt_Gen_AutoClipboard";
            this.spOpt_Gen_AutoClipboard.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_AutoClipboard.TabIndex = 4;
            this.spOpt_Gen_AutoClipboard.Text = "&Handle Clipboard Keys (AutoClipboard)";
            // 
            // spOpt_Gen_AllowUserFormulas
            // 
            this.spOpt_Gen_AllowUserFormulas.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_AllowUserFormulas.Location = new System.Drawing.Point(290, 33);
            this.spOpt_Gen_AllowUserFormulas.Name = "spOpt_Gen_AllowUserFormulas";
            this.spOpt_Gen_AllowUserFormulas.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_AllowUserFormulas.TabIndex = 2;
            this.spOpt_Gen_AllowUserFormulas.Text = "Allow &Users to Enter Formulas";
            // 
            // spOpt_Gen_AllowDragFill
            // 
            this.spOpt_Gen_AllowDragFill.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_AllowDragFill.Location = new System.Drawing.Point(30, 65);
            this.spOpt_Gen_AllowDragFill.Name = "spOpt_Gen_AllowDragFill";
            this.spOpt_Gen_AllowDragFill.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_AllowDragFill.TabIndex = 3;
            this.spOpt_Gen_AllowDragFill.Text = "Allow Drag and &Fill";
            // 
            // spOpt_Gen_AllowDragDrop
            // 
            this.spOpt_Gen_AllowDragDrop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Gen_AllowDragDrop.Location = new System.Drawing.Point(30, 33);
            this.spOpt_Gen_AllowDragDrop.Name = "spOpt_Gen_AllowDragDrop";
            this.spOpt_Gen_AllowDragDrop.Size = new System.Drawing.Size(251, 22);
            this.spOpt_Gen_AllowDragDrop.TabIndex = 1;
            this.spOpt_Gen_AllowDragDrop.Text = "Allow &Drag and Drop";
            // 
            // spOpt_TabSplitBox
            // 
            this.spOpt_TabSplitBox.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spOpt_TabSplitBox.Controls.Add(this.Panel7);
            this.spOpt_TabSplitBox.Controls.Add(this.Panel6);
            this.spOpt_TabSplitBox.Controls.Add(this.Panel5);
            this.spOpt_TabSplitBox.Controls.Add(this.Panel4);
            this.spOpt_TabSplitBox.Location = new System.Drawing.Point(4, 22);
            this.spOpt_TabSplitBox.Name = "spOpt_TabSplitBox";
            this.spOpt_TabSplitBox.Size = new System.Drawing.Size(556, 330);
            this.spOpt_TabSplitBox.TabIndex = 4;
            this.spOpt_TabSplitBox.Text = "Split Box";
            // 
            // Panel7
            // 
            this.Panel7.Controls.Add(this.spOpt_SplitBox_RowDisplay);
            this.Panel7.Controls.Add(this.spOpt_SplitBox_Row_Always);
            this.Panel7.Controls.Add(this.spOpt_SplitBox_Row_Never);
            this.Panel7.Controls.Add(this.spOpt_SplitBox_Row_AsNeeded);
            this.Panel7.Location = new System.Drawing.Point(0, 246);
            this.Panel7.Name = "Panel7";
            this.Panel7.Size = new System.Drawing.Size(548, 65);
            this.Panel7.TabIndex = 13;
            // 
            // spOpt_SplitBox_RowDisplay
            // 
            this.spOpt_SplitBox_RowDisplay.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_RowDisplay.Location = new System.Drawing.Point(5, 8);
            this.spOpt_SplitBox_RowDisplay.Name = "spOpt_SplitBox_RowDisplay";
            this.spOpt_SplitBox_RowDisplay.Size = new System.Drawing.Size(523, 21);
            this.spOpt_SplitBox_RowDisplay.TabIndex = 14;
            this.spOpt_SplitBox_RowDisplay.Text = "Row Split Box Display";
            this.spOpt_SplitBox_RowDisplay.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SplitBox_Row_Always
            // 
            this.spOpt_SplitBox_Row_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Row_Always.Location = new System.Drawing.Point(21, 32);
            this.spOpt_SplitBox_Row_Always.Name = "spOpt_SplitBox_Row_Always";
            this.spOpt_SplitBox_Row_Always.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SplitBox_Row_Always.TabIndex = 15;
            this.spOpt_SplitBox_Row_Always.Text = "Al&ways";
            // 
            // spOpt_SplitBox_Row_Never
            // 
            this.spOpt_SplitBox_Row_Never.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Row_Never.Location = new System.Drawing.Point(200, 32);
            this.spOpt_SplitBox_Row_Never.Name = "spOpt_SplitBox_Row_Never";
            this.spOpt_SplitBox_Row_Never.Size = new System.Drawing.Size(144, 22);
            this.spOpt_SplitBox_Row_Never.TabIndex = 16;
            this.spOpt_SplitBox_Row_Never.Text = "Ne&ver";
            // 
            // spOpt_SplitBox_Row_AsNeeded
            // 
            this.spOpt_SplitBox_Row_AsNeeded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Row_AsNeeded.Location = new System.Drawing.Point(368, 32);
            this.spOpt_SplitBox_Row_AsNeeded.Name = "spOpt_SplitBox_Row_AsNeeded";
            this.spOpt_SplitBox_Row_AsNeeded.Size = new System.Drawing.Size(168, 22);
            this.spOpt_SplitBox_Row_AsNeeded.TabIndex = 17;
            this.spOpt_SplitBox_Row_AsNeeded.Text = "As Nee&ded";
            // 
            // Panel6
            // 
            this.Panel6.Controls.Add(this.spOpt_SplitBox_Row_Trailing);
            this.Panel6.Controls.Add(this.spOpt_SplitBox_RowAlign);
            this.Panel6.Controls.Add(this.spOpt_SplitBox_Row_Leading);
            this.Panel6.Location = new System.Drawing.Point(0, 166);
            this.Panel6.Name = "Panel6";
            this.Panel6.Size = new System.Drawing.Size(548, 65);
            this.Panel6.TabIndex = 9;
            // 
            // spOpt_SplitBox_Row_Trailing
            // 
            this.spOpt_SplitBox_Row_Trailing.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Row_Trailing.Location = new System.Drawing.Point(200, 32);
            this.spOpt_SplitBox_Row_Trailing.Name = "spOpt_SplitBox_Row_Trailing";
            this.spOpt_SplitBox_Row_Trailing.Size = new System.Drawing.Size(144, 22);
            this.spOpt_SplitBox_Row_Trailing.TabIndex = 12;
            this.spOpt_SplitBox_Row_Trailing.Text = "T&railing";
            // 
            // spOpt_SplitBox_RowAlign
            // 
            this.spOpt_SplitBox_RowAlign.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_RowAlign.Location = new System.Drawing.Point(5, 8);
            this.spOpt_SplitBox_RowAlign.Name = "spOpt_SplitBox_RowAlign";
            this.spOpt_SplitBox_RowAlign.Size = new System.Drawing.Size(523, 21);
            this.spOpt_SplitBox_RowAlign.TabIndex = 10;
            this.spOpt_SplitBox_RowAlign.Text = "Row Split Box Alignment";
            this.spOpt_SplitBox_RowAlign.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SplitBox_Row_Leading
            // 
            this.spOpt_SplitBox_Row_Leading.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Row_Leading.Location = new System.Drawing.Point(21, 32);
            this.spOpt_SplitBox_Row_Leading.Name = "spOpt_SplitBox_Row_Leading";
            this.spOpt_SplitBox_Row_Leading.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SplitBox_Row_Leading.TabIndex = 11;
            this.spOpt_SplitBox_Row_Leading.Text = "L&eading";
            // 
            // Panel5
            // 
            this.Panel5.Controls.Add(this.spOpt_SplitBox_ColDisplay);
            this.Panel5.Controls.Add(this.spOpt_SplitBox_Col_Always);
            this.Panel5.Controls.Add(this.spOpt_SplitBox_Col_Never);
            this.Panel5.Controls.Add(this.spOpt_SplitBox_Col_AsNeeded);
            this.Panel5.Location = new System.Drawing.Point(0, 87);
            this.Panel5.Name = "Panel5";
            this.Panel5.Size = new System.Drawing.Size(548, 64);
            this.Panel5.TabIndex = 4;
            // 
            // spOpt_SplitBox_ColDisplay
            // 
            this.spOpt_SplitBox_ColDisplay.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_ColDisplay.Location = new System.Drawing.Point(5, 9);
            this.spOpt_SplitBox_ColDisplay.Name = "spOpt_SplitBox_ColDisplay";
            this.spOpt_SplitBox_ColDisplay.Size = new System.Drawing.Size(523, 21);
            this.spOpt_SplitBox_ColDisplay.TabIndex = 5;
            this.spOpt_SplitBox_ColDisplay.Text = "Column Split Box Display";
            this.spOpt_SplitBox_ColDisplay.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SplitBox_Col_Always
            // 
            this.spOpt_SplitBox_Col_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Col_Always.Location = new System.Drawing.Point(21, 31);
            this.spOpt_SplitBox_Col_Always.Name = "spOpt_SplitBox_Col_Always";
            this.spOpt_SplitBox_Col_Always.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SplitBox_Col_Always.TabIndex = 6;
            this.spOpt_SplitBox_Col_Always.Text = "&Always";
            // 
            // spOpt_SplitBox_Col_Never
            // 
            this.spOpt_SplitBox_Col_Never.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Col_Never.Location = new System.Drawing.Point(200, 31);
            this.spOpt_SplitBox_Col_Never.Name = "spOpt_SplitBox_Col_Never";
            this.spOpt_SplitBox_Col_Never.Size = new System.Drawing.Size(144, 22);
            this.spOpt_SplitBox_Col_Never.TabIndex = 7;
            this.spOpt_SplitBox_Col_Never.Text = "&Never";
            // 
            // spOpt_SplitBox_Col_AsNeeded
            // 
            this.spOpt_SplitBox_Col_AsNeeded.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Col_AsNeeded.Location = new System.Drawing.Point(368, 32);
            this.spOpt_SplitBox_Col_AsNeeded.Name = "spOpt_SplitBox_Col_AsNeeded";
            this.spOpt_SplitBox_Col_AsNeeded.Size = new System.Drawing.Size(168, 22);
            this.spOpt_SplitBox_Col_AsNeeded.TabIndex = 8;
            this.spOpt_SplitBox_Col_AsNeeded.Text = "A&s Needed";
            // 
            // Panel4
            // 
            this.Panel4.Controls.Add(this.spOpt_SplitBox_ColAlign);
            this.Panel4.Controls.Add(this.spOpt_SplitBox_Col_Leading);
            this.Panel4.Controls.Add(this.spOpt_SplitBox_Col_Trailing);
            this.Panel4.Location = new System.Drawing.Point(0, 10);
            this.Panel4.Name = "Panel4";
            this.Panel4.Size = new System.Drawing.Size(548, 66);
            this.Panel4.TabIndex = 0;
            // 
            // spOpt_SplitBox_ColAlign
            // 
            this.spOpt_SplitBox_ColAlign.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_ColAlign.Location = new System.Drawing.Point(5, 9);
            this.spOpt_SplitBox_ColAlign.Name = "spOpt_SplitBox_ColAlign";
            this.spOpt_SplitBox_ColAlign.Size = new System.Drawing.Size(523, 21);
            this.spOpt_SplitBox_ColAlign.TabIndex = 1;
            this.spOpt_SplitBox_ColAlign.Text = "Column Split Box Alignment";
            this.spOpt_SplitBox_ColAlign.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_SplitBox_Col_Leading
            // 
            this.spOpt_SplitBox_Col_Leading.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Col_Leading.Location = new System.Drawing.Point(21, 36);
            this.spOpt_SplitBox_Col_Leading.Name = "spOpt_SplitBox_Col_Leading";
            this.spOpt_SplitBox_Col_Leading.Size = new System.Drawing.Size(143, 22);
            this.spOpt_SplitBox_Col_Leading.TabIndex = 2;
            this.spOpt_SplitBox_Col_Leading.Text = "&Leading";
            // 
            // spOpt_SplitBox_Col_Trailing
            // 
            this.spOpt_SplitBox_Col_Trailing.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_SplitBox_Col_Trailing.Location = new System.Drawing.Point(200, 36);
            this.spOpt_SplitBox_Col_Trailing.Name = "spOpt_SplitBox_Col_Trailing";
            this.spOpt_SplitBox_Col_Trailing.Size = new System.Drawing.Size(144, 22);
            this.spOpt_SplitBox_Col_Trailing.TabIndex = 3;
            this.spOpt_SplitBox_Col_Trailing.Text = "&Trailing";
            // 
            // spOpt_TabView
            // 
            this.spOpt_TabView.BackColor = System.Drawing.Color.WhiteSmoke;
            this.spOpt_TabView.Controls.Add(this.spOpt_View_GroupBox1);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_AlwaysSecondary);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_AlwaysPrimary);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_CurrentRow);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_CurrentColumn);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_CurrentCell);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_Always);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_BlockMode);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_CellButtons);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_RetainSelectionBlock);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_CellNoteIndicatorVisible);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_AllowCellOverflow);
            this.spOpt_TabView.Controls.Add(this.spOpt_View_Settings);
            this.spOpt_TabView.Location = new System.Drawing.Point(4, 22);
            this.spOpt_TabView.Name = "spOpt_TabView";
            this.spOpt_TabView.Size = new System.Drawing.Size(556, 330);
            this.spOpt_TabView.TabIndex = 2;
            this.spOpt_TabView.Text = "View";
            // 
            // spOpt_View_GroupBox1
            // 
            this.spOpt_View_GroupBox1.Controls.Add(this.spOpt_View_SelectBlockOptions_Sheet);
            this.spOpt_View_GroupBox1.Controls.Add(this.spOpt_View_SelectBlockOptions_Columns);
            this.spOpt_View_GroupBox1.Controls.Add(this.spOpt_View_SelectBlockOptions_Rows);
            this.spOpt_View_GroupBox1.Controls.Add(this.spOpt_View_SelectBlockOptions_Cells);
            this.spOpt_View_GroupBox1.Location = new System.Drawing.Point(21, 255);
            this.spOpt_View_GroupBox1.Name = "spOpt_View_GroupBox1";
            this.spOpt_View_GroupBox1.Size = new System.Drawing.Size(520, 63);
            this.spOpt_View_GroupBox1.TabIndex = 12;
            this.spOpt_View_GroupBox1.TabStop = false;
            this.spOpt_View_GroupBox1.Text = "User Can Select";
            // 
            // spOpt_View_SelectBlockOptions_Sheet
            // 
            this.spOpt_View_SelectBlockOptions_Sheet.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_SelectBlockOptions_Sheet.Location = new System.Drawing.Point(390, 26);
            this.spOpt_View_SelectBlockOptions_Sheet.Name = "spOpt_View_SelectBlockOptions_Sheet";
            this.spOpt_View_SelectBlockOptions_Sheet.Size = new System.Drawing.Size(111, 21);
            this.spOpt_View_SelectBlockOptions_Sheet.TabIndex = 16;
            this.spOpt_View_SelectBlockOptions_Sheet.Text = "Shee&t";
            // 
            // spOpt_View_SelectBlockOptions_Columns
            // 
            this.spOpt_View_SelectBlockOptions_Columns.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_SelectBlockOptions_Columns.Location = new System.Drawing.Point(139, 26);
            this.spOpt_View_SelectBlockOptions_Columns.Name = "spOpt_View_SelectBlockOptions_Columns";
            this.spOpt_View_SelectBlockOptions_Columns.Size = new System.Drawing.Size(110, 21);
            this.spOpt_View_SelectBlockOptions_Columns.TabIndex = 14;
            this.spOpt_View_SelectBlockOptions_Columns.Text = "Colu&mns";
            // 
            // spOpt_View_SelectBlockOptions_Rows
            // 
            this.spOpt_View_SelectBlockOptions_Rows.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_SelectBlockOptions_Rows.Location = new System.Drawing.Point(265, 26);
            this.spOpt_View_SelectBlockOptions_Rows.Name = "spOpt_View_SelectBlockOptions_Rows";
            this.spOpt_View_SelectBlockOptions_Rows.Size = new System.Drawing.Size(110, 21);
            this.spOpt_View_SelectBlockOptions_Rows.TabIndex = 15;
            this.spOpt_View_SelectBlockOptions_Rows.Text = "Ro&ws";
            // 
            // spOpt_View_SelectBlockOptions_Cells
            // 
            this.spOpt_View_SelectBlockOptions_Cells.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_SelectBlockOptions_Cells.Location = new System.Drawing.Point(16, 26);
            this.spOpt_View_SelectBlockOptions_Cells.Name = "spOpt_View_SelectBlockOptions_Cells";
            this.spOpt_View_SelectBlockOptions_Cells.Size = new System.Drawing.Size(110, 21);
            this.spOpt_View_SelectBlockOptions_Cells.TabIndex = 13;
            this.spOpt_View_SelectBlockOptions_Cells.Text = "Ce&lls";
            // 
            // spOpt_View_ButtonDrawMode_AlwaysSecondary
            // 
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.Location = new System.Drawing.Point(292, 181);
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.Name = "spOpt_View_ButtonDrawMode_AlwaysSecondary";
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.TabIndex = 10;
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.Text = "Always &Secondary Button";
            this.spOpt_View_ButtonDrawMode_AlwaysSecondary.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Others_CheckedChanged);
            // 
            // spOpt_View_ButtonDrawMode_AlwaysPrimary
            // 
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.Location = new System.Drawing.Point(292, 153);
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.Name = "spOpt_View_ButtonDrawMode_AlwaysPrimary";
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.TabIndex = 8;
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.Text = "Always &Primary Button";
            this.spOpt_View_ButtonDrawMode_AlwaysPrimary.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Others_CheckedChanged);
            // 
            // spOpt_View_ButtonDrawMode_CurrentRow
            // 
            this.spOpt_View_ButtonDrawMode_CurrentRow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_CurrentRow.Location = new System.Drawing.Point(292, 124);
            this.spOpt_View_ButtonDrawMode_CurrentRow.Name = "spOpt_View_ButtonDrawMode_CurrentRow";
            this.spOpt_View_ButtonDrawMode_CurrentRow.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_CurrentRow.TabIndex = 6;
            this.spOpt_View_ButtonDrawMode_CurrentRow.Text = "Current &Row";
            this.spOpt_View_ButtonDrawMode_CurrentRow.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Others_CheckedChanged);
            // 
            // spOpt_View_ButtonDrawMode_CurrentColumn
            // 
            this.spOpt_View_ButtonDrawMode_CurrentColumn.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_CurrentColumn.Location = new System.Drawing.Point(33, 181);
            this.spOpt_View_ButtonDrawMode_CurrentColumn.Name = "spOpt_View_ButtonDrawMode_CurrentColumn";
            this.spOpt_View_ButtonDrawMode_CurrentColumn.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_CurrentColumn.TabIndex = 9;
            this.spOpt_View_ButtonDrawMode_CurrentColumn.Text = "Current &Column";
            this.spOpt_View_ButtonDrawMode_CurrentColumn.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Others_CheckedChanged);
            // 
            // spOpt_View_ButtonDrawMode_CurrentCell
            // 
            this.spOpt_View_ButtonDrawMode_CurrentCell.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_CurrentCell.Location = new System.Drawing.Point(33, 153);
            this.spOpt_View_ButtonDrawMode_CurrentCell.Name = "spOpt_View_ButtonDrawMode_CurrentCell";
            this.spOpt_View_ButtonDrawMode_CurrentCell.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_CurrentCell.TabIndex = 7;
            this.spOpt_View_ButtonDrawMode_CurrentCell.Text = "Current C&ell";
            this.spOpt_View_ButtonDrawMode_CurrentCell.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Others_CheckedChanged);
            // 
            // spOpt_View_ButtonDrawMode_Always
            // 
            this.spOpt_View_ButtonDrawMode_Always.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_Always.Location = new System.Drawing.Point(33, 124);
            this.spOpt_View_ButtonDrawMode_Always.Name = "spOpt_View_ButtonDrawMode_Always";
            this.spOpt_View_ButtonDrawMode_Always.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_Always.TabIndex = 5;
            this.spOpt_View_ButtonDrawMode_Always.Text = "&Always";
            this.spOpt_View_ButtonDrawMode_Always.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_Always_CheckedChanged);
            // 
            // spOpt_View_BlockMode
            // 
            this.spOpt_View_BlockMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_BlockMode.Location = new System.Drawing.Point(15, 235);
            this.spOpt_View_BlockMode.Name = "spOpt_View_BlockMode";
            this.spOpt_View_BlockMode.Size = new System.Drawing.Size(526, 22);
            this.spOpt_View_BlockMode.TabIndex = 11;
            this.spOpt_View_BlockMode.Text = "Block Mode";
            this.spOpt_View_BlockMode.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_View_CellButtons
            // 
            this.spOpt_View_CellButtons.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_CellButtons.Location = new System.Drawing.Point(15, 98);
            this.spOpt_View_CellButtons.Name = "spOpt_View_CellButtons";
            this.spOpt_View_CellButtons.Size = new System.Drawing.Size(526, 22);
            this.spOpt_View_CellButtons.TabIndex = 4;
            this.spOpt_View_CellButtons.Text = "Cell Buttons Display";
            this.spOpt_View_CellButtons.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_View_RetainSelectionBlock
            // 
            this.spOpt_View_RetainSelectionBlock.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_RetainSelectionBlock.Location = new System.Drawing.Point(292, 42);
            this.spOpt_View_RetainSelectionBlock.Name = "spOpt_View_RetainSelectionBlock";
            this.spOpt_View_RetainSelectionBlock.Size = new System.Drawing.Size(234, 21);
            this.spOpt_View_RetainSelectionBlock.TabIndex = 2;
            this.spOpt_View_RetainSelectionBlock.Text = "Retain Selected &Block";
            // 
            // spOpt_View_CellNoteIndicatorVisible
            // 
            this.spOpt_View_CellNoteIndicatorVisible.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_CellNoteIndicatorVisible.Location = new System.Drawing.Point(29, 69);
            this.spOpt_View_CellNoteIndicatorVisible.Name = "spOpt_View_CellNoteIndicatorVisible";
            this.spOpt_View_CellNoteIndicatorVisible.Size = new System.Drawing.Size(234, 22);
            this.spOpt_View_CellNoteIndicatorVisible.TabIndex = 3;
            this.spOpt_View_CellNoteIndicatorVisible.Text = "Display &Note Indicator";
            // 
            // spOpt_View_AllowCellOverflow
            // 
            this.spOpt_View_AllowCellOverflow.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_AllowCellOverflow.Location = new System.Drawing.Point(29, 42);
            this.spOpt_View_AllowCellOverflow.Name = "spOpt_View_AllowCellOverflow";
            this.spOpt_View_AllowCellOverflow.Size = new System.Drawing.Size(234, 21);
            this.spOpt_View_AllowCellOverflow.TabIndex = 1;
            this.spOpt_View_AllowCellOverflow.Text = "Cell Contents Can &Overflow";
            // 
            // spOpt_View_Settings
            // 
            this.spOpt_View_Settings.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_Settings.Location = new System.Drawing.Point(15, 15);
            this.spOpt_View_Settings.Name = "spOpt_View_Settings";
            this.spOpt_View_Settings.Size = new System.Drawing.Size(526, 22);
            this.spOpt_View_Settings.TabIndex = 0;
            this.spOpt_View_Settings.Text = "Settings";
            this.spOpt_View_Settings.Paint += new System.Windows.Forms.PaintEventHandler(this.Label_Paint);
            // 
            // spOpt_Cancel
            // 
            this.spOpt_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.spOpt_Cancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_Cancel.Location = new System.Drawing.Point(491, 371);
            this.spOpt_Cancel.Name = "spOpt_Cancel";
            this.spOpt_Cancel.Size = new System.Drawing.Size(80, 24);
            this.spOpt_Cancel.TabIndex = 2;
            this.spOpt_Cancel.Text = "Cancel";
            this.spOpt_Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // spOpt_OK
            // 
            this.spOpt_OK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_OK.Location = new System.Drawing.Point(405, 371);
            this.spOpt_OK.Name = "spOpt_OK";
            this.spOpt_OK.Size = new System.Drawing.Size(80, 24);
            this.spOpt_OK.TabIndex = 1;
            this.spOpt_OK.Text = "OK";
            this.spOpt_OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // sht_TabCalc
            // 
            this.sht_TabCalc.BackColor = System.Drawing.Color.WhiteSmoke;
            this.sht_TabCalc.Controls.Add(this.sht_cal_MaximumIterations);
            this.sht_TabCalc.Controls.Add(this.sht_cal_MaximumChange);
            this.sht_TabCalc.Controls.Add(this.sht_cal_RefStyle_R1C1);
            this.sht_TabCalc.Controls.Add(this.sht_cal_RefStyle_A1);
            this.sht_TabCalc.Controls.Add(this.sht_cal_RefStyle);
            this.sht_TabCalc.Controls.Add(this.sht_cal_MaxIterations);
            this.sht_TabCalc.Controls.Add(this.sht_cal_MaxChange);
            this.sht_TabCalc.Controls.Add(this.sht_cal_Iteration);
            this.sht_TabCalc.Controls.Add(this.sht_cal_AutoCalc);
            this.sht_TabCalc.Location = new System.Drawing.Point(4, 22);
            this.sht_TabCalc.Name = "sht_TabCalc";
            this.sht_TabCalc.Size = new System.Drawing.Size(432, 287);
            this.sht_TabCalc.TabIndex = 4;
            this.sht_TabCalc.Text = "Calculation";
            this.sht_TabCalc.Visible = false;
            // 
            // sht_cal_MaximumIterations
            // 
            this.sht_cal_MaximumIterations.Location = new System.Drawing.Point(212, 114);
            this.sht_cal_MaximumIterations.Name = "sht_cal_MaximumIterations";
            this.sht_cal_MaximumIterations.Size = new System.Drawing.Size(134, 20);
            this.sht_cal_MaximumIterations.TabIndex = 5;
            // 
            // sht_cal_MaximumChange
            // 
            this.sht_cal_MaximumChange.DecimalPlaces = 3;
            this.sht_cal_MaximumChange.Increment = new decimal(new int[] { 1, 0, 0, 196608 });
            this.sht_cal_MaximumChange.Location = new System.Drawing.Point(212, 83);
            this.sht_cal_MaximumChange.Name = "sht_cal_MaximumChange";
            this.sht_cal_MaximumChange.Size = new System.Drawing.Size(134, 20);
            this.sht_cal_MaximumChange.TabIndex = 3;
            // 
            // sht_cal_RefStyle_R1C1
            // 
            this.sht_cal_RefStyle_R1C1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_RefStyle_R1C1.Location = new System.Drawing.Point(58, 204);
            this.sht_cal_RefStyle_R1C1.Name = "sht_cal_RefStyle_R1C1";
            this.sht_cal_RefStyle_R1C1.Size = new System.Drawing.Size(138, 22);
            this.sht_cal_RefStyle_R1C1.TabIndex = 8;
            this.sht_cal_RefStyle_R1C1.Text = "R1C1";
            // 
            // sht_cal_RefStyle_A1
            // 
            this.sht_cal_RefStyle_A1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_RefStyle_A1.Location = new System.Drawing.Point(58, 174);
            this.sht_cal_RefStyle_A1.Name = "sht_cal_RefStyle_A1";
            this.sht_cal_RefStyle_A1.Size = new System.Drawing.Size(134, 22);
            this.sht_cal_RefStyle_A1.TabIndex = 7;
            this.sht_cal_RefStyle_A1.Text = "A1";
            // 
            // sht_cal_RefStyle
            // 
            this.sht_cal_RefStyle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_RefStyle.Location = new System.Drawing.Point(15, 144);
            this.sht_cal_RefStyle.Name = "sht_cal_RefStyle";
            this.sht_cal_RefStyle.Size = new System.Drawing.Size(178, 22);
            this.sht_cal_RefStyle.TabIndex = 6;
            this.sht_cal_RefStyle.Text = "ReferenceStyle:";
            // 
            // sht_cal_MaxIterations
            // 
            this.sht_cal_MaxIterations.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_MaxIterations.Location = new System.Drawing.Point(15, 114);
            this.sht_cal_MaxIterations.Name = "sht_cal_MaxIterations";
            this.sht_cal_MaxIterations.Size = new System.Drawing.Size(190, 21);
            this.sht_cal_MaxIterations.TabIndex = 4;
            this.sht_cal_MaxIterations.Text = "MaximumIterations:";
            // 
            // sht_cal_MaxChange
            // 
            this.sht_cal_MaxChange.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_MaxChange.Location = new System.Drawing.Point(15, 83);
            this.sht_cal_MaxChange.Name = "sht_cal_MaxChange";
            this.sht_cal_MaxChange.Size = new System.Drawing.Size(190, 22);
            this.sht_cal_MaxChange.TabIndex = 2;
            this.sht_cal_MaxChange.Text = "MaximumChange:";
            // 
            // sht_cal_Iteration
            // 
            this.sht_cal_Iteration.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_Iteration.Location = new System.Drawing.Point(15, 45);
            this.sht_cal_Iteration.Name = "sht_cal_Iteration";
            this.sht_cal_Iteration.Size = new System.Drawing.Size(255, 22);
            this.sht_cal_Iteration.TabIndex = 1;
            this.sht_cal_Iteration.Text = "Iteration";
            // 
            // sht_cal_AutoCalc
            // 
            this.sht_cal_AutoCalc.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.sht_cal_AutoCalc.Location = new System.Drawing.Point(15, 15);
            this.sht_cal_AutoCalc.Name = "sht_cal_AutoCalc";
            this.sht_cal_AutoCalc.Size = new System.Drawing.Size(255, 22);
            this.sht_cal_AutoCalc.TabIndex = 0;
            this.sht_cal_AutoCalc.Text = "AutoCalculation";
            // 
            // SpreadOptionsDialog
            // 
            this.AcceptButton = this.spOpt_OK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.spOpt_Cancel;
            this.ClientSize = new System.Drawing.Size(579, 401);
            this.Controls.Add(this.spOpt_OK);
            this.Controls.Add(this.spOpt_Cancel);
            this.Controls.Add(this.TabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SpreadOptionsDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Spread Settings";
            this.TabControl1.ResumeLayout(false);
            this.spOpt_TabEdit.ResumeLayout(false);
            this.spOpt_TabScrollBars.ResumeLayout(false);
            this.Panel3.ResumeLayout(false);
            this.Panel2.ResumeLayout(false);
            this.spOpt_TabGeneral.ResumeLayout(false);
            this.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spOpt_Gen_TabStripRatio)).EndInit();
            this.spOpt_TabSplitBox.ResumeLayout(false);
            this.Panel7.ResumeLayout(false);
            this.Panel6.ResumeLayout(false);
            this.Panel5.ResumeLayout(false);
            this.Panel4.ResumeLayout(false);
            this.spOpt_TabView.ResumeLayout(false);
            this.spOpt_View_GroupBox1.ResumeLayout(false);
            this.sht_TabCalc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sht_cal_MaximumIterations)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sht_cal_MaximumChange)).EndInit();
            this.ResumeLayout(false);
        }

        protected internal System.Windows.Forms.TabControl TabControl1;
        protected internal System.Windows.Forms.Panel Panel1;
        protected internal System.Windows.Forms.Panel Panel2;
        protected internal System.Windows.Forms.Panel Panel3;
        protected internal System.Windows.Forms.Panel Panel4;
        protected internal System.Windows.Forms.Panel Panel5;
        protected internal System.Windows.Forms.Panel Panel6;
        protected internal System.Windows.Forms.Panel Panel7;
        internal System.Windows.Forms.TabPage spOpt_TabEdit;
        protected System.Windows.Forms.CheckBox spOpt_Edit_MoveActiveOnFocus;
        protected System.Windows.Forms.CheckBox spOpt_Edit_EditModeReplace;
        protected System.Windows.Forms.CheckBox spOpt_Edit_EditModePermanent;
        internal System.Windows.Forms.CheckBox spOpt_Edit_AllowEditOverflow;
        protected System.Windows.Forms.Label spOpt_EditSettings;
        protected System.Windows.Forms.TabPage spOpt_TabScrollBars;
        protected System.Windows.Forms.RadioButton spOpt_SB_VSB_Always;
        protected System.Windows.Forms.RadioButton spOpt_SB_VSB_Never;
        protected System.Windows.Forms.RadioButton spOpt_SB_VSB_AsNeeded;
        internal System.Windows.Forms.Label spOpt_SB_VertScrollBar;
        protected System.Windows.Forms.RadioButton spOpt_SB_HSB_Always;
        protected System.Windows.Forms.RadioButton spOpt_SB_HSB_Never;
        protected System.Windows.Forms.RadioButton spOpt_SB_HSB_AsNeeded;
        protected System.Windows.Forms.Label spOpt_SB_HorzScrollBar;
        protected System.Windows.Forms.CheckBox spOpt_SB_ScrollTip_Horizontal;
        protected System.Windows.Forms.CheckBox spOpt_SB_ScrollTip_Vertical;
        internal System.Windows.Forms.Label spOpt_SB_ScrollTip;
        protected System.Windows.Forms.CheckBox spOpt_SB_SBTrack_Horizontal;
        protected System.Windows.Forms.CheckBox spOpt_SB_SBTrack_Vertical;
        internal System.Windows.Forms.Label spOpt_SB_Tracking;
        internal System.Windows.Forms.Label spOpt_SB_Settings;
        protected System.Windows.Forms.CheckBox spOpt_SB_ScrollBarShowMax;
        protected System.Windows.Forms.CheckBox spOpt_SB_ScrollBarMaxAlign;
        protected System.Windows.Forms.TabPage spOpt_TabGeneral;
        protected System.Windows.Forms.RadioButton spOpt_Gen_RowHeaders;
        protected System.Windows.Forms.RadioButton spOpt_Gen_NoHeaders;
        protected System.Windows.Forms.RadioButton spOpt_Gen_ColumnHeaders;
        protected System.Windows.Forms.Label spOpt_Gen_ClipOptions;
        protected System.Windows.Forms.RadioButton spOpt_Gen_AllHeaders;
        protected System.Windows.Forms.NumericUpDown spOpt_Gen_TabStripRatio;
        protected System.Windows.Forms.Label spOpt_Gen_TabStripRatioLabel;
        protected System.Windows.Forms.RadioButton spOpt_Gen_TabStrip_AsNeeded;
        protected System.Windows.Forms.RadioButton spOpt_Gen_TabStrip_Never;
        protected System.Windows.Forms.RadioButton spOpt_Gen_TabStrip_Always;
        protected System.Windows.Forms.Label spOpt_Gen_TabStrip;
        protected System.Windows.Forms.Label spOpt_Gen_Settings;
        internal System.Windows.Forms.CheckBox spOpt_Gen_AutoClipboard;
        internal System.Windows.Forms.CheckBox spOpt_Gen_AllowUserFormulas;
        protected System.Windows.Forms.CheckBox spOpt_Gen_AllowDragFill;
        protected System.Windows.Forms.CheckBox spOpt_Gen_AllowDragDrop;
        protected System.Windows.Forms.TabPage spOpt_TabSplitBox;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Row_Trailing;
        protected System.Windows.Forms.Label spOpt_SplitBox_RowAlign;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Row_Leading;
        protected System.Windows.Forms.Label spOpt_SplitBox_ColDisplay;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Col_Always;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Col_Never;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Col_AsNeeded;
        protected System.Windows.Forms.Label spOpt_SplitBox_ColAlign;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Col_Leading;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Col_Trailing;
        protected System.Windows.Forms.TabPage spOpt_TabView;
        protected System.Windows.Forms.Button spOpt_Cancel;
        protected System.Windows.Forms.Button spOpt_OK;
        protected System.Windows.Forms.Label spOpt_SplitBox_RowDisplay;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Row_Always;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Row_Never;
        protected System.Windows.Forms.RadioButton spOpt_SplitBox_Row_AsNeeded;
        internal System.Windows.Forms.GroupBox spOpt_View_GroupBox1;
        protected System.Windows.Forms.CheckBox spOpt_View_SelectBlockOptions_Sheet;
        protected System.Windows.Forms.CheckBox spOpt_View_SelectBlockOptions_Columns;
        protected System.Windows.Forms.CheckBox spOpt_View_SelectBlockOptions_Rows;
        protected System.Windows.Forms.CheckBox spOpt_View_SelectBlockOptions_Cells;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_AlwaysSecondary;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_AlwaysPrimary;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_CurrentRow;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_CurrentColumn;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_CurrentCell;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_Always;
        protected System.Windows.Forms.Label spOpt_View_BlockMode;
        protected System.Windows.Forms.Label spOpt_View_CellButtons;
        protected System.Windows.Forms.CheckBox spOpt_View_RetainSelectionBlock;
        protected System.Windows.Forms.CheckBox spOpt_View_CellNoteIndicatorVisible;
        protected System.Windows.Forms.CheckBox spOpt_View_AllowCellOverflow;
        protected System.Windows.Forms.Label spOpt_View_Settings;
        /// <summary>
        /// These title-page and edit-button fields are created by initializeTitleTab and
        /// initializeEditButton, not by InitializeComponent, so they stay null unless the
        /// one-argument constructor chain runs.
        /// </summary>
        protected System.Windows.Forms.TabPage spOpt_TabTitle;
        private System.Windows.Forms.GroupBox spOpt_TabTitle_Subtitle;
        private System.Windows.Forms.TextBox txtSubtitleText;
        private System.Windows.Forms.Label spOpt_TabTitle_Label_Subtitle;
        protected System.Windows.Forms.CheckBox spOpt_TabTitle_ShowSubtitle;
        private System.Windows.Forms.GroupBox spOpt_TabTitle_Title;
        private System.Windows.Forms.TextBox txtTitleText;
        private System.Windows.Forms.Label spOpt_TabTitle_Label_Title;
        protected System.Windows.Forms.CheckBox spOpt_TabTitle_ShowTitle;
        protected System.Windows.Forms.CheckBox spOpt_View_ButtonDrawMode_AlwaysEditButton;

        /// <summary>
        /// Bound to the workbook's Features flags through AsWorkbook(), not to properties on the
        /// grid itself.
        /// </summary>
        protected System.Windows.Forms.CheckBox spOpt_Gen_PasteSkipInvisibleRange;
        protected System.Windows.Forms.CheckBox spOpt_Gen_CopySkipInvisibleRange;

        /// <summary>
        /// Calculation-page controls are bound to the workbook set's CalculationEngine; their
        /// ranges are set in FormExchange at load, not in the designer.
        /// </summary>
        protected System.Windows.Forms.TabPage sht_TabCalc;
        protected System.Windows.Forms.NumericUpDown sht_cal_MaximumIterations;
        protected System.Windows.Forms.NumericUpDown sht_cal_MaximumChange;
        protected System.Windows.Forms.RadioButton sht_cal_RefStyle_R1C1;
        protected System.Windows.Forms.RadioButton sht_cal_RefStyle_A1;
        protected System.Windows.Forms.Label sht_cal_RefStyle;
        protected System.Windows.Forms.Label sht_cal_MaxIterations;
        protected System.Windows.Forms.Label sht_cal_MaxChange;
        protected System.Windows.Forms.CheckBox sht_cal_Iteration;
        protected System.Windows.Forms.CheckBox sht_cal_AutoCalc;

        /// <summary>
        /// Builds only the designer controls, with no grid and no Load handler, so the dialog shows
        /// defaults and OK_Click has no grid to write to.
        /// </summary>
        public SpreadOptionsDialog() : this(null, null, null)
        {
        }
        /// <summary>
        /// Stores the arguments before InitializeComponent so they are set before any control
        /// exists; every other constructor chains through here.
        /// </summary>
        public SpreadOptionsDialog(RalraNo spread, string helpFile, string topic)
        {
            _spread = spread;
            this.helpFile = helpFile;
            this.topic = topic;
            InitializeComponent();
        }
        /// <summary>
        /// Runs after the three-argument constructor, so TabControl1 and the View page already
        /// exist when the Titles page and the extra check box are added.
        /// </summary>
        public SpreadOptionsDialog(RalraNo spread) : this(spread, null, null)
        {
            initializeTitleTab();
            initializeEditButton();
            // Resources are applied after both extra builders so the added Titles page and
            // edit-button check box receive their resource values too.
            MatComponentResourceManager resources = new MatComponentResourceManager(typeof(SpreadOptionsDialog));
            resources.ApplyResourcesByName(this, null);
            // Copying grid values into the controls waits until Load, when every control,
            // including the ones added above, exists.
            this.Load += SpreadOptionsDialog_Load;
        }

        public SpreadOptionsDialog(RalraNo spread, Tabs tabType) : this(spread)
        {
            // Runs after this(spread) has added the Titles page, so Tabs.Titles (6) is a valid
            // index; for example, Tabs.Calculation selects index 5, the Calculation page.
            TabControl1.SelectedIndex = (int)tabType;
        }

        /// <summary>
        /// Builds the Titles page in code with two group boxes, title and subtitle, each holding a
        /// show check box and a text box, and adds it to TabControl1 after the designer pages.
        /// </summary>
        private void initializeTitleTab()
        {
            this.spOpt_TabTitle = new System.Windows.Forms.TabPage();
            spOpt_TabTitle_Subtitle = new System.Windows.Forms.GroupBox();
            txtSubtitleText = new System.Windows.Forms.TextBox();
            spOpt_TabTitle_Label_Subtitle = new System.Windows.Forms.Label();
            spOpt_TabTitle_ShowSubtitle = new System.Windows.Forms.CheckBox();
            spOpt_TabTitle_Title = new System.Windows.Forms.GroupBox();
            txtTitleText = new System.Windows.Forms.TextBox();
            spOpt_TabTitle_Label_Title = new System.Windows.Forms.Label();
            spOpt_TabTitle_ShowTitle = new System.Windows.Forms.CheckBox();

            this.spOpt_TabTitle.SuspendLayout();
            spOpt_TabTitle_Subtitle.SuspendLayout();
            spOpt_TabTitle_Title.SuspendLayout();

            // 
            // TabControl1
            // 
            TabControl1.Controls.Add(spOpt_TabTitle);

            // 
            // spOpt_TabTitle
            // 
            spOpt_TabTitle.Controls.Add(spOpt_TabTitle_Subtitle);
            // Subtitle is added before Title, so the title group sits first in the page's control
            // collection; positions are set explicitly, with Title at y 14 and Subtitle at y 117.
            spOpt_TabTitle.Controls.Add(spOpt_TabTitle_Title);
            spOpt_TabTitle.Location = new System.Drawing.Point(4, 22);
            spOpt_TabTitle.Name = "spOpt_TabTitle";
            spOpt_TabTitle.Padding = new System.Windows.Forms.Padding(3);
            spOpt_TabTitle.Size = new System.Drawing.Size(556, 330);
            spOpt_TabTitle.TabIndex = 5;
            spOpt_TabTitle.Text = "Titles";
            spOpt_TabTitle.UseVisualStyleBackColor = true;

            // 
            // spOpt_TabTitle_Subtitle
            // 
            spOpt_TabTitle_Subtitle.Controls.Add(txtSubtitleText);
            spOpt_TabTitle_Subtitle.Controls.Add(spOpt_TabTitle_Label_Subtitle);
            spOpt_TabTitle_Subtitle.Controls.Add(spOpt_TabTitle_ShowSubtitle);
            spOpt_TabTitle_Subtitle.Location = new System.Drawing.Point(14, 117);
            spOpt_TabTitle_Subtitle.Name = "spOpt_TabTitle_Subtitle";
            spOpt_TabTitle_Subtitle.Padding = new System.Windows.Forms.Padding(10);
            spOpt_TabTitle_Subtitle.Size = new System.Drawing.Size(528, 83);
            spOpt_TabTitle_Subtitle.TabIndex = 3;
            spOpt_TabTitle_Subtitle.TabStop = false;
            spOpt_TabTitle_Subtitle.Text = "Subtitle";

            // 
            // txtSubtitleText
            // 
            txtSubtitleText.Location = new System.Drawing.Point(68, 47);
            txtSubtitleText.Name = "txtSubtitleText";
            txtSubtitleText.Size = new System.Drawing.Size(412, 20);
            txtSubtitleText.TabIndex = 2;

            // 
            // spOpt_TabTitle_Label_Subtitle
            // 
            spOpt_TabTitle_Label_Subtitle.AutoSize = true;
            spOpt_TabTitle_Label_Subtitle.Location = new System.Drawing.Point(13, 50);
            spOpt_TabTitle_Label_Subtitle.Name = "spOpt_TabTitle_Label_Subtitle";
            spOpt_TabTitle_Label_Subtitle.Size = new System.Drawing.Size(28, 13);
            spOpt_TabTitle_Label_Subtitle.TabIndex = 1;
            spOpt_TabTitle_Label_Subtitle.Text = "T&ext";

            // 
            // spOpt_TabTitle_ShowSubtitle
            // 
            spOpt_TabTitle_ShowSubtitle.AutoSize = true;
            spOpt_TabTitle_ShowSubtitle.Location = new System.Drawing.Point(13, 26);
            spOpt_TabTitle_ShowSubtitle.Name = "spOpt_TabTitle_ShowSubtitle";
            spOpt_TabTitle_ShowSubtitle.Size = new System.Drawing.Size(91, 17);
            spOpt_TabTitle_ShowSubtitle.TabIndex = 0;
            spOpt_TabTitle_ShowSubtitle.Text = "S&how Subtitle";
            spOpt_TabTitle_ShowSubtitle.UseVisualStyleBackColor = true;

            // 
            // spOpt_TabTitle_Title
            // 
            spOpt_TabTitle_Title.Controls.Add(txtTitleText);
            spOpt_TabTitle_Title.Controls.Add(spOpt_TabTitle_Label_Title);
            spOpt_TabTitle_Title.Controls.Add(spOpt_TabTitle_ShowTitle);
            spOpt_TabTitle_Title.Location = new System.Drawing.Point(14, 14);
            spOpt_TabTitle_Title.Name = "spOpt_TabTitle_Title";
            spOpt_TabTitle_Title.Padding = new System.Windows.Forms.Padding(10);
            spOpt_TabTitle_Title.Size = new System.Drawing.Size(528, 83);
            spOpt_TabTitle_Title.TabIndex = 2;
            spOpt_TabTitle_Title.TabStop = false;
            spOpt_TabTitle_Title.Text = "Title";

            // 
            // txtTitleText
            // 
            txtTitleText.Location = new System.Drawing.Point(68, 47);
            txtTitleText.Name = "txtTitleText";
            txtTitleText.Size = new System.Drawing.Size(412, 20);
            txtTitleText.TabIndex = 2;

            // 
            // spOpt_TabTitle_Label_Title
            // 
            spOpt_TabTitle_Label_Title .AutoSize = true;
            spOpt_TabTitle_Label_Title.Location = new System.Drawing.Point(13, 50);
            spOpt_TabTitle_Label_Title.Name = "spOpt_TabTitle_Label_Title";
            spOpt_TabTitle_Label_Title.Size = new System.Drawing.Size(38, 13);
            spOpt_TabTitle_Label_Title.TabIndex = 1;
            spOpt_TabTitle_Label_Title.Text = "&Text";

            // 
            // spOpt_TabTitle_ShowTitle
            // 
            spOpt_TabTitle_ShowTitle.AutoSize = true;
            spOpt_TabTitle_ShowTitle.Location= new System.Drawing.Point(13, 26);
            spOpt_TabTitle_ShowTitle.Name = "spOpt_TabTitle_ShowTitle";
            spOpt_TabTitle_ShowTitle.Size = new System.Drawing.Size(76, 17);
            spOpt_TabTitle_ShowTitle.TabIndex = 0;
            spOpt_TabTitle_ShowTitle.Text = "&Show Title";
            spOpt_TabTitle_ShowTitle.UseVisualStyleBackColor = true;

            // Layout resumes without forcing a pass on the page; the two group boxes call
            // PerformLayout because their labels and check boxes use AutoSize.
            this.spOpt_TabTitle.ResumeLayout(false);
            spOpt_TabTitle_Subtitle.ResumeLayout(false);
            spOpt_TabTitle_Subtitle.PerformLayout();
            spOpt_TabTitle_Title.ResumeLayout(false);
            spOpt_TabTitle_Title.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds a seventh check box to the View page's button-draw group; FormExchange maps it to
        /// bit value 32 of ButtonDrawMode.
        /// </summary>
        private void initializeEditButton()
        {
            //
            // spOpt_View_ButtonDrawMode_AlwaysEditButton
            //
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton = new System.Windows.Forms.CheckBox();
            // Uses the same rule as the other non-Always boxes: checking it clears Always, so the
            // zero-valued Always box never combines with flag boxes.
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.CheckedChanged += new System.EventHandler(this.spOpt_View_ButtonDrawMode_EditMode_CheckedChanged);
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.Location = new System.Drawing.Point(292, 210);
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.Name = "spOpt_View_ButtonDrawMode_AlwaysEditButton";
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.Size = new System.Drawing.Size(239, 22);
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.TabIndex = 11;
            this.spOpt_View_ButtonDrawMode_AlwaysEditButton.Text = "Always E&dit Button";
            this.spOpt_TabView.Controls.Add(this.spOpt_View_ButtonDrawMode_AlwaysEditButton);
        }

        /// <summary>
        /// Moves every setting between the grid and the controls. Each group first reads the grid
        /// value into a local, then lets an Exchange helper fill the control (isInit) or overwrite
        /// the local from the control. On save it compares the grid with the local before
        /// assigning, because once assigned the grid holds the new value and the comparison would
        /// always be false. isDirty ends true if any setting differs.
        /// </summary>
        private void FormExchange(bool isInit, out bool isDirty)
        {
            // Always reset here, so the load call's result is false and is ignored by the caller.
            isDirty = false;

            // Edit page: four booleans, all exchanged first, then compared and written together
            // only on save.
            bool isAllowOverflow = _spread.AllowEditOverflow;
            ExchangeBoolProp(isInit, ref isAllowOverflow, spOpt_Edit_AllowEditOverflow);
            bool isEditModePerm = _spread.EditModePermanent;
            ExchangeBoolProp(isInit, ref isEditModePerm, spOpt_Edit_EditModePermanent);
            bool isEditModeReplace = _spread.EditModeReplace;
            ExchangeBoolProp(isInit, ref isEditModeReplace, spOpt_Edit_EditModeReplace);
            bool isMoveActive = _spread.MoveActiveOnFocus;
            ExchangeBoolProp(isInit, ref isMoveActive, spOpt_Edit_MoveActiveOnFocus);
            if (!isInit)
            {
                isDirty |= (_spread.AllowEditOverflow != isAllowOverflow) ||
                           (_spread.EditModePermanent != isEditModePerm) ||
                           (_spread.EditModeReplace != isEditModeReplace) ||
                           (_spread.MoveActiveOnFocus != isMoveActive);

                _spread.AllowEditOverflow = isAllowOverflow;
                _spread.EditModePermanent = isEditModePerm;
                _spread.EditModeReplace = isEditModeReplace;
                _spread.MoveActiveOnFocus = isMoveActive;
            }

            bool isAllowDrag = _spread.AllowDragDrop;
            ExchangeBoolProp(isInit, ref isAllowDrag, spOpt_Gen_AllowDragDrop);
            bool isAllowDragFill = _spread.AllowDragFill;
            ExchangeBoolProp(isInit, ref isAllowDragFill, spOpt_Gen_AllowDragFill);
            bool isAllowFormulas = _spread.AllowUserFormulas;
            ExchangeBoolProp(isInit, ref isAllowFormulas, spOpt_Gen_AllowUserFormulas);
            bool isAutoClipboard = _spread.AutoClipboard;
            ExchangeBoolProp(isInit, ref isAutoClipboard, spOpt_Gen_AutoClipboard);
            // Both skip-invisible flags live on the workbook's Features, so they are read,
            // compared and written through AsWorkbook() each time.
            bool allowPasteSkipInvisibleRange = _spread.AsWorkbook().Features.PasteSkipInvisibleRange;
            ExchangeBoolProp(isInit, ref allowPasteSkipInvisibleRange, spOpt_Gen_PasteSkipInvisibleRange);
            bool allowCopySkipInvisibleRange = _spread.AsWorkbook().Features.CopySkipInvisibleRange;
            ExchangeBoolProp(isInit, ref allowCopySkipInvisibleRange, spOpt_Gen_CopySkipInvisibleRange);
            // Radio values are the enum's integer values: None 0, Row 1, Column 2, All 3; for
            // example, ClipboardOptions 2 checks Column Headers, and saving with Column checked
            // returns 2.
            int clipOptions = (int)_spread.ClipboardOptions;
            ExchangeEnumProp(isInit, ref clipOptions,
                             spOpt_Gen_NoHeaders, 0,
                             spOpt_Gen_RowHeaders, 1,
                             spOpt_Gen_ColumnHeaders, 2,
                             spOpt_Gen_AllHeaders, 3);
            // Three radio buttons mapped Always 0, Never 1, AsNeeded 2; these controls are hidden
            // by the Load handler but still exchanged, so the grid value reaches them on load and
            // returns unchanged on save.
            int tabStripPolicy = (int)_spread.TabStripPolicy;
            ExchangeEnumProp(isInit, ref tabStripPolicy,
                             spOpt_Gen_TabStrip_Always, 0,
                             spOpt_Gen_TabStrip_Never, 1,
                             spOpt_Gen_TabStrip_AsNeeded, 2);
            if (isInit)
            {
                // The grid stores a fraction and the box shows a percentage: 0.5 shows as 50. The
                // box keeps NumericUpDown's default 0 to 100 range with no decimals, so the
                // product must fit that range to be assigned.
                spOpt_Gen_TabStripRatio.Value = (decimal)(100.0 * _spread.TabStripRatio);
            }
            else
            {
                // Compares the ratio after converting the box back to a fraction; 50 becomes 0.5,
                // so an untouched value compares equal and adds nothing to isDirty.
                isDirty |= (_spread.TabStripRatio != (double)(spOpt_Gen_TabStripRatio.Value / 100)) ||
                           (_spread.AllowDragDrop != isAllowDrag) ||
                           (_spread.AllowDragFill != isAllowDragFill) ||
                           (_spread.AllowUserFormulas != isAllowFormulas) ||
                           (_spread.AutoClipboard != isAutoClipboard) ||
                           (_spread.AsWorkbook().Features.PasteSkipInvisibleRange != allowPasteSkipInvisibleRange) ||
                           (_spread.AsWorkbook().Features.CopySkipInvisibleRange != allowCopySkipInvisibleRange) ||
                           ((int)_spread.ClipboardOptions != clipOptions) ||
                           ((int)_spread.TabStripPolicy != tabStripPolicy);

                _spread.TabStripRatio = (double)(spOpt_Gen_TabStripRatio.Value / 100);
                _spread.AllowDragDrop = isAllowDrag;
                _spread.AllowDragFill = isAllowDragFill;
                _spread.AllowUserFormulas = isAllowFormulas;
                _spread.AutoClipboard = isAutoClipboard;
                _spread.AsWorkbook().Features.PasteSkipInvisibleRange = allowPasteSkipInvisibleRange;
                _spread.AsWorkbook().Features.CopySkipInvisibleRange = allowCopySkipInvisibleRange;
                _spread.ClipboardOptions = ((FarPoint.Win.Spread.ClipboardOptions)clipOptions);
                _spread.TabStripPolicy = ((FarPoint.Win.Spread.TabStripPolicy)tabStripPolicy);
            }
            bool isScrollBarMaxAlign = _spread.ScrollBarMaxAlign;
            ExchangeBoolProp(isInit, ref isScrollBarMaxAlign, spOpt_SB_ScrollBarMaxAlign);
            bool isScrollBarShowMax = _spread.ScrollBarShowMax;
            ExchangeBoolProp(isInit, ref isScrollBarShowMax, spOpt_SB_ScrollBarShowMax);
            // Here Always is 1, Never 2 and AsNeeded 0, unlike the tab-strip and split-box groups,
            // so each group's pairs must be read separately.
            int hsbPolicy = (int)_spread.HorizontalScrollBarPolicy;
            ExchangeEnumProp(isInit, ref hsbPolicy,
                             spOpt_SB_HSB_Always, 1,
                             spOpt_SB_HSB_Never, 2,
                             spOpt_SB_HSB_AsNeeded, 0);
            int vsbPolicy = (int)_spread.VerticalScrollBarPolicy;
            ExchangeEnumProp(isInit, ref vsbPolicy,
                             spOpt_SB_VSB_Always, 1,
                             spOpt_SB_VSB_Never, 2,
                             spOpt_SB_VSB_AsNeeded, 0);
            // Two check boxes form a bit set: Vertical 1, Horizontal 2. On load, value 3 checks
            // both; on save, both checked gives 1|2 = 3 and neither gives 0.
            int sbTrackPolicy = (int)_spread.ScrollBarTrackPolicy;
            ExchangeEnumProp(isInit, ref sbTrackPolicy,
                             spOpt_SB_SBTrack_Vertical, 1,
                             spOpt_SB_SBTrack_Horizontal, 2);
            int sbTipPolicy = (int)_spread.ScrollTipPolicy;
            ExchangeEnumProp(isInit, ref sbTipPolicy,
                             spOpt_SB_ScrollTip_Vertical, 1,
                             spOpt_SB_ScrollTip_Horizontal, 2);
            if (!isInit)
            {
                isDirty |= (_spread.ScrollBarMaxAlign != isScrollBarMaxAlign) ||
                           (_spread.ScrollBarShowMax != isScrollBarShowMax) ||
                           ((int)_spread.HorizontalScrollBarPolicy != hsbPolicy) ||
                           ((int)_spread.VerticalScrollBarPolicy != vsbPolicy) ||
                           ((int)_spread.ScrollBarTrackPolicy != sbTrackPolicy) ||
                           ((int)_spread.ScrollTipPolicy != sbTipPolicy);

                _spread.ScrollBarMaxAlign = isScrollBarMaxAlign;
                _spread.ScrollBarShowMax = isScrollBarShowMax;
                _spread.HorizontalScrollBarPolicy = ((FarPoint.Win.Spread.ScrollBarPolicy)hsbPolicy);
                _spread.VerticalScrollBarPolicy = ((FarPoint.Win.Spread.ScrollBarPolicy)vsbPolicy);
                _spread.ScrollBarTrackPolicy = ((FarPoint.Win.Spread.ScrollBarTrackPolicy)sbTrackPolicy);
                _spread.ScrollTipPolicy = ((FarPoint.Win.Spread.ScrollTipPolicy)sbTipPolicy);
            }
            // Split boxes: alignment maps Leading 0 and Trailing 1; policy maps Always 0, Never 1,
            // AsNeeded 2.
            int colAlign = (int)_spread.ColumnSplitBoxAlignment;
            ExchangeEnumProp(isInit, ref colAlign,
                             spOpt_SplitBox_Col_Leading, 0,
                             spOpt_SplitBox_Col_Trailing, 1);
            int colPolicy = (int)_spread.ColumnSplitBoxPolicy;
            ExchangeEnumProp(isInit, ref colPolicy,
                             spOpt_SplitBox_Col_Always, 0,
                             spOpt_SplitBox_Col_AsNeeded, 2,
                             spOpt_SplitBox_Col_Never, 1);
            int rowAlign = (int)_spread.RowSplitBoxAlignment;
            ExchangeEnumProp(isInit, ref rowAlign,
                             spOpt_SplitBox_Row_Leading, 0,
                             spOpt_SplitBox_Row_Trailing, 1);
            int rowPolicy = (int)_spread.RowSplitBoxPolicy;
            ExchangeEnumProp(isInit, ref rowPolicy,
                             spOpt_SplitBox_Row_Always, 0,
                             spOpt_SplitBox_Row_AsNeeded, 2,
                             spOpt_SplitBox_Row_Never, 1);
            if (!isInit)
            {
                isDirty |= ((int)_spread.ColumnSplitBoxAlignment != colAlign) ||
                           ((int)_spread.ColumnSplitBoxPolicy != colPolicy) ||
                           ((int)_spread.RowSplitBoxAlignment != rowAlign) ||
                           ((int)_spread.RowSplitBoxPolicy != rowPolicy);

                _spread.ColumnSplitBoxAlignment = ((FarPoint.Win.Spread.SplitBoxAlignment)colAlign);
                _spread.ColumnSplitBoxPolicy = ((FarPoint.Win.Spread.SplitBoxPolicy)colPolicy);
                _spread.RowSplitBoxAlignment = ((FarPoint.Win.Spread.SplitBoxAlignment)rowAlign);
                _spread.RowSplitBoxPolicy = ((FarPoint.Win.Spread.SplitBoxPolicy)rowPolicy);
            }
            bool isAllowCellOverflow = _spread.AllowCellOverflow;
            ExchangeBoolProp(isInit, ref isAllowCellOverflow, spOpt_View_AllowCellOverflow);
            bool isNoteIndicatorVisible = _spread.CellNoteIndicatorVisible;
            ExchangeBoolProp(isInit, ref isNoteIndicatorVisible, spOpt_View_CellNoteIndicatorVisible);
            bool isRetainSelectionBlock = _spread.RetainSelectionBlock;
            ExchangeBoolProp(isInit, ref isRetainSelectionBlock, spOpt_View_RetainSelectionBlock);
            // Check boxes with flag values; Always (0) is checked only when the mode is exactly 0.
            // For example, mode 5 checks Current Cell (1) and Current Row (4), and saving those
            // two gives 1|4 = 5.
            int buttonDrawMode = (int)_spread.ButtonDrawMode;
            ExchangeEnumProp(isInit, ref buttonDrawMode,
                             spOpt_View_ButtonDrawMode_Always, 0,
                             spOpt_View_ButtonDrawMode_CurrentCell, 1,
                             spOpt_View_ButtonDrawMode_CurrentColumn, 2,
                             spOpt_View_ButtonDrawMode_CurrentRow, 4,
                             spOpt_View_ButtonDrawMode_AlwaysPrimary, 8,
                             spOpt_View_ButtonDrawMode_AlwaysSecondary, 16,
                             spOpt_View_ButtonDrawMode_AlwaysEditButton, 32);
            // User Can Select boxes use bits Cells 1, Rows 2, Columns 4, Sheet 8; Cells plus
            // Columns saves as 5.
            int selBlockOptions = (int)_spread.SelectionBlockOptions;
            ExchangeEnumProp(isInit, ref selBlockOptions,
                             spOpt_View_SelectBlockOptions_Cells, 1,
                             spOpt_View_SelectBlockOptions_Rows, 2,
                             spOpt_View_SelectBlockOptions_Columns, 4,
                             spOpt_View_SelectBlockOptions_Sheet, 8);
            if (!isInit)
            {
                isDirty |= (_spread.AllowCellOverflow != isAllowCellOverflow) ||
                           (_spread.CellNoteIndicatorVisible != isNoteIndicatorVisible) ||
                           (_spread.RetainSelectionBlock != isRetainSelectionBlock) ||
                           ((int)_spread.ButtonDrawMode != buttonDrawMode) ||
                           ((int)_spread.SelectionBlockOptions != selBlockOptions);

                _spread.AllowCellOverflow = isAllowCellOverflow;
                _spread.CellNoteIndicatorVisible = isNoteIndicatorVisible;
                _spread.RetainSelectionBlock = isRetainSelectionBlock;
                _spread.ButtonDrawMode = ((FarPoint.Win.Spread.ButtonDrawModes)buttonDrawMode);
                _spread.SelectionBlockOptions = ((FarPoint.Win.Spread.SelectionBlockOptions)selBlockOptions);
            }
            // The Title group is bound to the grid's own TitleInfo, while the Subtitle group below
            // is bound to the active sheet's TitleInfo.
            bool isTitleVisible = _spread.TitleInfo.Visible;
            ExchangeBoolProp(isInit, ref isTitleVisible, spOpt_TabTitle_ShowTitle);
            string textTitle = _spread.TitleInfo.Text;
            ExchangeStringProp(isInit, ref textTitle, txtTitleText);
            if (!isInit)
            {
                isDirty |= (_spread.TitleInfo.Visible != isTitleVisible) ||
                           (_spread.TitleInfo.Text != textTitle);

                _spread.TitleInfo.Visible = isTitleVisible;
                _spread.TitleInfo.Text = textTitle;
            }
            // With no active sheet, the subtitle controls are neither filled nor read, and nothing
            // is written for them.
            if (_spread.ActiveSheet != null)
            {
                bool isTitleVisible2 = _spread.ActiveSheet.TitleInfo.Visible;
                ExchangeBoolProp(isInit, ref isTitleVisible2, spOpt_TabTitle_ShowSubtitle);
                string textTitle2 = _spread.ActiveSheet.TitleInfo.Text;
                ExchangeStringProp(isInit, ref textTitle2, txtSubtitleText);

                if (!isInit)
                {
                    isDirty |= (_spread.ActiveSheet.TitleInfo.Visible != isTitleVisible2) ||
                    (_spread.ActiveSheet.TitleInfo.Text != textTitle2);

                    _spread.ActiveSheet.TitleInfo.Visible = isTitleVisible2;
                    _spread.ActiveSheet.TitleInfo.Text = textTitle2;
                }
            }

            // Calculation settings are handled inline rather than through the Exchange helpers,
            // because each needs a type conversion or a two-way mapping.
            var engine = _spread.AsWorkbook().WorkbookSet.CalculationEngine;
            if (!isInit)
            {
                // Casting to int drops any fraction, which the box cannot hold anyway since its
                // DecimalPlaces is 0.
                isDirty |= (engine.MaximumIterations != (int)sht_cal_MaximumIterations.Value) ||
                           (engine.MaximumChange != (double)sht_cal_MaximumChange.Value);
                engine.MaximumIterations = (int)sht_cal_MaximumIterations.Value;
                engine.MaximumChange = (double)sht_cal_MaximumChange.Value;

                // Exactly one of the two radio buttons is expected to be checked; if A1 is
                // unchecked, R1C1 is written whatever its own state.
                if (sht_cal_RefStyle_A1.Checked)
                {
                    isDirty |= engine.ReferenceStyle != ReferenceStyle.A1;
                    engine.ReferenceStyle = ReferenceStyle.A1;
                }
                else
                {
                    isDirty |= engine.ReferenceStyle != ReferenceStyle.R1C1;
                    engine.ReferenceStyle = ReferenceStyle.R1C1;
                }

                isDirty |= engine.Iterative != sht_cal_Iteration.Checked;
                // Checked maps to Automatic and unchecked to Manual, so on save only these two
                // modes are written.
                isDirty |= engine.Calculation != (sht_cal_AutoCalc.Checked ? Calculation.Automatic : Calculation.Manual);
                engine.Iterative = sht_cal_Iteration.Checked;
                engine.Calculation = sht_cal_AutoCalc.Checked ? Calculation.Automatic : Calculation.Manual;
            }
            else
            {
                // Minimum and Maximum are set before Value because NumericUpDown rejects a Value
                // outside its current range; 32767 is the upper bound allowed here.
                sht_cal_MaximumIterations.Minimum = 1;
                sht_cal_MaximumIterations.Maximum = 32767;
                sht_cal_MaximumIterations.Value = engine.MaximumIterations;

                sht_cal_MaximumChange.Minimum = 0.0m;
                sht_cal_MaximumChange.Maximum = decimal.MaxValue;
                // A double of double.MaxValue cannot be converted to decimal, so that case is
                // shown as decimal.MaxValue instead of attempting the cast.
                if (engine.MaximumChange >= double.MaxValue)
                {
                    sht_cal_MaximumChange.Value = decimal.MaxValue;
                }
                else
                {
                    sht_cal_MaximumChange.Value = (decimal)engine.MaximumChange;
                }

                if (engine.ReferenceStyle == ReferenceStyle.A1)
                {
                    sht_cal_RefStyle_A1.Checked = true;
                }
                else
                {
                    sht_cal_RefStyle_R1C1.Checked = true;
                }

                sht_cal_Iteration.Checked = engine.Iterative;
                // Any mode other than Manual shows as checked; OK then writes Automatic for a
                // checked box.
                sht_cal_AutoCalc.Checked = engine.Calculation != Calculation.Manual;
            }
        }

        /// <summary>
        /// Copies text one way per call; on save the text box content replaces val, and the caller
        /// compares it with the grid text.
        /// </summary>
        private void ExchangeStringProp(bool isInit, ref string val, TextBox textBox)
        {
            if (isInit)
            {
                textBox.Text = val;
            }
            else
            {
                val = Convert.ToString(textBox.Text);
            }
        }

        /// <summary>
        /// Shared Paint handler for the section-heading labels, wired in the designer; it draws an
        /// etched rule after the label's text.
        /// </summary>
        private void Label_Paint(object sender, PaintEventArgs e)
        {
            PaintSeparator(sender, e);
        }

        /// <summary>
        /// Measures the label text on one line, capped at the clip width, and draws a dark line
        /// from 13 pixels past the text to the control's right edge at half the text height, with a
        /// white line one pixel lower for an etched look. For example, text measuring 60 by 15
        /// gives x = 73 and y = 8, because Convert.ToInt32 rounds 7.5 to the even 8.
        /// </summary>
        public void PaintSeparator(object sender, PaintEventArgs e)
        {
            System.Drawing.Pen penDark = new System.Drawing.Pen(System.Drawing.SystemColors.ControlDark);
            System.Drawing.Pen penLight = new System.Drawing.Pen(System.Drawing.Color.White);
            int x = 0;
            int y = 0;
            StringFormat format = new StringFormat();
            format.FormatFlags = StringFormatFlags.NoWrap;
            Control control = sender as Control;
            System.Drawing.SizeF size;
            if (control != null)
            {
                // NoWrap keeps the measured height to one line, so y lands in the middle of the
                // text row instead of a wrapped block.
                size = e.Graphics.MeasureString(Convert.ToString(control.Text), control.Font, e.ClipRectangle.Width, format);
            }
            else
            {
                size = System.Drawing.SizeF.Empty;
            }
            x = Convert.ToInt32(size.Width + 13);
            y = Convert.ToInt32(size.Height / 2);
            if (control != null)
            {
                // Nothing is drawn when the sender is not a Control; the pens are still disposed
                // below.
                e.Graphics.DrawLine(penDark, x, y, control.Width, y);
                e.Graphics.DrawLine(penLight, x, y + 1, control.Width, y + 1);
            }
            penDark.Dispose();
            penLight.Dispose();
        }

        /// <summary>
        /// One direction per call: isInit copies val into the box, otherwise the box state replaces
        /// val.
        /// </summary>
        private void ExchangeBoolProp(bool isInit, ref bool val, CheckBox checkBox)
        {
            if (isInit) {
                checkBox.Checked = val;
            } else {
                val = checkBox.Checked;
            }
        }

        /// <summary>
        /// Takes pairs of control and integer value in lstParam, so its length must be even. On
        /// load, a radio button is checked when its value equals currentValue, a check box with
        /// value 0 when currentValue is 0, and any other check box when all its bits are set. On
        /// save, currentValue is rebuilt by OR-ing the values of every checked control. A single
        /// checked radio button therefore returns its own value, and checked flag boxes return
        /// their union.
        /// </summary>
        private void ExchangeEnumProp(bool isInit, ref int currentValue, params object[] lstParam)
        {
            if (isInit) {
                object objCtrl;
                int index;
                // Even positions hold controls and odd positions hold their values;
                // Convert.ToInt32 accepts the boxed int literals passed by FormExchange.
                for (int i = 0; i < lstParam.Length; i += 2) {
                    objCtrl = lstParam[i];
                    index = Convert.ToInt32(lstParam[i + 1]);
                    RadioButton radioButton = objCtrl as RadioButton;
                    if (radioButton != null) {
                        ((RadioButton)radioButton).Checked = (currentValue == index);
                    }
                    else {
                        CheckBox checkBox = (CheckBox)objCtrl;
                        // A zero flag has no bits to test, so it stands for the exact value 0.
                        if (index == 0) {
                            checkBox.Checked = (currentValue == 0);
                        }
                        else {
                            // All of the flag's bits must be set; with currentValue 5, flag 4 is
                            // checked (5 & 4 = 4) and flag 2 is not (5 & 2 = 0).
                            checkBox.Checked = ((currentValue & index) == index);
                        }
                    }
                }
            } else {
                // Starting from 0 means that with nothing checked the result is 0, and a
                // zero-valued control adds nothing when checked.
                currentValue = 0;
                for (int i = 0; i <= lstParam.Length - 1; i += 2) {
                    CheckBox checkBox;
                    RadioButton radioButton;
                    var ctrl = lstParam[i];
                    checkBox = ctrl as CheckBox;
                    if (checkBox == null) {
                        radioButton = ctrl as RadioButton;
                        if (radioButton == null) {
                            // Entries that are neither CheckBox nor RadioButton are skipped, as
                            // are unchecked ones.
                            continue;
                        }
                        else if (!radioButton.Checked) {
                            continue;
                        }
                    }
                    else if (!checkBox.Checked) {
                        continue;
                    }
                    // The value is unboxed directly, so it must be a boxed int; here the callers
                    // pass int literals.
                    currentValue = currentValue | (int)lstParam[i + 1];
                }
            }
        }

        #endregion

        /// <summary>
        /// Prepares the controls before the dialog is shown, then fills them from the grid; it is
        /// hooked only by the one-argument constructor.
        /// </summary>
        private void SpreadOptionsDialog_Load(object sender, System.EventArgs e)
        {
            // All tab-strip controls on the General page are hidden, though FormExchange still
            // loads and saves their values.
            this.spOpt_Gen_TabStripRatioLabel.Visible = false;
            this.spOpt_Gen_TabStrip_AsNeeded.Visible = false;
            this.spOpt_Gen_TabStrip_Never.Visible = false;
            this.spOpt_Gen_TabStrip_Always.Visible = false;
            this.spOpt_Gen_TabStrip.Visible = false;
            this.spOpt_Gen_TabStripRatio.Visible = false;
            // Shifts both title text boxes 25 pixels right, from 68 to 93, at show time.
            this.txtSubtitleText.Left = 25 + this.txtSubtitleText.Left;
            this.txtTitleText.Left = 25 + this.txtTitleText.Left;
            bool isDirty;
            // Fills controls from the grid; the dirty flag is meaningless on load and is
            // discarded.
            FormExchange(true, out isDirty);
            // An owner exists when the caller passed one to ShowDialog; its icon is reused, and
            // without one the form keeps its own.
            if (this.Owner != null) {
                this.Icon = this.Owner.Icon;
            }
        }

        /// <summary>
        /// Writes every setting to the grid before choosing a result, so the grid is updated even
        /// when the result is Cancel.
        /// </summary>
        private void OK_Click(object sender, System.EventArgs e)
        {
            bool isDirty;
            FormExchange(false, out isDirty);
            // Setting DialogResult on a modal form closes it; OK means at least one value differed
            // from the grid, and Cancel covers both "no change" and the Cancel button.
            this.DialogResult = ((isDirty) ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel);
        }

        /// <summary>
        /// The Cancel button already carries DialogResult.Cancel from the designer, and this
        /// handler sets the same value again; nothing is written to the grid.
        /// </summary>
        private void Cancel_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// Always stands for value 0 in ButtonDrawMode, so checking it clears every flag box to
        /// keep the saved value 0; unchecking it changes nothing else.
        /// </summary>
        private void spOpt_View_ButtonDrawMode_Always_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.spOpt_View_ButtonDrawMode_Always.Checked)
            {
                this.spOpt_View_ButtonDrawMode_AlwaysPrimary.Checked = false;
                this.spOpt_View_ButtonDrawMode_AlwaysSecondary.Checked = false;
                this.spOpt_View_ButtonDrawMode_AlwaysEditButton.Checked = false;
                this.spOpt_View_ButtonDrawMode_CurrentRow.Checked = false;
                this.spOpt_View_ButtonDrawMode_CurrentColumn.Checked = false;
                this.spOpt_View_ButtonDrawMode_CurrentCell.Checked = false;
            }
        }

        /// <summary>
        /// Shared by the five designer flag boxes: checking any of them clears Always, since a zero
        /// value cannot combine with flags.
        /// </summary>
        private void spOpt_View_ButtonDrawMode_Others_CheckedChanged(object sender, System.EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                this.spOpt_View_ButtonDrawMode_Always.Checked = false;
            }
        }

        /// <summary>
        /// Same rule for the code-added Always Edit Button box: checking it clears Always.
        /// </summary>
        private void spOpt_View_ButtonDrawMode_EditMode_CheckedChanged(object sender, System.EventArgs e)
        {
            if (((CheckBox)sender).Checked)
            {
                this.spOpt_View_ButtonDrawMode_Always.Checked = false;
            }
        }
    }
}
