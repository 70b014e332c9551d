/*
 * A piece of shape text that splits into Paragraphs and Runs. Each of these is again an
 * ITextRange, indexable by position, with its own font, alignment and Type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    public interface ITextRange : IEnumerable
    {
        string Text { get; set; }
        IFontFormat Font { get; }
        ITextRange Paragraphs { get; }
        ITextRange Runs { get; }
        ITextRange this[int index] { get; }
        int Count { get; }
        int Index { get; }
        TextRangeType Type { get; }
        TextAlignmentAnchor TextAlignment { get; set; }
        /// <summary>
        /// Add can be called with no arguments because newText and position both have defaults, and
        /// it returns an ITextRange.
        /// </summary>
        ITextRange Add(string newText = "", int position = -1);
        void Delete();
    }
}
