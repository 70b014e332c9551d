namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the validation status of control editor leaving. 
    /// </summary>
    public enum ValidateMode
    {
        /// <summary>
        /// If the text of control editor becomes to empty, the validation status of control editor will be validated.
        /// </summary>
        ValidateNone = 0,
        /// <summary>
        /// No matter whether the text of control editor is empty, the validation status of control editor will be validated.
        /// </summary>
        Validate = 1,
    }
}
