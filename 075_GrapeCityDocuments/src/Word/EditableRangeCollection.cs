using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Imaging;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Provides methods to manipulate the collection of editable ranges.
    /// </summary>
    public class EditableRangeCollection : ContentRangeCollection<EditableRange>
    {
        internal EditableRangeCollection(RangeBase parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Inserts an editable range containing the specified editor at the end of this range.
        /// </summary>
        public EditableRange Add(UserEditor editor)
        {
            // Adds at the content location of the owning range, so the new range covers the whole
            // of it.
            return Insert(editor, RangeLocation.Content);
        }

        /// <summary>
        /// Inserts an editable range containing the specified editor at the end of this range.
        /// </summary>
        public EditableRange Add(GroupEditor editor)
        {
            return Insert(editor, RangeLocation.Content);
        }

        /// <summary>
        /// Inserts an editable range containing the specified editor at the specified location.
        /// </summary>
        public EditableRange Insert(UserEditor editor, RangeLocation location)
        {
            return InsertRange(editor, location);
        }

        /// <summary>
        /// Inserts an editable range containing the specified editor at the specified location.
        /// </summary>
        public EditableRange Insert(GroupEditor editor, RangeLocation location)
        {
            return InsertRange(editor, location);
        }

        /// <summary>
        /// Returns the editable ranges for the specified editor.
        /// </summary>
        public IEnumerable<EditableRange> this[RangeEditor editor]
        {
            get
            {
                return this.Where(x => (x.RangeEditor).Equals(editor));
            }
        }

        internal EditableRange CreateRange(RangeEditor editor)
        {
            return InsertRange(editor, RangeLocation.Content);
        }

        internal EditableRange InsertRange(RangeEditor editor, RangeLocation location)
        {
            // The ID comes from the owning body's counter, so IDs stay unique within that body.
            var er = new EditableRange(this.Range.OwnerBody, this.Range.OwnerBody.NextEditableRangeId(), editor);
            this.InsertAtLocation(er, location, this.Range);
            // Registers the range in the body's map only after a successful insert; if the insert
            // throws, no entry is added.
            er.ClearState();
            return er;
        }

        internal bool ValidateInsert(RangeLocation rangeLocation, out Exception error)
        {
            // Builds a throwaway range with ID 0 purely to test placement; it is never inserted or
            // registered.
            var editor = new UserEditor(string.Empty);
            var rng = new EditableRange(this.Range.OwnerBody, 0, editor);
            return CanInsertAtLocation(rng, rangeLocation, this.Range, out error);
        }
    }

    /// <summary>
    /// Represents the end point of an editable range.
    /// </summary>
    public class EditableRangeEnd : ContentMark
    {
        internal EditableRangeEnd(Body body, EditableRange owner) 
            : base(body, owner)
        {
        }

        /// <summary>
        /// Lists the content types that may contain this marker; it is kept identical to
        /// EditableRangeStart.VARID.
        /// </summary>
        internal static readonly Type[] VARID = new Type[]
        {
            typeof(Body),
            typeof(Table),
            typeof(Row),
            typeof(Cell),
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(TextFrame),
            typeof(OMathParagraph),
            typeof(OMath),
            typeof(OMathElement),
        };

        /// <summary>
        /// Start and end markers allow the same parents, so either end of a range can sit wherever
        /// the other can.
        /// </summary>
        internal override Type[] AllowedParentTypes => VARID;

        internal override Core.ContentKind ContentKind => Core.ContentKind.EditableRangeEnd;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}", GetType().Name, Guid, ((EditableRange)Owner).ID);
        }
    }

    /// <summary>
    /// Represents the start point of an editable range.
    /// </summary>
    public class EditableRangeStart : ContentMark
    {
        internal EditableRangeStart(Body body, EditableRange owner) 
            : base(body, owner)
        {
        }

        internal static readonly Type[] VARID = new Type[]
        {
            typeof(Body),
            typeof(Table),
            typeof(Row),
            typeof(Cell),
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(TextFrame),
            typeof(OMathParagraph),
            typeof(OMath),
            typeof(OMathElement),
        };

        internal override Type[] AllowedParentTypes => VARID;

        internal override Core.ContentKind ContentKind => Core.ContentKind.EditableRangeStart;

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}: {2}", GetType().Name, Guid, ((EditableRange)Owner).Label);
        }
    }
}
