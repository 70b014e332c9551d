using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// An object that is used to specify the display settings for the <see cref="Chartsheet"/>.
    /// </summary>
    public class ChartsheetDisplayOptions : ChartsheetDisplayOptionsBase
    {
        #region Statics/Constants/Construction
        internal ChartsheetDisplayOptions(Chartsheet chartsheet)
            : base(chartsheet)
        {
        }
        #endregion //Statics/Constants/Construction

        #region Methods

        /// <summary>
        /// Builds the copy against the same chartsheet. The cast assumes Sheet is always a
        /// Chartsheet for this type.
        /// </summary>
        internal override DisplayOptionsBase CreateInstance()
        {
            return new ChartsheetDisplayOptions((Chartsheet)this.Sheet);
        }
        #endregion //Methods

        #region IsSheetOptions
        /// <summary>
        /// Overridden to return true
        /// </summary>
        internal override bool IsSheetOptions
        {
            // These are the sheet's own options, as opposed to options held by a custom view.
            get { return true; }
        }
        #endregion //IsSheetOptions
    }
}
