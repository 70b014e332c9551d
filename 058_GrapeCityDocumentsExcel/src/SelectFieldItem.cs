namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An item of a check-box list or radio-button list cell type: its text and value.
    /// </summary>
    public class SelectFieldItem
    {
        public string Text { get; set; }

        public object Value { get; set; }
    }
}
