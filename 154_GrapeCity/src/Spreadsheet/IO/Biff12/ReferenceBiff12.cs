using GrapeCity.Spreadsheet.IO.Biff12;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Reference.ImportBiff12 as its BIFF12 readers call it (Reference itself is built without the
    /// BIFF12 record reader).
    /// </summary>
    internal static class ReferenceBiff12
    {
        /// <summary>Reads an RfX (or UncheckedRfX): rwFirst, rwLast, colFirst, colLast, four 32-bit integers.</summary>
        internal static void ImportBiff12(this ref Reference reference, RecordVisitor record)
        {
            reference._row = record.ReadInt32();
            reference._row2 = record.ReadInt32();
            reference._column = record.ReadInt32();
            reference._column2 = record.ReadInt32();
        }
    }
}
