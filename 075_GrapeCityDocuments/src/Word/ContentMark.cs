/*
 * A content mark is a content object tied to a ContentRange: Attach stores the range as Owner and
 * copies its Label into Guid. Marks may sit only under the listed parent types and control levels.
 * Public deletion throws, and removal happens only when forced.
 */
namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// 内容标记。
    /// </summary>
    public class ContentMark : Word.ContentObject
    {
        private ContentRange owner;

        /// <summary>
        /// Shared by every instance through AllowedParentTypes.
        /// </summary>
        static readonly System.Type[] allowedParentTypes = new System.Type[]
        {
            typeof(Body),
            typeof(Table),
            typeof(Row),
            typeof(Cell),
            typeof(Paragraph),
            typeof(SimpleField),
            typeof(Hyperlink),
            typeof(ContentControl),
            typeof(ControlContent),
            typeof(BidirectionalOverride),
            typeof(TextFrame),
            typeof(OMathParagraph),
            typeof(OMath),
            typeof(OMathElement)
        };
        static readonly Word.ContentControlLevel[] allowedControlLevels = new Word.ContentControlLevel[]
        {
            ContentControlLevel.Block,
            ContentControlLevel.Row,
            ContentControlLevel.Cell,
            ContentControlLevel.Inline
        };

        /// <summary>
        /// A null range leaves Owner null until Attach is called, as with clones.
        /// </summary>
        internal ContentMark(Word.Body body, ContentRange range) : base(body, true)
        {
            if (range != null)
            {
                Attach(range);
            }
        }

        /// <summary>
        /// 内容标记关联的范围。
        /// </summary>
        public ContentRange Owner
        {
            get
            {
                return owner;
            }
            private set
            {
                owner = value;
            }
        }

        /// <summary>
        /// 内容标记对象不支持删除。
        /// </summary>
        public override void Delete() => throw new System.NotSupportedException(GrapeCity.Documents.Core.LocalizedMessages.Message007);

        internal override System.Type[] AllowedParentTypes => allowedParentTypes;

        internal override ContentControlLevel[] AllowedControlLevels => allowedControlLevels;

        /// <summary>
        /// The clone is unattached and has no Owner until Attach is called on it.
        /// </summary>
        internal override ContentObject Clone(Body body) => new ContentMark(body, null);

        /// <summary>
        /// A non-forced removal does nothing, so the mark stays in place; only force reaches the
        /// base removal.
        /// </summary>
        internal override void Remove(bool force)
        {
            if (force)
            {
                base.Remove(true);
            }
        }

        internal virtual bool IsAnchored => true;

        /// <summary>
        /// Replaces any previous owner; a null range throws at range.Label after Owner has already
        /// been set to null.
        /// </summary>
        internal void Attach(Word.ContentRange range)
        {
            Owner = range;
            Guid = range.Label;
        }
    }
}
