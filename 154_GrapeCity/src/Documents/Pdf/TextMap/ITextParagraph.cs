using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.TextMap
{
    /// <summary>A paragraph of recognised page text: its runs, text map and page.</summary>
    internal interface ITextParagraph
    {
        ITextMap TextMap { get; }

        Page Page { get; }

        IReadOnlyList<ITextRun> Runs { get; }
    }

    /// <summary>A run of text with the same attributes in a paragraph.</summary>
    internal interface ITextRun
    {
        ITextAttrs Attrs { get; }

        ITextParagraph Paragraph { get; }
    }

    /// <summary>The part of a run that lies on one line.</summary>
    internal interface ITextRunFragment
    {
        ITextLine Line { get; }

        ITextRun Run { get; }
    }
}
