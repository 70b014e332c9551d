/*
 * Provides a designer page for editing a number cell's drop-down calculator, with an appearance
 * tab and a button tab. On load, the seven button groups' back color, fore color and text effect
 * are copied from the edited component into a preview calculator, and the first group is then
 * selected. Selecting a group in the list points two fields at the matching style objects: one on
 * the edited component and one on the preview. The two color editors and the text-effect combo
 * then write each change into both objects, so the preview follows the component. Invalid color
 * input is reported through the error provider, and the old value is restored when focus leaves
 * the editor.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class NumberCellTypeCalculatorPage : CellTypePropertyPageBase
    {
        #region 录制

        private TabControl tabControlCaculator;
        private System.ComponentModel.IContainer components;
        private TabPage tabPageAppearance;
        private TabPage tabPageButton;
        private GroupBox grpFlatStyle;
        private GroupBox grpContentAlignment;
        private MarginsEditor marginsEditorPadding;
        private Label lblFlatStyle;
        private ComboBox cmbBorderStyle;
        private Label lblBorderStyle;
        private ComboBox cmbFlatStyle;
        private GroupBox grpButton;
        private GroupBox grpProperty;
        private GroupBox grpPreview;
        private ListBox listButton;
        private Label lblBackColor;
        private ComboBox cmbTextEffect;
        private Label lblTextEffect;
        private ColorEditor colorcmbForeColor;
        private Label lblForeColor;
        private ColorEditor colorcmbBackColor;
        private GrapeCity.Win.Spread.InputMan.CellType.GcCalculator calculatorPreview;

        /// <summary>
        /// Style object of the selected group on the edited component; it is null until a group is
        /// selected, or when the component is missing or the item is unknown, and every edit
        /// handler checks it before writing.
        /// </summary>
        private CalculatorButtonStyleInfo _currentButtonStyle = null;
        /// <summary>
        /// Matching style object on the preview calculator; it is kept in step with the current
        /// style and written right after it.
        /// </summary>
        private CalculatorButtonStyle _previewCalculatorButtonStyle = null;
        private ContentAlignmentEditor contentAlignmentEditor;
        private bool _canNotifyModify;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed even when there is no container to release.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControlCaculator = new System.Windows.Forms.TabControl();
            this.tabPageAppearance = new System.Windows.Forms.TabPage();
            this.grpContentAlignment = new System.Windows.Forms.GroupBox();
            this.contentAlignmentEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ContentAlignmentEditor();
            this.marginsEditorPadding = new GrapeCity.Win.Spread.InputMan.CellType.Design.MarginsEditor();
            this.grpFlatStyle = new System.Windows.Forms.GroupBox();
            this.cmbBorderStyle = new System.Windows.Forms.ComboBox();
            this.lblBorderStyle = new System.Windows.Forms.Label();
            this.cmbFlatStyle = new System.Windows.Forms.ComboBox();
            this.lblFlatStyle = new System.Windows.Forms.Label();
            this.tabPageButton = new System.Windows.Forms.TabPage();
            this.grpProperty = new System.Windows.Forms.GroupBox();
            this.cmbTextEffect = new System.Windows.Forms.ComboBox();
            this.lblTextEffect = new System.Windows.Forms.Label();
            this.colorcmbForeColor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor();
            this.lblForeColor = new System.Windows.Forms.Label();
            this.colorcmbBackColor = new GrapeCity.Win.Spread.InputMan.CellType.Design.ColorEditor();
            this.lblBackColor = new System.Windows.Forms.Label();
            this.grpPreview = new System.Windows.Forms.GroupBox();
            this.calculatorPreview = new GrapeCity.Win.Spread.InputMan.CellType.GcCalculator();
            this.grpButton = new System.Windows.Forms.GroupBox();
            this.listButton = new System.Windows.Forms.ListBox();
            this.tabControlCaculator.SuspendLayout();
            this.tabPageAppearance.SuspendLayout();
            this.grpContentAlignment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contentAlignmentEditor)).BeginInit();
            this.grpFlatStyle.SuspendLayout();
            this.tabPageButton.SuspendLayout();
            this.grpProperty.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorcmbForeColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorcmbBackColor)).BeginInit();
            this.grpPreview.SuspendLayout();
            this.grpButton.SuspendLayout();
            this.marginsEditorPadding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControlCaculator
            // 
            this.tabControlCaculator.Controls.Add(this.tabPageAppearance);
            this.tabControlCaculator.Controls.Add(this.tabPageButton);
            this.tabControlCaculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlCaculator.Location = new System.Drawing.Point(0, 0);
            this.tabControlCaculator.Name = "tabControlCaculator";
            this.tabControlCaculator.SelectedIndex = 0;
            this.tabControlCaculator.Size = new System.Drawing.Size(549, 380);
            this.tabControlCaculator.TabIndex = 0;
            // 
            // tabPageAppearance
            // 
            this.tabPageAppearance.Controls.Add(this.grpContentAlignment);
            this.tabPageAppearance.Controls.Add(this.marginsEditorPadding);
            this.tabPageAppearance.Controls.Add(this.grpFlatStyle);
            this.tabPageAppearance.Location = new System.Drawing.Point(4, 22);
            this.tabPageAppearance.Name = "tabPageAppearance";
            this.tabPageAppearance.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAppearance.Size = new System.Drawing.Size(541, 354);
            this.tabPageAppearance.TabIndex = 0;
            this.tabPageAppearance.Text = "Appearance";
            this.tabPageAppearance.UseVisualStyleBackColor = true;
            // 
            // grpContentAlignment
            // 
            this.grpContentAlignment.Controls.Add(this.contentAlignmentEditor);
            this.SetLocalizable(this.grpContentAlignment, true);
            this.grpContentAlignment.Location = new System.Drawing.Point(6, 140);
            this.grpContentAlignment.Name = "grpContentAlignment";
            this.grpContentAlignment.Padding = new System.Windows.Forms.Padding(10);
            this.grpContentAlignment.Size = new System.Drawing.Size(254, 66);
            this.grpContentAlignment.TabIndex = 1;
            this.grpContentAlignment.TabStop = false;
            this.grpContentAlignment.Text = "ContentAlignment";
            // 
            // contentAlignmentEditor
            // 
            this.contentAlignmentEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.contentAlignmentEditor.AutoSize = true;
            this.contentAlignmentEditor.DropDown.AllowResize = false;
            this.contentAlignmentEditor.DropDownStyle = ComboBoxStyle.DropDownList;
            this.contentAlignmentEditor.Location = new System.Drawing.Point(14, 27);
            this.contentAlignmentEditor.Name = "contentAlignmentEditor";
            this.SetSelectedPropertyName(this.contentAlignmentEditor, "ContentAlignment");
            this.contentAlignmentEditor.Size = new System.Drawing.Size(221, 21);
            this.contentAlignmentEditor.StatusBar.Text = "TopRight";
            this.contentAlignmentEditor.TabIndex = 0;
            this.contentAlignmentEditor.Text = "TopRight";
            this.contentAlignmentEditor.Value = System.Drawing.ContentAlignment.TopRight;
            // 
            // marginsEditorPadding
            // 
            this.SetLocalizable(this.marginsEditorPadding, true);
            this.marginsEditorPadding.Location = new System.Drawing.Point(266, 6);
            this.marginsEditorPadding.Name = "marginsEditorPadding";
            this.SetSelectedPropertyName(this.marginsEditorPadding, "Padding");
            this.marginsEditorPadding.Size = new System.Drawing.Size(250, 200);
            this.marginsEditorPadding.TabIndex = 2;
            // 
            // grpFlatStyle
            // 
            this.grpFlatStyle.Controls.Add(this.cmbBorderStyle);
            this.grpFlatStyle.Controls.Add(this.lblBorderStyle);
            this.grpFlatStyle.Controls.Add(this.cmbFlatStyle);
            this.grpFlatStyle.Controls.Add(this.lblFlatStyle);
            this.SetLocalizable(this.grpFlatStyle, true);
            this.grpFlatStyle.Location = new System.Drawing.Point(6, 6);
            this.grpFlatStyle.Name = "grpFlatStyle";
            this.grpFlatStyle.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpFlatStyle.Size = new System.Drawing.Size(254, 124);
            this.grpFlatStyle.TabIndex = 0;
            this.grpFlatStyle.TabStop = false;
            this.grpFlatStyle.Text = "FlatStyle";
            // 
            // cmbBorderStyle
            // 
            this.cmbBorderStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbBorderStyle.FormattingEnabled = true;
            this.cmbBorderStyle.Location = new System.Drawing.Point(13, 82);
            this.cmbBorderStyle.Name = "cmbBorderStyle";
            this.SetSelectedPropertyName(this.cmbBorderStyle, "BorderStyle");
            this.cmbBorderStyle.Size = new System.Drawing.Size(222, 21);
            this.cmbBorderStyle.TabIndex = 3;
            // 
            // lblBorderStyle
            // 
            this.lblBorderStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBorderStyle.AutoSize = true;
            this.SetLocalizable(this.lblBorderStyle, true);
            this.lblBorderStyle.Location = new System.Drawing.Point(10, 66);
            this.lblBorderStyle.Name = "lblBorderStyle";
            this.lblBorderStyle.Size = new System.Drawing.Size(61, 13);
            this.lblBorderStyle.TabIndex = 2;
            this.lblBorderStyle.Text = "BorderStyle";
            // 
            // cmbFlatStyle
            // 
            this.cmbFlatStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFlatStyle.FormattingEnabled = true;
            this.cmbFlatStyle.Location = new System.Drawing.Point(13, 39);
            this.cmbFlatStyle.Name = "cmbFlatStyle";
            this.SetSelectedPropertyName(this.cmbFlatStyle, "FlatStyle");
            this.cmbFlatStyle.Size = new System.Drawing.Size(222, 21);
            this.cmbFlatStyle.TabIndex = 1;
            // 
            // lblFlatStyle
            // 
            this.lblFlatStyle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFlatStyle.AutoSize = true;
            this.SetLocalizable(this.lblFlatStyle, true);
            this.lblFlatStyle.Location = new System.Drawing.Point(10, 23);
            this.lblFlatStyle.Name = "lblFlatStyle";
            this.lblFlatStyle.Size = new System.Drawing.Size(47, 13);
            this.lblFlatStyle.TabIndex = 0;
            this.lblFlatStyle.Text = "FlatStyle";
            // 
            // tabPageButton
            // 
            this.tabPageButton.Controls.Add(this.grpProperty);
            this.tabPageButton.Controls.Add(this.grpPreview);
            this.tabPageButton.Controls.Add(this.grpButton);
            this.tabPageButton.Location = new System.Drawing.Point(4, 22);
            this.tabPageButton.Name = "tabPageButton";
            this.tabPageButton.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageButton.Size = new System.Drawing.Size(541, 354);
            this.tabPageButton.TabIndex = 1;
            this.tabPageButton.Text = "Button";
            this.tabPageButton.UseVisualStyleBackColor = true;
            // 
            // grpProperty
            // 
            this.grpProperty.Controls.Add(this.cmbTextEffect);
            this.grpProperty.Controls.Add(this.lblTextEffect);
            this.grpProperty.Controls.Add(this.colorcmbForeColor);
            this.grpProperty.Controls.Add(this.lblForeColor);
            this.grpProperty.Controls.Add(this.colorcmbBackColor);
            this.grpProperty.Controls.Add(this.lblBackColor);
            this.SetLocalizable(this.grpProperty, true);
            this.grpProperty.Location = new System.Drawing.Point(6, 143);
            this.grpProperty.Name = "grpProperty";
            this.grpProperty.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpProperty.Size = new System.Drawing.Size(260, 175);
            this.grpProperty.TabIndex = 0;
            this.grpProperty.TabStop = false;
            this.grpProperty.Text = "Property";
            // 
            // cmbTextEffect
            // 
            this.cmbTextEffect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTextEffect.FormattingEnabled = true;
            this.cmbTextEffect.Location = new System.Drawing.Point(13, 125);
            this.cmbTextEffect.Name = "cmbTextEffect";
            this.cmbTextEffect.Size = new System.Drawing.Size(228, 21);
            this.cmbTextEffect.TabIndex = 5;
            this.cmbTextEffect.SelectedIndexChanged += new System.EventHandler(this.cmbTextEffect_SelectedIndexChanged);
            // 
            // lblTextEffect
            // 
            this.lblTextEffect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTextEffect.AutoSize = true;
            this.SetLocalizable(this.lblTextEffect, true);
            this.lblTextEffect.Location = new System.Drawing.Point(10, 109);
            this.lblTextEffect.Name = "lblTextEffect";
            this.lblTextEffect.Size = new System.Drawing.Size(56, 13);
            this.lblTextEffect.TabIndex = 4;
            this.lblTextEffect.Text = "TextEffect";
            // 
            // colorcmbForeColor
            // 
            this.colorcmbForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorcmbForeColor.DropDown.AllowResize = false;
            this.colorcmbForeColor.ImageWidth = 32;
            this.colorcmbForeColor.Location = new System.Drawing.Point(13, 82);
            this.colorcmbForeColor.Name = "colorcmbForeColor";
            this.colorcmbForeColor.Size = new System.Drawing.Size(228, 20);
            this.colorcmbForeColor.TabIndex = 3;
            this.colorcmbForeColor.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.DropDown;
            this.colorcmbForeColor.Value = System.Drawing.Color.Empty;
            this.colorcmbForeColor.ValueChanged += new System.EventHandler(this.colorcmbForeColor_ValueChanged);
            this.colorcmbForeColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorcmbForeColor_ErrorRaised);
            this.colorcmbForeColor.ErrorDisappered += new System.EventHandler(this.colorcmbForeColor_ErrorDisappered);
            this.colorcmbForeColor.Leave += new System.EventHandler(this.colorcmbForeColor_Leave);
            // 
            // lblForeColor
            // 
            this.lblForeColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblForeColor.AutoSize = true;
            this.SetLocalizable(this.lblForeColor, true);
            this.lblForeColor.Location = new System.Drawing.Point(10, 66);
            this.lblForeColor.Name = "lblForeColor";
            this.lblForeColor.Size = new System.Drawing.Size(52, 13);
            this.lblForeColor.TabIndex = 2;
            this.lblForeColor.Text = "ForeColor";
            // 
            // colorcmbBackColor
            // 
            this.colorcmbBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.colorcmbBackColor.DropDown.AllowResize = false;
            this.colorcmbBackColor.ImageWidth = 32;
            this.colorcmbBackColor.Location = new System.Drawing.Point(13, 39);
            this.colorcmbBackColor.Name = "colorcmbBackColor";
            this.colorcmbBackColor.Size = new System.Drawing.Size(228, 20);
            this.colorcmbBackColor.TabIndex = 1;
            this.colorcmbBackColor.TextBoxStyle = GrapeCity.Win.Spread.InputMan.CellType.TextBoxStyle.DropDown;
            this.colorcmbBackColor.Value = System.Drawing.Color.Empty;
            this.colorcmbBackColor.ValueChanged += new System.EventHandler(this.colorcmbBackColor_ValueChanged);
            this.colorcmbBackColor.ErrorRaised += new System.EventHandler<System.IO.ErrorEventArgs>(this.colorcmbBackColor_ErrorRaised);
            this.colorcmbBackColor.ErrorDisappered += new System.EventHandler(this.colorcmbBackColor_ErrorDisappered);
            this.colorcmbBackColor.Leave += new System.EventHandler(this.colorcmbBackColor_Leave);
            // 
            // lblBackColor
            // 
            this.lblBackColor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblBackColor.AutoSize = true;
            this.SetLocalizable(this.lblBackColor, true);
            this.lblBackColor.Location = new System.Drawing.Point(10, 23);
            this.lblBackColor.Name = "lblBackColor";
            this.lblBackColor.Size = new System.Drawing.Size(56, 13);
            this.lblBackColor.TabIndex = 0;
            this.lblBackColor.Text = "BackColor";
            // 
            // grpPreview
            // 
            this.grpPreview.Controls.Add(this.calculatorPreview);
            this.SetLocalizable(this.grpPreview, true);
            this.grpPreview.Location = new System.Drawing.Point(272, 6);
            this.grpPreview.Name = "grpPreview";
            this.grpPreview.Padding = new System.Windows.Forms.Padding(25);
            this.grpPreview.Size = new System.Drawing.Size(244, 312);
            this.grpPreview.TabIndex = 0;
            this.grpPreview.TabStop = false;
            this.grpPreview.Text = "Preview";
            // 
            // calculatorPreview
            // 
            this.calculatorPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this.calculatorPreview.Location = new System.Drawing.Point(25, 38);
            this.calculatorPreview.Margin = new System.Windows.Forms.Padding(30);
            this.calculatorPreview.Name = "calculatorPreview";
            this.calculatorPreview.Size = new System.Drawing.Size(194, 249);
            this.calculatorPreview.TabIndex = 0;
            // 
            // grpButton
            // 
            this.grpButton.Controls.Add(this.listButton);
            this.SetLocalizable(this.grpButton, true);
            this.grpButton.Location = new System.Drawing.Point(6, 6);
            this.grpButton.Name = "grpButton";
            this.grpButton.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpButton.Size = new System.Drawing.Size(260, 131);
            this.grpButton.TabIndex = 0;
            this.grpButton.TabStop = false;
            this.grpButton.Text = "Button";
            // 
            // listButton
            // 
            this.listButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listButton.FormattingEnabled = true;
            this.listButton.Items.AddRange(new object[] {
            "EditButtons",
            "MathButtons",
            "MemoryButtons",
            "MemoryStatus",
            "NumericButtons",
            "Output",
            "ResetButtons"});
            this.listButton.Location = new System.Drawing.Point(10, 23);
            this.listButton.Name = "listButton";
            this.listButton.Size = new System.Drawing.Size(234, 98);
            this.listButton.TabIndex = 0;
            this.listButton.SelectedIndexChanged += new System.EventHandler(this.listButton_SelectedIndexChanged);
            // 
            // NumberCellTypeCalculatorPage
            // 
            this.Controls.Add(this.tabControlCaculator);
            this.Name = "NumberCellTypeCalculatorPage";
            this.marginsEditorPadding.ResumeLayout(false);
            this.marginsEditorPadding.PerformLayout();
            this.tabControlCaculator.ResumeLayout(false);
            this.tabPageAppearance.ResumeLayout(false);
            this.grpContentAlignment.ResumeLayout(false);
            this.grpContentAlignment.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.contentAlignmentEditor)).EndInit();
            this.grpFlatStyle.ResumeLayout(false);
            this.grpFlatStyle.PerformLayout();
            this.tabPageButton.ResumeLayout(false);
            this.grpProperty.ResumeLayout(false);
            this.grpProperty.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorcmbForeColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorcmbBackColor)).EndInit();
            this.grpPreview.ResumeLayout(false);
            this.grpButton.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        /// <summary>
        /// Runs the designer layout first so the tab pages exist before their localized captions
        /// are set.
        /// </summary>
        public NumberCellTypeCalculatorPage() : base()
        {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
            tabPageAppearance.Text = SR.GetString("NumberCalculatorPage.tabPageAppearance");
            tabPageButton.Text = SR.GetString("NumberCalculatorPage.tabPageButton");

            // The combo is filled with the enum's names, because the edit handlers convert between
            // the selected string and the value with Enum.GetName and Enum.Parse.
            if (typeof(TextEffect).IsEnum)
            {
                cmbTextEffect.Items.Clear();
                cmbTextEffect.Items.AddRange(Enum.GetNames(typeof(TextEffect)));
                // The combo is a drop-down list, so the user can only pick an existing name and
                // never types text that Enum.Parse would reject.
                cmbTextEffect.DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        /// <summary>
        /// Gives the edited component as calculator settings, or null when EditComponent is missing
        /// or of another type.
        /// </summary>
        internal DropDownCalculatorInfo editDropDownCalculator
        {
            get
            {
                return this.EditComponent as DropDownCalculatorInfo;
            }
        }

        /// <summary>
        /// 初始化PreView区域
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // A disabled page returns before base.OnLoad, so the Load event is not raised and the
            // preview stays at its defaults.
            if (!this.Enabled)
                return;
            base.OnLoad(e);
            // With no calculator component, no group is selected and the current style stays null,
            // so the editors on the button tab change nothing.
            if (editDropDownCalculator != null)
            {
                // The preview gets its own copy of each group's values. Later edits must therefore
                // be written to both objects, which the value handlers do.
                this.calculatorPreview.CalculatorStyle.EditButtons.BackColor = editDropDownCalculator.EditButtons.BackColor;
                this.calculatorPreview.CalculatorStyle.EditButtons.ForeColor = editDropDownCalculator.EditButtons.ForeColor;
                this.calculatorPreview.CalculatorStyle.EditButtons.TextEffect = editDropDownCalculator.EditButtons.TextEffect;

                this.calculatorPreview.CalculatorStyle.MathButtons.BackColor = editDropDownCalculator.MathButtons.BackColor;
                this.calculatorPreview.CalculatorStyle.MathButtons.ForeColor = editDropDownCalculator.MathButtons.ForeColor;
                this.calculatorPreview.CalculatorStyle.MathButtons.TextEffect = editDropDownCalculator.MathButtons.TextEffect;

                this.calculatorPreview.CalculatorStyle.MemoryButtons.BackColor = editDropDownCalculator.MemoryButtons.BackColor;
                this.calculatorPreview.CalculatorStyle.MemoryButtons.ForeColor = editDropDownCalculator.MemoryButtons.ForeColor;
                this.calculatorPreview.CalculatorStyle.MemoryButtons.TextEffect = editDropDownCalculator.MemoryButtons.TextEffect;

                this.calculatorPreview.CalculatorStyle.MemoryStatus.BackColor = editDropDownCalculator.MemoryStatus.BackColor;
                this.calculatorPreview.CalculatorStyle.MemoryStatus.ForeColor = editDropDownCalculator.MemoryStatus.ForeColor;
                this.calculatorPreview.CalculatorStyle.MemoryStatus.TextEffect = editDropDownCalculator.MemoryStatus.TextEffect;

                this.calculatorPreview.CalculatorStyle.NumericButtons.BackColor = editDropDownCalculator.NumericButtons.BackColor;
                this.calculatorPreview.CalculatorStyle.NumericButtons.ForeColor = editDropDownCalculator.NumericButtons.ForeColor;
                this.calculatorPreview.CalculatorStyle.NumericButtons.TextEffect = editDropDownCalculator.NumericButtons.TextEffect;

                this.calculatorPreview.CalculatorStyle.Output.BackColor = editDropDownCalculator.Output.BackColor;
                this.calculatorPreview.CalculatorStyle.Output.ForeColor = editDropDownCalculator.Output.ForeColor;
                this.calculatorPreview.CalculatorStyle.Output.TextEffect = editDropDownCalculator.Output.TextEffect;

                this.calculatorPreview.CalculatorStyle.ResetButtons.BackColor = editDropDownCalculator.ResetButtons.BackColor;
                this.calculatorPreview.CalculatorStyle.ResetButtons.ForeColor = editDropDownCalculator.ResetButtons.ForeColor;
                this.calculatorPreview.CalculatorStyle.ResetButtons.TextEffect = editDropDownCalculator.ResetButtons.TextEffect;
                // Selecting index 0 raises SelectedIndexChanged, which binds the first group
                // (EditButtons) and loads its values into the editors.
                listButton.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// 绑定CalculatorButtonStyle对象并根据对象更新PreView
        /// </summary>
        private void listButton_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The case labels must match the ListBox item strings exactly, because an unmatched
            // string lands in default. For example, "MathButtons" binds both MathButtons styles.
            switch (listButton.SelectedItem.ToString().Trim())
            {
                case "EditButtons":
                    _currentButtonStyle = editDropDownCalculator.EditButtons;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.EditButtons;
                    break;
                case "MathButtons":
                    _currentButtonStyle = editDropDownCalculator.MathButtons;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.MathButtons;
                    break;
                case "MemoryButtons":
                    _currentButtonStyle = editDropDownCalculator.MemoryButtons;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.MemoryButtons;
                    break;
                case "MemoryStatus":
                    _currentButtonStyle = editDropDownCalculator.MemoryStatus;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.MemoryStatus;
                    break;
                case "NumericButtons":
                    _currentButtonStyle = editDropDownCalculator.NumericButtons;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.NumericButtons;
                    break;
                case "Output":
                    _currentButtonStyle = editDropDownCalculator.Output;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.Output;
                    break;
                case "ResetButtons":
                    _currentButtonStyle = editDropDownCalculator.ResetButtons;
                    _previewCalculatorButtonStyle = this.calculatorPreview.CalculatorStyle.ResetButtons;
                    break;
                default:
                    // The preview field is left as it was, but the null current style is enough to
                    // make the handlers skip writing.
                    _currentButtonStyle = null;
                    break;
            }
            if (this._currentButtonStyle != null)
            {
                _canNotifyModify = false;
                // Setting the editor values raises their change handlers, which write the same
                // values back into both styles. This is harmless because the values already come
                // from the current style.
                this.colorcmbBackColor.Value = this._currentButtonStyle.BackColor;
                this.colorcmbForeColor.Value = this._currentButtonStyle.ForeColor;
                // The enum value is turned back into its name so that it matches one of the
                // strings placed in the combo by the constructor.
                this.cmbTextEffect.SelectedItem = Enum.GetName(typeof(TextEffect), this._currentButtonStyle.TextEffect);

                _canNotifyModify = true;
            }
        }

        /// <summary>
        /// 响应colorcmbBackColor_ValueChanged事件，根据设置后的值
        /// 更新对应属性，同时更新预览界面
        /// </summary>
        private void colorcmbBackColor_ValueChanged(object sender, EventArgs e)
        {
            // Changes made while no group is bound are ignored.
            if (this._currentButtonStyle != null)
            {
                try
                {
                    // Any earlier error is cleared before the write, so a good value removes an
                    // old error mark.
                    ErrorProvider.SetError(colorcmbBackColor, string.Empty);
                    // The component is written before the preview. If its setter or the cast
                    // throws, the preview is not updated and the message is shown on the editor
                    // instead.
                    this._currentButtonStyle.BackColor = (Color)colorcmbBackColor.Value;
                    this._previewCalculatorButtonStyle.BackColor = (Color)colorcmbBackColor.Value;
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(colorcmbBackColor, ex.Message);
                }
            }
        }

        /// <summary>
        /// Works like the back-color handler, but for ForeColor of both styles.
        /// </summary>
        private void colorcmbForeColor_ValueChanged(object sender, EventArgs e)
        {
            if (this._currentButtonStyle != null)
            {
                try
                {
                    ErrorProvider.SetError(colorcmbForeColor, string.Empty);
                    this._currentButtonStyle.ForeColor = (Color)colorcmbForeColor.Value;
                    this._previewCalculatorButtonStyle.ForeColor = (Color)colorcmbForeColor.Value;
                }
                catch (Exception ex)
                {
                    ErrorProvider.SetError(colorcmbForeColor, ex.Message);
                }
            }
        }

        /// <summary>
        /// Converts the selected name back to a TextEffect and applies it to the component first
        /// and then to the preview.
        /// </summary>
        private void cmbTextEffect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._currentButtonStyle != null)
            {
                this._currentButtonStyle.TextEffect = (TextEffect)Enum.Parse(typeof(TextEffect), this.cmbTextEffect.SelectedItem.ToString());
                this._previewCalculatorButtonStyle.TextEffect = (TextEffect)Enum.Parse(typeof(TextEffect), this.cmbTextEffect.SelectedItem.ToString());
            }
        }
        #region 错误提示

        /// <summary>
        /// Shows the editor's own input error as soon as it is raised, before any value reaches the
        /// styles.
        /// </summary>
        private void colorcmbBackColor_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            ErrorProvider.SetError(colorcmbBackColor, e.GetException().Message);
        }

        /// <summary>
        /// Removes the mark once the editor reports that the input is valid again.
        /// </summary>
        private void colorcmbBackColor_ErrorDisappered(object sender, EventArgs e)
        {
            ErrorProvider.SetError(colorcmbBackColor, string.Empty);
        }

        private void colorcmbBackColor_Leave(object sender, EventArgs e)
        {
            // GetError gives an empty string when no error is set, so only an editor that is still
            // invalid is reset here.
            if (ErrorProvider.GetError(colorcmbBackColor) != string.Empty)
            {
                // Puts the editor's RestoredValue back and clears the mark, so focus does not
                // leave an invalid entry behind.
                colorcmbBackColor.Value = colorcmbBackColor.RestoredValue;
                ErrorProvider.SetError(colorcmbBackColor, string.Empty);
            }
        }

        /// <summary>
        /// Same as the back-color error handler, but for the fore-color editor.
        /// </summary>
        private void colorcmbForeColor_ErrorRaised(object sender, System.IO.ErrorEventArgs e)
        {
            ErrorProvider.SetError(colorcmbForeColor, e.GetException().Message);
        }

        private void colorcmbForeColor_ErrorDisappered(object sender, EventArgs e)
        {
            ErrorProvider.SetError(colorcmbForeColor, string.Empty);
        }

        /// <summary>
        /// Resets the fore-color editor on leave, just as the back-color editor is reset.
        /// </summary>
        private void colorcmbForeColor_Leave(object sender, EventArgs e)
        {
            if (ErrorProvider.GetError(colorcmbForeColor) != string.Empty)
            {
                colorcmbForeColor.Value = colorcmbForeColor.RestoredValue;
                ErrorProvider.SetError(colorcmbForeColor, string.Empty);
            }
        }
        #endregion
    }
}
