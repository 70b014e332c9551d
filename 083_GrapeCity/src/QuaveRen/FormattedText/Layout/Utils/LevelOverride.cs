using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    /// <summary>
    /// The LevelOverride is just a struct holding the embedding level and the directional override status for a character.  See BiDi UAX-9 for more info.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
    internal struct LevelOverride
    {
        /// <summary>
        /// Plain mutable value type: the Level setter on a copy held in an array or returned from a
        /// property changes only that copy, not the stored element.
        /// </summary>
        private int _embeddingLevel;
        private DirectionalOverrideStatus _overrideStatus;

        /// <summary>
        /// No range check is done on level; callers supply the embedding level as computed.
        /// </summary>
        public LevelOverride(int level, DirectionalOverrideStatus overrideStatus)
        {
            _embeddingLevel = level;
            _overrideStatus = overrideStatus;
        }

        public int Level { get { return _embeddingLevel; } set { _embeddingLevel = value; } }

        public DirectionalOverrideStatus OverrideStatus { get { return _overrideStatus; } set { _overrideStatus = value; } }
    }
}
