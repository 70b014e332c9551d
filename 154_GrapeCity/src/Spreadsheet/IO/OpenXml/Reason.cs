namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>
    /// Specifies the reasons that the <see cref="WorkbookDataHandler"/> use to import/export a file.
    /// The <see cref="WorkbookDataHandler"/> uses the OpenXML implementation in the GcSpread product.<br/>
    /// 
    /// Below conditions are OpenXML implementations (another attribute: <see cref="GrapeCity.Documents.Excel.FileFormat"/>.<see cref="GrapeCity.Documents.Excel.FileFormat.OpenXml"/>) and result in the reason of <see cref="Reason.Success"/>:
    /// 
    /// + The specified file is in an OpenXML format.
    /// + The specified file is in a password-protected Excel OpenXML format.
    /// </summary>
    public enum Reason
    {
        /// <summary>
        /// The <see cref="WorkbookDataHandler"/> imported/exported the file of OpenXML successfully.
        /// </summary>
        Success = 0,

        /// <summary>
        /// General state.
        /// This value indicates the data handler are available, but we cannot provide the detail for the state.
        /// </summary>
        General = 1,

        /// <summary>
        /// The specified file is a Microsoft Excel file, but it is not in an OpenXML format.
        /// </summary>
        CompoundFile = 2,

        /// <summary>
        /// You enter a wrong password to import/export the file.
        /// </summary>
        IncorrectPassword = 3,

        /// <summary>
        /// You try to export the imported file of a password-protected Excel OpenXML format, but you don't give any password.  
        /// </summary>
        /// <remarks>
        /// By default, the Export methods pay attention to the <see cref="Exchangeable"/> flag in the flags. 
        /// If the <see cref="Exchangeable"/> flag is on and the imported file has a password (that means the Workbook/Worksheet/Worksheet.Names/CellRange.Names have an extension of password option), the Export methods will throw a <see cref="GrapeCity.Documents.Excel.OpenXmlException"/> at run time.
        /// </remarks>
        MissingPassword = 4,

        /// <summary>
        /// The specified file is not an Excel file.
        /// </summary>
        InvalidFormat = 5,

        /// <summary>
        /// The specified file is an Excel file, but it is corrupted.
        /// </summary>
        CorruptedFile = 6,

        /// <summary>
        /// Every member has an explicit number. Callers of this public enum may store or compare
        /// those numbers, so existing values must stay fixed and new ones go after 7.
        /// </summary>
        ExistedName = 7
    }
}
