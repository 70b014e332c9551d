/*
 * Numeric-format editing dialog built on the shared FormatEditorForm, which supplies the sample
 * group box, the preview area, the two buttons and a generic custom-format control. The
 * constructor runs InitializeComponent, hides the inherited generic control and uses a
 * NumberCustomFormatSelection in its place, then shows the given control in the preview area.
 * Typing in the numeric custom-format control switches the sample group box to its custom entry
 * unless the inherited _lockEvent flag is set, and Result is read straight from that numeric
 * control.
 */
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// ヌメリック型の表示形式編集のユーザーインターフェイスを表すクラスです。
    /// </summary>
    internal class NumberFormatEditorForm : GrapeCity.Win.Spread.InputMan.CellType.Design.FormatEditorForm
    {
        private System.ComponentModel.IContainer components = null;
        private GrapeCity.Win.Spread.InputMan.CellType.Design.NumberCustomFormatSelection numberCustomFormatSelectUserControl1;

        /// <summary>
        /// クラス <see cref="GrapeCity.Win.Spread.InputMan.CellType.Design.NumberFormatEditorForm"/> のインスタンスを初期化します。
        /// </summary>
        public NumberFormatEditorForm() : this(new GrapeCity.Win.Spread.InputMan.CellType.GcNumber())
        {
        }

        /// <summary>
        /// クラス <see cref="GrapeCity.Win.Spread.InputMan.CellType.Design.NumberFormatEditorForm"/> のインスタンスを初期化します。
        /// </summary>
        /// <param name="preview">任意のプレビュー用のコントロール。</param>
        public NumberFormatEditorForm(System.Windows.Forms.Control preview):base()
        {
            InitializeComponent();
            // The generic custom-format control stays in the form for layout but is hidden; the
            // numeric control added in InitializeComponent takes over its role.
            this.customFormatSelectUserControl1.Visible = false;
            this.formatPreviewUserControl1.PreviewControl = preview;

            if (this.GetCustomFormatSelectUserControl != null)
            {
                this.GetCustomFormatSelectUserControl.FormatTextChanged +=
                    (object e, System.EventArgs g) =>
                    {
                        // _lockEvent is inherited; while it is set, format text changes do not
                        // move the sample selection to the custom entry.
                        if (!this._lockEvent)
                        {
                            sampleGroupBoxUserControl1.SelectCustom();
                        }
                    };
            }
        }

        /// <summary>
        /// These overrides hand the base form the numeric control as its custom-format selector and
        /// a numeric sample list.
        /// </summary>
        internal override BaseFormatUserControl GetCustomFormatSelectUserControl
        {
            get
            {
                return this.numberCustomFormatSelectUserControl1;
            }
        }

        protected override SampleGroupBoxUserControl CreateFormatSampleUserControl
        {
            get
            {
                return new NumberFormatSampleUserControl();
            }
        }

        /// <summary>
        /// 選択したフォーマット文字列。
        /// </summary>
        public override List<string> Result
        {
            get
            {
                // The selected format strings come from the numeric control, not from the hidden
                // generic one.
                return this.numberCustomFormatSelectUserControl1.Result;
            }
        }

        /// <summary>
        /// デザイナで作成したコンポーネントがある場合にそれらを破棄します。
        /// </summary>
        /// <param name="disposing">リソースが破棄される場合 true、破棄されない場合は false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.numberCustomFormatSelectUserControl1 = new GrapeCity.Win.Spread.InputMan.CellType.Design.NumberCustomFormatSelection();
            this.SuspendLayout();
            //
            // sampleGroupBoxUserControl1
            //
            this.sampleGroupBoxUserControl1.Location = new System.Drawing.Point(12, 12);
            this.sampleGroupBoxUserControl1.Size = new System.Drawing.Size(372, 194);
            //
            // formatPreviewUserControl1
            //
            this.formatPreviewUserControl1.Location = new System.Drawing.Point(12, 377);
            this.formatPreviewUserControl1.Size = new System.Drawing.Size(372, 58);
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(218, 441);
            this.button1.TabIndex = 3;
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(304, 441);
            this.button2.TabIndex = 4;
            //
            // customFormatSelectUserControl1
            //
            this.customFormatSelectUserControl1.Location = new System.Drawing.Point(40, 268);
            this.customFormatSelectUserControl1.Size = new System.Drawing.Size(321, 62);
            //
            // numberCustomFormatSelectUserControl1
            //
            this.numberCustomFormatSelectUserControl1.DefaultPrefix = null;
            this.numberCustomFormatSelectUserControl1.Format = ",,,,";
            this.numberCustomFormatSelectUserControl1.FormatName = null;
            this.numberCustomFormatSelectUserControl1.FormatSettingName = null;
            this.numberCustomFormatSelectUserControl1.Location = new System.Drawing.Point(12, 212);
            this.numberCustomFormatSelectUserControl1.Name = "numberCustomFormatSelectUserControl1";
            this.numberCustomFormatSelectUserControl1.Prefix = null;
            this.numberCustomFormatSelectUserControl1.Size = new System.Drawing.Size(372, 159);
            this.numberCustomFormatSelectUserControl1.TabIndex = 1;
            //
            // NumberFormatEditorForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.ClientSize = new System.Drawing.Size(396, 473);
            this.Controls.Add(this.numberCustomFormatSelectUserControl1);
            this.Name = "NumberFormatEditorForm";
            this.Text = "NumberFormatEditorForm";
            this.Controls.SetChildIndex(this.customFormatSelectUserControl1, 0);
            this.Controls.SetChildIndex(this.sampleGroupBoxUserControl1, 0);
            this.Controls.SetChildIndex(this.formatPreviewUserControl1, 0);
            this.Controls.SetChildIndex(this.button1, 0);
            this.Controls.SetChildIndex(this.button2, 0);
            this.Controls.SetChildIndex(this.numberCustomFormatSelectUserControl1, 0);
            this.ResumeLayout(false);
        }

        #endregion
    }
} 
