
/*
 * Edits the format string and the AllowSpace flag of a combo box cell type. Two flags prevent
 * feedback loops. LoadComponent raises ValueIsChanging while it pushes the cell's values into the
 * editor, so SyncFormat ignores the change events those assignments cause. SyncFormat raises both
 * flags while it writes the editor's format back to the cell. Setting EditComponent also makes the
 * cell the editor's preview control.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    using System;

    /// <summary>
    /// <see cref="GcComboBoxCellType"/>のDesignクラス
    /// <para>書式の設定を行うページを提供します。</para>
    /// </summary>
    internal partial class ComboBoxCellTypeFormatPage : CellTypePropertyPageBase
    {
        /// <summary>
        /// True while values move between the cell and the editor; SyncFormat returns early while
        /// it is set.
        /// </summary>
        private bool ValueIsChanging;
        /// <summary>
        /// Only SyncFormat raises this flag, always together with ValueIsChanging.
        /// </summary>
        private bool RecommendedValueIsChanging;

        public ComboBoxCellTypeFormatPage()
            : base()
    { 
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
			// These assignments run after InitializeComponent, so they override the designer
			// values; for example, FormatSettingName changes from "CharMaskFormatSetting" to
			// "EditFormatSetting".
			this.formatEditor.FormatName = "Format";
            this.formatEditor.SamplePrefix = "EditFormatEditor.";
            this.formatEditor.SampleDefaultPrefix = "FormatEditor.";
            this.formatEditor.CustomPrefix = "EditFormatEditor.";
            this.formatEditor.CustomDefaultPrefix = "FormatEditor.";
            this.formatEditor.FormatSettingName = "EditFormatSetting";
        }

        #region メソッド

		/// <summary>
		/// 初期化する
		/// </summary>
		protected override void LoadComponent()
		{
			base.LoadComponent();
			try
			{
				this.ValueIsChanging = true;
				GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
				if (cell != null)
				{
					this.formatEditor.Format = cell.FormatString;
					this.formatEditor.AllowSpace = cell.AllowSpace;

				}
			}
			finally
			{
				// The finally block clears the flag even if a property access throws; otherwise
				// SyncFormat would ignore every later edit.
				this.ValueIsChanging = false;
			}
        }

        internal override object EditComponent
        {
            get
            {
                return base.EditComponent;
            }
            set
            {
                base.EditComponent = value;
                // The editor previews using whatever component is being edited, even if it is not
                // a combo box cell type.
                this.formatEditor.PreviewControl = this.EditComponent;
            }
        }

        #endregion

        #region イベント
        // フォーマットの変更に合せて、推奨設定データを同期する
        private void formatEditor1_FormatChanged(object sender, EventArgs e)
        {
            this.SyncFormat();
        }
        // フォーマット同期
        private void SyncFormat()
        {
            // Also stops recursion when the cell assignment below raises another format event.
            if (this.ValueIsChanging || this.RecommendedValueIsChanging)
            {
                return;
            }
            var celltype = EditComponent as GcComboBoxCellType;
            if (celltype == null)
            {
                return;
            }
            this.ValueIsChanging = true;
            this.RecommendedValueIsChanging = true;
            try
            {
                celltype.FormatString = this.formatEditor.Format;
            }
            catch
            {
                // nop
            }
            finally
            {
                this.ValueIsChanging = false;
                this.RecommendedValueIsChanging = false;
            }
        }

        private void formatEditor_FormatEditorTextChanged(object sender, EventArgs e)
        {
            // Text edits sync through the same guarded path as format changes.
            this.SyncFormat();
        }

        private void formatEditor1_AllowSpaceChanged(object sender, EventArgs e)
        {

            GcComboBoxCellType comboBoxcellType = this.EditComponent as GcComboBoxCellType;
            if (comboBoxcellType != null)
            {
                // No guard flag applies here, so if the editor raises AllowSpaceChanged while
                // LoadComponent runs, the cell's own value is written back to it.
                comboBoxcellType.AllowSpace = formatEditor.AllowSpace;
            }
        }
        #endregion
    }
}
