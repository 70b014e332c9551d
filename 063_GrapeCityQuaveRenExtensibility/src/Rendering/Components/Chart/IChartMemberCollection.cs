/*
 * Countable chart member collection, read by enumeration or by position.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a ChartMember collection
    /// </summary>
    public interface IChartMemberCollection : IEnumerable<IChartMember>
    {       
        #region public
        #region properties
        /// <summary>
        /// Count
        /// </summary>
        int Count { get; }
        #endregion
        #endregion
        #region public

        #region indexer

        /// <summary>
        /// Only a getter exists, so callers read members by position but cannot replace them
        /// through this interface.
        /// </summary>
        IChartMember this[int index] { get; }

        #endregion indexer

        #endregion public
    }
}
