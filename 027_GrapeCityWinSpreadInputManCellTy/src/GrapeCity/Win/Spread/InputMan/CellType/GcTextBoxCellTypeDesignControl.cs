/*
 * Lets a user edit a text-box cell type on a set of tabs while working on a clone, so the caller's
 * cell type stays unchanged until it reads CellType. The constructor fills only the general page.
 * Each other page's editor is created the first time its tab is selected, and every page is handed
 * the same clone, so edits from all tabs build up in one object. ScaleControl records the last
 * scaling factor so that pages created later are scaled to match the rest of the control.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;

    /// <summary>
    /// GcTextBoxのコントロールスタジオでのユーザインターフェースコントロールを表します。
    /// </summary>
    [ToolboxItem(false)]
    public class GcTextBoxCellTypeDesignControl : UserControl, IPluginCellTypeSettingControl
    {
        /// <summary>
        /// 変更が反映されたGcTextBoxのインスタンスを格納するクラスレベル変数です。
        /// </summary>
        private GcTextBoxCellType _gcTextBoxCellType = null;

        private IContainer components = null;
        private TabControl tabControl;
        private TabPage generalPage;
        private TabPage multilinePage;
        private TabPage formatPage;
        private TabPage dropDownPage;
        private TabPage dropDownEditorPage;
        private TabPage sideButtonPage;
        private TabPage autoCompletePage;
        /// <summary>
        /// Holds the last factor passed to ScaleControl; it starts at (1,1), so a page scaled
        /// before any automatic scaling keeps its designed size.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="GcTextBoxCellTypeDesignControl"/> class, and specifies the cell type instance.
        /// </summary>
        public GcTextBoxCellTypeDesignControl(GcTextBoxCellType gcTextBoxCellType)
        {
            this.InitializeComponent();

            // Every page edits this clone and CellType returns it; a null argument throws
            // NullReferenceException here, and a Clone result of another type leaves the field
            // null.
            _gcTextBoxCellType = gcTextBoxCellType.Clone() as GcTextBoxCellType;

            this.Dock = DockStyle.Fill;

            // Localized captions replace the English defaults set in InitializeComponent.
            this.generalPage.Text = Design.SR.GetString("TextBoxGeneralPage.Text");
            this.multilinePage.Text = Design.SR.GetString("TextBoxMultilinePage.Text");
            this.formatPage.Text = Design.SR.GetString("TextBoxFormatPage.Text");
            this.sideButtonPage.Text = Design.SR.GetString("TextBoxSideButtonPage.Text");
            this.dropDownPage.Text = Design.SR.GetString("TextBoxDropDownPage.Text");
            this.dropDownEditorPage.Text = Design.SR.GetString("TextBoxDropDownEditorPage.Text");
            this.autoCompletePage.Text = Design.SR.GetString("TextBoxAutoCompletePage.Text");

            // The handler is attached after InitializeComponent has selected index 0, so that
            // initial selection builds no page.
            this.tabControl.SelectedIndexChanged += this.tabControl_SelectedIndexChanged;

            Control generalControl = new Design.TextBoxCellTypeGeneralPage()
            {
                EditComponent = _gcTextBoxCellType
            };
            generalControl.Scale(this.scaleFactor);
            this.generalPage.Controls.Add(generalControl);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var page = this.tabControl.SelectedTab;
            // A page that already holds an editor was built on an earlier visit. Returning here
            // builds each page only once and keeps its editor rather than replacing it; the
            // general page, filled in the constructor, always takes this path.
            if (page.Controls.Count > 0)
                return;

            if (page == this.multilinePage)
            {
                // The multiline editor receives the clone twice: as the edited component and
                // through its own GcTextBoxCellType property.
                Control multilineControl = new Design.TextBoxCellTypeMultilinePage()
                {
                    EditComponent = _gcTextBoxCellType,
                    GcTextBoxCellType = _gcTextBoxCellType
                };
                multilineControl.Scale(this.scaleFactor);
                this.multilinePage.Controls.Add(multilineControl);
            }
            else if (page == this.formatPage)
            {
                Control formatControl = new Design.TextBoxCellTypeFormatPage()
                {
                    EditComponent = _gcTextBoxCellType
                };
                formatControl.Scale(this.scaleFactor);
                this.formatPage.Controls.Add(formatControl);
            }
            else if (page == this.sideButtonPage)
            {
                Control sideButtonControl = new Design.TextBoxCellTypeSideButtonPage()
                {
                    EditComponent = _gcTextBoxCellType
                };
                sideButtonControl.Scale(this.scaleFactor);
                this.sideButtonPage.Controls.Add(sideButtonControl);
            }
            else if (page == this.dropDownPage)
            {
                Control dropDownControl = new Design.TextBoxCellTypeDropDownPage()
                {
                    EditComponent = _gcTextBoxCellType
                };
                dropDownControl.Scale(this.scaleFactor);
                this.dropDownPage.Controls.Add(dropDownControl);
            }
            else if (page == this.dropDownEditorPage)
            {
                // Unlike the other pages, this page edits the clone's DropDownEditor object, not
                // the cell type itself, so its changes land in that nested object.
                Control dropDownEditorControl = new Design.TextBoxCellTypeDropDownEditorPage()
                {
                    EditComponent = _gcTextBoxCellType.DropDownEditor
                };
                dropDownEditorControl.Scale(this.scaleFactor);
                this.dropDownEditorPage.Controls.Add(dropDownEditorControl);
            }
            else if (page == this.autoCompletePage)
            {
                Control autoCompleteControl = new Design.TextBoxCellTypeAutoCompletePage()
                {
                    EditComponent = _gcTextBoxCellType
                };
                autoCompleteControl.Scale(this.scaleFactor);
                this.autoCompletePage.Controls.Add(autoCompleteControl);
            }
        }

        /// <summary>
        /// ユーザインターフェースコントロールの新しい値を返します。
        /// </summary>
        public FarPoint.Win.Spread.CellType.BaseCellType CellType
        {
            get
            {
                // Returns the same clone the pages edit, so each read reflects every change made
                // so far.
                return _gcTextBoxCellType;
            }
        }

        /// <summary>
        /// Scales the control and all child controls by the specified scaling factor.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is stored before the base call so that tab pages created later can be
            // scaled by the same amount. For example, at 144 DPI against the 96 DPI
            // AutoScaleDimensions the factor is 1.5, and a page built afterwards is also scaled by
            // 1.5 in each direction.
            this.scaleFactor = factor;
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// オブジェクトによって使われているすべてのリソースを解放します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Dispose also disposes child controls, including any page editors created so
            // far.
            base.Dispose(disposing);
        }

        #region Component デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.generalPage = new System.Windows.Forms.TabPage();
            this.multilinePage = new System.Windows.Forms.TabPage();
            this.formatPage = new System.Windows.Forms.TabPage();
            this.dropDownPage = new System.Windows.Forms.TabPage();
            this.dropDownEditorPage = new System.Windows.Forms.TabPage();
            this.sideButtonPage = new System.Windows.Forms.TabPage();
            this.autoCompletePage = new System.Windows.Forms.TabPage();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.generalPage);
            this.tabControl.Controls.Add(this.multilinePage);
            this.tabControl.Controls.Add(this.formatPage);
            this.tabControl.Controls.Add(this.dropDownPage);
            this.tabControl.Controls.Add(this.dropDownEditorPage);
            this.tabControl.Controls.Add(this.sideButtonPage);
            this.tabControl.Controls.Add(this.autoCompletePage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(625, 537);
            this.tabControl.TabIndex = 0;
            // 
            // generalPage
            // 
            this.generalPage.Location = new System.Drawing.Point(4, 22);
            this.generalPage.Name = "generalPage";
            this.generalPage.Padding = new System.Windows.Forms.Padding(3);
            this.generalPage.Size = new System.Drawing.Size(617, 511);
            this.generalPage.TabIndex = 0;
            this.generalPage.Text = "General";
            this.generalPage.UseVisualStyleBackColor = true;
            // 
            // multilinePage
            // 
            this.multilinePage.Location = new System.Drawing.Point(4, 22);
            this.multilinePage.Name = "multilinePage";
            this.multilinePage.Padding = new System.Windows.Forms.Padding(3);
            this.multilinePage.Size = new System.Drawing.Size(617, 463);
            this.multilinePage.TabIndex = 1;
            this.multilinePage.Text = "Multiline";
            this.multilinePage.UseVisualStyleBackColor = true;
            // 
            // formatPage
            // 
            this.formatPage.Location = new System.Drawing.Point(4, 22);
            this.formatPage.Name = "formatPage";
            this.formatPage.Padding = new System.Windows.Forms.Padding(3);
            this.formatPage.Size = new System.Drawing.Size(617, 463);
            this.formatPage.TabIndex = 2;
            this.formatPage.Text = "Format";
            this.formatPage.UseVisualStyleBackColor = true;
            // 
            // dropDownPage
            // 
            this.dropDownPage.Location = new System.Drawing.Point(4, 22);
            this.dropDownPage.Name = "dropDownPage";
            this.dropDownPage.Padding = new System.Windows.Forms.Padding(3);
            this.dropDownPage.Size = new System.Drawing.Size(617, 463);
            this.dropDownPage.TabIndex = 3;
            this.dropDownPage.Text = "DropDown";
            this.dropDownPage.UseVisualStyleBackColor = true;
            // 
            // dropDownEditorPage
            // 
            this.dropDownEditorPage.Location = new System.Drawing.Point(4, 22);
            this.dropDownEditorPage.Name = "dropDownEditorPage";
            this.dropDownEditorPage.Padding = new System.Windows.Forms.Padding(3);
            this.dropDownEditorPage.Size = new System.Drawing.Size(617, 463);
            this.dropDownEditorPage.TabIndex = 4;
            this.dropDownEditorPage.Text = "DropDownEditor";
            this.dropDownEditorPage.UseVisualStyleBackColor = true;
            // 
            // sideButtonPage
            // 
            this.sideButtonPage.Location = new System.Drawing.Point(4, 22);
            this.sideButtonPage.Name = "sideButtonPage";
            this.sideButtonPage.Padding = new System.Windows.Forms.Padding(3);
            this.sideButtonPage.Size = new System.Drawing.Size(617, 463);
            this.sideButtonPage.TabIndex = 5;
            this.sideButtonPage.Text = "SideButton";
            this.sideButtonPage.UseVisualStyleBackColor = true;
            // 
            // autoCompletePage
            // 
            this.autoCompletePage.Location = new System.Drawing.Point(4, 22);
            this.autoCompletePage.Name = "autoCompletePage";
            this.autoCompletePage.Padding = new System.Windows.Forms.Padding(3);
            this.autoCompletePage.Size = new System.Drawing.Size(617, 463);
            this.autoCompletePage.TabIndex = 6;
            this.autoCompletePage.Text = "AutoComplete";
            this.autoCompletePage.UseVisualStyleBackColor = true;
            // 
            // GcTextBoxCellTypeDesignControl
            // 
            this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl);
            this.Name = "GcTextBoxCellTypeDesignControl";
            this.Size = new System.Drawing.Size(625, 537);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
