using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
    /// <summary>
    /// Represents a collection of matrix members.
    /// </summary>
    public interface IMatrixMemberCollection : IEnumerable<IMatrixMember>, IEnumerable
    {
        /// <summary>
        /// Gets the member at the given index.
        /// </summary>
        IMatrixMember this[int index] { get; }

        /// <summary>
        /// Gets the number of members.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the index of the given member.
        /// </summary>
        /// <param name="member">The member to look for.</param>
        int GetIndexOf(IMatrixMember member);
    }
}
