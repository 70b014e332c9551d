using System;

namespace GrapeCity.QuaveRen.Design.Services
{
    /// <summary>
    /// Interface to check if all commands are enabled or disabled in current context.
    /// </summary>
    internal interface ICommandsStatusService
    {
        /// <summary>
        /// Paired with CommandsStateChanged, whose plain EventArgs carry no state.
        /// </summary>
        void InvalidateCommandsState();
        event EventHandler CommandsStateChanged;
    }
}
