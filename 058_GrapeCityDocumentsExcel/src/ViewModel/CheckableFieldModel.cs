namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A check box field of a rendered page: the field model with the style of its check mark.
    /// Written from its callers (CheckBoxBuilder, LegacyCheckBoxControl, PdfFormWriter).
    /// </summary>
    internal class CheckableFieldModel : FormFieldModel
    {
        public CheckMarkStyle CheckStyle;
    }
}
