using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a standard tab.
    /// </summary>
    public class Tab : Text
    {
        private TabAlignment _alignment;
        private TabLeader _leader;
        private TabRelativeTo _relativeTo;

        internal Tab(Body body) : this(body, TabAlignment.Left)
        {
        }

        internal Tab(Body body, TabAlignment alignment)
            : this(body, alignment, TabLeader.None, TabRelativeTo.Indent)
        {
        }

        /// <summary>
        /// The text is a single tab character; alignment, leader and anchor are kept separately and
        /// take part in comparison and cloning.
        /// </summary>
        internal Tab(Body body, TabAlignment alignment, TabLeader leader, TabRelativeTo relativeTo)
            : base(body, '\t'.ToString(CultureInfo.InvariantCulture), false)
        {
            Alignment = alignment;
            Leader = leader;
            RelativeTo = relativeTo;
        }

        /// <summary>
        /// Gets or sets a <see cref="TabAlignment"/> value representing the custom tab stop's alignment with just the specified text.
        /// </summary>
        public TabAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="TabLeader"/> value representing the custom tab stop's leader character.
        /// </summary>
        public TabLeader Leader
        {
            get { return _leader; }
            set { _leader = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="TabRelativeTo"/> value representing the position that the custom tab stop is relative to.
        /// </summary>
        public TabRelativeTo RelativeTo
        {
            get { return _relativeTo; }
            set { _relativeTo = value; }
        }

        /// <inheritdoc/>
        public override string Value
        {
            get { return base.Value; }
            set { throw new IsReadOnlyException(); }
        }

        /// <summary>
        /// Not supported. Split a <see cref="Tab"/> is not possible.
        /// </summary>
        public override Text Split(int position)
        {
            throw new ContentNotSplittableException();
        }

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.Tab;

        internal override ContentObject Split2()
        {
            throw new ContentNotSplittableException();
        }

        internal override ContentObject Clone(Body newParent)
        {
            Tab tc = new Tab(newParent);
            tc.PreserveSpace = PreserveSpace;
            tc.Alignment = Alignment;
            tc.Leader = Leader;
            tc.RelativeTo = RelativeTo;
            if (Value != null)
            {
                tc.SetValue(Value);
            }
            return tc;
        }

        internal override bool MatchesStructure(ContentObject other)
        {
            // Assumes other is a Tab; alignment, leader and relative anchor must all match before
            // the base comparison.
            Tab t = other as Tab;
            if (Alignment != t.Alignment)
            {
                return false;
            }
            if (Leader != t.Leader)
            {
                return false;
            }
            if (RelativeTo != t.RelativeTo)
            {
                return false;
            }
            return base.MatchesStructure(t);
        }

    }
}
