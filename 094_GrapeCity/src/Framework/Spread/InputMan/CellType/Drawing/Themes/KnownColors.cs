/*
 * Lists the color keys handed to ColorTableHelper.FromKnownColor, which passes the chosen value
 * through reflection to an internal method of ProfessionalColorTable. Members have no explicit
 * values, so declaration order numbers them 0 through 34.
 */
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
    /// <summary>
    /// Defines values that specify constants defined by the system that can be used when rendering. 
    /// </summary>
    internal enum KnownColors
    {
        /// <summary>
        /// First member, value 0; inserting or reordering members shifts every later value.
        /// </summary>
        msocbvcrCBBorder,

        msocbvcrCBCtlBkgd,

        msocbvcrCBCtlBkgdDisabled,

        msocbvcrCBCtlBkgdGradientBegin,

        msocbvcrCBCtlBkgdGradientEnd,

        msocbvcrCBCtlBkgdGradientMiddle,

        msocbvcrCBCtlBkgdMouseDown,

        msocbvcrCBCtlBkgdMouseOver,

        msocbvcrCBCtlBkgdPressed,

        msocbvcrCBCtlBkgdSelGradientBegin,

        msocbvcrCBCtlBkgdSelGradientEnd,

        msocbvcrCBCtlText,

        msocbvcrCBCtlTextDisabled,

        msocbvcrCBCtlTextMouseDown,

        msocbvcrCBCtlTextMouseOver,

        msocbvcrCBCtlTextPressed,

        msocbvcrCBDkFrame,

        msocbvcrCBFloatingBkgd,

        msocbvcrCBFloatingBorder,

        msocbvcrCBGripper,

        msocbvcrCBGripperBorder,

        msocbvcrCBLtFrame,

        msocbvcrCBMenuBkgd,

        msocbvcrCBMenuIconBkgd,

        msocbvcrCBMenuIconBkgdDropped,

        msocbvcrCBMenuIconBkgdSelected,

        msocbvcrCBMenuIconBkgdSelectedDropped,

        msocbvcrCBMenuSelBkgd,

        msocbvcrCBMenuSelBorder,

        msocbvcrCBMenuSplitArrow,

        msocbvcrCBOptionsGripper,

        msocbvcrCBSelectedMenuBorder,

        msocbvcrCBShadow,

        msocbvcrCBSplitterLine,

        /// <summary>
        /// Last member, value 34.
        /// </summary>
        msocbvcrCBSplitterYieldToColor
    }
}
