using GrapeCity.Documents.Core;
using System;
using System.ComponentModel;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a OMath paragraph.
    /// </summary>
    public class OMathParagraph : ContentObject, IBrowsable<OMathParagraph>
    {
        /// <summary>
        /// A null value means the paragraph follows the document default justification.
        /// </summary>
        private OMathJustification? _justification;

        internal OMathParagraph(Body body) : base(body)
        {
        }

        /// <summary>
        /// Gets the previous <see cref="OMathParagraph"/> object, or <see langword="null"/> if the current paragraph is the first.
        /// </summary>
        public OMathParagraph Previous
        {
            get => ParentBody.findPreviousContentByDoubleLinkedList<OMathParagraph>(Start, null, MarkerType.Start);
        }

        /// <summary>
        /// Gets the next <see cref="OMathParagraph"/> object, or null if the current one is the last.
        /// </summary>
        public OMathParagraph Next
        {
            get => ParentBody.findNextContentByDoubleLinkedList<OMathParagraph>(Start, null, MarkerType.Start);
        }

        /// <summary>
        /// Gets or sets the horizontal justification of this paragraph.
        /// </summary>
        public OMathJustification Justification
        {
            // An unset value reads the current document option, so a later change to that option
            // changes what this returns.
            get => _justification ?? Document.Settings.OMathOptions.Justification;
            set => _justification = value;
        }

        /// <summary>
        /// Adds an empty <see cref="OMath"/> object at the end of content.
        /// </summary>
        public OMath AddOMath() => GetRange().OMaths.Add();

        /// <summary>
        /// Adds an <see cref="OMath"/> object whose value is set with <paramref name="equation"/> at the end of content.
        /// </summary>
        /// <param name="equation">One of <see cref="OMathBuiltInEquation"/> value.</param>
        public OMath AddOMath(OMathBuiltInEquation equation) => GetRange().OMaths.Add(equation);

        /// <summary>
        /// Adds a new empty <see cref="Run"/> object at the end of this paragraph.
        /// </summary>
        /// <returns>A new <see cref="Run"/> object</returns>
        public Run AddRun() => GetRange().Runs.Add();

        /// <summary>
        /// Adds a <see cref="Run"/> object at the end of this paragraph.
        /// </summary>
        /// <param name="text">The text of the run to be added.</param>
        /// <returns>A new <see cref="Run"/> object</returns>
        public Run AddRun(string text) => GetRange().Runs.Add(text);

        /// <summary>
        /// Adds a new empty <see cref="Run"/> object with the specified <paramref name="style"/> at the end of this paragraph.
        /// </summary>
        /// <param name="style">The style of run to be added.</param>
        /// <returns>A new <see cref="Run"/> object</returns>
        public Run AddRun(Style style) => GetRange().Runs.Add(style);

        /// <summary>
        /// Adds a <see cref="Run"/> object with the specified <paramref name="style"/> at the end of this paragraph.
        /// </summary>
        /// <param name="text">The text of the run to be added.</param>
        /// <param name="style">The style of run to be added.</param>
        /// <returns>A new <see cref="Run"/> object</returns>
        public Run AddRun(string text, Style style) => GetRange().Runs.Add(text, style);

        /// <summary>
        /// Adds a <see cref="Footnote"/> at the end of content.
        /// </summary>
        /// <param name="text">The content of <see cref="Footnote"/></param>
        public Footnote AddFootnote(string text = null) => GetRange().Footnotes.Add(text);

        /// <summary>
        /// Adds a <see cref="Footnote"/> at the end of content with the thpecified text.
        /// </summary>
        /// <param name="text">The content of <see cref="Footnote"/></param>
        /// <param name="reference">The reference mark of <see cref="Footnote"/></param>
        public Footnote AddFootnote(string text, string reference) => GetRange().Footnotes.Add(text, reference);

        /// <summary>
        /// Adds a <see cref="Footnote"/> at the end of content.
        /// </summary>
        /// <param name="text">The content of <see cref="Footnote"/></param>
        /// <param name="referenceCharacter">The reference character to be used as the reference mark for the new footnote.</param>
        /// <param name="referenceFontName">The name of font to be used with the reference mark.</param>
        public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName) => GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);

        /// <summary>
        /// Adds a <see cref="Endnote"/> at the end of content.
        /// </summary>
        /// <param name="text">The content of <see cref="Endnote"/></param>
        public Endnote AddEndnote(string text = null) => GetRange().Endnotes.Add(text);

        /// <summary>
        /// Adds a <see cref="Endnote"/> at the end of content with the thpecified text.
        /// </summary>
        /// <param name="text">The content of <see cref="Endnote"/></param>
        /// <param name="reference">The reference mark of <see cref="Endnote"/></param>
        public Endnote AddEndnote(string text, string reference) => GetRange().Endnotes.Add(text, reference);

        /// <summary>
        /// Adds a <see cref="Endnote"/> at the end of content.
        /// </summary>
        /// <param name="text">The content of <see cref="Endnote"/></param>
        /// <param name="referenceCharacter">The reference character to be used as the reference mark for the new endnote.</param>
        /// <param name="referenceFontName">The name of font to be used with the reference mark.</param>
        public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName)
            => GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);

        /// <inheritdoc cref="ComplexFieldCollection.Add(string)"/>
        /// <param name="code"><inheritdoc cref="ComplexFieldCollection.Add(string)" path="/param[@name='code']"/></param>
        public ComplexField AddComplexField(string code) => GetRange().ComplexFields.Add(code, null);

        /// <inheritdoc cref="ComplexFieldCollection.Add(string, string)"/>
        /// <param name="code"><inheritdoc cref="ComplexFieldCollection.Add(string, string)" path="/param[@name='code']"/></param>
        /// <param name="result"><inheritdoc cref="ComplexFieldCollection.Add(string, string)" path="/param[@name='result']"/></param>
        public ComplexField AddComplexField(string code, string result) => GetRange().ComplexFields.Add(code, result);


        internal override ContentKind ContentKind => ContentKind.MathParagraph;

        /// <summary>
        /// A math paragraph may be placed only inside these inline containers.
        /// </summary>
        static readonly Type[] s_parentTypes = new Type[]
        {
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ControlContent),
            typeof(BidirectionalOverride)
        };

        internal override Type[] AllowedParentTypes => s_parentTypes;

        static readonly ContentControlLevel[] s_controlLevels = new ContentControlLevel[] { ContentControlLevel.Inline };
        internal override ContentControlLevel[] AllowedControlLevels => s_controlLevels;

        internal override bool IsSplittable => false;

        internal override ContentObject Split2()
        {
            return this;
        }

        internal override ContentCategory ParentRelation => ContentCategory.Container;

        /// <summary>
        /// Only the justification is copied, and only if it was set explicitly; the content is not
        /// copied.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var p = new OMathParagraph(body);
            if(_justification.HasValue)
                p._justification = _justification.Value;
            return p;
        }

        internal bool HasJustification => _justification.HasValue;
    }

    /// <summary>
    /// Collection of <see cref="OMathParagraph"/>
    /// </summary>
    public class OMathParagraphCollection : ContentObjectCollection<OMathParagraph>
    {
        internal OMathParagraphCollection(RangeBase range) : base(range)
        {
        }

        internal OMathParagraphCollection(RangeBase range, Func<ContentSource<OMathParagraph>> func) : base(range, func)
        {
        }

        /// <summary>
        /// Adds a new empty <see cref="OMathParagraph"/> at the end of this document.
        /// </summary>
        /// <returns>A new <see cref="OMathParagraph"/> object</returns>
        public OMathParagraph Add()
        {
            return Insert(InsertLocation.End);
        }

        /// <summary>
        /// Adds an <see cref="OMathParagraph"/> object whose value is set with <paramref name="equation"/> at the end of content.
        /// </summary>
        /// <param name="equation">One of <see cref="OMathBuiltInEquation"/> value.</param>
        /// <returns>A new <see cref="OMathParagraph"/> object</returns>
        public OMathParagraph Add(OMathBuiltInEquation equation)
        {
            return Insert(equation, InsertLocation.End);
        }

        /// <inheritdoc cref="Add()"/>
        public OMathParagraph Insert(InsertLocation location)
        {
            var p = new OMathParagraph(Range.OwnerBody);
            p = Insert4(p, location);
            return p;
        }

        /// <inheritdoc cref="Add(OMathBuiltInEquation)"/>
        public OMathParagraph Insert(OMathBuiltInEquation equation, InsertLocation location)
        {
            // The paragraph is inserted first, and then the equation is added inside its range.
            var p = Insert(location);
            p.GetRange().OMaths.Add(equation);
            return p;
        }

        internal bool TryInsert(InsertLocation location, out Exception error)
        {
            return TryInsert(new OMathParagraph(Range.OwnerBody), location, out error);
        }
    }
}
