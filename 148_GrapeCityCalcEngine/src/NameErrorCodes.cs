namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// What <see cref="FormulaEngine.IsValidName(string, ICalcWorksheet, bool, byte)"/> gives: NoError,
    /// or the code it returns for text that is no name (1), an A1 (2) or an R1C1 (3) reference.
    /// </summary>
    public enum NameErrorCodes
    {
        NoError = 0,
    }
}
