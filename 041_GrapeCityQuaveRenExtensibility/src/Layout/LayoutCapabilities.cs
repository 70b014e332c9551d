using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Flags that denote layout manager capabilities.
    /// </summary>
    [Flags]
    public enum LayoutCapabilities
    {
        /// <summary>
        /// Manager is not capable of anything.
        /// </summary>
        None = 0,

        /// <summary>
        /// Layout result can become smaller in the vertical dimension.
        /// </summary>
        CanShrinkVertically = 1,

        /// <summary>
        /// Layout result can become smaller in the horizontal dimension.
        /// </summary>
        CanShrinkHorizontally = 2,

        /// <summary>
        /// Layout result can become larger in the vertical dimension.
        /// </summary>
        CanGrowVertically = 4,

        /// <summary>
        /// Layout result can become larger in the horizontal dimension.
        /// </summary>
        CanGrowHorizontally = 8,

        /// <summary>
        /// Layout result can split into two in the vertical dimension.
        /// </summary>
        CanSplitVertically = 16,

        /// <summary>
        /// Layout result can split into two in the horizontal dimension.
        /// </summary>
        CanSplitHorizontally = 32
    }
}
