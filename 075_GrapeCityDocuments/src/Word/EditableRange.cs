using System;
using System.Collections.Generic;
using System.Xml.Linq;
using GrapeCity.Documents.Imaging;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a range that is editable by specified users or groups of users.
    /// </summary>
    public class EditableRange : ContentRange, IBrowsable<EditableRange>
    {
        /// <summary>
        /// Holds the editor and id that are set at construction; RangeEditor has only a private
        /// setter.
        /// </summary>
        RangeEditor _editor;
        private readonly int _id;

        private DisplacedByCustomXml _startDisplacedByCustomXml = DisplacedByCustomXml.None;
        private DisplacedByCustomXml _endDisplacedByCustomXml = DisplacedByCustomXml.None;
        /// <summary>
        /// -1 means no table column range is set.
        /// </summary>
        private int _firstCoveredColumn = -1;
        private int _lastCoveredColumn = -1;

        internal EditableRange(Body parent, int id, RangeEditor editor)
            : base(parent)
        {
            _id = id;
            RangeEditor = editor;
        }

        internal EditableRange(Body parent, int id, string user)
            : base(parent)
        {
            _id = id;
            RangeEditor = new UserEditor(user);
        }

        internal EditableRange(Body parent, int id, EditorGroup group)
            : base(parent)
        {
            _id = id;
            RangeEditor = new GroupEditor(group);
        }

        /// <summary>
        /// Gets the EditableRange before the range in the body.
        /// </summary>
        public EditableRange Previous
        {
            get
            {
                // Navigation goes through the start markers in the body, so the result is
                // whichever range starts before this one, not one nested inside it.
                var prevStart = ParentBody.findPreviousContentByDoubleLinkedList<EditableRangeStart>(Start.Start);
                return prevStart == null ? null : (EditableRange)prevStart.Owner;
            }
        }

        /// <summary>
        /// Gets the EditableRange after the range in the body.
        /// </summary>
        public EditableRange Next
        {
            get
            {
                var nextStart = ParentBody.findNextContentByDoubleLinkedList<EditableRangeStart>(Start.Start);
                return nextStart == null ? null : (EditableRange)nextStart.Owner;
            }
        }

        /// <summary>
        /// Deletes this Editable Range. The content in this Editable Range is left intact.
        /// </summary>
        public override void Delete()
        {
            base.Delete();
            // The map entry is removed only after the base deletion has run.
            ResetState();
        }

        internal override ContentMark CreateStartMark(Body parent)
        {
            return new EditableRangeStart(parent, this);
        }

        internal override ContentMark CreateEndMark(Body parent)
        {
            return new EditableRangeEnd(parent, this);
        }

        internal override void Insert(ContentObject dest, InsertLocation insertLocation)
        {
            base.Insert(dest, insertLocation);
            // Re-registers the range in the body's map under its ID after it has been inserted;
            // Dictionary.Add throws if that ID is already registered.
            ClearState();
        }

        internal override void Insert(Section section, InsertLocation insertLocation)
        {
            base.Insert(section, insertLocation);
            ClearState();
        }

        /// <summary>
        /// The clone gets a fresh ID from the target body and a duplicated editor, so it never
        /// shares an ID or an editor instance with the source.
        /// </summary>
        internal EditableRange Clone(Body parent)
        {
            return new EditableRange(parent, parent.NextEditableRangeId(), RangeEditor.Duplicate())
            {
                StartDisplacedByCustomXml = StartDisplacedByCustomXml,
                EndDisplacedByCustomXml = EndDisplacedByCustomXml,
                FirstCoveredColumn = FirstCoveredColumn,
                LastCoveredColumn = LastCoveredColumn
            };
        }

        internal override void ClearState()
        {
            // This adds to the map, so it must not run twice for the same ID without a ResetState
            // in between.
            ParentBody.EditableRangeMap.Add(ID, this);
        }

        internal override void ResetState()
        {
            // Safe to call when the range is not registered.
            if (ParentBody.EditableRangeMap.ContainsKey(ID))
            {
                ParentBody.EditableRangeMap.Remove(ID);
            }
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", GetType().Name, Label);
        }

        /// <summary>
        /// Gets or sets whether the Editable Range Start has been moved outside custom XML elements that would otherwise surround it.
        /// </summary>
        public DisplacedByCustomXml StartDisplacedByCustomXml
        {
            get { return _startDisplacedByCustomXml; }
            set { _startDisplacedByCustomXml = value; }
        }

        /// <summary>
        /// Gets or sets whether the Editable Range End has been moved outside custom XML elements that would otherwise surround it.
        /// </summary>
        public DisplacedByCustomXml EndDisplacedByCustomXml
        {
            get { return _endDisplacedByCustomXml; }
            set { _endDisplacedByCustomXml = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the first column in a row that is affected by the range. Only applicable to EditableRange instances that represent tables. 
        /// </summary>
        public int FirstCoveredColumn
        {
            get { return _firstCoveredColumn; }
            set { _firstCoveredColumn = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the Last column in a row that is covered by the range. Only applicable to EditableRange instances that represent tables.
        /// </summary>
        public int LastCoveredColumn
        {
            get { return _lastCoveredColumn; }
            set { _lastCoveredColumn = value; }
        }

        /// <summary>
        /// Gets the RangeEditor that indicates who has permission to move their insertion point within the region of a document protected through Permissions.
        /// </summary>
        public RangeEditor RangeEditor { get; private set; }

        /// <summary>
        /// ID of a range.
        /// </summary>
        public int ID => _id;
    }
}
