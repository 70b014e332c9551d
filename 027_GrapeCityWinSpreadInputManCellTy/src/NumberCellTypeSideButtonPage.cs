/*
 * A design-time property page that lets the user edit the side buttons of a GcNumberCellType in a
 * generic collection editor. When the page loads, it copies the cell type's SideButtons into an
 * array and passes that array to the editor. The editor raises two change events, one for edits to
 * individual items and one for changes to the collection. Both handlers clear SideButtons and
 * refill it from the event's Fields, so after every reported change the cell type holds the
 * editor's full list. EditComponent is inherited from the base page; if it is not a
 * GcNumberCellType, nothing is loaded or written back.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// SideButtonのページ
    /// </summary>
    internal class NumberCellTypeSideButtonPage : CellTypePropertyPageBase
    {

        /// <summary>
        /// Created with the page so that InitializeComponent can dock it and subscribe both of its
        /// change events before anything is loaded into it.
        /// </summary>
        private CollectionEditorControl<SideButtonBaseInfo> _numberSideButtonCollectionEditor =
            new CollectionEditorControl<SideButtonBaseInfo>();

        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this._numberSideButtonCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _numberSideButtonCollectionEditor
            // 
            this._numberSideButtonCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._numberSideButtonCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._numberSideButtonCollectionEditor.FieldsCollectionChanged +=
                new FieldsCollectionChangeHandler<GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._numberSideButtonCollectionEditor.FieldsChanged += new FieldsChangeHandler<GrapeCity.Win.Spread.InputMan.CellType.SideButtonBaseInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);
            // 
            // NumberSideButtonPage
            // 
            this.Controls.Add(this._numberSideButtonCollectionEditor);
            this.Name = "NumberSideButtonPage";
            this._numberSideButtonCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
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
        /// 新しく作成インスタンスを初期化
        /// </summary>
        public NumberCellTypeSideButtonPage()
        {
            this.InitializeComponent();
            // The page fills whatever host control it is placed in.
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// サイドボタンを読み取る
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            GcNumberCellType cellType = this.EditComponent as GcNumberCellType;
            if (cellType != null)
            {
                // Going through ArrayList turns the cell type's collection into a new typed array,
                // so the editor is given a separate copy rather than the collection itself.
                SideButtonBaseInfo[] source = (SideButtonBaseInfo[])new ArrayList(cellType.SideButtons).ToArray(typeof(SideButtonBaseInfo));
                _numberSideButtonCollectionEditor.SetUpContent(source);
            }
        }

        private void _numberSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcNumberCellType cellType = this.EditComponent as GcNumberCellType;
            if (cellType != null)
            {
                // Clearing before AddRange replaces the list instead of appending to it; without
                // the clear, the old buttons would stay ahead of the new ones and appear twice.
                cellType.SideButtons.Clear();
                cellType.SideButtons.AddRange(e.Fields);
            }
        }

        /// <summary>
        /// This does the same replace-all write-back as FieldsChanged, run when the collection
        /// itself changes rather than one of its items.
        /// </summary>
        private void _numberSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcNumberCellType cellType = this.EditComponent as GcNumberCellType;
            if (cellType != null)
            {
                cellType.SideButtons.Clear();
                cellType.SideButtons.AddRange(e.Fields);
            }
        }
    }
}
