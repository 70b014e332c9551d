using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class DateCellTypeDisplayFieldsPage
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this._dateDisplayFieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _dateDisplayFieldsCollectionEditor
            // 
            this._dateDisplayFieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._dateDisplayFieldsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateDisplayFieldsCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<DateDisplayFieldInfo>(this._dateDisplayFieldsCollectionEditor_FieldsCollectionChanged);
            this._dateDisplayFieldsCollectionEditor.FieldsChanged += new FieldsChangeHandler<DateDisplayFieldInfo>(this._dateDisplayFieldsCollectionEditor_FieldsChanged);
            // 
            // DateCellTypeDisplayFieldsPage
            // 
            this.Controls.Add(this._dateDisplayFieldsCollectionEditor);
            this.Name = "DateFieldsPage";
            this._dateDisplayFieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
