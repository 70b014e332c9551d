/*
 * A read-only view of one filtered page: its identifier, canvas items, fonts, bookmarks,
 * evaluation bounds and messages, margins, and its width, height and size in the page's units,
 * along with its orientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section.Document.Filters
{
    public interface IFilteredPage
    {
        Guid PageIdentifier { get; }
        IList<CanvasItem> CanvasItems { get; }
        FontsCollection Fonts { get; }
        RectangleF EvaluationBounds { get; }
        string[] EvaluationMessage { get; }
        bool IsEval { get; }
        IList Bookmarks { get; }
        Margins Margins { get; }
        float Width { get; }
        float Height { get; }
        Units Units { get; }
        PageOrientation Orientation { get; }
        SizeF Size { get; }
    }
}
