using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;
using Infragistics.Documents.Excel.Serialization.Excel;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// An object that is used to specify the print settings for the <see cref="Chartsheet"/>.
    /// </summary>
    public class ChartsheetPrintOptions : PrintOptionsBase
    {
        #region Constructor

        /// <summary>
        /// isOwnedByCustomView tells the base whether these are the sheet's own print settings or
        /// those of a custom view.
        /// </summary>
        internal ChartsheetPrintOptions(Chartsheet sheet, bool isOwnedByCustomView) : base(sheet, isOwnedByCustomView)
        { 
        }

        #endregion
    }
}
