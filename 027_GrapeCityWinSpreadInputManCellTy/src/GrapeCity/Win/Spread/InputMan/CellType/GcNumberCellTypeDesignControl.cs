/*
 * A tabbed editor for a copy of a number cell type. The constructor clones the given cell type,
 * sets the tab captions from localized strings and fills only the general tab. Every other tab
 * gets its editor page the first time it is selected. All pages are bound to the same clone, and
 * each is scaled by the factor last recorded in ScaleControl. CellType hands back that clone with
 * the edits made through the pages.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [ToolboxItem(false)]
    public class GcNumberCellTypeDesignControl : UserControl, IPluginCellTypeSettingControl
    {
        /// <summary>
        ///  必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Working copy shared by all pages; the cell type passed to the constructor is not bound
        /// to any page.
        /// </summary>
        private GcNumberCellType _gcNumberCellType;
        System.Windows.Forms.TabControl tabControl;
        System.Windows.Forms.TabPage generalPage;
        private TabPage fieldsPage;
        private TabPage displayFieldsPage;
        private TabPage dropDownPage;
        private TabPage sideButtonPage;
        private TabPage dropDownCalculatorPage;
        /// <summary>
        /// Starts at 1:1 and is replaced by ScaleControl, so pages created later match the
        /// control's DPI scaling.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1, 1);

        public GcNumberCellTypeDesignControl(GcNumberCellType gcNumberCellType)
        {
            InitializeComponent();

            // The pages edit this copy, not the caller's instance; CellType returns it.
            this._gcNumberCellType = gcNumberCellType.Clone() as GcNumberCellType;
            this.Dock = DockStyle.Fill;

            generalPage.Text = SR.GetString("NumberGeneralPage.Text");
            fieldsPage.Text = SR.GetString("NumberFieldsPage.Text");
            displayFieldsPage.Text = SR.GetString("NumberDisplayFieldsPage.Text");
            sideButtonPage.Text = SR.GetString("NumberSideButtonPage.Text");
            dropDownPage.Text = SR.GetString("NumberSpinDropDownPage.Text");
            dropDownCalculatorPage.Text = SR.GetString("NumberCalculatorPage.Text");
            // The general tab is filled directly below, because it is already selected and no
            // change event fires for it.
            tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;
            // Load Genner tabページ
            Control c = new NumberCellTypeGeneralPage() { EditComponent = this._gcNumberCellType };
            c.Scale(scaleFactor);
            this.generalPage.Controls.Add(c);

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabPage tp = tabControl.SelectedTab;
            // A tab that already holds a page returns here, so each page is created at most once
            // and keeps its state when the tab is revisited.
            if (tp.Controls.Count > 0) return;

            if (tp == this.fieldsPage)
            {
                Control c = new NumberCellTypeFieldsPage() { EditComponent = this._gcNumberCellType };
                c.Scale(scaleFactor);
                this.fieldsPage.Controls.Add(c);

            }
            else if (tp == this.displayFieldsPage)
            {
                Control c = new NumberCellTypeDisplayFieldsPage()
                {
                    EditComponent = this._gcNumberCellType
                };
                c.Scale(scaleFactor);
                this.displayFieldsPage.Controls.Add(c);

            }
            else if (tp == this.sideButtonPage)
            {
                Control c = new NumberCellTypeSideButtonPage() { EditComponent = this._gcNumberCellType };
                c.Scale(scaleFactor);
                this.sideButtonPage.Controls.Add(c);

            }
            else if (tp == this.dropDownPage)
            {
                Control c = new NumberCellTypeSpinDropDownPage() { EditComponent = this._gcNumberCellType };
                c.Scale(scaleFactor);
                this.dropDownPage.Controls.Add(c);

            }
            else if (tp == this.dropDownCalculatorPage)
            {
                // Unlike the other pages, this one edits the DropDownCalculator sub-object rather
                // than the whole cell type.
                Control c = new NumberCellTypeCalculatorPage() { EditComponent = this._gcNumberCellType.DropDownCalculator };
                c.Scale(scaleFactor);
                this.dropDownCalculatorPage.Controls.Add(c);
            }
        }

        public BaseCellType CellType
        {
            // Returns the working clone, including every change made through the pages.
            get { return _gcNumberCellType; }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // With AutoScaleDimensions at 96 DPI, a 144 DPI screen gives a factor of 1.5 by 1.5.
            // That factor is kept so that pages created later are scaled to match.
            scaleFactor = factor;
            base.ScaleControl(factor, specified);

        }
        /// <summary>
        /// 使用されているリソースに後処理を実行します。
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

        #region コンポーネント デザイナで生成されたコード
        /// <summary>
        ///  デザイナ サポートに必要なメソッドです。このメソッドの内容を
        ///  コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            tabControl = new TabControl();
            generalPage = new TabPage();
            fieldsPage = new TabPage();
            displayFieldsPage = new TabPage();
            dropDownPage = new TabPage();
            sideButtonPage = new TabPage();
            dropDownCalculatorPage = new TabPage();
            tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(generalPage);
            tabControl.Controls.Add(fieldsPage);
            tabControl.Controls.Add(displayFieldsPage);
            tabControl.Controls.Add(dropDownPage);
            tabControl.Controls.Add(sideButtonPage);
            tabControl.Controls.Add(dropDownCalculatorPage);
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(625, 537);
            tabControl.TabIndex = 0;
            // 
            // generalPage
            // 
            generalPage.Location = new Point(4, 22);
            generalPage.Name = "generalPage";
            generalPage.Padding = new Padding(3);
            generalPage.Size = new Size(617, 511);
            generalPage.TabIndex = 0;
            generalPage.Text = "General";
            generalPage.UseVisualStyleBackColor = true;
            // 
            // fieldsPage
            // 
            fieldsPage.Location = new Point(4, 22);
            fieldsPage.Name = "fieldsPage";
            fieldsPage.Padding = new Padding(3);
            fieldsPage.Size = new Size(617, 511);
            fieldsPage.TabIndex = 1;
            fieldsPage.Text = "Fields";
            fieldsPage.UseVisualStyleBackColor = true;
            // 
            // displayFieldsPage
            // 
            displayFieldsPage.Location = new Point(4, 22);
            displayFieldsPage.Name = "displayFieldsPage";
            displayFieldsPage.Padding = new Padding(3);
            displayFieldsPage.Size = new Size(617, 511);
            displayFieldsPage.TabIndex = 2;
            displayFieldsPage.Text = "DisplayFields";
            displayFieldsPage.UseVisualStyleBackColor = true;
            // 
            // dropDownPage
            // 
            dropDownPage.Location = new Point(4, 22);
            dropDownPage.Name = "dropDownPage";
            dropDownPage.Padding = new Padding(3);
            dropDownPage.Size = new Size(617, 511);
            dropDownPage.TabIndex = 3;
            dropDownPage.Text = "DropDown";
            dropDownPage.UseVisualStyleBackColor = true;
            // 
            // sideButtonPage
            // 
            sideButtonPage.Location = new Point(4, 22);
            sideButtonPage.Name = "sideButtonPage";
            sideButtonPage.Padding = new Padding(3);
            sideButtonPage.Size = new Size(617, 511);
            sideButtonPage.TabIndex = 4;
            sideButtonPage.Text = "SideButton";
            sideButtonPage.UseVisualStyleBackColor = true;
            // 
            // dropDownCalculatorPage
            // 
            dropDownCalculatorPage.Location = new Point(4, 22);
            dropDownCalculatorPage.Name = "dropDownCalenedarPage";
            dropDownCalculatorPage.Padding = new Padding(3);
            dropDownCalculatorPage.Size = new Size(617, 511);
            dropDownCalculatorPage.TabIndex = 5;
            dropDownCalculatorPage.Text = "DropDownCalendar";
            dropDownCalculatorPage.UseVisualStyleBackColor = true;
            // 
            // GcNumberCellTypeDesignControl
            // 
            this.Font = new Font(this.Font.FontFamily.Name, this.Font.Size);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(tabControl);
            this.Name = "GcNumberCellTypeDesignControl";
            this.Size = new System.Drawing.Size(625, 537);
            tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
