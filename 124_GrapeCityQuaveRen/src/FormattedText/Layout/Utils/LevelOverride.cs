/*
 * Holds an embedding level together with the directional override status that applies at it, for
 * attaching to scanned characters.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout.Utils
{
    internal struct LevelOverride
    {
        public int Level;
        public DirectionalOverrideStatus OverrideStatus;

        public LevelOverride(int level, DirectionalOverrideStatus overrideStatus)
        {
            Level = level;
            OverrideStatus = overrideStatus;
        }
    }
}
