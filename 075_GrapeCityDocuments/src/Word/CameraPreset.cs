/*
 * Names camera viewpoints as integer codes. Custom is -1, and the presets run without gaps from 0
 * to 61 in legacy oblique, legacy perspective, orthographic, isometric, oblique and perspective
 * groups.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CameraPreset
    {
        /// <summary>
        /// Custom sits below the preset range, so a zero-initialised value reads as
        /// LegacyObliqueTopLeft, not Custom.
        /// </summary>
        Custom = -1,
        LegacyObliqueTopLeft = 0,
        LegacyObliqueTop = 1,
        LegacyObliqueTopRight = 2,
        LegacyObliqueLeft = 3,
        LegacyObliqueFront = 4,
        LegacyObliqueRight = 5,
        LegacyObliqueBottomLeft = 6,
        LegacyObliqueBottom = 7,
        LegacyObliqueBottomRight = 8,
        LegacyPerspectiveTopLeft = 9,
        LegacyPerspectiveTop = 10,
        LegacyPerspectiveTopRight = 11,
        LegacyPerspectiveLeft = 12,
        LegacyPerspectiveFront = 13,
        LegacyPerspectiveRight = 14,
        LegacyPerspectiveBottomLeft = 15,
        LegacyPerspectiveBottom = 16,
        LegacyPerspectiveBottomRight = 17,
        /// <summary>
        /// OrthographicFront (18) is the only orthographic entry. It separates the legacy codes 0
        /// to 17 from the isometric codes 19 to 38.
        /// </summary>
        OrthographicFront = 18,
        IsometricTopUp = 19,
        IsometricTopDown = 20,
        IsometricBottomUp = 21,
        IsometricBottomDown = 22,
        IsometricLeftUp = 23,
        IsometricLeftDown = 24,
        IsometricRightUp = 25,
        IsometricRightDown = 26,
        IsometricOffAxis1Left = 27,
        IsometricOffAxis1Right = 28,
        IsometricOffAxis1Top = 29,
        IsometricOffAxis2Left = 30,
        IsometricOffAxis2Right = 31,
        IsometricOffAxis2Top = 32,
        IsometricOffAxis3Left = 33,
        IsometricOffAxis3Right = 34,
        IsometricOffAxis3Bottom = 35,
        IsometricOffAxis4Left = 36,
        IsometricOffAxis4Right = 37,
        IsometricOffAxis4Bottom = 38,
        /// <summary>
        /// The oblique codes 39 to 46 have no Front member, while the legacy oblique group has
        /// LegacyObliqueFront (4), so the two groups differ in size.
        /// </summary>
        ObliqueTopLeft = 39,
        ObliqueTop = 40,
        ObliqueTopRight = 41,
        ObliqueLeft = 42,
        ObliqueRight = 43,
        ObliqueBottomLeft = 44,
        ObliqueBottom = 45,
        ObliqueBottomRight = 46,
        /// <summary>
        /// The perspective codes 47 to 61 end the range, and any other integer cast to this type
        /// has no name.
        /// </summary>
        PerspectiveFront = 47,
        PerspectiveLeft = 48,
        PerspectiveRight = 49,
        PerspectiveAbove = 50,
        PerspectiveBelow = 51,
        PerspectiveAboveLeftFacing = 52,
        PerspectiveAboveRightFacing = 53,
        PerspectiveContrastingLeftFacing = 54,
        PerspectiveContrastingRightFacing = 55,
        PerspectiveHeroicLeftFacing = 56,
        PerspectiveHeroicRightFacing = 57,
        PerspectiveHeroicExtremeLeftFacing = 58,
        PerspectiveHeroicExtremeRightFacing = 59,
        PerspectiveRelaxed = 60,
        PerspectiveRelaxedModerately = 61,
    }
#pragma warning restore 1591
}
