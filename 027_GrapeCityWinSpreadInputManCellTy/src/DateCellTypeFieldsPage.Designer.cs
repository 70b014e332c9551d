using GrapeCity.Win.Spread.InputMan.CellType.Fields;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    partial class DateCellTypeFieldsPage
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this._dateFieldsCollectionEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // _dateFieldsCollectionEditor
            // 
            this._dateFieldsCollectionEditor.Location = new System.Drawing.Point(0, 0);
            this._dateFieldsCollectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateFieldsCollectionEditor.UpdateMenu += new UpdateMenuHandler(this._dateFieldsCollectionEditor_UpdateMenu);
            this._dateFieldsCollectionEditor.FieldsCollectionChanged += new FieldsCollectionChangeHandler<DateFieldInfo>(this._dateFieldsCollectionEditor_FieldsCollectionChanged);
            // 
            // DateCellTypeFieldsPage
            // 
            this.Controls.Add(this._dateFieldsCollectionEditor);
            this.Name = "DateFieldsPage";
            this._dateFieldsCollectionEditor.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
