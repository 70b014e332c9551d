namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// What a form control's values are.
    /// </summary>
    internal enum ControlValuesType
    {
        Text,
    }
}
