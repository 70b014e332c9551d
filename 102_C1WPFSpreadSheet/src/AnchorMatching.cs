
/*
 * Pairs an anchor on a fixed element with an anchor on a movable element, comparing by value so
 * two pairs match only when both anchors match.
 */
namespace C1.WPF.SpreadSheet
{
    public struct AnchorMatching
    {
        #region Public properties
        public Anchor FixedElementAnchor { get; set; }
        public Anchor MoveableElementAnchor { get; set; }
        #endregion

        #region Overriden methods
        public override bool Equals(object obj)
        {
            // Null or any other type gives false before the unboxing cast below.
            if (!(obj is AnchorMatching))
                return false;
            var anchorMatching = (AnchorMatching) obj;
            return anchorMatching.FixedElementAnchor == FixedElementAnchor &&
                anchorMatching.MoveableElementAnchor == MoveableElementAnchor;
        }

        public override int GetHashCode()
        {
            // Combines both hashes with bitwise OR, so a pair and its swapped pair hash alike
            // though Equals tells them apart.
            return FixedElementAnchor.GetHashCode() | MoveableElementAnchor.GetHashCode();
        }
        #endregion

        #region Operators
        public static bool operator ==(AnchorMatching am1, AnchorMatching am2)
        {
            // Delegates to Equals, which boxes am2.
            return am1.Equals(am2);
        }

        public static bool operator !=(AnchorMatching am1, AnchorMatching am2)
        {
            // Built on == so both operators always agree.
            return !(am1 == am2);
        }
        #endregion
    }
}
