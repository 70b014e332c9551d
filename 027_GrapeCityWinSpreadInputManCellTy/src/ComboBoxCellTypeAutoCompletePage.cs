/*
 * Shows the auto-complete settings of a combo box cell type on a property page. When the page
 * loads, it hands the cell's AutoComplete object to the embedded auto-complete editor. The
 * designer code places that editor under a two-column table that holds the source and mode combo
 * boxes.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal partial class ComboBoxCellTypeAutoCompletePage : CellTypePropertyPageBase
    {
        public ComboBoxCellTypeAutoCompletePage()
        {
            InitializeComponent();
            // Fill docking makes the page stretch with its host instead of keeping the designer's
            // fixed sizes.
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            // The as cast gives null for any component that is not a combo box cell type.
            GcComboBoxCellType cb = this.EditComponent as GcComboBoxCellType;
            if (cb != null)
            {
                // When the cast fails this line is skipped, so the editor keeps the null that
                // InitializeComponent assigned.
                this.autoCompleteEditor.EditAutoComplete = cb.AutoComplete;
            }
        }
        #endregion

        #region イベント

        private void autoCompleteEditor_MatchingModeChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightMatchedTextChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_CandidateListItemFontChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightStyleBackColorChanged(object sender, System.EventArgs e)
        {
        }

        private void autoCompleteEditor_HighlightStyleFontChanged(object sender, System.EventArgs e)
        {
        }
        private void autoCompleteEditor_HighlightStyleForeColorChanged(object sender, System.EventArgs e)
        {
        }

        #endregion
    }
}
