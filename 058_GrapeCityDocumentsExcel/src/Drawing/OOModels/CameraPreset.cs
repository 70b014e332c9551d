/*
 * Sixty-two camera presets numbered by declaration order from 0; inserting or reordering members
 * shifts every later value.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum CameraPreset
    {
        /// <summary>
        /// Legacy oblique presets take values 0 to 8, so legacyObliqueTopLeft is also the default.
        /// </summary>
        legacyObliqueTopLeft,
        legacyObliqueTop,
        legacyObliqueTopRight,
        legacyObliqueLeft,
        legacyObliqueFront,
        legacyObliqueRight,
        legacyObliqueBottomLeft,
        legacyObliqueBottom,
        legacyObliqueBottomRight,
        /// <summary>
        /// Legacy perspective presets take values 9 to 17.
        /// </summary>
        legacyPerspectiveTopLeft,
        legacyPerspectiveTop,
        legacyPerspectiveTopRight,
        legacyPerspectiveLeft,
        legacyPerspectiveFront,
        legacyPerspectiveRight,
        legacyPerspectiveBottomLeft,
        legacyPerspectiveBottom,
        legacyPerspectiveBottomRight,
        /// <summary>
        /// orthographicFront is 18; the eight plain isometric presets follow at 19 to 26.
        /// </summary>
        orthographicFront,
        isometricTopUp,
        isometricTopDown,
        isometricBottomUp,
        isometricBottomDown,
        isometricLeftUp,
        isometricLeftDown,
        isometricRightUp,
        isometricRightDown,
        /// <summary>
        /// Four off-axis groups of three members each occupy values 27 to 38.
        /// </summary>
        isometricOffAxis1Left,
        isometricOffAxis1Right,
        isometricOffAxis1Top,
        isometricOffAxis2Left,
        isometricOffAxis2Right,
        isometricOffAxis2Top,
        isometricOffAxis3Left,
        isometricOffAxis3Right,
        isometricOffAxis3Bottom,
        isometricOffAxis4Left,
        isometricOffAxis4Right,
        isometricOffAxis4Bottom,
        /// <summary>
        /// Eight oblique presets occupy 39 to 46; unlike the legacy oblique group, there is no
        /// front member.
        /// </summary>
        obliqueTopLeft,
        obliqueTop,
        obliqueTopRight,
        obliqueLeft,
        obliqueRight,
        obliqueBottomLeft,
        obliqueBottom,
        obliqueBottomRight,
        /// <summary>
        /// Fifteen perspective presets fill 47 to 61, ending with perspectiveRelaxedModerately.
        /// </summary>
        perspectiveFront,
        perspectiveLeft,
        perspectiveRight,
        perspectiveAbove,
        perspectiveBelow,
        perspectiveAboveLeftFacing,
        perspectiveAboveRightFacing,
        perspectiveContrastingLeftFacing,
        perspectiveContrastingRightFacing,
        perspectiveHeroicLeftFacing,
        perspectiveHeroicRightFacing,
        perspectiveHeroicExtremeLeftFacing,
        perspectiveHeroicExtremeRightFacing,
        perspectiveRelaxed,
        perspectiveRelaxedModerately
    }
}
