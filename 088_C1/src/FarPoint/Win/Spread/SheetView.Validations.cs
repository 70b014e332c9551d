using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>The sheet's data validations, held by its worksheet (SheetView.AsWorksheet()); the grid paints no circles.</summary>
        public DataValidations Validations => ((Worksheet)AsWorksheet()).DataValidations;

        /// <summary>Sets a built-in validation over the ranges, with its settings (the call the form's code makes).</summary>
        public void AddValidation(Model.CellRange[] ranges, DataValidationType type, DataValidationOperator @operator, DataValidationErrorStyle errorStyle,
            string formula1, string formula2, bool ignoreBlank, bool inCellDropdown, bool showInput, string inputTitle, string inputMessage,
            bool showError, string errorTitle, string errorMessage)
        {
            foreach (Model.CellRange range in ranges)
            {
                IValidation validation = ConditionalFormattingUtils.GetRange(this, range).Validation.Add(type, errorStyle, @operator, formula1, formula2);
                validation.IgnoreBlank = ignoreBlank;
                validation.InCellDropdown = inCellDropdown;
                validation.ShowInput = showInput;
                validation.InputTitle = inputTitle;
                validation.InputMessage = inputMessage;
                validation.ShowError = showError;
                validation.ErrorTitle = errorTitle;
                validation.ErrorMessage = errorMessage;
            }
        }
    }
}
