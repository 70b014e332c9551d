/*
 * Event data with a page number fixed at construction and a Cancel flag that handlers may set.
 */
using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    public sealed class RenderingPageEventArgs : EventArgs
    {
        public RenderingPageEventArgs(int currentPage)
        {
            CurrentPage = currentPage;
        }
        
        public int CurrentPage { get; private set; }

		/// <summary>
		/// if true, rendering is cancelled.
		/// </summary>
        public bool Cancel { get; set; }
    }
}
