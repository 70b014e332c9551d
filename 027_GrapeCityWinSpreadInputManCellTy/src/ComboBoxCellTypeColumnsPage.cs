/*
 * Lets the designer edit the list columns of a combo box cell type through a generic collection
 * editor. Loading copies the cell's columns into an array and gives it to the editor. When the
 * editor reports a change to a field or to the collection, both handlers rebuild the cell's column
 * list from the editor's fields and run data binding again.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// <see cref="GcComboBoxCellType"/>のDesignクラス
    /// <para>ColumnsFieldInformationを設定するページを提供します。</para>
    /// </summary>
    internal partial class ComboBoxCellTypeColumnsPage : CellTypePropertyPageBase
    {
        public ComboBoxCellTypeColumnsPage()
        {
            InitializeComponent();
            this.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #region メソッド

        /// <summary>
        /// 初期化する
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            GcComboBoxCellType cell = this.EditComponent as GcComboBoxCellType;
            if (cell != null)
            {
                // The editor receives an array built from the list rather than the cell's live
                // collection.
                ListColumnInfo[] infs = cell.ListColumns.ToArray();
                this._comboBoxColumnsCollectionEditor.SetUpContent(infs);
            }
        }

        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<ListColumnInfo> e)
        {
            var cell = this.EditComponent as GcComboBoxCellType;
            if (cell != null)
            {
                // Clear followed by AddRange replaces the whole list in the editor's order; for
                // example, if the editor holds [A, B] after C was removed, the cell ends with
                // exactly [A, B].
                cell.ListColumns.Clear();
                cell.ListColumns.AddRange(e.Fields);
                // Binding runs again after every replacement so the cell uses the new column set.
                cell.PerformDataBinding();
            }
        }

        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<ListColumnInfo> e)
        {
            var cell = this.EditComponent as GcComboBoxCellType;
            if (cell != null)
            {
                cell.ListColumns.Clear();
                cell.ListColumns.AddRange(e.Fields);
                cell.PerformDataBinding();
            }
        }

        /// <summary>
        /// A field initializer runs before the constructor body, so this control already exists
        /// when InitializeComponent configures it; the designer file never creates it.
        /// </summary>
        private CollectionEditorControl<ListColumnInfo> _comboBoxColumnsCollectionEditor = new CollectionEditorControl<ListColumnInfo>();
        #endregion
    }
}
