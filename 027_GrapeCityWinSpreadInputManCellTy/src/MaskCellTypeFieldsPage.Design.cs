/*
 * Design-time property page that keeps a GcMaskCellType's Fields collection and an embedded
 * MaskFieldInfo collection editor in step in both directions. When the page loads, and whenever
 * Fields raises CollectionChanged, the page copies Fields into an array and loads it into the
 * editor. When the editor reports a change, the page clears Fields and adds the editor's list
 * back. The _internalCollectionChanging flag is set during that write-back, so the page does not
 * reload the editor from its own write. Nothing syncs until EditComponent holds a GcMaskCellType.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// 入力文字列に利用するフィールド情報の一覧を編集するコントロールを表します。
    /// </summary>
    internal class MaskCellTypeFieldsPage : CellTypePropertyPageBase
    {
        #region Design
        private IContainer components = null;
        private void InitializeComponent()
        {
            _fieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _fieldsCollectionEditor
            // 
            this._fieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._fieldsCollectionEditor.Dock = DockStyle.Fill;
            this._fieldsCollectionEditor.FieldsChanged += _fieldsCollectionEditor_FieldsChanged;
            this._fieldsCollectionEditor.FieldsCollectionChanged += _fieldsCollectionEditor_FieldsCollectionChanged;
            this.Controls.Add(_fieldsCollectionEditor);
            // 
            // MaskFieldsPage
            // 
            this.Name = "MaskFieldsPage";
            this._fieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用されているリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        private CollectionEditorControl<MaskFieldInfo> _fieldsCollectionEditor
            = new CollectionEditorControl<MaskFieldInfo>();

        /// <summary>
        /// Constructor
        /// </summary>
        public MaskCellTypeFieldsPage()
        {
            // Runs first so the editor is docked and its events are wired before the page sets its
            // own Dock.
            this.InitializeComponent();

            base.Dock = DockStyle.Fill;
        }

        internal new object EditComponent
        {
            get { return base.EditComponent; }
            set
            {
                base.EditComponent = value;

                // Detaching before attaching means assigning the same cell type again still leaves
                // a single handler on its Fields.
                if (value != null && value is GcMaskCellType)
                {
                    ((GcMaskCellType)value).Fields.CollectionChanged -=
                        new CollectionChangeEventHandler(Fields_CollectionChanged);

                    ((GcMaskCellType)value).Fields.CollectionChanged +=
                        new CollectionChangeEventHandler(Fields_CollectionChanged);
                }
            }
        }

        private void Fields_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            GcMaskCellType cellType = this.EditComponent as GcMaskCellType;

            // Skips the reload while this page is itself rewriting Fields, so the editor is not
            // reloaded from its own write.
            if (cellType != null && !_internalCollectionChanging)
            {
                // The ArrayList gives a typed MaskFieldInfo array of the collection's current
                // items, and the editor is filled from that array rather than from the collection
                // itself.
                var fields = (MaskFieldInfo[])new System.Collections.ArrayList
                    (cellType.Fields).ToArray(typeof(MaskFieldInfo));
                _fieldsCollectionEditor.SetUpContent(fields);
            }
        }

        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            GcMaskCellType cellType = this.EditComponent as GcMaskCellType;

            if (cellType != null)
            {
                // Same copy as the change handler, so the editor shows the current fields once the
                // page loads.
                var fields = (MaskFieldInfo[])new System.Collections.ArrayList
                    (cellType.Fields).ToArray(typeof(MaskFieldInfo));
                _fieldsCollectionEditor.SetUpContent(fields);
            }
        }

        /// <summary>
        /// True only while a write-back from the editor is running.
        /// </summary>
        private bool _internalCollectionChanging = false;
        private void _fieldsCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<MaskFieldInfo> e)
        {
            GcMaskCellType cellType = this.EditComponent as GcMaskCellType;

            if (cellType != null)
            {
                // Set before Clear so any CollectionChanged raised by Clear or AddRange is ignored
                // by Fields_CollectionChanged.
                _internalCollectionChanging = true;
                cellType.Fields.Clear();
                cellType.Fields.AddRange(e.Fields);
                _internalCollectionChanging = false;
            }
        }

        /// <summary>
        /// Does the same full replacement as the collection-change handler: any edit in the editor
        /// rewrites the whole Fields list.
        /// </summary>
        private void _fieldsCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<MaskFieldInfo> e)
        {
            GcMaskCellType cellType = this.EditComponent as GcMaskCellType;

            if (cellType != null)
            {
                _internalCollectionChanging = true;
                cellType.Fields.Clear();
                cellType.Fields.AddRange(e.Fields);
                _internalCollectionChanging = false;
            }
        }
    }
}
