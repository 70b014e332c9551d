/*
 * Pairs a region flag with an index array; the constructor keeps the caller's array reference, so
 * later changes to that array show here.
 */
using GrapeCity.Enterprise.Data.Common.IO.Serialization;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
    /// <summary>
    /// Region path item
    /// </summary>
    internal struct PathItem
    {
        internal bool IsRegion;
        internal int[] Indexes;

        internal PathItem(bool isRegion, int[] indexes)
        {
            this.IsRegion = isRegion;
            this.Indexes = indexes;
        }
    }
}
