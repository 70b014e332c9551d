/*
 * Thirty system colors numbered by declaration order, from scrollBar at 0 through menuBar at 29.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal enum SystemColor
    {
        scrollBar,
        background,
        activeCaption,
        inactiveCaption,
        menu,
        windowFrame,
        menuText,
        captionText,
        activeBorder,
        inactiveBorder,
        appWorkspace,
        highlight,
        highlightText,
        btnFace,
        btnShadow,
        grayText,
        btnText,
        inactiveCaptionText,
        btnHighlight,
        /// <summary>
        /// Item3dDkShadow at 19 and Item3dLight at 20 carry a capitalized prefix, so their ToString
        /// text breaks the lower-camel form the other names follow.
        /// </summary>
        Item3dDkShadow,
        Item3dLight,
        infoText,
        infoBk,
        hotLight,
        window,
        gradientActiveCaption,
        windowText,
        gradientInactiveCaption,
        menuHighlight,
        menuBar
    }
}
