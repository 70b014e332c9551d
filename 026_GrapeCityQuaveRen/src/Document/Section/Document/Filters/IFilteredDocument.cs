using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
    /// <summary>
    /// A document whose pages are passed through a filter.
    /// </summary>
    public interface IFilteredDocument
    {
        /// <summary>
        /// PagesCount gives the count without walking Pages.
        /// </summary>
        IEnumerable<IFilteredPage> Pages { get; }
        int PagesCount { get; }
    }

    /// <summary>
    /// A filtered page of a document.
    /// </summary>
    public interface IFilteredPage
    {
        /// <summary>
        /// Guid that identifies this page.
        /// </summary>
        Guid PageIdentifier { get; }
        IList<CanvasItem> CanvasItems { get; }
        FontsCollection Fonts { get; }
        /// <summary>
        /// EvaluationBounds and EvaluationMessage apply when IsEval is true.
        /// </summary>
        RectangleF EvaluationBounds { get; }
        string[] EvaluationMessage { get; }
        bool IsEval { get; }
        IList Bookmarks { get; }
        Margins Margins { get; }
        float Width { get; }
        float Height { get; }
        Units Units { get; }
        PageOrientation Orientation { get; }
        Font Font { get; }
        SizeF Size { get; }
    }
}
