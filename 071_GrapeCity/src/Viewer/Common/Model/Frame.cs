using System.Diagnostics;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// Represents page selection frame.
    /// </summary>
    [DebuggerDisplay("p{PageIndex}:{Bounds}")]
    public struct Frame
    {
        /// <summary>
        /// Selection frame of corresponding page.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index.</param>
        /// <param name="frame">Selection frame.</param>
        public Frame(int pageIndex, Rect frame)
            : this()
        {
            // The page index is not checked here; a negative index makes the frame count as empty.
            PageIndex = pageIndex;
            Bounds = frame;
        }

        /// <summary>
        /// Gets zero-based page index.
        /// </summary>
        public int PageIndex { get; private set; }

        /// <summary>
        /// Gets page bounds of selection.
        /// </summary>
        public Rect Bounds { get; private set; }

        /// <summary>
        /// Gets value indicating whether the PageSelection is empty.
        /// </summary>
        public bool IsEmpty => PageIndex < 0 || Bounds.IsEmpty;

        /// <summary>
        /// Selection rectangle empty state.
        /// </summary>
        public static readonly Frame Empty = new Frame(0, Rect.Empty);
    }
}
