namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// An item of a combo box cell type's drop-down list: its text and value.
    /// </summary>
    public class ComboBoxCellItem
    {
        public string Text { get; set; }

        public object Value { get; set; }
    }
}
