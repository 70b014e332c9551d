/*
 * Property page for a GcComboBoxCellType's SideButtons, using a collection editor that fills the
 * page. LoadComponent copies the existing side buttons into a typed array for the editor. Each
 * edit event then clears SideButtons and refills it from the editor's field set, so the cell type
 * holds exactly what the editor shows.
 */
using System.Windows.Forms;

using System.Linq;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ComboBoxCellTypeSideButtonPage : CellTypePropertyPageBase {
        private CollectionEditorControl<SideButtonBaseInfo> _comboBoxSideButtonCollectionEditor = new CollectionEditorControl<SideButtonBaseInfo>();

        public ComboBoxCellTypeSideButtonPage() : base() {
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
                // The ArrayList is built from SideButtons and then converted with
                // ToArray(typeof(SideButtonBaseInfo)), which gives a typed SideButtonBaseInfo[]
                // for SetUpContent. The conversion throws InvalidCastException if any element is
                // not a SideButtonBaseInfo.
                var result = new System.Collections.ArrayList(cliEditComponent.SideButtons).ToArray(typeof(SideButtonBaseInfo)) as SideButtonBaseInfo[];
                this._comboBoxSideButtonCollectionEditor.SetUpContent(result);
            }
        }

        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this._comboBoxSideButtonCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _comboBoxSideButtonCollectionEditor
            // 
            this._comboBoxSideButtonCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._comboBoxSideButtonCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._comboBoxSideButtonCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<SideButtonBaseInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._comboBoxSideButtonCollectionEditor.FieldsChanged += new FieldsChangeHandler<SideButtonBaseInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);
        
     
            // 
            // ComboBoxCellTypeSideButtonPage
            // 
            this.Controls.Add(this._comboBoxSideButtonCollectionEditor);
            this.Name = "ComboBoxCellTypeSideButtonPage";
            this._comboBoxSideButtonCollectionEditor.ResumeLayout(false);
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
        /// Replaces SideButtons wholesale with the editor's fields on each field edit, keeping the
        /// editor's order.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<SideButtonBaseInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.SideButtons.Clear();
                completeReader.SideButtons.AddRange(e.Fields);
            }
        }

        /// <summary>
        /// Collection-level changes take the same clear-then-AddRange path, so removing every entry
        /// in the editor leaves the cell type with no side buttons.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<SideButtonBaseInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.SideButtons.Clear();
                completeReader.SideButtons.AddRange(e.Fields);
            }
        }
    }
}
