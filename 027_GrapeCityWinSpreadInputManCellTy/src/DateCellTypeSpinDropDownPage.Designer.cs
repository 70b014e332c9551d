#nullable enable
#pragma warning disable CS8600, CS8618, CS8632 // Adjust to C# version in .csproj
namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    #region DateCellTypeSpinDropDownPage
    partial class DateCellTypeSpinDropDownPage
    {
        private DropDownEditor dropDownEditor;
        private TimeSpinEditor timeSpinEditor;

        private void InitializeComponent()
        {
            this.timeSpinEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.TimeSpinEditor();
            this.dropDownEditor = new GrapeCity.Win.Spread.InputMan.CellType.Design.DropDownEditor();
            this.SuspendLayout();
            // 
            // timeSpinEditor
            // 
            this.timeSpinEditor.Location = new System.Drawing.Point(328, 0);
            this.timeSpinEditor.Name = "timeSpinEditor";
            this.timeSpinEditor.Size = new System.Drawing.Size(218, 307);
            this.timeSpinEditor.TabIndex = 2;
            // 
            // dropDownEditor
            // 
            this.dropDownEditor.Location = new System.Drawing.Point(0, 0);
            this.dropDownEditor.Name = "dropDownEditor";
            this.dropDownEditor.Size = new System.Drawing.Size(322, 307);
            this.dropDownEditor.TabIndex = 1;
            // 
            // DateCellTypeSpinDropDownPage
            // 
            this.Controls.Add(this.timeSpinEditor);
            this.Controls.Add(this.dropDownEditor);
            this.Name = "DateCellTypeSpinDropDownPage";
            this.Size = new System.Drawing.Size(549, 380);
            this.ResumeLayout(false);
        }
    }
    #endregion
}
