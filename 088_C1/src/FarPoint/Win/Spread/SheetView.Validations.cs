using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>The sheet's data validations, held by its worksheet (SheetView.AsWorksheet()); the grid paints no circles.</summary>
        public DataValidations Validations => ((Worksheet)AsWorksheet()).DataValidations;
    }
}
