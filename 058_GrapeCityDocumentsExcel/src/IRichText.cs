using System.Collections.Generic;

namespace GrapeCity.Documents.Excel;

/// <summary>
/// Represents a collection of TextRun objects.
/// </summary>
public interface IRichText : IEnumerable<ITextRun>
{
    /// <summary>
    /// Inserts a string at the end of the existing string.
    /// </summary>
    /// <param name="text">
    /// The string to be appended.
    /// </param>
    /// <returns>
    /// a TextRun for the specified substring of the excel cell text.
    /// </returns>
    ITextRun Add(string text);

    /// <summary>
    /// Number of blocks.
    /// </summary>
    int Count { get; }

    /// <summary>
    /// Returns the plain text form of this cell
    /// </summary>
    string PlainText { get; }
}
