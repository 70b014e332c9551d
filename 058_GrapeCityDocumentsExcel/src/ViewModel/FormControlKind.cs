namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// Kinds of form fields exported to PDF.
    /// </summary>
    internal enum FormControlKind
    {
        CheckBox,
        ComboBox,
        ListBox,
        RadioButtonItem,
        PushButton,
        RadioButtonGroup,
        Signature,
        TextBox,
    }
}
