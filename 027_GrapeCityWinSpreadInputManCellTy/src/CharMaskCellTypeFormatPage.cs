using System;
using System.Windows.Forms;

using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    ///     GcCharMaskCellTypeのFormat設定用のコントロールです。
    /// </summary>
    internal class CharMaskCellTypeFormatPage : CellTypePropertyPageBase
    {
        #region member variables
        private FormatPropertyEditor formatEditor;
        private System.ComponentModel.IContainer components;

        private bool ValueIsChanging;
        private bool RecommendedValueIsChanging;
        #endregion

        #region Contructors

        private void InitializeComponent()
        {
            this.formatEditor = new FormatPropertyEditor();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.formatEditor.CustomDefaultPrefix = null;
            this.formatEditor.CustomPrefix = null;
            this.formatEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formatEditor.FormatName = null;
            this.formatEditor.FormatSettingName = "CharMaskFormatSetting";
            this.formatEditor.Location = new System.Drawing.Point(0, 0);
            this.formatEditor.Name = "formatEditor";
            this.formatEditor.SampleDefaultPrefix = "FormatEditor.";
            this.formatEditor.SamplePrefix = "CharMaskFormatEditor.";
            this.formatEditor.Size = new System.Drawing.Size(600, 400);
            this.formatEditor.TabIndex = 0;
            this.formatEditor.FormatChanged += new System.EventHandler(this.formatEditor1_FormatChanged);
            this.formatEditor.FormatEditorTextChanged += new System.EventHandler(this.formatEditor_FormatEditorTextChanged);
            this.formatEditor.AllowSpaceChanged += new System.EventHandler(this.formatEditor1_AllowSpaceChanged);
            this.Controls.Add(this.formatEditor);
            this.Name = "CharMaskFormatPage";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        ///     使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///     初期化を行う。
        /// </summary>
        public CharMaskCellTypeFormatPage()
        {
            InitializeComponent();

            this.Dock = System.Windows.Forms.DockStyle.Fill;
            // These settings replace the ones made in InitializeComponent, so the prefixes and
            // setting name used at run time are the ones set here.
            this.formatEditor.FormatName = "Format";
            this.formatEditor.SamplePrefix = "EditFormatEditor.";
            this.formatEditor.SampleDefaultPrefix = "FormatEditor.";
            this.formatEditor.CustomPrefix = "EditFormatEditor.";
            this.formatEditor.CustomDefaultPrefix = "FormatEditor.";

            this.formatEditor.FormatSettingName = "CharMaskFormatSetting";
        }

        #endregion

        #region Methods
        /// <summary>
        ///     プロパティ設定と表示の制御をします。
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            try
            {
                // Suppresses SyncFormat while the editor is filled from the cell, so loading does
                // not write the same format straight back.
                ValueIsChanging = true;
                {
                    GcCharMaskCellType tb = EditComponent as GcCharMaskCellType;

                    if (tb != null)
                    {
                        this.formatEditor.Format = tb.FormatString;
                        this.formatEditor.AllowSpace = tb.AllowSpace;
                    }
                }
            }
            finally
            {
                ValueIsChanging = false;
            }
        }
        #endregion

        #region formatEditorイベント

        private void formatEditor1_FormatChanged(object sender, EventArgs e)
        {
            this.SyncFormat();
        }

        private void SyncFormat()
        {
            // Both flags are checked: a change raised while LoadComponent is pushing the cell's
            // values into the editor, or while a format is being written back here, must not loop
            // back into the cell.
            if (ValueIsChanging || RecommendedValueIsChanging)
            {
                return;
            }

            GcCharMaskCellType tb = EditComponent as GcCharMaskCellType;
            if (tb != null)
            {
                try
                {
                    ValueIsChanging = true;
                    RecommendedValueIsChanging = true;
                    // An invalid mask throws from this setter; the exception is swallowed so
                    // typing a partial mask shows no message and the cell keeps its previous
                    // format.
                    tb.FormatString = this.formatEditor.Format;

                }
                catch
                {
                    // アラートを出しても良いが、大変しつこくしてしまうので、表示しないことにする
                }
                finally
                {
                    // Cleared in finally so a rejected format does not leave later edits blocked.
                    ValueIsChanging = false;
                    RecommendedValueIsChanging = false;
                }
            }
        }

        private void formatEditor_FormatEditorTextChanged(object sender, EventArgs e)
        {
            this.SyncFormat();
        }

        /// <summary>
        /// Unlike SyncFormat, this handler is not guarded by the flags, so setting AllowSpace
        /// during LoadComponent also writes it back to the cell.
        /// </summary>
        private void formatEditor1_AllowSpaceChanged(object sender, EventArgs e)
        {
            GcCharMaskCellType tb = EditComponent as GcCharMaskCellType;
            if (tb != null)
            {
                tb.AllowSpace = this.formatEditor.AllowSpace;
            }
        }

        #endregion

        #region プロパティ
        /// <summary>
        ///     編集するセルタイプを設定,取得します
        /// </summary>
        internal override object EditComponent
        {
            // 編集するセルタイプを指定する。
            get
            {
                return base.EditComponent;
            }
            set
            {
                base.EditComponent = value;
                // The preview follows the edited cell type; it is reassigned whenever the edited
                // component changes.
                this.formatEditor.PreviewControl = EditComponent;
            }
        }
        #endregion
    }
}
