/*
 * A design-time page that places a drop-down editor and a number spin editor side by side for a
 * GcNumberCellType. The caller sets EditComponent, and OnLoad then passes the cell type's DropDown
 * and Spin objects to the two editors.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// スピンボタン、ドロップダウンボタンのページ
    /// </summary>
    internal class NumberCellTypeSpinDropDownPage : UserControl
    {

        /// <summary>
        /// The drop-down editor sits on the left, and the spin editor starts at x = 328, just to
        /// the right of its 322-pixel width.
        /// </summary>
        private DropDownEditor dropDownEditor;
        private NumberSpinEditor numberSpinEditor;

        private void InitializeComponent()
        {
            this.dropDownEditor = new DropDownEditor();
            this.numberSpinEditor = new NumberSpinEditor();
            this.SuspendLayout();
            // 
            // dropDownEditor
            // 
            this.dropDownEditor.Location = new System.Drawing.Point(0, 0);
            this.dropDownEditor.Name = "dropDownEditor";
            this.dropDownEditor.Size = new System.Drawing.Size(322, 307);
            this.dropDownEditor.TabIndex = 1;
            // 
            // numberSpinEditor
            // 
            this.numberSpinEditor.Location = new System.Drawing.Point(328, 0);
            this.numberSpinEditor.Name = "numberSpinEditor";
            this.numberSpinEditor.Size = new System.Drawing.Size(218, 307);
            this.numberSpinEditor.TabIndex = 2;
            // 
            // NumberSpinDropDownPage
            // 
            this.Controls.Add(this.numberSpinEditor);
            this.Controls.Add(this.dropDownEditor);
            this.Name = "NumberSpinDropDownPage";
            this.ResumeLayout(false);
        }
        
        /// <summary>
        /// 新しく作成インスタンスを初期化
        /// </summary>
        public NumberCellTypeSpinDropDownPage()
        {
            this.InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// 編集を行うオブジェクトを取得・設定します。
        /// </summary>
        internal GcNumberCellType EditComponent { get; set; }

        /// <summary>
        /// スピンボタン、ドロップダウンボタンの設定を読み取る
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcNumberCellType editComponent = this.EditComponent;
            // The editors are bound only in this check, so if EditComponent is still null at load
            // they are never bound, and setting it later has no effect.
            if (editComponent != null)
            {
                numberSpinEditor.EditSpin = editComponent.Spin;
                dropDownEditor.EditDropDown = editComponent.DropDown;
            }
        }
    }
}
