using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    /// <summary>
    /// Context for rendering internal WPF page viewer.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PageViewerRenderContext
    {
        /// <summary>
        /// Stored GUID for identification of view for validation
        /// view cancellation in multithreading rendering.
        /// </summary>
        private Guid _storedViewGuid = Guid.Empty;

        /// <summary>
        /// Stores view ID for identification for viewer cancellation.
        /// </summary>
        /// <param name="viewGuid">ID of the view.</param>
        internal void StoreViewGuid(Guid viewGuid)
        {
            // Only the latest view counts; a later call makes every earlier GUID stale.
            _storedViewGuid = viewGuid;
        }

        /// <summary>
        /// Returns true if the specified view ID corresponds with
        /// current view ID meaning that the view is not cancelled.
        /// </summary>
        /// <param name="viewGuid">View ID that is validated.</param>
        /// <returns>True if viewer corresponds to stored viewer.
        /// False in other case, meaning that the viewer is cancelled.</returns>
        internal bool IsStoredViewGuid(Guid viewGuid)
        {
            // Deferred rendering calls this before drawing, so work queued for a replaced view is
            // dropped instead of being added to it.
            return _storedViewGuid.Equals(viewGuid);
        }
    }
}
