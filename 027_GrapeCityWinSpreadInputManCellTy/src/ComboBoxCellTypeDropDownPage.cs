
/*
 * Exposes the drop-down settings of a combo box cell type on a property page. When the page loads,
 * it gives the cell's DropDown object to a ComboDropDownEditor. The designer code subscribes this
 * page to that editor's change events for size, direction, shadow, opening and closing animation,
 * resizing, auto drop-down and allow-drop.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// <see cref="GcComboBoxCellType"/>のデザイナクラスです。
    /// <para>ComboBoxCellTypeDropDownPageを設定するページを提供します。</para>
    /// </summary>
    internal partial class ComboBoxCellTypeDropDownPage : CellTypePropertyPageBase
    {

        public ComboBoxCellTypeDropDownPage()
        {
            InitializeComponent();
            // Fill docking makes the page use all the space of its host.
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

       #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            // The as cast yields null for other component types, and then nothing is assigned.
            GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
            if (cell != null)
            {
                // The editor receives the object that the cell's DropDown property returns.
                this.dropDownEditor.EditDropDown = cell.DropDown;
            }
        }
        #endregion

        #region イベント

        private void dropDownEditor_EditSizeChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditShowShadowChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditOpeningAnimationChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditDirectionChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditClosingAnimationChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditAutoDropDownChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditAllowResizeChanged(object sender, System.EventArgs e)
        {
        }

        private void dropDownEditor_EditAllowDropChanged(object sender, System.EventArgs e)
        {
        }
        #endregion

    }
}
