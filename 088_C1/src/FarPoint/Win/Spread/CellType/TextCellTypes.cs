namespace FarPoint.Win.Spread.CellType
{
    // Text cell types whose own settings (pattern, mask, rich text runs, bar code symbology) no
    // caller sets: each keeps and shows its value as text, as TextCellType does.

    /// <summary>Text checked against a regular expression (none set: any text).</summary>
    public class RegularExpressionCellType : TextCellType
    {
    }

    /// <summary>Text typed through a mask (none set: any text).</summary>
    public class MaskCellType : TextCellType
    {
    }

    /// <summary>Text with formatted runs (plain text when it has none).</summary>
    public class RichTextCellType : TextCellType
    {
    }

    /// <summary>A value encoded as a bar code; shown as its text (the grid has no bar code painter).</summary>
    public class BarCodeCellType : TextCellType
    {
    }
}
