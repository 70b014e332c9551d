using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class NumberCellTypeDisplayFieldsPage
    {
        /// <summary>
        /// Container object of a required object
        /// </summary>
        private IContainer components = null;
        /// <summary>The _numberFieldsCollectionEditor control.</summary>
        /// <remarks>Using for this control at design time.</remarks>
        private CollectionEditorControl<NumberDisplayFieldInfo> _numberFieldsCollectionEditor = new CollectionEditorControl<NumberDisplayFieldInfo>();
        /// <summary>Required metod for Designer assistance.</summary>
        private void InitializeComponent()
        {
            this._numberFieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this._numberFieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._numberFieldsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // _numberFieldsCollectionEditor Event handling definition
            // 
            this._numberFieldsCollectionEditor.FieldsCollectionChanged += new GrapeCity.Win.Spread.InputMan.CellType.Design.FieldsCollectionChangeHandler<GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberDisplayFieldInfo>(this._numberSideButtonCollectionEditor_FieldsCollectionChanged);
            this._numberFieldsCollectionEditor.FieldsChanged += new GrapeCity.Win.Spread.InputMan.CellType.Design.FieldsChangeHandler<GrapeCity.Win.Spread.InputMan.CellType.Fields.NumberDisplayFieldInfo>(this._numberSideButtonCollectionEditor_FieldsChanged);
            this._numberFieldsCollectionEditor.UpdateMenu += new GrapeCity.Win.Spread.InputMan.CellType.Design.UpdateMenuHandler(this._numberFieldsCollectionEditor_UpdateMenu);
            this.Controls.Add(this._numberFieldsCollectionEditor);
            this.Name = "NumberDisplayFieldsPage";
            this._numberFieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Processing of required tidy up for dispose resources
        /// </summary>
        /// <param name="disposing">Whether or not managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
    }
}
