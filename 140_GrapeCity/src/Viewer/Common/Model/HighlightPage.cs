/*
 * Holds the highlight areas for one page as a read-only list; Empty is a shared instance with no
 * areas.
 */
namespace GrapeCity.Viewer.Common.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class HighlightPage
    {
        public static readonly HighlightPage Empty = new HighlightPage(new HighlightArea[0]);

        private readonly IList<HighlightArea> _areas;

        internal HighlightPage(IEnumerable<HighlightArea> areas)
        {
            if(areas == null)
                throw new ArgumentNullException(nameof(areas));
            // The areas are copied into a new list, so later changes to the caller's sequence do
            // not show here, and Areas cannot be used to change them.
            this._areas = areas.ToList().AsReadOnly();
        }

        public bool IsEmpty
        {
            get { return this._areas.Count == 0; }
        }

        public IEnumerable<HighlightArea> Areas
        {
            get { return this._areas; }
        }
    }
}
