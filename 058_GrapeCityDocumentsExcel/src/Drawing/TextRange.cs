/*
 * Base for the runs of a paragraph: holds a font parented to the paragraph's font, so unset font
 * properties inherit from it, and delegates alignment and index to the paragraph. A run has no
 * sub-ranges, so the collection members throw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#nullable enable

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class TextRange : ITextRange, IEnumerable
    {
        protected FontFormat font;
        protected IShapeInfo context;
        private TextParagraph paragraph;

        public TextRange(IShapeInfo shapeInfo, TextParagraph paragraph)
        {
            context = shapeInfo;
            this.paragraph = paragraph;
            font = new(shapeInfo);
            font.Parent = this.paragraph.Font as FontFormat;
        }

        #region ITextRange プロパティ

        public virtual string Text
        {
            // A plain range has no text and ignores assignment; subclasses override.
            get { return ""; }
            set { }
        }
        public virtual bool IsGroup => false;

        public IFontFormat Font => font;
        TextAlignmentAnchor ITextRange.TextAlignment
        {
            get => paragraph.TextAlignment;
            set => paragraph.TextAlignment = value;
        }

        public ITextRange Paragraphs => throw new InvalidOperationException();

        public ITextRange Runs => throw new InvalidOperationException();

        public ITextRange this[int index] => throw new InvalidOperationException();

        public int Count => throw new InvalidOperationException();

        public int Index => paragraph.IndexOfRun(this);

        public TextRangeType Type => TextRangeType.Run;

        #endregion

        #region ITextRange メソッド

        public virtual void Delete()
        {
            // Removes the range from the paragraph and drops the reference; Index, TextAlignment
            // and Delete need the paragraph, so they must not be used afterwards.
            paragraph.RemoveRun(this);
            paragraph = null!;
        }

        public IEnumerator GetEnumerator()
        {
            // Enumeration yields just this range.
            yield return this;
        }

        public ITextRange Add(string newText = "", int position = -1) => throw new InvalidOperationException();

        #endregion
    }
}
