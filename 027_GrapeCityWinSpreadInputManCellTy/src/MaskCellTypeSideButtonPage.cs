/*
 * Edits the side buttons of a mask cell type through a collection editor that fills the page. When
 * the page loads, it copies the cell type's SideButtons into an array and hands it to the editor.
 * Whenever the editor reports a change to the list or to its items, the cell type's SideButtons is
 * rebuilt from the editor's list. Both directions do nothing unless the edited component is a
 * GcMaskCellType.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    /// <summary>
    /// GcMaskCellTypeのSideButtonsプロパティを設定するTypeEditor向けのエディタページです。
    /// </summary>
    internal class MaskCellTypeSideButtonPage : CellTypePropertyPageBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Created at field initialization so InitializeComponent can lay it out and subscribe both
        /// change handlers before the page is shown.
        /// </summary>
        CollectionEditorControl<SideButtonBaseInfo> _dateSideButtonCollectionEditor = new CollectionEditorControl<SideButtonBaseInfo>();

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._dateSideButtonCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _dateSideButtonCollectionEditor
            // 
            this._dateSideButtonCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._dateSideButtonCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateSideButtonCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<SideButtonBaseInfo>(this._dateSideButtonCollectionEditor_FieldsCollectionChanged);
            this._dateSideButtonCollectionEditor.FieldsChanged += new FieldsChangeHandler<SideButtonBaseInfo>(this._dateSideButtonCollectionEditor_FieldsChanged);
            this.Controls.Add(this._dateSideButtonCollectionEditor);
            // 
            // MaskSideButtonPage
            // 
            this.Name = "MaskSideButtonPage";
            this._dateSideButtonCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code


        /// <summary>
        /// Initializes a new instance of the MaskCellTypeSideButtonPage class.
        /// </summary>
        public MaskCellTypeSideButtonPage()
        {
            InitializeComponent();

            // Set after InitializeComponent so the page fills whatever host it is placed in.
            this.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// インスタンス破棄時に使用されるリソースのクリーンアップを行います。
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

        /// <summary>
        /// このプロパティページがアクティブになる際に呼び出されます。
        /// </summary>
        /// <param name="e">イベント データを格納している EventArgs。</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            GcMaskCellType currencyCellType = EditComponent as GcMaskCellType;
            // Any other component type leaves the editor without content.
            if (currencyCellType == null) { return; }

            // The ArrayList step turns the SideButtons collection into a typed array; the array is
            // new but holds the same button objects.
            SideButtonBaseInfo[] currencyList = (SideButtonBaseInfo[])new ArrayList(currencyCellType.SideButtons).ToArray(typeof(SideButtonBaseInfo));

            _dateSideButtonCollectionEditor.SetUpContent(currencyList);
        }

        private void _dateSideButtonCollectionEditor_FieldsChanged(object sender, FieldsChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcMaskCellType dSC = EditComponent as GcMaskCellType;
            if (dSC == null) { return; }

            // Clearing first and then adding the editor's whole list makes SideButtons match the
            // editor exactly, in the same order, with no stale or doubled entries.
            dSC.SideButtons.Clear();
            dSC.SideButtons.AddRange(e.Fields);
        }

        private void _dateSideButtonCollectionEditor_FieldsCollectionChanged(object sender, FieldsCollectionChangeEventArgs<SideButtonBaseInfo> e)
        {
            GcMaskCellType dSC = EditComponent as GcMaskCellType;
            if (dSC == null) { return; }

            dSC.SideButtons.Clear();
            // A change to the list itself is applied the same way as a change to its items.
            dSC.SideButtons.AddRange(e.Fields);
        }
    }
}
