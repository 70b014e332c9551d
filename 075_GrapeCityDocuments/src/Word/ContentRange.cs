using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a range of content bounded by a start mark and an end mark, such as a bookmark,
    /// a comment, an editable range or a complex field. The marks are content objects in the
    /// document flow; the range itself is not.
    /// </summary>
    public abstract class ContentRange
    {
        private readonly Body _parentBody;
        private ContentMark _start;
        private ContentMark _end;

        /// <summary>
        /// The marks are created here, so a new range already has its Start and End, but they are
        /// placed in the document only when the range is inserted.
        /// </summary>
        internal ContentRange(Body parentBody)
        {
            _parentBody = parentBody;
            Label = BrabeVelDocument.NextId();
            RangeNode = new LinkedListNode<ContentRange>(this);
            _start = CreateStartMark(parentBody);
            _end = CreateEndMark(parentBody);
        }

        /// <summary>
        /// Gets the mark at the start of this range.
        /// </summary>
        [Navigation]
        public ContentMark Start { get => _start; internal set => _start = value; }

        /// <summary>
        /// Gets the mark at the end of this range.
        /// </summary>
        [Navigation]
        public ContentMark End { get => _end; internal set => _end = value; }

        /// <summary>
        /// Gets the body that contains this range.
        /// </summary>
        [Navigation]
        public Body ParentBody => _parentBody;

        /// <summary>
        /// Gets the document that contains this range.
        /// </summary>
        [Navigation]
        public DocumentBase Document => _parentBody.Document;

        /// <summary>
        /// Gets a new <see cref="Range"/> that spans the content between the start and end marks.
        /// </summary>
        public virtual Range GetRange()
        {
            return new Range(ParentBody, Start.Start, End.End);
        }

        /// <summary>
        /// Deletes this range. The content between its marks stays.
        /// </summary>
        public virtual void Delete()
        {
            Remove(true);
        }

        /// <summary>
        /// The identifier of this range; its marks take it as their Guid.
        /// </summary>
        internal string Label { get; private set; }

        internal LinkedListNode<ContentRange> RangeNode { get; private set; }

        internal abstract ContentMark CreateStartMark(Body body);

        internal abstract ContentMark CreateEndMark(Body body);

        internal void Insert(ContentObject content, InsertLocation? location = null)
        {
            Insert(content, location ?? InsertLocation.End);
        }

        /// <summary>
        /// Places both marks at the location relative to the content, the end mark right after the
        /// start mark, so the range starts out empty.
        /// </summary>
        internal virtual void Insert(ContentObject content, InsertLocation location)
        {
            Start.Insert(content, location);
            PlaceEndAfterStart();
        }

        internal void Insert(Section section, InsertLocation? location = null)
        {
            Insert(section, location ?? InsertLocation.End);
        }

        internal virtual void Insert(Section section, InsertLocation location)
        {
            Start.Insert(section, location);
            PlaceEndAfterStart();
        }

        /// <summary>
        /// Moves the end mark to the location relative to the content.
        /// </summary>
        internal void InsertEnd(ContentObject content, InsertLocation? location = null)
        {
            ParentBody.MarkerOrder.Remove(End.Start);
            End.Insert(content, location ?? InsertLocation.End);
        }

        /// <summary>
        /// Moves the end mark to the location relative to the section.
        /// </summary>
        internal void InsertEnd(Section section, InsertLocation? location = null)
        {
            ParentBody.MarkerOrder.Remove(End.Start);
            End.Insert(section, location ?? InsertLocation.End);
        }

        /// <summary>
        /// Moves the start mark next to the marker: before it, or after it when before is false.
        /// </summary>
        internal void SetStart(Marker marker, bool before)
        {
            MoveMark(Start, marker, before);
            ParentBody.MarkerOrder.AddRange(this);
        }

        /// <summary>
        /// Moves the end mark next to the marker: before it, or after it when before is false.
        /// </summary>
        internal void SetEnd(Marker marker, bool before)
        {
            MoveMark(End, marker, before);
        }

        internal virtual void ClearState()
        {
        }

        internal virtual void ResetState()
        {
        }

        internal virtual void Remove(bool update)
        {
            RemoveMarks(update);
        }

        /// <summary>
        /// Takes both marks out of the document flow and the range out of the body's range list.
        /// </summary>
        internal virtual void RemoveMarks(bool update)
        {
            var order = ParentBody.MarkerOrder;
            order.Remove(Start.Start);
            order.Remove(End.Start);
            order.RemoveRange(this);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}: {1}", GetType().Name, Label);
        }

        private void PlaceEndAfterStart()
        {
            var order = ParentBody.MarkerOrder;
            order.Remove(End.Start);
            order.InsertAfter(Start.Start, End.Start, false);
            End.ParentContent = Start.ParentContent;
            order.AddRange(this);
        }

        private void MoveMark(ContentMark mark, Marker marker, bool before)
        {
            var order = ParentBody.MarkerOrder;
            order.Remove(mark.Start);
            if (before)
                order.InsertBefore(marker, mark.Start, false);
            else
                order.InsertAfter(marker, mark.Start, false);
            mark.ParentContent = ParentBody.subcontentByDoubleLinkedList<ContentObject>(mark, null, false);
        }
    }
}
