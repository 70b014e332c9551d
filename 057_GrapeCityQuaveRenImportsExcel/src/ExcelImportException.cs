/*
 * Signals a failure during Excel import, carrying only a message.
 */
namespace GrapeCity.QuaveRen.Imports.Excel
{
    using System;

    [Serializable]
    public class ExcelImportException : Exception
    {
        public ExcelImportException(string message)
            : base(message)
        {
        }
    }
}
