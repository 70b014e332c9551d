using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Imaging;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    ///<exclude/> This class is for internal use and is not intended to be used by customers directly.
    internal static class RenriNoLicense
    {
        /// <summary>
        /// Const values are compiled into callers, so changing this means rebuilding them.
        /// </summary>
        internal const string LicenseKey = "YOUR-LICENSE-KEY";
    }
}
