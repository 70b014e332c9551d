/*
 * Declares a call that invalidates command state and an event that reports the state has changed.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Services
{
    internal interface ICommandsStatusService
    {
        void InvalidateCommandsState();
        event EventHandler CommandsStateChanged;
    }
}
