/*
 * Wraps the regex match, group and capture behind a find result and gives them value equality, so
 * two instances holding the same three objects compare and hash alike.
 */
using System;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents pattern matching details, which allows to get matched groups/captures.
    /// </summary>
    public sealed class MatchDetails : IEquatable<MatchDetails>
    {
        /// <summary>
        /// The arguments are stored as given, with no null checks.
        /// </summary>
        internal MatchDetails(Match match, Group group, Capture capture)
        {
            Capture = capture;
            Group = group;
            Match = match;
        }

        /// <summary>
        /// The capture returned by <see cref="https://docs.microsoft.com/en-us/dotnet/api/system.text.regularexpressions.capture"></see>.
        /// </summary>
        public Capture Capture { get; private set; }

        /// <summary>
        /// The group returned by <see cref="https://docs.microsoft.com/en-us/dotnet/api/system.text.regularexpressions.group"></see>.
        /// </summary>
        public Group Group { get; private set; }

        /// <summary>
        /// The match returned by <see cref="https://docs.microsoft.com/en-us/dotnet/api/system.text.regularexpressions.match"></see>.
        /// </summary>
        public Match Match { get; private set; }
        #region EqualsAndHashCode
        public bool Equals(MatchDetails rhs)
        {
            if (object.ReferenceEquals(this, rhs))
                return true;

            if (rhs is null)
                return false;

            // Compares the three members pairwise through ValueTuple equality, which uses each
            // member's default Equals.
            return (Capture, Group, Match).Equals((rhs.Capture, rhs.Group, rhs.Match));
        }

        public override bool Equals(object rhs)
        {
            // Any object that is not a MatchDetails casts to null, so it compares unequal.
            return Equals(rhs as MatchDetails);
        }

        public override int GetHashCode()
        {
            // Hashes the same tuple that Equals compares, so equal instances get equal hash codes.
            return (Capture, Group, Match).GetHashCode();
        }

        public static bool operator ==(MatchDetails lhs, MatchDetails rhs)
        {
            // A null left side equals only a null right side. Otherwise Equals handles a null
            // right side.
            if (lhs is null)
            {
                return rhs is null;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(MatchDetails lhs, MatchDetails rhs)
        {
            return !(lhs == rhs);
        }
        #endregion EqualsAndHashCode
    }
}
