using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
    public partial class RalraNo
    {
        private Workbook workbook;

        /// <summary>
        /// The control's workbook, made on the first call: one worksheet per sheet, with the
        /// sheet's name, in the sheets' order, and the active sheet alike.
        /// </summary>
        public IWorkbook AsWorkbook()
        {
            if (workbook == null)
                workbook = SpreadWinFactory.CreateWorkbook();
            for (int i = 0; i < Sheets.Count; i++)
                Sheets[i].CreateWorksheet(workbook, i);
            workbook.ActiveSheetIndex = ActiveSheetIndex;
            return workbook;
        }

        /// <summary>True when the workbook's calculation features differ from a new workbook's, so designer code sets them.</summary>
        public bool ShouldSerializeCalFeatures() =>
            AsWorkbook().WorkbookSet.CalculationEngine.CalcFeatures != SpreadWinFactory.CreateWorkbook().WorkbookSet.CalculationEngine.CalcFeatures;

        /// <summary>
        /// The grid's sheets go into designer code as code: it has no workbook resource (WorkbookData) to write
        /// them to, so it is never serialized as a resource, nor is its workbook data.
        /// </summary>
        public bool ShouldSerializeAsResource() => false;

        /// <summary>Set by the designer while it raises a workbook change, so the serializer knows a snapshot is being taken.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool SerializingWorkbookData { get; set; }

        /// <summary>Set by the designer's serializer while it reads the grid back from designer code.</summary>
        [System.ComponentModel.Browsable(false), System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool CodeDomDeserializing { get; set; }

        /// <summary>
        /// Protects the control's workbook (its structure) with the password, or takes the protection
        /// away when the password matches; false when the workbook refuses.
        /// </summary>
        public bool SetProtect(bool protect, string password)
        {
            IWorkbook book = AsWorkbook();
            return protect ? book.Protect(WorkbookLocks.Structure, password) : book.Unprotect(password);
        }
    }
}
