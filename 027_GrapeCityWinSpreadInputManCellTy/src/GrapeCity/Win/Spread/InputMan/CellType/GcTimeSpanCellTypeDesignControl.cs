/*
 * Lets a user edit a time-span cell type on tabs while working on a clone, which CellType hands
 * back to the caller. The general page is built in the constructor. The fields, display-fields,
 * side-button and spin pages are each built when their tab is first selected, all editing the same
 * clone directly. ScaleControl keeps the latest scaling factor so that these late pages match the
 * already scaled control.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using FarPoint.Win.Spread.CellType;

    /// <summary>
    /// GcTimeSpanのコントロールスタジオでのユーザインターフェースコントロールを表します。
    /// </summary>
    [ToolboxItem(false)]
    public class GcTimeSpanCellTypeDesignControl : UserControl, IPluginCellTypeSettingControl
    {
        /// <summary>
        /// 変更が反映されたGcTimeSpanのインスタンスを格納するクラスレベル変数です。
        /// </summary>
        private GcTimeSpanCellType _gcTimeSpanCellType = null;

        private IContainer components = null;
        private TabControl tabControl;
        private TabPage generalPage;
        private TabPage fieldsPage;
        private TabPage displayFieldsPage;
        private TabPage sideButtonPage;
        private TabPage spinPage;
        /// <summary>
        /// The last factor received by ScaleControl; it stays (1,1) until automatic scaling runs.
        /// </summary>
        private SizeF scaleFactor = new SizeF(1, 1);

        /// <summary>
        /// Initializes a new instance of the <see cref="GcTimeSpanCellTypeDesignControl"/> class, and specifies the cell type instance.
        /// </summary>
        public GcTimeSpanCellTypeDesignControl(GcTimeSpanCellType gcDateCellType)
        {
            this.InitializeComponent();
            // A null argument throws here; if Clone returns another type the field is null, and
            // the pages and CellType get null.
            _gcTimeSpanCellType = gcDateCellType.Clone() as GcTimeSpanCellType;

            this.Dock = DockStyle.Fill;

            // Localized captions override the English texts from InitializeComponent.
            this.generalPage.Text = Design.SR.GetString("TimeSpanGeneralPage.Text");
            this.fieldsPage.Text = Design.SR.GetString("TimeSpanFieldsPage.Text");
            this.displayFieldsPage.Text = Design.SR.GetString("TimeSpanDisplayFieldsPage.Text");
            this.sideButtonPage.Text = Design.SR.GetString("TimeSpanSideButtonPage.Text");
            this.spinPage.Text = Design.SR.GetString("TimeSpanSpinPage.Text");

            // The handler is attached after InitializeComponent selects index 0, so no page is
            // built by that first selection.
            this.tabControl.SelectedIndexChanged += this.tabControl_SelectedIndexChanged;

            Control generalControl = new Design.TimeSpanCellTypeGeneralPage()
            {
                EditComponent = _gcTimeSpanCellType
            };
            generalControl.Scale(this.scaleFactor);
            this.generalPage.Controls.Add(generalControl);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var page = this.tabControl.SelectedTab;
            // A filled page was visited before; returning keeps its existing editor and edits and
            // never adds a second one. The general page is caught here, because the constructor
            // has already filled it.
            if (page.Controls.Count > 0)
                return;

            if (page == this.fieldsPage)
            {
                Control fieldsControl = new Design.TimeSpanCellTypeFieldsPage()
                {
                    EditComponent = _gcTimeSpanCellType
                };
                fieldsControl.Scale(this.scaleFactor);
                this.fieldsPage.Controls.Add(fieldsControl);
            }
            else if (page == this.displayFieldsPage)
            {
                Control displayFieldsControl = new Design.TimeSpanCellTypeDisplayFieldsPage()
                {
                    EditComponent = _gcTimeSpanCellType
                };
                displayFieldsControl.Scale(this.scaleFactor);
                this.displayFieldsPage.Controls.Add(displayFieldsControl);
            }
            else if (page == this.sideButtonPage)
            {
                Control sideButtonControl = new Design.TimeSpanCellTypeSideButtonPage()
                {
                    EditComponent = _gcTimeSpanCellType
                };
                sideButtonControl.Scale(this.scaleFactor);
                this.sideButtonPage.Controls.Add(sideButtonControl);
            }
            else if (page == this.spinPage)
            {
                Control spinControl = new Design.TimeSpanCellTypeSpinPage()
                {
                    EditComponent = _gcTimeSpanCellType
                };
                spinControl.Scale(this.scaleFactor);
                this.spinPage.Controls.Add(spinControl);
            }
        }

        /// <summary>
        /// ユーザインターフェースコントロールの新しい値を返します。
        /// </summary>
        public FarPoint.Win.Spread.CellType.BaseCellType CellType
        {
            get
            {
                // Returns the live clone that all pages edit; no further copy is made.
                return _gcTimeSpanCellType;
            }
        }

        /// <summary>
        /// Scales the control and all child controls by the specified scaling factor.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // The factor is saved before base scaling so that pages created in
            // tabControl_SelectedIndexChanged are scaled alike; for example, a factor of 1.25 at
            // 120 DPI also scales a spin page opened later by 1.25.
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
            // The base Dispose also disposes the tab pages and any editors already placed on them.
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
            this.fieldsPage = new System.Windows.Forms.TabPage();
            this.displayFieldsPage = new System.Windows.Forms.TabPage();
            this.sideButtonPage = new System.Windows.Forms.TabPage();
            this.spinPage = new System.Windows.Forms.TabPage();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.generalPage);
            this.tabControl.Controls.Add(this.fieldsPage);
            this.tabControl.Controls.Add(this.displayFieldsPage);
            this.tabControl.Controls.Add(this.sideButtonPage);
            this.tabControl.Controls.Add(this.spinPage);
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
            // fieldsPage
            // 
            this.fieldsPage.Location = new System.Drawing.Point(4, 22);
            this.fieldsPage.Name = "fieldsPage";
            this.fieldsPage.Padding = new System.Windows.Forms.Padding(3);
            this.fieldsPage.Size = new System.Drawing.Size(617, 511);
            this.fieldsPage.TabIndex = 1;
            this.fieldsPage.Text = "Fields";
            this.fieldsPage.UseVisualStyleBackColor = true;
            // 
            // displayFieldsPage
            // 
            this.displayFieldsPage.Location = new System.Drawing.Point(4, 22);
            this.displayFieldsPage.Name = "displayFieldsPage";
            this.displayFieldsPage.Padding = new System.Windows.Forms.Padding(3);
            this.displayFieldsPage.Size = new System.Drawing.Size(617, 511);
            this.displayFieldsPage.TabIndex = 2;
            this.displayFieldsPage.Text = "DisplayFields";
            this.displayFieldsPage.UseVisualStyleBackColor = true;
            // 
            // sideButtonPage
            // 
            this.sideButtonPage.Location = new System.Drawing.Point(4, 22);
            this.sideButtonPage.Name = "sideButtonPage";
            this.sideButtonPage.Padding = new System.Windows.Forms.Padding(3);
            this.sideButtonPage.Size = new System.Drawing.Size(617, 511);
            this.sideButtonPage.TabIndex = 4;
            this.sideButtonPage.Text = "SideButton";
            this.sideButtonPage.UseVisualStyleBackColor = true;
            // 
            // spinPage
            // 
            this.spinPage.Location = new System.Drawing.Point(4, 22);
            this.spinPage.Name = "spinPage";
            this.spinPage.Padding = new System.Windows.Forms.Padding(3);
            this.spinPage.Size = new System.Drawing.Size(617, 511);
            this.spinPage.TabIndex = 5;
            this.spinPage.Text = "Spin";
            this.spinPage.UseVisualStyleBackColor = true;
            // 
            // GcTimeSpanCellTypeDesignControl
            // 
            this.Font = new System.Drawing.Font(this.Font.FontFamily.Name, this.Font.Size);
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tabControl);
            this.Name = "GcTimeSpanCellTypeDesignControl";
            this.Size = new System.Drawing.Size(625, 537);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
