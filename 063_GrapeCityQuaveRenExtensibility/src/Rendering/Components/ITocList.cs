using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents a TocList for rendering.
    /// </summary>
    public interface ITocList : IList
    {
        #region public
        #region properties
        /// <summary>
        /// MaxLevel.
        /// </summary>
        [System.Obsolete("Use IStyle.MaxLevel")]
        int MaxLevel { get; }
        /// <summary>
        /// Levels.
        /// </summary>
        IItemCollection<ITocLevel> Levels { get; }

        #endregion
        #endregion
    }
}
