namespace C1.Win.C1Themes.Design
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

  partial class C1ThemeControllerEditorForm
  {
    private System.ComponentModel.IContainer components;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(C1ThemeControllerEditorForm));
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_lblApplicationTheme = new System.Windows.Forms.Label();
            this.m_lblTheme = new System.Windows.Forms.Label();
            this.m_gbControls = new System.Windows.Forms.GroupBox();
            this.tsControls = new System.Windows.Forms.ToolStrip();
            this.m_tsbAllDefault = new System.Windows.Forms.ToolStripButton();
            this.m_tsbAllNone = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.m_tslSelectedObjects = new System.Windows.Forms.ToolStripLabel();
            this.dgvControls = new System.Windows.Forms.DataGridView();
            this.dgvcName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dgvcComponentType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblNote = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tcbTheme = new C1.Win.C1Themes.Design.ThemeComboBox();
            this.tcbApplicationTheme = new C1.Win.C1Themes.Design.ThemeComboBox();
            this.btnSettingsApp = new System.Windows.Forms.Button();
            this.btnSettingsDefault = new System.Windows.Forms.Button();
            this.m_gbControls.SuspendLayout();
            this.tsControls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvControls)).BeginInit();
            this.SuspendLayout();
            // 
            // m_btnOK
            // 
            this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOK.Location = new System.Drawing.Point(456, 431);
            this.m_btnOK.Name = "m_btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 5;
            this.m_btnOK.Text = "OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(537, 431);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 6;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblApplicationTheme
            // 
            this.m_lblApplicationTheme.AutoSize = true;
            this.m_lblApplicationTheme.Location = new System.Drawing.Point(12, 15);
            this.m_lblApplicationTheme.Name = "m_lblApplicationTheme";
            this.m_lblApplicationTheme.Size = new System.Drawing.Size(94, 13);
            this.m_lblApplicationTheme.TabIndex = 0;
            this.m_lblApplicationTheme.Text = "Application theme:";
            // 
            // m_lblTheme
            // 
            this.m_lblTheme.AutoSize = true;
            this.m_lblTheme.Location = new System.Drawing.Point(12, 42);
            this.m_lblTheme.Name = "m_lblTheme";
            this.m_lblTheme.Size = new System.Drawing.Size(63, 13);
            this.m_lblTheme.TabIndex = 2;
            this.m_lblTheme.Text = "XXX theme:";
            // 
            // m_gbControls
            // 
            this.m_gbControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_gbControls.Controls.Add(this.tsControls);
            this.m_gbControls.Controls.Add(this.dgvControls);
            this.m_gbControls.Location = new System.Drawing.Point(12, 71);
            this.m_gbControls.Name = "m_gbControls";
            this.m_gbControls.Size = new System.Drawing.Size(600, 354);
            this.m_gbControls.TabIndex = 4;
            this.m_gbControls.TabStop = false;
            this.m_gbControls.Text = " Available themable controls ";
            // 
            // tsControls
            // 
            this.tsControls.Dock = System.Windows.Forms.DockStyle.None;
            this.tsControls.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tsControls.Items.AddRange(new ToolStripItem[] {
            this.m_tsbAllDefault,
            this.m_tsbAllNone,
            this.toolStripSeparator1,
            this.m_tslSelectedObjects});
            this.tsControls.Location = new System.Drawing.Point(6, 16);
            this.tsControls.Name = "tsControls";
            this.tsControls.Size = new System.Drawing.Size(319, 25);
            this.tsControls.TabIndex = 0;
            this.tsControls.Text = "toolStrip1";
            // 
            // m_tsbAllDefault
            // 
            this.m_tsbAllDefault.Image = ((Image)(resources.GetObject("m_tsbAllDefault.Image")));
            this.m_tsbAllDefault.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbAllDefault.Name = "m_tsbAllDefault";
            this.m_tsbAllDefault.Size = new System.Drawing.Size(103, 22);
            this.m_tsbAllDefault.Text = "All to (default)";
            this.m_tsbAllDefault.ToolTipText = "Sets theme on all available controls to the current C1ThemeController\'s default";
            this.m_tsbAllDefault.Click += new System.EventHandler(this.tsbAllDefault_Click);
            // 
            // m_tsbAllNone
            // 
            this.m_tsbAllNone.Image = ((Image)(resources.GetObject("m_tsbAllNone.Image")));
            this.m_tsbAllNone.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.m_tsbAllNone.Name = "m_tsbAllNone";
            this.m_tsbAllNone.Size = new System.Drawing.Size(93, 22);
            this.m_tsbAllNone.Text = "All to (none)";
            this.m_tsbAllNone.ToolTipText = "Clears theme on all available controls";
            this.m_tsbAllNone.Click += new System.EventHandler(this.tsbAllNone_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // m_tslSelectedObjects
            // 
            this.m_tslSelectedObjects.Name = "m_tslSelectedObjects";
            this.m_tslSelectedObjects.Size = new System.Drawing.Size(114, 22);
            this.m_tslSelectedObjects.Text = "Theme on selection:";
            this.m_tslSelectedObjects.ToolTipText = "Sets theme on selected controls";
            // 
            // dgvControls
            // 
            this.dgvControls.AllowUserToAddRows = false;
            this.dgvControls.AllowUserToDeleteRows = false;
            this.dgvControls.AllowUserToResizeRows = false;
            this.dgvControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvControls.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvControls.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvControls.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dgvcName,
            this.dgvcComponentType});
            this.dgvControls.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgvControls.Location = new System.Drawing.Point(6, 44);
            this.dgvControls.Name = "dgvControls";
            this.dgvControls.RowHeadersVisible = false;
            this.dgvControls.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvControls.Size = new System.Drawing.Size(588, 304);
            this.dgvControls.TabIndex = 1;
            this.dgvControls.VirtualMode = true;
            this.dgvControls.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvControls_CellContentClick);
            this.dgvControls.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.dgvControls_CellPainting);
            this.dgvControls.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvControls_CellValidating);
            this.dgvControls.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvControls_CellValueNeeded);
            this.dgvControls.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvControls_CellValuePushed);
            this.dgvControls.SelectionChanged += new System.EventHandler(this.dgvControls_SelectionChanged);
            // 
            // dgvcName
            // 
            this.dgvcName.HeaderText = "Component";
            this.dgvcName.Name = "dgvcName";
            this.dgvcName.ReadOnly = true;
            // 
            // dgvcComponentType
            // 
            this.dgvcComponentType.HeaderText = "Component Type";
            this.dgvcComponentType.Name = "dgvcComponentType";
            this.dgvcComponentType.ReadOnly = true;
            // 
            // lblNote
            // 
            this.lblNote.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.lblNote.Location = new System.Drawing.Point(382, 12);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(230, 56);
            this.lblNote.TabIndex = 7;
            this.lblNote.Text = "Note: setting the theme on a control to anything other than \"(none)\" will change" +
    " its display properties. The control\'s current settings may be lost!";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.HeaderText = "Component";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 292;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Component Type";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Width = 293;
            // 
            // tcbTheme
            // 
            this.tcbTheme.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.tcbTheme.DropDownHeight = 200;
            this.tcbTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbTheme.FormattingEnabled = true;
            this.tcbTheme.IntegralHeight = false;
            this.tcbTheme.Location = new System.Drawing.Point(160, 39);
            this.tcbTheme.Name = "tcbTheme";
            this.tcbTheme.SetShowDefaultTheme(true);
            this.tcbTheme.Size = new System.Drawing.Size(193, 21);
            this.tcbTheme.TabIndex = 3;
            this.tcbTheme.SelectedIndexChanged += new System.EventHandler(this.tcbTheme_SelectedIndexChanged);
            // 
            // tcbApplicationTheme
            // 
            this.tcbApplicationTheme.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.tcbApplicationTheme.DropDownHeight = 200;
            this.tcbApplicationTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbApplicationTheme.FormattingEnabled = true;
            this.tcbApplicationTheme.IntegralHeight = false;
            this.tcbApplicationTheme.Location = new System.Drawing.Point(160, 12);
            this.tcbApplicationTheme.Name = "tcbApplicationTheme";
            this.tcbApplicationTheme.Size = new System.Drawing.Size(193, 21);
            this.tcbApplicationTheme.TabIndex = 1;
            this.tcbApplicationTheme.SelectedIndexChanged += new System.EventHandler(this.tcbApplicationTheme_SelectedIndexChanged);
            // 
            // btnSettingsApp
            // 
            this.btnSettingsApp.Image = ((Image)(resources.GetObject("SettingsIcon")));
            this.btnSettingsApp.Location = new System.Drawing.Point(353, 11);
            this.btnSettingsApp.Name = "btnSettingsApp";
            this.btnSettingsApp.Size = new System.Drawing.Size(23, 23);
            this.btnSettingsApp.TabIndex = 8;
            this.btnSettingsApp.UseVisualStyleBackColor = true;
            this.btnSettingsApp.Click += new System.EventHandler(this.btnSettingsApp_Click);
            // 
            // btnSettingsDefault
            // 
            this.btnSettingsDefault.Image = ((Image)(resources.GetObject("SettingsIcon")));
            this.btnSettingsDefault.Location = new System.Drawing.Point(353, 38);
            this.btnSettingsDefault.Name = "btnSettingsDefault";
            this.btnSettingsDefault.Size = new System.Drawing.Size(23, 23);
            this.btnSettingsDefault.TabIndex = 9;
            this.btnSettingsDefault.UseVisualStyleBackColor = true;
            this.btnSettingsDefault.Click += new System.EventHandler(this.btnSettingsDefault_Click);
            // 
            // C1ThemeControllerEditorForm
            // 
            this.AcceptButton = this.m_btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(624, 466);
            this.Controls.Add(this.btnSettingsDefault);
            this.Controls.Add(this.btnSettingsApp);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.tcbTheme);
            this.Controls.Add(this.tcbApplicationTheme);
            this.Controls.Add(this.m_gbControls);
            this.Controls.Add(this.m_lblTheme);
            this.Controls.Add(this.m_lblApplicationTheme);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 400);
            this.Name = "C1ThemeControllerEditorForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "C1ThemeController";
            this.m_gbControls.ResumeLayout(false);
            this.m_gbControls.PerformLayout();
            this.tsControls.ResumeLayout(false);
            this.tsControls.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvControls)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.ToolStrip tsControls;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.DataGridView dgvControls;
    private ThemeComboBox tcbApplicationTheme;
    private ThemeComboBox tcbTheme;
    private DataGridViewTextBoxColumn dgvcName;
    private DataGridViewTextBoxColumn dgvcComponentType;
    protected Label m_lblApplicationTheme;
    protected Label m_lblTheme;
    protected GroupBox m_gbControls;
    protected ToolStripButton m_tsbAllDefault;
    protected ToolStripButton m_tsbAllNone;
    protected ToolStripLabel m_tslSelectedObjects;
    protected Button m_btnOK;
    protected Button m_btnCancel;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private Label lblNote;
    private Button btnSettingsApp;
    private Button btnSettingsDefault;
  }
}
