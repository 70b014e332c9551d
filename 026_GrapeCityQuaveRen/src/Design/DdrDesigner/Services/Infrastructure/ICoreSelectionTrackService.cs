using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    /// <summary>
    /// Underpinning interface for our selection service. This is internal, but is visible to
    /// the rest of the code to be able to read the LogicalSelection and force the service to
    /// reflect the physical selection.
    /// </summary>
    public interface ICoreSelectionTrackService : ISelectionService
    {
        /// <summary>
        /// Controls the selection currently shown in the control shell.
        /// </summary>
        /// <remarks><para>
        /// Don't set the logical selection unless you're controlling where focus will go.
        /// </para></remarks>
        Object LogicalSelection { get; set; }

        /// <summary>
        /// Synchronize the logical selection with the physical selection.
        /// </summary>
        void SynchronizeLogicalSelection();
    }
}
