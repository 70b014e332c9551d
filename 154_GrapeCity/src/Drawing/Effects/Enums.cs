/*
 * Declares drawing-effect options: blend modes with fixed values 0 through 4, and preset shadow
 * placements numbered in order from 0.
 */
namespace GrapeCity.Drawing.Effects
{
    public enum BlendMode
    {
        Overlay=0,
        Multiply=1,
        Screen=2,
        Darken=3,
        Lighten = 4,
    }

    public enum PresetShadow
    {
        TopLeft,
        TopLeftLarge,
        BackLeftLongPerspective,
        BackRightLongPerspective,
        TopLeftDouble,
        BottomRightSmall,
        FrontLeftLongPerspective,
        FrontRightLongPerspective,
        OuterBox3D,
        InnerBox3D,
        BackCenterPerspective,
        TopRight,
        FrontBottom,
        BackLeftPerspective,
        BackRightPerspective,
        BottomLeft,
        BottomRight,
        FrontLeftPerspective,
        FrontRightPerspective,
        TopLeftSmall,
        /// <summary>
        /// Unspecified comes after the twenty named presets, so its value is 20.
        /// </summary>
        Unspecified

    }
}
