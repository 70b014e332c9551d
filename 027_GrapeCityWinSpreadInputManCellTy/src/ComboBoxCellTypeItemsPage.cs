/*
 * Property page for a GcComboBoxCellType's Items, using a collection editor that fills the page.
 * LoadComponent copies the current items into the editor. After that, both of the editor's change
 * events clear Items and refill it from the editor's field set, so the cell type always mirrors
 * the editor's latest list and order.
 */
using System.Windows.Forms;

using System.Linq;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ComboBoxCellTypeItemsPage : CellTypePropertyPageBase {
        private CollectionEditorControl<ListItemInfo> _comboBoxItemsCollectionEditor = new CollectionEditorControl<ListItemInfo>();

        public ComboBoxCellTypeItemsPage() : base() {
            InitializeComponent();
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// 変更前データの読み込み
        /// </summary>
        protected override void LoadComponent()
        {
            base.LoadComponent();
            var cliEditComponent = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (cliEditComponent != null)
            {
                // ToArray hands the editor a separate array, so edits reach the cell type only
                // through the two handlers below.
                var result = (cliEditComponent.Items).ToArray();
                this._comboBoxItemsCollectionEditor.SetUpContent(result);
            }
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this._comboBoxItemsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _comboBoxItemsCollectionEditor
            // 
            this._comboBoxItemsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._comboBoxItemsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._comboBoxItemsCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<ListItemInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._comboBoxItemsCollectionEditor.FieldsChanged += new FieldsChangeHandler<ListItemInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);
        
     
            // 
            // ComboBoxCellTypeItemsPage
            // 
            this.Controls.Add(this._comboBoxItemsCollectionEditor);
            this.Name = "ComboBoxCellTypeItemsPage";
            this._comboBoxItemsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Rebuilds Items from e.Fields on every field edit rather than patching single entries, so
        /// the cell type's order always matches the editor's.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<ListItemInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.Items.Clear();
                completeReader.Items.AddRange(e.Fields);
            }
        }

        /// <summary>
        /// Collection-level changes use the same clear-and-refill path, so an empty editor leaves
        /// Items empty.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<ListItemInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.Items.Clear();
                completeReader.Items.AddRange(e.Fields);
            }
        }
    }
}
