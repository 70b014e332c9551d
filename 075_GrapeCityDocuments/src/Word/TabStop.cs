using GrapeCity.Documents.Core;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a tab stop.
    /// </summary>
    public class TabStop : FormattingBag
    {
        private float _pos;
        private bool _deleted;

        /// <summary>
        /// The position is kept in a field and not in the store, and it also forms BaseKey.
        /// </summary>
        internal TabStop(IFormattingSource2 bag, string rootKey, float position) :
            base(bag, rootKey)
        {
            // Position is assigned after the base constructor runs, so BaseKey reads 0 while the
            // base constructor executes.
            Position = position;
        }

        /// <summary>
        /// Gets or sets the tab-stop alignment.
        /// </summary>
        public TabStopAlignment Alignment
        {
            get { return GetPropertyFormatting<TabStopAlignment>(TabStopAlignment.Left); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectAlignment
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectAlignment)); }
        }
        internal TabStopAlignment DirectAlignment
        {
            // Reads the direct alignment under the "DirectAlignment" name even though this member
            // is called HasAnyFormatting and hides the base member.
            get { return GetDirectPropertyFormatting<TabStopAlignment>(TabStopAlignment.Left, "DirectAlignment"); }
        }

        /// <summary>
        /// Gets a value indicating whether this tab stop is to be removed when the format is applied.
        /// </summary>
        [Navigation]
        public bool IsClear
        {
            // Clear is stored as an alignment value, so a cleared stop marks its tab position for
            // removal rather than setting an alignment.
            get { return Alignment == TabStopAlignment.Clear; }
        }

        internal override object GetFormattingSource(string propName)
        {
            switch (propName)
            {
                case nameof(IsClear):
                    // IsClear is derived from Alignment, so its source is Alignment's source.
                    return base.GetFormattingSource(nameof(Alignment));
                case nameof(Position):
                    // Position is not stored as a property, so its source is looked up through the
                    // root key.
                    return base.GetFormattingSource(RootKey, true);
                default:
                    return base.GetFormattingSource(propName);
            }
        }

        /// <summary>
        /// Gets or sets the tab leader.
        /// </summary>
        public TabStopLeader Leader
        {
            get { return GetPropertyFormatting<TabStopLeader>(TabStopLeader.None); }
            set { SetPropertyFormatting(value); }
        }

        internal bool HasDirectLeader
        {
            get { return HasDirectPropertyFormatting(nameof(HasDirectLeader)); }
        }
        internal TabStopLeader DirectLeader
        {
            get { return GetDirectPropertyFormatting<TabStopLeader>(TabStopLeader.None); }
        }

        /// <summary>
        /// Gets the position of this tab stop.
        /// </summary>
        public float Position
        {
            get { return _pos; }
            private set { _pos = value; }
        }

        /// <summary>
        /// True for a tab stop that only stands for a default position (not set directly); such
        /// stops are not written and cannot be deleted.
        /// </summary>
        internal bool IsDefaultTabStop { get; set; }

        internal bool Deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        internal List<AdjustValueCollection> UnparsedXml
        {
            get { return GetPropertyFormatting<List<AdjustValueCollection>>(null); }
            set { SetPropertyFormatting(value); }
        }

        /// <summary>
        /// The invariant culture keeps the key the same on every locale; for example, 36.5 always
        /// becomes "36.5" and never "36,5".
        /// </summary>
        protected internal override string BaseKey => Position.ToString(CultureInfo.InvariantCulture);

        internal TabStop Clone(IFormattingSource2 bag, string rootKey)
        {
            // The clone gets the same position and therefore the same BaseKey.
            var ret = new TabStop(bag, rootKey, Position);
            CopyFormattingsTo(bag);
            return ret;
        }
    }
}
