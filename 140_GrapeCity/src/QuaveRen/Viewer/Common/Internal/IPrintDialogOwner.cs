/*
 * Declares how a print dialog gets its owner window handle and its topmost state.
 */
using System;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    internal interface IPrintDialogOwner
    {
        void SetOwnerPrintDialog(IntPtr owner);

        bool TopMost { get; }
    }
}
