namespace Infragistics.Documents.Excel
{
    // The members of Sheet that the workbook jobs run on while Sheets.cs is still listed in
    // NotYetBuilt.props. Sheets.cs holds the same constructor, Name, Workbook and SheetId in full:
    // drop these copies when it comes into the build.
    public abstract partial class Sheet
    {
        private Workbook workbook;
        private string name;
        private readonly ushort _sheetId;

        internal Sheet(string name, Workbook workbook, ushort sheetId)
        {
            this.workbook = workbook;
            this.name = name;
            this._sheetId = sheetId;
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                if (this.name == value)
                    return;

                if (this.workbook != null)
                    this.workbook.VerifySheetName(this, value, "value");

                this.name = value;
            }
        }

        internal ushort SheetId { get { return this._sheetId; } }

        public Workbook Workbook { get { return this.workbook; } }

        internal void OnRemovedFromWorkbook()
        {
            this.workbook = null;
        }
    }
}
