namespace Infragistics.Documents.Excel.Serialization.BIFF8.OBJRecords
{
    /// <summary>The tags of the subrecords of an OBJ record (the BIFF8 Ft values), by the names this library gives them.</summary>
    internal enum OBJRecordType : ushort
    {
        MacroFormula = 0x0004,   // ftMacro
        GroupMarker = 0x0006,    // ftGmo
        Picture = 0x0007,        // ftCf
        PictFrmFlags = 0x0008,   // ftPioGrbit
        PictureFormula = 0x0009, // ftPictFmla
        HasMacro = 0x000A,       // ftCbls
        Radio = 0x000B,          // ftRbo
        CheckboxFlags = 0x000C,  // ftSbs
        Note = 0x000D,           // ftNts
        ObjectLink = 0x000E,     // ftSbsFmla
        GroupboxData = 0x000F,   // ftGboData
        EditData = 0x0010,       // ftEdoData
        RadioData = 0x0011,      // ftRboData
        MacroData = 0x0012,      // ftCblsData
        ListboxData = 0x0013,    // ftLbsData
        CheckboxLink = 0x0014,   // ftCblsFmla
        Common = 0x0015,         // ftCmo
    }
}
