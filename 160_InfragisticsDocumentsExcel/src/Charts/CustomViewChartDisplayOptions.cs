using Infragistics.Documents.Excel.Serialization;
using Infragistics.Documents.Excel.Serialization.OpenXml;
using Infragistics.Documents.Excel.Serialization.Xlsb;

namespace Infragistics.Documents.Excel.Charts
{
    /// <summary>
    /// An object that is used to specify the display settings for a <see cref="WorksheetCustomView"/>.
    /// </summary>
    public class CustomViewChartDisplayOptions : ChartsheetDisplayOptionsBase
    {
        #region Constructor

        /// <summary>
        /// The sheet and the custom view are both kept, so CreateInstance can rebuild an equivalent
        /// copy.
        /// </summary>
        internal CustomViewChartDisplayOptions(Chartsheet sheet, CustomView owner)
            : base(sheet)
        {
            Owner = owner;
        }

        #endregion

        /// <summary>
        /// CustomView that owns these display options.
        /// </summary>
        internal readonly CustomView Owner;

        #region Methods

        internal override DisplayOptionsBase CreateInstance()
        {
            // The copy keeps the same CustomView owner.
            return new CustomViewChartDisplayOptions((Chartsheet)this.Sheet, this.Owner);
        }

        #endregion //Methods

        #region IsSheetOptions
        /// <summary>
        /// Overridden to return false
        /// </summary>
        internal override bool IsSheetOptions
        {
            get { return false; }
        }
        #endregion //IsSheetOptions
    }
}
