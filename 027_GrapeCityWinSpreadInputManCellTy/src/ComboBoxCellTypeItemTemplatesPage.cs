/*
 * Property page for the item templates of a GcComboBoxCellType, with a collection editor above a
 * group box that holds a load button. LoadComponent fills the editor from the cell type's
 * ListItemTemplates. From then on, each of the editor's two change events replaces that whole
 * collection with the editor's field set. The load button opens a ListTemplatesDialog and, on OK,
 * copies styling from the chosen GcListBox onto the cell type. It then rebuilds the templates and
 * hands them back to the editor so the page and the cell type agree.
 */
using System;

using System.Windows.Forms;

using System.Linq;
namespace GrapeCity.Win.Spread.InputMan.CellType.Design {
    internal class ComboBoxCellTypeItemTemplatesPage : CellTypePropertyPageBase {
        /// <summary>
        /// Created at declaration rather than in InitializeComponent, so the control already exists
        /// when InitializeComponent sizes it and wires its events.
        /// </summary>
        private CollectionEditorControl<ItemTemplateInfo> _comboBoxItemTemplatesCollectionEditor = new CollectionEditorControl<ItemTemplateInfo>();
        private System.Windows.Forms.GroupBox grpTemplates;
        private System.Windows.Forms.Button btnLoadTemplates;

        public ComboBoxCellTypeItemTemplatesPage() : base() {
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
                // ToArray gives the editor its own array, so adding or removing entries in the
                // editor changes the cell type's collection only when one of the handlers below
                // writes it back.
                var result = (cliEditComponent.ListItemTemplates).ToArray();
                this._comboBoxItemTemplatesCollectionEditor.SetUpContent(result);
            }
        }

        #region デザイナで生成されたコード
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.grpTemplates = new System.Windows.Forms.GroupBox();
            this.btnLoadTemplates = new System.Windows.Forms.Button();
            this.grpTemplates.SuspendLayout();
            this._comboBoxItemTemplatesCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
      
            // grpTemplates
            // 
            this.grpTemplates.Controls.Add(this.btnLoadTemplates);
            this.SetLocalizable(this.grpTemplates, true);
            this.grpTemplates.Location = new System.Drawing.Point(3, 322);
            this.grpTemplates.Name = "grpTemplates";
            this.grpTemplates.Padding = new System.Windows.Forms.Padding(10, 10, 16, 10);
            this.grpTemplates.Size = new System.Drawing.Size(543, 55);
            this.grpTemplates.TabIndex = 0;
            this.grpTemplates.TabStop = false;
            this.grpTemplates.Text = "Template ";
            // 
            // btnLoadTemplates
            // 
            this.btnLoadTemplates.Location = new System.Drawing.Point(20, 20);
            this.SetLocalizable(this.btnLoadTemplates, true);
            this.btnLoadTemplates.Name = "btnLoadTemplates";
            this.btnLoadTemplates.Size = new System.Drawing.Size(220, 25);
            this.btnLoadTemplates.TabIndex = 0;
            this.btnLoadTemplates.Text = "Load Templates";
            this.btnLoadTemplates.Click += new System.EventHandler(this.BtnLoadTemplates_Click);
            // 
            // _comboBoxItemTemplatesCollectionEditor
            // 
            this._comboBoxItemTemplatesCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._comboBoxItemTemplatesCollectionEditor.Size = new System.Drawing.Size(543, 320);
            this._comboBoxItemTemplatesCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<ItemTemplateInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._comboBoxItemTemplatesCollectionEditor.FieldsChanged += new FieldsChangeHandler<ItemTemplateInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);
            this.Controls.Add(this._comboBoxItemTemplatesCollectionEditor);
            this.Controls.Add(this.grpTemplates);
            this.Name = "ComboBoxCellTypeItemTemplatesPage";
            this.grpTemplates.ResumeLayout(false);
            this._comboBoxItemTemplatesCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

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
        /// Nothing changes if the dialog is cancelled, if its Value is not a GcListBox, or if the
        /// page is not editing a GcComboBoxCellType.
        /// </summary>
        private void BtnLoadTemplates_Click(object sender, EventArgs e) {

            ListTemplatesDialog dlg = new ListTemplatesDialog();
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK) {
                var gcl = dlg.Value as GrapeCity.Win.Spread.InputMan.CellType.GcListBox;
                var gce = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
                if (gcl != null && gce!=null) {

                    gce.ListGradientEffect = gcl.GradientEffect;
                    // The grid line colors and styles are copied one by one into the cell type's
                    // existing ListGridLines object rather than replacing that object.
                    gce.ListGridLines.HorizontalLines.Color = gcl.GridLines.HorizontalLines.Color;
                    gce.ListGridLines.HorizontalLines.Style = gcl.GridLines.HorizontalLines.Style;
                    gce.ListGridLines.VerticalLines.Color = gcl.GridLines.VerticalLines.Color;
                    gce.ListGridLines.VerticalLines.Style = gcl.GridLines.VerticalLines.Style;
                    // Cleared first so the loaded templates replace the current ones instead of
                    // being appended; for example, 2 existing templates plus a list box with 3
                    // templates leaves exactly 3.
                    gce.ListItemTemplates.Clear();

                    GrapeCity.Win.Spread.InputMan.CellType.ItemTemplateInfo[] ti;
                    for (int i = 0; i < gcl.ItemTemplates.Count; i++) {
                        GrapeCity.Win.Spread.InputMan.CellType.ItemTemplate its = gcl.ItemTemplates[i];

                        // Only BackColor, ForeColor and GradientEffect are carried over from each
                        // list box template; any other ItemTemplateInfo property keeps the value a
                        // new instance starts with.
                        GrapeCity.Win.Spread.InputMan.CellType.ItemTemplateInfo item = new GrapeCity.Win.Spread.InputMan.CellType.ItemTemplateInfo();
                        item.BackColor = its.BackColor;
                        item.ForeColor = its.ForeColor;
                        item.GradientEffect = its.GradientEffect;
                        gce.ListItemTemplates.Add(item);
                    }

                    gce.ListHeaderPane.BackColor = gcl.ListHeaderPane.BackColor;
                    gce.ListHeaderPane.GradientEffect = gcl.ListHeaderPane.GradientEffect;
                    gce.ListDefaultColumn.Header.GradientEffect = gcl.DefaultColumn.Header.GradientEffect;
                    gce.ListDefaultColumn.Header.ForeColor = gcl.DefaultColumn.Header.ForeColor;
                    gce.ListDefaultColumn.Header.TextEffect = gcl.DefaultColumn.Header.TextEffect;
                    gce.ListDefaultColumn.Header.ContentAlignment = gcl.DefaultColumn.Header.ContentAlignment;
                    gce.ListSelectedItemStyle.BackColor = gcl.SelectedItemStyle.BackColor;
                    gce.ListSelectedItemStyle.ForeColor = gcl.SelectedItemStyle.ForeColor;
                    gce.ListSelectedItemStyle.GradientEffect = gcl.SelectedItemStyle.GradientEffect;
                    // The editor is refreshed from the rebuilt collection. Without this it would
                    // keep showing the old templates, and its next change event would write them
                    // back over the loaded ones.
                    ti = gce.ListItemTemplates.ToArray();
                    this._comboBoxItemTemplatesCollectionEditor.SetUpContent(ti);

                }
            }

        }

        /// <summary>
        /// Clear followed by AddRange replaces the whole ListItemTemplates collection with the
        /// editor's current fields, in the editor's order; an empty field set leaves the collection
        /// empty.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<ItemTemplateInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.ListItemTemplates.Clear();
                completeReader.ListItemTemplates.AddRange(e.Fields);
            }
        }

        /// <summary>
        /// Does the same full replacement as the FieldsChanged handler, but for the editor's
        /// collection-level change event.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<ItemTemplateInfo> e) {
            var completeReader = this.EditComponent as GrapeCity.Win.Spread.InputMan.CellType.GcComboBoxCellType;
            if (completeReader != null) {
                completeReader.ListItemTemplates.Clear();
                completeReader.ListItemTemplates.AddRange(e.Fields);
            }
        }
    }
}
