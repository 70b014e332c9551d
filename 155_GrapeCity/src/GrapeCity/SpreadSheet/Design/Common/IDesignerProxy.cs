/*
 * Declares a COM-visible interface with a fixed GUID that passes a command's sender and arguments
 * on to an implementer.
 */
using mscoree;
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace GrapeCity.SpreadSheet.Design.Common
{
    [ComVisible(true)]
    [Guid("45BBA6F8-9AC3-4295-A5C1-3FC830ADB314")]
    public interface IDesignerProxy
    {
        void InvokeCommand(object sender, GlobalCommandExecutedEventArgs e);
    }
}
