/*
 * Hosts a list-template preview control inside a FormUIDialog and, when OK is accepted, copies the
 * control's chosen value into the dialog's Value. The preview control is created in
 * InitializeComponent, disposed with the form, and ordered before the OK and No buttons for
 * tabbing.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class ListTemplatesDialog : FormUIDialog
    {
        #region コントロール

        private ListTemplatesPreviewControl _previewControl;

        #endregion

        #region 初期化

        public ListTemplatesDialog(ListGridLinesEditor editor) : 
            base()
        {
            this.InitializeComponent();

            // Set after InitializeComponent so the localized caption replaces the designer's
            // placeholder Text.
            this.Text = SR.GetString("ListTemplatesDialog.Text");
        }

        public ListTemplatesDialog() : this(null)
        { }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // TabIndexの設定
            this.OkButton.TabIndex = 100;
            this.NoButton.TabIndex = 101;
        }

        #endregion

        #region ヘルパ

        /// <summary> 
        /// Windows フォーム デザイナで生成されたコードです。
        /// </summary>
        private void InitializeComponent()
        {
            this._previewControl = new ListTemplatesPreviewControl();
            this.SuspendLayout();
            // 
            // _previewControl 
            // 
            this._previewControl.Location = new System.Drawing.Point(0, 0);
            this._previewControl.Name = "_previewControl";
            this._previewControl.Size = new System.Drawing.Size(750, 548);
            this._previewControl.TabIndex = 2;

            // 
            // ListTemplatesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(755, 589);
            this.Controls.Add(this._previewControl);
            this.Name = "ListTemplatesDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ListTemplatesDialog";
            this.Controls.SetChildIndex(this._previewControl, 0);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用されているリソースに対し、クリーンアップを実行します。	
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を 
        /// 破棄しない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The field is only assigned inside InitializeComponent, hence the null check.
                if (this._previewControl != null)
                {
                    this._previewControl.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region オーバーライドメソッド

        internal override void OnOkButtonClick()
        {
            base.OnOkButtonClick();

            // Value is copied only when the base handler leaves DialogResult as OK; otherwise the
            // dialog's Value stays unchanged.
            if (this.DialogResult == DialogResult.OK)
            {
                this.Value = this._previewControl.Value;
            }
        }

        #endregion

    }

}
