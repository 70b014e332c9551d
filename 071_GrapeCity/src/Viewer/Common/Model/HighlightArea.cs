using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.Viewer.Common.Model
{
    public class HighlightPage
    {
        /// <summary>
        /// One shared empty page, so callers need not create a fresh empty instance each time.
        /// </summary>
        public static readonly HighlightPage Empty = new HighlightPage(new HighlightArea[0]);

        internal HighlightPage(IEnumerable<HighlightArea> areas)
        {
            // A null area list is rejected, unlike an empty one, which gives an empty page.
            if (areas == null)
                throw new ArgumentNullException(nameof(areas));

            // Areas are copied into a read-only list, so the page cannot change after it is built.
            _areas = areas.ToList().AsReadOnly();
        }

        public bool IsEmpty => _areas.Count == 0;
        public IEnumerable<HighlightArea> Areas => _areas;

        private readonly IList<HighlightArea> _areas;
    }

    /// <summary>
    /// Represents an area highlighted by changedAreaType.
    /// </summary>
    public struct HighlightArea
    {
        /// <summary>
        /// Changed area changedAreaType.
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Client selection changedAreaType.
            /// </summary>
            Selection,

            /// <summary>
            /// Search result changedAreaType.
            /// </summary>
            Search,

            /// <summary>
            /// Frame selection changedAreaType.
            /// </summary>
            SelectionFrame,
        }

        /// <summary>
        /// Area bounds on the page.
        /// </summary>
        public readonly Rect Bounds;

        /// <summary>
        /// Area changedAreaType.
        /// </summary>
        public readonly Type AreaType;

        /// <summary>
        /// Only this assembly creates areas; outside code receives them through HighlightPage.
        /// </summary>
        internal HighlightArea(Rect bounds, Type areaType)
        {
            Bounds = bounds;
            AreaType = areaType;
        }
    }
}
