using System.Windows.Forms;
using ComboDropDownEditor = GrapeCity.Win.Spread.InputMan.CellType.Design.Common.Editors.ComboDropDownEditor;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class ComboBoxCellTypeDropDownPage
    {
        /// <summary> 
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ComboDropDownEditor dropDownEditor;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary> 
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.dropDownEditor = new ComboDropDownEditor();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // dropDownEditor
            // 
            this.dropDownEditor.Location = new System.Drawing.Point(0, 0);
            this.dropDownEditor.Name = "dropDownEditor";
            this.dropDownEditor.Size = new System.Drawing.Size(546, 377);
            this.dropDownEditor.TabIndex = 3;
            this.dropDownEditor.EditSizeChanged += new System.EventHandler(this.dropDownEditor_EditSizeChanged);
            this.dropDownEditor.EditAllowDropChanged += new System.EventHandler(this.dropDownEditor_EditAllowDropChanged);
            this.dropDownEditor.EditDirectionChanged += new System.EventHandler(this.dropDownEditor_EditDirectionChanged);
            this.dropDownEditor.EditShowShadowChanged += new System.EventHandler(this.dropDownEditor_EditShowShadowChanged);
            this.dropDownEditor.EditClosingAnimationChanged += new System.EventHandler(this.dropDownEditor_EditClosingAnimationChanged);
            this.dropDownEditor.EditOpeningAnimationChanged += new System.EventHandler(this.dropDownEditor_EditOpeningAnimationChanged);
            this.dropDownEditor.EditAllowResizeChanged += new System.EventHandler(this.dropDownEditor_EditAllowResizeChanged);
            this.dropDownEditor.EditAutoDropDownChanged += new System.EventHandler(this.dropDownEditor_EditAutoDropDownChanged);
            //--------------------------------------------------------
            // フォーム
            //--------------------------------------------------------
            this.Controls.Add(this.dropDownEditor);
            this.Name = "ComboBoxCellTypeDropDownPage";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
