namespace GrapeCity.Documents.Excel;

/// <summary>
/// This interface is used to edit the style and value of a specific character (or a group of continuous characters) in a cell.<br/>
/// It is equivalent to the rich text editing mode in Microsoft Excel.
/// </summary>
public interface ITextRun
{
    /// <summary>
    /// Gets a font object from this TextRun.
    /// </summary>
    IFont Font { get; }

    /// <summary>
    /// Gets or sets the character string within the run.
    /// </summary>
    string Text { get; set; }

    /// <summary>
    /// Delete this TextRun.
    /// </summary>
    void Delete();

    /// <summary>
    /// Insert before the specified range.
    /// </summary>
    /// <param name="text">
    /// The new text of the inserted text range.
    /// </param>
    /// <returns>
    /// The inserted text range.
    /// </returns>
    ITextRun InsertBefore(string text);

    /// <summary>
    /// Insert after the specified range.
    /// </summary>
    /// <param name="text">
    /// The new text of the inserted text range.
    /// </param>
    /// <returns>
    /// The inserted text range.
    /// </returns>
    ITextRun InsertAfter(string text);
}
