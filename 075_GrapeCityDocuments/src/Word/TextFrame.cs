using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word {
    /// <summary>
    /// Represents a frame containing text.
    /// </summary>
    public class TextFrame : ContentObject,
        IBrowsable<TextFrame> {

        #region Fields(Non-Public)
        private Range _detachedContent;
        private ushort _id;
        private List<LinkedTextFrame> _linkedFrames;
        private AdjustValueCollection _formatting;
        #endregion

        #region Constructors
        internal TextFrame(Body parent)
            : base(parent) {
            _id = 0;
        }
        #endregion

        #region Properties

        #region Previous / Next API
        /// <summary>
        /// Gets the previous TextFrame in this document.
        /// </summary>
        [Navigation]
        public TextFrame Previous {
            get { return ParentBody.findPreviousContentByDoubleLinkedList<TextFrame>(Start, null, MarkerType.Start); }
        }
        /// <summary>
        /// Gets the next TextFrame in this document.
        /// </summary>
        [Navigation]
        public TextFrame Next {
            get { return ParentBody.findNextContentByDoubleLinkedList<TextFrame>(Start, null, MarkerType.Start); }
        }
        #endregion // Previous / Next API

        /// <summary>
        /// Gets the id of the text frame.
        /// </summary>
        public ushort ID {
            get {
                // The first read of an unset id allocates one from the document's text frame pool.
                if (_id == 0)
                    ID = NextFreeId();
                return _id;
            }
            internal set {
                // A non-zero id equal to the current one is a no-op; linked frames reuse an id
                // through this check.
                if (_id == value && value != 0)
                    return;

                if (_id != 0)
                    ParentBody.Document.UshortIds.Remove(_id);

                // An id already present in the pool is replaced with the next free one, so ids
                // stay unique per document.
                _id = ParentBody.Document.UshortIds.Contains(value) ? NextFreeId() : value;
                ParentBody.Document.UshortIds.Add(_id);
            }
        }

        /// <summary>
        /// Gets the parent shape.
        /// </summary>
        public Shape ParentShape {
            get { return ParentContent as Shape; }
        }

        /// <summary>
        /// Gets the format of the this TextFrame.
        /// </summary>
        public TextFrameFormat Format {
            get { return ParentShape.TextBodyFormat; }
        }

        /// <summary>
        /// Gets the contained linked text frames.
        /// </summary>
        public IReadOnlyList<LinkedTextFrame> LinkedTextFrames {
            get {
                if (LinkedFrames == null)
                    LinkedFrames = new List<LinkedTextFrame>();
                return LinkedFrames;
            }
        }
        #endregion

        #region Textframe API

        /// <summary>
        /// Add a new paragraph to the end of the text frame.
        /// </summary>
        /// <returns></returns>
        public Paragraph AddParagraph() {
            return GetRange().Paragraphs.Add();
        }
        /// <summary>
        /// Add a new paragraph to the end of the text frame.
        /// </summary>
        /// <param name="text">Paragraph text.</param>
        /// <returns></returns>
        public Paragraph AddParagraph(string text) {
            return GetRange().Paragraphs.Add(text);
        }
        /// <summary>
        /// Add a new paragraph to the end of the text frame.
        /// </summary>
        /// <param name="style">Paragraph style</param>
        /// <returns></returns>
        public Paragraph AddParagraph(Style style) {
            return GetRange().Paragraphs.Add(style);
        }
        /// <summary>
        /// Add a new paragraph to the end of the text frame.
        /// </summary>
        /// <param name="text">Paragraph text.</param>
        /// <param name="style">Paragraph style</param>
        /// <returns></returns>
        public Paragraph AddParagraph(string text, Style style) {
            return GetRange().Paragraphs.Add(text, style);
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <returns></returns>
        public Table AddTable() {
            return GetRange().Tables.Add();
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <param name="style">Table style</param>
        /// <returns></returns>
        public Table AddTable(Style style) {
            return GetRange().Tables.Add(style);
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <param name="columns">Column count</param>
        /// <param name="rows">Row count</param>
        /// <returns></returns>
        public Table AddTable(int columns, int rows) {
            return GetRange().Tables.Add(columns, rows);
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <param name="columns">Column count</param>
        /// <param name="rows">Row count</param>
        /// <param name="style">Table style</param>
        /// <returns></returns>
        public Table AddTable(int columns, int rows, Style style) {
            return GetRange().Tables.Add(columns, rows, style);
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <param name="texts">Cell texts</param>
        /// <returns></returns>
        public Table AddTable(string[][] texts) {
            return GetRange().Tables.Add(texts, null);
        }
        /// <summary>
        /// Add a new table to the end of the text frame.
        /// </summary>
        /// <param name="texts">Cell texts</param>
        /// <param name="style">Table style</param>
        /// <returns></returns>
        public Table AddTable(string[][] texts, Style style) {
            return GetRange().Tables.Add(texts, style);
        }
        /// <summary>
        /// Add a new content control to the text frame.
        /// </summary>
        /// <param name="type">ContentControl type.</param>
        /// <param name="fillContent">Specifies whether the content of the new control is filled
        /// with the currently selected content and text. Must be false for Group content control type.</param>
        /// <returns></returns>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true) {
            return GetRange().ContentControls.Add(type, fillContent);
        }
        #endregion


        #region fields(Non-Public)

        private static readonly Type[] _allowedParentTypes = new Type[] {
            typeof(Shape)
        };
        #endregion

        #region Non-Public Members
        internal override ContentKind ContentKind {
            get {
                return ContentKind.Table2;
            }
        }

        internal override Type[] AllowedParentTypes => _allowedParentTypes;

        internal override bool IsSplittable => false;

        internal override ContentObject Split2() { return this; }

        internal override ContentCategory ParentRelation {
            get { return ContentCategory.Container; }
        }

        #region Copy

        internal override ContentObject Clone(Body parent) {
            // Assigning ID here goes through the setter, so the clone gets a fresh id when the
            // original's id is still registered.
            TextFrame textFrame = new TextFrame(parent) { ID = ID };

            // The linked list is copied shallowly; its entries still refer to the original frame.
            textFrame.LinkedFrames = LinkedFrames?.ToList();

            textFrame.Formatting = Formatting?.Clone();
            return textFrame;
        }
        internal override void OnDetached() {
            // Content is saved only when linked frames exist to receive it and the frame is not
            // empty; Start.Next and End.Previous leave out the frame's own markers.
            if (LinkedFrames != null && LinkedFrames.Count != 0 && !GetRange().IsEmpty) {
                using (PersistentRange range = ParentBody.GetPersistentRange(Start.Next, End.Previous)) {
                    _detachedContent = Document.Document.CopyRange(range, FormattingCopyStrategy.Copy, false);
                }
            }
            base.OnDetached();
        }
        #endregion

        internal override void Remove(bool pureDelete) {
            if (pureDelete)
                OnDetached();
            ParentBody.Document.UshortIds.Remove(ID);

            TextFrame sharedTextFrame = null;

            //prepare new shared TextFrame
            if (LinkedFrames != null && LinkedFrames.Count != 0) {
                LinkedTextFrame firstLinkedTextFrame = LinkedFrames[0];
                Shape ps = firstLinkedTextFrame.ParentShape;
                // The first linked frame is deleted before the new frame is added, so its shape
                // can take a text frame.
                firstLinkedTextFrame.Delete();

                sharedTextFrame = ps.AddTextFrame(null, null);
                sharedTextFrame.ID = ID;
                sharedTextFrame.LinkedFrames = LinkedFrames;
                foreach (LinkedTextFrame ltf in LinkedFrames) {
                    ltf.TextFrame = sharedTextFrame;
                }
            }

            //invoke base method
            base.Remove(pureDelete);

            //update new shared TextFrame content
            if (_detachedContent != null && sharedTextFrame != null)
                _detachedContent.CopyTo(sharedTextFrame.GetRange(),
                    InsertLocation.End, FormattingCopyStrategy.Copy);
        }

        internal void InsertLinkedFrame(LinkedTextFrame ltf) {
            if (LinkedFrames == null)
                LinkedFrames = new List<LinkedTextFrame>();

            // Index is 1-based; it must lie in 1 to count+1, the range IsValidLinkIndex accepts,
            // or the insert throws.
            ltf.LinkIndex = ID;
            ltf.TextFrame = this;
            LinkedFrames.Insert(ltf.Index - 1, ltf);

            // Set indexes for the ltfs after the inserted one
            for (int i = ltf.Index; i < LinkedFrames.Count; i++) {
                LinkedFrames[i].Index = (ushort)(i + 1);
            }
        }

        internal ushort NextLinkIndex() {
            if (LinkedFrames == null)
                return 1;
            return (ushort)(LinkedFrames.Count() + 1);
        }

        internal bool IsValidLinkIndex(int index) {
            if (LinkedFrames == null)
                return index == 1;
            return index > 0 && index <= (LinkedFrames.Count() + 1);
        }

        internal void RemoveLinkedFrame(LinkedTextFrame ltf) {
            // Remove the ltf and then update the indexes if necessary
            var index = LinkedFrames.IndexOf(ltf);
            if (index == -1)
                return;

            LinkedFrames.RemoveAt(index);
            // Later entries move down to stay contiguous; removing index 2 of [1, 2, 3] leaves [1,
            // 2].
            for (int i = index; i < LinkedFrames.Count; i++) {
                LinkedFrames[i].Index = (ushort)(i + 1);
            }
        }

        internal List<LinkedTextFrame> LinkedFrames { get => _linkedFrames; set => _linkedFrames = value; }

        internal AdjustValueCollection Formatting { get => _formatting; set => _formatting = value; }
        #endregion

        #region Private Members
        internal ushort NextFreeId() {
            // Search starts just above the pool size. With ids {1, 3}, 3 is tried, found, and 4 is
            // returned. The cast means that, with 65535 or more ids, the value wraps.
            ushort id = (ushort)ParentBody.Document.UshortIds.Count;
            HashSet<ushort> idList;
            do {
                idList = ParentBody.Document.UshortIds;
                id = (ushort)(id + 1);
            } while (idList.Contains(id));

            return id;
        }

        internal static void RelinkAll(Body body) {
            Dictionary<ushort, Tuple<TextFrame, List<LinkedTextFrame>>> tfIdPair =
                new Dictionary<ushort, Tuple<TextFrame, List<LinkedTextFrame>>>();

            //Add ltf ids to hashset
            foreach (Shape item in body.Shapes) {
                if (item.TextFrame != null) {
                    var id = item.TextFrame.ID;
                    // Groups shapes by frame id: a real frame and the linked frames sharing its id
                    // end up in one entry, whichever is seen first.
                    if (!tfIdPair.ContainsKey(id)) {
                        List<LinkedTextFrame> list = new List<LinkedTextFrame>();
                        tfIdPair.Add(id, new Tuple<TextFrame, List<LinkedTextFrame>>(item.TextFrame, list));
                    }
                    else {
                        var tuple = tfIdPair[id];
                        tfIdPair[id] = new Tuple<TextFrame, List<LinkedTextFrame>>(item.TextFrame, tuple.Item2);
                    }
                }
                else if (item.LinkedTextFrame != null) {
                    var id = item.LinkedTextFrame.LinkIndex;
                    if (!tfIdPair.ContainsKey(id)) {
                        List<LinkedTextFrame> list = new List<LinkedTextFrame>();
                        list.Add(item.LinkedTextFrame);
                        tfIdPair.Add(id, new Tuple<TextFrame, List<LinkedTextFrame>>(null, list));
                    }
                    else {
                        tfIdPair[id].Item2.Add(item.LinkedTextFrame);
                    }
                }
            }

            foreach (var tuple in tfIdPair.Values) {
                TextFrame sharedTf = tuple.Item1;
                // Linked frames are renumbered 1..n in order of their stored Index.
                var ltfList = tuple.Item2.OrderBy(it => it.Index).ToList();

                //Update order of ltf in a shared tf and set reference storage shared tf
                for (int i = 0; i < ltfList.Count; i++) {
                    LinkedTextFrame item1 = ltfList[i];
                    item1.Index = (ushort)(i + 1);
                    item1.TextFrame = sharedTf;
                }
                // Throws when linked frames reference an id with no real frame, since sharedTf is
                // then null.
                sharedTf.LinkedFrames = ltfList;
            }
        }

        #endregion
    }
}
