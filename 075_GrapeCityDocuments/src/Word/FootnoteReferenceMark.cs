using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a Footnote Reference Mark.
    /// </summary>
    /// <seealso cref="Footnote" />
    public class FootnoteReferenceMark : ContentObject, IBrowsable<FootnoteReferenceMark>
    {
        /// <summary>
        /// Holds the automatic number of a footnote inside that footnote's body.
        /// </summary>
        internal FootnoteReferenceMark(Body parentBody)
            : base(parentBody, true)
        { }

        /// <summary>
        /// Like the other marks, it may only sit directly inside a Run.
        /// </summary>
        private static readonly Type[] contentTypes = new Type[] { typeof(Run) };

        /// <summary>
        /// Gets the previous <see cref="FootnoteReferenceMark" /> object that is in the same <see cref="Body" /> as this <see cref="FootnoteReferenceMark" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="FootnoteReferenceMark" /> 
        /// and then use these values in <see cref="Body.GetPrevious&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public FootnoteReferenceMark Previous
        {
            get
            {
                // Looks backward in the same body from this mark's start for the previous
                // reference mark.
                return ParentBody.findPreviousContentByDoubleLinkedList<FootnoteReferenceMark>(this.Start, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// Gets the next <see cref="FootnoteReferenceMark" /> object that is in the same <see cref="Body" /> as this <see cref="FootnoteReferenceMark" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="FootnoteReferenceMark" /> 
        /// and then use these values in <see cref="Body.GetNext&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public FootnoteReferenceMark Next
        {
            get
            {
                // Looks forward in the same body from this mark's end.
                return ParentBody.findNextContentByDoubleLinkedList<FootnoteReferenceMark>(this.End, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// The <see cref="Run" /> that contains this <see cref="FootnoteReferenceMark" />.
        /// </summary>
        [Core.Navigation]
        public Run ParentRun
        {
            get
            {
                return ParentContent as Run;
            }
        }

        internal override Core.ContentKind ContentKind
        {
            // This kind value sets the mark apart from separator and footnote content.
            get { return Core.ContentKind.x; }
        }

        internal override Type[] AllowedParentTypes
        {
            get { return contentTypes; }
        }

        internal override ContentObject Clone(Body parentBody)
        {
            // The mark stores no number or text, so a bare new mark is a full clone.
            return new FootnoteReferenceMark(parentBody);
        }
    }
}
