using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a Continuation Separator Mark.
    /// </summary>
    /// <seealso cref="Footnote" />
    public class ContinuationSeparatorMark : ContentObject, IBrowsable<ContinuationSeparatorMark>
    {
        /// <summary>
        /// Created only inside a footnote body that it belongs to; the base constructor receives
        /// true.
        /// </summary>
        internal ContinuationSeparatorMark(Body parentBody)
            : base(parentBody, true)
        { }

        /// <summary>
        /// This mark may only be placed directly inside a Run.
        /// </summary>
        private static readonly Type[] contentTypes = new Type[] { typeof(Run) };

        /// <summary>
        /// Gets the previous <see cref="ContinuationSeparatorMark" /> object that is in the same <see cref="Body" /> as this <see cref="ContinuationSeparatorMark" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="ContinuationSeparatorMark" /> 
        /// and then use these values in <see cref="Body.GetPrevious&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public ContinuationSeparatorMark Previous
        {
            get
            {
                // Searches the parent body backward from this mark's start for the nearest mark of
                // the same type.
                return ParentBody.findPreviousContentByDoubleLinkedList<ContinuationSeparatorMark>(this.Start, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// Gets the next <see cref="ContinuationSeparatorMark" /> object that is in the same <see cref="Body" /> as this <see cref="ContinuationSeparatorMark" />.<br />
        /// Use <see cref="Range.Start"/> and <see cref="Range.End"/> to get the beginning and end of this <see cref="ContinuationSeparatorMark" /> 
        /// and then use these values in <see cref="Body.GetNext&lt;T&gt;(int, out int, MarkerType?)" /> for advanced options.
        /// <para>This member supports the product infrastructure and is not intended to be used directly from your code.</para>
        /// </summary>
        [Core.Navigation]
        public ContinuationSeparatorMark Next
        {
            get
            {
                // Searches the parent body forward from this mark's end.
                return ParentBody.findNextContentByDoubleLinkedList<ContinuationSeparatorMark>(this.End, null, default(MarkerType?));
            }
        }

        /// <summary>
        /// The <see cref="Run" /> that contains this <see cref="ContinuationSeparatorMark" />.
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
            get { return Core.ContentKind.z; }
        }

        internal override Type[] AllowedParentTypes
        {
            get { return contentTypes; }
        }

        /// <summary>
        /// The mark holds no state, so a clone is a new mark in the target body.
        /// </summary>
        internal override ContentObject Clone(Body parentBody)
        {
            return new ContinuationSeparatorMark(parentBody);
        }

        internal override void AppendText(StringBuilder sb)
        {
            // Writes U+001E into the plain text so that text search and offsets count this mark as
            // one character.
            sb.Append('\u001E'.ToString(CultureInfo.InvariantCulture));
        }
    }
}
