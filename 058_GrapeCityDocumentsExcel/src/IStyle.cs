namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a style in a workbook.
/// </summary>
public interface IStyle
{
    /// <summary>
    /// Gets or sets whether to indent.
    /// </summary>
    bool AddIndent { get; set; }

    /// <summary>
    /// Gets the border of the style.
    /// </summary>
    IBorders Borders { get; }

    /// <summary>
    /// Gets whether it is in BuiltIn.
    /// </summary>
    bool BuiltIn { get; }

    /// <summary>
    /// Gets the style's font.
    /// </summary>
    IFont Font { get; }

    /// <summary>
    /// Gets or sets whether to hide the formula.
    /// </summary>
    bool FormulaHidden { get; set; }

    /// <summary>
    /// Gets or sets the horizontal alignment style.
    /// </summary>
    HorizontalAlignment HorizontalAlignment { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the alignment.
    /// </summary>
    bool IncludeAlignment { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the border.
    /// </summary>
    bool IncludeBorder { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the font.
    /// </summary>
    bool IncludeFont { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the number.
    /// </summary>
    bool IncludeNumber { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the patterns.
    /// </summary>
    bool IncludePatterns { get; set; }

    /// <summary>
    /// Gets or sets whether to contain the protection.
    /// </summary>
    bool IncludeProtection { get; set; }

    /// <summary>
    /// Gets or sets indent count.
    /// </summary>
    int IndentLevel { get; set; }

    /// <summary>
    /// Gets the interior of the style.
    /// </summary>
    IInterior Interior { get; }

    /// <summary>
    /// Gets or sets whether it is locked.
    /// </summary>
    bool Locked { get; set; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Gets or sets the number format string.
    /// </summary>
    string NumberFormat { get; set; }

    /// <summary>
    /// Gets or sets the text orientation.
    /// </summary>
    int Orientation { get; set; }

    /// <summary>
    /// Gets or sets whether to shrink to fit.
    /// </summary>
    bool ShrinkToFit { get; set; }

    /// <summary>
    /// Gets or sets the vertical alignment.
    /// </summary>
    VerticalAlignment VerticalAlignment { get; set; }

    /// <summary>
    /// Gets or sets whether it is a text wrap.
    /// </summary>
    bool WrapText { get; set; }

    /// <summary>
    /// Deletes this style and returns whether it was deleted.
    /// </summary>
    bool Delete();

    /// <summary>
    /// Load style from JSON data.
    /// </summary>
    void FromJson(string json);

    /// <summary>
    /// Save style to JSON data.
    /// </summary>
    string ToJson();
}
