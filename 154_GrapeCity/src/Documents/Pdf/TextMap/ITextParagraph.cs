using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.TextMap
{
    /// <summary>A paragraph of recognised page text: its runs, text map and page.</summary>
    public interface ITextParagraph : IReadOnlyList<ITextLine>
    {
        ITextMap TextMap { get; }

        Page Page { get; }

        IReadOnlyList<ITextRun> Runs { get; }

        /// <summary>The paragraph's text.</summary>
        string GetText();
    }

    /// <summary>A run of text with the same attributes in a paragraph.</summary>
    public interface ITextRun : IReadOnlyList<ITextRunFragment>
    {
        ITextAttrs Attrs { get; }

        ITextParagraph Paragraph { get; }
    }

    /// <summary>The part of a run that lies on one line.</summary>
    public interface ITextRunFragment : IReadOnlyList<ITextChar>
    {
        ITextLine Line { get; }

        ITextRun Run { get; }
    }
}
