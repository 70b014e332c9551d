namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The workbook's file version record (xlsx fileVersion: lastEdited, lowestEdited, rupBuild,
    /// codeName), kept as read (WorkbookDocument.Children).
    /// </summary>
    internal class ChartCollection
    {
        public int LastEdited { get; set; }

        public int LowestEdited { get; set; }

        public int RupBuild { get; set; }

        public string CodeName { get; set; }
    }
}
