/*
 * Window-positioning flags with the Win32 SetWindowPos bit values, combined with bitwise OR.
 */
using System;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    [Flags]
    internal enum SWP_Flags
    {
        /// <summary>
        /// DRAWFRAME and FRAMECHANGED share bit 32, and NOOWNERZORDER and NOREPOSITION share 512,
        /// so either name sets the same bit.
        /// </summary>
        SWP_DRAWFRAME = 32,
        SWP_FRAMECHANGED = 32,
        SWP_HIDEWINDOW = 128,
        SWP_NOACTIVATE = 16,
        SWP_NOMOVE = 2,
        SWP_NOOWNERZORDER = 512,
        SWP_NOREPOSITION = 512,
        SWP_NOSIZE = 1,
        SWP_NOZORDER = 4,
        SWP_SHOWWINDOW = 64,
    }
}
